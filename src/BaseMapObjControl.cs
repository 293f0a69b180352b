/*
 * Abstract base component for map objects that ties together skill collider lookup,
 * keyframe-driven effects and sounds, display-scale tweening, and Rigidbody2D and collider state.
 * Awake applies rigidbody defaults. In play mode it also captures the original scale and drag and
 * subscribes the effect and sound handlers to the lazily chosen animation controller. Update runs
 * the current skill's callbacks, which OnExecuteSkill installs and OnEndSkill clears, and then
 * drives the scale tween. In edit mode Update validates the prefab's rigidbody and particle setup
 * instead. Most members are built lazily on first access and cached, including the collider maps,
 * animCtrl, sceneOwner and the priority values. Subclasses supply ground and sky state, tag,
 * facing, the kinematic allowance and the freeze constraints.
 */
using System;
using System.Collections.Generic;
using static OBRERIX.CW.Game;
using Spine;
using UnityEngine;

/// <summary>
/// 基礎地圖物件操控類別
/// 
/// 請實際掛在角色的 Prefab 主要掛件上
/// </summary>
[ExecuteInEditMode]
public abstract class BaseMapObjControl : CacheGobjTranComponent
{
    /// <summary>
    /// Units of localScale.x per second by which Update__View moves the scale toward its target; at
    /// 60 fps each frame changes it by about 0.033.
    /// </summary>
    private const float _TweenViewScaleSpeed = 2;

    #region 技能碰撞盒器實際控制相關

    /// <summary>
    /// Name-to-pack lookup. While it is null the collider data has not been gathered yet, and
    /// initData__Collider uses that as its run-once check.
    /// </summary>
    [NonSerialized]
    private Dictionary<String, MapObjColliderPack> _colliderPackMap_name_pack;

    /// <summary>
    /// Wraps the list of every pack that initData__Collider accepted. Read it through
    /// allColliderPacks so the data is gathered first.
    /// </summary>
    public ListHull<MapObjColliderPack> _allColliderPacks;

    /// <summary>
    /// One main pack per animation id. It comes from the first SkillColliderData flagged isMainData
    /// for that id; later ones for the same id are logged and ignored.
    /// </summary>
    [NonSerialized]
    private Dictionary<int, MapObjColliderPack> _mainColliderPackMap_animId_pack = new Dictionary<int, MapObjColliderPack>();

    /// <summary>
    /// Every accepted pack grouped by animation id, in the order GetComponentsInChildren returned
    /// the SkillColliderData components.
    /// </summary>
    [NonSerialized]
    private Dictionary<int, List<MapObjColliderPack>> _colliderPackMap_animId_packs = new Dictionary<int, List<MapObjColliderPack>>();

    /// <summary>
    /// Triggers the one-time gathering before returning, so callers never see the field unfilled.
    /// </summary>
    public ListHull<MapObjColliderPack> allColliderPacks
    {
        get
        {
            initData__Collider();

            return _allColliderPacks;
        }
    }

    /// <summary>
    /// When monsterID is positive it first tries the key "&lt;monsterID&gt;_&lt;colliderName&gt;",
    /// then falls back to the plain name. For example, monsterID 12 with "Atk" tries "12_Atk" and
    /// then "Atk". It returns null for a null or empty name or when nothing matches.
    /// </summary>
    public MapObjColliderPack getColliderPack(String colliderName, int monsterID = 0)
    {
        this.initData__Collider();

        if (String.IsNullOrEmpty(colliderName)) {
            return null;
        }

        if (monsterID > 0) {
            string keyName = monsterID + "_" + colliderName;
            if (_colliderPackMap_name_pack.ContainsKey(keyName)) {
                return _colliderPackMap_name_pack[keyName];
            }
        }

        if ( !_colliderPackMap_name_pack.ContainsKey(colliderName) ) {
            return null;
        }

        return _colliderPackMap_name_pack[colliderName];
    }

    /// <summary>
    /// Returns null when the id has no packs; otherwise it returns a new ListHull built over that
    /// id's list.
    /// </summary>
    public ListHull<MapObjColliderPack> getColliderPackById(int skillAnimId)
    {
        this.initData__Collider();

        if (!_colliderPackMap_animId_packs.ContainsKey(skillAnimId)) {
            return null;
        }

        return new ListHull<MapObjColliderPack>(_colliderPackMap_animId_packs[skillAnimId]);
    }

    public MapObjColliderPack getMainColliderPackById(int skillAnimId)
    {
        this.initData__Collider();

        if (_mainColliderPackMap_animId_pack.ContainsKey(skillAnimId)) {
            return _mainColliderPackMap_animId_pack[skillAnimId];
        }

        return null;
    }

