using System;
using UnityEngine;

public abstract class BaseMonoSingleton : CacheGobjTranComponent
{
    /// <summary>
    /// Static on the non-generic base, so it is shared by every singleton type. Once any of them
    /// sees the quit, it stays true.
    /// </summary>
    protected static bool isApplicationQuit = false;

    protected virtual void OnApplicationQuit()
    {
        isApplicationQuit = true;
    }
}

/// <summary>
/// 管理器主體－會在記憶體中保留單例體
/// </summary>
public abstract class MonoSingletonA<T> : BaseMonoSingleton<T> where T : BaseMonoSingleton
{
    protected MonoSingletonA() { }

    public static T Inst
    {
        get
        {
            // Never searches the scene; the first access creates a new GameObject named after T.
            if (_inst == null)
            {
                if (_inst == null)
                {
                    GameObject go = new GameObject(typeof(T).Name);
                    setInst(go.AddComponent<T>());
                }
            }
            return _inst;
        }
    }
}

/// <summary>
/// 管理器主體－從場景中尋找該物件，場景切換後會被銷毀掉！
/// </summary>
public abstract class MonoSingletonB<T> : BaseMonoSingleton<T> where T : BaseMonoSingleton
{
    protected MonoSingletonB() { }

    public static T Inst
    {
        get
        {
            if (_inst == null)
            {
                // Returns null when no active T is in the scene, and tries the search again on the
                // next access.
                setInst(UnityEngine.Object.FindObjectOfType(typeof(T)) as T);
                // !!!!!!! 不主動新增這樣才能應付場景離開時執行 OnDestroy() 方法 !!!!!!
            }
            return _inst;
        }
    }
}

/// <summary>
/// 單例基底: keeps the one instance of T. Awake registers the first instance; setInst may be called
/// again for the same instance (MonoSingletonA.Inst calls it after AddComponent ran Awake) and then
/// changes nothing.
/// </summary>
public abstract class BaseMonoSingleton<T> : BaseMonoSingleton where T : BaseMonoSingleton
{
    protected static T _inst;

    public static bool HadInstance
    {
        get { return _inst != null; }
    }

    /// <summary>
    /// 覆寫此屬性以決定單例是否跨場景保留 (false: destroyed with its scene)
    /// </summary>
    protected virtual bool dontDestroyOnLoad
    {
        get { return false; }
    }

    protected static void setInst(T inst)
    {
        if (inst == null || (object)inst == (object)_inst)
            return;
        _inst = inst;
        BaseMonoSingleton<T> single = inst as BaseMonoSingleton<T>;
        if (single == null)
            return;
        single.OnReferenceInst();
        if (single.dontDestroyOnLoad)
            DontDestroyOnLoad(single.gameObject);
    }

    //取得單例時呼叫, 與Awake的動作等效
    protected virtual void OnReferenceInst()
    {
    }

    protected virtual void Awake()
    {
        if (_inst == null)
            setInst(this as T);
    }

    protected virtual void OnDestroy()
    {
        if ((object)_inst == (object)this)
            _inst = null;
    }
}
