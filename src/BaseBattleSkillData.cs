/*
 * Holds one skill slot of a map object and runs it. The static Create checks the owner's main
 * collider pack and animation names, then builds the concrete subclass named by the skill type
 * info. ExecuteSkill checks run state, ground or sky use, the owner's can-use-skill value and
 * cooldown, then marks the skill running and gives fixed-update and update callbacks to the owner.
 * It then either fires the main CTO at once and ends, or lets the subclass play animations under a
 * timeout. Animation frame keys drive doCtoEvent, which resolves the named collider pack and sends
 * it to the subclass or to that pack's skill-type handler. endExecute, reached by animation end,
 * cancel or timeout, undoes the per-run state once and notifies the owner and the caller.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using OBRERIX.CW;
/// <summary>
/// 按下技能鍵後執行的技能數值及功能data
/// </summary>
public abstract class BaseBattleSkillData
{
    /// <summary>
    /// Lazily filled caches for the two typed views of owner; a null cast result is not cached, so
    /// for an owner of the other type the cast runs again on every read.
    /// </summary>
    public InteractiveControl __interactiveOwner;
    private NewMonsterControl __monsterOwner;
    /// <summary>
    /// Gates the configuration-error logs in this class and its subclasses; logs requested through
    /// a showLog argument do not depend on it.
    /// </summary>
    protected static bool _ShowErrLog = false;
    
    /// <summary>
    /// 技能順位標籤
    /// </summary>
    public int skillIndex { get; private set; }
    /// <summary>
    /// 技能物件歸屬
    /// </summary>
    public BaseMapObjControl owner { get; private set; }
    /// <summary>
    /// 技能物件歸屬 <para/>
    /// 只有 owner 是 _InteractiveObj、_Npc 的技能等 用這個容易使用
    /// </summary>
    public InteractiveControl interactiveOwner
    {
        get
        {
            if (__interactiveOwner == null)
            {
                __interactiveOwner = owner as InteractiveControl;
            }
            return __interactiveOwner;
        }
    }

    /// <summary>
    /// 技能物件歸屬 <para/>
    /// 只有 owner 是 _Monster 的技能等 用這個容易使用
    /// </summary>
    public NewMonsterControl monsterOwner
    {
        get
        {
            if (__monsterOwner == null)
            {
                __monsterOwner = owner as NewMonsterControl;
            }
            return __monsterOwner;
        }
    }
    /// <summary>
    /// 技能資料表
    /// </summary>
    public SkillDataNode skillData { get; private set; }
    /// <summary>
    /// 技能動作的主要資料來源
    /// </summary>
    public MapObjColliderPack mainColliderPack { get; private set; }

    /// <summary>
    /// 執行的動作名稱
    /// </summary>
    protected string[] _animNames;
    /// <summary>
    /// 執行狀態中
    /// </summary>
    public bool executeing { get; private set; }
    /// <summary>
    /// 伴隨動畫有做影格事件
    /// </summary>
    public bool hadPlayFxFrameKey { get; private set; }
    /// <summary>
    /// 伴隨動畫有做觸發事件的影格事件
    /// </summary>
    public bool hadPlayCTOFrameKey { get; private set; }
    /// <summary>
    /// 伴隨動畫有做影格事件 OR 伴隨動畫有做觸發事件的影格事件
    /// </summary>
    public bool hadPlayFxOrCTOFrameKey { get { return hadPlayFxFrameKey || hadPlayCTOFrameKey; } }

    /// <summary>
    /// 最後執行技能的時間
    /// </summary>
    public float lastExecuteTime { get; private set; }

    /// <summary>
    /// 清除技能冷卻時間
    /// </summary>
    public void clearCDTime()
    {
        // Zero counts as never executed, so coldingSec reports no remaining cooldown until the
        // next ExecuteSkill stamps Time.time again.
        lastExecuteTime = 0;
    }
    /// <summary>
    /// 技能冷卻時間
    /// </summary>
    private float coldingSec
    {
        get
        {
            if (lastExecuteTime <= 0)
            {
                return 0;
            }

            // Remaining seconds are the cooldown minus the time since the last run, e.g. m_fCDTime
            // 3, executed at 10, now 11.5 gives 1.5; results at or below zero are clamped to 0.
            float sec = skillData.m_fCDTime - (Time.time - lastExecuteTime);
            if (sec <= 0)
            {
                return 0;
            }

            return sec;
        }
    }

    /// <summary>
    /// 技能等待冷卻檢查(這有包含監視器印 Error 訊息)
    /// </summary>
    public bool checkReady(bool showLog = false)
    {
        //技能等待冷卻中
        if (this.coldingSec > 0)
        {
            if (showLog)
            {
                Debug.LogWarning("技能等待冷卻中！");
            }
            return false;
        }
        return true;
    }
    /// <summary>
    /// 技能目前能不能啟動的檢查(這有包含監視器印 Error 訊息)
    /// </summary>
    public bool checkNowCanExecute(bool showLog)
    {
        // 技能還在執行
        if (this.executeing)
        {
            if (showLog)
            {
                Debug.LogWarning("技能運作中！");
            }
            return false;
        }

        // Only one skill per owner may run at a time; an owner whose current skill is this one
        // passes on to the other checks.
        if (owner.executingSkillData != null && owner.executingSkillData != this)
        {
            if (showLog)
            {
                Debug.LogError("其他技能使用中：" + owner.executingSkillData.skillData.m_strName);
            }
            return false;
        }

        //技能只是某種狀態能使用，但現在不是這種狀態
        if (!mainColliderPack.useAtGround && mainColliderPack.useAtSky)
        {
            // useAtGround and useAtSky combine as follows: sky only requires owner.atSky, ground
            // only requires owner.atGround, both true skips the position check, and both false is
            // treated as a data error that always refuses.
            if (!owner.atSky)
            {
                if (showLog)
                {
                    Debug.LogError("技能只能在空中使用");
                }
                return false;
            }
        }
        else if (mainColliderPack.useAtGround && !mainColliderPack.useAtSky)
        {
            if (!owner.atGround)
            {
                if (showLog)
                {
                    Debug.LogError("只能在地上使用");
                }
                return false;
            }
        }
        //技能設定資料有誤！
        else if (!mainColliderPack.useAtGround && !mainColliderPack.useAtSky)
        {
            // This branch logs only when _ShowErrLog is on, whatever showLog says, and passes the
            // collider data as the log context.
            if (_ShowErrLog)
            {
                Debug.LogError("技能無法在空中或地上使用，請檢查設定！\nSkillID：" + skillData.ID, mainColliderPack.colliderData);
            }
            return false;
        }

        // The owner's can-use-skill value is read at its highest priority; normal attacks bypass
        // this block, and the log names the source of the deciding entry.
        if (!owner.canUseSkillVal.getDataByMaxPriority() && !mainColliderPack.colliderData.isNormalAttack)
        {
            if (showLog)
            {
                Debug.LogError("角色目前無法使用技能！設定來源：" + owner.canUseSkillVal.getSourceByMaxPriority());
            }
            return false;
        }

        // Cooldown is checked last, so a skill that is both blocked and cooling logs only the
        // earlier reason.
        if (!checkReady(showLog))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Seconds before the timeout coroutine cancels a run; Create replaces the default 5 with the
    /// single animation's length plus 3 for Spine owners.
    /// </summary>
    protected float _timeOutSec = 5f;
    public float timeOutSec { get { return _timeOutSec; } }
    /// <summary>
    /// Caller callback from the latest ExecuteSkill, invoked as the last step of endExecute.
    /// </summary>
    private Action<BaseBattleSkillData> _onEndFunc;
    private Coroutine _timeOutCoroutine;

    /// <summary>
    /// 觸發技能行為<para/>
    /// 註：技能檢查都再外面做，這邊只開始執行技能而已！
    /// </summary>
    /// <param name="onEndFunc">技能結束的後處理，還有遠端程式可當回收物件的方法使用</param>
    public Action ExecuteSkill(Action<BaseBattleSkillData> onEndFunc = null)
    {
        // A refused run returns null before any state is touched.
        if (!checkNowCanExecute(true))
        {
            return null;
        }

        //先重置格些狀態
        hadPlayFxFrameKey = false;
        hadPlayCTOFrameKey = false;

        _onEndFunc = onEndFunc;
        // Stamping lastExecuteTime here starts the cooldown when the run starts, not when it ends.
        // executeing must be true before the owner begins calling the update callbacks, which
        // return early otherwise.
        lastExecuteTime = Time.time;
        executeing = true;

        // The owner receives the private wrappers, which forward to the virtual onFixedUpdate and
        // onUpdate only while this run is active.
        owner.OnExecuteSkill(this, onFixedUpdateFunc, onUpdateFunc);

        // Interactive owners keep notPlayAnim true. Other owners count as playing if any one of
        // the names exists on their animation controller, e.g. names {A, B} with only B present
        // still plays.
        bool notPlayAnim = true;
        if (interactiveOwner != null)
        {
            //互動物件用的技能都預設不為空
        }
        else
        {
            for (int i = 0; i < _animNames.Length; i++)
            {
                if (owner.animCtrl.hadAnimationName(_animNames[i]))
                {
                    notPlayAnim = false;
                    break;
                }
            }
        }
        //這不知為何會多訂報，要注意一下這些!!!
        owner.onCreateSpineAnimFrameFx -= Owner_onCreateSpineAnimFrameFx;
        // Removing before adding keeps repeated executions from stacking subscriptions of this
        // handler; endExecute removes it again.
        owner.onCreateSpineAnimFrameFx += Owner_onCreateSpineAnimFrameFx;
        
        // Monsters whose main collider ignores knock-out get a cantCutKoVal entry under a fixed
        // key for the run; endExecute removes the same key.
        if (monsterOwner != null && mainColliderPack.colliderData.ignoreKoVal)
        {
            monsterOwner.cantCutKoVal.setData("技能需求", 1);
        }

        //沒有執行動作的物件，執行到這裡就直接觸發 onDoCtoEvent，順便結束了技能行為
        if (notPlayAnim)
        {
            // Without animation, the main collider's name serves as the CTO parameter.
            // getColliderPack resolves that name back to a pack, which goes to the subclass
            // onDoCtoEvent when it is the main pack.
            doCtoEvent(_animNames[0], mainColliderPack.colliderData.name);
            // 技能行為執行完畢
            endExecute(false);
            return null;
        }

        // The subclass starts its animations. The timeout coroutine runs on the owner and calls
        // cancelExecute unless endExecute stops it first, and the same cancel delegate is returned
        // to the caller.
        onExecuteSkill();
        _timeOutCoroutine = owner.StartCoroutine(waitFuncCoroutine(timeOutSec, cancelExecute));
        return cancelExecute;
    }

    /// <summary>
    /// 目前執行的技能特效，在技能結束中就把它取消了
    /// </summary>
    private List<EffectData> _executingFxs = new List<EffectData>();
    private void Owner_onCreateSpineAnimFrameFx(EffectData effect)
    {
        // Only effects flagged to remain are tracked, since these are the ones endExecute destroys
        // when the run ends.
        if (effect.m_bRemain)
        {
            _executingFxs.Add(effect);
        }
    }
    private IEnumerator waitFuncCoroutine(float sec, Action endFunc)
    {
        yield return new WaitForSeconds(sec);
        endFunc();
    }

    protected void playAnim(int animIdx, OnAnimationEndDelegate onAnimEnd, bool loop = false)
    {
        // An out-of-range index plays nothing and reports an immediate, non-cancelled end with a
        // null controller and name, so subclasses that end in onAnimEnd still finish.
        if (animIdx < 0 || animIdx >= _animNames.Length)
        {
            // 技能行為執行完畢
            if (onAnimEnd != null)
            {
                onAnimEnd(null, null, false);
            }
            return;
        }

        // resetWhenSameAnim restarts an animation that is already playing, and onAnimEvent is
        // attached so the frame keys of every played animation reach the CTO routing.
        owner.animCtrl.playAnimation(new PlayAnimParam(_animNames[animIdx], onAnimEnd, onAnimEvent) { resetWhenSameAnim = true, loop = loop });
    }
    /// <summary>
    /// 有執行技能的 FixelUpdate
    /// </summary>
    protected virtual void onFixedUpdate()
    {

    }
    private void onFixedUpdateFunc()
    {
        // Both wrappers drop calls while executeing is false, so subclass per-frame logic runs
        // only between ExecuteSkill and endExecute.
        if (!executeing)
        {
            return;
        }

        onFixedUpdate();
    }
    /// <summary>
    /// 有執行技能的 Update
    /// </summary>
    protected virtual void onUpdate()
    {

    }
    private void onUpdateFunc()
    {
        //1.檢查有沒有角色目前有沒有技能被執行中
        if (!executeing)
        {
            return;
        }

        onUpdate();
    }

    /// <summary>
    /// 動畫事件攔截
    /// </summary>
    protected void onAnimEvent(IAnimationControl ctrl, string animName, string functionName, string functionData)
    {
        // Frame-key flags are recorded before the ownership check, so they are set even for events
        // that arrive after this skill stopped being the owner's current one; ExecuteSkill resets
        // them.
        if (functionName == "FX" ||
            functionName == "FXS")
        {
            hadPlayFxFrameKey = true;
        }
        else if (functionName == "CTO" ||
                 functionName == "CTOS")
        {
            hadPlayCTOFrameKey = true;
        }

        //這個技能做完或被中斷了
        if (owner.executingSkillData != this)
        {
            return;
        }

        // Line breaks in the key data are stripped before lookup. CTO passes the whole string as
        // one name, while CTOS splits on commas, e.g. "a,b" fires doCtoEvent for a, then b.
        functionData = functionData.Replace("\n", string.Empty);
        if (functionName == "CTO")
        {
            doCtoEvent(animName, functionData);
        }
        else if (functionName == "CTOS")
        {
            string[] param;
            param = functionData.Split(',');
            if (param.Length == 1)
            {
                doCtoEvent(animName, param[0]);
            }
            else
            {
                for (int i = 0; i < param.Length; i++)
                {
                    doCtoEvent(animName, param[i]);
                }
            }
        }
    }
    private void doCtoEvent(string animName, string ctoParam)
    {
        MapObjColliderPack colliderPack;
        // Monster owners look packs up by their monsterID, all other owners with 0.
        if (monsterOwner != null)
        {
            colliderPack = owner.getColliderPack(ctoParam, monsterOwner.monsterID);
        }
        else
        {
            colliderPack = owner.getColliderPack(ctoParam, 0);
        }
        // An unknown name is ignored, with a log only when _ShowErrLog is on.
        if (colliderPack == null)
        {
            if (_ShowErrLog)
            {
                Debug.LogError("CTO 關鍵影格填的參數沒有對應的物件：" + ctoParam + ", 動作：" + animName, owner);
            }
            return;
        }
        //播放動作的時候就順便讓子彈觸發攝影機震動特效，方便精靈圖輕鬆動起來！
        if (colliderPack.colliderData.m_bShakeWithoutHit && colliderPack.colliderData.m_fShakeCameraSec > 0 && colliderPack.colliderData.m_fShakeCameraPower > 0)
        {
            // The camera shakes here, on the key frame, only when the data asks for shake without
            // hit and gives a positive duration and power.
            GameCameraFollow.Inst.playShakeFx(colliderPack.colliderData.m_fShakeCameraSec, colliderPack.colliderData.m_fShakeCameraPower);
        }

        // The static event fires for any skill, before this instance's own event.
        if (OnAnySkillGetCTO != null)
        {
            OnAnySkillGetCTO(this, ctoParam);
        }
        if (OnSkillGetCTO != null)
        {
            OnSkillGetCTO(this, ctoParam);
        }

        HitCollider.AttackerEnum attackerEnum;
        // Before dispatch, the attacker id is written into the pack's collider data: the
        // interactive row ID, or otherwise the monster ID.
        if (interactiveOwner != null)
        {
            attackerEnum = HitCollider.AttackerEnum.Interactive;
            colliderPack.colliderData.m_strAttacker = interactiveOwner.row.ID.ToString();
        }
        else
        {
            attackerEnum = HitCollider.AttackerEnum.Monster;
            colliderPack.colliderData.m_strAttacker = monsterOwner.monsterID.ToString();
        }

        // The main pack goes to the subclass. Any other pack is handled by its own skill-type
        // info's doCTOFunc, and nothing happens if that info or function is null.
        if (colliderPack == mainColliderPack)
        {
            onDoCtoEvent(attackerEnum, colliderPack);
            return;
        }

        SkillTypeInfo info = colliderPack.colliderData.skillTypeInfo;
        if (info != null && info.doCTOFunc != null)
        {
            info.doCTOFunc(this, attackerEnum, colliderPack);
        }
    }
    protected abstract void onDoCtoEvent(HitCollider.AttackerEnum attackerEnum, MapObjColliderPack colliderPack);
    protected abstract void onExecuteSkill();

    /// <summary>
    /// Returns a random spawn point for the given mode. X is drawn from the overlap of the camera's
    /// fighting range and the collider's bounds, Y from the collider's bounds, and z stays 0; the
    /// floor and sky modes then move the point with MapUtility. NearHeroFloor uses hero X plus or
    /// minus 5 at hero Y, e.g. a hero at (12, 3) draws X in 7..17 at Y 3, then limits it to the
    /// camera area before snapping to the floor.
    /// </summary>
    protected static Vector3 _GetRandomCreatePos(MapObjColliderPack colliderPack, SkillColliderData.CreatePositionEnum posType)
    {
        Transform tf = colliderPack.collider.transform;
        if (posType == SkillColliderData.CreatePositionEnum.RandomXY)
        {
            Rect unitRect = ColliderUtility.GetColliderRect(colliderPack.collider);

            float minX = Mathf.Max(GameCameraFollow.Inst.minFightingX, unitRect.xMin);
            float maxX = Mathf.Min(GameCameraFollow.Inst.maxFightingX, unitRect.xMax);
            Vector3 newpos = new Vector3(UnityEngine.Random.Range(minX, maxX), UnityEngine.Random.Range(unitRect.yMin, unitRect.yMax));
            return newpos;
        }
        else if (posType == SkillColliderData.CreatePositionEnum.RandomFloor)
        {
            Rect unitRect = ColliderUtility.GetColliderRect(colliderPack.collider);
            float minX = Mathf.Max(GameCameraFollow.Inst.minFightingX, unitRect.xMin);
            float maxX = Mathf.Min(GameCameraFollow.Inst.maxFightingX, unitRect.xMax);
            Vector3 newpos = new Vector3(UnityEngine.Random.Range(minX, maxX), UnityEngine.Random.Range(unitRect.yMin, unitRect.yMax));
            newpos = MapUtility.GetFloorPos(newpos, true, false);
            return newpos;
        }
        else if (posType == SkillColliderData.CreatePositionEnum.RandomSky)
        {
            Rect unitRect = ColliderUtility.GetColliderRect(colliderPack.collider);
            float minX = Mathf.Max(GameCameraFollow.Inst.minFightingX, unitRect.xMin);
            float maxX = Mathf.Min(GameCameraFollow.Inst.maxFightingX, unitRect.xMax);
            Vector3 newpos = new Vector3(UnityEngine.Random.Range(minX, maxX), UnityEngine.Random.Range(unitRect.yMin, unitRect.yMax));
            newpos = MapUtility.GetOutFloorPos_Up(newpos);
            return newpos;
        }
        else if (posType == SkillColliderData.CreatePositionEnum.NearHeroFloor)
        {
            Rect unitRect = ColliderUtility.GetColliderRect(colliderPack.collider);

            float minX, maxX,curY;
            if (MapUtility.HeroCtrlTrans != null)
            {
                Vector3 pos = MapUtility.HeroCtrlTrans.position;

                minX = pos.x - 5;
                maxX = pos.x + 5;
                curY = pos.y;
            }
            else
            {
                minX = Mathf.Max(GameCameraFollow.Inst.minFightingX, unitRect.xMin);
                maxX = Mathf.Min(GameCameraFollow.Inst.maxFightingX, unitRect.xMax);
                curY = UnityEngine.Random.Range(unitRect.yMin, unitRect.yMax);
            }
            
            
            Vector3 newpos = new Vector3(UnityEngine.Random.Range(minX, maxX), curY);
            GameCameraFollow.Inst.limitPosAtCameraMoveArea(ref newpos);
            newpos = MapUtility.GetFloorPos(newpos, true, false);
            return newpos;
        }

        // Any other mode logs when _ShowErrLog is on and falls back to the RandomXY draw.
        if (_ShowErrLog)
        {
            Debug.LogError("例外的產生物件位置：" + posType.ToString());
        }
        Rect unitRect2 = ColliderUtility.GetColliderRect(colliderPack.collider);
        float minX2 = Mathf.Max(GameCameraFollow.Inst.minFightingX, unitRect2.xMin);
        float maxX2 = Mathf.Min(GameCameraFollow.Inst.maxFightingX, unitRect2.xMax);
        Vector3 newpos2 = new Vector3(UnityEngine.Random.Range(minX2, maxX2), UnityEngine.Random.Range(unitRect2.yMin, unitRect2.yMax));

        return newpos2;
    }

    #region 子彈的建立方法

    /// <summary>
    /// 建立跟設定子彈 <para/>
    /// 未使用對象池
    /// </summary>
    public static BaseBulletControl CreateBullet(
        BaseMapObjControl owner,
        BaseBulletControl bulletPrefab, Vector2 position,
        Quaternion rotation
        )
    {
        // Instantiate clones the prefab, and SettingBullet then positions, initialises and
        // activates it. The owner-based overloads pass the owner's facing and scene and the owner
        // itself to initFunc.
        BaseBulletControl newBullet = UnityEngine.Object.Instantiate(bulletPrefab);
        SettingBullet(owner, newBullet, position, rotation);
        return newBullet;
    }

    /// <summary>
    /// 建立跟設定子彈 <para/>
    /// 未使用對象池
    /// </summary>
    public static void SettingBullet(
        BaseMapObjControl owner,
        BaseBulletControl bullet, Vector2 position,
        Quaternion rotation
        )
    {
        // Placement comes first, then initFunc, then SetActive(true), so the bullet is configured
        // before it becomes active.
        SettingBulletFunc(bullet, owner.faceRight, position, rotation, owner.sceneOwner);
        bullet.initFunc(owner.faceRight, owner);
        bullet.CacheGameObject.SetActive(true);
    }

    /// <summary>
    /// 建立跟設定子彈 <para/>
    /// 未使用對象池
    /// </summary>
    public static BaseBulletControl CreateBullet(
      bool faceRight,
        BaseBulletControl bulletPrefab, Vector2 position,
        Quaternion rotation,
        Transform ownerScene
        )
    {
        BaseBulletControl newBullet = UnityEngine.Object.Instantiate(bulletPrefab);
        SettingBullet(faceRight, newBullet, position, rotation, ownerScene);
        return newBullet;
    }

    /// <summary>
    /// 建立跟設定子彈 <para/>
    /// 未使用對象池
    /// </summary>
    public static void SettingBullet(
        bool faceRight,
        BaseBulletControl bullet, Vector2 position,
        Quaternion rotation,
        Transform ownerScene
        )
    {
        SettingBulletFunc(bullet, faceRight, position, rotation, ownerScene);
        // Without an owner, initFunc receives null.
        bullet.initFunc(faceRight, null);
        bullet.CacheGameObject.SetActive(true);
    }

    private static void SettingBulletFunc(
        BaseBulletControl bullet, bool faceRight,
        Vector2 position,
        Quaternion rotation,
        Transform ownerScene
        )
    {
        bool needChangeFaceRight = !faceRight;
        if (needChangeFaceRight)
        {
            foreach (var psct in bullet.CacheTransform.GetComponentsInChildren<ParticleSystem>(true))
            {
            }
        }

        //rotation 預設只支援右邊
        if (needChangeFaceRight)
        {
            // Rotations are set up for facing right, so a left-facing bullet gets 180 degrees
            // added to its Euler Y, e.g. Euler (0, 0, 30) becomes (0, 180, 30).
            Vector3 ea = rotation.eulerAngles;
            ea.y += 180f;
            rotation = Quaternion.Euler(ea);
        }
        //設定設定子彈的位置、角度、父物件

        bullet.CacheTransform.parent = ownerScene;
        // The parent is set first, so position is in world space and localRotation is relative to
        // the owner scene transform.
        bullet.CacheTransform.position = position;

        bullet.CacheTransform.localRotation = rotation;
    }
    #endregion

    private void cancelExecute()
    {
        // 1. Collider倍Disable掉以後，要先執行OnTriggerExit，cancelExecute要再之前做endExecute當中最後會呼叫RemoveColliderFormBaseMapObjCtrl會透過HasteCollider去詢問是否開過OnTriggerExit的流程就會失敗沒有被Remove，導致移動時造成卡片或是黃金鍵等事件物件重複因為最後階段的地圖物件會重複註冊兩次。
        // 2. 使用者開啟技能期間離開飛功地圖重進會莫名immortal，主因也是在RemoveColliderFormBaseMapObjCtrl會透過HasteCollider去詢問是否開過OnTriggerExit的流程就會失敗沒有被Remove，導致caching下來的HasteCollider造成錯誤。
        for (int i = 0; i < owner.allColliderPacks.Count; i++)
        {
            // Every collider pack of the owner is visited, not only this skill's, before
            // endExecute runs.
            HitCollider valHitCollider = owner.allColliderPacks[i].hitData;
            if (valHitCollider != null && valHitCollider.isActiveAndEnabled)
            {
                valHitCollider.gameObject.SetActive(false);
            }
        }
        //取消技能行為
        endExecute(true);
    }

    protected virtual void onEndExecute()
    {
    }
    /// <summary>
    /// 結束技能行為
    /// </summary>
    protected void endExecute(bool isCancel = false)
    {
        // Each run ends only once: natural end, cancel and timeout may all arrive, and any later
        // call returns here.
        if (!executeing)
        {
            return;
        }

        // Clean-up order: release the knock-out key, unsubscribe the effect hook, destroy the
        // tracked effects, and stop the timeout so it cannot cancel later. Only then is executeing
        // cleared, before onEndExecute, owner.OnEndSkill and the caller callback, so those see the
        // skill as finished.
        if (monsterOwner != null)
        {
            monsterOwner.cantCutKoVal.removeData("技能需求");
        }

        owner.onCreateSpineAnimFrameFx -= Owner_onCreateSpineAnimFrameFx;
        //移除技能特效
        for (int i = _executingFxs.Count - 1;  i >= 0;  i--)
        {
            // Entries whose effect or GameObject is already gone are skipped; the list is cleared
            // either way.
            if (_executingFxs[i] != null && _executingFxs[i].gameObject != null)
            {
                UnityEngine.Object.Destroy(_executingFxs[i].gameObject);
            }
        }
        _executingFxs.Clear();

        if (_timeOutCoroutine != null)
        {
            owner.StopCoroutine(_timeOutCoroutine);
            _timeOutCoroutine = null;
        }

        executeing = false;
        onEndExecute();
        owner.OnEndSkill(this, isCancel);
        if (_onEndFunc != null)
        {
            _onEndFunc(this);
        }
    }


    #region 整理過後的技能參數建置

    /// <summary>
    /// Looks the node up by ID and defers to the overload below.
    /// </summary>
    public static BaseBattleSkillData Create(BaseMapObjControl owner, int skillID, int skillIndex)
    {
        return Create(owner, Game.SkillData.GetSkillDataNode(skillID), skillIndex);
    }

    public static BaseBattleSkillData Create(BaseMapObjControl owner, SkillDataNode skillData, int skillIndex)
    {
        // Returns null for a missing owner or data, a skillIndex below 1, no main collider pack
        // for m_iActionID, no animation names, or a skill type without a constructible class.
        if (owner == null || skillData == null)
        {
            return null;
        }

        //技能的順位值
        if (skillIndex < 1)
        {
            if (_ShowErrLog)
            {
                Debug.LogError("建立技能失敗！\n技能順位值錯誤（1 開始）：" + skillIndex);
            }
            return null;
        }

        //以動作ID取得技能數值
        MapObjColliderPack colliderPack = owner.getMainColliderPackById(skillData.m_iActionID);
        if (colliderPack == null)
        {
            if (_ShowErrLog)
            {
                Debug.LogError("建立技能失敗！技能沒有設定對應的主要顯示資料物件！\nSkillID："
                    + skillData.ID + ", Index：" + skillIndex + ", AnimID：" + skillData.m_iActionID, owner);
            }
            return null;
        }

        //技能的動作名稱清單
        string[] animNames = GetAnimNameByAnimId(owner.objTag, colliderPack.colliderData.m_eSkillType, skillData.m_iActionID);
        if (animNames == null)
        {
            if (_ShowErrLog)
            {
                Debug.LogError("技能無法取得對應的動作名稱, Skill ID：" + skillData.ID, owner);
            }
            return null;
        }

        // A missing animation on an owner that is not a map object only logs and stops the scan at
        // the first missing name; creation still continues.
        if (owner.objTag != GameTagEnum.MapObject)
        {
            for (int i = 0; i < animNames.Length; i++)
            {
                if (owner.animCtrl is NonAnimationControl)
                {
                    continue;
                }
                //沒有設定的都直接跳過不顯示訊息，因為有的只是做告知玩家技能名稱用而已，要幻化出一排技能按鍵就是這樣做出來的
                if (!owner.animCtrl.hadAnimationName(animNames[i]))
                {
                    if (_ShowErrLog)
                    {
                        Debug.LogError("技能設定有問題！\n角色 Spine 中不存在技能動作：" + animNames[i] + ", Skill ID：" + skillData.ID, owner);
                    }
                    break;
                }
            }
        }

        //以技能用的碰撞器，用的技能類型取得技能實際參數並執行
        BaseBattleSkillData returnObj = null;

        SkillTypeInfo info = SkillColliderData.GetSkillTypeInfo(colliderPack.colliderData.m_eSkillType);
        if (info != null)
        {
            // The class comes from the skill type info and needs a parameterless constructor; a
            // type that is not a BaseBattleSkillData yields null through the as cast.
            returnObj = Activator.CreateInstance(info.battleSkillType) as BaseBattleSkillData;
        }
        if (returnObj == null)
        {
            Debug.LogError("例外的技能類型：" + colliderPack.colliderData.m_eSkillType.ToString(), owner);
            return null;
        }

        // Private setters are filled here, so an instance is only fully set up when built through
        // Create.
        returnObj.skillIndex = skillIndex;
        returnObj.owner = owner;
        returnObj.skillData = skillData;
        returnObj.mainColliderPack = colliderPack;
        returnObj._animNames = animNames;

        // Single-animation Spine skills get a timeout of animation length plus 3, e.g. a 1.2 s
        // animation times out after 4.2 s; all others keep 5.
        if (returnObj._animNames != null && returnObj._animNames.Length == 1)
        {
            SpineAnimationControl animCtrl = returnObj.owner.animCtrl as SpineAnimationControl;
            if (animCtrl != null)
            {
                returnObj._timeOutSec = animCtrl.GetAnimationSec(returnObj._animNames[0]) + 3;
            }
        }
        return returnObj;
    }

    /// <summary>
    /// 把 SkillDateNode.m_iActionID 轉成動作 Name 清單
    /// </summary>
    public static String[] GetAnimNameByAnimId(GameTagEnum ownerTag, SkillTypeEnum skillType, int animId)
    {
        // Map objects get one name, "empty0" followed by the ID, e.g. 5 gives "empty05".
        String[] animNames = null;

        if (ownerTag == GameTagEnum.MapObject)
        {
            animNames = new string[1];
            animNames[0] = string.Format("empty0{0}", animId);
        }
        else
        {
            String result = string.Empty;
            // The ID range picks the word: 201–210 skill, 211–220 farskill, 221–230 attack, above
            // 230 buff, and 200 or below none. The last digit follows, plus a 1-based part number
            // for multi-animation types, e.g. 213 with one animation gives "AP213_farskill3", and
            // with two gives "AP213_farskill3_1" and "AP213_farskill3_2".
            if (animId > 230)
            {
                result = "buff";
            }
            else if (animId > 220)
            {
                result = "attack";
            }
            else if (animId > 210)
            {
                result = "farskill";
            }
            else if (animId > 200)
            {
                result = "skill";
            }

            int numValue = animId % 10;

            SkillTypeInfo info = SkillColliderData.GetSkillTypeInfo(skillType);
            if (info == null)
            {
                return null;
            }
            // An unknown skill type returns null, and a count of zero returns an empty array.
            animNames = new string[info.skillAnimCount];

            if (info.skillAnimCount == 1)
            {
                animNames[0] = string.Format("AP{0}_{1}{2}", animId, result, numValue);
            }
            else if (info.skillAnimCount > 1)
            {
                for (int i = 0; i < info.skillAnimCount; i++)
                {
                    animNames[i] = string.Format("AP{0}_{1}{2}_{3}", animId, result, numValue, i + 1);
                }
            }
        }

        return animNames;
    }
    #endregion

    /// <summary>
    /// 有完成執行技能動作所產生任一 CTO 事件後的委派事件
    /// </summary>
    /// <param name="skill">技能物件本體</param>
    /// <param name="ctoParam">CTO 事件參數</param>
    public delegate void OnSkillCTODelegate(BaseBattleSkillData skill, string ctoParam);

    /// <summary>
    /// 有任一行為技能完成執行技能動作所產生任一 CTO 事件後的委派事件
    /// </summary>
    public static event OnSkillCTODelegate OnAnySkillGetCTO;
    /// <summary>
    /// 有完成執行技能動作所產生任一 CTO 事件後的委派事件
    /// </summary>
    public event OnSkillCTODelegate OnSkillGetCTO;
}
