/*
 * Controls one interactive map object in Unity. InitDataAtAwake loads a table row by nid, and
 * startup builds overlap, interactive, result and request behavior components named from that row.
 * checkShowAndSetPass then decides whether the object is shown, faded or hidden and whether those
 * behaviors are enabled. Request pass changes, fighting, boss and camera-focus events all rerun
 * that check. ExecuteInteractive runs the result behaviors one at a time, marks the object
 * executed, may record it with InteractiveManager, plays break animations and starts a reborn
 * timer that _onUpdate uses to call startup(true). An optional focus mode pins the hero in place
 * while the camera focuses, for up to ten seconds.
 */
using UnityEngine;
using OBRERIX.CW.UI;
using OBRERIX.CW;
using System;
using System.Collections.Generic;
using System.Linq;
using static OBRERIX.CW.Game;

public class InteractiveControl : BaseMapObjControl
{
    /// <summary>
    /// Tells checkShowAndSetPass whether to tween the show/hide change: True always tweens, False
    /// never does, and ShowTrue_HideFalse tweens only when the object becomes visible.
    /// </summary>
    public enum UseTweenType
    {
        True = 0,
        False = 1,
        ShowTrue_HideFalse = 2,
    }

    /// <summary>
    /// Raised from Hurt with the hit's skill data, before the hit hint is considered.
    /// </summary>
    public event Action<InteractiveControl, SkillDataNode> onHurtByPlayer;
    /// <summary>
    /// onExecut is raised once execution starts, after the execute sound and before any result
    /// runs. onExecuted is raised only after break01 ends, or at once when there is no break01
    /// animation.
    /// </summary>
    public event Action<InteractiveControl> onExecut;
    public event Action<InteractiveControl> onExecuted;

    #region 鏡頭特寫

    /// <summary>
    /// Remaining focus time. A positive value means the hero is being pinned. It is set to 10 on
    /// execute, counted down each frame and zeroed by onEndFocus.
    /// </summary>
    private float _timeOutSec;
    private Transform _heroTrans;
    private Rigidbody2D _heroRigidbody;
    /// <summary>
    /// _orgPos and _orgHeroVelocity are snapshots taken when focus starts and written back to the
    /// hero when it ends.
    /// </summary>
    private Vector3 _orgPos;
    private Vector2 _orgHeroVelocity;

    public bool needCameraFocus { get; private set; }
    /// <summary>
    /// needCameraFocus is only ever set to true in this class, so once it is set every later
    /// execution starts a focus.
    /// </summary>
    public void setNeedCameraFocus()
    {
        needCameraFocus = true;
    }

    /// <summary>
    /// Called from _onAwake, so the focus handler is attached to onExecut once per instance, before
    /// any execution can happen.
    /// </summary>
    private void OnInit__NeedCameraFocus()
    {
        onExecut += onExecut__NeedCameraFocus;
    }
    /// <summary>
    /// Snapshots the hero position and velocity, hides the UIControl panel and starts a 10 second
    /// pin. It only acts when focus was requested and a hero exists.
    /// </summary>
    private void onExecut__NeedCameraFocus(InteractiveControl obj)
    {
        if (!needCameraFocus)
            return;

        if (MapUtility.HeroCtrl == null)
            return;

        _heroTrans = MapUtility.HeroCtrlTrans;
        if (_heroTrans != null)
        {
            _orgPos = _heroTrans.position;
        }

        _heroRigidbody = MapUtility.HeroCtrl.GetComponent<Rigidbody2D>();
        if (_heroRigidbody != null)
        {
            _orgHeroVelocity = _heroRigidbody.velocity;
        }

        var ui = OBRERIX.CW.UIManager.Singleton.Get<OBRERIX.CW.UI.UIControl>();
        if (ui != null)
        {
            ui.Hide();
        }

        _timeOutSec = 10f;
        // Removing before adding keeps exactly one subscription even if this object executes again
        // while a focus is still active.
        CameraFocusManager.OnChangeFocusing -= OnChangeFocusing__NeedCameraFocus;
        CameraFocusManager.OnChangeFocusing += OnChangeFocusing__NeedCameraFocus;
    }
    /// <summary>
    /// Runs every frame from _onUpdate. While time remains, it rewrites the hero position to the
    /// snapshot so the hero cannot move; at 60 fps the 10 second pin lasts about 600 frames. On the
    /// frame the timer crosses zero, the UI is shown and focus ends.
    /// </summary>
    private void OnUpdate__NeedCameraFocus()
    {
        if (_timeOutSec <= 0f)
            return;

        _timeOutSec -= Time.deltaTime;

        if (_heroTrans != null)
        {
            _heroTrans.position = _orgPos;
        }

        if (_timeOutSec <= 0f)
        {
            var ui = OBRERIX.CW.UIManager.Singleton.Get<OBRERIX.CW.UI.UIControl>();
            if (ui != null)
            {
                ui.Show();
            }

            onEndFocus();
        }
    }
    private void OnDestroy__NeedCameraFocus()
    {
        onEndFocus();
    }
    /// <summary>
    /// Ends the pin early as soon as CameraFocusManager reports that focusing has stopped.
    /// </summary>
    private void OnChangeFocusing__NeedCameraFocus()
    {
        if (!MonoSingletonA<CameraFocusManager>.Inst.nowFocusing)
        {
            onEndFocus();
        }
    }
    /// <summary>
    /// Can be called repeatedly: it unsubscribes, zeroes the timer and restores position and
    /// velocity. It then clears the references, so a later call, such as the one from OnDestroy, no
    /// longer touches the hero.
    /// </summary>
    private void onEndFocus()
    {
        CameraFocusManager.OnChangeFocusing -= OnChangeFocusing__NeedCameraFocus;
        _timeOutSec = 0f;
        if (_heroTrans != null)
        {
            _heroTrans.position = _orgPos;
        }
        if (_heroRigidbody != null)
        {
            _heroRigidbody.velocity = _orgHeroVelocity;
        }
        _heroTrans = null;
        _heroRigidbody = null;
    }
    #endregion

