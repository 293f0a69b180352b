/*
 * Adds an on/off lifecycle and a per-tick hook to map-object behaviors, plus an optional typed
 * data object in the generic subclass. setEnable and setDisable fire _onEnable and _onDisable only
 * on a real state change, and setEnable refuses to switch on once an error is recorded. While the
 * behavior is enabled, the hiding checkRequest answers Allow without re-evaluating the condition;
 * whether to stop is asked through checkBreak instead. The generic checkRequest places a data
 * check in front of that and fails when data is required but setData has not supplied it.
 */
using System.Text;
using UnityEngine;

/// <summary>
/// 基礎地圖物件行為
/// </summary>
public abstract class BaseMapObjUpdateBehavior : BaseMapObjBehavior
{
    public bool enable
    {
        get;
        private set;
    }

    /// <summary>
    /// 設定啟用
    /// </summary>
    public void setEnable()
    {
        // An errored behavior cannot be switched on, but setDisable below still works, so it can
        // always be turned off.
        if (this.hadError)
            return;
        if (this.enable)
            return;
        this.enable = true;
        this._onEnable();
    }
    /// <summary>
    /// 設定停用
    /// </summary>
    public void setDisable() 
    {
        if (!this.enable)
            return;
        this.enable = false;
        this._onDisable();
    }
    /// <summary>
    /// 單次執行
    /// </summary>
    /// <param name="justEnable">是否剛啟用</param>
    public void fixedUpdate(bool justEnable)
    {
        // The tick runs whether or not the behavior is enabled; only a recorded error stops it,
        // and justEnable is passed through untouched to the subclass.
        if (this.hadError)
            return;
        this._onFixedUpdate(justEnable);
    }

    /// <summary>
    /// 取得目前是否符合判斷
    /// </summary>
    public MapObjCheckResult checkRequest(StringBuilder log = null)
    {
        // An already running behavior passes at once so it is not re-judged each tick; otherwise
        // the base path applies (error first, then _onCheckRequest).
        if (this.enable)
            return AddRequestLog(log, this, MapObjCheckResult.Allow, "運作中直接通過");
        else
            return base.checkRequest(log);
    }
    /// <summary>
    /// 取得目前是否停止作用（條件不成立）
    /// </summary>
    public bool checkBreak(StringBuilder log = null)
    {
        // True is read as 'the condition no longer holds'; the subclass alone decides, with no
        // error or enable check added here.
        return this._onCheckBreak(log);
    }
    protected abstract bool _onCheckBreak(StringBuilder log);

    /// <summary>
    /// Writes 'True：TypeName, message' or 'False：...' without colour and returns the flag
    /// unchanged; a null log just passes it through.
    /// </summary>
    public static bool AddBreakLog(StringBuilder log, BaseMapObjBehavior obj, bool result, string mes = null)
    {
        if (log != null)
        {
            log.AppendLine(string.Format("{0}：{1}, {2}", result.ToString(), obj.typeName, mes));
        }
        return result;
    }

    #region 衍生類別修改處

    protected virtual void _onEnable() { }
    protected virtual void _onDisable() { }
    protected virtual void _onFixedUpdate(bool justEnable) { }

    #endregion
}

public abstract class BaseMapObjUpdateBehavior<TData> : BaseMapObjUpdateBehavior
    where TData : BaseAIData
{
    /// <summary>
    /// Stays null until setData; the generic checkRequest then fails unless TData is BaseAIData
    /// itself, which marks a behavior that needs no data.
    /// </summary>
    public TData data
    {
        get;
        private set;
    }

    /// <summary>
    /// 取得目前是否符合判斷
    /// </summary>
    public MapObjCheckResult checkRequest(StringBuilder log = null)
    {
        if (this.data == null && typeof(TData) != typeof(BaseAIData))
            return AddRequestLog(log, this, MapObjCheckResult.Fail, "需要資料，但沒有資料就要求判斷條件");
        else
            return base.checkRequest(log);
    }

    protected BaseMapObjUpdateBehavior() : base()
    {
    }

    /// <summary>
    /// Stores the reference without checks; passing null makes a behavior that needs data fail its
    /// next check.
    /// </summary>
    public void setData(TData data)
    {
        this.data = data;
    }
}
