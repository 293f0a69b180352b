/*
 * Blocks an AI row while too many of the listed monsters are alive on the map. The parameter lists
 * ID and limit pairs split on ',' or ';', and init folds them into a dictionary from ID to limit
 * plus an ordered list of IDs. Each check counts the living monsters whose ID is listed. It then
 * fails at the first listed ID, in parameter order, whose count has reached its limit. A map with
 * no monsters, or with none of the listed ones, passes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// 沒有指定怪物 AI 需求
/// </summary>
public class AIRequest_NoMonster : BaseAIRequest {

    #region 參數暫存

    /// <summary>
    /// Keeps the first-seen order of the IDs, one entry per distinct ID; that order decides which
    /// ID a failing check reports.
    /// </summary>
    private List<int> _monsterIDs; //怪物 ID 陣列
    private Dictionary<int, int> _monsterMap_id_count; //怪物 ID -> 數量 字典

    #endregion


    #region 其他緩存

    /// <summary>
    /// Reused between checks and cleared each time rather than allocated anew.
    /// </summary>
    private Dictionary<int, int> _tHadMonsterMap_id_count; //緩存場上的怪物 ID -> 數量 字典

    #endregion


    #region 覆寫基底

    /// <summary>
    /// 描述
    /// </summary>
    public override string desc { get { return "場上無指定怪物 ID：" + _param; } }

    /// <summary>
    /// 初始化處理
    /// </summary>
    /// <returns>成功與否</returns>
    protected override bool _onInited() {

        //無字串
        if (string.IsNullOrEmpty(_param)) {
            setHadError("沒有怪物 ID: " + _param);
            return false;
        }

        //實體化怪物 ID 陣列
        _monsterIDs = new List<int>();

        //實體化怪物 ID -> 數量 字典
        _monsterMap_id_count = new Dictionary<int, int>();

        //切割參數
        string[] spiltStr = _param.Split(new char[] { ',', ';' });

        //轉換參數至 怪物 ID -> 數量 字典
        int tMonsterID, tLimitCount;
        // Steps by two, reading an ID and then its limit. Example: "101,2;102,1" splits into four
        // items and yields 101 with limit 2 and 102 with limit 1.
        for (int i = 0; i < spiltStr.Length; i += 2) {

            //無法解析 怪物 ID
            if (!int.TryParse(spiltStr[i], out tMonsterID)) {
                setHadError("無法解析怪物 ID: " + spiltStr[i]);
                // A bad ID or limit records an error and skips the whole pair, but parsing goes
                // on; init fails only if no pair survives.
                continue;
            }

            //無法解析數量
            if (i + 1 >= spiltStr.Length || !int.TryParse(spiltStr[i + 1], out tLimitCount)) {
                // An odd item count leaves the last ID without a limit, and the error then shows
                // an empty value.
                setHadError("無法解析怪物數量: " + (i + 1 < spiltStr.Length ? spiltStr[i + 1] : string.Empty));
                continue;
            }

            //已添加此怪物 ID
            if (_monsterMap_id_count.ContainsKey(tMonsterID)) {
                // Repeated IDs add up: "101,1;101,2" gives ID 101 a limit of 3.
                _monsterMap_id_count[tMonsterID] += tLimitCount;
            }

            //尚未添加此怪物 ID
            else {
                //添加怪物 ID
                _monsterIDs.Add(tMonsterID);

                //添加怪物 ID -> 數量
                _monsterMap_id_count.Add(tMonsterID, tLimitCount);
            }
        }

        //沒有有效的怪物 ID
        if (_monsterMap_id_count.Count == 0) {
            setHadError("沒有有效的怪物 ID: " + _param);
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

        //已無有效的怪物
        if (_monsterIDs.Count == 0) {
            return MapObjCheckResult.Allow;
        }

        //無法取得場上怪物資訊陣列
        List<NewMonsterControl> tAllMonster = MapUtility.GetAllMonster(true);
        if (tAllMonster == null || tAllMonster.Count == 0) {
            return BaseMapObjBehavior.AddRequestLog(log, this, MapObjCheckResult.Allow, "場上無任何怪物");
        }

        //實體化暫存怪物 ID -> 數量 字典
        if (_tHadMonsterMap_id_count == null) {
            _tHadMonsterMap_id_count = new Dictionary<int, int>();
        }

        //清除暫存怪物 ID -> 數量 字典
        else {
            _tHadMonsterMap_id_count.Clear();
        }

        //記錄場上有的怪物 ID -> 數量
        NewMonsterControl tMonsterCtrl = null;
        for (int i = 0; i < tAllMonster.Count; i++) {

            //取得怪物控制器
            tMonsterCtrl = tAllMonster[i];

            //怪物正在死亡
            if (tMonsterCtrl.isDead) {
                // Dead monsters are not counted toward any limit.
                continue;
            }

            //此怪物不是指定的怪物
            if (!_monsterMap_id_count.ContainsKey(tMonsterCtrl.monsterID)) {
                continue;
            }

            //尚未記錄此怪物 ID
            if (!_tHadMonsterMap_id_count.ContainsKey(tMonsterCtrl.monsterID)) {
                _tHadMonsterMap_id_count.Add(tMonsterCtrl.monsterID, 1);
            }

            //已記錄此怪物 ID
            else {
                _tHadMonsterMap_id_count[tMonsterCtrl.monsterID]++;
            }
        }

        //場上無任何指定怪物
        if (_tHadMonsterMap_id_count.Count == 0) {
            return BaseMapObjBehavior.AddRequestLog(log, this, MapObjCheckResult.Allow, "場上無任何指定怪物");
        }

        //比對現有的怪物 ID -> 數量
        int tMonsterID = 0;
        for (int i = 0; i < _monsterIDs.Count; i++) {

            //取得怪物 ID
            tMonsterID = _monsterIDs[i];

            //此怪物不是指定的怪物
            if (!_monsterMap_id_count.ContainsKey(tMonsterID)) {
                continue;
            }

            //未記錄有此怪物
            if (!_tHadMonsterMap_id_count.ContainsKey(tMonsterID)) {
                continue;
            }

            //比對現有的怪數是否超過最大數量
            if (_tHadMonsterMap_id_count[tMonsterID] >= _monsterMap_id_count[tMonsterID]) {
                // A count equal to the limit already fails. With limit 2, at most one living
                // monster of that ID is allowed; a limit of 0 or below fails whenever one is
                // present.
                return BaseMapObjBehavior.AddRequestLog(log, this, MapObjCheckResult.Fail, "指定怪物超過指定數量，ID：" + tMonsterID + " (" + _tHadMonsterMap_id_count[tMonsterID] + " >= " + _monsterMap_id_count[tMonsterID] + ")");
            }
        }

        return MapObjCheckResult.Allow;
    }

    #endregion

}