    /// <summary>
    /// 討論過不會被移除的互動物件
    /// </summary> 
    private static readonly HashSet<string> _DontHideInteractivePrefabNames = new HashSet<string>()
    {
        "IA-038",
        "IA-039",
        "IA-040",
        "IA-041",
        "IA-042",
        "IA-043",
        "IA-019"
    };

    /// <summary>是否為附加金幣寶箱</summary>
    public bool isRewardBox { get; private set; }

    /// <summary>
    /// Always reports MapObject, matching the tag _onAwake writes onto the GameObject.
    /// </summary>
    public override GameTagEnum objTag
    {
        get
        {
            return GameTagEnum.MapObject;
        }
    }

    /// <summary>
    /// These overrides fix the physics setup for every interactive object: the base class may
    /// toggle isKinematic, and rotation is always frozen.
    /// </summary>
    protected override bool _canSetIsKinematic
    {
        get
        {
            return true;
        }
    }

    protected override RigidbodyConstraints2D _rigidbodyFreezeType
    {
        get
        {
            return RigidbodyConstraints2D.FreezeRotation;
        }
    }

    /// <summary>
    /// atGround and atSky both always return true.
    /// </summary>
    public override bool atGround
    {
        get
        {
            return true;
        }
    }

    public override bool atSky
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// Created only on first access through hideDesc. checkToShowHitDesc reads this field directly,
    /// so while it is null hints are not hidden.
    /// </summary>
    private PriorityData_StrBool _hideDesc;
    public PriorityData_StrBool hideDesc
    {
        get
        {
            if(_hideDesc == null)
            {
                // The default entry has priority int.MinValue and value false, so any entry
                // another caller sets at a higher priority decides whether hints are hidden.
                _hideDesc = new PriorityData_StrBool("是否隱藏提示訊息", this);
                _hideDesc.setData("預設值", int.MinValue, false);
            }
            return _hideDesc;
        }
    }

    /// <summary>是否可以 執行互動物件</summary>
    public bool nowCanExecute
    {
        // Execution needs a loaded row, the external setCanExecute switch and no pending reborn.
        // hadExecuted is checked separately in ExecuteInteractive.
        get
        {
            if (row == null)
                return false;

            if (!setCanExecute)
                return false;

            if (isWaitingReborn)
                return false;

            return true;
        }
    }

    /// <summary>遊戲編號</summary>
    public int nid { get; private set; }

    /// <summary>存檔編號</summary>
    public long saveID { get; private set; }

    /// <summary>在Fighting的時候是否被忽略隱藏</summary>
    public bool ignoreHideInFighting
    {
        get
        {
            // With no row the object is treated as not ignoring the fighting hide.
            return row == null ? false : row.ignoreHideInFighting;
        }
    }

    [HideInInspector]
    public bool setCanExecute = true;

    /// <summary>
    /// Inspector toggle: _onUpdate consumes it to run ExecuteInteractive once. _onAwake clears it
    /// so a saved value cannot fire at start.
    /// </summary>
    [SerializeField]
    private bool _testExecute;

    /// <summary>
    /// -1 means no reborn is pending. The break01 end callback sets it to Time.time, which makes
    /// isWaitingReborn true and blocks execution until startup resets it to -1.
    /// </summary>
    private float _onExecutedTime = -1f;

    /// <summary>
    /// 無視被執行後的隱藏
    /// </summary>
    public bool ignoreExecutedHide
    {
        // Computed once, from the GameObject name at first read, against the fixed name set above.
        // Renaming the object afterwards does not change the cached answer.
        get
        {
            if (!_ignoreExecutedHide.HasValue)
            {
                _ignoreExecutedHide = _DontHideInteractivePrefabNames.Contains(name);
            }
            return _ignoreExecutedHide.Value;
        }
    }

    bool? _ignoreExecutedHide;

    /// <summary>被滯空撿起的時候，忽略隱藏</summary>
    public GameObject startMoveTerrace { get; private set; }

    /// <summary>表格資料</summary>
    public InteractiveDataNode row { get; private set; }

    /// <summary>物件屬性</summary>
    public HitCollider.AttackerEnum attackTarget { get; private set; }

    /// <summary>互動物件行為</summary>
    public BaseInteractiveBehavior interactiveBehavior { get; private set; }

    /// <summary>等待Reborn</summary>
    public bool isWaitingReborn
    {
        get
        {
            return _onExecutedTime > 0f;
        }
    }

    /// <summary>是否已被互動</summary>
    public bool hadExecuted { get; private set; }

    /// <summary>是否已被互動</summary>
    public bool hadExecutedAndPlayedBreak01 { get; private set; }

    /// <summary>是否有效</summary>
    private bool _isEffective;

