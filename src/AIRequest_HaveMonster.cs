/*
 * Allows its row only when enough living monsters of given IDs are in play. The parameter lists ID
 * and count pairs separated by commas or semicolons. Init sums the counts for repeated IDs and
 * keeps the first-seen order, and each request check tallies living monsters per listed ID into a
 * reused map and compares the tallies against the required counts.
 */
using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// 怪物顯示用的 AI 條件：檢查場上有特定怪
/// </summary>
public class AIRequest_HaveMonster : BaseAIRequest
{
    private List<int> _monsterIDs;
    private Dictionary<int, int> _monsterMap_id_count;
    
    private Dictionary<int, int> _tHadMonsterMap_id_count;

    public override string desc { get { return "場上有指定怪物 ID：" + _param; } }

    protected override bool _onInited()
    {
        if (String.IsNullOrEmpty(_param))
        {
            setHadError("沒有怪物 ID: " + _param, false,true);
            return false;
        }

        _monsterIDs = new List<int>();
        _monsterMap_id_count = new Dictionary<int, int>();
        // Example: "5,2;7,1;5,1" needs three of ID 5 and one of ID 7. A pair whose ID or count
        // fails to parse is reported as an error and skipped, and init fails only when no pair is
        // usable.
        string[] strs = _param.Split(',',';');
        int id, ct;
        for (int i = 0; i < strs.Length; i += 2)
        {
            if (!int.TryParse(strs[i], out id))
            {
                setHadError("無法解析怪物 ID: " + strs[i], false, true);
            }
            else if ((i + 1) >= strs.Length || !int.TryParse(strs[i + 1], out ct))
            {
                setHadError("無法解析怪物數量: " + ((i + 1) < strs.Length ? strs[i + 1] : ""), false, true);
            }
            else if (_monsterMap_id_count.ContainsKey(id))
            {
                _monsterMap_id_count[id] += ct;
            }
            else
            {
                _monsterIDs.Add(id);
                _monsterMap_id_count.Add(id, ct);
            }
        }
        if (_monsterMap_id_count.Count == 0)
        {
            setHadError("沒有有效的怪物 ID: " + _param, false, true);
            return false;
        }

        return true;
    }

	protected override MapObjCheckResult _onCheckRequest(StringBuilder log)
	{
        if (_monsterIDs.Count == 0)
            return MapObjCheckResult.Allow;

        List<NewMonsterControl> ctrls = MapUtility.GetAllMonster();

        if (ctrls == null || ctrls.Count == 0)
        {
            return AddRequestLog(log, this, MapObjCheckResult.Fail, "場上無怪物");
        }

        // The tally map is kept between checks and cleared rather than reallocated.
        if (_tHadMonsterMap_id_count == null) _tHadMonsterMap_id_count = new Dictionary<int,int>();
        else _tHadMonsterMap_id_count.Clear();

        NewMonsterControl ctrl = null;
        for (int i = 0; i < ctrls.Count; i++)
        {
            ctrl = ctrls[i];
            // Dead monsters and IDs not in the required list are left out of the tally.
            if (ctrl.isDead) continue;

            if (!_monsterMap_id_count.ContainsKey(ctrl.monsterID))
                continue; // 檢查的怪物表沒有此怪的話，就不用計數了

            if (!_tHadMonsterMap_id_count.ContainsKey(ctrl.monsterID))
                _tHadMonsterMap_id_count.Add(ctrl.monsterID, 1);
            else
                _tHadMonsterMap_id_count[ctrl.monsterID]++;
        }

        int monID = 0;
        int tCount = 0;
        for (int i = 0; i < _monsterIDs.Count; i++)
        {
            monID = _monsterIDs[i];
            if (!_monsterMap_id_count.ContainsKey(monID))
                return AddRequestLog(log, this, MapObjCheckResult.Fail, "沒有指定怪物：" + monID);

            // A required count of zero or less puts no demand on that ID.
            if (_monsterMap_id_count[monID] <= 0)
            {
                continue;
            }

            tCount = _tHadMonsterMap_id_count.ContainsKey(monID) ? _tHadMonsterMap_id_count[monID] : 0;
            // Example: with two living ID 5 monsters against a requirement of three, the check
            // fails and logs 2 < 3.
            if (tCount < _monsterMap_id_count[monID])
                return AddRequestLog(log, this, MapObjCheckResult.Fail, "指定怪物數量不足，ID：" + monID + " (" + tCount+ " < " + _monsterMap_id_count[monID] + ")");

        }
        return MapObjCheckResult.Allow;
    }
}
