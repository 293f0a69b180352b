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
