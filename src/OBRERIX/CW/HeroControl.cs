/*
 * Drives one playable hero in a 2D Unity scene. Input handlers such as Walk, Jump, Dash,
 * AtkTypeCheck and DefenseSkill set state flags, animator flags and a signed horizontal code m_fX.
 * FixedUpdate turns that code into Rigidbody2D velocity and runs the airborne and platform checks.
 * Animation events come back through PlayAnimationEnd, FX, FXS, FXN, CTO, SE and DOT to advance
 * combos, spawn effects, arm hit boxes and restore gravity. Facing, debuff type and control locks
 * are shared with the PlayerStatus singleton and GameGlobal statics. Collision between the Player
 * and Terrace layers is switched globally so the hero can pass through platforms.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using OBRERIX.CW.UI;
using Spine;
using Spine.Unity;

namespace OBRERIX.CW
{
    public class HeroControl : CacheGobjTranComponent
    {
        /// <summary>
        /// 操作人物的Spine Unity動畫部分
        /// </summary>
        private SkeletonAnimator m_SkeletonAnimator;

        /// <summary>
        /// 人物的動畫
        /// </summary>
        private Animator m_animator;

        /// <summary>
        /// 人物的物理系統
        /// </summary>
        private Rigidbody2D m_PlayRigidbody2D;

        /// <summary>
        /// 人物要使用的基礎資料
        /// </summary>
        private CharacterBaseNode m_characterPlayer;

        /// <summary>
        /// 音效
        /// </summary>
        private AudioSource m_AudioSource;

        /// <summary>
        /// 地板偵測點
        /// </summary>
        private Transform m_GroundCheck;

        /// <summary>
        /// Top of the vertical probe. JumpIngCheck and WalkDownCheck cast from here to m_FootCheck
        /// to detect a platform still overlapping the body, and DownJumpingCheck casts from here to
        /// m_GroundCheck.
        /// </summary>
        private Transform m_HeadCheck;

        /// <summary>
        /// Start of the landing probe. The airborne checks cast from here down to m_GroundCheck,
        /// while the grounded checks in FixedUpdate cast from the hero's own position instead.
        /// </summary>
        private Transform m_FootCheck;

        /// <summary>
        /// 陰影
        /// </summary>
        private Transform m_Shadow;

        /// <summary>
        /// 人物閃避的特效
        /// </summary>
        private GameObject m_goDefenseFx;

        #region Public

        /// <summary>
        /// 武器
        /// </summary>
        public GameObject m_Weapon;

        /// <summary>
        /// x軸初速度
        /// </summary>
        public float m_fX;

     
        /// <summary>
        /// 走路速度
        /// </summary>
        public float m_fWalkVelocity;

        /// <summary>
        /// 跑步速度
        /// </summary>
        public float m_fRunVelocity;

        /// <summary>
        /// Horizontal speed FixedUpdate uses while the magnitude of m_fX is 1.5, the code that Dash
        /// and DashAtk set.
        /// </summary>
        public float m_fSprintAtk1;

        /// <summary>
        /// Horizontal speed used while the magnitude of m_fX is 1.51. PlayAnimationEnd(5) sets that
        /// code when the character's m_bDashCombo lets the dash attack chain into its second stage.
        /// </summary>
        public float m_fSprintAtk2;

        /// <summary>
        /// 地面第1下攻擊的移動速度
        /// </summary>
        public float m_fAtkVelocity;

        /// <summary>
        /// 地面第2下攻擊的移動速度
        /// </summary>
        public float m_fAtk2Velocity;

        /// <summary>
        /// 地面第3下攻擊的移動速度
        /// </summary>
        public float m_fAtk3Velocity;

        /// <summary>
        /// 地面第4下攻擊的移動速度
        /// </summary>
        public float m_fAtk4Velocity;

        /// <summary>
        /// 技能向上攻擊的移動速度
        /// </summary>
        public float m_fAtkUpVelocity;

        /// <summary>
        /// 技能向下攻擊的移動速度
        /// </summary>
        public float m_fAtkdownVelocity;

        /// <summary>
        /// 衝刺攻擊的速度
        /// </summary>
        public float m_fSprintVelocity;

        /// <summary>
        /// 衝刺時的攻擊的最後移動速度
        /// </summary>
        public float m_fRunStopVelocity;

        /// <summary>
        /// 被攻擊後的移動速度
        /// </summary>
        public float m_fRepelVelocity;

        /// <summary>
        /// 跳躍的高度
        /// </summary>
        public float m_fJumpForce;

        /// <summary>
        /// 二段跳躍的高度
        /// </summary>
        public float m_fDJumpForce;

        #endregion

        #region Private

        /// <summary>
        /// 是否為在城市
        /// </summary>
        private bool m_bCity;

        /// <summary>
        /// 面向 true=面向攝影機  false=背向攝影機
        /// </summary>
        private bool m_bFace;

        /// <summary>
        /// 是否為閃避時的狀態
        /// </summary>
        private bool m_bThrough;

        /// <summary>
        /// 收集時的狀態
        /// </summary>
        private bool m_bCrouch;

        /// <summary>
        /// 是否碰到地板
        /// </summary>
        private bool m_bGrounded;

        /// <summary>
        /// True while the hit-shake tween from MonsterHit runs. ShakeEnd clears it, and until then
        /// a new hit tints the hero but does not restart the tween.
        /// </summary>
        private bool m_bShake;

        /// <summary>
        /// Set by MonsterHit together with m_fChangeTime. FixedUpdate restores the skeleton to
        /// white once more than 0.1 seconds have passed.
        /// </summary>
        private bool m_bChangeColor;

        /// <summary>
        /// True during a skill, dodge, dash attack or hammer plunge, and it blocks most other
        /// input. Update calls AinmationEnd once the animator has cleared every skill flag it
        /// watches while this is still set.
        /// </summary>
        private bool m_bUseSkill;

        /// <summary>
        /// 跳
        /// </summary>
        private bool m_bJumping;

        /// <summary>
        /// 二段跳
        /// </summary>
        private bool m_bDJumping;

        /// <summary>
        /// 是否往下跳
        /// </summary>
        private bool m_bDownJump;

        /// <summary>
        /// 是否為往下走
        /// </summary>
        private bool m_bWalkDown;

        /// <summary>
        /// 是否在開始往下墜落
        /// </summary>
        private bool m_bDown;

        /// <summary>
        /// 一開始碰撞到地板
        /// </summary>
        private bool m_bJumpTouch;

        /// <summary>
        /// 下跳時碰觸平台狀況
        /// </summary>
        private bool m_bDownTouch;

        /// <summary>
        /// 在跳躍時跑步
        /// </summary>
        private bool m_bJumpRun;

        /// <summary>
        /// 在對話狀態 主角停止
        /// </summary>
        private bool m_bJumpWalk;

        /// <summary>
        /// 按著往下
        /// </summary>
        private bool m_bPressDown;

        /// <summary>
        /// 按著往上
        /// </summary>
        private bool m_bUpDown;

        /// <summary>
        /// 按著往左
        /// </summary>
        private bool m_bLeftDown;

        /// <summary>
        /// 按著往右
        /// </summary>
        private bool m_bRight;

        /// <summary>
        /// True between a finished ground-combo hit and the next one. FixedUpdate drops it and
        /// resets m_iAtkIndex to 1 if 0.4 seconds pass after m_fClearTime with no attack running.
        /// </summary>
        private bool m_bAtkConnect;

        /// <summary>
        /// 能夠撥放跳躍攻擊判斷用數值
        /// </summary>
        private bool m_bJumpAtk;

        private bool m_bEffectOnBone;

        /// <summary>
        /// 倒地狀態
        /// </summary>
        public bool m_bKoDownAndDead;

        /// <summary>
        /// 在移動平台上 
        /// </summary>
        public bool m_bOnMoveTerrace;

        /// <summary>
        /// 在平台上
        /// </summary>
        public bool m_bOnTerrace;

        /// <summary>
        /// 是否為遊戲開始取得武器
        /// </summary>
        public bool m_bStartGetWeapon;

        /// <summary>
        /// Set by Dash and cleared by AinmationEnd, ReSetAni, Dead, KoFlyDown, WalkDown or
        /// ChangeModel. While it is set, Walk, Jump, Dash and the defense input are ignored, and
        /// AtkTypeCheck turns an attack press into DashAtk.
        /// </summary>
        private bool m_bSprint;

        /// <summary>
        /// Set by PlayAnimationEnd(10) when the dash slows into its stop animation at code 0.6. A
        /// plain attack pressed then is ignored, unless m_bSprint is still set, in which case it
        /// goes to DashAtk, which clears this flag.
        /// </summary>
        private bool m_bRunStop;

        /// <summary>
        /// 是否能按到攻擊判斷用數值
        /// </summary>
        private bool m_bAtk;

        /// <summary>
        /// 倒地起飛中
        /// </summary>
        private bool m_bKoFly;

        /// <summary>
        /// 面向
        /// </summary>
        private int m_iFace;

        /// <summary>
        /// 是否要直接離開場景
        /// </summary>
        private bool m_bOnMovePoint;

        /// <summary>
        /// Boss flag for the stored exit point. UpStatus copies it into GameGlobal.m_bBoss when
        /// pressing up triggers the scene move.
        /// </summary>
        private bool m_bBoss;

        /// <summary>
        /// Set through SetAfterMoveStatus. SetMoveScene and WalkDown use it to treat the arrival
        /// position as a platform.
        /// </summary>
        private bool m_bMoveOnTerrace;

        /// <summary>
        /// Destination position for the stored exit point, passed to UIMove.Show by UpStatus.
        /// </summary>
        private Vector3 m_Pos;

        /// <summary>
        /// Scene name paired with m_Pos. Both are filled only by SetInUotSideMovePoint.
        /// </summary>
        private string m_strSceneName;

        /// <summary>
        /// Bit mask of physics layers 12 and 13, built in Start and used by the shadow, landing and
        /// floor casts.
        /// </summary>
        private int m_iLayerMask;

        /// <summary>
        /// Selects which jump-attack animation comes next, 1 to 3. PlayAnimationEnd(3) advances it
        /// and wraps 3 back to 1, and landing or ChangeModel resets it to 1.
        /// </summary>
        private int m_iJumpAtkIndex;

        /// <summary>
        /// Selects which ground-combo hit Atk plays next, 1 to 4. PlayAnimationEnd(2) advances it
        /// from 1 to 3 and resets it to 1 after hit 4.
        /// </summary>
        private int m_iAtkIndex;

        /// <summary>
        /// Character number parsed in Start from the last character of the active character ID. It
        /// serves as a 1-based index into the three skill ID arrays.
        /// </summary>
        private int m_iPlayerID;

        /// <summary>
        /// Index of the current copy while FXS spawns several instances of one effect. FX reads it
        /// together with m_iEffectCount to spread the copies' angles.
        /// </summary>
        private int m_iEffectIndex;

        /// <summary>
        /// Number of copies requested by the last FXS call. FX keeps reading this value until FXS
        /// sets a new one.
        /// </summary>
        private int m_iEffectCount;

        /// <summary>
        /// Big-skill base IDs indexed by m_iPlayerID - 1. The skill level is added to the base ID
        /// before its MP cost is looked up, in the up-direction branch of DefenseSkill.
        /// </summary>
        private int[] m_aiBigSkillID = new int[] { 11000, 21000, 31000, 41000 };

        /// <summary>
        /// Up-attack base IDs, indexed the same way and read by UpAtk.
        /// </summary>
        private int[] m_aiSkillID1 = new int[] { 11100, 21100, 31100, 41100 };

        /// <summary>
        /// Down-attack base IDs, indexed the same way and read by DownAtk.
        /// </summary>
        private int[] m_aiSkillID2 = new int[] { 10900, 20900, 30900, 40900 };

        /// <summary>
        /// Time the last ground-combo hit finished. FixedUpdate compares it against a 0.4-second
        /// window.
        /// </summary>
        private float m_fClearTime;

        /// <summary>
        /// Time of the last MonsterHit tint, used to restore the skeleton colour after 0.1 seconds.
        /// </summary>
        private float m_fChangeTime;

        /// <summary>
        /// Lifetime in seconds for the next FX instance. It starts at 3, takes the value of each
        /// EffectData.m_fLifeSpan it meets, and otherwise keeps the last value.
        /// </summary>
        private float m_fSurviveTime;

        /// <summary>
        /// Vertical velocity sampled in the previous physics step while the hero is inside a
        /// platform. A value of 0 means no sample yet, which is why each check that finishes resets
        /// it to 0.
        /// </summary>
        private float m_fPreviousY;

        /// <summary>
        /// 記錄跳躍開始時的Y軸數值
        /// </summary>
        private float m_fJumpStartY;

        /// <summary>
        /// Backing field for m_bOnGround. Write it through the property so that listeners hear
        /// about the change.
        /// </summary>
        private bool m_bOnGroundPrivate;

        public bool m_bOnGround
        {
            get
            {
                return this.m_bOnGroundPrivate;
            }

            set
            {
                // Only perform updates if the value is changed.
                if (this.m_bOnGroundPrivate == value)
                {
                    return;
                }

                // Set and notify listeners.
                this.m_bOnGroundPrivate = value;
                if (OnChangeGroundState != null)
                {
                    OnChangeGroundState();
                }
            }
        }

        /// <summary>
        /// The event is static, so subscribers hear ground-state changes from every HeroControl
        /// instance. A handler is not told which hero changed.
        /// </summary>
        public static event Action OnChangeGroundState;

        #endregion

        /// <summary>
        /// 是否能按到攻擊
        /// </summary>
        public bool IsAtk
        {
            get
            {
                return m_bAtk;
            }
        }

        /// <summary>
        /// 外部變更
        /// </summary>
        public List<GameObject> m_HitBoxList = new List<GameObject>();

        /// <summary>
        /// Collider-data objects that CTO searches by name. Each should carry a ColliderData whose
        /// colliderGo names an entry of m_HitBoxList.
        /// </summary>
        public List<GameObject> m_TestCollData = new List<GameObject>();

        /// <summary>
        /// Platform collider under the hero. FloorCheck sets it, and LeaveTerrace and
        /// LeaveOnMoveTerrace clear it.
        /// </summary>
        public BoxCollider2D m_StandTerraceObj;

        /// <summary>
        /// 控制 DOT 持續特效 生存期間
        /// </summary>
        private GameObject m_goDOTEffect;

        /// <summary>
        /// 男性人物打序號9的特效技能
        /// </summary>
        private GameObject m_goEffect;

        void Awake()
        {
            // Components are fetched once here, and later methods use these fields directly.
            m_SkeletonAnimator = GetComponent<SkeletonAnimator>();
            m_animator = GetComponent<Animator>();
            m_PlayRigidbody2D = GetComponent<Rigidbody2D>();
            m_AudioSource = GetComponent<AudioSource>();

            // The probe transforms are looked up by child name. Renaming one of these children in
            // the prefab breaks the ground and landing casts.
            m_GroundCheck = transform.Find("GroundCheck");
            m_HeadCheck = transform.Find("HeadCheck");
            m_FootCheck = transform.Find("FootCheck");
            m_Shadow = transform.Find("Shadow");

            // The dodge effect starts hidden. DefenseSkill shows it and AinmationEnd hides it
            // again.
            m_goDefenseFx = transform.Find("FX_Defense").gameObject;
            if (m_goDefenseFx != null)
            {
                m_goDefenseFx.SetActive(false);
            }
            else {
                Debug.LogError("一開始 沒防禦特效");
            }
        }

        // Use this for initialization
        void Start()
        {
            // Clears the motion flags. m_bOnGround is written through its property, so listeners
            // may get one change event here.
            m_bJumping = false;
            m_bDJumping = false;
            m_bDownJump = false;
            m_bWalkDown = false;
            m_bOnMoveTerrace = false;
            m_bGrounded = false;
            m_bOnGround = true;
            m_bUseSkill = false;
            m_bKoDownAndDead = false;

            // Copies that are not tagged Player are switched off at once. They are marked as
            // already armed, so they never play the weapon pickup.
            if (!gameObject.CompareTag("Player"))
            {
                m_bStartGetWeapon = true;
                gameObject.SetActive(false);
            }
            else
            {
                // For the Player-tagged object, the one named after the illusion character also
                // skips the weapon pickup.
                if (gameObject.name.Equals(PlayerStatus.m_Instance.m_strUseCharIllusionID))
                {
                    m_bStartGetWeapon = true;
                }
            }

            // Takes the last character of the active ID, so "C003" gives 3. int.Parse throws if
            // that character is not a digit.
            m_iPlayerID = int.Parse(PlayerStatus.m_Instance.m_strUseCharID.Substring(PlayerStatus.m_Instance.m_strUseCharID.Length - 1, 1));

            // Only the active character or its illusion receives character data from PlayerStatus.
            if (gameObject.name.Equals(PlayerStatus.m_Instance.m_strUseCharID) ||
                gameObject.name.Equals(PlayerStatus.m_Instance.m_strUseCharIllusionID))
            {
                m_characterPlayer = PlayerStatus.m_Instance.GetChar(PlayerStatus.m_Instance.m_strUseCharID);

                if (gameObject.name.Equals(PlayerStatus.m_Instance.m_strUseCharID))
                {
                    // For any active character other than C003 the weapon skin is applied. C003
                    // only stores its weapon data in PlayerStatus and keeps its current skin.
                    if (!PlayerStatus.m_Instance.m_strUseCharID.Equals("C003"))
                    {
                        SetWeaponData();
                    }
                    else
                    {
                        WeaponDataNode weaponDataNode = WeaponDataManager.Singleton.GetWeaponDataNode(m_characterPlayer.m_strCharID, m_characterPlayer.m_iWeaponGrade, m_characterPlayer.m_iWeaponLevel);
                        PlayerStatus.m_Instance.m_WeaponData = weaponDataNode;
                    }
                }
            }

            // Turns off Player-Terrace collisions for every object on those layers, not just this
            // hero. The landing checks switch them back on.
            Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Player"), LayerMask.NameToLayer("Terrace"), true);
            m_iLayerMask = 1 << 12 | 1 << 13;

            m_bAtk = false;
            m_bUpDown = false;
            m_bPressDown = false;

            // Both combos start from their first hit, and effects default to a 3-second lifetime.
            m_iAtkIndex = 1;
            m_iJumpAtkIndex = 1;
            m_fSurviveTime = 3f;
            m_fClearTime = 0f;

            //特例刪除
            if (GameGlobal.m_iStageID == 31103 || GameGlobal.m_iStageID == 31106)
            {
                // For these two stage IDs the scene-change fall flag is raised at start. While it
                // is set, ReSetAni skips the rebind. The first landing or MoveSceneRun clears it.
                GameGlobal.m_bChangeSceneDown = true;
            }
        }

        /// <summary>
        /// 設定武器的外觀，包含使用素材的檢查檢查。
        /// </summary>
        private void SetWeaponData()
        {
            // Without character data the default skin is used.
            if (m_characterPlayer == null)
            {
                m_SkeletonAnimator.initialSkinName = "default";
            }
            else {
                //顯示人物外觀 顯示新武器
                WeaponDataNode weaponDataNode = WeaponDataManager.Singleton.GetWeaponDataNode(m_characterPlayer.m_strCharID, m_characterPlayer.m_iWeaponGrade, m_characterPlayer.m_iWeaponLevel);
                PlayerStatus.m_Instance.m_WeaponData = weaponDataNode;

                // The weapon's icon name doubles as the Spine skin name. A name the skeleton data
                // lacks falls back to the default skin instead of failing.
                if (weaponDataNode != null)
                {
                    //檢查武器是否有效？」(weaponDateNode skin name)
                    if (m_SkeletonAnimator.skeleton.Data.FindSkin(weaponDataNode.WeaponIcon) == null)
                    {
                        Debug.LogError("沒有指定的 skin name：" + weaponDataNode.WeaponIcon + "，將使用 default skin");

                        m_SkeletonAnimator.initialSkinName = "default";
                    }
                    else
                    {
                        m_SkeletonAnimator.initialSkinName = weaponDataNode.WeaponIcon;
                    }
                }
                else
                {

                    m_SkeletonAnimator.initialSkinName = "default";
                }
            }

            // initialSkinName only takes effect when the SkeletonAnimator rebuilds, so Reset is
            // called after the skin is chosen.
            m_SkeletonAnimator.Reset();

        }

        /// <summary>
        /// 倉頡武器的檢查機制
        /// </summary>
        public void WeaponVisible()
        {
            // For C003 or SC003 the weapon is shown and its BallMove is started with true for this
            // hero. For every other character the ball is moved with false and the weapon object
            // is hidden.
            if (m_Weapon != null)
            {
                m_Weapon.SetActive(true);
                BallMove ballMove = m_Weapon.GetComponentInChildren<BallMove>();
                if (gameObject.name.Equals("C003") || gameObject.name.Equals("SC003"))
                {
                    if (ballMove != null)
                    {
                        ballMove.Move(true, gameObject, 0);
                    }
                }
                else
                {
                    if (ballMove != null)
                    {
                        ballMove.Move(false, gameObject, 0);
                    }
                    m_Weapon.SetActive(false);
                }
            }
            else
            {
                Debug.LogError("場景沒有倉頡武器");
            }
        }

        /// <summary>
        /// 判斷目前在場景還是在城市
        /// </summary>
        public void CheckInOutCity()
        {
            // The four listed scene names count as the city. There, control is handed back, the
            // weapon pickup is skipped and the UI is shown at once.
            if (Application.loadedLevelName.Equals("ST0001") || Application.loadedLevelName.Equals("ST0002") || Application.loadedLevelName.Equals("ST0003") || Application.loadedLevelName.Equals("ST0004"))
            {
                GameGlobal.m_bUncontrollable = false;
                m_bStartGetWeapon = true;
                m_animator.SetBool("City", true);
                m_bCity = true;
                ShowUI();
            }
            else
            {
                m_animator.SetBool("City", false);
                // Outside the city, a hero that is already grounded plays the weapon pickup now.
                // An airborne hero clears m_bStartGetWeapon instead, so jumpOnGround or
                // FixedUpdate plays the pickup on landing.
                m_bGrounded = Physics2D.Linecast(transform.position, m_GroundCheck.position, m_iLayerMask);
                if (m_bGrounded)
                {
                    m_animator.SetBool("GetWp", true);
                    ShowUI();
                }
                else
                {
                    m_bStartGetWeapon = false;
                }

                // Outside test mode, controls are locked here. Within this class,
                // PlayAnimationEnd(6) is one place that releases them.
                if (!PlayerStatus.m_Instance.m_bTest)
                {
                    GameGlobal.m_bUncontrollable = true;
                }
                m_bCity = false;

                if (!GameGlobal.m_bInTower)
                {
                    Game.UI.Get<UIControl>().ShowStageName();
                }
                PlayerStatus.m_Instance.m_fNowStageLessTime = Time.time;

                StageDataNode stageDataNode = Game.StageData.GetStageDataNode(GameGlobal.m_iStageID);
                // The flag is written on every stage entry, so a value from a previous stage never
                // carries over.
                if (stageDataNode.m_iStageMilieu == 0)
                {
                    PlayerStatus.m_Instance.m_bCantLsee = true;
                }
                else
                {
                    PlayerStatus.m_Instance.m_bCantLsee = false;
                }
            }
        }

        /// <summary>
        /// 重置倉頡顯示
        /// </summary>
        public void ChangeEnd()
        {
            // Only the C003 and SC003 heroes own ball weapons. Every BallMove under the weapon,
            // including inactive ones, is restarted and has its trail shown.
            if (gameObject.name.Equals("C003") || gameObject.name.Equals("SC003"))
            {
                m_Weapon.SetActive(true);
                BallMove[] ballMove = m_Weapon.GetComponentsInChildren<BallMove>(true);
                for (int i = 0; i < ballMove.Length; i++)
                {
                    ballMove[i].Move(true, gameObject, 0);
                    ballMove[i].SetTrailVisible(true);
                }
            }
        }

        /// <summary>
        /// 換人物的時候把所有使用到的狀態被退掉
        /// </summary>
        public void ChangeModel()
        {
            // Clears the action state of the outgoing form. Gravity is switched off, both combo
            // counters return to 1, and the ball weapon is hidden if it is shown. Gravity comes
            // back through ChangeModelOpenWeight, ReSetIllusion or PlayAnimationEnd(1).
            AnimationRebind();
            m_PlayRigidbody2D.gravityScale = 0;

            m_bAtk = false;
            m_bUseSkill = false;

            m_animator.SetBool("City", false);
            m_bCity = false;

            m_iAtkIndex = 1;
            m_iJumpAtkIndex = 1;

            m_fSurviveTime = 3f;
            m_fClearTime = 0f;
            m_fX = 0;

            m_bKoFly = false;
            m_bJumpAtk = false;
            m_bSprint = false;
            m_bRunStop = false;
            m_bDJumping = false;
            m_bAtkConnect = false;

            // The trail is hidden before the weapon object is disabled.
            if (m_Weapon.activeSelf)
            {
                m_Weapon.GetComponentInChildren<BallMove>().SetTrailVisible(false);
                m_Weapon.SetActive(false);
            }
        }

        /// <summary>
        /// 跳躍判斷式
        /// </summary>
        public bool CheckJump()
        {
            // The airborne test used by DefenseSkill, BigSkill, Dash and the illusion check. It
            // reads the animator's JumpIng flag, not m_bJumping.
            return m_animator.GetBool("JumpIng");
        }

        /// <summary>
        /// 使用化身大絕
        /// </summary>
        public bool CheckIllusionBigSkillUse()
        {
            // Invulnerability is raised before the check. It is dropped again, together with
            // m_bChangeBigSkill, when the hero is airborne, attacking or using a skill, so a true
            // result leaves the hero invulnerable.
            GameGlobal.m_bCantHurt = true;

            if (CheckJump() || this.m_bAtk || this.m_bUseSkill)
            {
                GameGlobal.m_bChangeBigSkill = false;
                GameGlobal.m_bCantHurt = false;
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// 任務介紹狀態
        /// </summary>
        public void SetInCity()
        {
            // Only the animator flag is set here. m_bCity, which the jump and landing code use to
            // set City again, is left unchanged.
            m_animator.SetBool("City", true);
        }

        /// <summary>
        /// 多重特效呼叫檢查
        /// </summary>
        public void FXS(string strMsg)
        {
            // Expects "name,count", such as "FX_A,3", which spawns FX_A three times with
            // m_iEffectIndex set to 0, 1 and 2 so that FX can fan out flying copies. A message
            // without a comma makes strFXN[1] throw.
            string[] strFXN = strMsg.Split(new char[] { ',' });
            m_iEffectIndex = 0;
            m_iEffectCount = int.Parse(strFXN[1]);
            for (int i = 0; i < m_iEffectCount; i++)
            {
                m_iEffectIndex = i;
                FX(strFXN[0]);
            }
        }

        /// <summary>
        /// 單個特效呼叫分類
        /// </summary>
        public void FXN(string strMsg)
        {
            // Each comma-separated name is spawned once. The fan-out fields keep whatever values
            // the last FXS call left in them.
            string[] strFXN = strMsg.Split(new char[] { ',' });
            for (int i = 0; i < strFXN.Length; i++)
            {
                FX(strFXN[i]);
            }
        }

        /// <summary>
        /// 單個特效呼叫
        /// </summary>
        public void FX(string strMsg)
        {
            GameObject go = null;
            // Animation event strings can carry a trailing newline. Everything from the newline
            // onward is dropped before the name is used as an asset key.
            int iSubStr = strMsg.IndexOf("\n");
            if (iSubStr > -1)
            {
                strMsg = strMsg.Substring(0, iSubStr);
            }

            // Loads the prefab named "<name>.prefab" from the Fx bundle. If the prefab is missing,
            // the error is logged and nothing is spawned.
            GameObject prefab = Game.AssetBundle.Load("Fx", strMsg + ".prefab") as GameObject;
            if (prefab == null)
            {
                Debug.LogError("抓不到特效");
                return;
            }
            // The effect is spawned as a child at the hero's origin, so it follows the hero unless
            // the EffectData below detaches it.
            go = Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
            go.name = prefab.name;
            go.transform.parent = gameObject.transform;
            go.transform.localPosition = Vector3.zero;
            // This effect is dropped onto the Ground layer under the CD-215_2 hit box. A ray is
            // cast 50 units down, and if it misses, 10 units up. Only the y position of the hit
            // object is used.
            if (strMsg.Equals("C004_FXE215-2"))
            {


                for (int i = 0; i < m_HitBoxList.Count; i++)
                {
                    if (m_HitBoxList[i].name.Equals("CD-215_2"))
                    {
                        Vector3 vHitBox = m_HitBoxList[i].gameObject.transform.position;
                        RaycastHit2D hit = Physics2D.Raycast(vHitBox, -Vector2.up, 50, 1 << LayerMask.NameToLayer("Ground"));
                        if (hit.collider == null)
                        {
                            hit = Physics2D.Raycast(vHitBox, Vector2.up, 10, 1 << LayerMask.NameToLayer("Ground"));
                        }
                        if (hit.collider != null)
                        {
                            // Unparenting first makes localPosition a world position, so the
                            // ground height can be written directly before the effect is
                            // reattached.
                            go.transform.parent = null;
                            go.transform.localPosition = new Vector3(go.transform.localPosition.x, hit.transform.localPosition.y, 0);
                            go.transform.parent = gameObject.transform;
                        }
                    }
                }
            }

            // Toggling the object off and on restarts any playback that runs on enable for the
            // fresh instance.
            go.SetActive(false);
            go.SetActive(true);

            EffectData effectData = go.GetComponent<EffectData>();
            float fDir = 0;
            if (effectData != null)
            {
                // Effects not marked m_bRemain are detached and stay in world space instead of
                // following the hero.
                if (!effectData.m_bRemain)
                {
                    go.transform.parent = null;
                }
                // This lifetime feeds the Destroy call at the end of the method.
                m_fSurviveTime = effectData.m_fLifeSpan;
                // Flying effects start at the hit box named by m_strColliderName and are then
                // detached, so they travel independently of the hero.
                if (effectData.m_bFly)
                {
                    for (int i = 0; i < m_HitBoxList.Count; i++)
                    {
                        if (m_HitBoxList[i].name.Equals(effectData.m_strColliderName))
                        {
                            go.transform.parent = m_HitBoxList[i].transform;
                            go.transform.localPosition = Vector3.zero;
                            go.transform.parent = null;
                            break;
                        }
                    }
                    // The angle is chosen this way: if both limits are 0 the effect flies
                    // straight, m_bRandom picks a random angle within the range, and otherwise the
                    // copies from FXS are spread evenly between the limits.
                    if (effectData.m_fMinDir == 0 && effectData.m_fMaxDir == 0)
                    {
                        fDir = 0;
                    }
                    else if (effectData.m_bRandom)
                    {
                        fDir = UnityEngine.Random.Range(effectData.m_fMinDir, effectData.m_fMaxDir);
                    }
                    else
                    {
                        // For example, limits of -30 and 30 with 4 copies give a step of 60 / 3 =
                        // 20, so indices 0 to 3 get -30, -10, 10 and 30. With a single copy no
                        // branch matches and the angle stays 0.
                        if (this.m_iEffectCount > 2)
                        {
                            if (this.m_iEffectIndex == 0)
                            {
                                fDir = effectData.m_fMinDir;
                            }
                            else if (this.m_iEffectIndex == (this.m_iEffectCount - 1))
                            {
                                fDir = effectData.m_fMaxDir;
                            }
                            else
                            {
                                float fMaxTemp = System.Math.Abs(effectData.m_fMaxDir - effectData.m_fMinDir);
                                float fDirTemp = fMaxTemp / (this.m_iEffectCount - 1);
                                fDir = effectData.m_fMinDir + (fDirTemp * this.m_iEffectIndex);
                            }
                        }
                        else if (this.m_iEffectCount == 2)
                        {
                            if (this.m_iEffectIndex == 0)
                            {
                                fDir = effectData.m_fMinDir;
                            }
                            else if (this.m_iEffectIndex == 1)
                            {
                                fDir = effectData.m_fMaxDir;
                            }
                        }
                    }

                    // The flying effect is parented to an active object from UIMove.m_gos. If
                    // several are active, the last one in the array wins.
                    GameObject[] gGo = Game.UI.Get<UIMove>().m_gos;
                    for (int i = 0; i < gGo.Length; i++)
                    {
                        if (gGo[i].activeSelf)
                        {
                            go.transform.parent = gGo[i].transform;
                        }
                    }
                }
                // Non-flying effects get a fixed 180-degree Y turn relative to their parent.
                // Flying ones are mirrored according to m_bFace and tilted on Z by the chosen
                // angle.
                if (!effectData.m_bFly)
                {
                    go.transform.localRotation = Quaternion.Euler(0, 180, 0);
                }
                else
                {
                    if (this.m_bFace)
                    {
                        go.transform.localRotation = Quaternion.Euler(0, 180, fDir);
                    }
                    else
                    {
                        go.transform.localRotation = Quaternion.Euler(0, 0, fDir);
                    }
                }
            }
            else
            {
                go.transform.localRotation = Quaternion.Euler(0, 180, 0);
            }
            // Sound status 1 mutes the effect by disabling every AudioSource inside it.
            if (PlayerStatus.m_Instance.m_iSoundStatus == 1)
            {
                AudioSource[] audioSources = go.GetComponentsInChildren<AudioSource>();
                for (int i = 0; i < audioSources.Length; i++)
                {
                    audioSources[i].enabled = false;
                }
            }

            // Only one C002_FXE216 instance is kept. A new one destroys the previous one before
            // taking its place.
            if (strMsg.Equals("C002_FXE216"))
            {
                if (m_goEffect != null)
                {
                    Destroy(m_goEffect);
                }
                m_goEffect = go;
            }

            // Every instance is destroyed after m_fSurviveTime seconds, even when EffectData was
            // missing and the previous lifetime still applies.
            Destroy(go, m_fSurviveTime);
            prefab = null;
        }

        /// <summary>
        /// 持續效果特效播放機制
        /// </summary>
        public void DOT(string strName, int iType)
        {
            // Only one over-time effect exists at a time. The previous one is destroyed before the
            // new one loads.
            if (m_goDOTEffect != null)
            {
                Destroy(m_goDOTEffect);
            }
            m_goDOTEffect = null;

            // The name FX_Dot03 loads the FX_Dot08 prefab instead.
            if (strName.Equals("FX_Dot03"))
            {
                strName = "FX_Dot08";
            }

            GameObject prefab = Game.AssetBundle.Load("Fx", strName + ".prefab") as GameObject;
            if (prefab == null)
            {
                Debug.LogError("抓不到特效");
                return;
            }
            m_goDOTEffect = Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
            m_goDOTEffect.name = prefab.name;
            m_goDOTEffect.transform.parent = gameObject.transform;
            // Type 7 turns the hero around. A non-zero m_fX has its sign flipped, and PlayerFace
            // reapplies facing, which for debuff type 7 mirrors the held direction.
            if (iType == 7)
            {
                m_goDOTEffect.transform.localPosition = Vector3.zero;
                if (m_fX != 0)
                {
                    //轉身
                    m_fX = -m_fX;
                }
                PlayerFace();
            }
            else
            {
                m_goDOTEffect.transform.localPosition = Vector3.zero;
            }

            m_goDOTEffect.SetActive(false);
            m_goDOTEffect.SetActive(true);

            // Scale and rotation are set after activation, so the effect sits at unit scale and
            // turned 180 degrees on Y relative to the hero.
            m_goDOTEffect.transform.localScale = Vector3.one;
            m_goDOTEffect.transform.localRotation = Quaternion.Euler(0, 180, 0);
            if (PlayerStatus.m_Instance.m_iSoundStatus == 1)
            {
                AudioSource[] audioSources = m_goDOTEffect.GetComponentsInChildren<AudioSource>();
                for (int i = 0; i < audioSources.Length; i++)
                {
                    audioSources[i].enabled = false;
                }
            }

            prefab = null;
        }

        /// <summary>
        /// 移除持續效果特效
        /// </summary>
        public void DestroyDOT(int iType)
        {
            // Removes the effect. For type 7, SetRunSpeed and PlayerFace then recompute motion and
            // facing from the held keys.
            Destroy(m_goDOTEffect);
            m_goDOTEffect = null;

            if (iType == 7)
            {
                SetRunSpeed();
                PlayerFace();
            }
        }

        /// <summary>
        /// Spine 尋找骨骼
        /// </summary>
        public Bone FindBone(string strBoneName)
        {
            Bone bone = m_SkeletonAnimator.skeleton.FindBone(strBoneName);
            return bone;
        }

        /// <summary>
        /// 攻擊盒名稱檢查
        /// </summary>
        public void CTO(string strName)
        {
            ColliderData colliderData = null;
            // Strips a trailing newline the same way FX does, then finds the collider-data object
            // with exactly that name.
            int iSubStr = strName.IndexOf("\n");
            if (iSubStr > -1)
            {
                strName = strName.Substring(0, iSubStr);
            }
            for (int i = 0; i < m_TestCollData.Count; i++)
            {
                if (m_TestCollData[i].name.Equals(strName))
                {
                    colliderData = m_TestCollData[i].GetComponent<ColliderData>();
                    break;
                }
            }
            if (colliderData == null)
            {
                Debug.LogError("抓不到攻擊盒資料");
                return;
            }

            // The hit box whose name matches colliderGo is given the skill ID, the Hero attacker
            // type and the current facing, and is then enabled. Only the first match is used.
            if (colliderData.colliderGo != null)
            {
                string strGoName = colliderData.colliderGo.name;
                for (int i = 0; i < m_HitBoxList.Count; i++)
                {
                    if (m_HitBoxList[i].name.Equals(strGoName))
                    {
                        m_HitBoxList[i].GetComponent<HitCollider>().SetData(m_HitBoxList[i], colliderData, colliderData.SkillID, HitCollider.AttackerEnum.Hero, m_bFace);
                        m_HitBoxList[i].SetActive(true);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// 音效播放
        /// </summary>
        public void SE(string strName)
        {
            AudioClip prefab = null;
            // The clip is loaded from SoundPack by name and played on this object's AudioSource,
            // replacing whatever clip it held.
            int iSubStr = strName.IndexOf("\n");
            if (iSubStr > -1)
            {
                strName = strName.Substring(0, iSubStr);
            }
            prefab = Game.AssetBundle.Load("SoundPack", strName) as AudioClip;

            AudioSource audioSource = GetComponent<AudioSource>();
            audioSource.clip = prefab;
            audioSource.Play();
        }

        /// <summary>
        /// 攻擊種類判斷式
        /// </summary>
        public void AtkTypeCheck()
        {
            // Routes one attack press. It is ignored during an attack or skill and under debuff
            // type 3. Airborne states give a jump attack, a dash gives a dash attack, and on the
            // ground the held direction picks the move.
            if (m_bAtk || m_bUseSkill)
            {
                return;
            }

            if (PlayerStatus.m_Instance.m_DeBuffNode != null && PlayerStatus.m_Instance.m_DeBuffNode.m_iType == 3)
            {
                return;
            }

            if (m_bJumping || m_bDownJump || m_bWalkDown)
            {
                JumpAtk();
            }
            else
            {
                if (m_bSprint)
                {
                    DashAtk();
                }
                else
                {
                    if (m_bRunStop)
                    {
                        return;
                    }
                    // In the illusion form every ground attack is the plain combo.
                    if (PlayerStatus.m_Instance.m_bChange)
                    {
                        Atk();
                    }
                    else
                    {
                        // Holding down gives the down skill only when the character has m_bDown
                        // and debuff type 5 is not active; otherwise the plain combo plays.
                        // Holding up follows the same rule with m_bUp and the up skill.
                        if (m_bPressDown)
                        {
                            if (!m_characterPlayer.m_bDown)
                            {
                                Atk();
                            }
                            else
                            {
                                if (PlayerStatus.m_Instance.m_DeBuffNode != null)
                                {
                                    if (PlayerStatus.m_Instance.m_DeBuffNode.m_iType == 5)
                                    {
                                        Atk();
                                    }
                                    else
                                    {
                                        DownAtk();
                                    }
                                }
                                else
                                {
                                    DownAtk();
                                }
                            }
                        }
                        else if (m_bUpDown)
                        {
                            if (!m_characterPlayer.m_bUp)
                            {
                                Atk();
                            }
                            else
                            {
                                if (PlayerStatus.m_Instance.m_DeBuffNode != null)
                                {
                                    if (PlayerStatus.m_Instance.m_DeBuffNode.m_iType == 5)
                                    {
                                        Atk();
                                    }
                                    else
                                    {
                                        UpAtk();
                                    }
                                }
                                else
                                {
                                    UpAtk();
                                }
                            }
                        }
                        else
                        {
                            Atk();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 地面攻擊連動Combo攻擊
        /// </summary>
        public void Atk()
        {
            // Each combo step sets its own animator flag and an m_fX whose magnitude identifies
            // the step, from 0.501 to 0.504, so FixedUpdate picks the matching speed. The value is
            // negative when m_bFace is true. For example, step 3 with m_bFace true gives -0.503,
            // which moves at m_fAtk3Velocity in negative x.
            AnimationRebind();
            m_bAtk = true;
            if (m_iAtkIndex == 1)
            {
                m_animator.SetBool("Atk", true);
                if (m_bFace)
                {
                    m_fX = -0.501f;
                }
                else
                {
                    m_fX = 0.501f;
                }
                // The ball weapon plays a matching combo clip only while the weapon is shown.
                if (m_Weapon != null && m_Weapon.activeSelf)
                {
                    SetBallAnimation("AP201_combo1", false);
                }
            }
            else if (m_iAtkIndex == 2)
            {
                m_animator.SetBool("Atk2", true);
                if (m_bFace)
                {
                    m_fX = -0.502f;
                }
                else
                {
                    m_fX = 0.502f;
                }
                if (m_Weapon != null && m_Weapon.activeSelf)
                {
                    SetBallAnimation("AP202_combo2", false);
                }
            }
            else if (m_iAtkIndex == 3)
            {
                m_animator.SetBool("Atk3", true);
                if (m_bFace)
                {
                    m_fX = -0.503f;
                }
                else
                {
                    m_fX = 0.503f;
                }
                if (m_Weapon != null && m_Weapon.activeSelf)
                {
                    SetBallAnimation("AP203_combo3", false);
                }
            }
            else if (m_iAtkIndex == 4)
            {
                m_animator.SetBool("Atk4", true);
                if (m_bFace)
                {
                    m_fX = -0.504f;
                }
                else
                {
                    m_fX = 0.504f;
                }
                if (m_Weapon != null && m_Weapon.activeSelf)
                {
                    SetBallAnimation("AP204_combo4", false);
                }
            }
        }

        /// <summary>
        /// 跳躍攻擊Combo判斷
        /// </summary>
        public void JumpAtk()
        {
            // Only one jump attack runs at a time. m_bJumpAtk stays set until PlayAnimationEnd(3),
            // a landing or a knockback clears it.
            if (!m_bJumpAtk)
            {
                bool bJump = m_animator.GetBool("Jump");

                // Down plus attack with a hammer character starts a plunge, but only if the ground
                // below the probe is more than 0.8 units away. For example, a probe 0.5 units
                // above the floor cancels the plunge.
                if (m_bPressDown && m_characterPlayer.m_bHammer)
                {
                    RaycastHit2D GroundHitinfo = Physics2D.Raycast(m_GroundCheck.position, Vector2.down, 15, m_iLayerMask);
                    float fDistance = Vector2.Distance(new Vector2(m_GroundCheck.position.x, m_GroundCheck.position.y), GroundHitinfo.point);
                    if (fDistance <= 0.8f)
                    {
                        return;
                    }
                    AnimationRebind();
                    m_bJumpAtk = true;
                    m_animator.SetBool("JumpIng", true);
                    m_fX = 0;
                    m_bUseSkill = true;
                    m_iJumpAtkIndex = 1;
                    // C002 and C003 first hover with zero gravity in a gathering pose, and
                    // PlayAnimationEnd(9) later switches them to the plunge with gravity 8. Other
                    // characters plunge at once, except C004 in illusion form, which keeps gravity
                    // at 0.
                    if (PlayerStatus.m_Instance.m_strUseCharID.Equals("C002") || PlayerStatus.m_Instance.m_strUseCharID.Equals("C003"))
                    {
                        if (m_Weapon != null && m_Weapon.activeSelf)
                        {
                            HideBall();
                        }
                        m_PlayRigidbody2D.gravityScale = 0;
                        m_animator.SetBool("JumpGathering", true);
                    }
                    else
                    {
                        if (PlayerStatus.m_Instance.m_strUseCharID.Equals("C004") && PlayerStatus.m_Instance.m_bChange)
                        {
                            m_PlayRigidbody2D.gravityScale = 0;
                        }
                        else
                        {
                            m_PlayRigidbody2D.gravityScale = 8;
                        }
                        m_animator.SetBool("Crouch", true);
                        m_animator.SetBool("HmAtk", true);
                    }
                }
                else
                {
                    // A normal jump attack hangs in the air unless the Jump flag is still set;
                    // JumpIngCheck clears that flag when descent starts. A moving hero slows to
                    // walk code 0.5 in the facing direction.
                    if (!bJump)
                    {
                        m_PlayRigidbody2D.gravityScale = 0;
                    }
                    if (m_fX != 0)
                    {
                        if (m_bFace)
                        {
                            m_fX = -0.5f;
                        }
                        else
                        {
                            m_fX = 0.5f;
                        }
                    }
                    AnimationRebind();
                    m_bJumpAtk = true;
                    m_animator.SetBool("JumpIng", true);
                    if (m_iJumpAtkIndex == 1)
                    {
                        m_animator.SetBool("JumpAtk", true);
                        if (m_Weapon != null && m_Weapon.activeSelf)
                        {
                            SetBallAnimation("AP211_combojp1", false);
                        }
                    }
                    else if (m_iJumpAtkIndex == 2)
                    {
                        m_animator.SetBool("JumpAtk2", true);
                        if (m_Weapon != null && m_Weapon.activeSelf)
                        {
                            SetBallAnimation("AP212_combojp2", false);
                        }
                    }
                    else if (m_iJumpAtkIndex == 3)
                    {
                        m_animator.SetBool("JumpAtk3", true);
                        if (m_Weapon != null && m_Weapon.activeSelf)
                        {
                            SetBallAnimation("AP213_combojp3", false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 防禦技能判斷
        /// </summary>
        public void DefenseSkill()
        {
            // Ignored while the hero is acting or airborne, and under debuff types 1 and 2.
            if (this.m_bAtk || m_bUseSkill || m_bSprint || m_bRunStop || CheckJump())
            {
                return;
            }
            if (PlayerStatus.m_Instance.m_DeBuffNode != null)
            {
                if (PlayerStatus.m_Instance.m_DeBuffNode.m_iType == 1 || PlayerStatus.m_Instance.m_DeBuffNode.m_iType == 2)
                {
                    return;
                }
            }

            bool isDefence = false;
            int iConsumeMp = 0;
            // Down plus defense starts the illusion when the character can use it, or during the
            // Teaching1 tutorial in Scene_03; otherwise the hero dodges. Debuff type 3 blocks this
            // branch.
            if (m_bPressDown)
            {
                if (PlayerStatus.m_Instance.m_DeBuffNode != null && PlayerStatus.m_Instance.m_DeBuffNode.m_iType == 3)
                {
                    return;
                }

                if (!m_characterPlayer.m_bCanUnreal)
                {
                    if (PlayerStatus.m_Instance.m_strPlayNewbie.Equals("Teaching1") && Game.UI.Get<UIMove>().m_strSceneName == "Scene_03")
                    {
                        Game.UI.Get<UIControl>().StartIllusion();
                    }
                    else
                    {
                        isDefence = true;
                    }
                }
                else
                {
                    Game.UI.Get<UIControl>().StartIllusion();
                }
            }
            else if (m_bUpDown)
            {
                // Up plus defense uses the character's big skill if m_bSpecial is set and the MP
                // check passes, and shows a warning otherwise. Debuff types 3 and 5 block this
                // branch. Without m_bSpecial the hero dodges.
                if (PlayerStatus.m_Instance.m_DeBuffNode != null)
                {
                    if (PlayerStatus.m_Instance.m_DeBuffNode.m_iType == 3 || PlayerStatus.m_Instance.m_DeBuffNode.m_iType == 5)
                    {
                        return;
                    }
                }

                if (!m_characterPlayer.m_bSpecial)
                {
                    isDefence = true;
                }
                else
                {
                    // For example, with m_iPlayerID 2 the base ID is m_aiBigSkillID[1], which is
                    // 21000, so skill level 3 looks up the cost of 21003.
                    int iLevel = PlayerStatus.m_Instance.GetSkillLevel(PlayerStatus.m_Instance.m_strUseCharID, this.m_aiBigSkillID[this.m_iPlayerID - 1]);
                    iConsumeMp = Game.SkillData.GetConsumeMP(this.m_aiBigSkillID[this.m_iPlayerID - 1] + iLevel);
                    if (!PlayerStatus.m_Instance.CheckSkillUse(iConsumeMp))
                    {
                        Game.UI.Get<UIControl>().SkillUseWarning();
                    }
                    else
                    {
                        if (m_Weapon != null && m_Weapon.activeSelf)
                        {
                            HideBall();
                        }
                        BigSkill();
                    }
                }
            }
            else
            {
                isDefence = true;
            }
            // A dodge shows its effect and notifies UIControl before it plays through Defense.
            if (isDefence)
            {
                if (m_goDefenseFx != null)
                {
                    m_goDefenseFx.SetActive(true);
                }
                Game.UI.Get<UIControl>().StartDefense();
                Defense();
            }
        }

        /// <summary>
        /// 撥放閃避動作及狀況
        /// </summary>
        private void Defense()
        {
            // Zeroing m_fX stops the horizontal drive. m_bUseSkill stays set until Update sees the
            // Through flag cleared and calls AinmationEnd.
            PlayerStatus.m_Instance.m_bUseDefenseSkill = true;
            AnimationRebind();
            m_fX = 0;
            m_bUseSkill = true;
            m_animator.SetBool("Through", true);
        }

        /// <summary>
        /// 撥放在主角使用招式時的動作
        /// </summary>
        public void BigSkill()
        {
            // Invulnerability is raised in both forms. Outside the illusion form,
            // PlayAnimationEnd(6) clears it; inside it, that handler calls ChangeBreak instead.
            if (m_bAtk || m_bUseSkill || CheckJump())
            {
                return;
            }

            if (!PlayerStatus.m_Instance.m_bChange)
            {
                AnimationRebind();
                m_fX = 0;
                m_bUseSkill = true;

                m_animator.SetBool("GatherAtk", true);
                GameGlobal.m_bCantHurt = true;
            }
            else
            {
                GameGlobal.m_bCantHurt = true;
                AnimationRebind();
                m_fX = 0;
                m_bUseSkill = true;

                m_animator.SetBool("GatherAtk", true);
            }
        }

        /// <summary>
        /// 衝刺狀態啟動
        /// </summary>
        public void Dash()
        {
            // Starts a dash at code 1.5, which FixedUpdate maps to m_fSprintAtk1. A pending combo
            // is reset, so the next ground attack starts from hit 1. PlayAnimationEnd(10) later
            // slows the dash to the run-stop code 0.6.
            if (m_bAtk || m_bUseSkill || m_bSprint || m_bRunStop || CheckJump())
            {
                return;
            }

            if (PlayerStatus.m_Instance.m_DeBuffNode != null)
            {
                if (PlayerStatus.m_Instance.m_DeBuffNode.m_iType == 1 || PlayerStatus.m_Instance.m_DeBuffNode.m_iType == 2)
                {
                    return;
                }
            }
            if (m_bFace)
            {
                m_fX = -1.5f;
            }
            else
            {
                m_fX = 1.5f;
            }
            AnimationRebind();
            m_bSprint = true;
            if (m_bAtkConnect)
            {
                m_bAtkConnect = false;
                m_iAtkIndex = 1;
            }
            m_animator.SetBool("Dash", true);
        }

        /// <summary>
        /// 衝刺攻擊狀態啟動
        /// </summary>
        public void DashAtk()
        {
            // Reached from AtkTypeCheck during a dash. It takes over as a skill, clears the
            // run-stop state and moves at code 1.5 until PlayAnimationEnd(5) either chains to code
            // 1.51 or ends the action.
            if (m_bFace)
            {
                m_fX = -1.5f;
            }
            else
            {
                m_fX = 1.5f;
            }
            AnimationRebind();
            m_bUseSkill = true;

            if (m_bRunStop)
            {
                m_bRunStop = false;
            }
            if (m_bAtkConnect)
            {
                m_bAtkConnect = false;
                m_iAtkIndex = 1;
            }
            m_animator.SetBool("DashAtk", true);
        }

        /// <summary>
        /// 向上攻擊狀態啟動
        /// </summary>
        public void UpAtk()
        {
            // The MP cost is looked up from the up-skill base ID plus the skill level. If
            // CheckSkillUse fails, only a warning is shown and no state changes.
            int iLevel = PlayerStatus.m_Instance.GetSkillLevel(PlayerStatus.m_Instance.m_strUseCharID, this.m_aiSkillID1[this.m_iPlayerID - 1]);
            int iConsumeMp = Game.SkillData.GetConsumeMP(this.m_aiSkillID1[this.m_iPlayerID - 1] + iLevel);

            if (!PlayerStatus.m_Instance.CheckSkillUse(iConsumeMp))
            {
                Game.UI.Get<UIControl>().SkillUseWarning();
            }
            else
            {
                // Code 1.1 makes FixedUpdate use m_fAtkUpVelocity.
                if (m_bFace)
                {
                    m_fX = -1.1f;
                }
                else
                {
                    m_fX = 1.1f;
                }
                AnimationRebind();
                m_bUseSkill = true;
                if (m_bAtkConnect)
                {
                    m_bAtkConnect = false;
                    m_iAtkIndex = 1;
                }
                if (m_Weapon != null && m_Weapon.activeSelf)
                {
                    HideBall();
                }
                m_animator.SetBool("AtkUp", true);
            }
        }

        /// <summary>
        /// 下攻擊技能判斷
        /// </summary>
        public void DownAtk()
        {
            // Follows the same flow as UpAtk, using the down-skill ID table and code 1.2 for
            // m_fAtkdownVelocity.
            int iLevel = PlayerStatus.m_Instance.GetSkillLevel(PlayerStatus.m_Instance.m_strUseCharID, this.m_aiSkillID2[this.m_iPlayerID - 1]);
            int iConsumeMp = Game.SkillData.GetConsumeMP(this.m_aiSkillID2[this.m_iPlayerID - 1] + iLevel);

            if (!PlayerStatus.m_Instance.CheckSkillUse(iConsumeMp))
            {
                Game.UI.Get<UIControl>().SkillUseWarning();
            }
            else
            {
                if (m_bFace)
                {
                    m_fX = -1.2f;
                }
                else
                {
                    m_fX = 1.2f;
                }

                AnimationRebind();
                m_bUseSkill = true;
                if (m_bAtkConnect)
                {
                    m_bAtkConnect = false;
                    m_iAtkIndex = 1;
                }
                if (m_Weapon != null && m_Weapon.activeSelf)
                {
                    HideBall();
                }

                m_animator.SetBool("AtkDown", true);

            }
        }

        /// <summary>
        /// 變身
        /// </summary>
        public void PlayIllusion()
        {
            // Clears the current form's state and zeroes gravity before the Change animation.
            // PlayAnimationEnd(1) restores gravity to 3.
            ChangeModel();
            m_animator.SetBool("Change", true);
        }

        /// <summary>
        /// 移動狀況判斷
        /// </summary>
        public void Walk(int iType)
        {
            // Movement input is ignored while attacking, using a skill, flying from a knockback or
            // dashing, and under debuff types 1 and 2.
            if (m_bAtk || m_bUseSkill || m_bKoFly || m_bSprint || m_bRunStop)
            {
                return;
            }

            if (PlayerStatus.m_Instance.m_DeBuffNode != null)
            {
                if (PlayerStatus.m_Instance.m_DeBuffNode.m_iType == 1 || PlayerStatus.m_Instance.m_DeBuffNode.m_iType == 2)
                {
                    return;
                }
            }

            // iType 0 stops, 1 and 3 walk right and left with code 0.5 and -0.5, and 2 and 4 run
            // right and left with code 1 and -1. The animation flag is set only on the ground.
            // Debuff type 7 flips the sign, so iType 1 then yields -0.5.
            if (iType == 0)
            {
                m_animator.SetBool("Walk", false);
                m_bJumpWalk = false;
                m_fX = 0;
            }
            else if (iType == 1 || iType == 3)
            {
                if (iType == 1)
                {
                    m_fX = 0.5f;
                }
                else if (iType == 3)
                {
                    m_fX = -0.5f;
                }

                if (!m_bJumping && !m_bDownJump && !m_bWalkDown)
                {
                    m_animator.SetBool("Walk", true);
                }
                if (PlayerStatus.m_Instance.m_DeBuffNode != null)
                {
                    if (PlayerStatus.m_Instance.m_DeBuffNode.m_iType == 7)
                    {
                        m_fX = -m_fX;
                    }
                }
            }
            else if (iType == 2 || iType == 4)
            {
                if (iType == 2)
                {
                    m_fX = 1f;
                }
                else if (iType == 4)
                {
                    m_fX = -1f;
                }

                if (!m_bJumping && !m_bDownJump && !m_bWalkDown)
                {
                    m_animator.SetBool("Run", true);
                }
                if (PlayerStatus.m_Instance.m_DeBuffNode != null)
                {
                    if (PlayerStatus.m_Instance.m_DeBuffNode.m_iType == 7)
                    {
                        m_fX = -m_fX;
                    }
                }
            }
            // Facing comes from the held-direction flags set by LeftStatus and RightStatus, not
            // from iType.
            PlayerFace();
        }

        /// <summary>
        /// A press (iType 1) makes left the only held direction, while any other value releases
        /// left alone.
        /// </summary>
        public void LeftStatus(int iType)
        {
            if (iType == 1)
            {
                m_bLeftDown = true;
                m_bRight = false;
                m_bPressDown = false;
                m_bUpDown = false;
            }
            else
            {
                m_bLeftDown = false;
            }
        }

        /// <summary>
        /// Mirror of LeftStatus for the right key.
        /// </summary>
        public void RightStatus(int iType)
        {
            if (iType == 1)
            {
                m_bRight = true;
                m_bLeftDown = false;
                m_bPressDown = false;
                m_bUpDown = false;
            }
            else
            {
                m_bRight = false;
            }
        }

        /// <summary>
        /// Down is tracked the same way. A held down routes jumps to DownJump and routes attacks
        /// and defense to their down variants.
        /// </summary>
        public void DownStatus(int iType)
        {
            if (iType == 1)
            {
                m_bRight = false;
                m_bLeftDown = false;
                m_bPressDown = true;
                m_bUpDown = false;
            }
            else
            {
                m_bPressDown = false;
            }
        }

        /// <summary>
        /// Pressing up marks it as held during fights, or when no exit point is stored. Outside a
        /// fight with an exit point stored, the press instead clears the exit point, resets the
        /// animation and asks UIMove to load the stored scene. Unlike the other keys, only iType 2
        /// releases up.
        /// </summary>
        public void UpStatus(int iType)
        {
            if (iType == 1)
            {
                if (GameGlobal.m_bFighting)
                {
                    m_bRight = false;
                    m_bLeftDown = false;
                    m_bPressDown = false;
                    m_bUpDown = true;
                }
                else
                {
                    if (m_bOnMovePoint)
                    {
                        m_bOnMovePoint = false;
                        StopAllAnimation();
                        GameGlobal.m_bBoss = m_bBoss;
                        if (Game.UI.Get<UIMove>() != null)
                        {
                            Game.UI.Get<UIMove>().Show(m_Pos, m_strSceneName, false);
                        }
                    }
                    else
                    {
                        m_bRight = false;
                        m_bLeftDown = false;
                        m_bPressDown = false;
                        m_bUpDown = true;
                    }
                }
            }
            else if (iType == 2)
            {
                m_bUpDown = false;
            }
        }

        /// <summary>
        /// 主角走路停止
        /// </summary>
        public void Stop()
        {
            // Ignored only when an attack and a skill are both active, and during a dash or
            // run-stop. Otherwise the horizontal drive is cut, and the Run flag is cleared only
            // when the hero is on the ground.
            if (m_bAtk && m_bUseSkill)
            {
                return;
            }

            if (m_bSprint || m_bRunStop)
            {
                return;
            }
            m_fX = 0;
            if (!m_bJumping && !m_bDownJump && !m_bWalkDown)
            {
                m_animator.SetBool("Run", false);
            }
        }

        /// <summary>
        /// 新場景重設相關動作
        /// </summary>
        public void ReSetAni()
        {
            // Restores facing from GameGlobal.m_bFace, which carries it across scenes. It then
            // clears action and knockback state and returns gravity to 3.
            if (GameGlobal.m_bFace)
            {
                transform.localEulerAngles = new Vector3(0, 180, 0);
            }
            else
            {
                transform.localEulerAngles = new Vector3(0, 0, 0);
            }
            m_bFace = GameGlobal.m_bFace;

            // While the scene-change fall flag is set, the animator is not rebound.
            if (!GameGlobal.m_bChangeSceneDown)
            {
                AnimationRebind();
            }

            // A pending big-skill change flag is dropped unless the big skill is still in use.
            if (!PlayerStatus.m_Instance.m_bUseBigSkill && GameGlobal.m_bChangeBigSkill)
            {
                GameGlobal.m_bChangeBigSkill = false;
            }

            GameGlobal.m_bKoDown = false;
            m_bAtk = false;
            m_bUseSkill = false;
            m_bKoFly = false;
            m_bKoDownAndDead = false;
            m_bSprint = false;
            m_bRunStop = false;

            m_fX = 0;
            m_PlayRigidbody2D.gravityScale = 3;
            if (m_bCity)
            {
                m_animator.SetBool("City", true);
            }
        }

        /// <summary>
        /// 結束所有正在撥放的動畫
        /// </summary>
        public void StopAllAnimation()
        {
            // Controls are locked before the reset and stay locked until
            // GameGlobal.m_bUncontrollable is cleared again.
            GameGlobal.m_bUncontrollable = true;
            ReSetAni();
        }

        /// <summary>
        /// 人物切換
        /// </summary>
        public void ChangeCharacter()
        {
            // Opens the character-switch panel only when the hero is not acting or flying from a
            // knockback, and at least two characters are owned.
            if (m_bAtk || m_bUseSkill || m_bKoFly)
            {
                return;
            }
            if (PlayerStatus.m_Instance.m_CharList.Count < 2)
            {
                return;
            }
            Game.UI.Get<UIChangeCharacter>().Show();
        }

        /// <summary>
        /// 遊戲動作重設及類型重設
        /// </summary>
        public void ReSetJumpStatus()
        {
            // Clears only the three airborne flags. Animator flags and gravity are left as they
            // are.
            m_bJumping = false;
            m_bDownJump = false;
            m_bWalkDown = false;
        }

        /// <summary>
        /// Stores or clears the exit point. UpStatus reads these values when up is pressed.
        /// </summary>
        public void SetInUotSideMovePoint(bool bInUotSide, Vector3 vPos, string strName, bool bBoss)
        {
            m_bOnMovePoint = bInUotSide;
            m_Pos = vPos;
            m_strSceneName = strName;
            m_bBoss = bBoss;
        }

        /// <summary>
        /// Records whether the hero arrives on a platform. SetMoveScene and WalkDown read
        /// m_bMoveOnTerrace.
        /// </summary>
        public void SetAfterMoveStatus(bool bOnTerrace, int iFace)
        {
            m_bMoveOnTerrace = bOnTerrace;
            m_iFace = iFace;
        }

        /// <summary>
        /// Re-enables Player-Terrace collisions when the hero arrives on a platform, so it can
        /// stand there.
        /// </summary>
        public void SetMoveScene()
        {
            if (m_bMoveOnTerrace)
            {
                Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Player"), LayerMask.NameToLayer("Terrace"), false);
            }
        }

        /// <summary>
        /// Clears the scene-change fall flag, then resumes facing and running from the held keys.
        /// </summary>
        public void MoveSceneRun()
        {
            if (GameGlobal.m_bChangeSceneDown)
            {
                GameGlobal.m_bChangeSceneDown = false;
            }
            PlayerFace();
            SetRunSpeed();
        }

        public bool MonsterHit()
        {
            // A hit starts a shake only when none is running and the hero is not knocked down. The
            // tween runs from the current local position to a point 0.3 units further along x, and
            // ShakeEnd allows the next shake.
            if (!m_bShake && !GameGlobal.m_bKoDown)
            {
                m_bShake = true;
                TweenPosition tweenPosition = gameObject.GetComponent<TweenPosition>();
                tweenPosition.from = new Vector3(transform.localPosition.x, transform.localPosition.y, transform.localPosition.z);

                tweenPosition.to = new Vector3(tweenPosition.from.x + 0.3f, tweenPosition.from.y, tweenPosition.from.z);
                tweenPosition.ResetToBeginning();
                tweenPosition.Play();
            }
            // The skeleton is tinted to (1, 0.7, 0.7) on every hit. FixedUpdate restores white 0.1
            // seconds later.
            m_bChangeColor = true;
            m_fChangeTime = Time.time;
            m_SkeletonAnimator.skeleton.R = 1f;
            m_SkeletonAnimator.skeleton.G = 0.7f;
            m_SkeletonAnimator.skeleton.B = 0.7f;

            return true;
        }

        /// <summary>
        /// 動作結束控制
        /// </summary>
        public void ShakeEnd()
        {
            m_bShake = false;
        }

        /// <summary>
        /// 遊戲結束死亡
        /// </summary>
        public void Dead(bool bFace)
        {
            // Drops combo and skill state, restarts the ball weapon and turns the hero through
            // KoDirection before the Dead animation.
            if (m_bAtk)
            {
                m_bAtk = false;
                m_bAtkConnect = false;
                m_iAtkIndex = 1;
            }
            if (m_bUseSkill)
            {
                m_bUseSkill = false;
            }
            m_bSprint = false;
            m_bRunStop = false;

            AnimationRebind();
            StartBallMove();
            KoDirection(bFace);
            m_animator.SetBool("Dead", true);
            string strSound = string.Empty;
            // C002 and C003 use the UI_OT02-F clip and all other characters use UI_OT02-M. Nothing
            // plays if the clip fails to load.
            if (PlayerStatus.m_Instance.m_strUseCharID.Equals("C002") || PlayerStatus.m_Instance.m_strUseCharID.Equals("C003"))
            {
                strSound = "UI_OT02-F";
            }
            else
            {
                strSound = "UI_OT02-M";
            }
            AudioClip audioClip = Game.AssetBundle.Load("SoundPack", strSound) as AudioClip;
            if (audioClip != null)
            {
                AudioSource audioSource = gameObject.GetComponent<AudioSource>();
                audioSource.clip = audioClip;
                audioSource.Play();
            }
        }

        /// <summary>
        /// 倒地起飛中
        /// </summary>
        /// <param name="bFace"></param>
        /// <param name="fUpHigh"></param>
        /// <param name="fFlySpeed"></param>
        public void KoFlyDown(bool bFace, float fUpHigh, float fFlySpeed, bool bJump)
        {

            // Starts a knockback launch. Terrace collisions are switched off so the hero flies
            // through platforms, gravity is set to 3, and fUpHigh is applied in a single AddForce
            // call.
            Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Player"), LayerMask.NameToLayer("Terrace"), true);
            m_PlayRigidbody2D.gravityScale = 3;
            StartBallMove();
            // bJump says whether the hit came in the air. On the ground the platform is left and
            // the ground combo is cleared; in the air the jump-attack chain is cleared instead.
            if (!bJump)
            {
                LeaveTerrace();
                if (m_bAtk)
                {
                    m_bAtk = false;
                    m_bAtkConnect = false;
                    m_iAtkIndex = 1;
                }
            }
            else
            {
                if (m_bJumpAtk)
                {
                    m_bJumpAtk = false;
                    m_iJumpAtkIndex = 1;
                }
            }
            m_fJumpStartY = m_PlayRigidbody2D.position.y;
            AnimationRebind();
            m_PlayRigidbody2D.AddForce(new Vector2(0, fUpHigh));
            // fFlySpeed becomes the speed for code 0.7, which KoDirection sets, so the hero slides
            // until PlayAnimationEnd(8) zeroes m_fX. m_bJumping makes FixedUpdate run JumpIngCheck
            // to detect the landing.
            m_fRepelVelocity = fFlySpeed;
            if (m_bUseSkill)
            {
                m_bUseSkill = false;
            }
            m_bSprint = false;
            m_bRunStop = false;
            m_bKoFly = true;
            m_bOnGround = false;
            m_bJumping = true;
            m_bDown = false;
            KoDirection(bFace);
            m_animator.SetBool("KOFly", true);
            m_animator.SetBool("JumpIng", true);
        }

        /// <summary>
        /// 被擊中判斷用數值
        /// </summary>
        private void KoDirection(bool bFace)
        {
            // The hero turns one way and is pushed the other. bFace true sets rotation 0 and
            // m_bFace false, then m_fX becomes -0.7, which moves against that facing.
            if (bFace)
            {
                transform.localRotation = Quaternion.Euler(0, 0, 0);
                m_bFace = false;
                GameGlobal.m_bFace = false;
            }
            else
            {
                transform.localRotation = Quaternion.Euler(0, 180, 0);
                m_bFace = true;
                GameGlobal.m_bFace = true;
            }

            if (!m_bFace)
            {
                m_fX = -0.7f;
            }
            else
            {
                m_fX = 0.7f;
            }

        }

        /// <summary>
        /// 跳躍啟動
        /// </summary>
        public void Jump()
        {

            // Blocked while attacking, using a skill or dashing, and under debuff types 1 and 2.
            if (m_bAtk || m_bUseSkill || m_bSprint || m_bRunStop)
            {
                return;
            }

            if (PlayerStatus.m_Instance.m_DeBuffNode != null)
            {
                if (PlayerStatus.m_Instance.m_DeBuffNode.m_iType == 1 || PlayerStatus.m_Instance.m_DeBuffNode.m_iType == 2)
                {
                    return;
                }
            }

            // Collisions with Terrace stay off for the whole jump so the hero rises through
            // platforms. JumpIngCheck turns them back on when it lands.
            Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Player"), LayerMask.NameToLayer("Terrace"), true);

            if (m_bPressDown)
            {
                DownJump();
            }
            else if (!m_bJumping && !m_bDownJump && !m_bWalkDown)
            {
                // The start height is stored so JumpIngCheck can tell a real descent from the
                // first physics steps, when velocity may still be 0 at the same height.
                m_fJumpStartY = m_PlayRigidbody2D.position.y;
                AnimationRebind();
                if (m_bCity) { m_animator.SetBool("City", true); }
                LeaveTerrace();
                m_PlayRigidbody2D.AddForce(new Vector2(0, m_fJumpForce));
                m_animator.SetBool("Jump", true);
                m_animator.SetBool("JumpIng", true);
                m_bOnGround = false;
                m_bJumping = true;
                m_bDown = false;
            }
            else if (m_characterPlayer.m_strCharID.Equals("C004") && !m_bDJumping)
            {
                // A second press in the air gives C004, or any character in test mode, one extra
                // jump. m_bDJumping blocks further jumps until jumpOnGround clears it, and a
                // walk-off or drop-down fall becomes a normal jump state.
                m_PlayRigidbody2D.AddForce(new Vector2(0, m_fDJumpForce));
                if (m_bWalkDown)
                {
                    m_bWalkDown = false;
                }
                if (m_bDownJump)
                {
                    m_bDownJump = false;
                }
                m_bJumping = true;
                m_bDown = false;
                m_bDJumping = true;
            }
            else if (PlayerStatus.m_Instance.m_bTest && !m_bDJumping)
            {
                m_PlayRigidbody2D.AddForce(new Vector2(0, m_fDJumpForce));
                if (m_bWalkDown)
                {
                    m_bWalkDown = false;
                }
                if (m_bDownJump)
                {
                    m_bDownJump = false;
                }
                m_bJumping = true;
                m_bDown = false;
                m_bDJumping = true;
            }
        }

        /// <summary>
        /// 下跳啟動
        /// </summary>
        public void DownJump()
        {
            // Drops through a platform only when standing on one. The Terrace-only linecast must
            // hit; then collisions are disabled and m_bJumpTouch makes DownJumpingCheck watch for
            // the hero clearing that platform.
            if (m_bAtk || m_bUseSkill)
            {
                return;
            }
            if (!m_bJumping && !m_bDownJump && !m_bWalkDown)
            {
                m_bGrounded = Physics2D.Linecast(transform.position, m_GroundCheck.position, (1 << LayerMask.NameToLayer("Terrace")));
                if (m_bGrounded)
                {
                    Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Player"), LayerMask.NameToLayer("Terrace"), true);
                    AnimationRebind();
                    if (m_bCity) { m_animator.SetBool("City", true); }
                    LeaveTerrace();
                    m_animator.SetBool("JumpIng", true);
                    m_animator.SetBool("JumpFall", true);
                    m_bDownJump = true;
                    m_bDown = false;
                    m_bJumpTouch = true;
                }
            }


        }

        /// <summary>
        /// 跳躍中的碰撞判斷
        /// </summary>
        public void JumpIngCheck()
        {
            // Descent begins once vertical velocity is 0 or below at a height different from the
            // jump start. The first such step switches to the fall animation unless a jump attack
            // or knockback is playing.
            if (m_PlayRigidbody2D.velocity.y <= 0 && m_PlayRigidbody2D.position.y != m_fJumpStartY)
            {
                if (!m_bDown)
                {
                    m_bDown = true;
                    if (!m_bJumpAtk && !m_bKoFly)
                    {
                        m_animator.SetBool("Jump", false);
                        m_animator.SetBool("JumpFall", true);
                    }
                }

                // A landing needs ground between the foot and ground probes and nothing between
                // the head and foot probes, so a platform still passing through the body does not
                // count.
                m_bGrounded = Physics2D.Linecast(m_FootCheck.position, m_GroundCheck.position, m_iLayerMask);
                bool isHead = Physics2D.Linecast(m_HeadCheck.position, m_FootCheck.position, m_iLayerMask);
                if (m_bGrounded && !isHead)
                {
                    Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Player"), LayerMask.NameToLayer("Terrace"), false);
                    m_bJumping = false;
                    JumpEnd();
                }
            }
            else
            {
                // Once descent has begun, a step with upward velocity or back at the start height
                // can still land, using only the foot-to-ground cast.
                if (m_bDown)
                {
                    m_bGrounded = Physics2D.Linecast(m_FootCheck.position, m_GroundCheck.position, m_iLayerMask);
                    if (m_bGrounded)
                    {
                        Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Player"), LayerMask.NameToLayer("Terrace"), false);
                        m_bJumping = false;
                        JumpEnd();
                    }
                }
            }
        }

        /// <summary>
        /// 下跳中的碰撞判斷
        /// </summary>
        private void DownJumpingCheck()
        {
            // Phase one: while the head-to-ground cast still hits a Terrace, the hero is inside
            // the platform it dropped from. Clearing it re-enables collisions and moves to phase
            // two.
            if (m_bJumpTouch)
            {
                bool isGround = Physics2D.Linecast(m_HeadCheck.position, m_GroundCheck.position, (1 << LayerMask.NameToLayer("Terrace")));
                if (!isGround)
                {
                    Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Player"), LayerMask.NameToLayer("Terrace"), false);
                    m_bJumpTouch = false;
                    m_bDownTouch = true;
                    m_fPreviousY = 0;
                }
                else
                {
                    // While the hero stays inside the platform, falling speed is sampled each
                    // step. When it stops increasing, for example -5 followed by -5, the
                    // difference is 0, below 0.01, and the drop counts as cleared.
                    if (m_fPreviousY == 0)
                    {
                        m_fPreviousY = m_PlayRigidbody2D.velocity.y;
                    }
                    else
                    {
                        if ((m_fPreviousY - m_PlayRigidbody2D.velocity.y) < 0.01)
                        {
                            m_bJumpTouch = false;
                            m_bDownTouch = true;
                            m_fPreviousY = 0;
                        }
                        else
                        {
                            m_fPreviousY = m_PlayRigidbody2D.velocity.y;
                        }
                    }
                }
            }
            // Phase two ends the drop at the next ground contact below the hero.
            if (m_bDownTouch)
            {
                m_bGrounded = Physics2D.Linecast(transform.position, m_GroundCheck.position, m_iLayerMask);
                if (m_bGrounded)
                {
                    m_bDownJump = false;
                    m_bDownTouch = false;
                    JumpEnd();
                }
            }
        }

        /// <summary>
        /// 使用診斷動作 關閉地心引力
        /// </summary>
        public void ChangeModelCloseWeight()
        {
            // Fetches the Rigidbody2D again if Awake has not stored it yet, then turns gravity
            // off.
            if (m_PlayRigidbody2D == null)
            {
                m_PlayRigidbody2D = GetComponent<Rigidbody2D>();
            }
            if (m_PlayRigidbody2D != null)
            {
                m_PlayRigidbody2D.gravityScale = 0;
            }
        }

        /// <summary>
        /// 病妥變身
        /// </summary>
        public void JumpChangeModel()
        {
            // When the model change happens in the air, the new form is put into the falling state
            // through m_bWalkDown, so WalkDownCheck detects the landing.
            if (GameGlobal.m_bChangeModelJump)
            {
                m_bWalkDown = true;

                if (m_bCity)
                {
                    m_animator.SetBool("City", true);
                }
                m_animator.SetBool("JumpFall", true);
                m_animator.SetBool("JumpIng", true);
            }
        }

        /// <summary>
        /// 恢復地心引力
        /// </summary>
        public void ChangeModelOpenWeight()
        {
            // Gravity 3 is the normal value that landing and most action-end handlers restore.
            m_PlayRigidbody2D.gravityScale = 3;
        }

        /// <summary>
        /// 往下
        /// </summary>
        public void WalkDown()
        {
            // After a model change made on the ground, the platform under the hero is checked
            // first. If the hero is still standing on it, collisions are restored and FloorCheck
            // reattaches the hero instead of starting a fall.
            if (!GameGlobal.m_bChangeModelJump && GameGlobal.m_bChangeModel)
            {
                if (m_bMoveOnTerrace)
                {
                    //檢查
                    m_bGrounded = Physics2D.Linecast(transform.position, m_GroundCheck.position, (1 << LayerMask.NameToLayer("Terrace")));

                    if (m_bGrounded)
                    {
                        Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Player"), LayerMask.NameToLayer("Terrace"), false);
                        FloorCheck();
                        return;
                    }
                }
                else
                {
                    // A hero parented to a moving platform but no longer over a Terrace is
                    // detached. An unparented hero is treated as standing on solid ground.
                    if (transform.parent != null)
                    {
                        m_bGrounded = Physics2D.Linecast(transform.position, m_GroundCheck.position, (1 << LayerMask.NameToLayer("Terrace")));
                        if (m_bGrounded)
                        {
                            Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Player"), LayerMask.NameToLayer("Terrace"), false);
                            FloorCheck();
                            return;
                        }
                        else
                        {
                            LeaveOnMoveTerrace();
                        }
                    }
                    else
                    {
                        Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Player"), LayerMask.NameToLayer("Terrace"), false);
                        FloorCheck();
                        return;
                    }

                }
            }
            // Starts a walk-off fall: Terrace collisions are disabled, action state is cleared,
            // and any horizontal motion becomes run code 1 or -1 in the facing direction.
            Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Player"), LayerMask.NameToLayer("Terrace"), true);
            m_bWalkDown = true;

            AnimationRebind();
            m_bAtk = false;
            m_bUseSkill = false;
            m_bSprint = false;
            m_bRunStop = false;
            if (m_fX != 0)
            {
                if (m_bFace)
                {
                    m_fX = -1;
                }
                else
                {
                    m_fX = 1;
                }
            }

            // City is set again because AnimationRebind returned the animator to its default
            // state.
            if (m_bCity)
            {
                m_animator.SetBool("City", true);
            }
            m_animator.SetBool("JumpFall", true);
            m_animator.SetBool("JumpIng", true);
        }

        /// <summary>
        /// 往下碰撞卓悼
        /// </summary>
        private void WalkDownCheck()
        {
            // Uses the same landing rule as JumpIngCheck. If the head cast still hits a platform,
            // falling speed is compared between steps, and a change under 0.01 counts as a
            // landing, as in DownJumpingCheck.
            m_bGrounded = Physics2D.Linecast(m_FootCheck.position, m_GroundCheck.position, m_iLayerMask);
            bool isHead = Physics2D.Linecast(m_HeadCheck.position, m_FootCheck.position, m_iLayerMask);
            if (m_bGrounded)
            {
                if (!isHead)
                {
                    Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Player"), LayerMask.NameToLayer("Terrace"), false);
                    m_bWalkDown = false;
                    JumpEnd();
                }
                else
                {
                    if (m_fPreviousY == 0)
                    {
                        m_fPreviousY = m_PlayRigidbody2D.velocity.y;
                    }
                    else
                    {
                        if ((m_fPreviousY - m_PlayRigidbody2D.velocity.y) < 0.01)
                        {
                            Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Player"), LayerMask.NameToLayer("Terrace"), false);
                            m_bWalkDown = false;
                            JumpEnd();
                            m_fPreviousY = 0;
                        }
                        else
                        {
                            m_fPreviousY = m_PlayRigidbody2D.velocity.y;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 往下狀態
        /// </summary>
        private void JumpEnd()
        {
            // Dispatches the landing. A knockback plays KOGround and waits for
            // PlayAnimationEnd(8), a hammer plunge plays HmOnGround and waits for
            // PlayAnimationEnd(4), and anything else goes through jumpOnGround.
            if (m_bKoFly)
            {
                m_animator.SetBool("KOGround", true);
            }
            else
            {
                m_PlayRigidbody2D.gravityScale = 3;
                if (m_bUseSkill)
                {
                    m_animator.SetBool("HmOnGround", true);
                }
                else
                {
                    jumpOnGround();
                }
            }
        }

        /// <summary>
        /// 往下接觸地面
        /// </summary>
        private void jumpOnGround()
        {
            // The rebind is skipped while a form change is in progress.
            if (!GameGlobal.m_bChanging)
            {
                AnimationRebind();
            }
            m_iJumpAtkIndex = 1;
            if (m_bCity)
            {
                m_animator.SetBool("City", true);
            }
            if (GameGlobal.m_bChangeSceneDown)
            {
                GameGlobal.m_bChangeSceneDown = false;
            }
            // A hero that arrived in the air plays the weapon pickup and shows the UI on its first
            // landing.
            if (!m_bStartGetWeapon)
            {
                m_bStartGetWeapon = true;
                m_animator.SetBool("GetWp", true);
                ShowUI();
            }
            //不能操作
            if (!GameGlobal.m_bUncontrollable)
            {
                // When controls are free, motion resumes from the held keys; when they are locked,
                // the hero stops.
                PlayerFace();
                SetRunSpeed();
            }
            else
            {
                m_fX = 0;
            }
            if (m_bJumpAtk)
            {
                m_bJumpAtk = false;
            }
            StartBallMove();
            m_bDown = false;
            m_bDJumping = false;
            // FloorCheck decides between ground and platform, and may parent the hero to a moving
            // platform.
            FloorCheck();
        }

        private void FloorCheck()
        {
            // Casts 10 units down on the layer mask. No hit, or a collider tagged ground, counts
            // as solid ground and turns Terrace collisions off again, so they stay off while the
            // hero walks on ground.
            m_fPreviousY = 0;
            RaycastHit2D GroundHitinfo = Physics2D.Raycast(transform.position, -Vector2.up, 10, m_iLayerMask);
            if (GroundHitinfo.collider == null)
            {
                Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Player"), LayerMask.NameToLayer("Terrace"), true);
                m_bOnGround = true;
            }
            else if (GroundHitinfo.collider.tag.Equals("ground"))
            {
                Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Player"), LayerMask.NameToLayer("Terrace"), true);
                m_bOnGround = true;
            }
            else if (GroundHitinfo.collider.tag.Equals("MoveTerrace"))
            {
                // A MoveTerrace collider becomes the hero's parent so the hero rides along. The
                // C003 ball weapon is parented too, and facing is written again as local angles
                // after the reparent.
                gameObject.transform.parent = GroundHitinfo.collider.gameObject.transform;
                if (gameObject.name.Equals("C003") || gameObject.name.Equals("SC003"))
                {
                    m_Weapon.transform.parent = GroundHitinfo.collider.gameObject.transform;
                }
                if (!m_bFace)
                {
                    transform.localEulerAngles = new Vector3(0, 0, 0);
                }
                else
                {
                    transform.localEulerAngles = new Vector3(0, 180, 0);
                }
                m_bOnMoveTerrace = true;
                m_StandTerraceObj = GroundHitinfo.collider as BoxCollider2D;
            }
            else if (GroundHitinfo.collider.tag.Equals("Terrace"))
            {
                // A static Terrace is recorded so that FixedUpdate keeps checking that the hero
                // still stands on it.
                m_StandTerraceObj = GroundHitinfo.collider as BoxCollider2D;
                m_bOnTerrace = true;
            }
        }

        private void LeaveTerrace()
        {
            // A moving platform needs the hero detached, while a static one only needs its record
            // cleared.
            if (m_bOnMoveTerrace)
            {
                LeaveOnMoveTerrace();
            }
            else if (m_bOnTerrace)
            {
                m_StandTerraceObj = null;
                m_bOnTerrace = false;
            }
        }

        private void LeaveOnMoveTerrace()
        {
            m_bOnMoveTerrace = false;
            // Detaches the hero and the C003 ball, reapplies facing and forces scale 1.5 on every
            // axis.
            gameObject.transform.parent = null;
            if (gameObject.name.Equals("C003") || gameObject.name.Equals("SC003"))
            {
                m_Weapon.transform.parent = null;
            }

            if (!m_bFace)
            {
                transform.localEulerAngles = new Vector3(0, 0, 0);
            }
            else
            {
                transform.localEulerAngles = new Vector3(0, 180, 0);
            }
            transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);

            m_StandTerraceObj = null;
        }

        /// <summary>
        /// 顯示UI
        /// </summary>
        private void ShowUI()
        {
            // Searches every object tagged cForm and shows the control and system panels, matched
            // by exact name.
            GameObject[] gameObject = GameObject.FindGameObjectsWithTag("cForm");
            for (int i = 0; i < gameObject.Length; i++)
            {
                if (gameObject[i].name.Equals("cFormControl"))
                {
                    gameObject[i].GetComponent<UIControl>().Show();
                }
                if (gameObject[i].name.Equals("cFormSystem"))
                {
                    gameObject[i].GetComponent<UISystem>().Show();
                }
            }
        }

        void Update()
        {

            if (GameGlobal.m_bGamePassReturnToStart) { return; }

            // Only the Player-tagged hero draws a shadow. The shadow is placed where a 50-unit
            // downward cast hits and scaled by 2.7 / (distance + 1), so it is 2.7 on the floor and
            // 0.9 at a height of 2.
            if (gameObject.CompareTag("Player"))
            {
                RaycastHit2D GroundHitinfo = Physics2D.Raycast(transform.position, -Vector2.up, 50, m_iLayerMask);
                m_Shadow.position = GroundHitinfo.point;
                //越高 shadow 越小
                float fDevalue = 2.7f / (GroundHitinfo.distance + 1);
                m_Shadow.localScale = new Vector3(fDevalue, fDevalue, fDevalue);
            }

            // In test mode, E triggers a ground knockback with upward force 200000 and slide speed
            // 5.
            if (PlayerStatus.m_Instance.m_bTest && Input.GetKeyDown(KeyCode.E))
            {
                KoFlyDown(false, 200000, 5, false);
            }

            // A skill ends when the animator has cleared every listed flag while m_bUseSkill is
            // still set, and AinmationEnd then restores control.
            if (m_bUseSkill && !m_animator.GetBool("Crouch") && !m_animator.GetBool("HmAtk") &&
                !m_animator.GetBool("JumpGathering") && !m_animator.GetBool("Through") &&
                !m_animator.GetBool("GatherAtk") && !m_animator.GetBool("DashAtk") && !m_animator.GetBool("DashAtk2") &&
                !m_animator.GetBool("AtkUp") && !m_animator.GetBool("AtkDown"))
            {
                this.AinmationEnd();
            }
        }


        void FixedUpdate()
        {

            if (GameGlobal.m_bGamePassReturnToStart) { return; }

            //受擊變色結束，人物外型顯示成原本色彩
			if (this.m_bChangeColor && Time.time - this.m_fChangeTime > 0.1f)
            {
                m_bChangeColor = false;
                m_SkeletonAnimator.skeleton.R = 1f;
                m_SkeletonAnimator.skeleton.G = 1f;
                m_SkeletonAnimator.skeleton.B = 1f;
            }

            float fVelocity = 0;
            // Speed is decoded from the magnitude of m_fX and direction from its sign, using exact
            // float matches, so any new code must be added here with the same literal that sets
            // it. For example, -0.502 selects m_fAtk2Velocity in negative x. A value with no match
            // gives speed 0.
            float fAbsX = Mathf.Abs(m_fX);
            //行走
            if (fAbsX == 0.5f)
            {
                fVelocity = m_fWalkVelocity;
            }
            //攻擊
            else if (fAbsX == 0.501f)
            {
                fVelocity = m_fAtkVelocity;
            }
            else if (fAbsX == 0.502f)
            {
                fVelocity = m_fAtk2Velocity;
            }
            else if (fAbsX == 0.503f)
            {
                fVelocity = m_fAtk3Velocity;
            }
            else if (fAbsX == 0.504f)
            {
                fVelocity = m_fAtk4Velocity;
            }
            //衝刺時的移動速度
            else if (fAbsX == 0.6f)
            {
                fVelocity = m_fRunStopVelocity;
            }
            //被攻擊的移動速度
            else if (fAbsX == 0.7f)
            {
                fVelocity = m_fRepelVelocity;
            }
            //跑步
            else if (fAbsX == 1.0f)
            {
                fVelocity = m_fRunVelocity;
            }
            //技能向上攻擊
            else if (fAbsX == 1.1f)
            {
                fVelocity = m_fAtkUpVelocity;
            }
            //技能向下攻擊
            else if (fAbsX == 1.2f)
            {
                fVelocity = m_fAtkdownVelocity;
            }
            //攻撃時的移動速度
            else if (fAbsX == 1.5f) { fVelocity = m_fSprintAtk1; }
            else if (fAbsX == 1.51f) { fVelocity = m_fSprintAtk2; }
            else if (fAbsX == 2.0f) { fVelocity = m_fSprintVelocity; }

            //當人物動作速度為0
            if (fAbsX == 0)
            {
                //檢查是不是在城市裡
                if (!m_bCity)
                {
                    //不是城市 且 不是自動移動 且 不是劇情
                    if ((!GameGlobal.m_bNotMove) && (!GameGlobal.m_bPlayMovie))
                    {
                        GameGlobal.m_bNotMove = true;
                    }
                }
            }
            else if (fAbsX != 0)
            {
                // Any non-zero code marks the hero as moving. A zero code marks it idle outside
                // the city unless a movie is playing, and it leaves the current velocity
                // untouched.
                if (GameGlobal.m_bNotMove)
                {
                    GameGlobal.m_bNotMove = false;
                }
                // During a form change the velocity is not written. A slow effect multiplies the
                // speed by m_fSpeedValue, so 0.5 halves it.
                if (!GameGlobal.m_bChanging)
                {
                    if (PlayerStatus.m_Instance.m_bSlowDown)
                    {
                        fVelocity *= PlayerStatus.m_Instance.m_fSpeedValue;
                    }
                    m_PlayRigidbody2D.velocity = new Vector2(fVelocity * Mathf.Sign(m_fX), m_PlayRigidbody2D.velocity.y);
                }
            }

            // On a platform, losing the Terrace below starts a walk-off fall and leaves the
            // platform. During a big-skill change or form change, only a moving platform is left,
            // with gravity off and a flag that SetChangeBreakFace later turns into the fall.
            if (m_bOnMoveTerrace || m_bOnTerrace)
            {

                m_bGrounded = Physics2D.Linecast(transform.position, m_GroundCheck.position, (1 << LayerMask.NameToLayer("Terrace")));
                if (!m_bGrounded)
                {
                    if (!GameGlobal.m_bChangeBigSkill && !GameGlobal.m_bChanging)
                    {
                        if (!m_bJumping && !m_bDownJump)
                        {
                            WalkDown();
                        }
                        LeaveTerrace();
                    }
                    else
                    {
                        if (m_bOnMoveTerrace)
                        {
                            m_PlayRigidbody2D.gravityScale = 0;
                            LeaveTerrace();
                            GameGlobal.m_bOnMoveTerraceSkill = true;
                        }
                    }
                }
            }
            else if (m_bOnGround)
            {
                // On the ground, losing the Ground layer below starts a walk-off fall. While the
                // hero stays grounded, a pending weapon pickup plays once and the rest of this
                // step is skipped.
                m_bGrounded = Physics2D.Linecast(transform.position, m_GroundCheck.position, (1 << LayerMask.NameToLayer("Ground")));
                if (!m_bGrounded)
                {
                    if (!m_bJumping && !m_bDownJump)
                    {
                        WalkDown();
                    }
                    m_bOnGround = false;
                }
                else
                {
                    if (!m_bStartGetWeapon)
                    {
                        m_bStartGetWeapon = true;
                        m_animator.SetBool("GetWp", true);
                        ShowUI();
                        return;
                    }
                }
            }


            // The airborne checks run every physics step while their flags are set.
            if (m_bJumping)
            {
                JumpIngCheck();
            }

            if (m_bDownJump)
            {
                DownJumpingCheck();
            }
            if (m_bWalkDown)
            {
                WalkDownCheck();
            }

            // Combo timeout: 0.4 seconds after the last hit finished, with no attack running, the
            // chain resets to hit 1.
            if (m_bAtkConnect)
            {
                if ((Time.time - m_fClearTime) > 0.4f)
                {
                    if (!m_bAtk)
                    {
                        m_bAtkConnect = false;
                        m_iAtkIndex = 1;
                    }
                }
            }
        }

        /// <summary>
        /// 變換主角朝向
        /// </summary>
        public void SetChangeBreakFace()
        {
            // Facing is taken from GameGlobal, and a fall that FixedUpdate deferred during the
            // change starts now.
            if (GameGlobal.m_bFace)
            {
                transform.localEulerAngles = new Vector3(0, 180, 0);
                this.m_bFace = true;
            }
            else
            {
                transform.localEulerAngles = new Vector3(0, 0, 0);
                this.m_bFace = false;
            }

            if (GameGlobal.m_bOnMoveTerraceSkill)
            {
                GameGlobal.m_bOnMoveTerraceSkill = false;
                WalkDown();
            }

            StartBallMove();
        }

        /// <summary>
        /// 轉身判斷式
        /// </summary>
        private void PlayerFace()
        {
            // Right faces 0 degrees and left faces 180, swapped under debuff type 7. With no
            // direction held, facing is unchanged. GameGlobal.m_bFace is kept in step so facing
            // survives scene changes.
            if (m_bRight)
            {
                if (PlayerStatus.m_Instance.m_DeBuffNode == null)
                {
                    transform.localEulerAngles = new Vector3(0, 0, 0);
                    m_bFace = false;
                    GameGlobal.m_bFace = false;
                }
                else
                {
                    if (PlayerStatus.m_Instance.m_DeBuffNode.m_iType == 7)
                    {
                        transform.localEulerAngles = new Vector3(0, 180, 0);
                        m_bFace = true;
                        GameGlobal.m_bFace = true;
                    }
                    else
                    {
                        transform.localEulerAngles = new Vector3(0, 0, 0);
                        m_bFace = false;
                        GameGlobal.m_bFace = false;
                    }
                }
            }
            else if (m_bLeftDown)
            {
                if (PlayerStatus.m_Instance.m_DeBuffNode == null)
                {
                    transform.localEulerAngles = new Vector3(0, 180, 0);
                    m_bFace = true;
                    GameGlobal.m_bFace = true;
                }
                else
                {
                    if (PlayerStatus.m_Instance.m_DeBuffNode.m_iType == 7)
                    {
                        transform.localEulerAngles = new Vector3(0, 0, 0);
                        m_bFace = false;
                        GameGlobal.m_bFace = false;
                    }
                    else
                    {
                        transform.localEulerAngles = new Vector3(0, 180, 0);
                        m_bFace = true;
                        GameGlobal.m_bFace = true;
                    }
                }
            }
        }
        private void SetRunSpeed()
        {
            // Sets run code 1 or -1 from the held keys, with left winning if both flags are set.
            // With no key held the hero stops, and the Run flag is left as it is.
            m_fX = 0;
            //是否有按著左右
            if (m_bLeftDown)
            {
                m_fX = -1;
            }
            else if (m_bRight)
            {
                m_fX = 1;
            }
            if (m_fX != 0)
            {
                m_animator.SetBool("Run", true);
            }
        }

        /// <summary>
        /// 關閉閃避效果
        /// </summary>
        public void AinmationEnd()
        {
            if (m_goDefenseFx == null)
            {
                Debug.LogError("沒防禦特效");
            }
            else
            {
                if (m_goDefenseFx.activeSelf)
                {
                    m_goDefenseFx.SetActive(false);
                }
            }
            // Common end of skills, dodges and dash actions: rebind, clear skill and dash state,
            // then resume facing and running from the held keys.
            AnimationRebind();
            m_fX = 0;
            m_bUseSkill = false;
            m_bSprint = false;
            PlayerFace();
            SetRunSpeed();
        }

        /// <summary>
        /// 重新撥放倉頡武器動畫
        /// </summary>
        private void StartBallMove()
        {
            // Runs only for the active character C003. It restarts the weapon's Animation and
            // shows the trail of every BallMove, including inactive ones.
            if (PlayerStatus.m_Instance.m_strUseCharID.Equals("C003") && m_Weapon != null)
            {
                UnityEngine.Animation animation = m_Weapon.GetComponentInChildren<UnityEngine.Animation>();
                if (animation != null)
                {
                    animation.Play();
                }

                BallMove[] ballMove = m_Weapon.GetComponentsInChildren<BallMove>(true);
                for (int i = 0; i < ballMove.Length; i++)
                {
                    ballMove[i].SetFace(false);
                    ballMove[i].SetTrailVisible(true);
                }
            }
        }

        /// <summary>
        /// 倉頡武器移除撥放軌跡效果
        /// 倉頡武器動畫停止
        /// </summary>
        private void HideBall()
        {
            // Expects m_Weapon to have a BallMove child and an Animation child. The callers in
            // this class check first that the weapon is shown.
            BallMove ballMove = m_Weapon.GetComponentInChildren<BallMove>();
            ballMove.SetTrailVisible(false);
            UnityEngine.Animation animation = m_Weapon.GetComponentInChildren<UnityEngine.Animation>();
            animation.Stop();
        }

        /// <summary>
        /// 設定已經綁定的動畫 倉頡
        /// </summary>
        private void SetBallAnimation(string strAniName, bool bLoop)
        {
            // Passes the clip to the first BallMove found under the weapon.
            BallMove ballMove = m_Weapon.GetComponentInChildren<BallMove>();
            ballMove.SetAnimation(strAniName, bLoop);
        }

        /// <summary>
        /// 啟用時設定動畫重新綁定
        /// </summary>
        private void OnEnable()
        {
            // Reactivation sets the animator's Rebind flag. Awake runs before the first OnEnable,
            // so m_animator is already assigned.
            m_animator.SetBool("Rebind", true);
        }

        /// <summary>
        /// 重新綁定主角動畫
        /// </summary>
        public void AnimationRebind()
        {
            // Animator.Rebind returns the animator to its default state, which is why callers set
            // City and their own action flag after calling this. The Rebind flag is then set on
            // the fresh state.
            m_animator.Rebind();
            m_animator.SetBool("Rebind", true);
        }

        /// <summary>
        /// 延遲人物朝向修正
        /// </summary>
        IEnumerator CallChange()
        {
            // Waits 0.05 seconds after a form change before telling UIControl that the player
            // turned.
            yield return new WaitForSeconds(0.05f);
            Game.UI.Get<UIControl>().PlayerTurned();
        }

        /// <summary>
        /// 手萌 再設定重力
        /// </summary>
        public void ReSetIllusion()
        {
            m_PlayRigidbody2D.gravityScale = 3;
        }

        /// <summary>
        /// 人物動作播放結束 送出訊息的判斷點
        /// </summary>
        public void PlayAnimationEnd(int iType)
        {
            //變身結束
            if (iType == 1)
            {
                // Form change finished: gravity goes back to 3 and UIControl is notified after a
                // short delay.
                AnimationRebind();
                m_PlayRigidbody2D.gravityScale = 3;
                StartCoroutine(CallChange());
            }
            //一般攻擊結束
            else if (iType == 2)
            {
                // Ground hit finished, skipped when the player is dead. Hits 1 to 3 advance the
                // combo and open the 0.4-second window, while hit 4 closes the chain. For example,
                // ending hit 2 sets m_iAtkIndex to 3 and m_fClearTime to now.
                if (!GameGlobal.m_bPlayerDead)
                {
                    AnimationRebind();
                    m_bAtk = false;
                    StartBallMove();
                    m_fX = 0;
                    if (m_iAtkIndex >= 1 && m_iAtkIndex <= 3)
                    {
                        PlayerFace();
                        SetRunSpeed();
                        m_iAtkIndex++;
                        m_bAtkConnect = true;
                        m_fClearTime = Time.time;
                    }
                    else if (m_iAtkIndex == 4)
                    {
                        m_bAtkConnect = false;
                        m_iAtkIndex = 1;
                        PlayerFace();
                        SetRunSpeed();
                    }
                    m_PlayRigidbody2D.gravityScale = 3;
                }
            }
            //跳躍攻擊結束
            else if (iType == 3)
            {
                // Jump attack finished: the chain advances 1 to 2 to 3 and back to 1, and the jump
                // or fall animation resumes according to m_bDown.
                AnimationRebind();
                m_bJumpAtk = false;
                m_PlayRigidbody2D.gravityScale = 3;
                if (m_iJumpAtkIndex == 1 || m_iJumpAtkIndex == 2)
                {
                    m_iJumpAtkIndex++;
                }
                else if (m_iJumpAtkIndex == 3)
                {
                    m_iJumpAtkIndex = 1;
                }
                if (m_bDown)
                {
                    m_animator.SetBool("JumpFall", true);
                }
                else
                {
                    m_animator.SetBool("Jump", true);
                }
                m_animator.SetBool("JumpIng", true);
                StartBallMove();
            }
            //震撼一擊 結束 轉換下一動作
            else if (iType == 4)
            {
                // Hammer plunge landed: the normal landing runs, then the skill is released.
                jumpOnGround();
                m_bUseSkill = false;
                StartBallMove();
            }
            //衝刺攻擊1 結束
            else if (iType == 5)
            {
                if (!GameGlobal.m_bPlayerDead)
                {
                    // First dash attack finished. Characters with m_bDashCombo continue into
                    // DashAtk2 at code 1.51, and the others end the action.
                    if (m_characterPlayer.m_bDashCombo)
                    {
                        if (m_bFace)
                        {
                            m_fX = -1.51f;
                        }
                        else
                        {
                            m_fX = 1.51f;
                        }
                        m_animator.SetBool("DashAtk", false);
                        m_animator.SetBool("DashAtk2", true);
                    }
                    else
                    {
                        AinmationEnd();
                    }
                }
            }
            //震撼一擊 結束
            else if (iType == 6)
            {
                // Big skill finished. In illusion form the illusion HP drops to 0 and
                // UIControl.ChangeBreak ends the form; otherwise control returns and
                // invulnerability ends.
                if (PlayerStatus.m_Instance.m_bChange)
                {
                    PlayerStatus.m_Instance.m_iIllusionNowHp = 0;
                    PlayerStatus.m_Instance.m_bUseBigSkill = false;
                    GameGlobal.m_bChangeBigSkill = false;
                    Game.UI.Get<UIControl>().ChangeBreak();
                }
                else
                {
                    AinmationEnd();
                    GameGlobal.m_bUncontrollable = false;
                    GameGlobal.m_bCantHurt = false;
                }
            }
            //閃避結束
            else if (iType == 7)
            {
                // Dodge finished; the hero is restored unless dead.
                if (!GameGlobal.m_bPlayerDead)
                {
                    AinmationEnd();
                }
            }
            //倒地結束
            else if (iType == 8)
            {
                // Knockdown finished. A dead hero shows the death panel and hides the system panel
                // once, guarded by m_bKoDownAndDead; a living hero rechecks the floor and rebinds.
                m_bKoFly = false;
                m_fX = 0;
                if (GameGlobal.m_bPlayerDead)
                {
                    if (m_bKoDownAndDead)
                    {
                        return;
                    }
                    m_bKoDownAndDead = true;
                    GameObject[] gameObject = GameObject.FindGameObjectsWithTag("cForm");
                    for (int i = 0; i < gameObject.Length; i++)
                    {
                        if (gameObject[i].name.Equals("cFormDead"))
                        {
                            gameObject[i].GetComponent<UIDead>().Show();
                        }
                        if (gameObject[i].name.Equals("cFormSystem"))
                        {
                            gameObject[i].GetComponent<UISystem>().Hide();
                        }
                    }
                }
                else
                {
                    GameGlobal.m_bKoDown = false;
                    FloorCheck();
                    AnimationRebind();
                }
            }
            //震動結束
            else if (iType == 9)
            {
                // Gathering finished. Unless the plunge has already landed, the hero switches to
                // the falling hammer attack with gravity 8.
                if (!m_animator.GetBool("HmOnGround"))
                {
                    m_animator.SetBool("JumpGathering", false);
                    m_PlayRigidbody2D.gravityScale = 8;
                    m_animator.SetBool("Crouch", true);
                    m_animator.SetBool("HmAtk", true);
                }
            }
            //衝刺判斷
            else if (iType == 10)
            {
                // Dash phase finished: the hero slows into RunStop with code 0.6 for
                // m_fRunStopVelocity, and m_bRunStop keeps other input out.
                if (!GameGlobal.m_bPlayerDead)
                {
                    m_animator.SetBool("Dash", false);
                    m_animator.SetBool("RunStop", true);

                    if (m_bFace)
                    {
                        m_fX = -0.6f;
                    }
                    else
                    {
                        m_fX = 0.6f;
                    }
                    m_bRunStop = true;
                }
            }
            //衝刺攻擊2
            else if (iType == 11)
            {
                if (!GameGlobal.m_bPlayerDead)
                {
                    // Second dash attack finished: the run-stop state is cleared before the common
                    // end.
                    m_bRunStop = false;
                    AinmationEnd();
                }
            }
            else if (iType == 12)
            {
                // Mid-air skill finished. Gravity and skill state are restored, and the jump or
                // fall animation resumes as in type 3, but the jump-attack chain is left as it is.
                AnimationRebind();
                m_PlayRigidbody2D.gravityScale = 3;
                m_bUseSkill = false;
                if (m_bDown)
                {
                    m_animator.SetBool("JumpFall", true);
                }
                else
                {
                    m_animator.SetBool("Jump", true);
                }
                m_animator.SetBool("JumpIng", true);
            }
        }

    }
}