    /// <summary>
    /// Gathers every SkillColliderData under this transform, inactive children included, and turns
    /// each into a MapObjColliderPack. It fills the name map, the all-packs list, the per-id lists
    /// and the main-pack map. Entries are skipped if their name was already added, if their animID
    /// is 0 or below, or if CreateData returns null. Only the name map gates re-entry; the two id
    /// dictionaries are created with the object.
    /// </summary>
    protected void initData__Collider()
    {
        if (_colliderPackMap_name_pack != null) {
            return;
        }

        _colliderPackMap_name_pack = new Dictionary<string, MapObjColliderPack>();

        List<MapObjColliderPack> allPackList = new List<MapObjColliderPack>();
        _allColliderPacks = new ListHull<MapObjColliderPack>(allPackList);

        SkillColliderData[] colliderDatas = CacheTransform.GetComponentsInChildren<SkillColliderData>(true);

        SkillColliderData colliderData = null;

        String colliderName = null;

        // Exact type comparison, so a subclass of NewMonsterControl gives false here.
        bool isMonsterControl = this.GetType() ==
            typeof(NewMonsterControl);

        for ( int index = 0; index < colliderDatas.Length; index++ ) {
            colliderData = colliderDatas[index];
            colliderName = colliderData.name;

            // The check only sees names already added, so if the first object with a name was
            // skipped for its animID, a later one with the same name is accepted without an error.
            if ( _colliderPackMap_name_pack.ContainsKey(colliderName) ) {
                UnityEngine.Debug.LogError("碰撞盒資料名稱重複！" + "\n角色ID：" + base.name + ", 碰撞盒名稱：" + colliderName, colliderData);
                continue;
            }

            if ( colliderData.parseSdNameInfo.animID <= 0 ) continue;

            MapObjColliderPack colliderPack = MapObjColliderPack.CreateData(
                isMonsterControl,
                colliderData,
                base.name);
            if ( colliderPack == null ) continue;

            //加入
            allPackList.Add(colliderPack);
            _colliderPackMap_name_pack.Add(colliderName, colliderPack);

            if ( !_colliderPackMap_animId_packs.ContainsKey(
                colliderData.parseSdNameInfo.animID) ) 
            {
                _colliderPackMap_animId_packs.Add(
                    colliderData.parseSdNameInfo.animID,
                    new List<MapObjColliderPack>());
            }

            _colliderPackMap_animId_packs[
                colliderData.parseSdNameInfo.animID].Add(colliderPack);

            if ( colliderData.isMainData ) {
                if ( _mainColliderPackMap_animId_pack.ContainsKey(
                    colliderData.parseSdNameInfo.animID) )
                {
                    UnityEngine.Debug.LogWarning(
                        "重複的技能主要顯示相關資料物件！" + 
                        "\nSkillID：" + colliderData.parseSdNameInfo.animID,
                        colliderData);
                }
                else
                {
                    _mainColliderPackMap_animId_pack.Add(
                        colliderData.parseSdNameInfo.animID,
                        colliderPack);
                }
            }

            //輸出索引值
            if ( Application.isPlaying &&
                colliderPack.isMainCollider )
            {
                // In play mode each main collider's GameObject is renamed with a 1-based index and
                // its skillDesc; "Atk" at index 2 becomes "Atk (key 3) <skillDesc>". The index
                // counts every SkillColliderData found, including skipped ones. The dictionary key
                // was added above and keeps the old name.
                colliderData.name = colliderData.name +
                    " (key " + (index + 1) + ") " +
                    colliderData.skillDesc;
            }
        }
    }

    #endregion

    #region Fx 相關
    private static readonly Quaternion _ZeroRotation = Quaternion.Euler(Vector3.zero);
    /// <summary>
    /// Half turn about the Y axis.
    /// </summary>
    private static readonly Quaternion _TurnRotation = Quaternion.Euler(0, 180, 0);
    /// <summary>
    /// Raised once for each effect that an FX or FXS keyframe spawns, with the EffectData that
    /// PlayFx returned. It is not raised for effects started through playFx or playFxBySelfSetting.
    /// </summary>
    public event Action<EffectData> onCreateSpineAnimFrameFx;

    /// <summary>
    /// Static, so every instance shares it; _FxTurnRoundPanel creates it lazily as a new root
    /// GameObject.
    /// </summary>
    [NonSerialized]
    private static Transform __FxTurnRoundPanel;

    /// <summary>
    /// Called from Awake only in play mode; it subscribes on the same cached animCtrl that the
    /// sound handler uses.
    /// </summary>
    void Awake__Fx()
    {
        animCtrl.onAnimationEvent += AnimCtrl_onAnimationEvent;
    }

    /// <summary>
    /// Dispatches keyframe events by function name. "FX" spawns one effect named by the data, "FXS"
    /// spawns one per comma-separated name, and "SL" sets sortingLayerName. Newlines are stripped
    /// from the data first, and data that is empty after stripping logs an error and stops. Effects
    /// use the animation controller's transform for position, scale and, when the effect remains,
    /// as its parent.
    /// </summary>
    private void AnimCtrl_onAnimationEvent(IAnimationControl ctrl, String animName, String functionName, String functionData)
    {
        if ( functionName == "FX" || functionName == "FXS" )
        {
            String tFxName = null;
            if ( !String.IsNullOrEmpty(functionData) ) {
                tFxName = functionData.Replace("\n", String.Empty);
            }

            if ( String.IsNullOrEmpty(tFxName) ) {
                UnityEngine.Debug.LogError("FX 關鍵影格沒有對應資料字串！" +
                    "\n角色Name：" + base.name + ", 動作：" + animName, this);
                return;
            }

            Transform parent = ctrl.transform;

            if (functionName == "FX")
            {
                EffectData ed = PlayFx(parent, sceneOwner, tFxName, faceRight, parent.position, parent.localScale);
                if (ed != null && onCreateSpineAnimFrameFx != null)
                {
                    onCreateSpineAnimFrameFx(ed);
                }
            }
            else if (functionName == "FXS")
            {
                // Names are not trimmed, so "A, B" spawns "A" and " B".
                String[] arrFx = tFxName.Split(',');
                for (int i = 0; i < arrFx.Length; i++)
                {
                    EffectData ed = PlayFx(parent, sceneOwner, arrFx[i], faceRight, parent.position, parent.localScale);
                    if (ed != null && onCreateSpineAnimFrameFx != null)
                    {
                        onCreateSpineAnimFrameFx(ed);
                    }
                }
            }
        }
        else if ( functionName == "SL" ) {
            String tSLName = null;
            if ( !String.IsNullOrEmpty(functionData) ) {
                tSLName = functionData.Replace("\n", String.Empty);
            }

            if ( String.IsNullOrEmpty(tSLName) ) {
                UnityEngine.Debug.LogError("SL 關鍵影格沒有對應資料字串！" +
                    "\n角色Name：" + base.name + ", 動作：" + animName, this);
                return;
            }

            // The setter ignores unknown layer names and does nothing when Awake__View found no
            // Renderer.
            sortingLayerName = tSLName;
        }
    }

    #region public method
    /// <summary>
    /// Uses this object's own world position, local scale and current facing.
    /// </summary>
    public EffectData playFxBySelfSetting(String fxName)
    {
        return this.playFx(fxName, faceRight, CacheTransform.position, CacheTransform.localScale);
    }

    public EffectData playFxBySelfSetting(String fxName, Vector3 position)
    {
        return this.playFx(fxName, faceRight, position, CacheTransform.localScale);
    }

    /// <summary>
    /// Same as PlayFx, but the parent is this object's transform rather than the animation
    /// controller's transform.
    /// </summary>
    public EffectData playFx(String fxName, bool faceRight, Vector3 position, Vector3 scale)
    {
        EffectData tData = PlayFx(
            CacheTransform,
            sceneOwner,
            fxName,
            faceRight,
            position,
            scale);

        return tData;
    }

