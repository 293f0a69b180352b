using UnityEngine;
using System.Text;

/// <summary>
/// 當平台 AI 需求
/// </summary>
public class AIRequest_OnTerrace : BaseAIRequest {

    #region 覆寫基底

    /// <summary>
    /// 描述
    /// </summary>
    public override string desc { get { return "當玩家在平台上時"; } }

    /// <summary>
    /// 初始化處理
    /// </summary>
    /// <returns>成功與否</returns>
    protected override bool _onInited() {
        // Needs no parameter.
        return true;
    }

    /// <summary>
    /// 檢查需求處理
    /// </summary>
    /// <param name="log">被拒絕時的理由，可為 null</param>
    /// <returns>結果</returns>
    protected override MapObjCheckResult _onCheckRequest(StringBuilder log) {

        //無法取得玩家物件
        if (MapUtility.HeroCtrl == null) {
            // With no hero present, the condition fails rather than passing.
            return BaseMapObjBehavior.AddRequestLog(log, this, MapObjCheckResult.Fail, "抓不到玩家物件");
        }

        //不在平台上
        else if (!MapUtility.HeroCtrl.m_bOnTerrace && !MapUtility.HeroCtrl.m_bOnMoveTerrace) {
            // Either a static or a moving platform satisfies the condition.
            return BaseMapObjBehavior.AddRequestLog(log, this, MapObjCheckResult.Fail, "玩家不在平台上");
        }

        //皆通過檢查
        return MapObjCheckResult.Allow;
    }
    #endregion
}
