/*
 * Plays the standing hit reaction of a monster that has the MobBuff_Palsy buff and is hurt but not
 * knocked down. On enable it plays the reaction at once for the current hit and subscribes to
 * onStrHurt, so each later hit restarts the hit animation. The first hit starts one shake effect,
 * which lasts until disable. _onDisable ends the effect and unsubscribes, so each enable must be
 * paired with a disable.
 */
using System.Text;
using System;
using UnityEngine;

public class MapObjMotion_PalsyHurt : BaseMapObjMotion<BaseAIData>
{
    PlayAnimParam _animParam_hit;
    private static readonly Type _PalsyType = typeof(MobBuff_Palsy);

    _HurtShakeFx _fx;

    public override string desc
    {
        get
        {
            return "[被動] 麻痺狀態受擊行為";
        }
    }
    protected override bool _onInited()
    {
        // resetWhenSameAnim makes a new hit restart AP102_hit even while it is already playing.
        _animParam_hit = new PlayAnimParam(AnimNameEnum.AP102_hit) { loop = false, resetWhenSameAnim = true };
        return base._onInited();
    }
    protected override MapObjCheckResult _onCheckRequest(StringBuilder log)
    {
        if (monsterControl == null)
        { return BaseMapObjBehavior.AddRequestLog(log, this, MapObjCheckResult.Fail, "非怪物物件，待修改成角色物件！"); }
        if (!monsterControl.isHurting)
        { return BaseMapObjBehavior.AddRequestLog(log, this, MapObjCheckResult.Fail, "非受擊狀態"); }
        // A falling monster with the buff is refused here; MapObjMotion_PalsyFall's request check
        // accepts that case.
        if (monsterControl.isFalling)
        { return BaseMapObjBehavior.AddRequestLog(log, this, MapObjCheckResult.Fail, "被擊倒狀態"); }
        if (!monsterControl.monsterStatus.haveBuff(_PalsyType))
        { return BaseMapObjBehavior.AddRequestLog(log, this, MapObjCheckResult.Fail, "非麻痺狀態"); }

        return MapObjCheckResult.Allow;
    }
    protected override bool _onCheckBreak(StringBuilder log)
    {
        // These mirror the request conditions, so the motion ends as soon as any of them stops
        // holding.
        if (!roleControl.isHurting)
        { return BaseMapObjUpdateBehavior.AddBreakLog(log, this, true, "非受擊狀態"); }
        if (monsterControl.isFalling)
        { return BaseMapObjUpdateBehavior.AddBreakLog(log, this, true, "被擊倒狀態"); }
        if (!monsterControl.monsterStatus.haveBuff(_PalsyType))
        { return BaseMapObjUpdateBehavior.AddBreakLog(log, this, true, "非麻痺狀態"); }
        return false;
    }

    protected override void _onEnable()
    {
        // Plays the hit that enabled the motion before later hits come through the event. The
        // handler ignores both arguments and reads roleControl instead.
        MonsterControl_onStrHurt(roleControl.isFalling, monsterControl.lastHurtData);
        // Adds one subscription per enable; the removal in _onDisable keeps the handler from being
        // attached more than once.
        monsterControl.onStrHurt += MonsterControl_onStrHurt;
        base._onEnable();
    }
    private void MonsterControl_onStrHurt(bool justFall, BattleHurtData data)
    {
        //角色受傷時播放站著受傷動作
        if (roleControl.isDead)
        { return; }
        //角色被打飛投射時，不覆蓋
        if (roleControl.isFalling)
        { return; }

        roleControl.animCtrl.playAnimation(_animParam_hit);
        // Only the first hit creates the shake; later hits only restart the animation.
        if (_fx == null)
        { _fx = _HurtShakeFx.PlayHurtShake(roleControl.CacheGameObject); }
    }
    protected override void _onFixedUpdate(bool justEnable)
    {
        if (!roleControl.isHurting)
        { return; }
    }
    protected override void _onDisable()
    {
        if (_fx != null)
        {
            _fx.endFx(true);
            _fx = null;
        }
        // After this, hits on the monster no longer trigger this motion's hit animation.
        monsterControl.onStrHurt -= MonsterControl_onStrHurt;
        base._onDisable();
    }
}
