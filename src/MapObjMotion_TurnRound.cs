/*
 * Turns a role around by playing a turn animation, and reports completion through Data.endFunc.
 * The request is allowed only when the role is flying and has attidle_flychange, or is on the
 * ground and has attidle_change. Each fixed update chooses the flying or ground clip and requests
 * it. If the facing has changed since the last tick, it first cancels the current animation so the
 * turn starts over. endFunc runs when the animation ends, and again on disable if the role is
 * still turning.
 */
using System.Text;
using System;
using UnityEngine;

public class MapObjMotion_TurnRound : BaseMapObjMotion<MapObjMotion_TurnRound.Data>
{
    private PlayAnimParam _animParam;
    /// <summary>
    /// Last facing seen by _onFixedUpdate. It starts false, so on the first tick a role with
    /// faceRight true makes the current animation cancel once.
    /// </summary>
    bool _nowTurnRight;

    public MapObjMotion_TurnRound()
    {
    }
    public class Data : BaseAIData
    {
        /// <summary>
        /// Read only by desc.
        /// </summary>
        public bool turnLeft;
        /// <summary>
        /// May be null. Called from onAnimEnd and, if turnRounding is still set, from _onDisable.
        /// </summary>
        public Action endFunc;
        public Data(Action endFunc = null)
        {
            this.endFunc = endFunc;
        }
    }

    public override string desc
    {
        get
        {
            return "轉身動作，轉向" + (data.turnLeft ? "左" : "右");
        }
    }

    protected override bool _onInited()
    {
        // attidle_change is only the initial name; _onFixedUpdate overwrites animName on every
        // tick.
        _animParam = new PlayAnimParam(AnimNameEnum.attidle_change, onAnimEnd);
        return base._onInited();
    }

    protected override MapObjCheckResult _onCheckRequest(StringBuilder log)
    {
        // Flying is checked first, so a flying role needs only attidle_flychange, even if it also
        // counts as grounded.
        if (roleControl.isFlying)
        {
            if (roleControl.animCtrl.hadAnimationName(AnimNameEnum.attidle_flychange))
            { return MapObjCheckResult.Allow; }
            return BaseMapObjBehavior.AddRequestLog(log, this, MapObjCheckResult.Fail, "沒有轉身動作");
        }
        if (roleControl.atGround)
        {
            if (roleControl.animCtrl.hadAnimationName(AnimNameEnum.attidle_change))
            { return MapObjCheckResult.Allow; }
            return BaseMapObjBehavior.AddRequestLog(log, this, MapObjCheckResult.Fail, "沒有轉身動作");
        }
        // A role that is neither flying nor on the ground cannot turn.
        return BaseMapObjBehavior.AddRequestLog(log, this, MapObjCheckResult.Fail, "無法轉身狀態");
    }
    protected override bool _onCheckBreak(StringBuilder log)
    {
        //出場中的關卡敵我
        if (roleControl.passiveMotionIsBorningMotion)
        { return BaseMapObjUpdateBehavior.AddBreakLog(log, this, true, "出場中"); }
        if (roleControl.isDead)
        { return BaseMapObjUpdateBehavior.AddBreakLog(log, this, true, "角色陣亡"); }
        if (monsterControl.isGetUping)
        { return BaseMapObjUpdateBehavior.AddBreakLog(log, this, true, "起身狀態中"); }
        if (monsterControl.isFalling)
        { return BaseMapObjUpdateBehavior.AddBreakLog(log, this, true, "被擊倒時無法轉身"); }
        return false;
    }
    protected override void _onEnable()
    {
        base._onEnable();
    }
    protected override void _onFixedUpdate(bool justEnable)
    {
        if (_nowTurnRight != roleControl.faceRight)
        {
            _nowTurnRight = roleControl.faceRight;
            //強制取消播動畫
            roleControl.animCtrl.playAnimation(null);
        }
        // The clip is chosen on every tick, so a role that moves between flying and ground during
        // a turn swaps to the matching clip.
        if (roleControl.isFlying)
        { _animParam.animName = AnimNameEnum.attidle_flychange.ToString(); }
        else
        { _animParam.animName = AnimNameEnum.attidle_change.ToString(); }
        roleControl.animCtrl.playAnimation(_animParam);
    }

    /// <summary>
    /// endFunc runs here only while the turn is still going, so a turn whose animation already
    /// ended, and called endFunc in onAnimEnd, does not end twice.
    /// </summary>
    protected override void _onDisable()
    {
        if (data.endFunc != null && roleControl.turnRounding)
        { data.endFunc(); }
    }
    /// <summary>
    /// 轉身動作播放結束時
    /// </summary>
    private void onAnimEnd(IAnimationControl ctrl, string animName = null, bool isCancle = false)
    {
        // isCancle is not checked, so any end callback that the animation control delivers calls
        // endFunc.
        if (data.endFunc != null)
        { data.endFunc(); }
    }
}
