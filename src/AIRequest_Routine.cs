/*
 * Passes an AI row once every few seconds, with the interval given by the parameter. A
 * fixed-update listener waits for the interval to elapse, restarts it, and asks the AI control to
 * re-pick with _isTime raised. Because _isTime is raised only for that call, _onCheckRequest
 * passes only inside it.
 */
using UnityEngine;
using System.Globalization;
using System.Text;

/// <summary>
/// 固定時間後 AI 需求
/// </summary>
public class AIRequest_Routine : BaseAIRequest {

    #region 參數暫存

    private float _sec; //放置怪物時的秒數

    #endregion


    #region 參數暫存 - onCheckRequest 內用

    private float _lastTime; //上次判定需求時間
    private float _waitSec; //等待時間
    private bool _isTime; //現在是判定需求時間點

    #endregion


    #region 覆寫基底

    /// <summary>
    /// 描述
    /// </summary>
    public override string desc { get { return "間隔 " + _sec + " 秒"; } }

    /// <summary>
    /// 初始化處理
    /// </summary>
    /// <returns>成功與否</returns>
    protected override bool _onInited() {

        //解析秒數
        if (!float.TryParse(_param, NumberStyles.Float, CultureInfo.InvariantCulture, out _sec)) {
            setHadError("無法解析時間：" + _param);
            return false;
        }

        _waitSec = _sec;

        return true;
    }

    /// <summary>
    /// AI 板塊激活時處理
    /// </summary>
    protected override void _onAiEnable() {

        // Restarts the clock on enable, using the time left that disable stored in _waitSec.
        // Example: last 10, wait 5, disabled at 12 leaves 3, so re-enabling at 20 fires at 23. A
        // deadline already passed at disable leaves a negative wait, which fires on the next
        // update.
        _lastTime = Time.time;

        //註冊在物件上的事件
        aiRow.aiControl.onFixedUpdateEvent += AiRow_onFixedUpdate;
    }

    /// <summary>
    /// AI 板塊停用時處理
    /// </summary>
    protected override void _onAiDisable() {

        //取消註冊在物件上的事件
        _waitSec = _lastTime + _waitSec - Time.time;
        aiRow.aiControl.onFixedUpdateEvent -= AiRow_onFixedUpdate;
    }

    private void AiRow_onFixedUpdate() {

        //已在指定 AI 執行時就不處理
        if (aiRow.aiControl.nowAiRow == this.aiRow) {
            // While this row runs the deadline is not reset, so if it passes in the meantime the
            // check fires on the first update after the row ends.
            return;
        }

        //還沒到指定時間
        if (Time.time < _lastTime + _waitSec) {
            return;
        }

        _lastTime = Time.time;
        _waitSec = _sec;

        //執行檢查
        _isTime = true;
        aiRow.aiControl.checkAndChangeAIRow(!monsterControl.executingSkill);
        _isTime = false;
    }

    /// <summary>
    /// 檢查需求處理
    /// </summary>
    /// <param name="log">被拒絕時的理由，可為 null</param>
    /// <returns>結果</returns>
    protected override MapObjCheckResult _onCheckRequest(StringBuilder log) {

        //不是間格時間點
        if (!_isTime) {
            return BaseMapObjBehavior.AddRequestLog(log, this, MapObjCheckResult.Fail, "不是間隔時間點上");
        }

        //皆通過檢查
        return MapObjCheckResult.Allow;
    }
    #endregion

}