    /// <summary>
    /// Lazily creates one shared root object. Unity's overloaded null check reports a destroyed
    /// object as null, so one destroyed with its scene is recreated on the next access.
    /// </summary>
    public static Transform _FxTurnRoundPanel
    {
        get {
            if ( __FxTurnRoundPanel == null ) {
                __FxTurnRoundPanel = new GameObject("FxTurnRoundPanel").transform;
            }

            return __FxTurnRoundPanel;
        }
    }

    /// <summary>
    /// Creates the effect through ResourceManager and returns null if that fails. If the effect has
    /// no EffectData, one is added with lifespan float.MaxValue. When faceRight, its particles are
    /// mirrored. It is rotated to the parent's rotation plus 180° about Y, placed at the given
    /// position, and given the given scale or, when scale is null, its own prefab scale. It is
    /// parented to parent if m_bRemain, otherwise to sceneOwner. Finally, renderers left on the
    /// Default sorting layer are moved to Character with order 5.
    /// </summary>
    public static EffectData PlayFx(
        Transform parent, Transform sceneOwner,
        String fxName, bool faceRight,
        Vector3 position, Vector3? scale = null)
    {
        GameObject tFxGobj = ResourceManager.CreateEffectFxGo(fxName);
        if ( tFxGobj == null ) {
            return null;
        }

        EffectData tData = tFxGobj.GetComponent<EffectData>();
        if (tData == null)
        {
            tData = tFxGobj.AddComponent<EffectData>();
            tData.m_fLifeSpan = float.MaxValue;
        }

        Transform tFxTran = tData.CacheTransform;

        // Mirroring for right-facing effects. The single named effect below negates each particle
        // system's start rotation and its material's horizontal texture scale. Every other effect
        // maps start rotation r to PI - r, so 0.5 rad becomes about 2.64 rad. Reading
        // Renderer.material gives that renderer its own material instance.
        if ( faceRight ) {
            if (fxName == "BB017_FXE222-2")
            {
                ParticleSystem[] parSys = tFxTran.GetComponentsInChildren<ParticleSystem>(true);
                foreach (ParticleSystem ps in parSys)
                {
                    ps.startRotation *= -1;
                    Renderer ren = ps.GetComponent<Renderer>();
                    UnityEngine.Material mat = ren.material;
                    if (mat != null)
                    {
                        Vector2 vec = mat.mainTextureScale;
                        vec.x *= -1;
                        mat.mainTextureScale = vec;
                    }
                }
            }
            else
            {
                ParticleSystem[] parSys = tFxTran.GetComponentsInChildren<ParticleSystem>(true);
                foreach (ParticleSystem ps in parSys)
                {
                    ps.startRotation = Mathf.PI - ps.startRotation;
                }
            }
        }

        Vector3 tScale = scale.HasValue ? scale.Value : tFxTran.localScale;
        // Adds 180° to the parent's Y euler angle: a parent at Y 0 gives the effect Y 180, and a
        // parent at Y 180 gives 360, the same as 0.
        Vector3 eulerAngles = parent.rotation.eulerAngles;
        eulerAngles.y += 180;

        tFxTran.rotation = Quaternion.Euler(eulerAngles);
        tFxTran.position = position;
        tFxTran.localScale = tScale;

        // The world pose is set before parenting, and SetParent with worldPositionStays true keeps
        // it, so the parent's scale does not compound with the given scale.
        if (tData.m_bRemain)
            tFxTran.SetParent(parent, true);
        else
            tFxTran.SetParent(sceneOwner, true);

        //如果圖片檔有指定圖層就不套用預設圖層
        //將所有未設定的特效改成 Character 圖層
        Renderer[] tRens = tData.GetComponentsInChildren<Renderer>(true);
        // Only renderers still on "Default" change, inactive children included. Renderers an
        // artist put on another layer keep both their layer and their order.
        foreach (Renderer ImgSprMesRen in tRens)
        {
            if (ImgSprMesRen.sortingLayerName != "Default")
            {
                continue;
            }

            ImgSprMesRen.sortingLayerName = "Character";
            ImgSprMesRen.sortingOrder = 5;
        }

        return tData;
    }
    #endregion
    #endregion

    #region 音效播放
    /// <summary>
    /// Found or added lazily by the SE handler, then reused for every sound.
    /// </summary>
    [NonSerialized]
    private AudioSource _audioSource;
    [NonSerialized]
    private AudioClip _tAudioClip;

    public bool enableSound
    {
        get {
            return _enableSound;
        }
        set {
            _enableSound = value;
        }
    }

    /// <summary>
    /// When false, the SE handler returns before resolving, loading or playing anything.
    /// </summary>
    private bool _enableSound = true;

    void Awake__Sound()
    {
        animCtrl.onAnimationEvent += AnimCtrl_onAnimationEvent__Sound;
    }

    /// <summary>
    /// Handles "SE" keyframes. It strips newlines from the data to get the clip name, then sets up
    /// the AudioSource on first use. It loads the clip from the "SoundPack" bundle and plays it on
    /// the one shared source. Because the source is shared, a new SE replaces any clip still
    /// playing.
    /// </summary>
    private void AnimCtrl_onAnimationEvent__Sound(IAnimationControl ctrl, String animName, String functionName, String functionData)
    {
        if ( !enableSound ) return;

        if (functionName != "SE")
        {
            return;
        }

        String fxName = null;
        if (!String.IsNullOrEmpty(functionData))
        {
            fxName = functionData.Replace("\n", String.Empty);
        }

        if (String.IsNullOrEmpty(fxName))
        {
            UnityEngine.Debug.LogError("FX 關鍵影格沒有對應資料字串！" +
                "\n角色Name：" + base.name + ", 動作：" + animName, this);
            return;
        }

        if (_audioSource == null)
        {
            _audioSource = base.GetComponent<AudioSource>();
            if (_audioSource == null)
            {
                _audioSource = CacheGameObject.AddComponent<AudioSource>();
            }

            // AudioSourceData is only added, set to Type.Sound and configured when missing; an
            // existing one keeps its settings. This runs only on the first SE.
            AudioSourceData asd = CacheGameObject.GetComponent<AudioSourceData>();
            if (asd == null)
            {
                asd = CacheGameObject.AddComponent<AudioSourceData>();
                asd.m_Type = AudioSourceData.Type.Sound;
                asd.ChangeSetting();
            }   
        }

        _tAudioClip = OBRERIX.CW.Game.AssetBundle.Load("SoundPack", fxName) as AudioClip;
        _audioSource.clip = _tAudioClip;
        _audioSource.Play();
    }
    #endregion

