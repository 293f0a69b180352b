/*
 * Acts as a random-encounter trigger. While the player's non-circle collider stays inside the
 * point, it rolls a number from 0 to 100 against its mob group's spawn rate. On success it starts
 * a fight through the static StartFighting, which sets GameGlobal.m_bFighting and shows the
 * UIWarning screen for the group. Update runs two timers: m_bCheck blocks rolls for one second
 * after each roll, and NextOpen pauses the point for five seconds. m_bCreatedMonster stops the
 * point from spawning again until ReSetStatus; in a tower, the shared TowerControl flag blocks
 * every point.
 */
using UnityEngine;
using OBRERIX.CW;
using OBRERIX.CW.UI;

/// <summary>
/// 怪物點
/// </summary>
public class MonsterPoint : MonoBehaviour
{

    private float m_fProbability;
    private float m_fProbability_boxMonster;
    //第幾個怪物點
    public int m_iPointID;
    private float m_fMinValue;
    private float m_fMaxValue = 100;
    //是否確認人物在迷宮內
    public bool m_bCanFighting;
    private float m_fStartTime;
    private bool m_bCheck;
    [SerializeField]
    private bool m_bTestFight;

    private bool m_bCreatedMonster;

    void Awake()
    {
        this.gameObject.tag = GameTagEnum.Untagged.ToString();
        this.gameObject.layer = 19;
    }

    // Use this for initialization
    void Start()
    {
        //抓此group的機率
        m_fProbability = Game.MobGroupData.GetMonsterRate(m_iPointID);
        //箱形怪機率
        m_fProbability_boxMonster = Game.MobGroupData.GetMonsterRate(1);
        // Both rates above are compared with a draw from Random.Range(m_fMinValue, m_fMaxValue),
        // that is 0 to 100, so a rate of 30 gives roughly a 30% chance per roll.
        m_bCanFighting = true;
        m_fStartTime = 0;
    }

    public void ReSetStatus()
    {
        m_bCreatedMonster = false;
    }

    //碰到怪物觸發事件
    void OnTriggerStay2D(Collider2D other)
    {
        if (m_bCreatedMonster)
        {
            return;
        }

        if (GameGlobal.m_bInTower && TowerControl.m_Instance.m_bCreatedMonster)
        {
            return;
        }

        // The player's no-encounter flag is ignored while GameGlobal.m_bBoss is set.
        if (PlayerStatus.m_Instance.m_bCantMeetMonster && !GameGlobal.m_bBoss)
        {
            return;
        }

        //只在正常轉場時出怪，[場景偏移過程無視，出怪太頻繁]
        //非出怪情境
        if (CameraFocusManager.HadInstance && MonoSingletonA<CameraFocusManager>.Inst.nowFocusing)
        {
            return;
        }

        // Circle colliders never cause a roll.
        if (other is CircleCollider2D)
        {
            return;     //非人物碰撞碰到，為BT抓怪
        }

        // A zero or negative rate turns off this point's box collider and logs the point id;
        // nothing here turns the collider back on.
        if (m_fProbability <= 0)
        {
            GetComponent<BoxCollider2D>().enabled = false;
            Debug.LogError("抓不到生怪群組資料或生怪機率為 0：" + m_iPointID);
            return;
        }

        if (m_bCheck || !m_bCanFighting || GameGlobal.m_bNotMove)
        {
            return;
        }
        if (!other.CompareTag("Player"))
        {
            return;
        }

        if (!CheckCanFight(true))
        {
            return;
        }

        // In a boss area whose stage schedule has boss id 0, the point's collider is turned off,
        // but this roll still goes ahead.
        if (PlayerStatus.m_Instance.m_StageScheduleNode.m_iBossID == 0 && GameGlobal.m_bBoss)
        {
            GetComponent<BoxCollider2D>().enabled = false;
        }

        // Starts the one-second roll lock that Update clears.
        m_bCheck = true;
        m_fStartTime = Time.time;

        float rValue;

        //20130725 新手第2關有機率遇到箱型怪
        if (GameGlobal.m_iStageIndex == 2 && !GameGlobal.m_bHadCreateBoxMonster)
        {
            // On stage index 2, a separate box-monster roll for group 1 comes first and can
            // succeed only once, guarded by GameGlobal.m_bHadCreateBoxMonster. It does not set
            // m_bCreatedMonster, so this point can still spawn its own group later.
            rValue = UnityEngine.Random.Range(m_fMinValue, m_fMaxValue);
            if (rValue <= m_fProbability_boxMonster)
            {
                GameGlobal.m_bHadCreateBoxMonster = true;
                StartFighting(1, false);
                return;
            }
        }


        // Example: with m_fProbability 30, a draw of 25.4 starts the fight for m_iPointID, while a
        // draw of 71.0 only leaves the one-second lock running.
        rValue = UnityEngine.Random.Range(m_fMinValue, m_fMaxValue);
        //產生隨機數與Probability比較
        if (rValue <= m_fProbability)
        {
            m_bCreatedMonster = true;
            StartFighting(m_iPointID, false);
            if (GameGlobal.m_bInTower)
            {
                TowerControl.m_Instance.m_bCreatedMonster = true;
            }
        }
    }

