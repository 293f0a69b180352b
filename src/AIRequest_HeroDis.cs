/*
 * Gates an AI row on the distance in the XY plane between this monster and the hero. A positive
 * parameter passes when the monster is at least that far, a negative one when it is at most that
 * far, and zero only when both stand on the same point. A fixed-update listener re-runs the check
 * every 0.5 s, but only while no row runs or the running row is a stroll, and never while this row
 * runs. On the first passing check after a failing one it caches Allow and asks the AI control to
 * re-pick, so _onCheckRequest answers from that cache during the re-pick.
 */
using UnityEngine;
using System.Globalization;
using System.Text;

/// <summary>
/// 角色距離 AI 需求
/// 
/// 參數：
/// 大於 0 為大於此距離
/// 小於 0 為小於此距離
/// </summary>
public class AIRequest_HeroDis : BaseAIRequest {

    private const float _CheckSpaceSec = 0.5f; //檢查距離間隔秒數
    private static readonly int _LogCircleSideCount = 8; //log 轉圈用的正多邊形邊數
    private static readonly float _LogCircleRadian = 360 / _LogCircleSideCount * Mathf.Deg2Rad; //正多邊形外接圓切割用弧度


    #region 參數暫存

    private float _distance; //檢查與角色距離
    /// <summary>
    /// Holds the square of the parameter, so -3 and 3 both give 9; only the sign of _distance picks
    /// which comparison is made.
    /// </summary>
    private float _distance_sqrt; //距離平方

    #endregion

    #region 參數暫存 - onCheckRequest 內用

    private float _lastCheckTime; //上次檢查時間
    /// <summary>
    /// Non-null only while onFixedUpdate is running; in that window _onCheckRequest returns this
    /// value without measuring again.
    /// </summary>
    private MapObjCheckResult? _cacheUpdateResult; //緩存所更新的結果
    /// <summary>
    /// Set true by a passing check and false by a failing one; the re-pick fires only when it
    /// changes from false to true.
    /// </summary>
    private bool _inRange; //緩存角色在範圍中
    private Vector3 _tNowPos;

    #endregion


    #region 覆寫基底

    /// <summary>
    /// 描述
    /// </summary>
    public override string desc { get { return "離玩家距離" + (_distance < 0 ? " < " + -_distance : " > " + _distance); } }

    /// <summary>
    /// 初始化處理
    /// </summary>
    /// <returns>成功與否</returns>
    protected override bool _onInited() {

        //解析距離
        if (!float.TryParse(_param, NumberStyles.Float, CultureInfo.InvariantCulture, out _distance)) {
            setHadError("無法解析距離" + _param);
            return false;
        }

        //計算距離平方
        _distance_sqrt = _distance * _distance;

        return base._onInited();
    }

    /// <summary>
    /// 檢查需求處理
    /// </summary>
    /// <param name="log">被拒絕時的理由，可為 null</param>
    /// <returns>結果</returns>
    protected override MapObjCheckResult _onCheckRequest(StringBuilder log) {

        //有緩存所更新的結果，使用緩存
        if (_cacheUpdateResult != null) {
            return (MapObjCheckResult)_cacheUpdateResult;
        }

        //還沒有玩家
        else if (MapUtility.HeroCtrlTrans == null) {
            return BaseMapObjBehavior.AddRequestLog(log, this, MapObjCheckResult.Fail, "沒有玩家目標");
        }

        //取得距離平方
        _tNowPos = monsterControl.CacheTransform.position;
        // The cast to Vector2 drops z, so only x and y count. Example: an offset of (3,4,9) gives
        // 25; with parameter 5 (squared 25) this passes, since the rejection below needs strictly
        // less.
        float dis_sqrt = ((Vector2)(_tNowPos - MapUtility.HeroCtrlTrans.position)).sqrMagnitude;

        //大於距離
        if (_distance > 0) {
            //距離判定不通過
            if (dis_sqrt < _distance_sqrt) {
                return BaseMapObjBehavior.AddRequestLog(log, this, MapObjCheckResult.Fail, "目前距離過近");
            }
        }

        //小於距離
        else if (_distance < 0) {
            //距離判定不通過
            if (dis_sqrt > _distance_sqrt) {
                return BaseMapObjBehavior.AddRequestLog(log, this, MapObjCheckResult.Fail, "目前距離過遠");
            }
        }

        //等於距離
        else {
            //距離判定不通過
            if (dis_sqrt != 0) {
                // A zero parameter needs the exact same XY point; any nonzero offset fails.
                return BaseMapObjBehavior.AddRequestLog(log, this, MapObjCheckResult.Fail, "目前距離不為0");
            }
        }

        //皆通過檢查
        return MapObjCheckResult.Allow;
    }

    /// <summary>
    /// AI 板塊激活時處理
    /// </summary>
    protected override void _onAiEnable() {

        //註冊每幀事件
        aiRow.aiControl.onFixedUpdateEvent -= onFixedUpdate;
        // Removing first keeps a single subscription if enable runs twice with no disable in
        // between.
        aiRow.aiControl.onFixedUpdateEvent += onFixedUpdate;

        base._onAiEnable();
    }

    /// <summary>
    /// AI 板塊停用時處理
    /// </summary>
    protected override void _onAiDisable() {

        //取消每幀事件
        aiRow.aiControl.onFixedUpdateEvent -= onFixedUpdate;

        base._onAiDisable();
    }

    #endregion

    #region 私有方法

    /// <summary>
    /// 每幀處理
    /// </summary>
    private void onFixedUpdate() {

        //由於此為會影響 AI 需求通過機率的 AI 需求，會被要求使其緩存所更新的結果。
        //但此處讓常期每幀監聽來檢查

        //已在指定 AI 執行時就不處理
        if (aiRow.aiControl != null && aiRow.aiControl.nowAiRow != null && aiRow.aiControl.nowAiRow.intent.GetType() != typeof(AIIntent_Stroll)) {
            return;
        }
        if (aiRow.aiControl.nowAiRow == this.aiRow) {
            return;
        }

        //時間未到
        if (Time.time - _lastCheckTime < _CheckSpaceSec) {
            // Limits the check to once per 0.5 s of game time.
            return;
        }
        //記錄檢查時間
        _lastCheckTime = Time.time;

        //檢查結果
        _cacheUpdateResult = (MapObjCheckResult)this.checkRequest();

        //檢查失敗
        if (_cacheUpdateResult != MapObjCheckResult.Allow) {
            //解除在範圍中記錄
            _inRange = false;

            //解鎖緩存
            _cacheUpdateResult = null;

            // Clearing the flag makes the next passing check count as a fresh entry into range.
            return;
        }

        //記錄為在範圍中
        if (!_inRange) {
            _inRange = true;

            //通過檢查
            if (_inRange) {
                // Runs while _cacheUpdateResult still holds Allow, so this request reports a pass
                // throughout the re-pick; the cache is cleared right after.
                aiRow.aiControl.checkAndChangeAIRow(true);
            }
        }

        //解鎖緩存
        _cacheUpdateResult = null;
    }

    #endregion

}
