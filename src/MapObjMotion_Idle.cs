/*
 * Keeps a living body idling in place, using the fly-float clip while it flies and the standing
 * idle clip otherwise. The request fails only on death. The break check ends the idle as soon as
 * anything else claims the body: spawning, death, getting up, being hurt, a skill, turning, or
 * being neither in flight nor on the ground. A flying body has its linear drag raised to 10 on
 * enable, and the drag is reset on disable.
 */
using System.Text;
using UnityEngine;

/// <summary>
/// 飛行或站立待機行為
/// </summary>
public class MapObjMotion_Idle : BaseMapObjMotion<BaseAIData>
{
    public override string desc { get { return "飛行或站立原地閒置動作"; } }


    private PlayAnimParam _animParam = new PlayAnimParam(AnimNameEnum.AP101_attidle) { loop = true };
    private PlayAnimParam _animParam_flying = new PlayAnimParam(AnimNameEnum.AP010_flyfloat) { loop = true };


    protected override MapObjCheckResult _onCheckRequest(StringBuilder log)
    {
        if (roleControl.isDead)
        {
            return AddRequestLog(log, this, MapObjCheckResult.Fail, "角色陣亡");
        }

        return MapObjCheckResult.Allow;
    }
    protected override bool _onCheckBreak(StringBuilder log)
    {
        if (roleControl.passiveMotionIsBorningMotion)
        {
            return AddBreakLog(log, this, true, "出場中");
        }

        if (roleControl.isDead)
        {
            return AddBreakLog(log, this, true, "角色陣亡");
        }

        if (monsterControl.isGetUping)
        {
            return AddBreakLog(log, this, true, "起身狀態中");
        }

        if (roleControl.isHurting)
        {
            return AddBreakLog(log, this, true, "受擊狀態中");
        }

        if (roleControl.executingSkillData != null)
        {
            return AddBreakLog(log, this, true, "使用技能中");
        }

        // A body that is falling or jumping without flight is neither flying nor grounded, so idle
        // yields.
        if (!roleControl.atGround && !roleControl.isFlying)
        {
            return AddBreakLog(log, this, true, "角色沒在飛也沒站在地面");
        }

        if (roleControl.turnRounding)
        {
            return AddBreakLog(log, this, true, "角色正在轉向");
        }
        

        return false;
    }


    protected override void _onEnable()
    {
        if (roleControl.isFlying)
        {
            // Only flying bodies get the higher drag, but _onDisable resets the drag in either
            // case.
            roleControl.setLinearDrag(10);
        }
    }
    protected override void _onDisable()
    {
        roleControl.setOrgLinearDrag();
    }

    protected override void _onFixedUpdate(bool justEnable)
    {
        // The flight test runs on every tick, so a body that starts or stops flying mid-idle
        // switches clip on the next fixed update.
        if (roleControl.isFlying)
        {
            roleControl.animCtrl.playAnimation(_animParam_flying);
        }
        else
        {
            roleControl.animCtrl.playAnimation(_animParam);
        }
    }
}
