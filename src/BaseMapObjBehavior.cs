/*
 * Base for map-object behaviors that belong to a role and answer a three-way check (Allow, Fail,
 * Ignore), optionally writing each verdict as a line in a StringBuilder log. The two static
 * factories build instances by reflection and fill in the role, its monster cast and the type
 * name; they return null instead of throwing when the role or the created object is missing. Once
 * setHadError has run, checkRequest short-circuits to Fail with the stored message and never
 * reaches the subclass condition. CheckMultiRequests combines several behaviors with AND logic in
 * which Ignore counts as a pass.
 */
using System.Text;
using UnityEngine;

public enum MapObjCheckResult
{
    Allow,    //認可
    Fail,     //未認可
    /// <summary>
    /// Skipped: CheckMultiRequestsArr stops only on Fail, so an Ignore result lets a combined check
    /// pass like Allow.
    /// </summary>
    Ignore,   //略過 － 視為一定 
}

public abstract class BaseMapObjBehavior
{
    public string typeName
    {
        get;
        private set;
    }
    public BaseRoleControl roleControl
    {
        get;
        private set;
    }
	
	/// <summary>
	/// Same object as roleControl when the role is a NewMonsterControl, otherwise null; the
	/// factories set it with an 'as' cast.
	/// </summary>
	public NewMonsterControl monsterControl
	{
		get;
		private set;
	}

    /// <summary>
    /// Reads through roleControl, so it works only once a factory has set the role; the factories
    /// return null rather than build an object without one.
    /// </summary>
    public BaseRoleStatus roleStatus
    {
        get { return roleControl.status; }
    }

    public abstract string desc
    {
        get;
    }
    public string descWithTypeName
    {
        get { return desc + " (" + typeName + ")"; }
    }
    public bool hadError
    {
        get;
        private set;
    }
    /// <summary>
    /// Message kept by setHadError and echoed in the Fail line that checkRequest logs.
    /// </summary>
    string _errorLog;
    /// <summary>
    /// 改變為有錯誤，有影響到運作的情況
    /// </summary>
    protected virtual void setHadError(string log, bool useWarningLog = false, bool showLog = true)
    {
        // The flag is set before any logging decision, so even a silent call (showLog false)
        // blocks every later checkRequest; nothing in this class clears it.
        this.hadError = true;
        this._errorLog = log;
        // Logging is skipped when either the caller or the global AIControl.ShowErrLog switch
        // turns it off; the role is passed as the Unity log context object.
        if (!showLog)
            return;
        // 提示錯誤
        if (!AIControl.ShowErrLog)
            return;
        if (useWarningLog)
            Debug.LogWarning("AI 資料輸入錯誤！Type: " + this.GetType().Name + "\n" + log, roleControl);
        else
            Debug.LogError("AI 資料輸入錯誤！Type: " + this.GetType().Name + "\n" + log, roleControl);
    }

    /// <summary>
    /// Not virtual: a derived class that declares its own checkRequest hides this one, so which
    /// version runs depends on the static type of the reference used in the call.
    /// </summary>
    public MapObjCheckResult checkRequest(StringBuilder log = null)
    {
        if (this.hadError)
            return AddRequestLog(log, this, MapObjCheckResult.Fail, "had error: " + this._errorLog);
        else
            return this._onCheckRequest(log);
    }
    /// <summary>
    /// Subclass condition, consulted only while hadError is false; it receives the same log
    /// builder, which may be null.
    /// </summary>
    protected abstract MapObjCheckResult _onCheckRequest(StringBuilder log);

    protected virtual bool _onInited()
    {
        return true;
    }

    /// <summary>
    /// Appends one line such as 'Fail：TypeName, message', with Allow in green and Fail in red
    /// rich-text tags, and returns the given result unchanged so callers can write 'return
    /// AddRequestLog(...)'. With a null log it only passes the result through.
    /// </summary>
    public static MapObjCheckResult AddRequestLog(StringBuilder log, BaseMapObjBehavior obj, MapObjCheckResult result, string mes = null)
    {
        if (log != null)
        {
            if (result == MapObjCheckResult.Allow)
                log.AppendLine(string.Format("<color=green>{0}</color>：{1}, {2}", result.ToString(), obj.typeName, mes));
            else if (result == MapObjCheckResult.Fail)
                log.AppendLine(string.Format("<color=red>{0}</color>：{1}, {2}", result.ToString(), obj.typeName, mes));
            else
                log.AppendLine(string.Format("{0}：{1}, {2}", result.ToString(), obj.typeName, mes));
        }
        return result;
    }

    public static MapObjCheckResult CheckMultiRequests(StringBuilder log, params BaseMapObjBehavior[] behaviors)
    {
        return CheckMultiRequestsArr(log, behaviors);
    }
    /// <summary>
    /// Null or empty input passes as Allow. A single behavior returns its own result as is, so a
    /// lone Ignore comes back as Ignore. With two or more, the first Fail ends the loop, leaving
    /// later behaviors unchecked and unlogged; otherwise the answer is Allow. Example: [Allow,
    /// Ignore] gives Allow, and [Allow, Fail, Allow] gives Fail after checking two.
    /// </summary>
    public static MapObjCheckResult CheckMultiRequestsArr(StringBuilder log, BaseMapObjBehavior[] behaviors)
    {
        if (behaviors == null || behaviors.Length == 0)
            return MapObjCheckResult.Allow;

        if (behaviors.Length == 1)
            return behaviors[0].checkRequest(log);

        // 1~N 個條件
        foreach (var item in behaviors)
        {
            // Each element is called through the base type, so this runs
            // BaseMapObjBehavior.checkRequest, not a hiding version declared in a derived class.
            if (item.checkRequest(log) == MapObjCheckResult.Fail)
                return MapObjCheckResult.Fail;
        }
        return MapObjCheckResult.Allow;
    }

    /// <summary>
    /// Creates the class named by typeName through ReflectionUtility, with
    /// typeof(BaseMapObjBehavior) as the second argument, and stores the given name (not the
    /// runtime class name) as typeName; a null role or a null reflection result gives null.
    /// </summary>
    protected static TBase CreateObjectByTypeName<TBase>(BaseRoleControl roleControl, string typeName)
        where TBase : BaseMapObjBehavior
    {
        if (roleControl == null)
            return null;

        var resultObj = ReflectionUtility.CreateObjectByTypeName<TBase>(typeName, typeof(BaseMapObjBehavior));
        if (resultObj == null)
            return null;

        resultObj.typeName = typeName;
        resultObj.roleControl = roleControl;
        resultObj.monsterControl = roleControl as NewMonsterControl;
        return resultObj;
    }
    /// <summary>
    /// Same wiring as above for a statically known type; typeName becomes the class name of TObj.
    /// </summary>
    protected static TObj CreateObject<TObj>(BaseRoleControl roleControl)
        where TObj : BaseMapObjBehavior
    {
        if (roleControl == null)
            return null;
        var resultObj = ReflectionUtility.CreateObject<TObj>();
        if (resultObj == null)
            return null;

        resultObj.typeName = typeof(TObj).Name;
        resultObj.roleControl = roleControl;
        resultObj.monsterControl = roleControl as NewMonsterControl;
        return resultObj;
    }
}
