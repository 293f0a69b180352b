/*
 * Describes AI behaviour rows read from the "AIData" table and groups them by AI group for lookup.
 * Each AIDataRow maps its fields to table columns through GameDataAttribute, and holds up to three
 * trigger conditions with their values, an intent with its value, and a probability.
 * NewAIDataManager builds a group-to-rows map once on init, and GetRows returns the row array for
 * one group, or null.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

[GameDataAttribute("AIData")]
public class AIDataRow : GameData
{
    [GameDataAttribute("群組編號")]
    public string aiGroup;

    [GameDataAttribute("觸發條件1")]
    public string request1;
    [GameDataAttribute("觸發條件1參數")]
    public string requestVal1;

    [GameDataAttribute("觸發條件2")]
    public string request2;
    [GameDataAttribute("觸發條件2參數")]
    public string requestVal2;

    [GameDataAttribute("觸發條件3")]
    public string request3;
    [GameDataAttribute("觸發條件3參數")]
    public string requestVal3;


    [GameDataAttribute("觸發意圖")]
    public string intent;
    [GameDataAttribute("觸發意圖參數")]
    public string intentVal;


    [GameDataAttribute("觸發機率")]
    public int probability = 1;


    /// <summary>
    /// Per-row cache of haveRequest answers keyed by request type, so each type's name is compared
    /// against the requests only once.
    /// </summary>
    Dictionary<Type, bool> _map_reqType_haveType;
    string[] _requests;
    string[] _requestVals;

    /// <summary>
    /// Removes the first ten characters (the length of "AIReqrest_") from TReq's type name and
    /// checks whether any of the three request columns equals the rest. Hits and misses are both
    /// cached, so later changes to request1 to request3 are not seen.
    /// </summary>
    public bool haveRequest<TReq>()
        where TReq : BaseAIRequest
    {
        if (_map_reqType_haveType == null)
        {
            _map_reqType_haveType = new Dictionary<Type, bool>();
        }

        Type reqType = typeof(TReq);

        if (_map_reqType_haveType.ContainsKey(reqType))
        {
            return _map_reqType_haveType[reqType];
        }

        int prefixLen = "AIReqrest_".Length;
        string intentName = reqType.Name.Substring(prefixLen, reqType.Name.Length - prefixLen);
        string[] allRequests = requests;
        for (int i = 0; i < allRequests.Length; i++)
        {
            if (allRequests[i] == intentName)
            {
                _map_reqType_haveType.Add(reqType, true);
                return true;
            }
        }

        //key 還是要存，不然字串一直拆很浪費
        _map_reqType_haveType.Add(reqType, false);
        return false;
    }

    /// <summary>
    /// Built on first read from request1 to request3 and then cached; unset columns stay as entries
    /// in the array.
    /// </summary>
    public string[] requests
    {
        get
        {
            if (_requests == null)
            {
                _requests = new string[3];
                _requests[0] = request1;
                _requests[1] = request2;
                _requests[2] = request3;
            }
            return _requests;
        }
    }

    public string[] requestVals
    {
        get
        {
            if (_requestVals == null)
            {
                _requestVals = new string[3];
                _requestVals[0] = requestVal1;
                _requestVals[1] = requestVal2;
                _requestVals[2] = requestVal3;
            }
            return _requestVals;
        }
    }


    public AIDataRow()
    {
    }


    /// <summary>
    /// Builds a row outside the table whose intent is TIntent's type name with its first nine
    /// characters (the length of "AIIntent_") removed; the request fields are left unset.
    /// </summary>
    public static AIDataRow CreateDynamicRowData<TIntent>(string aiGroup, string intentVal = null)
        where TIntent : BaseAIIntent
    {
        return new AIDataRow()
        {
            aiGroup = aiGroup,
            intentVal = intentVal,
            intent = typeof(TIntent).Name.Substring("AIIntent_".Length),
        };
    }
}

public class NewAIDataManager : DataSingleton<NewAIDataManager>
{
    Dictionary<string, AIDataRow[]> _dataMap_group_rows;

    /// <summary>
    /// 取得指定群組 Ai
    /// </summary>
    /// <param name="aiGroup"></param>
    /// <param name="showErrWhenNull"></param>
    /// <returns></returns>
    public AIDataRow[] GetRows(string aiGroup, bool showErrWhenNull = false)
    {
        // A null or empty group and an unknown group both return null. The error log only appears
        // when showErrWhenNull is set.
        if (string.IsNullOrEmpty(aiGroup))
        {
            if (showErrWhenNull)
            {
                Debug.LogError("要求取得空字串 Group 的 Ai 群組");
            }

            return null;
        }

        if (!_dataMap_group_rows.ContainsKey(aiGroup))
        {
            if (showErrWhenNull)
            {
                Debug.LogError("找不到指定的 Ai 群組：" + aiGroup);
            }

            return null;
        }

        return _dataMap_group_rows[aiGroup];
    }

    protected override void onInit()
    {
        initFunc();
        base.onInit();
    }

    public void initFunc()
    {
        // Returns early once the map exists, so the table is grouped only once however often
        // onInit or initFunc runs.
        if (_dataMap_group_rows != null)
        {
            return;
        }

        _dataMap_group_rows = new Dictionary<string, AIDataRow[]>();

        // Rows are first gathered into a list per group, and each list then becomes the array
        // GetRows returns. Within a group, rows keep the order in which the table's Rows
        // enumerates them.
        Dictionary<string, List<AIDataRow>> tempMap_group_rows = new Dictionary<string, List<AIDataRow>>();
        GameDataManager.Table aiTable = GameDataManager.Inst.GetTable<AIDataRow>();
        // When the table is absent the map stays empty, and every GetRows call returns null.
        if (aiTable != null)
        {
            foreach (GameData gameData in aiTable.Rows.Values)
            {
                AIDataRow rowData = gameData as AIDataRow;

                if (!tempMap_group_rows.ContainsKey(rowData.aiGroup))
                {
                    tempMap_group_rows.Add(rowData.aiGroup, new List<AIDataRow>());
                }

                tempMap_group_rows[rowData.aiGroup].Add(rowData);
            }

            _dataMap_group_rows.Clear();
            foreach (string groupKey in tempMap_group_rows.Keys)
            {
                _dataMap_group_rows.Add(groupKey, tempMap_group_rows[groupKey].ToArray());
            }
        }
    }
}