    #region 設定
    /// <summary>
    /// 鄰近IA互動時的 隱藏、顯示
    /// </summary>
    public bool isPass { get; private set; }
    /// <summary>isShowing-鄰近IA互動時的 會顯示， 否則 會隱藏</summary>
    public bool isShowing { get; private set; }

    /// <summary>
    /// Set when an executed object has neither break01 nor break02 animation. It makes
    /// checkShowAndSetPass force alpha 0 unless ignoreExecutedHide, and startup clears it.
    /// </summary>
    private bool _isNoBreak0102AutoHide;

    /// <summary>
    /// Marks an execution requested while the object was inactive. OnEnable consumes it.
    /// </summary>
    private bool _executeOnEnable;
    /// <summary>負數:空技能; 負數:空技能</summary>
    [HideInInspector]
    public int atk, matk;

    /// <summary>
    /// Facing is fixed: the getter always returns true and the setter discards the value.
    /// </summary>
    public override bool faceRight
    {
        get { return true; }
        set { }
    }
    #endregion

    /// <summary>最後被打的資料</summary>
    public BattleHurtData lastHurtData { get; private set; }

    #region 音效

    [SerializeField, Tooltip("互動結果音效")]
    private string _onExecuteAudioName;
    [SerializeField, Tooltip("互動音效(看互動方式)")]
    private string _onInteractiveAudioName;
    [SerializeField, Tooltip("持續音效")]
    private string _stillAudioName;
    [SerializeField, Tooltip("持續音效環境範圍")]
    private float _stillAudioRadius = 30f;
    [SerializeField, Tooltip("受擊提示音效")]
    private string _onHurtAudioName;

    private AudioSource __2dAudioSource;
    /// <summary>
    /// Lazily reuses or adds an AudioSource on this GameObject, and adds an AudioSourceData of type
    /// Sound if missing. With createWhenNull false it only returns the cached source, which may be
    /// null.
    /// </summary>
    private AudioSource get2dAudioSource(bool createWhenNull)
    {
        if (createWhenNull && __2dAudioSource == null)
        {
            __2dAudioSource = CacheGameObject.GetComponent<AudioSource>();
            if (__2dAudioSource == null)
            {
                __2dAudioSource = CacheGameObject.AddComponent<AudioSource>();
                __2dAudioSource.loop = false;
            }

            var audioData = CacheGameObject.GetComponent<AudioSourceData>();
            if (audioData == null)
            {
                audioData = CacheGameObject.AddComponent<AudioSourceData>();
                audioData.m_Type = AudioSourceData.Type.Sound;
                audioData.ChangeSetting();
            }
        }

        return __2dAudioSource;
    }

    private AudioSource __3dAudioSource;
    /// <summary>
    /// Lazily creates a child GameObject at local origin holding a looping, fully 3D source with
    /// linear rolloff between 5 and _stillAudioRadius (30 by default). The radius is read only at
    /// creation. A fresh GameObject has no AudioSource, so the configuring branch always runs.
    /// </summary>
    private AudioSource get3dAudioSource(bool createWhenNull)
    {
        if (createWhenNull && __3dAudioSource == null)
        {
            var gObj = new GameObject("3DAudioSource");
            var gTrans = gObj.transform;
            gTrans.parent = CacheTransform;
            gTrans.localPosition = Vector3.zero;
            gTrans.localScale = Vector3.one;
            __3dAudioSource = gObj.GetComponent<AudioSource>();
            if (__3dAudioSource == null)
            {
                __3dAudioSource = gObj.AddComponent<AudioSource>();
                __3dAudioSource.loop = true;
                __3dAudioSource.spatialBlend = 1f;
                __3dAudioSource.rolloffMode = AudioRolloffMode.Linear;
                __3dAudioSource.minDistance = 5;
                __3dAudioSource.maxDistance = _stillAudioRadius;
            }

            var audioData = gObj.AddComponent<AudioSourceData>();
            audioData.m_Type = AudioSourceData.Type.Sound;
            audioData.ChangeSetting();
        }

        return __3dAudioSource;
    }
    #endregion

    /// <summary>是否會 擋到英雄(因為Collider)</summary>
    public bool isObstructHero
    {
        get
        {
            // Trigger-only colliders never block the hero. A physics layer matrix that ignores
            // this object's layer against layer 9 also counts as not blocking.
            if (nowAllViewColliderIsTrigger)
                return false;

            if (Physics2D.GetIgnoreLayerCollision(CacheGameObject.layer, 9))
                return false;

            return true;
        }
    }

    /// <summary>被打動畫</summary>
    private PlayAnimParam _hurtAnim
    {
        // Built once. Its end callback returns to the idle loop unless the hit animation was
        // cancelled, and resetWhenSameAnim restarts the hit animation when hits come in quick
        // succession.
        get
        {
            if (__hurtAnim == null)
            {
                OnAnimationEndDelegate endFunc = (IAnimationControl ctrl, string animName, bool isCancle) =>
                {
                    if (!isCancle)
                        animCtrl.playAnimation(_idleAnim);
                };

                __hurtAnim = new PlayAnimParam(InteractiveAnimNameEnum.hit.ToString(), endFunc, null)
                {
                    resetWhenSameAnim = true
                };
            }
            return __hurtAnim;
        }
    }
    private PlayAnimParam __hurtAnim;

