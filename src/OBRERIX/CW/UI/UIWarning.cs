/*
 * Runs the warning banner that opens a fight, then spawns that fight's monsters wave by wave and
 * hands out the reward when the fight ends. Show loads a monster group, plays the boss or normal
 * warning animation and audio, and fades the given floor sprites to half alpha. WarningEnd
 * (normal) or BossLineOut (boss) then spawns the first monster and sets m_bStart, after which
 * Update spawns one more per interval. KillMonster and KillTrash count kills to move to the next
 * wave or to finish. NextCheck and RandomRewar pick the reward, and Update fades the audio and
 * sprites back.
 */
using System.Collections.Generic;
using UnityEngine;

namespace OBRERIX.CW.UI
{
    /// <summary>
    /// 警告UI，判斷要產生的怪物數量、波次
    /// </summary>
    public class UIWarning  : UILayer
    {
        private const float NearHeroDis = 5f;
        /// <summary>
        /// UI的Group gameObject
        /// </summary>
        private Control m_Group;
        /// <summary>
        /// 警報圖示
        /// </summary>
        private Control m_WarningImage;
        /// <summary>
        /// BOSS圖示
        /// </summary>
        private Control m_BossWarning;
        /// <summary>
        /// BOSS上方線片到外面
        /// </summary>
        private Control m_TopLineOut;
        /// <summary>
        /// BOSS下方線片到外面
        /// </summary>
        private Control m_BottomLineOut;
        /// <summary>
        /// BOSS上方線片
        /// </summary>
        private Control m_TopLine;
        /// <summary>
        /// BOSS下方線片
        /// </summary>
        private Control m_BottomLine;
        /// <summary>
        /// Boss圖檔
        /// </summary>
        private Control m_Sprite1233;
        //==============================================================================
        /// <summary>
        /// 怪物群組node
        /// </summary>
        private MobGroupDataNode m_MobGroupDataNode;
        /// <summary>
        /// 回合node
        /// </summary>
        private BoutDataNode m_BoutDataNode;
        /// <summary>
        /// 計數
        /// </summary>
        private int m_iCount;
        /// <summary>
        /// 現在波數
        /// </summary>
        private int m_iNowBout;
        /// <summary>
        /// 最大波數
        /// </summary>
        private int m_iMaxBout;
        /// <summary>
        /// 怪物數量
        /// </summary>
        private int m_iMonsterCount;
        /// <summary>
        /// Layer Mask
        /// </summary>
        private int m_iLayerMask;
        /// <summary>
        /// 戰鬥中
        /// </summary>
        private bool m_bFighting;
        /// <summary>
        /// 戰鬥結束
        /// </summary>
        private bool m_bFightingEnd;
        /// <summary>
        /// 開始
        /// </summary>
        private bool m_bStart;
        /// <summary>
        /// 結束
        /// </summary>
        private bool m_bEnd;
        /// <summary>
        /// 逃走的怪物
        /// </summary>
        private bool m_bFleeMob;
        /// <summary>
        /// 顯示告示
        /// </summary>
        private bool m_bShow;
        /// <summary>
        /// 開始時間
        /// </summary>
        private float m_fStartTime;
        /// <summary>
        /// 間隔時間
        /// </summary>
        private float m_fIntervalTime;
        /// <summary>
        /// 戰鬥時要隱藏的房件
        /// </summary>
        private GameObject m_goFightingHide;
        /// <summary>
        /// 存放怪物位置父物件
        /// </summary>
        private GameObject m_goMonsterGroup;
        /// <summary>
        /// 要被透明化的SpriteRenderer
        /// </summary>
        private SpriteRenderer[] m_aSpriteRenderer;
        //================================================================================
        /// <summary>
        /// 怪物出生點位置資料
        /// </summary>
        public List<Vector3> m_SpawnPointList;
        //==============================================================================
        // 音樂
        /// <summary>
        /// 音效
        /// </summary>
        private AudioSource m_CameraAudioSource;
        /// <summary>
        /// 音效
        /// </summary>
        private AudioSource m_WarningAudioSource;
        /// <summary>
        /// BOSS警示音樂片段
        /// </summary>
        private AudioClip m_BossClip;
        /// <summary>
        /// ID List
        /// </summary>
        private List<int> m_iIDList;
        /// <summary>
        /// 怪物數量
        /// </summary>
        private string[] m_strAmount;
        /// <summary>
        /// Awake
        /// </summary>
        protected override void Awake()
        {
            // The parent for spawned monsters is found once here. CreateMonster reparents every
            // monster under it, so a scene without this tag only logs an error here and fails
            // later, when a monster is created.
            m_goMonsterGroup = GameObject.FindGameObjectWithTag("MonsterGroup");
            if (m_goMonsterGroup == null)
            {
                Debug.LogError("沒有怪物要放的父物件");
            }
            // The ID list is created here and then reused for every wave. SetBotValue clears it
            // and refills it instead of allocating a new one.
            m_iIDList = new List<int>();
            base.Awake();
        }
        /// <summary>
        /// Static, so it is shared by every instance and keeps its value between fights.
        /// CreateMonster flips it after each random placement, so random spawns alternate between
        /// near the hero and far from the hero.
        /// </summary>
        private static bool CreateMonsterNearHero = true;
        /// <summary>
        /// The first raycast in GetRandomMonsterPos uses this mask. The narrower mask below is only
        /// used for a second cast after the first one hits an interactive object that does not
        /// obstruct the hero.
        /// </summary>
        private static readonly int RayCaseLayerMask = 8392704;
        private static readonly int RayCaseLayerMaskWithoutInteractive = 4096;
        /// <summary>
        /// Start
        /// </summary>
        private void Start()
        {
            // Resets the wave counters and flags at the start of the fight. m_Group must already
            // be assigned by AssignControl, because its AudioSource becomes the warning sound
            // source.
            m_iCount = 0;
            m_iMonsterCount = 0;
            m_bEnd = false;
            m_bFighting = false;
            m_bFightingEnd = false;
            m_iLayerMask = 12288;
            // Warning聲音
            m_WarningAudioSource = m_Group.GetComponent<AudioSource>();
            // The boss clip is loaded only once. Show assigns it to the warning source only when
            // GameGlobal.m_bBoss is set; otherwise the source plays whatever clip it already has.
            m_BossClip = Game.AssetBundle.Load("SoundPack", "BGM011") as AudioClip;
            // 攝影機聲音
            m_CameraAudioSource = Camera.main.GetComponent<AudioSource>();
        }
        /// <summary>
        /// Assign control.
        /// </summary>
        /// <param name="sender">Sender.</param>
        protected override void AssignControl(Transform sender)
        {
            // Binds child controls to fields by exact object name. A name that is not listed is
            // ignored, and a renamed child leaves its field null. Only Sprite1233 also gets a
            // click handler.
            switch (sender.name)
            {
                case "Group":
                    {
                        m_Group = (Control)sender;
                        break;
                    }
                case "WarningImage":
                    {
                        m_WarningImage = (Control)sender;
                        break;
                    }
                case "BossWarning":
                    {
                        m_BossWarning = (Control)sender;
                        break;
                    }
                case "TopLineOut":
                    {
                        m_TopLineOut = (Control)sender;
                        break;
                    }
                case "BottomLineOut":
                    {
                        m_BottomLineOut = (Control)sender;
                        break;
                    }
                case "TopLine":
                    {
                        m_TopLine = (Control)sender;
                        break;
                    }
                case "BottomLine":
                    {
                        m_BottomLine = (Control)sender;
                        break;
                    }
                case "Sprite1233":
                    {
                        m_Sprite1233 = (Control)sender;
                        m_Sprite1233.OnClick += Sprite1233OnClick;
                        break;
                    }
            }
        }
        /// <summary>
        /// Handles Sprite1233's Onclick event.
        /// </summary>
        /// <param name="go">Go.</param>
        private void Sprite1233OnClick(GameObject go)
        {
            // Replays the boss line intro: it shows the group and the outer lines and replays the
            // line tweens. Unlike Show, it changes no audio and no wave data, and it does not
            // start spawning.
            m_Group.GameObject.SetActive(true);
            m_TopLineOut.GameObject.SetActive(true);
            m_BottomLineOut.GameObject.SetActive(true);
            //跑出Boss時先播出下半線段會跑出來
            TweenPosition topPos = m_TopLine.GetComponent<TweenPosition>();
            // Both endpoints take the line's current local y and zero z, so the tween only moves
            // x. The line slides sideways at its present height, whatever the y values stored in
            // the tween were.
            topPos.from = new Vector3(topPos.from.x, m_TopLine.GameObject.transform.localPosition.y, 0);
            topPos.to = new Vector3(topPos.to.x, m_TopLine.GameObject.transform.localPosition.y, 0);
            TweenPosition bottomPos = m_BottomLine.GetComponent<TweenPosition>();
            bottomPos.from = new Vector3(bottomPos.from.x, m_BottomLine.GameObject.transform.localPosition.y, 0);
            bottomPos.to = new Vector3(bottomPos.to.x, m_BottomLine.GameObject.transform.localPosition.y, 0);
            //跑出Boss時播出下半線段會跑出來
            m_TopLine.GetComponent<TweenPosition>().Play();
            m_BottomLine.GetComponent<TweenPosition>().Play();
        }
        /// <summary>
        /// 顯示
        /// </summary>
        /// <param name="iID">I ID.</param>
        /// <param name="aSpriteRenderer">腳下的SpriteRenderer</param>
        public void Show(int iID, SpriteRenderer[] aSpriteRenderer)
        {
            // Starts a fight for the mob group with this ID. aSpriteRenderer is kept so Update can
            // fade it to half alpha now and back to full alpha at the end. The camera audio is
            // muted here and faded back in by Update once m_bEnd is set.
            m_Group.GameObject.SetActive(true);
            m_aSpriteRenderer = aSpriteRenderer;
            m_MobGroupDataNode = Game.MobGroupData.GetMobGroupDataNode(iID);
            if (m_CameraAudioSource != null)
                m_CameraAudioSource.volume = 0;
            m_WarningAudioSource.volume = 1;
            // Boss fights use the sliding-line presentation with the boss clip. The next steps are
            // ShowWarningLine, ShowBossImageEnd and BossLineOut. Non-boss fights use the warning
            // image and the two-stage WarningEnd.
            if (GameGlobal.m_bBoss)
            {
                m_TopLineOut.GameObject.SetActive(true);
                m_BottomLineOut.GameObject.SetActive(true);
                // boss聲音
                m_WarningAudioSource.clip = m_BossClip;
                // 位置調整
                TweenPosition topPos = m_TopLine.GetComponent<TweenPosition>();
                topPos.from = new Vector3(topPos.from.x, m_TopLine.GameObject.transform.localPosition.y, 0);
                topPos.to = new Vector3(topPos.to.x, m_TopLine.GameObject.transform.localPosition.y, 0);
                TweenPosition bottomPos = m_BottomLine.GetComponent<TweenPosition>();
                bottomPos.from = new Vector3(bottomPos.from.x, m_BottomLine.GameObject.transform.localPosition.y, 0);
                bottomPos.to = new Vector3(bottomPos.to.x, m_BottomLine.GameObject.transform.localPosition.y, 0);
                //跑出Boss時播出下半線段會跑出來
                m_TopLine.GetComponent<TweenPosition>().Play();
                m_BottomLine.GetComponent<TweenPosition>().Play();
            }
            else
            {
                m_WarningImage.GameObject.SetActive(true);
                m_WarningImage.GetComponent<TweenAlpha>().Play();
                m_WarningImage.GetComponent<TweenScale>().Play();
                // Marks the first stage of the normal warning. The next WarningEnd call only fades
                // the image out, and the call after that starts spawning.
                m_bShow = true;
            }
            m_WarningAudioSource.Play();
            m_bEnd = false;
            m_bFleeMob = false;
            m_iCount = 0;
            // Always starts at wave 0 of the group. The list must have at least one entry, or this
            // indexer throws before any spawning starts.
            m_BoutDataNode = m_MobGroupDataNode.m_BoutDataNodeList[m_iCount];
            SetBotValue();
            // Objects tagged FightingHide are hidden during the fight. NextCheck or
            // UISystem.GetReward gets the same reference later so they can be shown again.
            m_goFightingHide = GameObject.FindGameObjectWithTag("FightingHide");
            if (m_goFightingHide != null)
            {
                m_goFightingHide.SetActive(false);
            }
            // Turns on the per-frame fade of the floor sprites toward alpha 0.5 in Update.
            m_bFighting = true;
        }
        /// <summary>
        /// 設定音量
        /// </summary>
        /// <param name="iValue">I value.</param>
        public void SetSource(int iValue)
        {
            // The int is assigned straight to volume, so only whole values such as 0 or 1 are
            // useful here. Unity clamps AudioSource volume to the range 0 to 1.
            AudioSource audioSource = m_Group.GetComponent<AudioSource>();
            audioSource.volume = iValue;
        }
        /// <summary>
        /// 顯示boss warning
        /// </summary>
        public void ShowWarningLine()
        {
            // Shows the boss image and fades in the boss image and both lines together. This is
            // the boss path's step after the lines slide in.
            m_BossWarning.GameObject.SetActive(true);
            m_TopLine.GetComponent<TweenAlpha>().Play();
            m_BottomLine.GetComponent<TweenAlpha>().Play();
            m_BossWarning.GetComponent<TweenAlpha>().Play();
        }
        /// <summary>
        /// BOSS圖與Warning結束
        /// </summary>
        public void ShowBossImageEnd()
        {
            // Hides the boss image and rewinds its alpha tween so the next boss warning fades in
            // from the start. It then sends the outer lines out.
            m_BossWarning.GameObject.SetActive(false);
            m_BossWarning.GetComponent<TweenAlpha>().ResetToBeginning();
            m_TopLineOut.GetComponent<TweenPosition>().Play();
            m_BottomLineOut.GetComponent<TweenPosition>().Play();
        }
        /// <summary>
        /// boss線段淡出結束
        /// </summary>
        public void BossLineOut()
        {
            // Ends the boss intro. All four position tweens are rewound so the next Show can
            // replay them, the player gets control back, the first monster is spawned at once, and
            // m_bStart hands the later spawns to the Update timer.
            m_TopLineOut.GameObject.SetActive(false);
            m_BottomLineOut.GameObject.SetActive(false);
            m_TopLineOut.GetComponent<TweenPosition>().ResetToBeginning();
            m_BottomLineOut.GetComponent<TweenPosition>().ResetToBeginning();
            m_TopLine.GetComponent<TweenPosition>().ResetToBeginning();
            m_BottomLine.GetComponent<TweenPosition>().ResetToBeginning();
            GameGlobal.m_bUncontrollable = false;
            GetMonsterPointData();
            m_bStart = true;
        }
        /// <summary>
        /// 警告結束
        /// </summary>
        public void WarningEnd()
        {
            // Has to be called twice per normal warning. The first call reverses the image alpha
            // tween and clears m_bShow. The second call gives control back, rewinds the scale
            // tween, hides the image and starts spawning the same way BossLineOut does.
            if(m_bShow)
            {
                m_WarningImage.GetComponent<TweenAlpha>().Play(false);
                m_bShow = false;
            }
            else
            {
                GameGlobal.m_bUncontrollable = false;
                m_WarningImage.GetComponent<TweenScale>().ResetToBeginning();
                m_WarningImage.GameObject.SetActive(false);
                GetMonsterPointData();
                m_bStart = true;
            }
        }
        /// <summary>
        /// 設定數量資料
        /// </summary>
        private void SetBotValue()
        {
            // 出怪資料重整
            m_iIDList.Clear();
            // Rebuilds the spawn queue for the current wave. m_iNowBout is the position in that
            // queue, and m_iMaxBout is its length.
            m_iMonsterCount = 0;
            m_iNowBout = 0;
            // 解析ID
            string[] atrIDSplit = m_BoutDataNode.m_strMonstrID.Split(',');
            // 解析每種怪的數量
            m_strAmount = m_BoutDataNode.m_strMonsterAmount.Split(',');
            // IDs and amounts are matched by index. For example, IDs "101,102" with amounts "2,1"
            // give the queue 101, 101, 102. An amount entry with no matching ID, or text that is
            // not a number, makes int.Parse or the indexer throw.
            for (int j = 0; j < m_strAmount.Length; j++)
            {
                int iMonstrAmount = int.Parse(m_strAmount[j]);
                for (int k = 0; k < iMonstrAmount; k++)
                {
                    m_iIDList.Add(int.Parse(atrIDSplit[j]));
                }
            }
            m_iMaxBout = m_iIDList.Count;
            m_fStartTime = Time.time;
            // Spreads the wave's produce time over the gaps between spawns. Three monsters with a
            // produce time of 6 give 6 / 2 = 3 seconds. With one monster the divisor is 0, so the
            // float interval becomes infinite (or NaN for a produce time of 0), and the Update
            // timer never fires.
            m_fIntervalTime = m_BoutDataNode.m_fProduceTime / (m_iMaxBout - 1);
        }
        /// <summary>
        /// 產生這一波的下一隻怪物
        /// </summary>
        private void GetMonsterPointData()
        {
            // Spawns the next queued monster of the current wave. Nothing is spawned while the
            // camera is focusing or there is no hero. Update has already reset m_fStartTime by
            // then, so a skipped spawn waits a full interval before the next try.
            if (CameraFocusManager.HadInstance && CameraFocusManager.Inst.nowFocusing)
                return;
            if (MapUtility.HeroCtrl == null)
                return;
            if (m_BoutDataNode != null)
            {
                // m_iMonsterCount counts monsters alive in this wave. It goes up here and down in
                // KillMonster, and KillTrash acts only when it returns to zero. Once the queue
                // runs out, clearing m_bStart stops the timer.
                if (m_iNowBout < m_iMaxBout)
                {
                    m_iMonsterCount++;
                    CreateMonster(m_iIDList[m_iNowBout], 1);
                    // 波次流程控制
                    m_iNowBout++;
                }
                else
                {
                    m_bStart = false;
                }
            }
        }

