/*
 * Drifts an airborne body sideways at run speed in a fixed direction. The request needs a living
 * body that can walk. The break check ends the drift on spawning, death, being hurt or using a
 * skill, or once the body reaches the ground. Each fixed update faces the body toward data.toRight
 * and passes plus or minus runVelocity, with the current vertical speed, to addVelocityB. It plays
 * the rising clip while vertical speed is positive and the falling clip otherwise.
 */
using System.Text;
using UnityEngine;

/// <summary>
/// 空中漂移行為
/// </summary>
public class MapObjMotion_OffsetAtSky : BaseMapObjMotion<MapObjMotion_OffsetAtSky.Data>
{
    public class Data : BaseAIData
    {
        public bool toRight;

        public Data(bool toRight)
        {
            this.toRight = toRight;
        }
    }


    public override string desc { get { return "空中漂移行為"; } }


    private PlayAnimParam _animParam_up = new PlayAnimParam(AnimNameEnum.AP005_jumpup) { loop = true };
    private PlayAnimParam _animParam_dn = new PlayAnimParam(AnimNameEnum.AP007_jumpdown) { loop = true };


    protected override MapObjCheckResult _onCheckRequest(StringBuilder log)
    {
        if (roleControl.isDead)
        {
            return AddRequestLog(log, this, MapObjCheckResult.Fail, "角色陣亡");
        }

        if (!roleControl.canWalk)
        {
            return AddRequestLog(log, this, MapObjCheckResult.Fail, "角色無法移動");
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
        
        if (roleControl.isHurting)
        {
            return AddBreakLog(log, this, true, "受擊狀態中");
        }

        if (roleControl.executingSkillData != null)
        {
            return AddBreakLog(log, this, true, "使用技能中");
        }

        // Landing is the normal end of the drift.
        if (roleControl.atGround)
        {
            return AddBreakLog(log, this, true, "角色站在地面");
        }

        return false;
    }


    protected override void _onFixedUpdate(bool justEnable)
    {
        // Read once, then passed back as the second argument to addVelocityB, so the current
        // vertical speed goes into the call; the same value also picks the clip below.
        float vy = roleControl.velocity.y;


        // Facing is forced every tick from data.toRight, regardless of canTurnRount.
        roleControl.faceRight = data.toRight;
        if (data.toRight)
        {
            roleControl.addVelocityB(roleControl.runVelocity, vy);
        }
        else
        {
            roleControl.addVelocityB(-roleControl.runVelocity, vy);
        }


        // A vertical speed of exactly zero, at the top of the arc, already counts as falling.
        if (vy > 0)
        {
            roleControl.animCtrl.playAnimation(_animParam_up);
        }
        else
        {
            roleControl.animCtrl.playAnimation(_animParam_dn);
        }
    }
}