    #region 外型大小顯示
    /// <summary>
    /// Kept in edit mode by Update__View, which adds it when an Animation component exists and
    /// destroys it when none does. It is serialized so the choice stays with the prefab.
    /// </summary>
    [SerializeField, HideInInspector]
    private UnityAnimationEventHandler _unityAnimationEventHandler;

    public UnityAnimationEventHandler unityAnimationEventHandler
    {
        get {
            return _unityAnimationEventHandler;
        }
    }

    /// <summary>
    /// Set by viewScaleVal's change callback and cleared by Update__View once localScale.x reaches
    /// the target.
    /// </summary>
    public bool changeingViewScale
    {
        get;
        private set;
    }

    /// <summary>
    /// Absolute localScale.x captured in Awake__View during play; it is the base display size.
    /// </summary>
    public float orgViewScale
    {
        get;
        private set;
    }

    /// <summary>
    /// Reciprocal of orgViewScale, used to express the total as a multiple of the original; 0.8
    /// gives 1.25.
    /// </summary>
    private float _orgViewScale_into1;

    /// <summary>
    /// Current display size relative to the original; orgViewScale 0.5 with a total of 1.0 gives 2.
    /// </summary>
    private float _addedViewScale = 1;

    public float addedViewScale
    {
        get {
            return _addedViewScale;
        }
    }

    /// <summary>
    /// Equal to addedViewScale when that is at least 1, otherwise addedViewScale + 0.25. A scale of
    /// 0.5 gives 0.75, so shrunken objects lose less speed than their size ratio.
    /// </summary>
    private float _moveVelocityFixedValByViewScale = 1;

    public float moveVelocityFixedValByViewScale
    {
        get {
            return _moveVelocityFixedValByViewScale;
        }
    }

    [NonSerialized]
    private Renderer _renderer;

    [NonSerialized]
    private TotalValueData<String> _viewScaleVal;

    /// <summary>
    /// Created lazily with orgViewScale as its base. orgViewScale is still 0 before Awake__View
    /// runs, so the first read belongs after Awake in play mode. Each change marks the tween active
    /// and recomputes addedViewScale and the movement factor from the new total.
    /// </summary>
    public TotalValueData<String> viewScaleVal
    {
        get {
            if ( _viewScaleVal == null ) {
                System.Action handleFunc = () =>
                {
                    changeingViewScale = true;
                    _addedViewScale = _orgViewScale_into1 * _viewScaleVal.TotalVal;
                    if (_addedViewScale >= 1)
                    {
                        _moveVelocityFixedValByViewScale = _addedViewScale;
                    }
                    else
                    {
                        _moveVelocityFixedValByViewScale = _addedViewScale + 0.25f;
                    }
                };

                _viewScaleVal = new TotalValueData<string>(
                    "角色顯示物件比例",
                    orgViewScale,
                    false,
                    handleFunc);
            }

            return _viewScaleVal;
        }
    }

    /// <summary>
    /// Play mode only. It caches the root Renderer, used by sortingLayerName, and records the
    /// unsigned scale as the original size.
    /// </summary>
    void Awake__View()
    {
        if ( !Application.isPlaying )
        {
            return;
        }

        _renderer = base.GetComponent<Renderer>();

        //同一左右方向 Scale.x 應該為同值，正負號值則是取決於左右方向，並沒有單軸縮放的功能，
        //故建議原始角色編輯出的美術檔，都直接使用當成預設顯示大小的已算過的正確值
        orgViewScale = Mathf.Abs(CacheTransform.localScale.x);
        _orgViewScale_into1 = 1.0f / orgViewScale;
    }

    /// <summary>
    /// In play mode, moves localScale.x linearly toward viewScaleVal.TotalVal, clamping at the
    /// target. It sets y to |x| and z to 1. For example, x 0.5 heading to 1 with deltaTime 0.1
    /// becomes 0.7, and reaches 1 after 0.25 s in total. In edit mode it only keeps the
    /// UnityAnimationEventHandler in step with the Animation component.
    /// </summary>
    void Update__View()
    {
        if ( Application.isPlaying ) {
            if ( changeingViewScale ) {
                float scaleX = CacheTransform.localScale.x;

                float viewScale = viewScaleVal.TotalVal;
                // Keeps the facing sign: at x -0.5 with a total of 1, the target becomes -1.
                if ( scaleX < 0 ) viewScale *= -1;

                // Exact float equality is reached because both branches clamp scaleX to exactly
                // viewScale.
                if ( scaleX == viewScale ) {
                    //結束
                    changeingViewScale = false;
                }
                else {
                    if ( scaleX < viewScale ) {
                        scaleX += _TweenViewScaleSpeed * Time.deltaTime;
                        if ( scaleX > viewScale ) scaleX = viewScale;
                    }
                    else {
                        scaleX -= _TweenViewScaleSpeed * Time.deltaTime;
                        if ( scaleX < viewScale ) scaleX = viewScale;
                    }

                    CacheTransform.localScale = new Vector3(
                        scaleX,
                        Math.Abs(scaleX),
                        1);
                }
            }
        }
        else
        {
            UnityEngine.Animation anim = base.GetComponent<UnityEngine.Animation>();
            if ( _unityAnimationEventHandler == null && anim != null ) {
                //Unity 內建動畫 Prefab 預設上一個 UnityAnimationEventHandler 元件
                _unityAnimationEventHandler = CacheGameObject.AddComponent<UnityAnimationEventHandler>();
            }
            else if ( _unityAnimationEventHandler != null && anim == null ) {
                // Edit mode cannot use Destroy, so the component is removed with DestroyImmediate.
                DestroyImmediate(_unityAnimationEventHandler);
                _unityAnimationEventHandler = null;
            }
        }
    }
    #endregion

    #region 動畫控制相關

    #region 關鍵影格系統 支援 UnityAnimation
    [NonSerialized]
    private IAnimationControl __animCtrl;

