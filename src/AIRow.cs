using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// AI 資料板塊
/// 監聽各 AI 需求，若符合則套用此 AI 版型，各項動作是直接執行在板塊物件中
/// </summary>
public class AIRow {

    #region 參數暫存參考

    /// <summary>
    /// AI 控制器
    /// </summary>
    public AIControl aiControl { get; private set; }

    /// <summary>
    /// AI 資料列
    /// </summary>
    public AIDataRow row { get; private set; }

    /// <summary>
    /// 無視機率為 100 %
    /// </summary>
    public bool ignoreProbability { get { return row.probability == 0; } }

    #endregion


    #region 更新

    /// <summary>
    /// Requests are created gradually, one every 0.2 seconds.
    /// </summary>
    private const float _CreateRequestSpaceSec = 0.2f; //需求參數產生物件的間隔秒數

    /// <summary>
    /// -1 means no request has been created yet. fixedUpdate increments it before use.
    /// </summary>
    private int _createdRequestIndex = -1; //已建立的需求索引
    private Action<AIRow> _onEnd; //AI 結束時處理
    private float _nextCreateRequestTime; //下次產生需求間隔時間
    private List<BaseAIRequest> __requests; //需求物件陣列


    #region 更新 - 迴圈需求參數處理

    /// <summary>
    /// 迴圈需求參數處理
    /// </summary>
    /// <param name="loopFunc">迴圈處理</param>
    /// <param name="createWhenNull">需求物件為空則建立之</param>
    private void loopRequest(Func<BaseAIRequest, bool> loopFunc, bool createWhenNull) {

        //實體化需求物件陣列
        if (__requests == null) {
            __requests = new List<BaseAIRequest>();
        }

        //循環處理 AI 需求
        BaseAIRequest tReq = null;
        // The request objects stay index-aligned with row.requests.
        for (int i = 0; i < row.requests.Length; i++) {

            //此需求可能尚未處理
            if (i >= __requests.Count) {

                //自動建立需求物件
                if (createWhenNull) {

                    //標記建立的 AI 需求索引
                    _createdRequestIndex = i;

                    //建立 AI 需求物件
                    tReq = BaseAIRequest.CreateRequest(this, "AIRequest_" + row.requests[i], row.requestVals[i]);

                    //添加需求 AI
                    __requests.Add(tReq);
                }

                //只做循環不定義時，就直接不處理
                else {
                    // Without creation, the loop stops at the first slot not created yet.
                    return;
                }
            }

            //已有需求物件
            else {
                tReq = __requests[i];
            }

            //此需求沒設置
            if (tReq == null) {
                // A null slot is skipped but keeps its index.
                continue;
            }

            //迴圈處理
            // - 中止循環
            if (!loopFunc(tReq)) {
                // A false return from loopFunc stops the loop early.
                break;
            }
        }
    }

    /// <summary>
    /// 迴圈需求參數處理
    /// </summary>
    /// <typeparam name="TParam">參數的型態</typeparam>
    /// <param name="loopFunc">迴圈處理</param>
    /// <param name="createWhenNull">需求物件為空則建立之</param>
    /// <param name="param">帶入參數</param>
    private void loopRequest<TParam>(Func<BaseAIRequest, TParam, bool> loopFunc, bool createWhenNull, TParam param) {

        //實體化需求物件陣列
        if (__requests == null) {
            __requests = new List<BaseAIRequest>();
        }

        //循環處理 AI 需求
        BaseAIRequest tReq = null;
        for (int i = 0; i < row.requests.Length; i++) {

            //此需求可能尚未處理
            if (i >= __requests.Count) {

                //自動建立需求物件
                if (createWhenNull) {

                    //標記建立的 AI 需求索引
                    _createdRequestIndex = i;

                    //需求為空直接添加空物件
                    if (string.IsNullOrEmpty(row.requests[i])) {
                        // An empty name stores a null placeholder so later indices stay aligned.
                        __requests.Add(null);
                        continue;
                    }

                    //建立 AI 需求物件
                    tReq = BaseAIRequest.CreateRequest(this, "AIRequest_" + row.requests[i], row.requestVals[i]);

                    //添加需求 AI
                    __requests.Add(tReq);
                }

                //只做循環不定義時，就直接不處理
                else {
                    return;
                }
            }

            //已有需求物件
            else {
                tReq = __requests[i];
            }

            //此需求沒設置
            if (tReq == null) {
                // Placeholder slots are skipped.
                continue;
            }

            //迴圈處理
            // - 中止循環
            if (!loopFunc(tReq, param)) {
                // The check callback returns false on the first failure, cutting the loop short.
                break;
            }
        }
    }

    #endregion


    #region 更新 - 本體

    /// <summary>
    /// 意圖物件
    /// </summary>
    public BaseAIIntent intent { get { checkCreateIntent(); return __intent; } }
    private BaseAIIntent __intent;
    private void checkCreateIntent() {

        //是否建立過
        if (__intent != null) {
            return;
        }

        //意圖物件尚未建立
        __intent = BaseAIIntent.CreateIntent(this, "AIIntent_" + row.intent, row.intentVal, onIntentEnd);

        //意圖物件為空
        if (__intent == null) {
            // Falls back to an empty intent so callers always get an intent object.
            __intent = new AIIntent_Empty();
            Debug.LogError("AI 意圖有錯！ID：" + row.ID);
        }
    }
    private void onIntentEnd(BaseAIIntent intent) {

        //通知意圖結束
        if (_onEnd != null) {
            _onEnd(this);
        }

        //通知意圖結束
        if (onIntentEndEvent != null) {
            onIntentEndEvent();
        }
    }

