/*
 * Lazily creates one instance per subclass type through Activator, which needs a parameterless
 * constructor, and then runs init on it, so a subclass puts its setup in onInit. The _hadInit flag
 * makes any later init call log a warning and skip onInit.
 */
using System;
using UnityEngine;

/// 一般類別單例
public abstract class DataSingleton<TSingleton> : DataSingleton where TSingleton : DataSingleton
{
    private static TSingleton _Inst;
    public static TSingleton Inst
    {
        get
        {
            if (null == DataSingleton<TSingleton>._Inst)
            {
                //如果在全局變量初使化時就去動态創建單例類的話，則此時單例類的初使化可能還没有真正完成
                DataSingleton<TSingleton>._Inst = Activator.CreateInstance<TSingleton>();

                DataSingleton<TSingleton>._Inst.init();
            }
            return DataSingleton<TSingleton>._Inst;
        }
    }
}

/// 一般類別單例的實現依賴此類
public abstract class DataSingleton
{
    private bool _hadInit = false;

    /// Init只有第一次調用單件會被執行
    public void init()
    {
        if (this._hadInit)
        {
            UnityEngine.Debug.LogWarning("不能重複 Init");
            return;
        }
        this._hadInit = true;
        this.onInit();
    }

    /// 自己的初使化放在這裡，不要使用構造函數
    protected virtual void onInit() { }
}
