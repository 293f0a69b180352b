/*
 * A scene-transition layer that hides the current area behind a fading black image, swaps which
 * tagged scene object is active, and then fades back in. Show stores the target position, the
 * scene name and the control flag, sets m_bFrist and starts the fade. MoveSceneEnd then runs in
 * two phases chosen by m_bFrist. The call after Show moves the player, switches scenes, resets
 * monsters and reverses the fade. The next call hides the group and restores player movement.
 * Awake collects the Boss and every Scene-tagged object once, and later switches only toggle those
 * objects.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

namespace OBRERIX.CW.UI
{
    public class UIMove : UILayer
    {
        private Control m_Group;
        private TweenAlpha MoveBlackImage_Tween_Alpha;
        /// <summary>
        /// Target position set by Show and applied to the player in the first phase of
        /// MoveSceneEnd.
        /// </summary>
        private Vector3 m_vPos;
        /// <summary>
        /// True from Show until the first MoveSceneEnd call, and it selects which phase
        /// MoveSceneEnd runs.
        /// </summary>
        private bool m_bFrist;
        /// <summary>
        /// When false, the second phase clears GameGlobal.m_bUncontrollable.
        /// </summary>
        private bool m_bCanControl;

        /// <summary>
        /// Raised with the destination name after each scene swap, and with Scene_01 from
        /// ShowFristScene.
        /// </summary>
        public static event Action<string> OnChangeScene;
        public string m_strSceneName { get; private set; }

        /// <summary>
        /// Captured once in Awake, so scenes created later are never shown or hidden by this layer.
        /// </summary>
        public GameObject[] m_gos { get; private set; }
        public GameObject m_goBoss { get; private set; }
        private GameObject m_goMonsterGroup;

        protected override void Awake()
        {
            m_goBoss = GameObject.FindGameObjectWithTag("Boss");
            if (GameGlobal.m_bLogingGame && m_goBoss != null)
                m_goBoss.SetActive(false);

            PlayerStatus.m_Instance.GetCharacter();

            m_gos = GameObject.FindGameObjectsWithTag("Scene");

            for (int i = 0; i < m_gos.Length; i++) //隱藏全部場景
            {
                m_gos[i].SetActive(false);
				// In test mode Scene_01 is switched back on right after being hidden, leaving it
				// as the only active scene.
				if(m_gos[i].name.Equals("Scene_01") && PlayerStatus.m_Instance.m_bTest)
					m_gos[i].SetActive(true);

            }

            base.Awake();

        }
		void Start(){
			// Looked up once, and if no MonsterGroup exists, ResetMonsterGruop does nothing.
			m_goMonsterGroup=GameObject.FindGameObjectWithTag("MonsterGroup");
		}

        /// <summary>
        /// Child names other than these two are ignored. Show, MoveSceneEnd and GamePassRestart use
        /// both cached values directly, so both children must exist.
        /// </summary>
        protected override void AssignControl(Transform sender)
        {
            switch (sender.name)
            {
                case "Group":
                    m_Group = sender;
                    break;
                case "MoveBlackImage":
                    MoveBlackImage_Tween_Alpha = sender.GetComponent<TweenAlpha>();
                    break;
            }
        }

        public void Show(Vector3 vPos,string strName,bool bCanControl)
        {
            m_Group.GameObject.SetActive(true);
            MoveBlackImage_Tween_Alpha.Play();
            m_bFrist=true;
            m_strSceneName=strName;
            m_vPos=vPos;
            m_bCanControl= bCanControl;
        }

        public void MoveSceneEnd()
        {
            if(m_bFrist){
                GameObject go = GameObject.FindWithTag("Player");
                // With no parent, localPosition equals the world position, so m_vPos places the
                // player at absolute coordinates.
                go.transform.parent=null;
                go.transform.localPosition = m_vPos;
                HeroControl hc=go.GetComponent<HeroControl>();
                hc.SetMoveScene();
                // Only these two character objects also have their weapon moved to the same point.
                if(go.name.Equals("C003") || go.name.Equals("SC003"))
                {
                    hc.m_Weapon.transform.localPosition=m_vPos;
                }
                // Move point indices are one-based here: index 3 adds m_fAddSchedule to stage
                // entry 2, and index 0 adds nothing.
                if(GameGlobal.m_iMovePointIndex!=0)
                  PlayerStatus.m_Instance.AddStageSchedule(GameGlobal.m_iMovePointIndex-1,GameGlobal.m_fAddSchedule);

                m_bFrist=false;
                // Only the scene whose name matches m_strSceneName stays on, and if no name
                // matches, every scene ends up hidden.
                for(int i=0;i<m_gos.Length;i++)
                {
                    if(m_gos[i].name.Equals(m_strSceneName))
                        m_gos[i].SetActive(true);
                    else
                        m_gos[i].SetActive(false);
                }
                //set boss
                if (GameGlobal.m_bBoss)
                {
                    // A missing Boss is logged as an error only when stage data exists and its
                    // boss ID is nonzero.
                    if (m_goBoss)
                    {
                        m_goBoss.SetActive(true);
                    }
                    else if(PlayerStatus.m_Instance.m_StageScheduleNode == null)
                    {
                        Debug.LogError("抓不到關卡資料");
                    }
                    else if(PlayerStatus.m_Instance.m_StageScheduleNode.m_iBossID != 0) //系統表iBossID 為0者 不會有關卡王
                    {
                        Debug.LogError("抓不到王 看看Tag有沒有設定Boss");
                    }
                }
				if(!GameGlobal.m_bBoss && !GameGlobal.m_bInTower){
					CenterMesFx.ShowSceneNameMes(m_strSceneName);
                }
                // Reverses the fade, and because m_bFrist is now false, the next MoveSceneEnd call
                // takes the second phase.
                MoveBlackImage_Tween_Alpha.Play(false);
                if (Game.UI.Get<UIControl>() != null)
                {
                    Game.UI.Get<UIControl>().ReSetBtnEffect();
                }
                if (OnChangeScene != null)
                {
                    OnChangeScene(m_strSceneName);
                }
                // Spawn points are reset and existing monsters are destroyed after a delay before
                // the new scene plays.
                ReSetMonsterPoint();
                ResetMonsterGruop();
                if (PlayerStatus.m_Instance.m_bSlowDown)
                {
                    PlayerStatus.m_Instance.m_bSlowDown = false;
                }
                if (PlayerStatus.m_Instance.m_bRestore)
                {
                    PlayerStatus.m_Instance.m_bRestore = false;
                }
            }
            else
            {
                // Only a Show call with bCanControl false clears the flag, and with true the flag
                // is left untouched.
                if(!m_bCanControl){
                    GameGlobal.m_bUncontrollable = false;
                }
                GameGlobal.m_bMoveScene = false;
                m_Group.GameObject.SetActive(false);  
                GameObject go = GameObject.FindWithTag("Player");
                if (go != null)
                    go.GetComponent<HeroControl>().MoveSceneRun();
                
                if (Game.UI.Get<UIControl>() != null)
                {
                    Game.UI.Get<UIControl>().SetBtnEffect();
                }
                if(GameGlobal.m_bInTower)
                    TowerControl.m_Instance.SetData(false);
            }
        }

        /// <summary>
        /// Resets the MonsterPoint components under the first FightingHide object found. The
        /// default GetComponentsInChildren skips inactive children.
        /// </summary>
        void ReSetMonsterPoint()
        {
            
            GameObject pos = GameObject.FindGameObjectWithTag("FightingHide");
            if (pos != null)
            {
                MonsterPoint[] monpoint=pos.GetComponentsInChildren<MonsterPoint>();
                for (int i = 0; i < monpoint.Length; i++)
                    monpoint[i].ReSetStatus();
                
            }

        }

        void ResetMonsterGruop()
        {
            if (m_goMonsterGroup != null)
            {
                NewMonsterControl[] monster = m_goMonsterGroup.GetComponentsInChildren<NewMonsterControl>();
                // The 0.5 second delay leaves each monster in place briefly before it is removed.
                for (int i = 0; i < monster.Length; i++)
                    Destroy(monster[i].gameObject, 0.5f);
            }
        }

        /// <summary>
        /// Announces Scene_01 as the starting scene and starts tower setup when inside a tower.
        /// </summary>
        public void ShowFristScene()
        {
            if (OnChangeScene != null)
            {
                OnChangeScene("Scene_01");
            }
            if (GameGlobal.m_bInTower)
                TowerControl.m_Instance.StartInit();

			// Teaching1002 starts only in battle, when its PlayerPrefs key is absent and the
			// newbie UI exists. StartNewbie is called once for each C002 entry in the character
			// list.
			if(GameGlobal.m_bIsBattling && !PlayerPrefs.HasKey("Teaching1002")){
				UINewbie newbie = Game.UI.Get<UINewbie>();
				if (newbie != null)
				{
					for (int i = 0; i < PlayerStatus.m_Instance.m_CharList.Count; i++)
					{
						if (PlayerStatus.m_Instance.m_CharList[i].m_strCharID.Equals("C002"))
							Game.NewbieCommand.StartNewbie("Teaching1002", true);
					}
				}
			}
		}

        /// <summary>
        /// Clears stage indices, refills HP and MP, clears stage state and loads the Logo screen.
        /// In a tower, a dead player first has the knockdown flag cleared and the battle ended
        /// before BreakHome runs.
        /// </summary>
        public void GamePassRestart()
        {
            GameGlobal.m_bGamePassReturnToStart = true;
            PlayerStatus.m_Instance.m_strOpenUIName = string.Empty;
            GameGlobal.m_iStageIndex=0;
            GameGlobal.m_iStageID=0;
            GameGlobal.m_iChapterID=0;
            PlayerStatus.m_Instance.SetMaxHp(true);
            PlayerStatus.m_Instance.SetMaxMp(true);
            PlayerStatus.m_Instance.m_bCantLsee = true;
            PlayerStatus.m_Instance.ClearInStage();
            GameGlobal.m_bBoss = false;
            Game.UI.Get<UILoading>().show("Logo");
            m_Group.GameObject.SetActive(false);
            if (GameGlobal.m_bInTower)
            {
                if (TowerStatus.m_bDead)
                {
                    if (PlayerStatus.m_Instance.m_goPlayer != null)
                    {
                        HeroControl hc = PlayerStatus.m_Instance.m_goPlayer.GetComponent<HeroControl>();
                        if (hc != null)
                            hc.m_bKoDownAndDead = false;
                    }
                    GameGlobal.OnEndBattle(false);
                    GameGlobal.m_bPlayerDead = false;
                }
                TowerControl.m_Instance.BreakHome();
            }
        }

        void Update()
        {
        }
    }
}
