/*
 * Passive motion for a monster that has been knocked down or is dead. While airborne it loops the
 * hit-float animation. On landing it plays hit-down once, and that clip's end callback switches to
 * the looping ground animation.
 */
using System.Text;

public class MapObjMotion_Fall : BaseMapObjMotion<BaseAIData>
{
    PlayAnimParam _animParam_hitFloat;
    PlayAnimParam _animParam_hitDown;
    PlayAnimParam _animParam_ground;

    public override string desc
    {
        get
        {
            return "[被動] 被擊倒/飛行為";
        }
    }

    protected override bool _onInited()
    {
        _animParam_hitFloat = new PlayAnimParam(AnimNameEnum.AP103_hitfloat, null, null) { loop = true };
        _animParam_hitDown = new PlayAnimParam(AnimNameEnum.AP104_hitdown, onAnimPlayEnd_hitDown, null) { loop = false };
        _animParam_ground = new PlayAnimParam(AnimNameEnum.AP105_ground, null, null) { loop = true };

        return base._onInited();
    }

    protected override MapObjCheckResult _onCheckRequest(StringBuilder log)
    {
        // 沒有怪物物件
        if (monsterControl == null)
        {
            return AddRequestLog(log, this, MapObjCheckResult.Fail, "非怪物物件，待修改成角色物件！");
        }

        // 非被攻擊中
        if (!monsterControl.isDead && !monsterControl.isFalling)
        {
            return AddRequestLog(log, this, MapObjCheckResult.Fail, "非受擊狀態");
        }

        // Reached only for a monster that is dead or falling; a role without a monster control
        // fails before this point.
        return MapObjCheckResult.Allow;
    }

    protected override bool _onCheckBreak(StringBuilder log)
    {
        // 非被攻擊中
        if (!monsterControl.isDead && !roleControl.isFalling)
        {
            return AddBreakLog(log, this, true, "非受擊狀態");
        }

        // The motion stays while the monster is dead or roleControl reports falling, whereas the
        // start check reads isFalling from monsterControl.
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
            // no in ground and hitdown motion
            if (roleControl.animCtrl.nowAnimName != _animParam_ground.animName &&
                roleControl.animCtrl.nowAnimName != _animParam_hitDown.animName)
            {
                // Skipping when ground or hit-down is already playing keeps hit-down from
                // restarting every step and from replacing the ground loop it leads to.
                roleControl.animCtrl.playAnimation(_animParam_hitDown);
            }
        }
    }

    void onAnimPlayEnd_hitDown(IAnimationControl ctrl, string animName, bool isCancle)
    {
        // A late end callback after the motion is disabled is ignored, which leaves the next
        // motion's animation in place.
        if (!enable)
        {
            return;
        }
        roleControl.animCtrl.playAnimation(_animParam_ground);
    }
}
