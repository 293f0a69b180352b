/*
 * Aggregates float contributions from distinct sources into a running total. The total starts from
 * a default value and is combined either by addition or by multiplication. Removing a source
 * undoes its contribution with the inverse operation instead of recomputing, with a full rebuild
 * only when the result becomes NaN or infinite. An optional callback runs after every add, remove
 * and clear.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

///--------------------------------------------------------
/// <summary>
/// 數值計算用的
/// </summary>
/// <typeparam name="TSource">加入來源的型態</typeparam>
public class TotalValueData<TSource> where TSource : class
{
    public delegate float MathFunc(float total, float addVal);
    private static float DefaultMathFunc_AddVal(float total, float addVal) { return total + addVal; }
    private static float DefaultMathFunc_DelVal(float total, float subVal) { return total - subVal; }
    private static float DefaultMathFunc_MulVal(float total, float addVal) { return total * addVal; }
    private static float DefaultMathFunc_DivVal(float total, float subVal) { return total / subVal; }
    float defaultVal;

    float totalVal;
    public float TotalVal { get { return totalVal; } }

    /// <summary>加成數值的計算方式</summary>
    MathFunc addValMathFunc;
    /// <summary>移除數值的計算方式</summary>
    MathFunc delValMathFunc;

    public class OuterSourceData
    {
        public TSource source;
        public float val;
    }
    /// <summary>
    /// Keyed by source reference; a null source makes the dictionary lookups throw
    /// ArgumentNullException.
    /// </summary>
    Dictionary<object, OuterSourceData> map_source_data = new Dictionary<object, OuterSourceData>();


    System.Action onAddRemoveVal;

    string fieldName;

    ///--------------------------------------------------------
    /// <summary>
    /// 數值計算用的
    /// </summary>
    /// <typeparam name="TSource">加入來源的型態</typeparam>
    /// <param name="fieldName">記錄用的欄位名稱，EX：移動速度，會顯示在錯誤警告中</param>
    /// <param name="defaultVal">預設數值</param>
    /// <param name="mathUseAddOrMul">可選用加法或是乘法運算，越常用的方式最好放前面，這樣運算比較快</param>
    /// <param name="onAddRemoveVal">附加的可選功能：新增或移除 source 數值時</param>
    public TotalValueData(string fieldName, float defaultVal = 0, bool mathUseAddOrMul = true, System.Action onAddRemoveVal = null)
    {
        this.fieldName = fieldName;
        // With multiplication and the default of 0, every product stays 0; a default of 1 makes
        // the total the product of all source values.
        totalVal = this.defaultVal = defaultVal;
        this.onAddRemoveVal = onAddRemoveVal;

        if (mathUseAddOrMul) {
            this.addValMathFunc = DefaultMathFunc_AddVal;
            this.delValMathFunc = DefaultMathFunc_DelVal;
        }
        else {
            this.addValMathFunc = DefaultMathFunc_MulVal;
            this.delValMathFunc = DefaultMathFunc_DivVal;
        }
    }

    public int sourceCount { get { return map_source_data.Count; } }
    
    ///--------------------------------------------------------
    /// <summary>
    /// 加成數值
    /// </summary>
    /// <param name="source">要加入的來源</param>
    /// <param name="addVal">加成數字</param>
    public void AddVal(TSource source, float addVal)
    {
        //---加入來源
        if (map_source_data.ContainsKey(source)) {
            // A duplicate source is logged and ignored, keeping its first value; changing a value
            // takes RemoveVal followed by AddVal.
            Debug.LogError("加入 " + fieldName + " 變數失敗，重複加入變動數值: " + source.ToString());
            return;
        }
        OuterSourceData data = new OuterSourceData ();
        data.source = source;
        data.val = addVal;
        map_source_data.Add (source, data);


        //---重新計算值
        this.totalVal = addValMathFunc.Invoke(totalVal, addVal);


        //---附加功能
        if (onAddRemoveVal != null) {
            onAddRemoveVal();
        }
    }
  
    
    ///--------------------------------------------------------
    /// <summary>
    /// 移除數值
    /// </summary>
    /// <param name="source">要移除的來源</param>
    public void RemoveVal(TSource source)
    {
        //---判定是否移除來源
        if (!map_source_data.ContainsKey(source)) {
            return;
        }


        //---先計算移除後的數值結果
        float val = map_source_data[source].val;
        // The contribution is undone incrementally. Example: multiplicative, default 1, with
        // sources 2 and 0 gives a total of 0. Removing the 0 source computes 0/0 = NaN, which
        // triggers the rebuild below and yields 1*2 = 2.
        this.totalVal = delValMathFunc.Invoke(totalVal, val);
        //---移除來源
        map_source_data.Remove(source);


        //---如果數值出現錯誤，重算數值
        if (float.IsNaN(totalVal) || float.IsInfinity(totalVal)) {
            // Rebuilds from defaultVal over the remaining sources; since + and * are commutative,
            // enumeration order only affects float rounding.
            totalVal = defaultVal;
            foreach (OuterSourceData data in map_source_data.Values) {
                totalVal = addValMathFunc.Invoke(totalVal, data.val);
            }
            Debug.LogWarning("值計算出現 NaN or Infinity ！重算結果：" + totalVal);
        }

        //---附加功能
        if (onAddRemoveVal != null) {
            onAddRemoveVal();
        }
    }

    ///--------------------------------------------------------
    /// <summary>
    /// 清除
    /// </summary>
    public void Clear()
    {
        // Resets to defaultVal and fires the callback even when no sources were present.
        this.totalVal = defaultVal;
        map_source_data.Clear();

        //---附加功能
        if (onAddRemoveVal != null) {
            onAddRemoveVal();
        }
    }

    public string FieldName { get { return fieldName; } }
    
    
}