    /// <summary>等待動畫</summary>
    private PlayAnimParam _idleAnim
    {
        get
        {
            if (__idleAnim == null)
            {
                // Idle loops and restarts on request. It is played by startup and after each
                // uncancelled hit animation.
                __idleAnim = new PlayAnimParam(InteractiveAnimNameEnum.idle.ToString(), null, null)
                {
                    loop = true,
                    resetWhenSameAnim = true
                };
            }
            return __idleAnim;
        }
    }
    private PlayAnimParam __idleAnim;

    protected override void _onAwake()
    {
        //  因編輯器而呼叫的話不做
        if (!Application.isPlaying) return;
        // Tag and a default-priority layer entry are set here. Other callers can override the
        // layer with higher-priority entries.
        CacheGameObject.tag = GameTagEnum.MapObject.ToString();
        layerVal.setData("預設值", int.MinValue, GameLayerEnum.InteractiveIgnorePlayer);

        _testExecute = false;

        // Local position and rotation are snapshotted so every startup, including rebirths, puts
        // the object back where it was authored.
        _orgPosition = transform.localPosition;
        _orgRotation = transform.localRotation;

        // isRewardBox is decided once, by comparing the GameObject name with one fixed prefab
        // name.
        isRewardBox = name == "IA-046";

        // These global subscriptions are removed in OnDestroy. Each one reruns the visibility
        // check with a tween.
        GameGlobal.OnChangeFighting += onChangeFighting;
        GameGlobal.OnBossScene += GameGlobal_OnBossScene;
        CameraFocusManager.OnChangeFocusing += onChangeFocusing;

        OnInit__NeedCameraFocus();
    }
    /// <summary>
    /// Runs an execution that was deferred while the object was inactive. The flag is cleared first
    /// so the request runs only once.
    /// </summary>
    private void OnEnable()
    {
        if (_executeOnEnable)
        {
            _executeOnEnable = false;
            ExecuteInteractive();
        }
    }
    private void OnDestroy()
    {
        //  因編輯器而呼叫的話不做
        if (!Application.isPlaying) return;

        // Ends any active focus first so the hero's position and velocity are restored before the
        // object goes away.
        OnDestroy__NeedCameraFocus();

        GameGlobal.OnChangeFighting -= onChangeFighting;
        GameGlobal.OnBossScene -= GameGlobal_OnBossScene;

        CameraFocusManager.OnChangeFocusing -= onChangeFocusing;
    }

