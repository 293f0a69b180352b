/*
 * Keeps one value per source, each tagged with an integer priority, and exposes the value of the
 * highest priority level. Levels live in _priorityDatas sorted ascending, so the last entry is the
 * current winner; inside a level, the most recently added source supplies nowData.
 * _map_source_data records each source's own priority and value so removeData can find its level
 * and fall back to an earlier source. setData and removeData compare the winning value before and
 * after and raise onChangeVal only when it differs. Concrete subclasses supply the equality checks
 * for values and for sources.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using System;

/// <summary>
/// 優先權值
/// </summary>
public abstract class PriorityData<TSource,TVal>
{
    /// <summary>
    /// Value equality decides whether a write counts as a change; the source overload is used by
    /// removeData to test whether the removed source is the newest one in its level.
    /// </summary>
    protected abstract bool checkEquals(TVal a, TVal b);
    protected abstract bool checkEquals(TSource a, TSource b);


    /// <summary>優先權之值被更動時通知</summary>
    public event Action<TVal> onChangeVal;

    /// <summary>這個數據描述文字</summary>
    public string desc { get; private set; }
    UnityEngine.Object _logObj;

    /// <summary>優先權列(列，組) 列[權重等級，群組([來源:資料])]</summary>
    List<_PriorityData> _priorityDatas = new List<_PriorityData>();
    /// <summary>來源 map to 區段</summary>
    Dictionary<TSource, _SourceData> _map_source_data = new Dictionary<TSource, _SourceData>();


    /// <summary>
    /// 
    /// </summary>
    /// <param name="desc">這個數據描述文字</param>
    /// <param name="logObj">顯示 Log 的來源</param>
    public PriorityData(string desc,UnityEngine.Object logObj = null)
    {
        this.desc = desc;
        this._logObj = logObj;
    }

    /// <summary>
    /// 設定數值時，如果比原設定還大的權重則更新數值通知 onChangeVal
    /// </summary>
    /// <param name="source">來源</param>
    /// <param name="priority">權重（數字越高越優先）</param>
    /// <param name="data">數據</param>
    /// <returns>是否更換了目前數值</returns>
    public bool setData(TSource source, int priority, TVal data)
    {
        // Re-setting an existing source reuses its _SourceData object, updated with the new
        // priority and value after the old placement has been removed.
        _SourceData sourceData = null;
        //---移除，去創造新 priority 的記錄
        if (_map_source_data.ContainsKey(source))
        {
            sourceData = _map_source_data[source];
            // Same priority and an equal value means nothing changes, so it returns early and no
            // event fires.
            if (sourceData.priority == priority && checkEquals(sourceData.data,data)) {
                return false;
            }
            // Removing first lets the re-add go through the normal insert path; if this source was
            // the winner, removeData may itself raise onChangeVal, so one re-set can notify twice.
            removeData(source);
        }
        if (sourceData == null) {
            sourceData = new _SourceData(source, priority, data);
        }
        else {
            sourceData.priority = priority;
            sourceData.data = data;
        }
        // Dictionary.Add throws on a duplicate key; the removeData call above guarantees the key
        // is gone by now.
        _map_source_data.Add(source, sourceData);

        //---有沒有替換掉目前數值
        bool changed = false;
        bool isExist = false;

        // Walks the levels in ascending order and acts on the first one whose priority is not
        // lower. Example: levels [1,5] and a new priority 3 skip 1, then insert a new level before
        // 5, giving [1,3,5]. In that case changed stays false because level 5 still wins.
        for(int i = 0; i < _priorityDatas.Count; ++i)
        {
            _PriorityData pD = _priorityDatas[i];
            if (pD.priority < priority) {
                continue;
            }
            else if (pD.priority == priority) {
                isExist = true;
                // Same priority but a different value: the new value overwrites the level's value,
                // and an error is logged with both values and the level's existing sources.
                if (!checkEquals(pD.nowData,data)) { 
                    StringBuilder sBuilder = new StringBuilder();
                    sBuilder.Append("出現相同權重但不同的設定值，將覆蓋！" + desc + "\nNew Val: " + data.ToString() + ", source: " + source.ToString() + "\nNow Val: " + pD.nowData.ToString() + ", source: ");
                    for (int j = 0; j < pD.sources.Count; ++j) { 
                        sBuilder.Append("\n\t" + pD.sources[j].ToString()); 
                    }
                    Debug.LogError(sBuilder.ToString());
                }
                // Only the last, highest level decides the result, so changed is set only there
                // and only when the value really differs.
                if (i == _priorityDatas.Count - 1 && !checkEquals(pD.nowData,data)) {
                    changed = true;
                }
                pD.sources.Add(source);
                pD.nowData = data;
                break;
            }
            else if (pD.priority > priority) {
                isExist = true;
                pD = new _PriorityData(priority);
                pD.sources.Add(source);
                pD.nowData = data;
                _priorityDatas.Insert(i, pD);
            }
            break;
        }
        // No level at or above this priority exists, so the new level is appended and becomes the
        // winner. The comparison against the old winner happens before appending; with an empty
        // list the old winner is default(TVal).
        if (!isExist) {
            if(!checkEquals(getDataByMaxPriority(),data)){
                changed = true;
            }
            _PriorityData pData = new _PriorityData(priority);
            pData.sources.Add(source);
            pData.nowData = data;
            _priorityDatas.Add(pData);
        }

        //---如果有更改最高權重，告知更改
        if (changed && onChangeVal != null) {
            onChangeVal(getDataByMaxPriority());
        }
        return changed;
    }

    /// <summary>移除數據，若數據有更動(最高權重的數值有更動)，會通知 onChangeVal</summary>
    /// <param name="source">來源</param>
    public bool removeData(TSource source)
    {
        if (!_map_source_data.ContainsKey(source)) {
            return false;
        }
        // Snapshot of the winning value before removal, compared afterwards to decide whether to
        // notify.
        TVal getVal = getDataByMaxPriority();

        _SourceData removeSd = _map_source_data[source];
        _map_source_data.Remove(source);
        
        for (int i = 0; i < _priorityDatas.Count; ++i)
        {
            _PriorityData pD = _priorityDatas[i];
            if (pD.priority != removeSd.priority) {
                continue;
            }
            // If the removed source is the newest in its level, the level falls back to the
            // next-newest source's value, read from the map. Example: sources [a,b] showing b's
            // value; removing b makes nowData a's data.
            if (pD.sources.Count > 1 && this.checkEquals( pD.sources[pD.sources.Count - 1], source)) {
                pD.nowData = _map_source_data[pD.sources[pD.sources.Count - 2]].data;
            }
            pD.sources.Remove(source);

            // Empty levels are dropped so the last list entry always has at least one source for
            // the getters below.
            if (pD.sources.Count == 0) {
                _priorityDatas.Remove(pD);
            }
            break;
        }

        if (!checkEquals(getVal,getDataByMaxPriority())) {
            if (onChangeVal != null) {
                onChangeVal(getDataByMaxPriority());
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// 取得目前最高權重的來源
    /// </summary>
    public TSource getSourceByMaxPriority()
    {
        if (_priorityDatas.Count == 0) {
            // With nothing stored this is default(TSource), e.g. null for string sources.
            return default(TSource);
        }
        _PriorityData pData = _priorityDatas[_priorityDatas.Count - 1];
        // The newest source of the highest level is the one whose value getDataByMaxPriority
        // returns.
        return pData.sources[pData.sources.Count -1];
    }
    /// <summary>
    /// 取得目前最高權重的數據
    /// </summary>
    public TVal getDataByMaxPriority()
    {
        // With nothing stored the result is default(TVal), e.g. false for bool and 0 for int or
        // float.
        if (_priorityDatas.Count == 0)
            return default(TVal);
        return _priorityDatas[_priorityDatas.Count - 1].nowData;
    }

    /// <summary>相同權重攤開的資料結構</summary>
    private class _PriorityData {
        /// <summary>權重</summary>
        public int priority { get; private set; }
        /// <summary>目前權重的數值</summary>
        public TVal nowData;
        /// <summary>來源配置列表， 取出值按照先後順序：sources[sources.Count -1]</summary>
        public List<TSource> sources = new List<TSource>();
        public _PriorityData (int priority)
        {
            this.priority = priority;
        }

    }

    /// <summary>來源的數據</summary>
    private class _SourceData {
        public TSource source { get; private set; }
        public int priority;
        public TVal data;
        public _SourceData (TSource source, int priority, TVal data)
        {
            this.source = source;
            this.priority = priority;
            this.data = data;
        }

    }


}




/// <summary>
/// String-keyed boolean flag; both values and sources are compared with ==.
/// </summary>
public class PriorityData_StrBool : PriorityData<string,bool>
{
    public PriorityData_StrBool(string desc, UnityEngine.Object logObj = null) : base(desc, logObj) { }
    /// <summary>
    /// The two-argument form sets the flag on
    /// </summary>
    public bool setData(string source, int priority) {
        // Every source set through this overload holds true, so removing the last one reverts the
        // result to default false.
        return setData(source, priority, true);
    }
    protected override bool checkEquals(bool a, bool b) { 
        return a == b;
    }
    protected override bool checkEquals(string a, string b) { 
        return a == b;
    }
}

public class PriorityData_StrInt : PriorityData<string, int>
{
    public PriorityData_StrInt(string desc, UnityEngine.Object logObj = null) : base(desc, logObj) { }
    protected override bool checkEquals(int a, int b)
    {
        return a == b;
    }
    protected override bool checkEquals(string a, string b)
    {
        return a == b;
    }
}

public class PriorityData_StrFloat : PriorityData<string, float>
{
    public PriorityData_StrFloat(string desc, UnityEngine.Object logObj = null) : base(desc, logObj) { }
    protected override bool checkEquals(float a, float b)
    {
        return a == b;
    }
    protected override bool checkEquals(string a, string b)
    {
        return a == b;
    }
}

public class PriorityData_StrLayer : PriorityData<string, GameLayerEnum>
{
    public PriorityData_StrLayer(string desc, UnityEngine.Object logObj = null) : base(desc, logObj) { }
    protected override bool checkEquals(GameLayerEnum a, GameLayerEnum b) { 
        return a == b;
    }
    protected override bool checkEquals(string a, string b) { 
        return a == b;
    }
}             

/// <summary>
/// For interface-typed operands, == compares references, so two distinct motion objects never count
/// as equal values.
/// </summary>
public class PriorityData_StrMotion : PriorityData<string, IMapObjMotion>
{
    public PriorityData_StrMotion(string desc, UnityEngine.Object logObj = null) : base(desc, logObj) { }
    protected override bool checkEquals(IMapObjMotion a, IMapObjMotion b) {
        return a == b;
    }
    protected override bool checkEquals(string a, string b) {
        return a == b;
    }
}
