using UnityEngine;
using System.Collections;
using System.Text;
using OBRERIX.CW;

/// <summary>
/// 任意技能 CTO 時 AI 需求
/// </summary>
public class AIRequest_OnSkillCTO : BaseAIRequest {

    #region 參數暫存

    private int _skillID; //技能 ID

    #endregion


    #region 參數暫存 - onCheckRequest 內用

    private bool _isTime; //現在是判定需求時間點

    #endregion


    #region 覆寫基底

    /// <summary>
    /// 描述
    /// </summary>
    public override string desc { get { return "當指定技能觸發：" + _skillID; } }

    /// <summary>
    /// 初始化處理
    /// </summary>
    /// <returns>成功與否</returns>
    protected override bool _onInited() {

        //解析技能 ID
        if (!int.TryParse(_param, out _skillID)) {
            setHadError("無法解析技能 ID：" + _param);
            return false;
        }

        //指定技能不存在
        else if (SkillDataManager.Singleton.GetSkillDataNode(_skillID) == null) {
            // The skill ID must exist in the skill table, or initialisation fails.
            setHadError("沒有指定技能 ID：" + _param);
            return false;
        }

        return true;
    }

    /// <summary>
    /// 檢查需求處理
    /// </summary>
    /// <param name="log">被拒絕時的理由，可為 null</param>
    /// <returns>結果</returns>
    protected override MapObjCheckResult _onCheckRequest(StringBuilder log) {

        //指定技能沒有被使用
        if (!_isTime) {
            // Passes only during the delayed window opened in delayToExe.
            return BaseMapObjBehavior.AddRequestLog(log, this, MapObjCheckResult.Fail, "非技能 CTO 時間點上");
        }

        //皆通過檢查
        return MapObjCheckResult.Allow;
    }

    /// <summary>
    /// AI 板塊激活時處理
    /// </summary>
    protected override void _onAiEnable() {
        // A static event fires for a skill on any role. The ID filter below narrows it.
        BaseBattleSkillData.OnAnySkillGetCTO += BattleSkillData_OnSkillGetCTO;
    }

    /// <summary>
    /// AI 板塊停用時處理
    /// </summary>
    protected override void _onAiDisable() {
        BaseBattleSkillData.OnAnySkillGetCTO -= BattleSkillData_OnSkillGetCTO;
    }

    /// <summary>
    /// 技能 CTO 時
    /// </summary>
    /// <param name="skill">技能資料物件</param>
    /// <param name="functionData">附加敘述</param>
    private void BattleSkillData_OnSkillGetCTO(BaseBattleSkillData skill, string functionData) {

        //已在指定 AI 執行時就不處理
        if (aiRow.aiControl.nowAiRow == this.aiRow) {
            return;
        }

        //不是指定技能
        if (skill.skillData.ID != _skillID) {
            // Only the configured skill ID triggers, whoever uses it.
            return;
        }

        //延遲處理技能事件
        roleControl.StartCoroutine(delayToExe());
    }

    /// <summary>
    /// 延遲處理技能事件
    /// </summary>
    private IEnumerator delayToExe() {

        //仿真實人隨機調整執行時間
        yield return new WaitForSeconds(Random.Range(0f, 0.3f));

        //執行檢查
        _isTime = true;
        // _isTime is raised only around this synchronous call.
        aiRow.aiControl.checkAndChangeAIRow(true);
        _isTime = false;

        yield break;

    }

    #endregion
}