    private Vector3 _orgPosition;
    private Quaternion _orgRotation;
    /// <summary>初始化資料(按EditObj設定值初始化)</summary>
    /// <param name="nid">遊戲編號</param>
    /// <param name="saveID">存檔編號</param>
    /// <param name="startMoveTerrace">滯空時移動的地板</param>
    /// <param name="attackTarget">物件屬性</param>
    public void InitDataAtAwake(int nid, long saveID, GameObject startMoveTerrace,
        HitCollider.AttackerEnum attackTarget)
    {
        // Stores the identity and registers with InteractiveManager before looking up the row, so
        // an object with a bad nid is still registered.
        this.nid = nid;
        this.saveID = saveID;
        this.startMoveTerrace = startMoveTerrace;
        this.attackTarget = attackTarget;

        MonoSingletonA<InteractiveManager>.Inst.registerInteractive(this);

        row = DataSingleton<GameDataManager>.Inst.GetData<InteractiveDataNode>(this.nid);
        if (row == null)
        {
            // On a missing row the method stops here with row null: nowCanExecute stays false and
            // the next _onUpdate disables this component.
            Debug.LogError("錯誤的互動物件編號:" + nid, this);
            return;
        }
        checkSaveState();
    }
    /// <summary>檢查 是否已經是 被收集過了</summary>
    private void checkSaveState()
    {
        // Resets to a fresh state, then marks the object executed if InteractiveManager reports
        // this saveID as triggered. Only a recorded row with rebornSec <= 0 becomes ineffective. A
        // triggered row with rebornSec 5 is marked executed but stays effective.
        hadExecuted = false;
        hadExecutedAndPlayedBreak01 = false;
        _isEffective = true;
        if (MonoSingletonA<InteractiveManager>.Inst.CheckIsTriggered(saveID))
        {
            hadExecuted = true;
            hadExecutedAndPlayedBreak01 = true;
            if (row.record && row.rebornSec <= 0f)
            {
                _isEffective = false;
                return;
            }
        }
    }
    /// <summary>初始化行為 (由InteractiveManager呼叫)</summary>
    /// <param name="isReborn">是否為Reborn</param>
    public void startup(bool isReborn)
    {
        // These resets run even with no row, so the idle animation and view colliders are always
        // set up.
        isPass = false;
        _isNoBreak0102AutoHide = false;

        _setViewColliderCtrl(CacheGameObject);
        _onExecutedTime = -1f;
        animCtrl.playAnimation(_idleAnim);

        if (row == null)
            return;

        transform.localPosition = _orgPosition;
        transform.localRotation = _orgRotation;

        // Default-priority entries make the object start collidable, trigger-only and kinematic.
        // Higher-priority entries, such as the hide entries in checkShowAndSetPass, override them.
        colliderEnabledVal.setData("預設值", int.MinValue, true);
        isTriggerVal.setData("預設值", int.MinValue, true);
        isKinematicVal.setData("預設值", int.MinValue, true);

        // Rerun on every startup, so a reborn object picks up the current triggered state before
        // deciding whether to build behaviors.
        checkSaveState();

        if (_isEffective)
        {
            string typeVal = null;
            string paramVal = null;
            Type type = null;

            //  overlapBehaviors ***************
            _overlapBehaviors = new List<BaseInteractiveBehavior>();
            // Empty or "0" type entries are skipped. The component class name is a prefix plus the
            // type string, and overlapParams is read at the same index, so it needs at least as
            // many entries as overlapTypes.
            for (int i = 0; i < row.overlapTypes.Length; i++)
            { //  效果列表
                typeVal = row.overlapTypes[i];
                if (string.IsNullOrEmpty(typeVal) || typeVal == "0")
                    continue;

                var component = BaseInteractiveBehavior.AddOverlapBehavior("OverlapBehavior_" + typeVal, this, row, row.overlapParams[i]);
                if (component != null)
                {
                    _overlapBehaviors.Add(component);
                }
            }
            //  interactiveBehavior
            typeVal = row.interactiveType;
            if (!string.IsNullOrEmpty(typeVal) && typeVal != "0")
            {
                // When the type is empty or "0", interactiveBehavior keeps whatever it held before
                // this call.
                interactiveBehavior = BaseInteractiveBehavior.AddOverlapBehavior("InteractiveBehavior_" + typeVal, this, row, row.interactiveParam);
            }

            #region resultBehaviors ****************
            _resultBehaviors = new List<BaseInteractiveResult>();

            // The list order here is the order in which ExecuteInteractive runs the results, one
            // at a time.
            for (int i = 0; i < row.resultTypes.Length; i++)
            {
                typeVal = row.resultTypes[i];
                if (string.IsNullOrEmpty(typeVal) || typeVal == "0")
                    continue;

                var component = BaseInteractiveResult.AddOverlapBehavior("InteractiveResult_" + typeVal, this, row, row.resultParams[i]);
                if (component != null)
                {
                    _resultBehaviors.Add(component);
                }
            }
            #endregion


            #region interactiveRequests ***************
            _interactiveRequests = new List<BaseInteractiveRequest>();
            for (int i = 0; i < row.requestTypes.Length; i++)
            { //  互動限制列表
                typeVal = row.requestTypes[i];
                if (string.IsNullOrEmpty(typeVal) || typeVal == "0")
                    continue;

                // Each request gets onRequestChangePass, so a change in its pass state reruns
                // checkShowAndSetPass. Requests are enabled explicitly, unlike the behaviors,
                // which checkShowAndSetPass enables.
                var component = BaseInteractiveRequest.AddOverlapBehavior("InteractiveRequest_" + typeVal, this, row, row.requestParams[i], onRequestChangePass);
                if (component != null)
                {
                    _interactiveRequests.Add(component);
                    component.enabled = true;
                }
            }
            #endregion 限制條件
        }




        // force=true applies the behavior enable states and the view even if nothing changed. A
        // reborn object tweens in when it becomes visible; a first startup snaps without a tween.
        if (isReborn)
        {
            checkShowAndSetPass(UseTweenType.ShowTrue_HideFalse, true);
        }
        else
        {
            checkShowAndSetPass(UseTweenType.False, true);
        }

        // An object consumed for good but kept visible shows its broken state: the looping break02
        // if present, otherwise break01 played once.
        if (!_isEffective && ignoreExecutedHide)
        {
            if (animCtrl.hadAnimationName(InteractiveAnimNameEnum.break02.ToString()))
            {
                animCtrl.playAnimation(new PlayAnimParam(InteractiveAnimNameEnum.break02.ToString(), null, null)
                {
                    loop = true,
                    resetWhenSameAnim = true
                });
            }
            else if (animCtrl.hadAnimationName(InteractiveAnimNameEnum.break01.ToString()))
            {
                animCtrl.playAnimation(new PlayAnimParam(InteractiveAnimNameEnum.break01.ToString(), null, null)
                {
                    resetWhenSameAnim = true
                });
            }
        }
    }

    #region resultBehaviors
    private List<BaseInteractiveResult> _resultBehaviors;
    #endregion resultBehaviors

    #region interactiveRequests
    /// <summary>
    /// No requests means passing. Otherwise every request must currently pass, and the
    /// single-request branch gives the same result as the loop.
    /// </summary>
    private bool checkAllRequestPass()
    {
        if (_interactiveRequests == null || _interactiveRequests.Count == 0)
            return true;
        else if (_interactiveRequests.Count == 1)
            return _interactiveRequests[0].nowPass;
        else
        {
            for (int i = 0; i < _interactiveRequests.Count; i++)
            {
                if (!_interactiveRequests[i].nowPass)
                {
                    return false;
                }
            }
            return true;
        }
    }
    private List<BaseInteractiveRequest> _interactiveRequests;
    #endregion interactiveRequests

