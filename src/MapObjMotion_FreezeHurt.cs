/*
 * Plays the hit reaction of a frozen monster that is hurting but not knocked down. The request and
 * break checks require the hurt state, no fall and the freeze buff. On enable, the hit clip plays
 * once for the current hit. The motion also subscribes to the monster's onStrHurt event, so each
 * further strong hit replays the clip while the motion stays active. _onDisable removes that
 * subscription again.
 */
using System.Text;
using UnityEngine;

/// <summary>
/// 冷凍狀態受擊行為
/// </summary>
public class MapObjMotion_FreezeHurt : BaseMapObjMotion<BaseAIData>
{
    static readonly System.Type _FreezeType = typeof(MobBuff_Freeze);


    public override string desc { get { return "[被動] 冷凍狀態受擊行為"; } }


    private PlayAnimParam _animParam_hit;
    private _HurtShakeFx _fx;


    protected override bool _onInited()
    {
        _animParam_hit = new PlayAnimParam(AnimNameEnum.AP102_hit);
        _animParam_hit.loop = false;
        _animParam_hit.resetWhenSameAnim = true;


        return base._onInited();
    }


    protected override MapObjCheckResult _onCheckRequest(StringBuilder log)
    {
        if (monsterControl == null)
        {
            return AddRequestLog(log, this, MapObjCheckResult.Fail, "非怪物物件，待修改成角色物件！");
        }

        if (!monsterControl.isHurting)
        {
            return AddRequestLog(log, this, MapObjCheckResult.Fail, "非受擊狀態");
        }

        // 被擊倒不進入受擊動作
        if (monsterControl.isFalling)
        {
            return AddRequestLog(log, this, MapObjCheckResult.Fail, "被擊倒狀態");
        }

        if (!monsterControl.monsterStatus.haveBuff(_FreezeType))
        {
            return AddRequestLog(log, this, MapObjCheckResult.Fail, "非冷凍狀態");
        }

        return MapObjCheckResult.Allow;
    }
    protected override bool _onCheckBreak(StringBuilder log)
    {
        if (!roleControl.isHurting)
        {
            return AddBreakLog(log, this, true, "非受擊狀態");
        }

        if (monsterControl.isFalling)
        {
            return AddBreakLog(log, this, true, "被擊倒狀態");
        }

        if (!monsterControl.monsterStatus.haveBuff(_FreezeType))
        {
            return AddBreakLog(log, this, true, "非冷凍狀態");
        }

        return false;
    }

    protected override void _onEnable()
    {
        // Calling the handler directly covers the hit already under way when the motion starts,
        // which the subscription on the next line cannot see.
        MonsterControl_onStrHurt(roleControl.isFalling, monsterControl.lastHurtData);
        monsterControl.onStrHurt += MonsterControl_onStrHurt;

        base._onEnable();
    }
    private void MonsterControl_onStrHurt(bool justFall, BattleHurtData data)
    {
        // A hit that arrives while the body is dead or falling plays nothing here, leaving the
        // animation to the fall motion.
        if (roleControl.isDead)
        {
            return;
        }
        if (roleControl.isFalling)
        {
            return;
        }

        roleControl.animCtrl.playAnimation(_animParam_hit);
    }

    protected override void _onFixedUpdate(bool justEnable)
    {
        if (!roleControl.isHurting)
        {
            return;
        }
    }

    protected override void _onDisable()
    {
        if (_fx != null)
        {
            _fx.endFx(true);
            _fx = null;
        }

        // Pairs with the += in _onEnable. Without it the handler would keep playing hit clips
        // after the motion ends, and a second enable would subscribe it twice.
        monsterControl.onStrHurt -= MonsterControl_onStrHurt;

        base._onDisable();
    }
}