    /// <summary>
    /// Picks the first controller that can attach to this GameObject: multi, then particle, then
    /// Unity Animation, falling back to NonAnimationControl. The result is cached, so the FX and SE
    /// handlers subscribe to the same instance.
    /// </summary>
    public IAnimationControl animCtrl
    {
        get {
            if ( __animCtrl == null ) {
                __animCtrl = MultiAnimationControl.CheckAndCreate(
                    base.gameObject, false);
                if ( __animCtrl == null ) {
                    __animCtrl = ParticleAnimationControl.Create(base.gameObject, false);
                }
                if ( __animCtrl == null ) {
                    __animCtrl = AnimationControl.Create(base.gameObject, false);
                }
                if (__animCtrl == null)
                {
                    __animCtrl = NonAnimationControl.Create(base.gameObject);
                }
            }
            return __animCtrl;
        }
    }

    public String nowAnimName
    {
        get {
            if ( animCtrl != null ) {
                return animCtrl.nowAnimName;
            }
            return null;
        }
    }
    #endregion

    /// <summary>
    /// Only Spine and multi controllers can resolve bones; any other controller gives null.
    /// </summary>
    public Spine.Bone FindBone(string boneName)
    {
        if (animCtrl is SpineAnimationControl)
        {
            return (animCtrl as SpineAnimationControl).FindBone(boneName);
        }
        else if (animCtrl is MultiAnimationControl)
        {
            //将Multi转型
            return (animCtrl as MultiAnimationControl).FindBone(boneName);
        }

        return null;
    }

    /// <summary>
    /// Works on the root Renderer cached in Awake__View, which runs only in play mode. In edit
    /// mode, or without a Renderer, the getter returns null and the setter does nothing. This is
    /// separate from sortLayer, which uses the animation controller's renderer and keeps its own
    /// cache.
    /// </summary>
    public String sortingLayerName
    {
        get {
            return _renderer == null ? null : _renderer.sortingLayerName;
        }
        set {
            if ( _renderer == null ) {
                return;
            }

            int layerId = SortingLayer.NameToID(value);
            if ( !SortingLayer.IsValid(layerId) ) {
                return;
            }

            _renderer.sortingLayerID = layerId;
        }
    }
    #endregion

    #region 實際角色碰撞事件控制相關

    /// <summary>
    /// Holds the ColliderEventControl of the current view object; _setViewColliderCtrl swaps it.
    /// </summary>
    [NonSerialized]
    private ColliderEventControlProxy _viewColliderCtrlProxy = new ColliderEventControlProxy();

    public ColliderEventControlProxy viewColliderCtrlProxy
    {
        get {
            return _viewColliderCtrlProxy;
        }
    }

    /// <summary>
    /// A separate flag, so a null result from MapUtility.GetSceneOwner is cached too and not looked
    /// up again.
    /// </summary>
    [NonSerialized]
    private bool _hadGetSceneOwner;

    [NonSerialized]
    private Transform __sceneOwner;

    public Transform sceneOwner
    {
        get {
            if ( !_hadGetSceneOwner ) {
                _hadGetSceneOwner = true;
                __sceneOwner = MapUtility.GetSceneOwner(CacheTransform);
            }

            return __sceneOwner;
        }
    }

    /// <summary>
    /// Switches to viewGo's ColliderEventControl, reusing it or adding one; a null viewGo clears
    /// the control. The same GameObject as before returns early. The collider cache is cleared so
    /// _viewColliders reads the new object, then onChangeView is raised with the previous control,
    /// which may be null.
    /// </summary>
    public virtual void _setViewColliderCtrl(GameObject viewGo) {
        if ( viewColliderCtrlProxy.control != null &&
            viewColliderCtrlProxy.control.CacheGameObject == viewGo)
        {
            //沒有改變啥
            return;
        }

        ColliderEventControl tOld = viewColliderCtrlProxy.control;

        ColliderEventControl tNew = null;
        if ( viewGo != null ) {
            tNew = viewGo.GetComponent<ColliderEventControl>();
            if (tNew == null)
            {
                tNew = viewGo.AddComponent<ColliderEventControl>();
            }
        }

        viewColliderCtrlProxy.setControl(tNew);
        __viewColliders = null;

        if ( onChangeView != null ) {
            onChangeView(tOld);
        }
    }
    #endregion

    #region 物理相關設定
    /// <summary>
    /// Set by OnExecuteSkill and cleared by OnEndSkill.
    /// </summary>
    public BaseBattleSkillData executingSkillData
    {
        get;
        private set;
    }

    public bool executingSkill
    {
        get {
            return executingSkillData != null;
        }
    }

    public RigidbodyMathData dropSpeedData
    {
        get {
            return GameDefine.DropMathData;
        }
    }

    /// <summary>
    /// Found in Awake, or found or added later by isKinematicVal's callback. While it is null the
    /// velocity and drag members do nothing.
    /// </summary>
    private Rigidbody2D _rigidbody;

    public Vector2 velocity
    {
        get {
            return (_rigidbody == null) ? Vector2.zero : _rigidbody.velocity;
        }
        set {
            if (_rigidbody == null) return;
            _rigidbody.velocity = value;
        }
    }

    public void addVelocity(Vector2 addVal)
    {
        if (_rigidbody == null) return;
        _rigidbody.velocity += addVal;
    }

    /// <summary>
    /// Per axis, the value is both the increment and the ceiling, applied only while current speed
    /// in that direction is below it. With x = 5: current 2 becomes 7 and is capped to 5; current 6
    /// stays 6; current -3 becomes 2. A zero value leaves that axis untouched.
    /// </summary>
    public void addVelocityB(float x, float y)
    {
        if (_rigidbody == null) return;

        Vector2 tNow = _rigidbody.velocity;

        if (x > 0)
        {
            if (tNow.x < x)
            {
                //加速上限為指定增加量
                tNow.x += x;
                if (tNow.x > x)
                {
                    tNow.x = x; //超過時只增加到上限值
                }
            }	
        }
        else if (x < 0)
        {
            if (tNow.x > x)
            {
                //加速上限為指定增加量
                tNow.x += x;
                if (tNow.x < x)
                {
                    tNow.x = x; //超過時只增加到上限值
                }
            }
        }

        if (y > 0)
        {
            if (tNow.y < y)
            {
                //加速上限為指定增加量
                tNow.y += y;
                if (tNow.y > y)
                {
                    tNow.y = y; //超過時只增加到上限值
                }
            }
        }
        else if (y < 0)
        {
            if (tNow.y > y)
            {
                //加速上限為指定增加量
                tNow.y += y;
                if (tNow.y < y)
                {
                    tNow.y = y; //超過時只增加到上限值
                }
            }
        }

        _rigidbody.velocity = tNow;
    }

