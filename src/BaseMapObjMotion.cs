/// <summary>
/// Builds and wraps a motion for a role. CreateMotion gets an instance from CreateObject and runs
/// _onInited, and it returns null through the out parameter if creation or init fails. Only a
/// motion that initialised receives the optional data through setData. The explicit IMapObjMotion
/// members forward each call to the base behavior member of the same name, so interface callers
/// reach the shared update and check logic.
/// </summary>
public abstract class BaseMapObjMotion<TData> : BaseMapObjUpdateBehavior<TData>, IMapObjMotion
    where TData : BaseAIData
{
    protected BaseMapObjMotion()
    {
    }

    static public void CreateMotion<TMotion>(BaseRoleControl roleControl, out TMotion outputObj, TData data = null)
        where TMotion : BaseMapObjMotion<TData>
    {
        outputObj = CreateObject<TMotion>(roleControl);
        if (outputObj == null) { return; }

        // 初始化失敗, 移除
        if (!outputObj._onInited()) { outputObj = null; }

        // 設定執行需求
        if (outputObj != null) { outputObj.setData(data); }
    }

    // 介面實作
    void IMapObjMotion.setEnable()
    {
        setEnable();
    }

    void IMapObjMotion.setDisable()
    {
        setDisable();
    }

    void IMapObjMotion.fixedUpdate(bool justEnable)
    {
        fixedUpdate(justEnable);
    }

    MapObjCheckResult IMapObjMotion.checkRequest(System.Text.StringBuilder log)
    {
        return checkRequest(log);
    }

    bool IMapObjMotion.checkBreak(System.Text.StringBuilder log)
    {
        return checkBreak(log);
    }

    string IMapObjMotion.typeName { get { return typeName; } }
    string IMapObjMotion.descWithTypeName { get { return descWithTypeName; } }
}
