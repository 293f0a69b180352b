/*
 * Plays the get-up clip and reports its end through a callback supplied in Data. The request is
 * refused while the body is hurting or in the air, when it lacks the AP106_getup clip, or when it
 * is dead, unless it is a fleeing mob. The break check repeats the first three of those tests
 * while the motion runs. Each fixed update asks for the clip, and the clip's end callback runs
 * data.onGetUpEnd when one was given.
 */
using System.Text;

/// <summary>
/// 起身動作
/// </summary>
public class MapObjMotion_GetUp : BaseMapObjMotion<MapObjMotion_GetUp.Data>
{
    /// <summary>
    /// 結束時的監聽函數
    /// </summary>
    public class Data : BaseAIData
    {
        public System.Action onGetUpEnd;

        public Data(System.Action onGetUpEnd)
        {
            this.onGetUpEnd = onGetUpEnd;
        }
    }


    public override string desc { get { return "起身動作"; } }


    private PlayAnimParam _animParam;


    protected override bool _onInited()
    {
        _animParam = new PlayAnimParam(AnimNameEnum.AP106_getup, onPlayEnd);


        return base._onInited();
    }


    protected override MapObjCheckResult _onCheckRequest(StringBuilder log)
    {
        if (roleControl.isHurting)
        {
            return AddRequestLog(log, this, MapObjCheckResult.Fail, "角色受擊/擊倒");
        }

        if (roleControl.atSky)
        {
            return AddRequestLog(log, this, MapObjCheckResult.Fail, "角色在空中");
        }

        // A dead body may still get up if it is a fleeing mob (isFleeMob), so the death test lets
        // those through.
        if (roleControl.isDead && !monsterControl.isFleeMob)
        {
            return AddRequestLog(log, this, MapObjCheckResult.Fail, "角色陣亡");
        }

        // Checked only at request time, because a body without this clip could never reach the end
        // callback below.
        if (!roleControl.animCtrl.hadAnimationName(AnimNameEnum.AP106_getup))
        {
            return AddRequestLog(log, this, MapObjCheckResult.Fail, "角色沒起身動作");
        }


        return MapObjCheckResult.Allow;
    }
    protected override bool _onCheckBreak(StringBuilder log)
    {
        if (roleControl.isHurting)
        {
            return AddBreakLog(log, this, true, "角色受擊/擊倒");
        }

        if (roleControl.atSky)
        {
            return AddBreakLog(log, this, true, "角色在空中");
        }

        if (roleControl.isDead && !monsterControl.isFleeMob)
        {
            return AddBreakLog(log, this, true, "角色陣亡");
        }

        return false;
    }


    protected override void _onFixedUpdate(bool justEnable)
    {
        roleControl.animCtrl.playAnimation(_animParam);

        base._onFixedUpdate(justEnable);
    }


    private void onPlayEnd(IAnimationControl ctrl, string animName, bool isCancle)
    {
        // The callback may be null, in which case the end of the clip has no effect.
        if (data.onGetUpEnd != null)
        {
            data.onGetUpEnd();
        }
    }
}
