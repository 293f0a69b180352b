/*
 * Abstract base for map roles that move and run behaviours; it connects the Unity lifecycle to the
 * partial-class parts for ground, terrace layers, carried platform and turning. Awake sets up
 * turning, also in the editor, and in play mode the layers and the carried platform. Start builds
 * the volume collider and the passive motion control. FixedUpdate runs the ground, layer and
 * platform checks, then AI, passive control, motion selection and the current motion's step.
 * Subclasses hook in through the protected virtual methods and supply status and skill data.
 */
using OBRERIX;
using System;
using UnityEngine;

/// <summary>
/// 地圖對象 角色生物，與BaseMapObjControl相比，
/// BaseRoleControl可以使用動作、走路移動
/// </summary>
public abstract partial class BaseRoleControl : BaseMapObjControl
{
#region 父類實作
    protected override void _onAwake()
    {
        // Runs in the editor too, so the rotation follows _faceRight outside play mode.
        onAwake__TurnRound();

        if (!Application.isPlaying)
            return;
        //設定碰撞層
        GameDefine.CheckAndSetLayerSetting ();

        OnAwake__ContainTerrace();
    }

    private const string _VolumeColliderName = "VolumeCollider";
    void Start()
    {
        if (!Application.isPlaying)
            return;
        //初始化碰撞區
        var tmFindVolumeCollider = CacheTransform.FindChild(_VolumeColliderName);
        // The VolumeCollider child is optional. When it is a separate object without a
        // Rigidbody2D, a kinematic one is added.
        if (tmFindVolumeCollider != null)
        {
            var tmFindVolumeColliderGo = tmFindVolumeCollider.gameObject;
            volumeColliderCtrl = VolumeColliderControl.Create(tmFindVolumeColliderGo, this);
            if (tmFindVolumeColliderGo != CacheGameObject
                && tmFindVolumeColliderGo.GetComponent<Rigidbody2D>() == null)
            {
                var tmRigidbody = tmFindVolumeColliderGo.AddComponent<Rigidbody2D>();
                tmRigidbody.isKinematic = true;
            }
        }

        // The original layer is captured here, before any layer switching in FixedUpdate.
        Start__HitTerrace();

        //初始化值
        _logInitiativeMotion = "none";
        _logPassiveMotion = "none";
        _logNowMotion = "none";

        //呼叫虛擬方法
        _onStart();

        // The passive control is created after _onStart, so setEnablePassiveControl has no effect
        // before Start runs.
        _passiveControl = CacheGameObject.AddComponent<PassiveMotionControl>();
        _passiveControl.initFunc();
    }

    void OnEnable()
    {
        if (Application.isPlaying)
        {
            // bornTime resets on every enable, not only the first.
            bornTime = Time.time;
            OnEnable__Ground();
            OnEnable__HitTerrace();
            OnEnable__ContainTerrace();
        }
        // The subclass hook runs in the editor too.
        _onEnable();
    }

    void OnDisable()
    {
        if (Application.isPlaying)
        {
            OnDisable__Ground();
            OnDisable__HitTerrace();
            OnDisable__ContainTerrace();
        }
        _onDisable();
    }

    void OnDestroy()
    {
        // The flag is set before _onDestroy, so centerPos and getCollidersRangeByOwner already
        // treat the role as destroyed.
        isDestroy = true;
        _onDestroy();
    }

    protected override void _onUpdate()
    {
        // In the editor, invalid inspector combinations are corrected: canFly requires
        // canFlyFloat, and canWalk requires canStand.
        if (!Application.isPlaying)
        {
            //編輯器模式下處理非法數值
            if (_canFly && !_canFlyFloat)
                _canFly = false;
            if (_canWalk && !_canStand)
                _canWalk = false;
        }

        base._onUpdate();

        onUpdate__TurnRound();
    }

    /// <summary>
    /// Holds the break result so it can be passed to checkAndSetMotion without calling checkBreak
    /// again.
    /// </summary>
    private bool t_checkNowBehaviorBreak;

