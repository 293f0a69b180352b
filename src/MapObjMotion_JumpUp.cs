/*
 * Launches a body upward by setting its vertical velocity to jumpVelocity while keeping its
 * horizontal speed. A request needs canJump. Once the motion runs, the break check ends it as soon
 * as the body leaves the ground, along with the spawn, death, turning, get-up, hurt and skill
 * interruptions. The fixed update, which repeats while the body is still grounded, replaces the y
 * velocity, plays the jump-up clip and calls onJumped each time.
 */
using System.Text;
using UnityEngine;

public class MapObjMotion_JumpUp : BaseMapObjMotion<MapObjMotion_JumpUp.Data>
{
    public class Data : BaseAIData
    {
        /// <summary>
        /// 跳越方向<para/>
        /// Null : 無方向<para/>
        /// true : 往右<para/>
        /// false : 往左<para/>
        /// </summary>
        public bool? toRight;
        public System.Action onJumped;

        public Data(bool? toRight = null, System.Action onJumped = null)
        {
            this.toRight = toRight;
            this.onJumped = onJumped;
        }
    }


    public override string desc { get { return "往上跳躍行為"; } }


    private PlayAnimParam _animParam = new PlayAnimParam(AnimNameEnum.AP005_jumpup) { loop = true };


    protected override MapObjCheckResult _onCheckRequest(StringBuilder log)
    {
        if (!roleControl.canJump)
        {
            return AddRequestLog(log, this, MapObjCheckResult.Fail, "角色無法跳躍");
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

        if (roleControl.turnRounding)
        {
            return AddBreakLog(log, this, true, "角色正在轉向");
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

        // This is the normal end of the jump: the motion breaks as soon as the body is airborne.
        if (!roleControl.atGround)
        {
            return AddBreakLog(log, this, true, "角色沒站在地面");
        }

        return false;
    }


    protected override void _onFixedUpdate(bool justEnable)
    {
        roleControl.animCtrl.playAnimation(_animParam);

        // Assigning rather than adding keeps the launch speed fixed across repeated grounded
        // ticks; with a jumpVelocity of 8, y is set to 8 each time instead of growing.
        roleControl.velocity = new Vector2(roleControl.velocity.x, roleControl.jumpVelocity);

        // Like the velocity, this runs on each grounded tick, so it can fire more than once per
        // jump.
        if (data.onJumped != null)
        {
            data.onJumped();
        }
    }
}
