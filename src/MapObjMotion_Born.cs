/*
 * Plays the birth animation once when enabled, then calls the end callback held in its Data. It
 * may start only for a living role that has the birth animation. It ends on death, on getting up
 * or on being hurt.
 */
using System;
using System.Text;

public class MapObjMotion_Born : BaseMapObjMotion<MapObjMotion_Born.Data>
{
    PlayAnimParam _animParam;

    public override string desc
    {
        get
        {
            return "出場動作";
        }
    }

    protected override bool _onInited()
    {
        // The end handler is bound here, so it stays attached to the one PlayAnimParam reused on
        // every enable.
        _animParam = new PlayAnimParam(AnimNameEnum.AP109_born, OnAnimationEndDelegate, null);
        return base._onInited();
    }

    protected override MapObjCheckResult _onCheckRequest(StringBuilder log)
    {
        // 死亡
        if (roleControl.isDead)
        {
            return AddRequestLog(log, this, MapObjCheckResult.Fail, "角色陣亡");
        }

        // 沒出場動作
        if (!roleControl.animCtrl.hadAnimationName(_animParam.animName))
        {
            return AddRequestLog(log, this, MapObjCheckResult.Fail, "角色沒有出場動作");
        }

        return MapObjCheckResult.Allow;
    }

    protected override bool _onCheckBreak(StringBuilder log)
    {
        // 死亡
        if (roleControl.isDead)
        {
            return AddBreakLog(log, this, true, "角色陣亡");
        }

        // 趴下 或 起身狀態
        if (monsterControl.isGetUping)
        {
            return AddBreakLog(log, this, true, "起身狀態中");
        }

        // 被攻擊中
        if (roleControl.isHurting)
        {
            return AddBreakLog(log, this, true, "受擊狀態中");
        }

        return false;
    }

    protected override void _onEnable()
    {
        roleControl.animCtrl.playAnimation(_animParam);
    }

    /// <summary>
    /// Calls onEndFunc whether the animation finished or was cancelled, because isCancle is not
    /// checked.
    /// </summary>
    void OnAnimationEndDelegate(IAnimationControl ctrl, string animName, bool isCancle)
    {
        if (data.onEndFunc != null)
        {
            data.onEndFunc();
        }
    }

    /// <summary>
    /// Carries the callback supplied when the motion is created; the callback may be null.
    /// </summary>
    public class Data : BaseAIData
    {
        public Data(Action onEndFunc)
        {
            this.onEndFunc = onEndFunc;
        }
        public Action onEndFunc { get; private set; }
    }
}