        public static Vector3 GetRandomMonsterPos(bool atSky, Vector3 heroPos, bool nearHero)
        {
            // Uses the floors below and above the hero as the vertical bounds, then calls the full
            // overload below.
            Vector3 heroFloorMin = MapUtility.GetFloorPos(heroPos, false, false);
            Vector3 heroFloorMax = MapUtility.GetFloorPos(heroPos, false, true);
            return GetRandomMonsterPos(atSky, heroPos, nearHero, heroFloorMin.y, heroFloorMax.y);
        }

        /// <summary>
        /// 取得怪物座標 nearHero是否要在英雄附近
        /// </summary>
        public static Vector3 GetRandomMonsterPos(bool atSky, Vector3 heroPos, bool nearHero, float minY, float maxY)
        {
            // Picks a random spawn point around heroPos, either in the air or on a floor. It then
            // casts a 2D ray from the hero to the point, and if terrain blocks the ray it pulls
            // the point back to 0.3 units in front of the hit. The result is clamped to the
            // camera's move area.
            Vector3 posRuturn = Vector3.zero;
            bool needRaycastHit = false;
            if (atSky)
            {
                // 空中怪
                if (nearHero)
                {
                    // 靠近英雄的 5*5 範圍內
                    posRuturn.x = Random.Range(heroPos.x - 5, heroPos.x + 5);
                    minY = Mathf.Max(minY, heroPos.y);
                    maxY = Mathf.Min(maxY, heroPos.y + 5);
                    posRuturn.y = Random.Range(heroPos.y, heroPos.y + 5);
                }
                else
                {
                    // 找到一個機率，決定這次要在英雄的哪個區域生成
                    float rate = 0;
                    // The rate picks one cell of a 3 by 3 grid around the hero. The x band is left
                    // for 0, 3 and 5, middle for 1 and 6, and right otherwise. The y band is below
                    // for 0 to 2, level for 3 and 4, and above otherwise. The centre cell never
                    // comes up. When the hero stands on ground that is not a terrace, only 3 to 8
                    // are rolled, so the cells below are skipped.
                    if(MapUtility.HeroCtrl.m_bOnGround && !MapUtility.HeroCtrl.m_bOnTerrace)
                        rate = Random.Range(3, 9);
                    else
                        rate = Random.Range(0, 9);
                    float minX, maxX;
                    // 左方區域
                    if (rate == 0
                        || rate == 3
                        || rate == 5)
                    {
                        // Uses the fighting limit when one is set. The sentinel float.MinValue
                        // means no limit, so the band falls back to the left edge of the camera's
                        // view width.
                        minX = GameCameraFollow.Inst.minFightingX != float.MinValue ? GameCameraFollow.Inst.minFightingX
                            : (GameCameraFollow.Inst.CacheTransform.position.x - GameCameraFollow.Inst.takeWidth * 0.5f);
                        maxX = heroPos.x - 5f;
                    }
                    // 中間區域
                    else if (rate == 1
                        || rate == 6)
                    {
                        minX = heroPos.x - 5f;
                        maxX = heroPos.x + 5f;
                    }
                    else
                    {
                        minX = heroPos.x + 5f;
                        maxX = GameCameraFollow.Inst.maxFightingX != float.MaxValue ? GameCameraFollow.Inst.maxFightingX
                            : (GameCameraFollow.Inst.CacheTransform.position.x + GameCameraFollow.Inst.takeWidth * 0.5f);
                    }
                    // 下方區域
                    if (rate == 0
                        || rate == 1
                        || rate == 2)
                    {
                        // Clamps the y range to the given minY and maxY: up to 5 below the hero
                        // for the lower row, within 5 of the hero for the level row, and 5 to 20
                        // above the hero for the upper row.
                        maxY = Mathf.Min(maxY, heroPos.y - 5);
                    }
                    // 左右區域
                    else if (rate == 3
                        || rate == 4)
                    {
                        minY = Mathf.Max(minY, heroPos.y - 5);
                        maxY = Mathf.Min(maxY, heroPos.y + 5);
                    }
                    else
                    {
                        minY = Mathf.Max(minY, heroPos.y + 5);
                        maxY = Mathf.Min(maxY, heroPos.y + 20);
                    }
                    posRuturn.x = Random.Range(minX, maxX);
                    posRuturn.y = Random.Range(minY, maxY);
                }

                if (MapUtility.CheckAtGround(posRuturn))
                {
                    needRaycastHit = true;
                }
            }
            else
            {
                // 陸上怪
                if (nearHero)
                {
                    // 靠近英雄左右5， 上下minY maxY
                    posRuturn.x = Random.Range(heroPos.x - 5, heroPos.x + 5);
                    // Ground monsters near the hero get an x within 5 units of the hero and a y
                    // from the hero's height up to 5 above it, kept inside minY and maxY before
                    // the point is snapped to a floor.
                    posRuturn.y = Random.Range(Mathf.Max(minY, heroPos.y), Mathf.Min(maxY, heroPos.y + 5));
                }
                else
                {
                    // 離英雄較遠 再生成
                    float maxX = GameCameraFollow.Inst.maxFightingX != float.MaxValue ? GameCameraFollow.Inst.maxFightingX
                        : (GameCameraFollow.Inst.CacheTransform.position.x + GameCameraFollow.Inst.takeWidth * 0.5f);
                    float minX = GameCameraFollow.Inst.minFightingX != float.MinValue ? GameCameraFollow.Inst.minFightingX
                        : (GameCameraFollow.Inst.CacheTransform.position.x - GameCameraFollow.Inst.takeWidth * 0.5f);
                    // Rolls over a range 10 units shorter, then shifts any roll at or right of
                    // hero x minus 5 by 10, which skips a 10-unit band around the hero. With minX
                    // 0, maxX 40 and the hero at 20, a roll of 18 becomes 28, a roll of 14 stays,
                    // and the results fall in [0,15) or [25,40).
                    float x = Random.Range(minX, maxX - 10);
                    if (x >= heroPos.x - 5)
                        x += 10;
                    posRuturn.x = x;
                    posRuturn.y = Random.Range(Mathf.Max(minY, heroPos.y), Mathf.Min(maxY, heroPos.y + 5));
                }
                // Ground monsters are snapped onto a floor below the rolled point before any
                // checks, so every later check starts from a standing position.
                posRuturn = MapUtility.GetFloorPos(posRuturn, true, false);

                // A point that lands inside ground is moved to a floor on the hero's side. Above
                // the hero, it drops below the ground it landed in, unless that ground reaches
                // below the hero. Otherwise it goes up to the top of the ground, unless that top
                // is above the hero.
                if (MapUtility.CheckAtGround(posRuturn))
                    if (posRuturn.y > heroPos.y)
                    {
                        Vector3 posDown = MapUtility.GetOutFloorPos_Down(posRuturn);
                        if (posDown.y < heroPos.y)
                            needRaycastHit = true;
                        else
                        {
                            posDown.y -= 0.3f;
                            posRuturn = MapUtility.GetFloorPos(posDown, true, false);
                        }
                    }
                    else
                    {
                        Vector3 posTop = MapUtility.GetOutFloorPos_Up(posRuturn);
                        if (posTop.y > heroPos.y)
                            needRaycastHit = true;
                        else
                            posRuturn = posTop;
                    }
            }

            // This ray runs from the hero to the candidate point, up to 50 units long. Anything
            // beyond 50 units, or with nothing in between, keeps its position.
            RaycastHit2D rcHit2D = Physics2D.Raycast(heroPos,
                posRuturn - heroPos,
                50f,
                RayCaseLayerMask
            );
            bool hitTerrain = false;
            if (rcHit2D.collider != null)
            {
                // A collider on layer 12 counts as terrain right away. Any other hit must carry
                // InteractiveControl. If it does not, the error is logged and the hit is treated
                // as terrain.
                if (rcHit2D.collider.gameObject.layer == 12)
                    hitTerrain = true;
                else
                {
                    var interactive = rcHit2D.collider.GetComponent<InteractiveControl>();
                    if (interactive == null)
                    {
                        Debug.LogError("產怪點檢查時，取得物動物件失敗！", rcHit2D.collider);
                        hitTerrain = true;
                    }
                    else if (!interactive.isObstructHero)
                    {
                        // An interactive object that does not obstruct the hero is looked past by
                        // casting again with the narrower mask. The point is then blocked only if
                        // that mask hits something, and rcHit2D now holds that second hit.
                        rcHit2D = Physics2D.Raycast(heroPos,
                            posRuturn - heroPos,
                            50f,
                            RayCaseLayerMaskWithoutInteractive
                        );
                        hitTerrain = rcHit2D.collider != null;
                    }
                    else
                        hitTerrain = true;
                }
            }

            if (hitTerrain)
            {
                // The point is only moved when it lies beyond the hit on the far side from the
                // hero. Its x moves 0.3 back toward the hero from the hit, and its y is placed 0.3
                // off the hit point's y. A point exactly at hero x is not moved.
                if (posRuturn.x < heroPos.x)
                {
                    if (posRuturn.x < rcHit2D.point.x)
                    {
                        posRuturn.x = rcHit2D.point.x + 0.3f;

                        if (posRuturn.y < rcHit2D.point.y)
                            posRuturn.y = rcHit2D.point.y + 0.3f;
                        else
                            posRuturn.y = rcHit2D.point.y - 0.3f;
                    }
                }
                else if (posRuturn.x > heroPos.x)
                {
                    if (posRuturn.x > rcHit2D.point.x)
                    {
                        posRuturn.x = rcHit2D.point.x - 0.3f;

                        if (posRuturn.y < rcHit2D.point.y)
                            posRuturn.y = rcHit2D.point.y + 0.3f;
                        else
                            posRuturn.y = rcHit2D.point.y - 0.3f;
                    }
                }

                // Ground monsters are snapped to a floor again, because the pullback may have left
                // them in the air.
                if (!atSky)
                    posRuturn = MapUtility.GetFloorPos(posRuturn, true, false);
            }
            // The final clamp always runs, so every returned point lies within the camera's move
            // area, whatever the earlier steps produced.
            GameCameraFollow.Inst.limitPosAtCameraMoveArea(ref posRuturn);
            return posRuturn;
        }
        /// <summary>
        /// 建立怪物
        /// </summary>
        /// <param name="iID">I ID.</param>
        /// <param name="iAmount">怪物數量</param>
        private void CreateMonster(int iID, int iAmount)
        {
            // 取得怪物資料
            MonsterDataNode MonsterData = Game.MonsterData.GetMonsterDataNode(iID);
            // Measures from 1.5 units above the hero's pivot so the floor searches start from the
            // hero's body and not from its feet.
            Vector3 heroPos = MapUtility.HeroCtrlTrans.position;
            heroPos.y += 1.5f;
            // 找到英雄下方地板
            Vector3 heroFloorMin = MapUtility.GetFloorPos(heroPos, false, false);
            // 找到英雄上方地板
            Vector3 heroFloorMax_ = MapUtility.GetFloorPos(heroPos, false, true);
            // A ceiling result of exactly (0,0) is taken to mean the ray found no ceiling, and 20
            // units above the hero is used as the upper bound instead.
            if (heroFloorMax_.x == 0 && heroFloorMax_.y == 0)// rayCast未命中 極端測資
                heroFloorMax_.y = heroPos.y + 20;

            for (int i = 0; i < iAmount; i++)
            {
                // 取得要產生的怪物
                NewMonsterControl monsterControl = NewMonsterControl.GetPreCreateMonster(null, MonsterData, true);
                // If no monster can be prepared, the loop returns early, and the remaining amount
                // is not created. m_iMonsterCount was already raised by the caller.
                if (monsterControl == null)
                    return;
                // With no preset spawn points, the position is random. A flee monster sets
                // m_bFleeMob, which changes the reward path in NextCheck and RandomRewar. It also
                // forces the near placement, and the flip below then makes the next random spawn a
                // far one.
                if (m_SpawnPointList.Count == 0)
                {
                    if (monsterControl.isFleeMob)
                    {
                        m_bFleeMob = true;
                        CreateMonsterNearHero = true;
                    }
                    // Only monsters that can fly but cannot stand get airborne positions. Every
                    // other monster is placed on a floor.
                    monsterControl.CacheTransform.position = GetRandomMonsterPos(monsterControl.canFly && !monsterControl.canStand, heroPos, CreateMonsterNearHero, heroFloorMin.y, heroFloorMax_.y);
                    CreateMonsterNearHero = !CreateMonsterNearHero;
                }
                else
                {
                    // Picks a random preset point and removes it from the list, so each point is
                    // used once. When the list is empty, spawning falls back to random placement.
                    int i_index = Random.Range(0, m_SpawnPointList.Count);
                    Vector3 v3 = m_SpawnPointList[i_index];
                    monsterControl.CacheTransform.position = v3;
                    m_SpawnPointList.RemoveAt(i_index);
                }
                // Monsters that spawn left of the hero face right, toward the hero.
                if (MapUtility.HeroCtrlTrans != null)
                    monsterControl.faceRight = monsterControl.CacheTransform.position.x < MapUtility.HeroCtrlTrans.position.x;
                //產生怪物煙霧
                GameObject effectObj = null;
                // The birth smoke prefab is loaded and instantiated for every spawned monster. Its
                // parent is null, so the local position it gets is a world position.
                GameObject newObj = Game.AssetBundle.Load("Fx", "FX_Born.prefab") as GameObject;
                effectObj = Instantiate(newObj, Vector3.zero, Quaternion.identity) as GameObject;
                effectObj.name = newObj.name;
                effectObj.transform.parent = null;
                effectObj.transform.localPosition = monsterControl.CacheTransform.localPosition;
                effectObj.SetActive(true);
                // The effect's lifetime comes from the EffectData on the prefab, or 2 seconds when
                // the prefab has none. The instance is destroyed after that time.
                EffectData Shit = newObj.GetComponent<EffectData>();
                float fTime = 0;
                if (Shit == null)
                {
                    fTime = 2f;
                }
                else
                {
                    fTime = Shit.m_fLifeSpan;
                }
                Destroy(effectObj, fTime);
                // Monsters are reparented after their world position is set, so they end up
                // grouped under the MonsterGroup object.
                monsterControl.CacheTransform.parent = m_goMonsterGroup.transform;
            }
        }
        /// <summary>
        /// 波數確認，是否要再次產生怪物
        /// </summary>
        private void NextCheck()
        {
            // Called once a wave has no monsters left and none queued. m_iCount is the wave index
            // into the group's bout list. A following wave is set up and started, and its first
            // monster spawns at once.
            m_iCount++;
            if (m_iCount < m_MobGroupDataNode.m_BoutDataNodeList.Count)
            {
                m_BoutDataNode = m_MobGroupDataNode.m_BoutDataNodeList[m_iCount];
                SetBotValue();
                m_bStart = true;
                GetMonsterPointData();
            }
            else
            {
                // Both end fades begin here. m_bEnd crossfades the audio and m_bFightingEnd brings
                // the floor sprites back to full alpha. Whichever fade finishes last hides m_Group
                // in Update.
                m_bEnd = true;
                m_bFightingEnd = true;
                // The flee path has no box limit. A failed fight ends through WinAniEnd and shows
                // the hidden objects again. A successful one rolls a reward from the group's box
                // list.
                if (m_bFleeMob)
                {
                    //逃走怪物事件
                    if (GameGlobal.m_bFightIsFail)
                    {
                        if (Game.UI.Get<UISystem>() != null)
                        {
                            Game.UI.Get<UISystem>().WinAniEnd();
                        }
                        if (m_goFightingHide != null)
                        {
                            m_goFightingHide.SetActive(true);
                        }
                    }
                    else
                    {
                        // 奪寶成功出獎勵
                        RandomRewar();
                    }
                }
                else
                {
                    // After the boss win flag, the held box count decides the reward. Below 6, a
                    // failed fight ends through GetBoxPlayEnd and a successful one rolls a reward.
                    // At exactly 6, only a boss fight rolls, and other fights call GetReward with
                    // 0. A count above 6 takes neither branch.
                    if (GameGlobal.m_bBoss)
                    {
                        GameGlobal.m_bWin = true;
                    }
                    //判斷開箱寶箱數量
                    if (PlayerStatus.m_Instance.m_MonsterTreasureBoxList.Count < 6)
                    {
                        //還沒有達到上限
                        if (GameGlobal.m_bFightIsFail)
                        {
                            if (Game.UI.Get<UISystem>() != null)
                            {
                                Game.UI.Get<UISystem>().GetBoxPlayEnd();
                            }
                            if (m_goFightingHide != null)
                            {
                                m_goFightingHide.SetActive(true);
                            }
                        }
                        else
                        {
                            RandomRewar();
                        }
                    }
                    else if (PlayerStatus.m_Instance.m_MonsterTreasureBoxList.Count == 6)
                    {
                        if (GameGlobal.m_bBoss)
                        {
                            RandomRewar();
                        }
                        else if (Game.UI.Get<UISystem>() != null)
                        {
                            Game.UI.Get<UISystem>().GetReward(0, m_goFightingHide);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 殺怪物
        /// </summary>
        /// <param name="go">Go.</param>
        public void KillMonster(GameObject go)
        {
            // Every kill lowers the alive count, even when a boss fight returns early below
            // because the dead monster is not tagged Boss.
            m_iMonsterCount--;
            if (GameGlobal.m_bBoss)
            {
                // With two bosses, only Boss-tagged kills count toward m_iBossAmount. When it
                // reaches zero, the fight ends and the second-boss globals are cleared. The boss
                // ending never goes through NextCheck, so it does not set m_bEnd.
                if (GameGlobal.m_bTwoBoss)
                {
                    if (!go.CompareTag("Boss"))
                        return;

                    GameGlobal.m_iBossAmount--;
                    if (GameGlobal.m_iBossAmount == 0)
                    {
                        m_bFightingEnd = true;
                        GameGlobal.m_bTwoBoss = false;
                        GameGlobal.m_iSecondBossID = 0;
                        // A nonzero boss reward ID swaps m_MobGroupDataNode to the reward group so
                        // RandomRewar rolls from that group's box list. Otherwise
                        // UISystem.GetReward is called with 0.
                        if (GameGlobal.m_iBossRewardID != 0)
                        {
                            // 根據 xml或其他配置 生成 寶箱群
                            m_MobGroupDataNode = Game.MobGroupData.GetMobGroupDataNode(GameGlobal.m_iBossRewardID);
                            RandomRewar();
                        }
                        else if (Game.UI.Get<UISystem>() != null)
                        {
                            Game.UI.Get<UISystem>().GetReward(0, m_goFightingHide);
                        }
                        GameGlobal.m_bWin = true;
                    }
                }
                else if (PlayerStatus.m_Instance.m_StageScheduleNode.m_iBossID != 0)
                {
                    // A single stage boss ends the fight as soon as a Boss-tagged monster dies.
                    // Kills without that tag only lower the alive count.
                    if (!go.CompareTag("Boss"))
                        return;

                    m_bFightingEnd = true;
                    GameGlobal.m_bWin = true;

                    if (GameGlobal.m_iBossRewardID != 0)
                    {
                        // 根據 xml或其他配置 生成 寶箱群
                        m_MobGroupDataNode = Game.MobGroupData.GetMobGroupDataNode(GameGlobal.m_iBossRewardID);
                        RandomRewar();
                    }
                    else if (Game.UI.Get<UISystem>() != null)
                    {
                        Game.UI.Get<UISystem>().GetReward(0, m_goFightingHide);
                    }
                }
                else
                {
                    // A boss fight without a stage boss ID is handled like a normal wave fight.
                    KillTrash();
                }
            }
            else
            {
                KillTrash();
            }
        }
        /// <summary>
        /// Only acts on the kill that leaves no monster alive. It spawns the next queued monster of
        /// the wave, or, when the wave's queue is used up, moves on through NextCheck.
        /// </summary>
        private void KillTrash()
        {
            if (m_iMonsterCount == 0)
            {
                if (m_iNowBout < m_iMaxBout)
                {
                    GetMonsterPointData();
                }
                else
                {
                    NextCheck();
                }
            }
        }
        /// <summary>
        /// 亂數出獎勵
        /// </summary>
        private void RandomRewar()
        {
            // Rolls a number between 0 and 100 plus the player's gold reward bonus. The first box
            // whose rate is greater than the roll is awarded. With rates 30, 60 and 100 and a roll
            // of 42, index 1 wins, and GetReward gets 2. For flee monsters the box ID is always
            // taken from entry 0, with the matched index and a last argument of 1.
            int iReward = -1;
            float iRandomShit = Random.Range(0, 100 + PlayerStatus.m_Instance.m_iAddGoldReward);
            for (int i = 0; i < m_MobGroupDataNode.m_RewardBoxNodeList.Count; i++)
            {
                if (iRandomShit < m_MobGroupDataNode.m_RewardBoxNodeList[i].m_fRewardBoxRate)
                {
                    if (!m_bFleeMob)
                    {
                        PlayerStatus.m_Instance.AddRewardBox(
                            m_MobGroupDataNode.m_RewardBoxNodeList[i].m_iRewardBoxID,
                            i,
                            0
                        );
                    }
                    else
                    {
                        PlayerStatus.m_Instance.AddRewardBox(
                            m_MobGroupDataNode.m_RewardBoxNodeList[0].m_iRewardBoxID,
                            i,
                            1
                        );
                    }
                    iReward = i;
                    break;
                }
            }
            // If no rate beats the roll and the roll is at most 100, no box is added and GetReward
            // gets 0. A roll above 100, which only a bonus makes possible, adds box 0 and reports
            // 1.
            if (iReward == -1)
            {
                if (iRandomShit <= 100)
                {
                    iReward = 0;
                }
                else
                {
                    if (!m_bFleeMob)
                    {
                        PlayerStatus.m_Instance.AddRewardBox(
                            m_MobGroupDataNode.m_RewardBoxNodeList[0].m_iRewardBoxID,
                            0,
                            0
                        );
                    }
                    else
                    {
                        PlayerStatus.m_Instance.AddRewardBox(
                            m_MobGroupDataNode.m_RewardBoxNodeList[0].m_iRewardBoxID,
                            0,
                            1
                        );
                    }
                    iReward = 1;
                }
            }
            else
            {
                iReward++;
            }
            if (Game.UI.Get<UISystem>() != null)
            {
                Game.UI.Get<UISystem>().GetReward(iReward, m_goFightingHide);
            }
        }
        #region MonoBehaviour Function
        /// <summary>
        /// Drops the audio references when the layer is destroyed.
        /// </summary>
        void OnDestroy()
        {
            m_CameraAudioSource = null;
            m_WarningAudioSource = null;
            m_BossClip = null;
        }
        /// <summary>
        /// Runs the spawn timer and three independent fades each frame. Each fade stops by clearing
        /// its own flag.
        /// </summary>
        void Update()
        {
            if (m_bStart)
            {
                if (Time.time - m_fStartTime > m_fIntervalTime)
                {
                    m_fStartTime = Time.time;
                    GetMonsterPointData();
                }
            }
            // Crossfades audio at 0.5 per second, which takes about 2 seconds from mute. Once the
            // camera source reaches 1, or there is none, the volumes are set exactly and the group
            // is hidden, unless the sprite fade-back is still running.
            if (m_bEnd)
            {
                // 音量調整
                if (m_CameraAudioSource != null)
                    m_CameraAudioSource.volume += 0.5f * Time.deltaTime;
                m_WarningAudioSource.volume -= 0.5f * Time.deltaTime;
                if (m_CameraAudioSource == null || m_CameraAudioSource.volume >= 1)
                {
                    if (m_CameraAudioSource != null)
                        m_CameraAudioSource.volume = 1;
                    m_WarningAudioSource.volume = 0;
                    m_bEnd = false;
                    m_bFleeMob = false;
                    if (!m_bFightingEnd)
                    {
                        m_Group.GameObject.SetActive(false);
                    }
                }
            }
            // Fades the floor sprites down at 0.3 alpha per second and clamps them at 0.5. From 1
            // this takes about 1.7 seconds. The flag clears on the first frame in which every
            // sprite is already exactly 0.5.
            if (m_bFighting)
            {
                bool bHadHide = false;
                if (m_aSpriteRenderer != null)
                {
                    for (int i = 0; i < m_aSpriteRenderer.Length; i++)
                    {
                        // Testing for exactly 0.5 works because the step above writes 0.5 itself
                        // once a sprite reaches or passes it. A sprite that starts below 0.5 is
                        // raised straight to 0.5 by that clamp.
                        if (m_aSpriteRenderer[i].color.a != 0.5f)
                        {
                            float fAlpha = m_aSpriteRenderer[i].color.a - 0.3f * Time.deltaTime;
                            m_aSpriteRenderer[i].color = new Color(m_aSpriteRenderer[i].color.r, m_aSpriteRenderer[i].color.g, m_aSpriteRenderer[i].color.b, fAlpha);
                            if (m_aSpriteRenderer[i].color.a <= 0.5f)
                            {
                                m_aSpriteRenderer[i].color = new Color(m_aSpriteRenderer[i].color.r, m_aSpriteRenderer[i].color.g, m_aSpriteRenderer[i].color.b, 0.5f);
                            }
                            bHadHide = true;
                        }
                    }
                }
                if (!bHadHide)
                {
                    m_bFighting = false;
                }
            }
            // Brings the floor sprites back to full alpha at 0.3 per second and writes exactly 1
            // at the end, which is what lets the != 1 test stop.
            if (m_bFightingEnd)
            {
                bool bHadShow = false;
                if (m_aSpriteRenderer != null)
                {
                    for (int i = 0; i < m_aSpriteRenderer.Length; i++)
                    {
                        if (m_aSpriteRenderer[i].color.a != 1)
                        {
                            float fAlpha = m_aSpriteRenderer[i].color.a + 0.3f * Time.deltaTime;
                            m_aSpriteRenderer[i].color = new Color(m_aSpriteRenderer[i].color.r, m_aSpriteRenderer[i].color.g, m_aSpriteRenderer[i].color.b, fAlpha);
                            if (m_aSpriteRenderer[i].color.a >= 1)
                            {
                                m_aSpriteRenderer[i].color = new Color(m_aSpriteRenderer[i].color.r, m_aSpriteRenderer[i].color.g, m_aSpriteRenderer[i].color.b, 1f);
                            }
                            bHadShow = true;
                        }
                    }
                }
                // When every sprite is fully opaque, the flee flag is reset. The group is hidden
                // here only if the audio crossfade has already finished, and otherwise the
                // crossfade hides it when it ends.
                if (!bHadShow)
                {
                    m_bFightingEnd = false;
                    m_bFleeMob = false;
                    if (!m_bEnd)
                    {
                        m_Group.GameObject.SetActive(false);
                    }
                }
            }
        }
        #endregion
    }
}
