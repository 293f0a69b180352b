/*
 * Plays the knocked-down animations of a monster that has the MobBuff_Palsy buff. The request
 * check allows it only for a monster that is dead or falling and has that buff, and the break
 * check ends it when neither state holds or the buff is gone. Each fixed update plays a looping
 * float animation while the role is airborne, and a single hit-down once it lands. When hit-down
 * ends, its callback switches to a ground loop and starts one shake effect. _onDisable ends that
 * effect.
 */
using System.Text;
using System;
using UnityEngine;

public class MapObjMotion_PalsyFall : BaseMapObjMotion<BaseAIData>
{
    private PlayAnimParam _animParam_hitFloat;
    private PlayAnimParam _animParam_hitDown;
    private PlayAnimParam _animParam_ground;
    private _HurtShakeFx _fx;

    /// <summary>
    /// Cached once and passed to haveBuff in both the request and the break checks.
    /// </summary>
    private static readonly Type _PalsyType = typeof(MobBuff_Palsy);
    public override string desc
    {
        get
        {
            return "[被動] 麻痺狀態被擊倒/飛行為";
        }
    }
    protected override bool _onInited()
    {
        // Looping, and requested again on every fixed update while the role is off the ground.
        _animParam_hitFloat = new PlayAnimParam(AnimNameEnum.AP103_hitfloat) { loop = true };
        // Not looping, so its end fires onAnimPlayEnd_hitDown, which hands over to the ground
        // loop.
        _animParam_hitDown = new PlayAnimParam(AnimNameEnum.AP104_hitdown, onAnimPlayEnd_hitDown) { loop = false };
        _animParam_ground = new PlayAnimParam(AnimNameEnum.AP105_ground) { loop = true };
        return base._onInited();
    }
    protected override MapObjCheckResult _onCheckRequest(StringBuilder log)
    {
        // Checks run in order and the first one that fails logs its reason and returns Fail.
        if (monsterControl == null)
        { return BaseMapObjBehavior.AddRequestLog(log, this, MapObjCheckResult.Fail, "非怪物物件，待修改成角色物件！"); }
        // Passes if either flag is set: a dead monster that is not falling is still allowed.
        if (!monsterControl.isDead && !monsterControl.isFalling)
        { return BaseMapObjBehavior.AddRequestLog(log, this, MapObjCheckResult.Fail, "非受擊狀態"); }
        if (!monsterControl.monsterStatus.haveBuff(_PalsyType))
        { return BaseMapObjBehavior.AddRequestLog(log, this, MapObjCheckResult.Fail, "非麻痺狀態"); }

        return MapObjCheckResult.Allow;
    }
    protected override bool _onCheckBreak(StringBuilder log)
    {
        if (!monsterControl.isDead && !roleControl.isFalling)
        { return BaseMapObjUpdateBehavior.AddBreakLog(log, this, true, "非受擊狀態"); }
        if (!monsterControl.monsterStatus.haveBuff(_PalsyType))
        { return BaseMapObjUpdateBehavior.AddBreakLog(log, this, true, "非麻痺狀態"); }
        return false;
    }
    protected override void _onFixedUpdate(bool justEnable)
    {
        // An airborne role keeps hit-float whatever is playing, so leaving the ground again goes
        // back to floating.
        if (!roleControl.atGround)
        { roleControl.animCtrl.playAnimation(_animParam_hitFloat); }
        else if (roleControl.animCtrl.nowAnimName != _animParam_ground.animName && roleControl.animCtrl.nowAnimName != _animParam_hitDown.animName)
        { roleControl.animCtrl.playAnimation(_animParam_hitDown); }
    }
    protected override void _onDisable()
    {
        if (_fx != null)
        {
            // Stops the shake started by the hit-down callback and clears the field, so a later
            // enable can start a new one.
            _fx.endFx(true);
            _fx = null;
        }
        base._onDisable();
    }

    /// <summary>
    /// Runs when hit-down ends, whether finished or cancelled; once the motion is disabled it does
    /// nothing. Otherwise it switches to the ground loop and starts the shake effect only once, so
    /// repeated ends do not stack effects.
    /// </summary>
    private void onAnimPlayEnd_hitDown(IAnimationControl ctrl, string animName, bool isCancle)
    {
        if (!enable)
        { return; }
        roleControl.animCtrl.playAnimation(_animParam_ground);
        if (_fx == null)
        { _fx = _HurtShakeFx.PlayHurtShake(roleControl.CacheGameObject); }
    }
}