    /// <summary>
    /// Drag captured in Awake during play, after the default of 5 replaces a drag of 0;
    /// setOrgLinearDrag restores it.
    /// </summary>
    public float orgLinearDrag
    {
        get;
        private set;
    }

    public void setLinearDrag(float val)
    {
        if ( _rigidbody == null ) return;
        _rigidbody.drag = val;
    }

    public void setOrgLinearDrag()
    {
        if ( _rigidbody == null ) return;
        _rigidbody.drag = orgLinearDrag;
    }

    [NonSerialized]
    private PriorityData_StrBool _canUseSkillVal;

    /// <summary>
    /// Created lazily with a true entry under "預設值" at int.MinValue, the smallest int priority.
    /// </summary>
    public PriorityData_StrBool canUseSkillVal
    {
        get {
            if ( _canUseSkillVal == null ) {
                _canUseSkillVal = new PriorityData_StrBool(
                    this.GetType().Name + "顯示物件是否可使用技能",
                    this);

                _canUseSkillVal.setData("預設值", int.MinValue, true);
            }

            return _canUseSkillVal;
        }
    }

    /// <summary>
    /// When false, the edit-mode check in Update logs an error and resets isKinematic to false.
    /// </summary>
    protected abstract bool _canSetIsKinematic
    {
        get;
    }

    protected abstract RigidbodyConstraints2D _rigidbodyFreezeType
    {
        get;
    }

    [NonSerialized]
    private PriorityData_StrBool _isKinematicVal;

    /// <summary>
    /// Created lazily. Its change callback finds the Rigidbody2D or, only when turning
    /// non-kinematic, adds one. It then applies isKinematic, the freeze constraints, and drag 5
    /// when drag is 0. Setting it kinematic on an object with no Rigidbody2D changes nothing.
    /// </summary>
    public PriorityData_StrBool isKinematicVal
    {
        get {
            if ( _isKinematicVal == null ) {
                Action<bool> hadTypeFunc = (bool isKinematic) =>
                {
                    if ( _rigidbody == null ) {
                        _rigidbody = CacheGameObject.GetComponent<Rigidbody2D>();

                        if ( !isKinematic ) {
                            //實際中 Character Controll 角色，非動畫控制也並無碰撞事件故建議掛上 Rigidbody2D 元件
                            _rigidbody = CacheGameObject.AddComponent<Rigidbody2D>();
                        }
                    }
                    if ( _rigidbody == null ) return;

                    _rigidbody.isKinematic = isKinematic;

                    _rigidbody.constraints = _rigidbodyFreezeType;

                    if ( _rigidbody.drag == 0 ) {
                        //預設阻力
                        _rigidbody.drag = 5;
                    }
                };

                _isKinematicVal = new PriorityData_StrBool(
                    this.GetType().Name + "顯示物件 Rigidbody.isKinematic",
                    this);

                _isKinematicVal.onChangeVal += hadTypeFunc;
            }

            return _isKinematicVal;
        }
    }

    public bool nowIsKinematic
    {
        get {
            return _rigidbody == null ? false : _rigidbody.isKinematic;
        }
    }

    /// <summary>
    /// Filled in edit mode by Update with the active child particle systems; serialized and hidden
    /// so setPosition has it at runtime.
    /// </summary>
    [SerializeField, HideInInspector]
    private ParticleSystem[] _patricleSys;

    /// <summary>
    /// Moves the root in world space. When isTeleport is set, it then turns each stored particle
    /// system's GameObject off and back on, skipping null entries.
    /// </summary>
    public void setPosition(Vector3 position, bool isTeleport = false)
    {
        CacheTransform.position = position;
        if (isTeleport && _patricleSys != null && _patricleSys.Length > 0)
        {
            for (int i = 0; i < _patricleSys.Length; i++)
            {
                ParticleSystem patricleSys = _patricleSys[i];
                if (patricleSys == null)
                {
                    continue;
                }
                patricleSys.gameObject.SetActive(false);
                patricleSys.gameObject.SetActive(true);
            }
        }
    }

    public void addPosition(Vector3 position)
    {
        CacheTransform.position += position;
    }

    [NonSerialized]
    private Collider2D[] __viewColliders;

    private Collider2D[] _viewColliders
    {
        get {
            if ( __viewColliders == null ) {
                if ( viewColliderCtrlProxy.control == null ) {
                    return null;
                }

                // The colliders are cached on first use. A view change clears this array so it is
                // read again.
                __viewColliders = viewColliderCtrlProxy.control.GetComponents<Collider2D>();
            }
            return __viewColliders;
        }
    }

    [NonSerialized]
    private PriorityData_StrBool _colliderEnabledVal;

    /// <summary>
    /// Created lazily. Each change sets enabled on every Collider2D of the current view object.
    /// With no view control or no colliders, the change is not applied.
    /// </summary>
    public PriorityData_StrBool colliderEnabledVal
    {
        get {
            if ( _colliderEnabledVal == null ) {
                Action<bool> hadTypeFunc = (bool enabled) =>
                {
                    if (_viewColliders == null || _viewColliders.Length == 0)
                    {
                        return;
                    }

                    for (int i = 0; i < _viewColliders.Length; i++)
                    {
                        _viewColliders[i].enabled = enabled;
                    }
                };

                _colliderEnabledVal = new PriorityData_StrBool(
                    this.GetType().Name + "顯示物件 Collider.enabled",
                    this);

                _colliderEnabledVal.onChangeVal += hadTypeFunc;
            }

            return _colliderEnabledVal;
        }
    }

    [NonSerialized]
    private PriorityData_StrBool _isTriggerVal;

