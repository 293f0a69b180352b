/*
 * Holds one row of the interactive-object table. The row contains a prefab name, two request,
 * overlap and result script names with their parameter strings, a player-type filter, an
 * interaction script and parameter, a hint text ID, a respawn time and two integer flags. The
 * paired single fields are exposed as two-element arrays, built on first read and cached, so index
 * i of a type array lines up with index i of its params array. The scripts in
 * BaseInteractiveBehavior.cs receive this row as their _row.
 */
using System;
using System.Text;
using OBRERIX.CW;
using UnityEngine;

/// <summary>
/// Each GameDataAttribute carries the column label tied to the field that follows it.
/// </summary>
[GameData("InteractiveData")]
public class InteractiveDataNode : GameData
{
    /// <summary>
    /// 互動物件 Prefab 名稱
    /// </summary>
    [GameDataAttribute("模型ID")]
    public string prefabName;

    /// <summary>
    /// 需求類型1
    /// </summary>
    [GameDataAttribute("前置條件1")]
    public string request1Type;

    /// <summary>
    /// 需求類型1 的參數
    /// </summary>
    [GameDataAttribute("前置條件1參數")]
    public string request1Param;

    /// <summary>
    /// 需求類型2
    /// </summary>
    [GameDataAttribute("前置條件2")]
    public string request2Type;

    /// <summary>
    /// 需求類型2 的參數
    /// </summary>
    [GameDataAttribute("前置條件2參數")]
    public string request2Param;

    /// <summary>
    /// Caches for requestTypes and requestParams; they stay null until the first read.
    /// </summary>
    private string[] _requestTypes;
    private string[] _requestParams;

    /// <summary>
    /// 重疊動作1 腳本名稱
    /// </summary>
    [GameDataAttribute("重疊動作1")]
    public string overlap1Type;

    /// <summary>
    /// 重疊動作1 的參數
    /// </summary>
    [GameDataAttribute("重疊動作1參數")]
    public string overlap1Param;

    /// <summary>
    /// 重疊動作2 腳本名稱
    /// </summary>
    [GameDataAttribute("重疊動作2")]
    public string overlap2Type;

    /// <summary>
    /// 重疊動作2 的參數
    /// </summary>
    [GameDataAttribute("重疊動作2參數")]
    public string overlap2Param;

    private string[] _overlapTypes;
    private string[] _overlapParams;

    /// <summary>
    /// 限制互動玩家角色只有指定的類型才能互動
    /// </summary>
    [GameDataAttribute("互動角色條件"   )]
    public string requestPlayerType;

    /// <summary>
    /// Cache for requestPlayerTypes, filled on first read.
    /// </summary>
    private string[] _requestPlayerTypes;

    /// <summary>
    /// 互動方式腳本名稱
    /// </summary>
    [GameDataAttribute("互動方式")]
    public string interactiveType;

    /// <summary>
    /// 互動方式 的參數
    /// </summary>
    [GameDataAttribute("互動方式參數")]
    public string interactiveParam;


    /// <summary>
    /// 互動結果1 腳本名稱
    /// </summary>
    [GameDataAttribute("互動結果1")]
    public string result1Type;

    /// <summary>
    /// 互動結果1 的參數
    /// </summary>
    [GameDataAttribute("互動結果1參數")]
    public string result1Param;

    /// <summary>
    /// 互動結果2 腳本名稱
    /// </summary>
    [GameDataAttribute("互動結果2")]
    public string result2Type;

    /// <summary>
    /// 互動結果2 的參數
    /// </summary>
    [GameDataAttribute("互動結果2參數")]
    public string result2Param;


    private string[] _resultTypes ;
    private string[] _resultParams ;



    /// <summary>
    /// Text ID resolved by hitDescText; 0 means no hint.
    /// </summary>
    [GameDataAttribute("提示訊息ID")]
    private int _hitDescID;

    private string _hitDesc;



    /// <summary>
    /// 物件隱藏後重新出現的秒數
    /// </summary> 
    [GameDataAttribute("重生秒數")]
    public float rebornSec;


    /// <summary>
    /// Integer flag exposed through record.
    /// </summary>
    [GameDataAttribute("紀錄狀態")]
    private int _record;

    [GameDataAttribute("戰鬥中不隱藏")]
    private int _ignoreHideInFighting;

    public InteractiveDataNode()
    {
    }

    public string[] requestTypes
    {
        get
        {
            // Built once from the two single fields and then cached, so a later change to
            // request1Type or request2Type is not reflected. Unused slots stay null or empty, and
            // requestTypes[i] pairs with requestParams[i].
            if (_requestTypes == null)
            {
                _requestTypes = new string[] { request1Type, request2Type };
            }
            return _requestTypes;
        }
    }


    public string[] requestParams
    {
        get
        {
            if (_requestParams == null)
            {
                _requestParams = new string[] { request1Param, request2Param };
            }
            return _requestParams;
        }
    }

    public string[] overlapTypes
    {
        get
        {
            // Same cached two-slot pattern as requestTypes; overlapTypes[i] pairs with
            // overlapParams[i].
            if (_overlapTypes == null)
            {
                _overlapTypes = new string[] { overlap1Type, overlap2Type };
            }
            return _overlapTypes;
        }
    }

    public string[] overlapParams
    {
        get
        {
            if (_overlapParams == null)
            {
                _overlapParams = new string[] { overlap1Param, overlap2Param };
            }
            return _overlapParams;
        }
    }

    public string[] requestPlayerTypes
    {
        get
        {
            if (_requestPlayerTypes == null)
            {
                // A blank value gives an empty array rather than null. Otherwise the text is split
                // on commas without trimming, so "a,b" gives two entries and "a, b" leaves a
                // leading space on the second.
                if (string.IsNullOrEmpty(requestPlayerType))
                {
                    _requestPlayerTypes = new string[0];
                }
                else
                {
                    _requestPlayerTypes = requestPlayerType.Split(',');
                }
            }
            return _requestPlayerTypes;
        }
    }

    public string[] resultTypes
    {
        get
        {
            if (_resultTypes == null)
            {
                // Same cached pattern; resultTypes[i] pairs with resultParams[i].
                _resultTypes = new string[] { result1Type, result2Type };
            }
            return _resultTypes;
        }
    }

    public string[] resultParams
    {
        get
        {
            if (_resultParams == null)
            {
                _resultParams = new string[] { result1Param, result2Param };
            }
            return _resultParams;
        }
    }

    public string hitDescText
    {
        get
        {
            // An ID of 0 returns null without any lookup.
            if (_hitDescID == 0)
            {
                return null;
            }
            // Only a non-empty lookup result is kept, so an empty result is looked up again on
            // every read.
            if (string.IsNullOrEmpty(_hitDesc))
            {
                _hitDesc =
                    StringDataManager.Singleton.GetString(
                        15, _hitDescID);
            }
            return _hitDesc;
        }
    }

    public bool record
    {
        /// <summary>
        /// Only the exact value 1 reads as true; 0, 2 or -1 all read as false.
        /// </summary>
        get { return _record == 1; }
    }


    public bool ignoreHideInFighting
    {
        // Same rule as record: only 1 counts as true.
        get { return _ignoreHideInFighting == 1; }
    }

}
