/*
 * Idle motion for a role in the air that is doing nothing else. It may start unless the role is
 * dead. It ends when the role is in its birth motion, dies or leaves the air. Each fixed update
 * chooses a looping animation from the role's state.
 */
using System.Text;

public class MapObjMotion_AtSky : BaseMapObjMotion<BaseAIData>
{
    PlayAnimParam _animParam_flyFloat = new PlayAnimParam(AnimNameEnum.AP010_flyfloat, null, null) { loop = true };
    PlayAnimParam _animParam_up = new PlayAnimParam(AnimNameEnum.AP005_jumpup, null, null) { loop = true };
    PlayAnimParam _animParam_dn = new PlayAnimParam(AnimNameEnum.AP007_jumpdown, null, null) { loop = true };

    public override string desc
    {
        get
        {
            return "在空中沒任何操作，也沒任何狀態";
        }
    }

    protected override MapObjCheckResult _onCheckRequest(StringBuilder log)
    {
        // 死亡
        if (roleControl.isDead)
        {
            return AddRequestLog(log, this, MapObjCheckResult.Fail, "角色陣亡");
        }

        return MapObjCheckResult.Allow;
    }

    protected override bool _onCheckBreak(StringBuilder log)
    {
        // 出場
        if (roleControl.passiveMotionIsBorningMotion)
        {
            return AddBreakLog(log, this, true, "出場中");
        }

        // 死亡
        if (roleControl.isDead)
        {
            return AddBreakLog(log, this, true, "角色陣亡");
        }

        // 不在空中
        if (!roleControl.atSky)
        {
            return AddBreakLog(log, this, true, "角色不在空中");
        }

        return false;
    }

    protected override void _onFixedUpdate(bool justEnable)
    {
        // Flying roles float. Otherwise upward speed picks the jump-up loop, and zero or downward
        // speed picks the jump-down loop; for example, a velocity.y of 0 at the peak already shows
        // jump-down.
        if (roleControl.isFlying)
        {
            roleControl.animCtrl.playAnimation(_animParam_flyFloat);
        }
        else
        {
            if (roleControl.velocity.y > 0)
            {
                roleControl.animCtrl.playAnimation(_animParam_up);
            }
            else
            {
                roleControl.animCtrl.playAnimation(_animParam_dn);
            }
        }
    }
}