    /// <summary>
    /// Created lazily. Each change sets isTrigger on every Collider2D of the current view object.
    /// With no view control or no colliders, the change is not applied.
    /// </summary>
    public PriorityData_StrBool isTriggerVal
    {
        get {
            if ( _isTriggerVal == null ) {
                Action<bool> hadTypeFunc = (bool isTrigger) => {
                    if (_viewColliders == null || _viewColliders.Length == 0)
                    {
                        return;
                    }

                    for (int i = 0; i < _viewColliders.Length; i++)
                    {
                        _viewColliders[i].isTrigger = isTrigger;
                    }
                };

                _isTriggerVal = new PriorityData_StrBool(
                    this.GetType().Name + "顯示物件 Collider.isTrigger",
                    this);

                _isTriggerVal.onChangeVal += hadTypeFunc;
            }

            return _isTriggerVal;
        }
    }

    /// <summary>
    /// True when there is no view control or the collider array is empty, as well as when every
    /// collider is a trigger.
    /// </summary>
    public bool nowAllViewColliderIsTrigger
    {
        get {
            if ( _viewColliders == null ) {
                return true;
            }

            for ( int i = 0; i < _viewColliders.Length; i++ ) {
                if ( !_viewColliders[i].isTrigger ) return false;
            }
            return true;
        }
    }

    [NonSerialized]
    private PriorityData_StrLayer _layerVal;

    /// <summary>
    /// Each change writes the enum's int value to this root GameObject's layer only; children keep
    /// their own layers.
    /// </summary>
    public PriorityData_StrLayer layerVal
    {
        get {
            if ( _layerVal == null ) {
                Action<GameLayerEnum> hadTypeFunc = (GameLayerEnum layer) =>
                {
                    CacheGameObject.layer = (int)layer;
                };

                _layerVal = new PriorityData_StrLayer(
                    this.GetType().Name + "顯示物件 Layer",
                    this);

                _layerVal.onChangeVal += hadTypeFunc;
            }
            return _layerVal;
        }
    }

    /// <summary>
    /// Runs in edit and play mode because of ExecuteInEditMode. Whenever a Rigidbody2D exists, it
    /// applies the freeze constraints and replaces a drag of 0 with 5. That happens before
    /// orgLinearDrag is captured, so a drag of 0 is recorded as 5. The view, effect and sound setup
    /// runs only in play mode, and _onAwake runs last in both modes.
    /// </summary>
    void Awake()
    {
        _rigidbody = base.GetComponent<Rigidbody2D>();
        if ( _rigidbody != null ) {
            _rigidbody.constraints = _rigidbodyFreezeType;
            if (_rigidbody.drag == 0) {
                //預設阻力
                _rigidbody.drag = 5;
            }
        }

        if ( Application.isPlaying ) {
            if ( _rigidbody != null ) {
                orgLinearDrag = _rigidbody.drag;
            }

            Awake__View();
            Awake__Fx();
            Awake__Sound();
        }

        _onAwake();
    }

    protected virtual void _onAwake() { }
    #endregion

    #region 技能執行函式相關

    [NonSerialized]
    private Action _executingSkillFixedUpdateFunc;

    [NonSerialized]
    private Action _executingSkillUpdateFunc;

    #region 繪圖事件
    public event Action<ColliderEventControl> onChangeView;
    #endregion

    /// <summary>
    /// Runs the current skill's fixed-step callback in play mode; it is null when no skill is
    /// executing.
    /// </summary>
    protected virtual void FixedUpdate()
    {
        if ( Application.isPlaying ) {
            //執行中技能的 FixedUpdate 事件函式
            if ( _executingSkillFixedUpdateFunc != null ) {
                _executingSkillFixedUpdateFunc();
            }
        }
    }

    /// <summary>
    /// Play mode runs the skill's per-frame callback; edit mode validates the prefab. Update__View
    /// and _onUpdate run in both modes, after either branch.
    /// </summary>
    void Update()
    {
        if ( Application.isPlaying ) {
            //執行中技能的 Update 事件函式
            if ( _executingSkillUpdateFunc != null ) {
                _executingSkillUpdateFunc();
            }
        }
        else {
            //檢查資料用

            //未執行中，角色與怪物開放檢查（可要求沒有使用 Animation 時生出 UnityAnimationEventHandler 元件）
            if ( _rigidbody != null && 
                !( this is InteractiveControl ) ) 
            {
                //檢查角色資料
                if ( _rigidbody.isKinematic && !_canSetIsKinematic ) {
                    UnityEngine.Debug.LogError("Is Kinematic 請勿設定為 true，直接設定此怪物為飛行怪物就好" +
                        "\n（Can Fly & Can't Stand）",
                        this);

                    _rigidbody.isKinematic = false;
                }
                // Forces drag back to 5 and gravity back to 3, the same drag Awake defaults to and
                // the gravity setCloseGravity restores.
                if ( _rigidbody.drag != 5 ) {
                    UnityEngine.Debug.LogError("請勿變動空氣阻力值，會影響角色跳躍計算，如有需要請通知 RD",
                        this);

                    _rigidbody.drag = 5;
                }
                if ( _rigidbody.gravityScale != 3 ) {
                    UnityEngine.Debug.LogError("請勿變動重力倍率值，會影響角色跳躍計算，如有需要請通知 RD",
                        this);

                    _rigidbody.gravityScale = 3;
                }
            }

            //檢查是否不小心將粒子系統元件放在 Prefab 主要 Gobj 上
            _patricleSys = GetComponentsInChildren<ParticleSystem>(false);
            // GetComponentsInChildren includes the root itself, so the array is refreshed every
            // edit-mode frame. Any active particle system found on the root GameObject is
            // reported.
            if ( _patricleSys.Length > 0 )
            {
                for ( int i = 0; i < _patricleSys.Length; i++ ) {
                    if ( _patricleSys[i].gameObject == CacheGameObject ) {
                        UnityEngine.Debug.LogError("請勿在 Prefab 主物件上掛粒子系統！",
                            _patricleSys[i]);
                    }
                }
            }
        }

        Update__View();
        _onUpdate();
    }

    protected virtual void _onUpdate() { }

