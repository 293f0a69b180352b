/*
 * Defines the base component for data-driven interactive scripts, plus its three families:
 * behaviors, requests and results. Each family's static AddOverlapBehavior factory resolves a
 * script type by name and adds it to the InteractiveControl's GameObject. The factory then stores
 * the control, data row and parameter string, and calls _onInited. Every script starts disabled in
 * Awake. Unity's OnEnable, OnDisable and Update forward to the protected _on* hooks only while a
 * control and row are set and no error has been recorded. Requests report a pass flag through a
 * callback, and results are started through ExecuteResult with a completion callback.
 */
using System;
using UnityEngine;

/// <summary>
/// 互動功能腳本的基底型別
/// <para/>繼承此物件的功能腳本可此腳本約定的方式接收指定互動角色的觸發位置、互動物件資料，
/// <para/>控制腳本可用 GameObject.GetComponent / GetComponents 等方式，
/// <para/>取得指定類別的腳本來取得觸發時對應的控制腳本
/// </summary>
public abstract class BaseInteractiveBehavior : BaseInteractiveObject
{

    protected BaseInteractiveBehavior() : base()
    {
    }

    /// <summary>
    /// 建構「無條件執行」互動動作腳本
    /// </summary>
    public static BaseInteractiveBehavior AddOverlapBehavior(
        string behaviorTypeName, InteractiveControl control, InteractiveDataNode row, string param)
    {
        // Passes doInited true, so _onInited runs right after control, row and param are assigned.
        // A null return means the name did not resolve, the type is not a behavior, or row was
        // null.
        return _AddBaseObject<BaseInteractiveBehavior>(
            behaviorTypeName, control, row, param, true);
    }

}

/// <summary>
/// 互動功能腳本的基底型別
/// <para/>繼承此物件的功能腳本，可從建構方法取得本次建構時傳遞的物件，自行決定與何控制物件互動
/// <para/>可透過設定 MonoBehaviour.enabled 來決定是否有其它功能腳本觸發時，才觸發此功能腳本的複雜的排列組合
/// <para/>可使用 void OnCollisionEnter, void OnTriggerEnter(Collider other), void OnTriggerExit(Collider other) 等
/// <para/>  Action Message 來取得觸發時的物件狀態，可依據腳本需求在 OnCollisionEnter / OnTriggerEnter 指定要觸發互動的物件，
/// <para/>  也可以透過 OnCollisionExit / OnTriggerExit 重新重設觸發互動的物件而不檢查互動功能
/// </summary>
public abstract class BaseInteractiveObject : CacheGobjTranComponent
{
    /// <summary>
    /// 控制此腳本的控制器物件
    /// </summary>
    protected InteractiveControl _control { get; private set; }

    /// <summary>
    /// 互動物件基本參數
    /// </summary>
    protected string _param { get; private set; }

    /// <summary>
    /// 此功能腳本也使用到的物件資料來源的資料列物件
    /// </summary>
    protected InteractiveDataNode _row { get; private set; }

    /// <summary>
    /// 若控制腳本發現參數錯誤使用此物件所建立的互動功能腳本，該功能腳本可再發現時於 setHadError 方法設定，
    /// <para/>讓控制腳本知道此功能腳本存在錯誤無法正常使用
    /// </summary>
    public bool hadError { get; private set; }

    /// <summary>
    /// 確認互動角色類型是否符合需求
    /// </summary>
    protected bool checkPlayerTypeRequest()
    {
        return InteractiveControl.CheckPlayerTypeRequest(_row);
    }

    /// <summary>
    /// 設定此物件目前有錯誤，將無法執行互動判斷
    /// </summary>
    protected void setHadError(string log)
    {
        // Once this is set, isRegularEnable switches the component off on every later enable
        // attempt, and ExecuteResult on results ends at once.
        hadError = true;
        Debug.LogError("互動功能錯誤！Type: " + GetType().Name + "\n" + log, this);
        enabled = false;
    }

    void Awake()
    {
        // AddComponent runs Awake before the factory assigns _control and _row, so the script
        // stays off until a caller enables it after setup.
        enabled = false;
    }

    /// <summary>
    /// True only when the factory has assigned both control and row and no error is set. When an
    /// error is set, it also forces enabled off as a side effect.
    /// </summary>
    private bool isRegularEnable
    {
        get
        {
            if (_control == null)
            {
                return false;
            }
            if (_row == null)
            {
                return false;
            }
            if (hadError)
            {
                enabled = false;
                return false;
            }
            return true;
        }
    }

    void OnEnable()
    {
        if (!isRegularEnable)
        {
            enabled = false;
            return;
        }
        _onEnable();
    }

    void OnDisable()
    {
        // When the script is not in a regular state, _onDisable is skipped, so a script switched
        // off before setup or after an error never reaches its disable hook.
        if (!isRegularEnable)
        {
            return;
        }
        _onDisable();
    }

    void Update()
    {
        if (!isRegularEnable)
        {
            return;
        }
        _onUpdate();
    }

    void OnDestroy()
    {
        // Unlike the other callbacks, this runs without the isRegularEnable check, so overrides
        // may see _control or _row still null if the component is destroyed before setup.
        _onDestroy();
    }

    /// <summary>
    /// 僅在第一次呼叫建構方法時才會呼叫此方法，
    /// <para/>這些方法會在元件套用到實際物件、取得物件資料，建構並初始化完成時被 invoke
    /// </summary>
    protected virtual void _onInited()
    {
    }

    protected virtual void _onEnable()
    {
    }

    protected virtual void _onDisable()
    {
    }

    protected virtual void _onUpdate()
    {
    }

    protected virtual void _onDestroy()
    {
    }

