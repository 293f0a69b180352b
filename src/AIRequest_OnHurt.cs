using UnityEngine;
using System.Text;

/// <summary>
/// 受擊時 AI 需求
/// </summary>
public class AIRequest_OnHurt : BaseAIRequest {

    #region 參數暫存 - onCheckRequest 內用

    private bool _isTime; //現在是判定需求時間點

    #endregion


    #region 覆寫基底

    /// <summary>
    /// 描述
    /// </summary>
    public override string desc { get { return "當被攻擊時"; } }

    /// <summary>
    /// 檢查需求處理
    /// </summary>
    /// <param name="log">被拒絕時的理由，可為 null</param>
    /// <returns>結果</returns>
    protected override MapObjCheckResult _onCheckRequest(StringBuilder log) {

        //不是被攻擊
        if (!_isTime) {
            // Passes only inside the synchronous window that onHurt opens.
            return BaseMapObjBehavior.AddRequestLog(log, this, MapObjCheckResult.Fail, "非被攻擊時間點上");
        }

        //皆通過檢查
        return MapObjCheckResult.Allow;
    }

    /// <summary>
    /// AI 板塊激活時處理
    /// </summary>
    protected override void _onAiEnable() {
        monsterControl.monsterStatus.onHurt += onHurt;
    }

    /// <summary>
    /// AI 板塊停用時處理
    /// </summary>
    protected override void _onAiDisable() {
        monsterControl.monsterStatus.onHurt -= onHurt;
    }

    /// <summary>
    /// 受擊時
    /// </summary>
    /// <param name="data">受擊資料</param>
    private void onHurt(BattleHurtData data) {

        //已在指定 AI 執行時就不處理
        if (aiRow.aiControl.nowAiRow == this.aiRow) {
            return;
        }

        //已有用此需求的 AI 執行時，不重複檢查 AI
        if (aiRow.aiControl.nowAiRow != null && aiRow.aiControl.nowAiRow.row.haveRequest<AIRequest_OnHurt>()) {
            // When the running block also reacts to hits, a hit does not trigger a switch away
            // from it.
            return;
        }

        //執行檢查
        _isTime = true;
        aiRow.aiControl.checkAndChangeAIRow(!monsterControl.executingSkill);
        // Reset immediately so later ordinary checks fail again.
        _isTime = false;
    }

    #endregion
}