    /// <summary>
    /// Records the skill and installs its callbacks, then raises onExecuteSkill. A second call
    /// replaces the previous skill's state without ending it.
    /// </summary>
    public void OnExecuteSkill(
        BaseBattleSkillData skill, 
        Action skillFixedUpdateFunc, 
        Action skillUpdateFunc)
    {
        executingSkillData = skill;
        _executingSkillFixedUpdateFunc = skillFixedUpdateFunc;
        _executingSkillUpdateFunc = skillUpdateFunc;

        if ( onExecuteSkill != null ) {
            onExecuteSkill(skill);
        }
    }

    /// <summary>
    /// Logs and returns if skill is not the executing one. Otherwise it clears the skill state and
    /// raises onEndSkill, then decides removal. The object is destroyed unless the main collider
    /// data has destroyOnSkillEnd false, or the skill was cancelled while hadPlayCTOFrameKey is
    /// false. A cancel after that keyframe, with destroyOnSkillEnd true, still destroys it. A
    /// NewMonsterControl first gets its HP set to 0.
    /// </summary>
    public void OnEndSkill(BaseBattleSkillData skill, bool isCancel)
    {
        if ( executingSkillData != skill ) {
            UnityEngine.Debug.LogError("出現非正在使用中的技能呼叫技能結束方法！");
            return;
        }

        executingSkillData = null;
        _executingSkillFixedUpdateFunc = null;
        _executingSkillUpdateFunc = null;

        if ( onEndSkill != null ) {
            onEndSkill(skill);
        }

        //是否刪除技能物件
        bool isRemoveSkillCollider = true;

        if ( !skill.mainColliderPack.colliderData.destroyOnSkillEnd ) {
            isRemoveSkillCollider = false;
        }

        if ( isCancel && !skill.hadPlayCTOFrameKey )
        {
            isRemoveSkillCollider = false;
        }

        if ( isRemoveSkillCollider ) {
            //Delete 技能實際物件
            if (this is NewMonsterControl)
            {
                (this as NewMonsterControl).monsterStatus.SetHp(0, false);
            }

            UnityEngine.Object.Destroy(CacheGameObject);
            UnityEngine.Object.Destroy(this);
        }
    }

    #region 技能開始與結束的通知 event
    public event Action<BaseBattleSkillData> onExecuteSkill;
    public event Action<BaseBattleSkillData> onEndSkill;
    #endregion

    #region 電梯系統關係
    /// <summary>
    /// Keys currently asking for gravity off; adding a key that is already present does nothing.
    /// </summary>
    [NonSerialized]
    private List<String> _closeGravityKeys;

    /// <summary>
    /// Gravity stays 0 while any key remains. For example, close with "A" and "B", release "A" and
    /// gravity stays 0, release "B" and it returns to 3. Releasing a key that was never added still
    /// recomputes the gravity.
    /// </summary>
    public void setCloseGravity(bool closeGravity, String descKey)
    {
        if (closeGravity)
        {
            if (_closeGravityKeys == null)
            {
                _closeGravityKeys = new List<string>();
            }

            if (_closeGravityKeys.Contains(descKey))
            {
                return;
            }

            _closeGravityKeys.Add(descKey);

            _rigidbody.gravityScale = 0;
        }
        else
        {
            if (_closeGravityKeys == null)
            {
                return;
            }
            _closeGravityKeys.Remove(descKey);

            _rigidbody.gravityScale = _closeGravityKeys.Count > 0 ? 0 : 3;
        }
    }

    /// <summary>
    /// Reads the gravity scale directly, so gravity set to 0 by other code also counts as closed.
    /// </summary>
    public bool isClosedGravity
    {
        get { return this._rigidbody.gravityScale == 0; }
    }
    #endregion
    #endregion

    #region 取得顯示主物件相關資讯

    [NonSerialized]
    private Renderer __mainRenderer;

    /// <summary>
    /// Renderer on the animation controller's GameObject, cached after the first non-null lookup.
    /// </summary>
    private Renderer _mainRenderer
    {
        get {
            if ( __mainRenderer == null ) {
                if ( animCtrl == null ) {
                    return null;
                }

                __mainRenderer = (animCtrl as Component).gameObject.GetComponent<Renderer>();
            }

            return __mainRenderer;
        }
    }

    [NonSerialized]
    private GameSortingLayerEnum? _sortLayer;

    /// <summary>
    /// The first read parses the renderer's sorting layer name into GameSortingLayerEnum and caches
    /// it; Enum.Parse throws for a name not in the enum. Without a renderer it returns Default and
    /// caches nothing. The setter skips writes equal to the cached value. Changes made directly on
    /// the renderer after the first read are not seen.
    /// </summary>
    public GameSortingLayerEnum sortLayer
    {
        get {
            if ( !_sortLayer.HasValue ) {
                if (_mainRenderer == null)
                {
                    //假資料值
                    return GameSortingLayerEnum.Default;
                }

                _sortLayer = (GameSortingLayerEnum)Enum.Parse(typeof(GameSortingLayerEnum), _mainRenderer.sortingLayerName);
            }

            return _sortLayer.Value;
        }
        set {
            if ( _mainRenderer == null ) {
                return;
            }

            if ( _sortLayer.HasValue && _sortLayer.Value == value ) {
                return;
            }

            _sortLayer = value;
            _mainRenderer.sortingLayerName = value.ToString();
        }
    }

    [NonSerialized]
    private int? _sortLayerOrder;

    /// <summary>
    /// Same caching as sortLayer: 0 without a renderer, and no write when the value equals the
    /// cached order.
    /// </summary>
    public int sortLayerOrder
    {
        get {
            if ( !_sortLayerOrder.HasValue ) {
                if ( _mainRenderer == null ) {
                    return 0;
                }

                _sortLayerOrder = _mainRenderer.sortingOrder;
            }

            return _sortLayerOrder.Value;
        }
        set {
            if ( _mainRenderer == null ) {
                return;
            }

            if ( _sortLayerOrder.HasValue && _sortLayerOrder.Value == value ) {
                return;
            }

            _sortLayerOrder = value;
            _mainRenderer.sortingOrder = value;
        }
    }
    #endregion
    #region Ouut

    public abstract bool atGround
    {
        get;
    }

    public abstract bool atSky
    {
        get;
    }

    public abstract GameTagEnum objTag
    {
        get;
    }

    /// <summary>
    /// Read when spawning keyframe and self effects to choose whether PlayFx mirrors particles.
    /// </summary>
    public abstract bool faceRight
    {
        get;
        set;
    }

    #endregion
}
