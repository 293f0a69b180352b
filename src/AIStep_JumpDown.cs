using UnityEngine;
using System.Text;

/// <summary>
/// 跳下平台 AI 步驟
/// </summary>
public class AIStep_JumpDown : BaseAIStep<BaseAIData> {

    #region 參數暫存

    private MapObjMotion_JumpDown _jumpDownBehavior; //跳下平台物件

    #endregion


    #region 覆寫基底

    /// <summary>
    /// 描述
    /// </summary>
    public override string desc { get { return "跳下平台"; } }

    /// <summary>
    /// 初始化處理
    /// </summary>
    /// <returns>成功與否</returns>
    protected override bool _onInited() {

        //創建跳下平台物件
        BaseMapObjMotion<MapObjMotion_JumpDown.Data>.CreateMotion<MapObjMotion_JumpDown>(roleControl, out _jumpDownBehavior, new MapObjMotion_JumpDown.Data(null));

        return base._onInited();
    }

    /// <summary>
    /// 檢查需求處理
    /// </summary>
    /// <param name="log">被拒絕時的理由，可為 null</param>
    /// <returns>結果</returns>
    protected override MapObjCheckResult _onCheckRequest(StringBuilder log) {
        // This step's requirement is the jump-down motion's own requirement.
        return _jumpDownBehavior.checkRequest(log);
    }

    /// <summary>
    /// 檢查中斷處理
    /// </summary>
    /// <param name="log">中斷時的理由，可為 null</param>
    /// <returns>檢查結果</returns>
    protected override bool _onCheckBreak(StringBuilder log) {

        //受擊
        if (roleControl.isHurting) {
            // Being hurt or knocked down breaks the step.
            return AddBreakLog(log, this, true, "受擊、擊倒狀態");
        }

        return false;
    }

    /// <summary>
    /// 更新處理
    /// </summary>
    /// <param name="justEnable">剛啟動時的第一次執行</param>
    protected override void _onFixedUpdate(bool justEnable) {
        // Reassigned every update so the motion stays current.
        nowMotion = _jumpDownBehavior;
    }

    #endregion

}