    #region overlapBehaviors
    private List<BaseInteractiveBehavior> _overlapBehaviors;
    /// <summary>BOSS戰開始</summary>
    private void GameGlobal_OnBossScene()
    {
        checkShowAndSetPass( UseTweenType.True);
    }
    private void onChangeFighting()
    {
        checkShowAndSetPass( UseTweenType.True);
    }
    private void onChangeFocusing()
    {
        checkShowAndSetPass( UseTweenType.True);
    }
    private void onRequestChangePass()
    {
        checkShowAndSetPass( UseTweenType.True);
    }
    /// <summary>
    /// First derives pass and alpha from the requests, then lets the hide overrides below force
    /// alpha 0 and hidden without changing nowPass. Behavior enable states follow nowPass;
    /// kinematic, colliders, still audio and the view follow showVal and alphaVal.
    /// </summary>
    private void checkShowAndSetPass( UseTweenType useTween = UseTweenType.True, bool force = false, bool dontSetViewShow = false)
    {
        #region 決定要顯示 或隱藏
        bool nowPass = true;
        bool showVal = true;
        float alphaVal = 1f;
        {
            if (_interactiveRequests == null || _interactiveRequests.Count == 0)
            {

            }
            else if (_interactiveRequests.Count == 1)
            {
                // The assignment inside the condition is intended: nowPass takes the single
                // request's current pass value.
                if (nowPass = _interactiveRequests[0].nowPass)
                { //  off的情況= 離該互動物件太遠
                }
                else
                {
                    showVal = false;
                    nowPass = false;
                    alphaVal = _interactiveRequests[0].notPassAlphaVal;
                }
            }
            else
            {
                // With several failing requests the faintest alpha wins. For example, two failing
                // requests with notPassAlphaVal 0.5 and 0.3 give alpha 0.3, hidden and not passed.
                for (int i = 0; i < _interactiveRequests.Count; i++)
                {
                    if (!_interactiveRequests[i].nowPass)
                    { //  ON的情況= 離該互動物件太遠 OFF的情況= 離該互動物件很近
                        nowPass = false;
                        showVal = false;

                        if (alphaVal > _interactiveRequests[i].notPassAlphaVal)
                            alphaVal = _interactiveRequests[i].notPassAlphaVal;
                    }
                }
            }
        }

        // Overrides are checked in this order and only the first match applies. Each one forces
        // alpha 0 and hidden.
        if(_isNoBreak0102AutoHide && !ignoreExecutedHide)
        {
            //  解任務時 鎖柱子 會在解開後把柱子 break掉(非 嘴殘 打beak掉)
            //  故 此時 柱子會一直呈現 沒有alpha 效果

            alphaVal = 0f;
            showVal = false;
        }
        //若ignoreHideInFighting==false 就不分Boss打還是普打
        else if (!ignoreHideInFighting && GameGlobal.m_bFighting && !MonoSingletonA<CameraFocusManager>.Inst.nowFocusing)
        {//當關卡打完之後執行GameGlobal.m_bFighting=false時也會讓此處執行
            alphaVal = 0f;
            showVal = false;
        }
        else if (!_isEffective && !ignoreExecutedHide)
        {
            alphaVal = 0f;
            showVal = false;
        }
        else if( GameGlobal.m_bBoss && interactiveBehavior is InteractiveBehavior_DragToTarget)
        {
            alphaVal = 0f;
            showVal = false;
        }
        #endregion

        #region 設定 互動行為起啟用狀況
        // Behaviors are toggled only when the pass state changes or the call is forced, so
        // repeated checks don't re-enable components needlessly.
        if (force || isPass != nowPass)
        {
            isPass = nowPass;

            if (_overlapBehaviors != null)
            {
                for (int i = 0; i < _overlapBehaviors.Count; i++)
                {
                    _overlapBehaviors[i].enabled = isPass;
                }
            }

            if (interactiveBehavior != null)
            {
                interactiveBehavior.enabled = isPass;
            }

            if (_resultBehaviors != null)
            {
                for (int i = 0; i < _resultBehaviors.Count; i++)
                {
                    _resultBehaviors[i].enabled = isPass;
                }
            }
        }
        #endregion

        // Nothing visible has changed, so the call stops here. Alpha is compared exactly, so any
        // change in request alpha goes through.
        if (!force && isShowing == showVal && animCtrl.alpha == alphaVal)
            return;

        isShowing = showVal;

        // While hidden, a max-priority entry forces kinematic. Removing the entry when shown lets
        // the lower-priority entries decide again.
        if (showVal)
        {
            isKinematicVal.removeData("隱藏互動物件");
        }
        else
        {
            isKinematicVal.setData("隱藏互動物件", int.MaxValue, true);
        }

        // Colliders are turned off only at alpha 0. A faded but nonzero object, for example at
        // alpha 0.3, still collides.
        if(alphaVal == 0f)
        {
            colliderEnabledVal.setData("隱藏互動物件", int.MaxValue, false);
        }
        else
        {
            colliderEnabledVal.removeData("隱藏互動物件");
        }

        #region 播放/停止 持續音效
        // The looping ambient sound plays only at full alpha and stops for any fade or hide.
        if (alphaVal >= 1f)
        {
            playAudio(_stillAudioName, true);
        }
        else
        {
            stopStillAudio();
        }
        #endregion

        #region use tween

        bool tweenPlay = false;
        if (useTween == UseTweenType.True)
        {
            tweenPlay = true;
        }
        else if (useTween == UseTweenType.False)
        {
            tweenPlay = false;
        }
        else if (useTween == UseTweenType.ShowTrue_HideFalse)
        {
            tweenPlay = showVal ? true : false;
        }
        else
        {
            Debug.LogError("例外的類型：" + useTween);
        }

        // onAllResultEnd passes true so the collider, kinematic and audio state update without
        // touching the view while the break animation plays. The calls made when break01 ends
        // leave this false.
        if (!dontSetViewShow)
        {   
            animCtrl.setShow(showVal, tweenPlay, false, alphaVal);
        }
        #endregion
    }

