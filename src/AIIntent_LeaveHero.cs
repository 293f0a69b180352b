/*
 * Keeps the role a distance from the hero by handing control to an AIStep_LeaveHero step. The
 * intent's request and break checks defer to that step unless the role is dead.
 */
using System.Text;

/// <summary>
/// 離玩家一段距離
/// </summary>
public class AIIntent_LeaveHero : BaseAIIntent {
    /// <summary>
    /// Created in init; the leaveStep property exposes it to outside callers.
    /// </summary>
    private AIStep_LeaveHero _leaveStep;

    #region properity

    /// <summary>執行到這意圖後，幾秒後自動更換其它意圖</summary>
    public override float timeOutSec { get { return 3f; } }

    public override string desc { get { return "離玩家一段距離意圖"; } }

    public AIStep_LeaveHero leaveStep { get { return _leaveStep; } }
    #endregion

    #region protected function
    protected override bool _onInited() {
        BaseAIStep<AIStep_LeaveHero.Data>.CreateStep<AIStep_LeaveHero>(aiRow, out _leaveStep, new AIStep_LeaveHero.Data());
        return true;
    }

    protected override MapObjCheckResult _onCheckRequest(StringBuilder log) {
        if (roleControl.isDead) {
            return AddRequestLog(log, this, MapObjCheckResult.Fail, "角色陣亡");
        }
        return _leaveStep.checkRequest(log);
    }

    protected override bool _onCheckBreak(StringBuilder log) {
        if (roleControl.isDead) {
            return AddBreakLog(log, this, true, "角色陣亡");
        }
        // A running step decides whether to break; with no step, the intent breaks.
        if (nowStep != null) {
            return nowStep.checkBreak(log);
        }

        return AddBreakLog(log, this, true, "沒有步驟在運作，直接中斷");
    }

    protected override void _onEnable() {
        base._onEnable();
    }

    protected override void _onFixedUpdate(bool justEnable) {
        // Reassigns the step every tick.
        nowStep = _leaveStep;
    }

    #endregion
}