    protected static TBaseType _AddBaseObject<TBaseType>(
        string behaviorTypeName, InteractiveControl control, InteractiveDataNode row, string param, bool doInited)
        where TBaseType : BaseInteractiveObject
    {
        // A name that Type.GetType cannot resolve logs an error and yields null.
        Type type = Type.GetType(behaviorTypeName);
        if (type == null)
        {
            Debug.LogError("找不到指定的互動功能類別：" + behaviorTypeName);
            return (TBaseType)null;
        }

        return _AddBaseObject<TBaseType>(type, control, row, param, doInited);
    }

    protected static TBaseType _AddBaseObject<TBaseType>(
        Type behaviorType, InteractiveControl control, InteractiveDataNode row, string param, bool doInited)
        where TBaseType : BaseInteractiveObject
    {
        if (behaviorType == null)
        {
            return (TBaseType)null;
        }

        if (row == null)
        {
            return (TBaseType)null;
        }

        // Rejects types outside the requested family; for example, a result class name passed to
        // the request factory returns null here.
        if (!typeof(TBaseType).IsAssignableFrom(behaviorType))
        {
            Debug.LogError("錯誤的互動動作類別：" + behaviorType.Name);
            return (TBaseType)null;
        }

        // The fields are filled only after AddComponent returns. With doInited false, the caller
        // can finish its own setup before calling _onInited itself.
        TBaseType behavior = control.gameObject.AddComponent(behaviorType) as TBaseType;
        behavior._row = row;
        behavior._param = param;
        behavior._control = control;
        if (doInited)
        {
            behavior._onInited();
        }
        return behavior;
    }
}

/// <summary>
/// 可自行決定要透過什麼方式，改變是否符合需求的腳本
/// <para/>可透過設定 MonoBehaviour.enabled 來決定是否有其它功能腳本觸發時，才觸發此功能腳本的複雜的排列組合
/// <para/>可使用 void OnCollisionEnter, void OnTriggerEnter(Collider other), void OnTriggerExit(Collider other) 等
/// <para/>  Action Message 來取得觸發時的物件狀態，可依據腳本需求在 OnCollisionEnter / OnTriggerEnter 指定要符合需求，
/// <para/>  也可以透過 OnCollisionExit / OnTriggerExit 重新讓需求不符合
/// </summary>
public class BaseInteractiveRequest : BaseInteractiveObject
{
    /// <summary>
    /// 此方法在 nowPass 屬性被改成取反值時才會被呼叫
    /// </summary>
    private Action _checkPassFunc;

    public BaseInteractiveRequest()
    {
    }

    /// <summary>
    /// 未達成條件時用於貼圖的 A 值，預設 0 完全透明
    /// </summary>
    public virtual float notPassAlphaVal
    {
        get { return 0; }
    }

    /// <summary>
    /// 用於控制互動動作觸發的條件
    /// </summary>
    public bool nowPass { get; private set; }

    /// <summary>
    /// 子類別可此方法更改需求結果
    /// </summary>
    protected void setPass(bool pass)
    {
        // The callback fires only on a change. If nowPass is false, setPass(false) does nothing,
        // while setPass(true) flips nowPass and calls _checkPassFunc once.
        if (nowPass == pass)
        {
            return;
        }
        nowPass = pass;
        _checkPassFunc();
    }

    /// <summary>
    /// 建構手動控制更改需求時，檢查臨界值的互動需求腳本
    /// </summary>
    public static BaseInteractiveRequest AddOverlapBehavior(
        string behaviorTypeName, InteractiveControl control, InteractiveDataNode row, string param, Action checkPassFunc)
    {
        // doInited is false so that _checkPassFunc is assigned before _onInited runs. A subclass
        // that calls setPass during init would otherwise reach the callback before it exists.
        BaseInteractiveRequest request = _AddBaseObject<BaseInteractiveRequest>(
            behaviorTypeName, control, row, param, false);
        if (request == null)
        {
            return null;
        }
        request._checkPassFunc = checkPassFunc;
        request._onInited();
        return request;
    }
}

/// <summary>
/// 互動結果腳本的基底型別
/// <para/>繼承此物件的功能腳本，可從建構方法取得本次建構時傳遞的物件，自行決定與何控制物件互動
/// <para/>可透過設定 MonoBehaviour.enabled 來決定是否有其它功能腳本觸發時，才觸發此功能腳本的複雜的排列組合
/// </summary>
public abstract class BaseInteractiveResult : BaseInteractiveObject
{

    protected BaseInteractiveResult()
        : base()
    {
    }

    /// <summary>
    /// 啟動互動回應行為，若此物件有錯誤則直接呼叫 onEndFunc
    /// </summary>
    public void ExecuteResult(Action<BaseInteractiveResult> onEndFunc)
    {
        // An errored result still calls onEndFunc immediately, so a caller waiting for completion
        // moves on.
        if (hadError)
        {
            if (onEndFunc != null)
            {
                onEndFunc(this);
            }
            return;
        }
        _onExecuteResult(onEndFunc);
    }

    /// <summary>
    /// 啟動互動回應行為，子類別必須覆寫此方法
    /// </summary> 
    protected virtual void _onExecuteResult(Action<BaseInteractiveResult> onEndFunc)
    {
        // Reached only when a subclass does not override it; the message names the concrete type.
        throw new Exception("互動觸發結果物件沒有繼承觸發方法：" + GetType().Name);
    }

    /// <summary>
    /// 建構「無條件執行」互動結果行為腳本
    /// </summary>
    public static BaseInteractiveResult AddOverlapBehavior(
        string behaviorTypeName, InteractiveControl control, InteractiveDataNode row, string param)
    {
        return _AddBaseObject<BaseInteractiveResult>(
            behaviorTypeName, control, row, param, true);
    }

}