    public event Action onIntentEndEvent;

    #endregion


    #region 更新 - 需求參數處理

    //設置啟動

    private bool loopReqFunc_setEnable(BaseAIRequest req) {
        req.onEnable();
        return true;
    }
    /// <summary>
    /// 設置啟動
    /// </summary>
    public void setEnable(Action<AIRow> onEnd) {
        _onEnd = onEnd;
        // Passing false enables only the requests already created.
        loopRequest(loopReqFunc_setEnable, false);
        intent.setEnable();
    }

    /// <summary>
    /// 設置停用
    /// </summary>
    public void setDisable() {
        // Disables only the intent. Requests are handled through onAiDisable.
        intent.setDisable();
    }

    #endregion


    #region 其他更新

    /// <summary>
    /// 更新
    /// </summary>
    /// <param name="justEnable">剛啟動時的第一次執行</param>
    public void fixedUpdate(bool justEnable) {

        //意圖剛啟動並執行第一次
        if (intent != null) {
            intent.fixedUpdate(justEnable);
        }

        //實體化需求物件陣列
        if (__requests == null) {
            // Requests are created only after the first update and are spaced by
            // _CreateRequestSpaceSec.
            __requests = new List<BaseAIRequest>();
        }

        //有被指定的 AI 需求須更新
        if (!justEnable && __requests.Count < row.requests.Length) {

            //若有設置秒數，更新倒數秒數
            _nextCreateRequestTime -= Time.deltaTime;

            //時間已到，建立下個 AI 需求物件
            if (Time.time >= _nextCreateRequestTime) {

                //更新下次產生需求間隔時間
                _nextCreateRequestTime = Time.time + _CreateRequestSpaceSec;

                //_createRequestIndex指定的索引已被處理
                _createdRequestIndex++;

                //建立下個需求物件
                __requests.Add(BaseAIRequest.CreateRequest(this, "AIRequest_" + row.requests[_createdRequestIndex], row.requestVals[_createdRequestIndex]));
            }
        }
    }

    //啟動監聽事件

    private bool loopReqFunc_onAiEnable(BaseAIRequest req) {
        req.onAiEnable();
        return true;
    }
    /// <summary>
    /// 啟動監聽事件
    /// </summary>
    public void onAiEnable() {

        //替所有需求物件設置啟動
        loopRequest(loopReqFunc_onAiEnable, false);
    }

    //停止監聽事件

    private bool loopReqFunc_onAiDisable(BaseAIRequest req) {
        req.onAiDisable();
        return true;
    }
    /// <summary>
    /// 停止監聽事件
    /// </summary>
    public void onAiDisable() {

        //替所有需求物件設置停用
        loopRequest(loopReqFunc_onAiDisable, false);
    }

    private MapObjCheckResult _requestResult;
    private bool loopReqFunc_checkRequest(BaseAIRequest req, StringBuilder log = null) {
        if (req.checkRequest(log) == MapObjCheckResult.Fail) {
            _requestResult = MapObjCheckResult.Fail;
            // Any single failing request fails the whole block.
            return false;
        }
        return true;
    }
    /// <summary>
    /// 檢查所有需求通過
    /// </summary>
    /// <param name="log">字串記錄</param>
    /// <returns>檢查結果</returns>
    public MapObjCheckResult checkRequest(StringBuilder log = null) {

        //預設通過檢查
        _requestResult = MapObjCheckResult.Allow;

        //替所有需求物件執行檢查
        loopRequest(loopReqFunc_checkRequest, true, log);

        //檢查不通過
        if (_requestResult == MapObjCheckResult.Fail) {
            return MapObjCheckResult.Fail;
        }

        //檢查不通過
        if (BaseMapObjBehavior.CheckMultiRequests(log, this.intent) == MapObjCheckResult.Fail) {
            // Intent-level multi-request rules are checked after all requests pass.
            return MapObjCheckResult.Fail;
        }

        //皆通過檢查
        return MapObjCheckResult.Allow;
    }

    /// <summary>
    /// 檢查中斷
    /// 會由一般 AI 進行呼叫
    /// </summary>
    /// <param name="log">字串記錄</param>
    /// <returns>檢查結果</returns>
    public bool checkBreak(StringBuilder log = null) {
        // The intent decides whether the block breaks.
        return intent.checkBreak(log);
    }
    #endregion

    #endregion


    #region 私有初始化函數

    /// <summary>
    /// 建構子
    /// </summary>
    private AIRow() {
    }

    #endregion


    #region 靜態建構

    /// <summary>
    /// 建立物件
    /// </summary>
    /// <param name="aiControl">AI 控制器物件</param>
    /// <param name="row">AI 資料列</param>
    public static AIRow Create(AIControl aiControl, AIDataRow row, bool createIntent = false) {

        //AI 控制器物件不存在
        if (aiControl == null) {
            // A null controller or row yields null, not an exception.
            return null;
        }

        //AI 資料列不存在
        if (row == null) {
            return null;
        }

        //建立新的 AI 資料板塊物件
        AIRow tRow = new AIRow();
        tRow.aiControl = aiControl;
        tRow.row = row;

        //建立意圖物件
        if (createIntent) {
            // The intent is otherwise created lazily on first access.
            tRow.checkCreateIntent();
        }

        return tRow;
    }
    #endregion
}