    protected override void FixedUpdate()
    {
        base.FixedUpdate();

        _onFixedUpdate();
        if (Application.isPlaying)
        {
            // Ground state is settled before the layer rule reads it.
            FixedUpdate__Ground();
            FixedUpdate__HitTerrace();
            FixedUpdate__ContainTerrace();

            //檢查與執行AI
            _onCheckAI();

            if (_passiveControl != null)
                _passiveControl.onFixedUpdate();

            //AI中斷檢查
            if (_nowMotion == null)
            {
                // With no motion running, a new one is picked each step.
                checkAndSetMotion();
            }

            // A running passive motion is re-checked only when an initiative motion exists, so the
            // initiative motion can take over. Any other running motion is checked for a break,
            // and the result is passed on.
            if (_nowMotion != null && _nowMotion == passiveMotion)
            {
                if (initiativeMotion != null)
                    checkAndSetMotion();
            }
            else if (_nowMotion != null)
            {
                t_checkNowBehaviorBreak = _nowMotion.checkBreak();
                if (t_checkNowBehaviorBreak)
                    checkAndSetMotion(t_checkNowBehaviorBreak);
            }
            //執行動作
            if (_nowMotion != null)
                _nowMotion.fixedUpdate();
        }
    }
    #endregion

    #region 虛擬方法
    protected virtual void _onStart() { }
    protected virtual void _onEnable() { }
    protected virtual void _onDisable() { }
    protected virtual void _onDestroy() { }
    protected virtual void _onFixedUpdate() { }
    protected virtual void _onCheckAI() { }
    #endregion

    #region 屬性
    public abstract BaseRoleStatus status { get; }
    public abstract bool isHurting  { get; }
    public abstract bool isFalling  { get; }
    public abstract bool isDead { get; }
    public abstract BaseBattleSkillData[] skillDatas { get; }
    public abstract int getSkillIndex(int skillID);
    public abstract BaseBattleSkillData getSkillData(int index, bool createWhenNull);
    public abstract BaseBattleSkillData getSkillDataByID(int skillID, bool createWhenNull);

    public VolumeColliderControl volumeColliderCtrl { get; private set; }

    /// <summary>
    /// 角色碰撞區中心位置
    /// </summary>
    public Vector3 centerPos
    {
        get
        {
            // Destroyed roles report zero. Otherwise the collider centre offset is scaled by
            // addedViewScale; for example, an offset of (0, 1) at scale 2 gives position plus (0,
            // 2).
            if (isDestroy)
                return Vector3.zero;
            if (volumeColliderCtrl == null)
                return CacheTransform.position;
            return CacheTransform.position + new Vector3(volumeColliderCtrl.collidersCenterOffsetByOwner.x, volumeColliderCtrl.collidersCenterOffsetByOwner.y) * addedViewScale;
        }
    }

    public Rect getCollidersRangeByOwner(bool withPosition)
    {
        // Without a volume collider the result is an empty Rect. withPosition shifts the range by
        // the collider object's world position.
        if (isDestroy || volumeColliderCtrl == null)
            return default(Rect);

        if (withPosition)
        {
            Rect tmRange = volumeColliderCtrl.collidersRangeByOwner;
            tmRange.x += volumeColliderCtrl.CacheTransform.position.x;
            tmRange.y += volumeColliderCtrl.CacheTransform.position.y;
            return tmRange;
        }
        return volumeColliderCtrl.collidersRangeByOwner;
    }

    public bool isDestroy { get; private set; }

    [SerializeField]
    private bool _isBackgroundRole;
    /// <summary>
    /// Background roles skip all ground, floor and terrace-layer handling.
    /// </summary>
    public bool isBackgroundRole { get { return _isBackgroundRole; } }

    private TotalValueData<string> _animScaleVal;
    /// <summary>
    /// 角色動作速度
    /// </summary>
    public TotalValueData<string> animScaleVal
    {
        get
        {
            if (_animScaleVal == null)
            {
                // Starts at 1. Every change pushes the new total to animCtrl.timeScale, and
                // runVelocity and flyVelocity follow it.
                Action tmOnChange = delegate()
                {
                    animCtrl.timeScale = _animScaleVal.TotalVal;
                };
                _animScaleVal = new TotalValueData<string>("角色動作速度", 1f, false, tmOnChange);
            }
            return _animScaleVal;
        }
    }

    public float bornTime { get; private set; }
    #endregion
}