    #endregion overlapBehaviors


    protected override void _onUpdate()
    {
        if (Application.isPlaying)
        {
            // A missing row is logged and the component disables itself, which stops later
            // updates.
            if (row == null)
            {
                Debug.LogError("row == null ! nid = " + nid, this);
                enabled = false;
            }
            else
            {
                OnUpdate__NeedCameraFocus();

                // Reborn fires when rebornSec is nonzero and the timer is set. For example, with
                // rebornSec 5 and break01 ending at t=12, startup(true) runs on the first frame
                // where Time.time is 17 or more.
                if (row.rebornSec != 0f && _onExecutedTime != -1f && Time.time - _onExecutedTime >= row.rebornSec)
                {
                    startup(true);
                }

                if (_testExecute)
                {
                    _testExecute = false;
                    ExecuteInteractive();
                }
            }
        }

        // The base update runs on every call, in edit mode as well as play mode.
        base._onUpdate();
    }

    /// <summary>被攻撃時執行</summary>
    public void Hurt(BattleHurtData hurtData)
    {
        // The hit is stored and reported to listeners before the hint logic, so listeners see
        // every hit, even after execution.
        lastHurtData = hurtData;

        if (onHurtByPlayer != null)
            onHurtByPlayer(this, hurtData.skillData);

        checkToShowHitDesc(hurtData.skillData.ID);
    }

    /// <summary>最後顯示Hit提示在幾秒時 (用來規定Hit提示的出現頻率)</summary>
    private float _lastShowHitDescTime;
    /// <summary>
    /// Hits are ignored after execution and for non-normal skills. A passed object plays the hit
    /// animation and sound. A hint is shown at most once every 3 seconds, and during fighting only
    /// if _showHitDescOnFighting is set. For example, hints at t=10, t=11.5 and t=13: the first and
    /// third show, the second is suppressed.
    /// </summary>
    private void checkToShowHitDesc(int skillID)
    {
        
        if (hadExecuted)
        {//若注解此段, 則在撞毀後, 繼續打他會一直噴 黑字訊息
            return;
        }

        if (!InteractiveBehavior_Hit.CheckIsNormalSkill(skillID))
            return;

        // 被打出動畫
        if (isPass)
        {
            animCtrl.playAnimation(_hurtAnim);
            playAudio(_onHurtAudioName);
        }
        
        bool showHitDesc = false;

        if (_hideDesc == null || !_hideDesc.getDataByMaxPriority())
        {
            if (Time.time - _lastShowHitDescTime >= 3f
            && (!GameGlobal.m_bFighting || _showHitDescOnFighting))
            {
                // A hint is shown when the player character fails the row's requirement, when the
                // behavior is not a Hit behavior, or when requests do not pass. In each case a hit
                // visibly does nothing.
                if (!CheckPlayerTypeRequest(row))
                {   //  如果方式不正確時 就要顯示 後面才不會 因Pass顯示 而 顯示出什麼都不會發生
                    showHitDesc = true;
                }
                else if (interactiveBehavior != null && !(interactiveBehavior is InteractiveBehavior_Hit))
                {   //  不是 hit行為

                    showHitDesc = true;
                }
                else if (!isPass)
                {   //  沒有通過 時

                    showHitDesc = true;
                }
            }
        }

        if (showHitDesc)
        {
            _lastShowHitDescTime = Time.time;

            FlyUpMesFx.CreateFlyUpMesFx(row.hitDescText);
        }
    }
    [SerializeField]
    private bool _showHitDescOnFighting;

