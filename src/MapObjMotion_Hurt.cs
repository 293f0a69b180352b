/*
 * Plays the ordinary hit reaction of a monster that is hurting and not knocked down. Like the
 * frozen variant, it plays the hit clip once on enable for the current hit. It then replays the
 * clip on each onStrHurt event until _onDisable unsubscribes. Unlike the frozen variant, it needs
 * no freeze buff and its handler has no death check.
 */
using System.Text;
using UnityEngine;

/// <summary>
/// 受擊行為
/// </summary>
public class MapObjMotion_Hurt : BaseMapObjMotion<BaseAIData>
{
    public override string desc { get { return "[被動] 受擊行為"; } }


    private PlayAnimParam _animParam_hit;
    private float _endTime;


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

        return false;
    }

    protected override void _onEnable()
    {
        // Plays the clip for the hit already under way, which the subscription on the next line
        // would otherwise miss.
        MonsterControl_onStrHurt(roleControl.isFalling, monsterControl.lastHurtData);
        monsterControl.onStrHurt += MonsterControl_onStrHurt;

        base._onEnable();
    }
    private void MonsterControl_onStrHurt(bool justFall, BattleHurtData data)
    {
        // A knock-down takes over from the hit reaction, so a strong hit that also starts a fall
        // leaves the animation to the fall motions.
        if (roleControl.isFalling)
        {
            return;
        }

        _endTime = Time.time + 0.2f;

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
        // Must mirror the += in _onEnable. Otherwise the handler keeps playing hit clips after the
        // motion ends, and a second enable adds it twice.
        monsterControl.onStrHurt -= MonsterControl_onStrHurt;

        base._onDisable();
    }
}
