/*
 * Timed buffs on a monster, typed by the self-referencing TBuff so each concrete buff can compare
 * itself with others of its own class. CreateBuff is the entry point: it stamps start time, owner,
 * duration and data, runs init, destroys existing buffs of the same class that checkEquals
 * matches, then calls startup and registers the buff with the owner through onAddBuff. update must
 * be called repeatedly; it destroys the buff once the remaining time reaches zero. destroy removes
 * the effect, runs the subclass cleanup and reports to onRemoveBuff. Subclasses customise behavior
 * through init, the _on hooks and the effect properties.
 */
using UnityEngine;

/// <summary>
/// 包含資料結構的基礎物件
/// </summary>
public abstract class BaseMobBuffData
{

}


/// <summary>
/// 怪物Buff 物件
/// </summary>
public abstract class BaseMobBuff<TBuff, TData> : IBaseMobBuff
    where TBuff : BaseMobBuff<TBuff, TData>
    where TData : BaseMobBuffData
{
    /// <summary>
    /// Creation time from Time.time; remainderSec is durationSec minus elapsed time, clamped at 0.
    /// With start 10 and duration 5 it reads 3 at time 12 and 0 at time 16.
    /// </summary>
    float _startTime;
    float _durationSec;
    /// <summary>
    /// Effect object spawned by startup when _buffEffectName is set; destroy removes its
    /// GameObject.
    /// </summary>
    EffectData _buffEffect;

    /// <summary>
    /// Buff 物件擁有者
    /// </summary>
    public OBRERIX.CW.MonsterStatus ownerStatus { get; private set; }
    /// <summary>
    /// 擁有者所屬控制物件
    /// </summary>
    public NewMonsterControl ownerCtrl { get; private set; }
    /// <summary>
    /// Buff 物件的資料
    /// </summary>
    protected TData data { get; private set; }

    /// <summary>
    /// 開始時間
    /// </summary>
    public float startTime { get { return _startTime; } }
    /// <summary>
    /// buff 的持續秒數
    /// </summary>
    public float durationSec { get { return _durationSec; } }
    /// <summary>
    /// buff 的剩餘秒數
    /// </summary>
    public float remainderSec { get { return Mathf.Max(0, this.durationSec - (Time.time - this.startTime)); } }
    /// <summary>
    /// 產生buff後擁有的buff特效名稱
    /// </summary>
    protected virtual string _buffEffectName { get { return null; } }
    /// <summary>
    /// buff後擁有的buff特效是否要為scene的子節點
    /// </summary>
    protected virtual bool _buffEffectParentIsNull { get { return false; } }

    /// <summary>
    /// 取得內容描述（給除錯使用）
    /// </summary>
    public abstract string desc { get; }
    /// <summary>
    /// 增減類型
    /// </summary>
    public abstract int m_iAddType { get; }
    /// <summary>
    /// 取得 buff 種類是否有相同
    /// </summary>
    /// <param name="buff"></param>
    /// <returns></returns>
    protected abstract bool checkEquals(TBuff buff);
    /// <summary>
    /// 初始化
    /// </summary>
    /// <returns>回傳 false 的話。物件會被刪除！</returns>
    protected virtual bool init() { return true; }
    /// <summary>
    /// 啟動時呼叫
    /// </summary>
    public void startup()
    {
        // No effect name (the default null) skips all effect handling; playFxBySelfSetting may
        // still return null, which is tolerated.
        if (!string.IsNullOrEmpty(this._buffEffectName))
        {
            this._buffEffect = ownerCtrl.playFxBySelfSetting(this._buffEffectName);
            if(this._buffEffect != null)
            {
                // With _buffEffectParentIsNull the effect goes under sceneOwner and gets the
                // owner's original view scale on x and y, so it no longer moves with the monster's
                // transform and update repositions it each tick; otherwise it is parented to the
                // monster and follows it through the hierarchy.
                if(this._buffEffectParentIsNull)
                {
                    this._buffEffect.CacheTransform.parent = ownerCtrl.sceneOwner;
                    this._buffEffect.CacheTransform.localScale = new Vector3(ownerCtrl.orgViewScale, ownerCtrl.orgViewScale, 1);
                }
                else
                {
                    this._buffEffect.CacheTransform.parent = ownerCtrl.CacheTransform;
                }
                this._buffEffect.m_fLifeSpan = 0;
                // Starts at the owner's centre in both cases; only the scene-parented variant
                // needs repositioning later.
                this._buffEffect.CacheTransform.position = ownerCtrl.centerPos;
            }
        }
        this._onStartup();
    }
    /// <summary>
    /// 更新時呼叫
    /// </summary>
    public void update()
    {
        // The expiry check comes first, so an expired buff does not run _onUpdate in that call;
        // nothing on the buff should be used after destroy here.
        if (this.remainderSec <= 0)
        {
            destroy();
            return;
        }
        if (this._buffEffect != null && this._buffEffectParentIsNull)
        {
            this._buffEffect.CacheTransform.position = ownerCtrl.centerPos;
        }
        this._onUpdate();
    }
    /// <summary>
    /// buff 被刪除時呼叫
    /// </summary>
    public void destroy()
    {
        // The effect is removed before _onDestroy, and onRemoveBuff runs last, after the subclass
        // has undone its changes.
        if (this._buffEffect != null)
        {
            UnityEngine.Object.Destroy(this._buffEffect.CacheGameObject);
            this._buffEffect = null;
        }
        this._onDestroy();
        ownerStatus.onRemoveBuff(this);
    }

    /// <summary>
    /// 啟動時
    /// </summary>
    protected virtual void _onStartup() { }
    /// <summary>
    /// buff 更新的行為
    /// </summary>
    protected virtual void _onUpdate() { }
    /// <summary>
    /// buff 刪除時行為
    /// </summary>
    protected virtual void _onDestroy() { }


    #region 靜態方法

    /// <summary>
    /// 建立 buff 物件
    /// </summary>
    /// <param name="ownerStatus"></param>
    /// <param name="durationSec"></param>
    /// <param name="data"></param>
    /// <returns></returns>
    public static TBuff CreateBuff(OBRERIX.CW.MonsterStatus ownerStatus, float durationSec, TData data = null)
    {
        // A null owner yields null without logging.
        if (ownerStatus == null)
        {
            return null;
        }
        // Data may be omitted only when TData is BaseMobBuffData itself; buffs with a real data
        // class log an error and get nothing.
        if (data == null && typeof(TData) != typeof(BaseMobBuffData))
        {
            Debug.LogError(typeof(TBuff).Name + " 需要資料物件：" + typeof(TData).Name);
            return null;
        }
        var buffObj = ReflectionUtility.CreateObject<TBuff>();
        if (buffObj == null)
            return null;
        buffObj._startTime = Time.time;
        buffObj.ownerStatus = ownerStatus;
        buffObj.ownerCtrl = ownerStatus.GetComponent<NewMonsterControl>();
        buffObj._durationSec = durationSec;
        buffObj.data = data;
        // init runs before duplicates are removed and before startup, while an older buff of the
        // same kind still applies; a false result still goes through destroy, so _onDestroy and
        // onRemoveBuff run for it.
        if (!buffObj.init())
        {
            // 條件不成立，刪除
            buffObj.destroy();
            return null;
        }

        // 先刪除無效的 buff，再顯示效果
        var nowBuffs = ownerStatus.buffs;
        // Only entries of the same TBuff class are considered; the list is walked from the end so
        // that, if destroy drops an entry from it, the indexes still to be visited stay valid. The
        // new buff is not registered yet, so it never compares against itself.
        if (nowBuffs != null && nowBuffs.Count > 0)
        {
            for (int i = nowBuffs.Count - 1; i >= 0; i--)
            {
                var checkBuff = nowBuffs[i] as TBuff;
                if (checkBuff == null)
                    continue;
                // Old matching buffs are destroyed before the new one starts up. This matters for
                // buffs that key owner state by desc: the old removeData or RemoveVal runs first
                // and cannot strip the entry the new buff adds.
                if (buffObj.checkEquals(checkBuff))
                {
                    // buff 種類相同的話，刪除舊的
                    checkBuff.destroy();
                }
            }
        }
        buffObj.startup(); // 顯示 buff 效果
        // Registered only after its start-up hooks have run, then returned to the caller.
        ownerStatus.onAddBuff(buffObj);
        return buffObj;
    }

    #endregion
}
