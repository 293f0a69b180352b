/*
 * Moves the role to a target position through an AIStep_MoveToPosition step and finishes the
 * intent when the step reports arrival. The target comes from the public targetPos field, which
 * init can fill from an "x,y" parameter. The field is copied into the step when the intent is
 * enabled.
 */
using System.Globalization;
using System.Text;
using UnityEngine;

/// <summary>
/// 移動意圖，使用 AIStep_MoveToPosition，移動後結束意圖
/// </summary>
public class AIIntent_Move : BaseAIIntent {
    private AIStep_MoveToPosition _moveStep;

    /// <summary>
    /// The z value and any coordinate not given by the parameter keep their existing value, which
    /// is zero for a fresh instance.
    /// </summary>
    public Vector3 targetPos;

    #region properity

    /// <summary>執行到這意圖後，幾秒後自動更換其它意圖</summary>
    public override float timeOutSec { get { return 5f; } }

    public override string desc { get { return "移動意圖"; } }
    #endregion

    #region protected function
    protected override bool _onInited() {
        if (!string.IsNullOrEmpty(_param)) {
            var datas = _param.Split(',');
            float tmp;
            // Each coordinate is parsed on its own, so "5" sets only x, and "abc,3" sets only y.
            if (datas.Length >= 1 && float.TryParse(datas[0], NumberStyles.Float, CultureInfo.InvariantCulture, out tmp)) {
                targetPos.x = tmp;
            }
            if (datas.Length >= 2 && float.TryParse(datas[1], NumberStyles.Float, CultureInfo.InvariantCulture, out tmp)) {
                targetPos.y = tmp;
            }
        }
        BaseAIStep<AIStep_MoveToPosition.Data>.CreateStep<AIStep_MoveToPosition>(aiRow, out _moveStep, new AIStep_MoveToPosition.Data());
        // Arrival calls onMoveEnd, which ends the intent.
        _moveStep.data.onMoveEnd = onMoveEnd;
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
        // The target is copied only here, so changes to targetPos after enabling have no effect
        // until the next enable.
        _moveStep.data.targetPos = targetPos;
    }

    protected override void _onFixedUpdate(bool justEnable) {
        if (nowStep == null) {
            // The step is assigned once and kept while it is current.
            nowStep = _moveStep;
        }
        base._onFixedUpdate(justEnable);
    }
    #endregion
    private void onMoveEnd() {
        intentFinish();
    }
}