    /// <summary>互動</summary>
    public bool ExecuteInteractive(Action onExecuteFinish = null)
    {
        // Returns false when the object cannot run or has already run. A true result means
        // execution started or was deferred, not that it finished.
        if (!nowCanExecute)
            return false;
        if (hadExecuted)
            return false; //  表示 已經執行過了

        // When the object is inactive the run is deferred to OnEnable, but onExecuteFinish is
        // called right away and true is returned.
        if (!isActiveAndEnabled)
        {   //  例 TASXXX任務 會隱藏物件 但取得物件 後 還是呼叫onclick
            _executeOnEnable = true;
            if (onExecuteFinish != null)
                onExecuteFinish();
            return true;
        }

        #region 播放音效
        stopStillAudio();
        playAudio(_onExecuteAudioName);
        #endregion

        if (onExecut != null)
            onExecut(this);

        // Runs when break01 finishes, or directly when there is none. It shows the final break02
        // loop, auto-hides objects without break animations, starts the reborn timer, notifies
        // callers and rechecks visibility.
        OnAnimationEndDelegate onPlayBreak01End = (ctrl, animName, isCancle) =>
        {
            hadExecutedAndPlayedBreak01 = true;

            // 若動畫裡有break02動畫時
            if (animCtrl.hadAnimationName(InteractiveAnimNameEnum.break02.ToString()))
            {
                animCtrl.playAnimation(new PlayAnimParam(InteractiveAnimNameEnum.break02.ToString(), null, null)
                {
                    loop = true,
                    resetWhenSameAnim = true
                });
            }
            //  若 本動畫(有可能只有break01動畫)不存在時 自動隱藏
            if (!animCtrl.hadAnimationName(InteractiveAnimNameEnum.break01.ToString())
            && !animCtrl.hadAnimationName(InteractiveAnimNameEnum.break02.ToString()))
            {
                _isNoBreak0102AutoHide = true;

                checkShowAndSetPass(UseTweenType.True);
            }

            // Starting the timer here makes reborn count from the end of break01, and
            // isWaitingReborn blocks re-execution until then.
            _onExecutedTime = Time.time;


            if (onExecuteFinish != null)
                onExecuteFinish();

            if (onExecuted != null)
                onExecuted(this);

            checkShowAndSetPass(UseTweenType.True);
        };

        // Runs after the last result. Only a recorded row without reborn is saved as triggered.
        // Any row without reborn becomes ineffective, which hides it unless its name is in the
        // keep-visible set.
        System.Action onAllResultEnd = () =>
        {
            hadExecuted = true;
            if (row.record && row.rebornSec <= 0f)
            {
                MonoSingletonA<InteractiveManager>.Inst.SetIsTriggeredAtFighting(saveID);
            }
            if (row.rebornSec <= 0f)
            {
                _isEffective = false;
            }

            if (animCtrl.hadAnimationName(InteractiveAnimNameEnum.break01.ToString()))
            {
                animCtrl.playAnimation(new PlayAnimParam(InteractiveAnimNameEnum.break01.ToString(), onPlayBreak01End, null)
                {
                    resetWhenSameAnim = true
                });
            }
            else
            {
                // Called with a null animation name and not cancelled, so the end callback takes
                // its normal path.
                onPlayBreak01End(animCtrl, null, false);
            }

            checkShowAndSetPass(UseTweenType.True, false, true);
        };

        #region resultBehavior
        if (_resultBehaviors != null && _resultBehaviors.Count > 0)
        {
            // Declared null first so the lambda can refer to itself. Each finished result is
            // removed and destroyed, and the new head runs. With results [A, B]: A runs, then B,
            // and once the list is empty onAllResultEnd runs.
            Action<BaseInteractiveResult> onResultEnd = null;
            onResultEnd = (result) =>
            {
                _resultBehaviors.Remove(result);

                UnityEngine.Object.Destroy(result);

                if (_resultBehaviors.Count > 0)
                {
                    _resultBehaviors[0].ExecuteResult(onResultEnd);
                }
                else
                {
                    onAllResultEnd();
                }
            };

            _resultBehaviors[0].ExecuteResult(onResultEnd);
        }
        else
        {
            onAllResultEnd();
        }
        #endregion

        #region 終止所有 互動及互動條件
        // This teardown runs right after the first result starts, not after all results finish.
        // With the request list set to null, later visibility checks see no requests and treat the
        // object as passing.
        if (_interactiveRequests != null && _interactiveRequests.Count > 0)
        {
            for (int i = 0; i < _interactiveRequests.Count; i++)
            {
                UnityEngine.Object.Destroy(_interactiveRequests[i]);
            }
            _interactiveRequests = null;
        }

        if (_overlapBehaviors != null && _overlapBehaviors.Count > 0)
        {
            for (int i = 0; i < _overlapBehaviors.Count; i++)
            {
                UnityEngine.Object.Destroy(_overlapBehaviors[i]);
            }
            _overlapBehaviors = null;
        }

        if (interactiveBehavior != null)
        {
            UnityEngine.Object.Destroy(interactiveBehavior);
        }
        #endregion

        return true;
    }
    /// <summary>
    /// Plays the interaction sound once through the 2D source.
    /// </summary>
    public void playInteractiveAudio()
    {
        playAudio(_onInteractiveAudioName);
    }
    /// <summary>
    /// An empty name or a clip that fails to load from the SoundPack bundle does nothing. Still
    /// audio replaces the clip on the looping 3D child and restarts it. Other sounds are one-shots,
    /// so several can overlap.
    /// </summary>
    private void playAudio(string clipName, bool isStillAudio = false)
    {
        if (string.IsNullOrEmpty(clipName))
            return;

        AudioClip audio = OBRERIX.CW.Game.AssetBundle.Load("SoundPack", clipName) as AudioClip;
        if (audio == null)
            return;

        if (isStillAudio)
        {
            get3dAudioSource(true).clip = audio;
            get3dAudioSource(true).Play();
        }
        else
        {
            get2dAudioSource(true).PlayOneShot(audio);
        }
    }
    /// <summary>
    /// Passes false so stopping never creates a 3D source that was never needed.
    /// </summary>
    private void stopStillAudio()
    {
        if (get3dAudioSource(false) == null)
            return;

        get3dAudioSource(false).Stop();
    }


    /// <summary>檢查是否 符合 互動要求的 角色條件</summary>
    public static bool CheckPlayerTypeRequest(InteractiveDataNode dataRow)
    {
        // A null row fails. An empty requestPlayerTypes accepts any character.
        if (dataRow == null)
            return false;

        if (dataRow.requestPlayerTypes.Length == 0)
            return true;
        // While m_bChange is set the illusion ID is checked instead of the base character ID. For
        // example, with types ["A","B"] and active ID "B" the check passes; any ID not listed
        // fails.
        string useCharID = OBRERIX.CW.PlayerStatus.m_Instance.m_strUseCharID;
        if (OBRERIX.CW.PlayerStatus.m_Instance.m_bChange)
            useCharID = OBRERIX.CW.PlayerStatus.m_Instance.m_strUseCharIllusionID;
        bool check = Array.IndexOf(dataRow.requestPlayerTypes, useCharID) != -1 ?
                true :
                false;
        return check;
    }
}
