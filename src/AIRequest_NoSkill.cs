/*
 * Passes only when none of the monster's skill slots is ready. A null or empty skill list passes
 * at once; otherwise slots 0 to 11 are scanned.
 */
using UnityEngine;
using System.Text;

/// <summary>
/// 沒有技能 AI 需求
/// </summary>
public class AIRequest_NoSkill : BaseAIRequest {

    #region 覆寫基底

    /// <summary>
    /// 描述
    /// </summary>
    public override string desc { get { return "無技能準備好時"; } }

    /// <summary>
    /// 初始化處理
    /// </summary>
    /// <returns>成功與否</returns>
    protected override bool _onInited() {
        return true;
    }

    /// <summary>
    /// 檢查需求處理
    /// </summary>
    /// <param name="log">被拒絕時的理由，可為 null</param>
    /// <returns>結果</returns>
    protected override MapObjCheckResult _onCheckRequest(StringBuilder log) {

        //沒有擁有技能
        if (monsterControl.row.m_SkillIDList == null || monsterControl.row.m_SkillIDList.Count == 0) {
            return MapObjCheckResult.Allow;
        }

        for (int i = 0; i < 12; i++) {

            //沒有設置此技能
            if (monsterControl.row.m_SkillIDList[i] <= 0) {
                // Slots holding an ID of 0 or below are empty and skipped.
                continue;
            }

            //取得指定技能資料
            BaseBattleSkillData tSkillData = monsterControl.getSkillData(i, false);
            if (tSkillData == null) {
                // A slot with an ID but no skill data built yet counts as ready, so the row is
                // refused.
                return BaseMapObjBehavior.AddRequestLog(log, this, MapObjCheckResult.Fail, "技能 index " + i + " 尚未建立，當作已準備好");
            }

            //技能已準備好
            if (tSkillData.checkReady()) {
                // The first ready skill ends the scan with a refusal that names its index.
                return BaseMapObjBehavior.AddRequestLog(log, this, MapObjCheckResult.Fail, "技能 index " + i + " 已準備好");
            }
        }

        //皆通過檢查
        return MapObjCheckResult.Allow;
    }

    #endregion
}
