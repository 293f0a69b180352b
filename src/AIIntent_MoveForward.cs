/*
 * Keeps the role walking in the direction it faces by aiming an AIStep_MoveToPosition step at a
 * far point on the x axis. The point is refreshed when the intent is enabled and after each
 * turn-round while enabled. The intent has no end of its own, so another intent must replace it.
 */
using System.Text;
using UnityEngine;

/// <summary>
/// 面對方向移動，使用 AIStep_MoveToPosition，要自己換意圖
/// </summary>
public class AIIntent_MoveForward : BaseAIIntent {
    private AIStep_MoveToPosition _moveStep;

    #region properity

    /// <summary>執行到這意圖後，幾秒後自動更換其它意圖</summary>
    public override float timeOutSec { get { return 5f; } }

    public override string desc { get { return "往面對方向移動意圖"; } }
    #endregion

    #region protected function
    protected override bool _onInited() {
        BaseAIStep<AIStep_MoveToPosition.Data>.CreateStep<AIStep_MoveToPosition>(aiRow, out _moveStep, new AIStep_MoveToPosition.Data());
        return base._onInited();
    }

    protected override MapObjCheckResult _onCheckRequest(StringBuilder log) {
        if (roleControl.isDead) {
            return AddRequestLog(log, this, MapObjCheckResult.Fail, "角色陣亡");
        }
        return _moveStep.checkRequest(log);
    }

    protected override bool _onCheckBreak(StringBuilder log) {
        if (roleControl.isDead) {
            return AddBreakLog(log, this, true, "角色陣亡");
        }
        if (nowStep != null) {
            return nowStep.checkBreak(log);
        }
        return AddBreakLog(log, this, true, "沒有步驟在運作，直接中斷");
    }

    protected override void _onEnable() {
        // Sets the target at once, then follows later turns; _onDisable removes the subscription.
        RoleControl_onEndTurnRound();
        roleControl.onEndTurnRound += RoleControl_onEndTurnRound;
    }

    protected override void _onDisable() {
        roleControl.onEndTurnRound -= RoleControl_onEndTurnRound;
    }

    private void RoleControl_onEndTurnRound() {
        if (roleControl.faceRight) {
            // Aims at x = +1000 or −1000 with y = 0, depending on which way the role faces.
            _moveStep.data.targetPos.Set(1000, 0, 0);
        } else {
            _moveStep.data.targetPos.Set(-1000, 0, 0);
        }
    }

    protected override void _onFixedUpdate(bool justEnable) {
        // Assigns the step only when no step is current.
        if (nowStep == null) {
            nowStep = _moveStep;
        }
        base._onFixedUpdate(justEnable);
    }
    #endregion
}
