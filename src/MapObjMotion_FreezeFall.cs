/*
 * Plays the knock-down animations for a monster that is frozen and is either dead or falling. The
 * request and break checks gate the motion on the freeze buff (MobBuff_Freeze) and on that
 * dead-or-falling state. While the motion runs, each fixed update chooses an animation by whether
 * the body is on the ground. In the air it plays the looping float clip. On landing it plays the
 * one-shot knock-down clip, whose end callback switches to the looping ground clip. The three
 * PlayAnimParam objects are built in _onInited, which must run before any fixed update uses them.
 */
using System.Text;
using UnityEngine;

/// <summary>
/// 冷凍狀態被擊倒/飛行為
/// </summary>
public class MapObjMotion_FreezeFall : BaseMapObjMotion<BaseAIData>
{
    static readonly System.Type _FreezeType = typeof(MobBuff_Freeze);


    public override string desc { get { return "[被動] 冷凍狀態被擊倒/飛行為"; } }


    private PlayAnimParam _animParam_hitFloat;
    private PlayAnimParam _animParam_hitDown;
    private PlayAnimParam _animParam_ground;
    private _HurtShakeFx _fx;


    protected override bool _onInited()
    {
        _animParam_hitFloat = new PlayAnimParam(AnimNameEnum.AP103_hitfloat);
        _animParam_hitFloat.loop = true;

        // The end callback is what moves the body on to the ground pose, so loop stays false here
        // to let the clip reach its end and fire it.
        _animParam_hitDown = new PlayAnimParam(AnimNameEnum.AP104_hitdown, onAnimPlayEnd_hitDown);
        _animParam_hitDown.loop = false;

        _animParam_ground = new PlayAnimParam(AnimNameEnum.AP105_ground);
        _animParam_ground.loop = true;


        return base._onInited();
    }

    protected override MapObjCheckResult _onCheckRequest(StringBuilder log)
    {
        if (monsterControl == null)
        {
            return AddRequestLog(log, this, MapObjCheckResult.Fail, "非怪物物件，待修改成角色物件！");
        }

        // Either state is enough, so a dead monster still qualifies for this motion even when
        // isFalling is false.
        if (!monsterControl.isDead && !monsterControl.isFalling)
        {
            return AddRequestLog(log, this, MapObjCheckResult.Fail, "非受擊狀態");
        }

        if (!monsterControl.monsterStatus.haveBuff(_FreezeType))
        {
            return AddRequestLog(log, this, MapObjCheckResult.Fail, "非冷凍狀態");
        }

        return MapObjCheckResult.Allow;
    }
    protected override bool _onCheckBreak(StringBuilder log)
    {
        if (!monsterControl.isDead && !roleControl.isFalling)
        {
            return AddBreakLog(log, this, true, "非受擊狀態");
        }

        if (!monsterControl.monsterStatus.haveBuff(_FreezeType))
        {
            return AddBreakLog(log, this, true, "非冷凍狀態");
        }

        return false;
    }
    protected override void _onFixedUpdate(bool justEnable)
    {
        if (!roleControl.atGround)
        {
            roleControl.animCtrl.playAnimation(_animParam_hitFloat);
        }
        else
        {
            // Both names are excluded so the landed branch starts the knock-down clip only once
            // per landing. While that clip plays, or after its callback has switched to the ground
            // loop, this branch does nothing.
            if (roleControl.animCtrl.nowAnimName != _animParam_ground.animName &&
                roleControl.animCtrl.nowAnimName != _animParam_hitDown.animName)
            {
                roleControl.animCtrl.playAnimation(_animParam_hitDown);
            }
        }
    }
    protected override void _onDisable()
    {
        // Ends the effect and clears the reference, so a later disable does not end it a second
        // time.
        if (_fx != null)
        {
            _fx.endFx(true);
            _fx = null;
        }

        base._onDisable();
    }


    /// <summary>
    /// Fires when the knock-down clip ends and, unless the motion is disabled by then, switches to
    /// the looping ground pose, which the landed branch then leaves alone.
    /// </summary>
    private void onAnimPlayEnd_hitDown(IAnimationControl ctrl, string animName, bool isCancle)
    {
        if (!enable)
        { return; }
        roleControl.animCtrl.playAnimation(_animParam_ground);
    }
}
