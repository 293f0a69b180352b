using System.Text;
using UnityEngine;

public abstract class BaseMapObjUpdateBehavior<TData> : BaseMapObjUpdateBehavior
    where TData : BaseAIData
{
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
        // A null data fails only when TData is a real data type. This method hides the base one,
        // so a base-typed call skips this test.
        if (this.data == null && typeof(TData) != typeof(BaseAIData))
            return AddRequestLog(log, this, MapObjCheckResult.Fail, "需要資料，但沒有資料就要求判斷條件");
        else
            return base.checkRequest(log);
    }

    protected BaseMapObjUpdateBehavior() : base()
    {
    }

    /// <summary>
    /// May be called more than once. A null here makes later checks fail for typed data.
    /// </summary>
    public void setData(TData data)
    {
        this.data = data;
    }
}
