/*
 * Drops a body through the platform it stands on. Each fixed update plays the jump-down clip and
 * tells the role to ignore the current floor collider as a BoxCollider2D. It then runs the
 * optional onJumped callback. The break check stops the motion once the body is no longer on a
 * terrace, which ends the repeated drop.
 */
using System.Text;
using UnityEngine;

/// <summary>
/// 跳下平台行為
/// </summary>
public class MapObjMotion_JumpDown : BaseMapObjMotion<MapObjMotion_JumpDown.Data>
{
    /// <summary>
    /// 跳下後觸發的函數
    /// </summary>
    public class Data : BaseAIData
    {
        public System.Action onJumped;

        public Data(System.Action onJumped = null)
        {
            this.onJumped = onJumped;
        }
    }


    public override string desc { get { return "跳下平台行為"; } }
    
    
    private PlayAnimParam _animParam = new PlayAnimParam(AnimNameEnum.AP007_jumpdown) { loop = true };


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

        if (roleControl.turnRounding)
        {
            return AddBreakLog(log, this, true, "角色正在轉向");
        }

        if (roleControl.isHurting)
        {
            return AddBreakLog(log, this, true, "受擊狀態中");
        }

        if (roleControl.executingSkillData != null)
        {
            return AddBreakLog(log, this, true, "使用技能中");
        }

        // This is the usual end of the motion: once the body has left the terrace, the motion
        // breaks.
        if (!roleControl.floorObjIsTerrace)
        {
            return AddBreakLog(log, this, true, "角色沒站在平台上");
        }

        return false;
    }


    protected override void _onFixedUpdate(bool justEnable)
    {
        roleControl.animCtrl.playAnimation(_animParam);

        // The cast uses as, so a floor collider that is not a BoxCollider2D is passed as null.
        roleControl.ignoreOneTerrace(roleControl.floorObjCollider as BoxCollider2D);

        // Runs on every fixed update until the motion breaks, so the callback can fire more than
        // once per drop.
        if (data.onJumped != null)
        {
            data.onJumped();
        }
    }
}