    /// <summary>
    /// Used by the trigger and by StartFighting; showErrLog only controls the log line for a
    /// missing stage schedule.
    /// </summary>
    public static bool CheckCanFight(bool showErrLog)
    {
        //已在戰鬥
        if (GameGlobal.m_bFighting)
        {
            return false;
        }
        //沒關卡資料
        if (PlayerStatus.m_Instance.m_StageScheduleNode == null)
        {
            if (showErrLog)
            {
                UnityEngine.Debug.LogError("沒關卡資料");
            }
            return false;
        }

        return true;
    }
    /// <summary>
    /// Callers that have already run CheckCanFight pass false to skip it.
    /// </summary>
    public static void StartFighting(int mobGroupID, bool checkCanFight = true)
    {
        //打啥怪
        if (checkCanFight)
        {
            if (!CheckCanFight(false))
            {
                return;
            }
        }

        MobGroupDataNode mobGroupData = OBRERIX.CW.Game.MobGroupData.GetMobGroupDataNode(mobGroupID);
        // An unknown group id logs an error and returns before m_bFighting is set.
        if (mobGroupData == null)
        {
            Debug.LogError("抓不到生怪群組資料 " + mobGroupID);
            return;
        }

        GameGlobal.m_bFighting = true;

        // Sprites under the FightingRGB-tagged object, if there is one, are passed to the warning
        // screen; otherwise it receives null.
        GameObject go = GameObject.FindGameObjectWithTag(GameTagEnum.FightingRGB.ToString());

        SpriteRenderer[] srs = null;
        if (go != null)
        {
            srs = go.GetComponentsInChildren<SpriteRenderer>();
        }

        if (Game.UI.Get<UIWarning>() != null)
        {
            Game.UI.Get<UIWarning>().Show(mobGroupID, srs);
        }
    }

    /// <summary>
    /// Clears the roll lock and pauses the point for five seconds from now.
    /// </summary>
    public void NextOpen()
    {
        m_bCheck = false;
        m_bCanFighting = false;
        m_fStartTime = Time.time;
    }

    // Update is called once per frame
    void Update()
    {
        //测试战斗
        if (m_bTestFight)
        {
            // m_bTestFight is an inspector toggle: setting it starts this point's fight once,
            // skipping CheckCanFight, and then resets itself.
            m_bTestFight = false;
            StartFighting(m_iPointID, false);
        }
        // These checks run only outside fights, but they compare against Time.time, so time spent
        // fighting counts toward both delays.
        if (!GameGlobal.m_bFighting)
        {
            //出怪限制開啟
            if (m_bCheck && Time.time - m_fStartTime >= 1)
            {
                m_bCheck = false;
            }
            if (!m_bCanFighting && Time.time - m_fStartTime >= 5)
            {
                m_bCanFighting = true;
            }
        }
    }
}
