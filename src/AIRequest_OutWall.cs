/*
 * Passes an AI row once the monster's x position lies outside the pair of fighting walls. A
 * fixed-update listener samples the position every 0.5 s into _isOut. It runs only during a fight
 * while the walls are present, and not while this row runs. _onCheckRequest only reads that flag,
 * and the AI control is asked to re-pick only when the monster goes from inside to outside.
 */
using UnityEngine;
using System.Text;

/// <summary>
/// 超出牆壁 AI 需求
/// </summary>
public class AIRequest_OutWall : BaseAIRequest {

    #region 其他緩存

    private const float _CheckSpaceSec = 0.5f; //重測是否超出牆壁的間隔秒數

    private float _lastCheckTime; //上次檢查時間
    private bool _isOut; //超出牆壁

    #endregion


    #region 其他快取

    private Vector3 _tNowPos;

    #endregion


    #region 覆寫基底

    /// <summary>
    /// 描述
    /// </summary>
    public override string desc { get { return "超出牆壁"; } }

    /// <summary>
    /// 初始化處理
    /// </summary>
    /// <returns>成功與否</returns>
    protected override bool _onInited() {
        return base._onInited();
    }

    /// <summary>
    /// 檢查需求處理
    /// </summary>
    /// <param name="log">被拒絕時的理由，可為 null</param>
    /// <returns>結果</returns>
    protected override MapObjCheckResult _onCheckRequest(StringBuilder log) {

        //沒超出
        if (!_isOut) {
            return BaseMapObjBehavior.AddRequestLog(log, this, MapObjCheckResult.Fail, "還沒超出牆壁");
        }

        //皆通過檢查
        return MapObjCheckResult.Allow;
    }
    /// <summary>
    /// AI 板塊激活時處理
    /// </summary>
    protected override void _onAiEnable() {

        //標記為沒撞到玩家的牆壁上
        MapUtility.SetWallJustHitPlayer();

        //註冊每幀事件
        aiRow.aiControl.onFixedUpdateEvent -= onFixedUpdate;
        // Removing first prevents a double subscription if enable runs again.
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

        //已在指定 AI 執行時就不處理
        if (aiRow.aiControl.nowAiRow != null && aiRow.aiControl.nowAiRow == this.aiRow) {
            return;
        }

        //還未進入戰鬥時不處理
        else if (!GameGlobal.m_bFighting) {
            return;
        }

        //抓不到牆壁
        else if (MapUtility.GetFightingWalls(false) == null) {
            return;
        }

        //時間未到
        if (Time.time - _lastCheckTime < _CheckSpaceSec) {
            // Limits sampling to once per 0.5 s of game time.
            return;
        }

        //記錄檢查時間
        _lastCheckTime = Time.time;

        //檢查現在超出牆壁的狀態
        bool tNowIsOut = false;
        _tNowPos = monsterControl.CacheTransform.position;
        // Index 0 is treated as the left wall and index 1 as the right. Example: with left xMax
        // -10 and right xMin 10, x of -12 or 11 counts as out and x of 5 as in.
        if (_tNowPos.x < MapUtility.GetFightingWalls(false)[0].colliderRect.xMax) {
            tNowIsOut = true;
        }
        else if (_tNowPos.x > MapUtility.GetFightingWalls(false)[1].colliderRect.xMin) {
            tNowIsOut = true;
        }

        //記錄現在是否超出牆壁的狀態與原先記錄的不同
        if (tNowIsOut != _isOut) {

            //記錄現在是否超出牆壁的狀態
            _isOut = tNowIsOut;

            //已超出
            if (_isOut) {
                // Going back inside resets _isOut with no re-pick, so a later exit triggers again.
                aiRow.aiControl.checkAndChangeAIRow(!monsterControl.executingSkill);
            }
        }
    }

    #endregion
}
