using UnityEngine;
using System.Text;

/// <summary>
/// 角色在物件上 AI 需求
/// </summary>
public class AIRequest_HeroOnBody : BaseAIRequest {

    #region 覆寫基底

    /// <summary>
    /// 描述
    /// </summary>
    public override string desc { get { return "玩家站在身上"; } }

    /// <summary>
    /// 初始化處理
    /// </summary>
    /// <returns>成功與否</returns>
    protected override bool _onInited() {

        //找不到身上的平台物件
        if (roleControl.containTerraceObj == null) {
            // A role without a carried platform cannot satisfy this request, so initialisation
            // fails.
            setHadError("此角色身上沒有攜帶平台", true);
            return false;
        }

        return base._onInited();
    }

    /// <summary>
    /// AI 板塊激活時處理
    /// </summary>
    protected override void _onAiEnable() {

        //註冊檢查事件
        roleControl.onChangeHeroStandContainTerraceState += onChangeHeroStandContainTerraceState;

        // The state-change event from roleControl drives re-evaluation. This request does not
        // poll.
        base._onAiEnable();
    }

    /// <summary>
    /// AI 板塊停用時處理
    /// </summary>
    protected override void _onAiDisable() {

        //取消註冊檢查事件
        roleControl.onChangeHeroStandContainTerraceState -= onChangeHeroStandContainTerraceState;

        base._onAiDisable();
    }

    #endregion

    #region 私有方法

    /// <summary>
    /// 角色站立在物件上的狀態改變時
    /// </summary>
    private void onChangeHeroStandContainTerraceState() {

        //已在執行
        if (aiRow.aiControl.nowAiRow == this.aiRow) {
            // No re-evaluation while this block is already the running one.
            return;
        }

        //重測 AI
        aiRow.aiControl.checkAndChangeAIRow(!monsterControl.executingSkill);
    }

    #endregion

    /// <summary>
    /// 檢查需求處理
    /// </summary>
    /// <param name="log">被拒絕時的理由，可為 null</param>
    /// <returns>結果</returns>
    protected override MapObjCheckResult _onCheckRequest(StringBuilder log) {

        //檢查角色是否站在身上
        if (!roleControl.heroStandContainTerrace) {
            // Reads the current stand state, so the result follows the latest change event.
            return BaseMapObjBehavior.AddRequestLog(log, this, MapObjCheckResult.Fail, "角色沒站在身上");
        }

        //皆通過檢查
        return MapObjCheckResult.Allow;
    }
}
