/*
 * Drives a 2D monster that builds its own runtime parts when it starts: a MonsterStatus, an
 * optional AIControl and a disabled trigger child for skill hit checks. It also subscribes to the
 * status's hurt and death events. Each hit lowers a ko value that refills over time; at zero,
 * ordinary monsters fall and get up after lying on the ground, while boss and flee-mob rows follow
 * boss rules. Death starts a fade-and-destroy coroutine for non-bosses, or slow-motion and
 * speed-line effects for bosses. The update loop raises a one-time boss event, moves minor
 * monsters that are blocked from the hero back near the hero, and ends the fight when a flee mob
 * outlasts its timer. Many switches are lazily created priority values with a lowest-priority
 * default, so several callers can set and remove their own keyed entries.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using OBRERIX.CW;
using OBRERIX.CW.UI;

[RequireComponent(typeof(Rigidbody2D))]
[ExecuteInEditMode]
public class NewMonsterControl : BaseRoleControl
{
    #region 檢查非戰鬥區內分鐘出怪相關資訊
    /// <summary>
    /// Seconds a monster may stay far from the hero with something in between before it is moved;
    /// _onUpdate also reuses it as the delay after death before the monster is made unhurtable.
    /// </summary>
    const float _MaxLeaveHeroSec = 5;
    float _checkFixTime;
    const float _NearHeroDis = 3;
    /// <summary>
    /// Squared so it can be compared with sqrMagnitude without a square root: 3 * 3 = 9.
    /// </summary>
    static readonly float _NearHeroDisSqrt = _NearHeroDis * _NearHeroDis;
    [SerializeField]
    bool _disableFixPos;
    [SerializeField]
    float _logNowTime;
    [SerializeField]
    float _logCheckFixPosTime;
    /// <summary>
    /// The first mask covers layers 12 and 23. The second keeps only layer 12 and is used for a
    /// second cast when the first hit is a map object that does not obstruct the hero.
    /// </summary>
    static readonly int _RayCaseLayerMask = (1 << 12) | (1 << 23);
    static readonly int _RayCaseLayerMaskWithoutInteractive = 1 << 12;
    /// <summary>
    /// Starts the countdown so the first relocation check can happen no sooner than 5 s after
    /// start.
    /// </summary>
    void onStart__FixPos()
    {
        _checkFixTime = Time.time + _MaxLeaveHeroSec;
    }
    /// <summary>
    /// Runs every play-mode update for live minor monsters while the hero exists. Being within 3
    /// units resets the countdown. Once the countdown expires, it casts a ray from the hero's
    /// center to the monster: a clear line resets the countdown, and a blocking hit moves the
    /// monster to a spawn point near the hero.
    /// </summary>
    void onUpdate__FixPos()
    {
        if (row == null)
        {
            return;
        }
        //只套用小怪身上
        if (isBoss)
        {
            return;
        }
        if (isBackgroundRole)
        {
            return;
        }
        if (_disableFixPos)
        {
            return;
        }
        if (!isMonster)
        {
            return;
        }
        if (isDead)
        {
            return;
        }
        if (MapUtility.HeroCtrlTrans == null)
        {
            return;
        }

        // These two fields only mirror the clock and the deadline so they can be watched in the
        // inspector.
        _logNowTime = Time.time;
        _logCheckFixPosTime = _checkFixTime;
        Vector3 posA = CacheTransform.position;
        Vector3 posB = MapUtility.HeroCtrlTrans.position + GameDefine.HeroCenterOffset;
        float sqrMagnitude = (posA - posB).sqrMagnitude;
        // Example: a monster 2 units away gives 4 <= 9, so the deadline moves to now + 5 and
        // nothing else happens.
        if (_NearHeroDisSqrt >= sqrMagnitude)
        {
            _checkFixTime = Time.time + _MaxLeaveHeroSec;
            return;
        }
        if (Time.time < _checkFixTime)
        {
            return;
        }
        // Limiting the ray to the real distance means only colliders between the hero and the
        // monster count as blocking.
        float maxDistance = Mathf.Sqrt(sqrMagnitude);
        RaycastHit2D hitCase = Physics2D.Raycast(posB, posA - posB, maxDistance, _RayCaseLayerMask);
        if (hitCase.collider == null)
        {
            _checkFixTime = Time.time + _MaxLeaveHeroSec;
            DrawLineUtility.DrawLine(posA, posB, Color.yellow * Color.gray);
            return;
        }
        // A map object whose InteractiveControl does not obstruct the hero is ignored by casting
        // again without layer 23. Only a hit from that second cast, or an obstructing object,
        // leads to relocation.
        if (hitCase.collider.CompareTag(GameTagEnum.MapObject.ToString()))
        {
            var interactiveCtrl = hitCase.collider.GetComponent<InteractiveControl>();
            if (!interactiveCtrl.isObstructHero)
            {
                hitCase = Physics2D.Raycast(posB, posA - posB, maxDistance, _RayCaseLayerMaskWithoutInteractive);
                if (hitCase.collider == null)
                {
                    _checkFixTime = Time.time + _MaxLeaveHeroSec;
                    DrawLineUtility.DrawLine(posA, posB, Color.yellow * Color.gray);
                    return;
                }
            }
        }
        DrawLineUtility.DrawLine(posA, posB, Color.yellow);
        // The new spot comes from UIWarning.GetRandomMonsterPos around the hero's center, raised
        // by 0.5. The deadline is reset so the next relocation is at least 5 s later.
        Vector3 posC = UIWarning.GetRandomMonsterPos(atSky, posB, false);
        posC.y += 0.5f;
        CacheTransform.position = posC;
        _checkFixTime = Time.time + _MaxLeaveHeroSec;
        playFxBySelfSetting("FX_Born");
        DrawLineUtility.DrawLine(posA, posC, Color.red);
        return;
    }
    #endregion

    #region hit atk
    [SerializeField]
    bool _enableHitAtk;
    [HideInInspector, SerializeField]
    HitAtkCollider _hitAtkCollider;
    PriorityData_StrBool __enableHitAtkVal;
    /// <summary>
    /// Lazily built switch that shows or hides the HitAtkCollider child's GameObject whenever its
    /// top-priority value changes. The default entry is false at int.MinValue, and the change
    /// callback is attached after that default is set.
    /// </summary>
    PriorityData_StrBool _enableHitAtkVal
    {
        get
        {
            if (__enableHitAtkVal == null)
            {
                Action<bool> onChangeVal = val =>
                {
                    if (val)
                    {
                        if (_hitAtkCollider == null)
                        {
                            Debug.LogError("需要配置一個 HitAtkCollider 子物件！");
                        }
                        else
                        {
                            _hitAtkCollider.CacheGameObject.SetActive(true);
                        }
                    }
                    else
                    {
                        if (_hitAtkCollider != null)
                        {
                            _hitAtkCollider.CacheGameObject.SetActive(false);
                        }
                    }
                };
                __enableHitAtkVal = new PriorityData_StrBool("玩家碰到受傷開關", this);
                __enableHitAtkVal.setData("預設值", int.MinValue, false);
                __enableHitAtkVal.onChangeVal += onChangeVal;
            }
            return __enableHitAtkVal;
        }
    }

    /// <summary>
    /// Checks only direct children, in order, and returns the first HitAtkCollider found, or null
    /// if there is none.
    /// </summary>
    private static HitAtkCollider FindHitAtkCollider(Transform mainTrans)
    {
        HitAtkCollider hitAtkCollider = null;
        int num = mainTrans.childCount;
        for (int i = 0; i < num; i++)
        {
            hitAtkCollider = mainTrans.GetChild(i).GetComponent<HitAtkCollider>();
            if (hitAtkCollider != null)
            {
                return hitAtkCollider;
            }
        }
        return null;
    }

    /// <summary>
    /// In play mode, uses the serialized reference or finds a child collider, then initializes it
    /// with this control and enables it from the serialized _enableHitAtk flag.
    /// </summary>
    void onStart__HitAtk()
    {
        if (Application.isPlaying)
        {
            if (_hitAtkCollider == null)
            {
                _hitAtkCollider = FindHitAtkCollider(CacheTransform);
            }
            if (_hitAtkCollider != null)
            {
                _hitAtkCollider.init(this);
                _hitAtkCollider.SetEnable(_enableHitAtk);
            }
        }
    }
    /// <summary>
    /// In edit mode this keeps searching each update so the serialized reference fills in once a
    /// matching child is added.
    /// </summary>
    void onUpdate__HitAtk()
    {
        if (!Application.isPlaying)
        {
            if (_hitAtkCollider == null)
            {
                _hitAtkCollider = FindHitAtkCollider(CacheTransform);
            }
        }
    }
    #endregion

    #region 受傷顏色機制

    /// <summary>
    /// Length of the hurt tint. playDeadFx also uses it as its polling interval while waiting for
    /// the body to land.
    /// </summary>
    const float _HurtFxColorSec = 0.1f;
    static readonly Color _HurtFxColor = new Color(1, 0.2f, 0.2f, 1f);
    #endregion

    #region 受擊 狀態參數

    /// <summary>
    /// Both keys hold the same text. onHurt and onGetUpEnd use that same text as a literal key, so
    /// the turn-round lock and the cant-fly lock are set and removed together.
    /// </summary>
    const string _CantTurnRoundKey = "擊飛中";
    const string _CantFlyKey = "擊飛中";

    #region 可否恢復受傷狀態

    PriorityData_StrBool __canRecoveHurtStateVal;
    /// <summary>
    /// Default is true. When the top-priority entry is false, a living monster stays in its hurt or
    /// fall state because onHurtOrFallMotionEnd returns early; dead monsters ignore this value.
    /// </summary>
    public PriorityData_StrBool canRecoveHurtStateVal
    {
        get
        {
            if (__canRecoveHurtStateVal == null)
            {
                __canRecoveHurtStateVal = new PriorityData_StrBool("受擊狀態是否可恢復", this);
                __canRecoveHurtStateVal.setData("預設值", int.MinValue, true);
            }
            return __canRecoveHurtStateVal;
        }
    }
    #endregion

    #region 不掉 ko 值機制

    PriorityData_StrBool _cantCutKoVal;
    /// <summary>
    /// When the top-priority value is true, hits leave koVal unchanged. onHurt reads the backing
    /// field, so this value is never created just to be checked.
    /// </summary>
    public PriorityData_StrBool cantCutKoVal
    {
        get
        {
            if (_cantCutKoVal == null)
            {
                _cantCutKoVal = new PriorityData_StrBool("是否不扣 ko 值", this);
                _cantCutKoVal.setData("預設值", int.MinValue, false);
            }
            return _cantCutKoVal;
        }
    }
    #endregion
    //受擊時間
    public const float HurtTime = 0.2f;
    
    //擊倒狀態GetUp時間
    public const float FallAtGround = 1;

    //ko 值
    const float _KoValMax = 10;
    /// <summary>
    /// Starts at 10 in Start__Hurt. Each hit lowers it by m_iKOTraget × m_fDamageAmount, it is
    /// clamped at 0, and it refills by 1 per elapsed second. Boss rules refill it at once on
    /// knockdown.
    /// </summary>
    public float koVal
    {
        get;
        private set;
    }

    //恢復 ko 值
    float _atGroundTimeWhenFalling;
    const float _AddKoValPerSec = 1;
    /// <summary>
    /// Time from which refilling is counted; -1 means no refill is pending.
    /// </summary>
    float _strAddFallTime = -1f;

    //是否受傷
    bool _isHurting;
    public override bool isHurting
    {
        get
        {
            return _isHurting;
        }
    }

    //是否擊滿
    bool _isFalling;
    public override bool isFalling
    {
        get
        {
            return _isFalling;
        }
    }

    //是否擊飛
    bool _isHitUping;
    public bool isHitUping
    {
        get
        {
            return _isHitUping;
        }
    }

    //是否從地上死掉爬起來 這樣怪物就只會在地上一次
    public bool isDeadAtGround
    {
        get;
        private set;
    }

    //額外的受傷結束
    public event System.Action<bool, BattleHurtData> onStrHurt;
    /// <summary>
    /// Raised only when hurting ends without an external get-up handler taking over.
    /// </summary>
    public event System.Action onEndHurt;
    public event System.Action onEndGetUp;

    //當可以起身時會先呼叫此方法，若此方法有回傳 true，則會等候動畫結束或是外部直接呼叫 onGetUpEnd 方法，
    System.Func<bool> _onStrGetUp;

    //設定外部處理起身方法
    public void setGetUpAnimHandle(System.Func<bool> strGetUpHandle)
    {
        // Only one handler is kept; a second call replaces the first after logging a warning.
        if (_onStrGetUp != null)
        {
            Debug.LogWarning("重複設定外部處理起身方法！會覆蓋掉上次設定的方法！");
        }
        _onStrGetUp = strGetUpHandle;
    }
    //確認是否進入起身動畫中
    public bool isGetUping
    {
        get;
        private set;
    }

    //被玩家打的資訊
    public BattleHurtData lastHurtData
    {
        get;
        private set;
    }

    protected override bool _canSetIsKinematic
    {
        get
        {
            return false;
        }
    }

    protected override RigidbodyConstraints2D _rigidbodyFreezeType
    {
        get
        {
            return RigidbodyConstraints2D.FreezeRotation;
        }
    }

    //不可受傷 key
    List<string> cantHurtKeys;
    //設定不可受傷
    public void setCantHurt(bool cantHurt, string descKey)
    {
        // The keys behave as a set: adding a key that is already present returns before the state
        // check. Removing a key, even an unknown one, still runs the check. While any key remains,
        // the current hurt or fall is ended immediately, subject to the rules in
        // onHurtOrFallMotionEnd.
        if (cantHurt)
        {
            if (cantHurtKeys == null)
            {
                cantHurtKeys = new List<string>();
            }
            if (cantHurtKeys.Contains(descKey))
            {
                return;
            }
            cantHurtKeys.Add(descKey);
        }
        else
        {
            if (cantHurtKeys == null)
            {
                return;
            }
            cantHurtKeys.Remove(descKey);
        }
        if (!canBeHurt)
        {
            onHurtOrFallMotionEnd();
        }
    }
    //可以受傷
    public bool canBeHurt
    {
        get
        {
            // True when no key list exists or the list is empty.
            return cantHurtKeys == null || cantHurtKeys.Count == 0;
        }
    }
    //使用 Boss 受擊規則
    public bool useBossRules
    {
        get
        {
            // Boss rows and flee-mob rows share one hit behavior: they have no fall state and a
            // brief hurt only on knockdown or death.
            return isBoss || isFleeMob;
        }
    }
    #endregion

    #region 受擊事件

    /// <summary>
    /// Must run after monsterStatus is created in _onStart, because it subscribes to that status.
    /// </summary>
    void Start__Hurt()
    {
        monsterStatus.onHurt += onHurt;
        koVal = _KoValMax;
    }

    void OnDestroy__Hurt()
    {
        if (monsterStatus != null)
        {
            monsterStatus.onHurt -= onHurt;
        }
    }

    /// <summary>
    /// Physics-step timing for hurt states. A fall ends 1 s after landing, because the landing time
    /// is refreshed on every airborne step. A plain hurt ends 0.2 s after lastHurtData.hurtTime.
    /// Outside a fall, the ko refill advances.
    /// </summary>
    void FixedUpdate__Hurt()
    {
        if (!isMonster)
        {
            return;
        }
        // A dead monster resting on the ground outside any hurt or fall counts as lying down;
        // playDeadFx waits for this.
        if (isDead && !isFalling && !isHurting)
        {
            if (atGround)
            {
                isDeadAtGround = true;
            }
        }
        if (isFalling)
        {
            if (atGround)
            {
                if ((Time.time - _atGroundTimeWhenFalling) >= FallAtGround)
                {
                    onHurtOrFallMotionEnd();
                }
            }
            else
            {
                _atGroundTimeWhenFalling = Time.time;
            }
        }
        else if (isHurting)
        {
            if (Time.time - this.lastHurtData.hurtTime >= HurtTime)
            {
                onHurtOrFallMotionEnd();
            }
        }
        //小怪的 ko 值隨時間往上回升
        if (!isFalling)
        {
            // Example: a hit at t = 10 leaves koVal at 6 and sets the start to 10. After t = 11
            // koVal is 7 and the start becomes 11, and so on. After t = 14 koVal reaches 10, is
            // clamped, and the start returns to -1.
            if (_strAddFallTime != -1 && (Time.time - _strAddFallTime) > _AddKoValPerSec)
            {
                koVal += 1;
                if (koVal >= _KoValMax)
                {
                    koVal = _KoValMax;
                    _strAddFallTime = -1;
                }
                else
                {
                    _strAddFallTime += 1;
                }
            }
        }
    }

    /// <summary>
    /// Handler for the status's hurt event. It tints and shakes the monster, updates the ko value
    /// and the hurt and fall flags, applies knock-back velocity while falling, and then notifies
    /// onStrHurt listeners.
    /// </summary>
    void onHurt(BattleHurtData data)
    {
        this.lastHurtData = data;
        animCtrl.setTimeColor(_HurtFxColor, _HurtFxColorSec);
        _HurtShakeFx.PlayHurtShake(CacheGameObject, HurtTime, false);

        // True only on the hit that moves the monster from not falling into falling.
        bool isFirstFall = false;
        if (isMonster)
        {
            if (!useBossRules)
            {
                _isHurting = true;
            }
            // A hit on a dead monster empties ko and stops refilling. Minor monsters without
            // _ignoreFall also fall, and every monster, bosses included, is marked hurting.
            if (isDead)
            {
                _strAddFallTime = -1f;
                koVal = 0;
                if (!_ignoreFall && !useBossRules)
                {
                    isFirstFall = !_isFalling;
                    _atGroundTimeWhenFalling = Time.time;
                    _isFalling = true;
                }
                _isHurting = true;
            }
            else if (!isFalling)
            {
                // Ko is lowered only when falls are allowed, some ko remains and the no-cut switch
                // is not set.
                if (!_ignoreFall && koVal > 0)
                {
                    if (_cantCutKoVal == null || !_cantCutKoVal.getDataByMaxPriority())
                    {
                        // Example: m_iKOTraget 2 and m_fDamageAmount 1.5 give 3, so koVal goes
                        // from 10 to 7.
                        float subVal = data.skillData.m_iKOTraget * data.colliderData.m_fDamageAmount;
                        koVal -= subVal;
                    }
                }
                if (koVal <= 0)
                {
                    koVal = 0;
                    // Boss rules never fall: a knockdown only marks a hurt and refills ko to 10.
                    if (useBossRules)
                    {
                        _isHurting = true;
                        //擊倒時 ko 值要變成滿
                        koVal = _KoValMax;
                    }
                    else
                    {
                        if (data.skillData == null)
                        {
                            _isHitUping = false;
                        }
                        else
                        {
                            // The hit-up flag is true only when the collider data type is 2; it is
                            // false when the hurt has no skill data.
                            _isHitUping = data.colliderData.m_iType == 2;
                        }
                        isFirstFall = !_isFalling;
                        _atGroundTimeWhenFalling = Time.time;
                        _isFalling = true;
                        _strAddFallTime = -1f;
                    }
                }
                else if (_strAddFallTime == -1)
                {
                    _strAddFallTime = Time.time;
                }
            }
        }

        // While falling, turning and flying are locked under a shared key, with turning at
        // priority 2. The first fall hit uses the full hitFlyVelocity. Later hits with skill data
        // and a type other than 2 use 60% on the ground and full speed in the air; other hits keep
        // the current velocity.
        if (isFalling)
        {
            canTurnRoundVal.setData("擊飛中", 2, false);
            setCantFly(true, "擊飛中");
            if (applyFallVelocityVal.getDataByMaxPriority())
            {
                if (isFirstFall)
                {
                    velocity = data.hitFlyVelocity;
                }
                else
                {
                    if (data.skillData != null)
                    {
                        if (data.colliderData.m_iType != 2)
                        {
                            if (atGround)
                            {
                                velocity = data.hitFlyVelocity * 0.6f;
                            }
                            else
                            {
                                velocity = data.hitFlyVelocity;
                            }
                        }
                    }
                }
            }
        }

        // Hits on boss-rule monsters that neither kill nor knock down leave _isHurting false, so
        // they do not raise onStrHurt.
        if (_isHurting)
        {
            if (this.onStrHurt != null)
            {
                this.onStrHurt(isFirstFall, data);
            }
        }
    }

    /// <summary>
    /// Called by the FixedUpdate timers and by setCantHurt. It does nothing unless the monster is
    /// hurting, and a living monster stays hurt while recovery is switched off. After a fall, ko is
    /// refilled. If the fall ends and the get-up handler returns true, the locks stay on until
    /// onGetUpEnd is called, and onEndHurt is not raised on that path.
    /// </summary>
    void onHurtOrFallMotionEnd()
    {
        if (!isHurting)
        {
            return;
        }

        if (!isDead)
        {
            if (!canRecoveHurtStateVal.getDataByMaxPriority())
            {
                return;
            }
        }

        if (isFalling)
        {
            //小怪的 ko 情境下，把 ko 值變滿
            koVal = _KoValMax;
            _strAddFallTime = -1;
        }
        if (isDead)
        {
            isDeadAtGround = true;
        }

        bool endFall = this.isFalling;
        _isHitUping = false;
        _isFalling = false;
        _isHurting = false;
        if (endFall && _onStrGetUp != null && _onStrGetUp())
        {
            isGetUping = true;
        }
        else
        {
            onGetUpEnd();
            if (onEndHurt != null)
            {
                onEndHurt();
            }
        }
    }

    //擊倒結束起身
    public void onGetUpEnd()
    {
        // Public so the get-up handler's side can end the get-up. It releases the turn and fly
        // locks placed under the key used in onHurt.
        isGetUping = false;
        canTurnRoundVal.removeData("擊飛中");
        setCantFly(false, "擊飛中");
        if (onEndGetUp != null)
        {
            onEndGetUp();
        }
    }
    //套用擊倒、擊飛時速度
    PriorityData_StrBool _applyFallVelocityVal;
    /// <summary>
    /// The description includes the runtime type name. The default is true, so knock-back velocity
    /// applies unless a higher entry disables it.
    /// </summary>
    public PriorityData_StrBool applyFallVelocityVal
    {
        get
        {
            if (_applyFallVelocityVal == null)
            {
                _applyFallVelocityVal = new PriorityData_StrBool(GetType().Name + "是否套用擊倒、擊飛時速度", this);
                _applyFallVelocityVal.setData("預設值", int.MinValue, true);
            }
            return _applyFallVelocityVal;
        }
    }

    #endregion

    #region product 邏輯

    /// <summary>
    /// When set, hits never lower ko and dead hits do not start a fall.
    /// </summary>
    [SerializeField]
    bool _ignoreFall;

    #endregion

    #region flee mob
    PriorityData_StrFloat __fleeMobRunAwaySecVal;
    /// <summary>
    /// Defaults to 20 s. Once a live flee mob has existed this long since bornTime, _onUpdate marks
    /// the fight as failed, flags it as run away and sets its HP to 0.
    /// </summary>
    public PriorityData_StrFloat fleeMobRunAwaySecVal
    {
        get
        {
            if (__fleeMobRunAwaySecVal == null)
            {
                __fleeMobRunAwaySecVal = new PriorityData_StrFloat("逃跑怪逃跑時間設定", this);
                __fleeMobRunAwaySecVal.setData("預設值", int.MinValue, 20);
            }
            return __fleeMobRunAwaySecVal;
        }
    }
    #endregion

    #region
    //建立者
    public OBRERIX.CW.MonsterStatus creater
    {
        get;
        private set;
    }
    //設定建立者
    public void setCreater(OBRERIX.CW.MonsterStatus creater)
    {
        // Allowed only before _onStart adds the MonsterStatus; after that the call logs an error
        // and changes nothing.
        if (monsterStatus != null)
        {
            Debug.LogError(this.name + " 此怪物的 Status 已建立，無法再設定建立者！" + row.ID, this);
            return;
        }
        this.creater = creater;
    }
    #endregion

    #region Common Data
    [SerializeField]
    int _monsterID;
    /// <summary>
    /// The setter clears the cached row, so the next read of row loads data for the new ID.
    /// </summary>
    public int monsterID
    {
        get
        {
            return _monsterID;
        }
        private set
        {
            _row = null;
            _monsterID = value;
        }
    }

    [SerializeField]
    bool _waitBossTalk;
    public Transform skillTouchColliderTrans
    {
        get;
        private set;
    }

    public BoxCollider2D skillTouchCollider
    {
        get;
        private set;
    }

    OBRERIX.CW.MonsterDataNode _row;
    public bool isBoss
    {
        get
        {
            return row == null ? false : row.isBoss;
        }
    }
    public bool isFleeMob
    {
        get
        {
            return row == null ? false : row.isFleeMob;
        }
    }
    public bool isRunAway
    {
        get;
        private set;
    }
    [SerializeField]
    bool _isMonster = true;

    public bool isMonster
    {
        get
        {
            return _isMonster;
        }
    }

    bool _nowWaitingBossTalk;

    [TooltipAttribute("關閉當怪物跑出擋牆時，強制走回場內的機制")]
    [SerializeField]
    bool _disableForceToInSide;

    [SerializeField]
    bool _useSampleSlowMotionFxData;
    [SerializeField]
    SlowMotionFxData[] _deadSlowMotionFxDatas;

    [NonSerialized]
    public bool hideOutsideCameraTag;

    public bool disableForceToInSide
    {
        get
        {
            return _disableForceToInSide;
        }
    }

    float _onDeadTime = -1;
    bool _bossDeadEventRaised;
    /// <summary>
    /// _onDeadTime stays -1 until Status_onDead stores the time of death.
    /// </summary>
    public override bool isDead
    {
        get
        {
            return (_onDeadTime != -1);
        }
    }
    [NonSerialized]
    public bool playUniteDeadBehavior = true;

    /// <summary>
    /// Loaded on first use. If the ID is unknown, an error is logged and null is returned; because
    /// _row stays null, the lookup and the error repeat on every later read.
    /// </summary>
    public OBRERIX.CW.MonsterDataNode row
    {
        get
        {
            if (_row == null)
            {
                _row = DataSingleton<OBRERIX.CW.MonsterDataManager>.Inst.GetMonsterDataNode(_monsterID);
                if (_row == null)
                {
                    Debug.LogError(this.name + "設定錯誤的怪物編號：" + _monsterID, this);
                }
            }
            return _row;
        }
    }

    bool _createAiControlWhenStart = true;
    /// <summary>
    /// Has effect only before _onStart creates the status; later calls log a warning and are
    /// ignored.
    /// </summary>
    public void setCreateAiCtrlWhenStart(bool create)
    {
        if (monsterStatus != null)
        {
            Debug.LogWarning(this.name + " 此怪物已經，無法再設定建立者！" + row.ID, this);
            return;
        }
        _createAiControlWhenStart = create;
    }

    public AIControl aiControl
    {
        get;
        private set;
    }

    [SerializeField]
    bool _deadOnSky;

    public bool deadOnSky
    {
        get
        {
            return _deadOnSky;
        }
    }

    public override BaseRoleStatus status
    {
        get
        {
            return _status;
        }
    }

    public OBRERIX.CW.MonsterStatus monsterStatus
    {
        get;
        private set;
    }

    #endregion

    #region IBattleManager
    BaseBattleSkillData[] _skillDatas;
    public const int MonsterSkillCount = 12;
    /// <summary>
    /// Builds all 12 entries at once from m_SkillIDList positions 0–11, numbered 1–12, so the list
    /// must hold at least 12 IDs.
    /// </summary>
    public override BaseBattleSkillData[] skillDatas
    {
        get
        {
            //怪物的這個身上技能，不應該在沒有使用到時就去產生，全創建耗效能，需要多較長讀取時間
            if (_skillDatas == null)
            {
                _skillDatas = new BaseBattleSkillData[MonsterSkillCount];
                int id;
                for (int i = 0; i < MonsterSkillCount; i++)
                {
                    id = row.m_SkillIDList[i];
                    _skillDatas[i] = BaseBattleSkillData.Create(this, id, i + 1);
                }
            }
            return _skillDatas;
        }
    }
    /// <summary>
    /// Returns the 1-based position of the first matching ID, or -1. Example: for the list [501, 0,
    /// 502], asking for 502 returns 3.
    /// </summary>
    public override int getSkillIndex(int skillID)
    {
        if (row.m_SkillIDList == null || row.m_SkillIDList.Count == 0)
        {
            return -1;
        }
        for (int i = 0; i < row.m_SkillIDList.Count; ++i)
        {
            if (row.m_SkillIDList[i] == skillID)
            {
                return i + 1;
            }
        }
        return -1;
    }

    /// <summary>
    /// Takes a 0-based index within the row's list. The 12-slot array is allocated on demand, and a
    /// slot is filled only when its ID is nonzero, so zero-ID slots return null.
    /// </summary>
    public override BaseBattleSkillData getSkillData(int index, bool createWhenNull)
    {
        if (row.m_SkillIDList == null)
        {
            return null;
        }
        if (index < 0)
        {
            return null;
        }
        if (index >= row.m_SkillIDList.Count)
        {
            return null;
        }
        //怪物的這個身上技能，不應該在沒有使用到時就去產生，全創建耗效能，需要多較長讀取時間
        if (_skillDatas == null)
        {
            _skillDatas = new BaseBattleSkillData[MonsterSkillCount];
        }
        if (row.m_SkillIDList[index] != 0)
        {
            if (_skillDatas[index] == null)
            {
                _skillDatas[index] = BaseBattleSkillData.Create(this, row.m_SkillIDList[index], index + 1);
            }
        }
        return _skillDatas[index];
    }

    public override BaseBattleSkillData getSkillDataByID(int skillID, bool createWhenNull)
    {
        // Converts the 1-based position to 0-based; an unknown ID gives -1 - 1 = -2, which returns
        // null.
        int index = getSkillIndex(skillID) - 1;
        if (index < 0)
        {
            return null;
        }
        return getSkillData(index, createWhenNull);
    }

    #endregion

    #region preoload

    protected override void _onAwake()
    {
        DataSingleton<OutsideTagFxManager>.Inst.init();
        base._onAwake();
    }
    /// <summary>
    /// A dead non-boss being enabled again restarts the fade coroutine, since deactivating the
    /// GameObject stops running coroutines and Status_onDead only starts one on an active object.
    /// </summary>
    protected override void _onEnable()
    {
        if (isDead)
        {
            if (!this.isBoss)
            {
                StartCoroutine(playDeadFx());
            }
        }
        base._onEnable();
    }
    /// <summary>
    /// Runs the full start-up, removes the AIControl and MonsterStatus it added, initializes
    /// colliders and calls getSkillIndex for 1–12, then removes only this component and leaves the
    /// GameObject in place.
    /// </summary>
    public void doPreload()
    {
        this._onStart();

        if (aiControl != null)
        {
            Destroy(aiControl);
        }
        if (monsterStatus != null)
        {
            Destroy(monsterStatus);
        }

        initData__Collider();
        for (int i = 0; i < MonsterSkillCount; i++)
        {
            getSkillIndex(i + 1);
        }

        Destroy(this);
    }
    BaseRoleStatus _status;
    /// <summary>
    /// Does nothing beyond the base class in edit mode. In play mode it picks the layer by
    /// background role, adds the status and its death hook, and builds a disabled trigger child on
    /// layer 19. It then starts hurt tracking and sets a floating non-standing monster to flying.
    /// </summary>
    protected override void _onStart()
    {
        base._onStart();
        if (!Application.isPlaying)
        {
            return;
        }
        _setViewColliderCtrl(CacheGameObject);
        if (isBackgroundRole)
        {
            CacheGameObject.layer = 21;
        }
        else
        {
            CacheGameObject.layer = 14;
        }
        // Once this is assigned, setCreater and setCreateAiCtrlWhenStart refuse further changes.
        _status = monsterStatus = CacheGameObject.AddComponent<OBRERIX.CW.MonsterStatus>();
        monsterStatus.onDead += Status_onDead;
        onStrTurnRound += This_onStrTurnRound;
        GameObject go = new GameObject("CheckSkillHitArea");
        go.layer = 19;
        skillTouchColliderTrans = go.transform;
        skillTouchColliderTrans.parent = CacheTransform;
        this.skillTouchCollider = go.AddComponent<BoxCollider2D>();
        skillTouchCollider.isTrigger = true;
        skillTouchCollider.enabled = false;

        Start__Hurt();

        if (canFlyFloat && !canStand)
        {
            this.setFly(true);
        }

        if (_createAiControlWhenStart)
        {
            aiControl = CacheGameObject.AddComponent<AIControl>();
            aiControl.initFunc();
        }
        onStart__FixPos();
        onStart__HitAtk();
    }
    /// <summary>
    /// Recording the time makes isDead true. Flying is then locked, and monsters that die in the
    /// sky become unhurtable with gravity off. With playUniteDeadBehavior off, the shared death
    /// behavior below is skipped.
    /// </summary>
    void Status_onDead()
    {
        _onDeadTime = Time.time;
        checkAndSetMotion();
        setCantFly(true, "已陣亡");
        if (deadOnSky)
        {
            this.setCantHurt(true, "已陣亡");
            this.setCloseGravity(true, "陣亡時不掉落設定");
        }
        if (playUniteDeadBehavior == false)
            return;

        if (isBoss)
        {
            this.setCantHurt(true, "已陣亡");
            GameCameraFollow.Inst.playSlowMotionFx(10, _deadSlowMotionFxDatas);
            //撥放速度線
            float playSec = 0;
            // Speed lines last as long as the summed playSec values, for example 0.3 + 2 = 2.3;
            // with no data or a total of 0, they last 0.3 s.
            if (_deadSlowMotionFxDatas != null && _deadSlowMotionFxDatas.Length > 0)
            {
                for (int i = 0; i < _deadSlowMotionFxDatas.Length; i++)
                {
                    playSec += _deadSlowMotionFxDatas[i].playSec;
                }
            }
            if (playSec <= 0)
            {
                playSec = 0.3f;
            }
            SpeedLineFx.PlaySpeedLineFx_ByMapObj(playSec, CacheTransform.position);
        }
        else
        {
            if (aiControl != null)
            {
                // int.MaxValue priority keeps the AI disabled whatever other keys say.
                aiControl.enabledVal.setData("執行通用陣亡行為中", int.MaxValue, false);
            }
            if (CacheGameObject.activeInHierarchy)
            {
                StartCoroutine(playDeadFx());
            }
        }
    }

    /// <summary>
    /// Waits 3 s for sky deaths; otherwise it polls every 0.1 s until the body lies on the ground.
    /// It then plays the death effect and spends 3 s fading. Subtracting white lowers alpha by
    /// about 1 per second, so a fully opaque body becomes clear in about 1 s and then turns
    /// kinematic. Finally it destroys the monster.
    /// </summary>
    IEnumerator playDeadFx()
    {
        if (deadOnSky)
        {
            yield return new WaitForSeconds(3f);
        }
        else
        {
            while (!isDeadAtGround)
            {
                yield return new WaitForSeconds(_HurtFxColorSec);
            }
        }
        this.setCantHurt(true, "已陣亡");
        if (isMonster)
        {
            playFxBySelfSetting("FX_Die");
        }
        float timeOutTime = Time.time + 3f;
        while (Time.time < timeOutTime)
        {
            if (animCtrl.alpha > 0)
            {
                animCtrl.color -= Color.white * Time.deltaTime;
            }
            else
            {
                if (!nowIsKinematic)
                {
                    isKinematicVal.setData("已陣亡", int.MaxValue, true);
                }
            }
            yield return new WaitForEndOfFrame();
        }
        destroyMonster();
    }

    void This_onStrTurnRound()
    {
        checkAndSetMotion();
    }

    public void destroyMonster()
    {
        // Destroys the whole GameObject and this component together.
        Destroy(CacheGameObject);
        Destroy(this);
    }

    protected override void _onDestroy()
    {
        if (Application.isPlaying)
        {
            OnDestroy__Hurt();
        }
        base._onDestroy();
    }

    protected override void _onUpdate()
    {
        if (Application.isPlaying)
        {
            // Setting HP to 0 with the fail flag raised ends a flee mob that outlasted its
            // run-away time.
            if (isFleeMob && !isDead && (Time.time - bornTime) >= fleeMobRunAwaySecVal.getDataByMaxPriority())
            {
                GameGlobal.m_bFightIsFail = true;
                isRunAway = true;
                monsterStatus.SetHp(0, false, false, false);
            }

            if (isDead && (Time.time - _onDeadTime) >= _MaxLeaveHeroSec)
            {
                this.setCantHurt(true, "已陣亡");
            }
            // The boss event fires once, after the fall animation. If the body cannot land because
            // layer 12 collisions are ignored, it is kinematic or gravity is off, the event fires
            // after 2 s. Otherwise it fires on the AP105_ground animation, with a 5 s fallback.
            // The guard flag is set only when listeners exist.
            if (isBoss && isDead && !_bossDeadEventRaised)
            {
                if (OnBossDeadAndPlayedGroundAnim != null)
                {
                    bool invoked = false;
                    if (Physics2D.GetIgnoreLayerCollision(CacheGameObject.layer, 12) || isKinematicVal.getDataByMaxPriority() || isClosedGravity)
                    {
                        if (Time.time - _onDeadTime > 2f)
                        {
                            invoked = true;
                            OnBossDeadAndPlayedGroundAnim();
                        }
                    }
                    else if (nowAnimName == AnimNameEnum.AP105_ground.ToString())
                    {
                        invoked = true;
                        OnBossDeadAndPlayedGroundAnim();
                    }
                    if (!invoked && Time.time - _onDeadTime > 5f)
                    {
                        invoked = true;
                        OnBossDeadAndPlayedGroundAnim();
                    }
                    _bossDeadEventRaised = invoked;
                }
            }

            onUpdate__FixPos();
        }
        else
        {
            // Ticking this inspector box in the editor fills a sample slow-motion sequence and
            // unticks itself.
            if (_useSampleSlowMotionFxData)
            {
                _useSampleSlowMotionFxData = false;
                _deadSlowMotionFxDatas = new SlowMotionFxData[] {
                    new SlowMotionFxData(0.3f, 0f),
                    new SlowMotionFxData(2, 0.05f),
                    new SlowMotionFxData(0.5f, _HurtFxColorSec),
                    new SlowMotionFxData(0.5f, HurtTime),
                    new SlowMotionFxData(0.4f, 0.3f),
                    new SlowMotionFxData(HurtTime, 0.4f),
                    new SlowMotionFxData(HurtTime, 0.6f),
                    new SlowMotionFxData(HurtTime, 0.8f),
                };
            }
        }
        onUpdate__HitAtk();
        base._onUpdate();
    }

    protected override void _onFixedUpdate()
    {
        base._onFixedUpdate();
        if (Application.isPlaying)
        {
            FixedUpdate__Hurt();
            // Raised on every physics step for each monster in play mode, after hurt timing has
            // been updated.
            if (OnMonsterFixedUpdate != null)
                OnMonsterFixedUpdate(this);
        }
    }

    #endregion

    /// <summary>
    /// While no skill is running, it works out whether the AI may act and whether a boss talk is
    /// pending. It changes the cant-hurt key only when the talk state flips. It then disables the
    /// AI at priority 10, clearing the current AI row and initiativeMotion, or removes that key.
    /// Any active AI is ticked even during a skill.
    /// </summary>
    protected override void _onCheckAI()
    {
        if (aiControl != null && !executingSkill)
        {
            bool canCtrl = true;
            bool showTalk = false;
            if (isMonster)
            {
                if (GameGlobal.m_bUncontrollable)
                {
                    canCtrl = false;
                }
            }
            if (_waitBossTalk && GameGlobal.m_bBossWaitTalk)
            {
                showTalk = true;
                canCtrl = false;
            }
            else if (isBoss && GameGlobal.m_bBossWaitTalk)
            {
                showTalk = true;
                canCtrl = false;
            }
            if (_nowWaitingBossTalk != showTalk)
            {
                _nowWaitingBossTalk = showTalk;
                if (_nowWaitingBossTalk)
                {
                    this.setCantHurt(true, "等待Boss對話中");
                }
                else
                {
                    this.setCantHurt(false, "等待Boss對話中");
                }
            }
            if (canCtrl)
            {
                if (!aiControl.enabled)
                {
                    aiControl.enabledVal.removeData("主角無法控制中");
                }
            }
            else
            {
                if (aiControl.enabled)
                {
                    aiControl.enabledVal.setData("主角無法控制中", 10, false);
                    //關閉原有行為
                    aiControl.setNowAiRow(null);
                    initiativeMotion = null;
                }
            }
        }
        if (aiControl != null)
        {
            if (aiControl.isActiveAndEnabled)
            {
                aiControl.onFixedUpdate();
            }
        }
    }
    //固 子彈牆 使用的
    public static NewMonsterControl GetPreCreateMonster(OBRERIX.CW.MonsterStatus creater, int monsterId, bool useAi = true)
    {
        // Delegates to MonsterPreCreater, which may return an already created monster instead of
        // building a new one.
        return MonsterPreCreater.Inst.getOrCreateMonster(creater, monsterId, useAi);
    }
    public static NewMonsterControl GetPreCreateMonster(OBRERIX.CW.MonsterStatus creater, OBRERIX.CW.MonsterDataNode monsterData, bool useAi = true)
    {
        return MonsterPreCreater.Inst.getOrCreateMonster(creater, monsterData, useAi);
    }

    public static NewMonsterControl CreatMonster(OBRERIX.CW.MonsterStatus creater, int monsterId, bool useAi = true)
    {
        return CreatMonster(creater, DataSingleton<OBRERIX.CW.MonsterDataManager>.Inst.GetMonsterDataNode(monsterId), useAi);
    }
    public static NewMonsterControl CreatMonster(OBRERIX.CW.MonsterStatus creater, OBRERIX.CW.MonsterDataNode monsterData, bool useAi = true)
    {
        // Instantiates the prefab for the data row; returns null if no GameObject is made or it
        // has no NewMonsterControl.
        GameObject monsterGo = ResourceManager.CreatMonsterGo(monsterData);
        if (monsterGo == null)
        {
            return null;
        }
        monsterGo.name += "_" + monsterData.ID.ToString();
        monsterGo.tag = "Monster";
        monsterGo.layer = 14;
        monsterGo.SetActive(true);

        NewMonsterControl monsterControl = monsterGo.GetComponent<NewMonsterControl>();
        if (monsterControl == null)
        {
            Debug.LogError("怪物建立失敗 " + monsterData.ID);
            return null;
        }
        // Fields are written directly, which bypasses the setters' status checks; assigning
        // monsterID clears any row cached while the prefab was activating.
        monsterControl.creater = creater;
        monsterControl.monsterID = monsterData.ID;
        monsterControl._createAiControlWhenStart = useAi;
        return monsterControl;
    }

    public override GameTagEnum objTag
    {
        get
        {
            return GameTagEnum.Monster;
        }
    }

    /// <summary>
    /// Raised at most once per boss death, from _onUpdate, after the fall animation or its timeout.
    /// </summary>
    public static event System.Action OnBossDeadAndPlayedGroundAnim;

    public static event System.Action<NewMonsterControl> OnMonsterFixedUpdate;
}
