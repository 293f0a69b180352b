/*
 * Holds the player's saved progress and the live state of one stage in a single Unity singleton
 * component. SetFirstPlayData builds a new save from the game data tables and writes it through
 * CSaveLoadData. Before a stage, ClearInStage, GetPlayStageData and GetCharacter/SetCharacterData
 * prepare a working stage copy, the hero objects and the computed stats. SaveStageSchedule then
 * merges that copy back, applies unlocks and saves every section. During play, Update ticks KO
 * recovery, illusion drain, buffs, the debuff, stage-milieu drain and timed healing, while hurt,
 * heal and skill calls change HP and MP. Equipment slots and battle items store positions in
 * m_EquippackList and m_BackpackList, so every removal has to shift the positions stored on
 * characters.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using OBRERIX.CW.UI;
using OBRERIX.CW;

namespace OBRERIX.CW
{
	#region PlayerStatus
	/// <summary>
	/// 玩家資料
	/// </summary>
	public class PlayerStatus : MonoBehaviour
	{
		/// <summary>
		/// Set by Awake to the first PlayerStatus that wakes; a later instance leaves it unchanged.
		/// OpenMainScene and several other methods read through it rather than through this.
		/// </summary>
		public static PlayerStatus m_Instance;

		/// <summary>
		/// 最大生命
		/// </summary>
		public int m_iMaxHp;
		/// <summary>
		/// 目前生命
		/// </summary>
		public int m_iNowHp;
		/// <summary>
		/// 最大魔力
		/// </summary>
		public int m_iMaxMp;
		/// <summary>
		/// 目前魔力
		/// </summary>
		public int m_iNowMp;
		/// <summary>
		/// 攻擊
		/// </summary>
		public int m_iAtk;
		/// <summary>
		/// 魔法攻击
		/// </summary>
		public int m_iMAtk;
		/// <summary>
		/// 防御
		/// </summary>
		public int m_iDef;
		/// <summary>
		/// 魔法防御
		/// </summary>
		public int m_iMDef;
		/// <summary>
		/// 暴击
		/// </summary>
		public float m_fCritRate;

		/// <summary>
		/// Extra attack, magic attack and crit: SetPlayerStatus assigns them from the weapon row
		/// and then adds building types 5 and 6. When no weapon row is found they keep whatever
		/// value they had before.
		/// </summary>
		public int m_iOtherAddAtk;
		public int m_iOtherAddMAtk;
		/// <summary>
		/// Extra defense and magic defense are zeroed by SetPlayerStatus, then collect building
		/// types 7 and 8 and the Def/MDef of equipped items through SetEquipValue.
		/// </summary>
		public int m_iOtherAddDef;
		public int m_iOtherAddMDef;
		public float m_fOtherAddCritRate;

		/// <summary>
		/// Buff bonuses are assigned, not summed, when SetPlayerStatus restores carried buffs, so
		/// the last buff of each add type wins. BuffCheck sets the matching field back to zero when
		/// a stat buff expires.
		/// </summary>
		public int m_iBuffAddAtk;
		public int m_iBuffAddMAtk;
		public int m_iBuffAddDef;
		public int m_iBuffAddMDef;
		public float m_fBuffAddCritRate;

		/// <summary>
		/// ClearInStage resets this to null before each stage.
		/// </summary>
		public WeaponDataNode m_WeaponData;

		/// <summary>
		/// Pool of the illusion form. CheckIllusionHP sets both values from the HP paid to switch,
		/// Update drains the current value once a second while m_bChange holds, and ClearInStage
		/// zeroes the current value.
		/// </summary>
		public int m_iIllusionMaxHp;
		public int m_iIllusionNowHp;
		//金錢
		public int m_iGetMoney;
		/// <summary>
		/// 獲得經驗
		/// </summary>
		public int m_iGetExp;
		/// <summary>
		/// 目前本關獲得經驗
		/// </summary>
		public int m_iNowGetExp;
		/// <summary>
		/// Buff時間增加
		/// </summary>
		public int m_iAddBuffTime;
		/// <summary>
		/// 額外生命
		/// </summary>
		public float m_fAdditionalHP;
		/// <summary>
		/// 額外獲得金幣
		/// </summary>
		public int m_iAddGoldReward;
		/// <summary>
		/// 額外獲得經驗
		/// </summary>
		public int m_iAdditionalExp;
		/// <summary>
		/// 額外獲得金錢
		/// </summary>
		public int m_iAdditionalMoney;
		/// <summary>
		/// 不去除Debuff
		/// </summary>
		public bool m_bCantDeBuff;
		/// <summary>
		/// 增加連擊回復生命
		/// </summary>
		public int m_iComboHp;
		/// <summary>
		/// 顯示增加生命
		/// </summary>
		public int m_iReplyHp;
		/// <summary>
		/// 增加連擊回復魔力
		/// </summary>
		public int m_iComboMp;
		/// <summary>
		/// 顯示增加魔力
		/// </summary>
		public int m_iReplyMp;
		/// <summary>
		/// 關卡減少
		/// </summary>
		public int m_iStageMilieu;
		/// <summary>
		/// 死亡次數
		/// </summary>
		public int m_iDeath;
		/// <summary>
		/// 取得貓咪編號
		/// </summary>
		public int m_iGetCatNumber;
		/// <summary>
		/// 塔等級
		/// </summary>
		public int m_iTowerLevel;
		/// <summary>
		/// 迷霧森林不遇到怪物
		/// </summary>
		public bool m_bCantMeetMonster;
		/// <summary>
		/// 不會進入KO倒地狀態
		/// </summary>
		public bool m_bCantKoDown;
		/// <summary>
		/// Npc對話
		/// </summary>
		public bool m_bNpcTalk;
		//角色切換
		public bool m_bChange;
		//使用防禦技能
		public bool m_bUseDefenseSkill;
		//使用大招
		public bool m_bUseBigSkill;
		//秒回功能
		public bool m_bRestore;
		//暫停功能
		public bool m_bPause;
		//秒回開始時間
		public float m_fRestoreStartTime;
		//秒回間隔時間
		public float m_fRestoreTime;
		//秒回量
		public int m_iRestoreHp;
		//減速
		public  bool m_bSlowDown;
		/// <summary>
		/// Time of the last stage-milieu drain tick. Update stamps it on every tick and waits until
		/// m_fStageLessTime seconds have passed since it.
		/// </summary>
		public  float m_fNowStageLessTime;

		/// <summary>
		/// 藏著的角色
		/// </summary>
		public GameObject m_goHidePlayer;
		/// <summary>
		/// 顯示的角色
		/// </summary>
		public GameObject m_goPlayer;

		/// <summary>
		/// Filled by GetCharacter with the active objects tagged HidePlayer and Player;
		/// SetCharacterData picks one object from each array by name.
		/// </summary>
		public GameObject[] m_agoHidePlayer;
		public GameObject[] m_agoPlayer;

		/// <summary>
		/// 傷害開始時間
		/// </summary>
		float m_fStartTime;
		/// <summary>
		/// 特效存在時間
		/// </summary>
		float m_fSurviveTime;
		/// <summary>
		/// 變身回血時間
		/// </summary>
		float m_fLessTime;
		/// <summary>
		/// 變身扣血比例
		/// </summary>
		float m_fLessHp;
		/// <summary>
		/// 目前遊戲中關卡
		/// </summary>
		public StageScheduleNode m_StageScheduleNode;
		/// <summary>
		/// 進入關卡
		/// </summary>
		public int m_iChapterID;
		/// <summary>
		/// 關卡減少HP
		/// </summary>
		int m_iLessHp;
		/// <summary>
		/// 關卡減少MP
		/// </summary>
		int m_iLessMp;
		/// <summary>
		/// 觸發時間
		/// </summary>
		float m_fStageLessTime;
		/// <summary>
		/// 目前KO倒地值
		/// </summary>
		float m_fKOValue;
		/// <summary>
		/// 目前debuff
		/// </summary>
		public DeBuffNode m_DeBuffNode;
		/// <summary>
		/// Stage結束
		/// </summary>
		bool m_bStageEnd;
		/// <summary>
		/// 音樂開關
		/// </summary>
		public int m_iMusicStatus;
		/// <summary>
		/// 音效開關
		/// </summary>
		public int m_iSoundStatus;
		/// <summary>
		/// 畫質設定
		/// </summary>
		public int m_iQualityStatus;

		/// <summary>
		/// PlayerPrefs key for the highest held money recorded on this device. AddMoney compares
		/// the current amount with it and sends new records to the leaderboard.
		/// </summary>
		public readonly string MaxMoneyKey = "MaxMoney";

		/// <summary>
		/// 目前所使用的角色
		/// </summary>
		public string m_strUseCharID;
		/// <summary>
		/// 目前所使用的異世界角色
		/// </summary>
		public string m_strUseCharIllusionID { get { return "S" + m_strUseCharID; } }
		/// <summary>
		/// 取得目前所使用角色編號
		/// </summary>
		public int UserCharID { get { return System.Convert.ToInt32(m_strUseCharID[m_strUseCharID.Length - 1].ToString()); } }
		/// <summary>
		/// 目前所持有金錢
		/// </summary>
		int m_iMoney;
		/// <summary>
		/// 取得目前所持有金錢
		/// </summary>
		public int Money { get { return m_iMoney; } }

		/// <summary>
		/// 獲得金錢總數
		/// </summary>
		public int m_iTotalMoney;

		/// <summary>
		/// 冰蟬數量
		/// </summary>
		public int m_iIceCicada;

		/// <summary>
		/// 顯示技能眼睛功能
		/// </summary>
		public int m_iUISkillType;
		/// <summary>
		/// 顯示武器眼睛功能
		/// </summary>
		public int m_iUIWeaponType;

		/// <summary>
		/// 獲得新的圖鑑
		/// </summary>
		public int m_iNewIllustrations;

		/// <summary>
		/// 玩家最大連擊數
		/// </summary>
		public int m_iMaxCombo;

		/// <summary>
		/// 塔等級
		/// </summary>
		public int m_iTowerLv;
		/// <summary>
		/// 開啟區域
		/// </summary>
		public int m_iOpenZoneID;

		/// <summary>
		/// 獲得的建築編號
		/// </summary>
		public int m_iMapBuildingID;

		/// <summary>
		/// 塔狀態
		/// </summary>
		public int m_iTowerStatus;
		/// <summary>
		/// 虛無狀態
		/// </summary>
		public int m_iNothingnessStatus;
		/// <summary>
		/// 穿梭機
		/// </summary>
		public int m_iShuttle;
		/// <summary>
		/// 浮空城開啟
		/// </summary>
		public int m_iOpenCloud;

		/// <summary>
		/// 通關數
		/// </summary>
		public int m_iStagePassCount;

		/// <summary>
		/// 第一次加入角色提示
		/// </summary>
		public string m_strGetCharTip;
		/// <summary>
		/// 觀看遊戲玩法
		/// </summary>
		public string m_strPlayNewbie;

		//測試
		public bool m_bTest;
		/// <summary>
		/// Test inputs: with m_bTest set, Awake makes m_strID the active character and
		/// OpenMainScene puts m_iBossID on a fresh stage node.
		/// </summary>
		public int m_iBossID;
		public string m_strID = "C001";
		public int m_iTestStageID = 10001;
		public int m_iTestChapter = 111;
		/// <summary>
		/// When true, SetMaxHp and SetMaxMp refill HP and MP on every call, whatever argument they
		/// get.
		/// </summary>
		public bool m_bMax;
		public bool m_bOnePunchMan;
		public UIFont m_goTextFont;
		#endregion

		#region List
		/// <summary>
		/// 自動上傳存檔間隔
		/// </summary>
		public readonly int UploadSaveDataInterval = 300;

		/// <summary>
		/// 開啟過的UI名稱
		/// </summary>
		public string m_strOpenUIName = string.Empty;
		/// <summary>
		/// 開啟Boss說明書,抓Boss說明書
		/// </summary>
		public bool m_bCantLsee = true;
		/// <summary>
		/// 速度值
		/// </summary>
		public float m_fSpeedValue = 1f;
		/// <summary>
		/// 金錢上限
		/// </summary>
		int m_iMaxMoney = 999999999;
		/// <summary>
		/// 背包上限
		/// </summary>
		int m_iMaxPackCount = 300;
		/// <summary>
		/// KO倒地值上限
		/// </summary>
		int m_iMaxKoValue = 10;

		/// <summary>
		/// 目前Google角色成就
		/// </summary>
		public List<int> m_UploadedGoogleAchievement = new List<int>();

		/// <summary>
		/// 角色資料
		/// </summary>
		public List<CharacterBaseNode> m_CharList = new List<CharacterBaseNode>();
		/// <summary>
		/// 穿戴資料
		/// </summary>
		public List<BackpackNode> m_BackpackList = new List<BackpackNode>();
		/// <summary>
		/// 裝備背包
		/// </summary>
		public List<BackpackNode> m_EquippackList = new List<BackpackNode>();
		/// <summary>
		/// 留在區域
		/// </summary>
		public List<int> m_LeaveChapterIDList = new List<int>();
		/// <summary>
		/// 區域資料
		/// </summary>
		public List<ChapterScheduleNode> m_ChapterScheduleNodeList = new List<ChapterScheduleNode>();
		/// <summary>
		/// 關卡資料
		/// </summary>
		public List<StageScheduleNode> m_StageScheduleNodeList = new List<StageScheduleNode>();
		/// <summary>
		/// 生物圖鑑資料
		/// </summary>
		public List<IllustrationsDataNode> m_IllustrationsList = new List<IllustrationsDataNode>();
		/// <summary>
		/// 建築物資料
		/// </summary>
		public List<BuildingDataNode> m_BuildingDataList = new List<BuildingDataNode>();
		/// <summary>
		/// 動畫事件
		/// </summary>
		public List<string> m_MovieEventIDList = new List<string>();
        /// <summary>
        /// 浮空城街景
        /// </summary>
		public List<MapBuildCloudNode> m_MapBuildCloudList = new List<MapBuildCloudNode>();
		/// <summary>
		/// 成就資料
		/// </summary>
		public List<AchievementNode> m_AchievementList = new List<AchievementNode>();
		/// <summary>
		/// 貼貼
		/// </summary>
		public List<int> m_CatList = new List<int>();
		/// <summary>
		/// NPC能否對話
		/// </summary>
		public List<NPCTalkNode> m_NPCTalkList = new List<NPCTalkNode>();
		/// <summary>
		/// 怪物掉落寶物
		/// </summary>
		public List<TreasureBoxNode> m_MonsterTreasureBoxList = new List<TreasureBoxNode>();
		/// <summary>
		/// 特殊掉落
		/// </summary>
		public List<TreasureBoxNode> m_SpecialTreasureBoxList = new List<TreasureBoxNode>();

		//======================================

		/// <summary>
		/// 相加Buff資料
		/// </summary>
		public List<BuffNode> m_BuffList = new List<BuffNode>();
		/// <summary>
		/// 欲移除Buff資料
		/// </summary>
		List<BuffNode> m_ReMoveBuffList = new List<BuffNode>();

		/// <summary>
		/// 關卡道具表資料暫存
		/// </summary>
		List<StageItemNode> m_QuestItemNodeList = new List<StageItemNode>();
		/// <summary>
		/// 關卡獎勵道具暫存
		/// </summary>
		public List<StageItemNode> m_RewardItemNode = new List<StageItemNode>();
		/// <summary>
		/// 角色關曲數值表
		/// </summary>
		public List<StageCharDataNode> m_CharStatusList = new List<StageCharDataNode>();
		/// <summary>
		/// 得到的成就資料
		/// </summary>
		public List<GetAchievementNode> m_GetAchievementList = new List<GetAchievementNode>();
		/// <summary>
		/// 可開啟成就資料
		/// </summary>
		public List<int> m_AchievementPageList = new List<int>();

		//======================================

		/// <summary>
		/// 法師的章節編號
		/// </summary>
		int[] m_aiChapterID1 = { 111, 112, 121, 122 };
		/// <summary>
		/// 盾戰的章節編號
		/// </summary>
		int[] m_aiChapterID2 = { 211, 212, 221, 222 };
		/// <summary>
		/// 弓箭的章節編號
		/// </summary>
		int[] m_aiChapterID3 = { 311, 312, 321, 322 };
		/// <summary>
		/// 賢者的章節編號
		/// </summary>
		int[] m_aiChapterID4 = { 411, 412, 421, 422 };
		/// <summary>
		/// 賢者的章節編號
		/// </summary>
		int[] m_aiChapterID5 = { 411, 412, 421, 622 };
		/// <summary>
		/// 胡蝶塔的章節編號
		/// </summary>
		int m_iLastChapterIDB = 511;
		/// <summary>
		/// 胡蝶塔的章節編號
		/// </summary>
		int m_iLastChapterIDA = 711;

		/// <summary>
		/// 法師的技能編號
		/// </summary>
		int[] m_aiSkillID1 = { 10100, 10200, 10300, 10400, 10600, 10800, 11200, 11300, 11400 };
		/// <summary>
		/// 盾戰的技能編號
		/// </summary>
		int[] m_aiSkillID2 = { 20100, 20200, 20300, 20400, 20600, 20800, 21200, 21300, 21400 };
		/// <summary>
		/// 弓箭的技能編號
		/// </summary>
		int[] m_aiSkillID3 = { 30100, 30200, 30300, 30400, 30600, 30800, 31200, 31300, 31400 };
		/// <summary>
		/// 賢者的技能編號
		/// </summary>
		int[] m_aiSkillID4 = { 40100, 40200, 40300, 40400, 40600, 40800, 41200, 41300, 41400 };
		#endregion

		#region unity function
		/// <summary>
		/// unity iA
		/// </summary>
		void Awake()
		{
			// The first instance to wake claims the singleton. Later instances keep running, but
			// m_Instance still points at the first one.
			if(m_Instance == null)
			{
				m_Instance = this;
			}


			// Test mode seeds the active character and its CharacterBaseNode here, before Start.
			// AddCharacterData also rebuilds m_CharStatusList, which SetPlayerStatus needs later
			// through GetStageCharData.
			if(m_bTest)
			{
				m_strUseCharID = m_strID;
				AddCharacterData(m_strID);
			}
		}

		/// <summary>
		/// unity ok
		/// </summary>
		void Start()
		{
			// Test mode skips the normal load flow: it shows the map and then grabs the hero
			// objects, and GetCharacter ends in SetPlayerStatus for the character seeded in Awake.
			if(m_bTest)
			{
				OpenMainScene();
				GetCharacter();
			}
		}
		#endregion

		#region Func
		//=====================
		//      進入遊戲
		//=====================
		/// <summary>
		/// 打開主城場景
		/// </summary>
		public void OpenMainScene()
        {
			// The map UI is shown only when it is already registered with Game.UI; otherwise
			// nothing is shown.
			if(Game.UI.Get<UIMap>()!=null)
            {
				Game.UI.Get<UIMap>().Show();
            }
            
			// Unsubscribes the handler bound to the singleton, so a subscription made for one
			// level load fires only once.
			Game.LoadLevelOnFinish -= m_Instance.OpenMainScene;
			if(m_bTest)
			{
				// In test mode a bare stage node carries only the chosen boss id, so
				// boss-dependent stage code has a node to read.
				m_StageScheduleNode = new StageScheduleNode();
				m_StageScheduleNode.m_iBossID = m_iBossID;
			}
		}
		/// <summary>
		/// 檢查缺少的Stage資料,並補上
		/// </summary>
		public void CheckAndAddStageSchedule()
		{
        }
		//=====================
		//      第一次遊戲
		//=====================
		/// <summary>
		/// 第一次玩設置
		/// </summary>
		public void SetFirstPlayData()
		{
            // Sets the PlayerPrefs "Save" flag to 1 before any data is reset.
            PlayerPrefs.SetInt("Save", 1);

			//玩家
			m_strUseCharID = "C001";

            // Every counter and unlock flag starts from zero or empty; the starting character is
            // fixed to C001 just above.
            m_strPlayNewbie = string.Empty;
            m_iMoney = 0;
            m_iTotalMoney = 0;
            m_iIceCicada = 0;

            m_iUISkillType = 0;
            m_iUIWeaponType = 0;

            m_iNewIllustrations = 0;

			m_iMaxCombo = 0;
			m_iTowerLv = 0;
			m_iOpenZoneID = 0;
            //建築物
            m_iMapBuildingID = 0;
            m_iTowerStatus = 0;
            //虛無
            m_iNothingnessStatus = 0;
            //穿梭機
            m_iShuttle = 0;

			m_iStagePassCount = 0;
            m_strGetCharTip = string.Empty;
            m_iOpenCloud = 0;
            m_iMusicStatus = 0;
            m_iSoundStatus = 0;
            // Quality starts at the level QualitySettings currently reports instead of a fixed
            // value.
            m_iQualityStatus = QualitySettings.GetQualityLevel();

			// The list is cleared first so that AddCharacterData's duplicate check does not skip
			// C001. That call also saves the character data and rebuilds m_CharStatusList.
			m_CharList.Clear();
            AddCharacterData(m_strUseCharID);
            m_BackpackList.Clear();
            m_EquippackList.Clear();
            m_LeaveChapterIDList.Clear();
            m_ChapterScheduleNodeList.Clear();
            m_StageScheduleNodeList.Clear();
            m_IllustrationsList.Clear();

            m_BuildingDataList.Clear();
            m_MovieEventIDList.Clear();
            m_MapBuildCloudList.Clear();
            m_AchievementList.Clear();
            m_CatList.Clear();
			m_NPCTalkList.Clear();
            //清除函數
            CSaveLoadData.ClearInteractiveData();

			// Six starting chapter ids. SaveStageSchedule later overwrites slots 0–3 per job (job
			// number minus one), and writes 622 into slot 3 when chapter 511 is first cleared.
			m_LeaveChapterIDList.Add(111);
			m_LeaveChapterIDList.Add(211);
			m_LeaveChapterIDList.Add(311);
			m_LeaveChapterIDList.Add(411);
			m_LeaveChapterIDList.Add(511);
			m_LeaveChapterIDList.Add(711);
            
			// Six NPC talk entries with first-talk set: "N0" + (23+i) gives N023 through N028.
			// CheckFristTalk consumes the flag.
			for(int i=0;i<6;i++)
			{
				NPCTalkNode _NPCTalkNode= new NPCTalkNode();
				_NPCTalkNode.m_strIndex = "N0" + (23+i).ToString();
				_NPCTalkNode.m_bFirst=true;
				m_NPCTalkList.Add(_NPCTalkNode);
			}

			// Five starting buildings with ids 100, 200, 500, 1600 and 1700, all at level 1 and
			// all marked built.
			for(int i=0;i<5;i++)
			{
				BuildingDataNode _BuildingDataNode=new BuildingDataNode();
				if(i==0)
				{
					_BuildingDataNode.m_iID=100;
				}
				else if(i==1)
				{
					_BuildingDataNode.m_iID=200;
				}
				else if(i==2)
				{
					_BuildingDataNode.m_iID=500;
				}
				else if(i==3)
				{
					_BuildingDataNode.m_iID=1600;
				}
				else if(i==4)
				{
					_BuildingDataNode.m_iID=1700;
				}
				_BuildingDataNode.m_iLv=1;
                // Only the first three buildings start with m_bOpen set; 1600 and 1700 start with
                // it cleared.
                if(i==0||i==1|| i == 2)
                {
                    _BuildingDataNode.m_bOpen=true;
                }
                else
                {
                    _BuildingDataNode.m_bOpen=false;
                }
                // Marking every starting building as built lets SetPlayerStatus and
                // ReSetStageCharData count their bonuses right away.
                _BuildingDataNode.m_bBuild=true;

                // Type and name come from the building table, so each of these five ids must have
                // a group node there.
                BuildingGroupNode _BuildingGroupNode=Game.BuildingData.GetBuildingGroupNode(_BuildingDataNode.m_iID);
                _BuildingDataNode.m_iType=_BuildingGroupNode.m_iType;
                _BuildingDataNode.m_strName=_BuildingGroupNode.m_strName;
                m_BuildingDataList.Add(_BuildingDataNode);                
                // Each starting building's level is reported to the tracking manager as it is
                // created.
                Game.TrackManager.UpdateBuildingLevel (_BuildingDataNode.m_iID, _BuildingDataNode.m_iLv);
            }

            // Twelve cloud street nodes with index 0–11, all starting with status false.
            for (int i = 0; i < 12; i++)
            {
                MapBuildCloudNode _MapBuildCloudNode = new MapBuildCloudNode();
                _MapBuildCloudNode.m_bStatus = false;
                _MapBuildCloudNode.m_iIndex = i;

                m_MapBuildCloudList.Add(_MapBuildCloudNode);
            }
            
            //生物圖鑑
            Game.IllustrationsData.ReLoadIllustrationsData();
            // This assigns the data table's own list, not a copy, so opening or encountering an
            // illustration here changes the table's nodes too.
            m_IllustrationsList = Game.IllustrationsData.m_IllustrationsDataNodeList;

            // One chapter schedule per chapter row, with every pass and reward flag false;
            // AddChapterScheduleNode adds each one to m_ChapterScheduleNodeList itself.
            for (int i = 0; i < Game.ChapterData.m_ChapterDataNodeList.Count; i++)
            {
                ChapterScheduleNode _ChapterScheduleNode = AddChapterScheduleNode(Game.ChapterData.m_ChapterDataNodeList[i], false, false, false, false);
            }

            // One schedule per stage row, with progress 0, not passed, and no treasure boxes.
            for(int i = 0; i < Game.StageData.m_StageDataNodeList.Count; i++)
            {
                StageScheduleNode _StageScheduleNode = new StageScheduleNode();
                _StageScheduleNode.m_iStageID = Game.StageData.m_StageDataNodeList[i].m_iStageID;
                _StageScheduleNode.m_fSchedule = 0;
                _StageScheduleNode.m_iBossID = Game.StageData.m_StageDataNodeList[i].m_iBossID;
                // A stage whose boss id is 0 starts with m_bBoss already true; CheckMonster
                // returns this flag.
                if (_StageScheduleNode.m_iBossID == 0)
                {
                    _StageScheduleNode.m_bBoss = true;
                }
                else
                {
                    _StageScheduleNode.m_bBoss = false;
                }
                _StageScheduleNode.m_bPass = false;
                _StageScheduleNode.m_iStageType = Game.StageData.m_StageDataNodeList[i].m_iStageType;
                _StageScheduleNode.m_iTreasureBoxID1 = 0;
                _StageScheduleNode.m_iAmount1 = 0;
                _StageScheduleNode.m_iTreasureBoxID2 = 0;
                _StageScheduleNode.m_iAmount2 = 0;
                _StageScheduleNode.m_iTreasureBoxID3 = 0;
                _StageScheduleNode.m_iAmount3 = 0;
                // One checkpoint per entry of the stage's completion list, indexed from 0 and
                // unchecked. GetPlayStageData copies them and AddStageSchedule ticks them.
                for (int j = 0; j < Game.StageData.m_StageDataNodeList[i].m_strComplete.Length; j++)
                {
                    ScheduleNode _ScheduleNode = new ScheduleNode();
                    _ScheduleNode.m_iIndex = j;
                    _ScheduleNode.m_bCheckPoint = false;
                    _StageScheduleNode.m_ScheduleNodeList.Add(_ScheduleNode);
                }
                m_StageScheduleNodeList.Add(_StageScheduleNode);
            }
            //成就
            for (int i = 0; i < Game.AchievementData.m_AchievementSortNodeList.Count; i++)
            {
                AchievementNode _AchievementNode = new AchievementNode();
                AchievementSortNode _AchievementSortNode = Game.AchievementData.m_AchievementSortNodeList[i];
                _AchievementNode.m_iPage = _AchievementSortNode.m_iSort;
                for (int j = 0; j < _AchievementSortNode.m_AchievementDataNodeList.Count; j++)
                {
                    AchievementItemNode _AchievementItemNode = new AchievementItemNode();
                    _AchievementItemNode.m_iID = _AchievementSortNode.m_AchievementDataNodeList[j].m_iID;
                    // An achievement with prerequisites starts hidden. CheckOpenAchievement
                    // reveals it once its prerequisites are reached.
                    if (_AchievementSortNode.m_AchievementDataNodeList[j].m_FrontIDList.Count > 0)
                    {
                        _AchievementItemNode.m_bShow = false;
                    }
                    else
                    {
                        _AchievementItemNode.m_bShow = true;
                    }
                    _AchievementItemNode.m_bReward = false;
                    _AchievementItemNode.m_bReached = false;
                    _AchievementItemNode.m_strImageID = _AchievementSortNode.m_AchievementDataNodeList[j].m_strIconID;
                    // The item icon name comes from the item table using the achievement's reward
                    // item id.
                    _AchievementItemNode.m_strItemIcon = Game.ItemData.GetIconName(_AchievementSortNode.m_AchievementDataNodeList[j].m_iItemID);
                    _AchievementNode.m_AchievementItemList.Add(_AchievementItemNode);
                }
                m_AchievementList.Add(_AchievementNode);
            }

			// Gives the starting equipment; see PaidAdd.
			PaidAdd();

			// In test mode the new save stays in memory only. Otherwise every section is written,
			// and the interactive data is cleared once more between the first and second groups of
			// saves.
			if(!m_bTest)
			{
				CSaveLoadData.SaveBasisData();
				CSaveLoadData.SaveBackpackData();
				CSaveLoadData.SaveEquippackData();
				CSaveLoadData.SaveLeaveChapterIDData();
				CSaveLoadData.SaveChapterScheduleData();
				CSaveLoadData.SaveStageScheduleData();
				CSaveLoadData.SaveBuildingData();
                CSaveLoadData.SaveIllustrationsData();
				CSaveLoadData.SaveAchievementData();
				//init暫存資料清除
				CSaveLoadData.ClearInteractiveData();

				CSaveLoadData.SaveMovieEventData();
                CSaveLoadData.SaveMapBuildCloudData();
				CSaveLoadData.SaveCatData();
				CSaveLoadData.SaveNPCTalkData();
			}
        }
        /// <summary>
        /// 章節資料
        /// </summary>
        /// <param name="data"></param>
        /// <param name="pass"></param>
        /// <param name="reward1"></param>
        /// <param name="reward2"></param>
        /// <param name="reward3"></param>
        /// <returns></returns>
        public ChapterScheduleNode AddChapterScheduleNode(ChapterDataNode data, bool pass, bool reward1, bool reward2, bool reward3)
        {
            // Null data adds nothing and returns null.
            if (data == null)
            {
                return null;
            }
            //章節資料
            ChapterScheduleNode _ChapterScheduleNode = new ChapterScheduleNode();
            _ChapterScheduleNode.m_iChapterID = data.m_iID;
            _ChapterScheduleNode.m_bPass = pass;
            _ChapterScheduleNode.m_bReward1 = reward1;
            _ChapterScheduleNode.m_bReward2 =reward2;
            _ChapterScheduleNode.m_bReward3 =reward3;
            // Each of the three level ids contributes itself and the id three above it, for six
            // stage ids in all. For example, 10001 gives 10001 and 10004. GetChapterSchedule
            // averages over these six and CheckStageStatus counts passes among them.
            _ChapterScheduleNode.m_StageIDList.Add(data.m_iLevelID1);
            _ChapterScheduleNode.m_StageIDList.Add(data.m_iLevelID1+3);
            _ChapterScheduleNode.m_StageIDList.Add(data.m_iLevelID2);
            _ChapterScheduleNode.m_StageIDList.Add(data.m_iLevelID2+3);
            _ChapterScheduleNode.m_StageIDList.Add(data.m_iLevelID3);
            _ChapterScheduleNode.m_StageIDList.Add(data.m_iLevelID3+3);
            // The node is both stored and returned, so callers may change it after it is added.
            m_ChapterScheduleNodeList.Add(_ChapterScheduleNode);
            return _ChapterScheduleNode;
        }
		/// <summary>
		/// 第一次加入裝備背包
		/// </summary>
		public void PaidAdd()
		{
			// Equipment 611 is added as type 0, so it gets no random stat offset, and it is not
			// shown on the clearing screen.
			AddEquip(0,611,false);
		}
        /// <summary>
        /// 添加角色
        /// </summary>
        /// <param name="strID"></param>
        public void AddCharacterData(string strID)
        {
			// An id that is already in m_CharList is ignored, so repeated unlock calls cannot add
			// a character twice.
			CharacterBaseNode _CharacterBaseNode = GetChar(strID);
			if(_CharacterBaseNode!=null)
			{
				//角色已存在則不重複添加
				return;
			}

            _CharacterBaseNode = new CharacterBaseNode();
            _CharacterBaseNode.m_strCharID = strID;
            _CharacterBaseNode.m_iLevel = 1;
            // -1 marks an empty slot. ReSetStageCharData, SetPlayerStatus, SetEquipAbility and
            // SetEquipValue all treat -1 as nothing equipped.
            _CharacterBaseNode.m_iEquipSlot1 = -1;
            _CharacterBaseNode.m_iEquipSlot2 = -1;
            _CharacterBaseNode.m_iEquipSlot3 = -1;
            _CharacterBaseNode.m_iEquipSlot4 = -1;
            // Battle item slots hold positions in m_BackpackList; ReSetEquipItemIndex keeps them
            // in step when items are removed.
            _CharacterBaseNode.m_iBattleItem1 = -1;
            _CharacterBaseNode.m_iBattleItem2 = -1;
            _CharacterBaseNode.m_iExp = 0;
            _CharacterBaseNode.m_iWeaponGrade = 1;
            _CharacterBaseNode.m_iWeaponLevel = 1;
            _CharacterBaseNode.m_iAddHp = 0;
            _CharacterBaseNode.m_iAddMp = 0;
            _CharacterBaseNode.m_iAddAtk = 0;
            _CharacterBaseNode.m_iAddDef = 0;
            _CharacterBaseNode.m_iAddMAtk = 0;
            _CharacterBaseNode.m_iAddMDef = 0;
            _CharacterBaseNode.m_fAddCritRate = 0;
            _CharacterBaseNode.m_bEquipOpen3 = false;
            _CharacterBaseNode.m_bEquipOpen4 = false;
            _CharacterBaseNode.m_bCanUnreal = false;
            _CharacterBaseNode.m_bAllSkillMax = false;
            // The five combo flags copy m_bTest, so test characters start with every move.
            // Otherwise UpdateCharacterActionFlag turns them on as matching skills are learned.
            _CharacterBaseNode.m_bHammer = m_bTest;
            _CharacterBaseNode.m_bDown = m_bTest;
            _CharacterBaseNode.m_bUp = m_bTest;
            _CharacterBaseNode.m_bDashCombo = m_bTest;
            _CharacterBaseNode.m_bSpecial = m_bTest;
			int[] _aiSkillID = null;

			// Each of the four known ids selects its skill table. C002–C004 also receive starting
			// experience through AddExp, which may raise their level and run the level achievement
			// check, and they set the get-character tip.
			if(strID.Equals("C001"))
			{
				_aiSkillID = m_aiSkillID1;
			}
			else if(strID.Equals("C002"))
			{
				_aiSkillID = m_aiSkillID2;
				// AddExp works on the node before it is added to m_CharList. Any level reached is
				// stored on the node and reported below.
				AddExp(_CharacterBaseNode,13848);
				m_strGetCharTip = strID;
			}
			else if(strID.Equals("C003"))
			{
				_aiSkillID = m_aiSkillID3;
				AddExp(_CharacterBaseNode,22772);
				m_strGetCharTip = strID;
			}
			else if(strID.Equals("C004"))
			{
				_aiSkillID = m_aiSkillID4;
				AddExp(_CharacterBaseNode,46539);
				m_strGetCharTip = strID;
			}

            // Tracking runs after the starting experience, so the reported level already includes
            // it.
            Game.TrackManager.SetPlayerUID (); 
            Game.TrackManager.UpdateCharacterLevel (strID, _CharacterBaseNode.m_iLevel);
            Game.TrackManager.UpdateWeaponLevelUp (strID, _CharacterBaseNode.m_iWeaponGrade, _CharacterBaseNode.m_iWeaponLevel);

			// Every table skill starts at level 1.
			for(int i=0;i<_aiSkillID.Length;i++)
			{
				PlayerSkillNode _PlayerSkillNode = new PlayerSkillNode();
				_PlayerSkillNode.m_iSkillID = _aiSkillID[i];
				_PlayerSkillNode.m_iLevel = 1;
				LearGroupNode _LearnGroupNode=Game.LearnData.GetLearGroupNode(strID,_aiSkillID[i]);
				// A skill with no learn group has nothing to level, so it is marked maxed from the
				// start.
				if (_LearnGroupNode == null)
				{
					_PlayerSkillNode.m_bMax = true;
				}
				else
				{
					_PlayerSkillNode.m_bMax = false;
				}

				_CharacterBaseNode.m_SkillList.Add(_PlayerSkillNode);
				Game.TrackManager.UpdateSkillLevelUp (strID, _aiSkillID[i], 1);
			}

			// The character is saved immediately.
			m_CharList.Add(_CharacterBaseNode);
            CSaveLoadData.SaveCharacterData();
            // AddStageCharacterData rebuilds the whole stage list, so every character's carried
            // stage HP, MP, buffs and debuff are reset to zero here.
            AddStageCharacterData();
        }
        /// <summary>
        /// 添加關卡角色資料
        /// </summary>
        public void AddStageCharacterData()
        {
            // Rebuilds from scratch: one entry per owned character, in m_CharList order.
            m_CharStatusList.Clear();
            for (int i = 0; i < m_CharList.Count; i++)
            {
                StageCharDataNode _StageCharDataNode = new StageCharDataNode();
                _StageCharDataNode.m_strID = m_CharList[i].m_strCharID;
                _StageCharDataNode.m_iExp = 0;
                // HP and MP stay zero until ReSetStageCharData or stage code fills them;
                // SetPlayerStatus copies them as they are unless m_bMaxHPMP is set.
                _StageCharDataNode.m_iHp = 0;
                _StageCharDataNode.m_iMp = 0;
                _StageCharDataNode.m_BuffNodeList.Clear();
                _StageCharDataNode.m_DeBuffNode = null;
                _StageCharDataNode.m_bMaxHPMP = false;
                m_CharStatusList.Add(_StageCharDataNode);
            }
        }
        /// <summary>
        /// 重置關卡角色資料
        /// </summary>
        public void ReSetStageCharData()
        {
            // Recomputes each character's stage HP and MP as table value plus permanent bonus plus
            // built HP/MP buildings plus equipped item HP/MP. For example, 500 + 20 + 50 + 30
            // gives 600. The debuff is left as it is.
            for (int i = 0; i < m_CharStatusList.Count; i++)
            {
                m_CharStatusList[i].m_BuffNodeList.Clear();
                m_CharStatusList[i].m_iExp = 0;
				m_CharStatusList[i].m_iTowerExp = 0;
                CharacterBaseNode _CharacterBaseNode = GetChar(m_CharStatusList[i].m_strID);
                // Every stage entry needs an owned CharacterBaseNode and a level row for its
                // current level; either missing would fail on dereference.
                CharacterDataNode _CharacterDataNode = Game.LevelData.GetCharacterDataNode(m_CharStatusList[i].m_strID, _CharacterBaseNode.m_iLevel);
                // Assigned, not added, so stage damage taken earlier is discarded.
                m_CharStatusList[i].m_iHp = _CharacterDataNode.m_iHP + _CharacterBaseNode.m_iAddHp;
                m_CharStatusList[i].m_iMp = _CharacterDataNode.m_iMP + _CharacterBaseNode.m_iAddMp;
                // Only buildings marked built count: type 3 adds to HP and type 4 adds to MP.
                for (int j = 0; j < m_BuildingDataList.Count; j++)
                {
                    if (m_BuildingDataList[j].m_bBuild)
                    {
                        BuildingGroupNode _BuildingGroupNode = Game.BuildingData.GetBuildingGroupNode(m_BuildingDataList[j].m_iID);
                        if (_BuildingGroupNode.m_iType == 3)
                        {
                            // Building levels start at 1 while the level list starts at 0, hence
                            // the -1.
                            m_CharStatusList[i].m_iHp += _BuildingGroupNode.m_LevelDataNodeList[m_BuildingDataList[j].m_iLv - 1].m_iBuildingValue;
                        }
                        else if (_BuildingGroupNode.m_iType == 4)
                        {
                            m_CharStatusList[i].m_iMp += _BuildingGroupNode.m_LevelDataNodeList[m_BuildingDataList[j].m_iLv - 1].m_iBuildingValue;
                        }
                    }
                }
                // Slots hold positions in m_EquippackList; -1 means empty.
                if (_CharacterBaseNode.m_iEquipSlot1 != -1)
                {
                    AddEquipValue(m_CharStatusList[i], _CharacterBaseNode.m_iEquipSlot1);
                }
                if (_CharacterBaseNode.m_iEquipSlot2 != -1)
                {
                    AddEquipValue(m_CharStatusList[i], _CharacterBaseNode.m_iEquipSlot2);
                }
                if (_CharacterBaseNode.m_iEquipSlot3 != -1)
                {
                    AddEquipValue(m_CharStatusList[i], _CharacterBaseNode.m_iEquipSlot3);
                }
                if (_CharacterBaseNode.m_iEquipSlot4 != -1)
                {
                    AddEquipValue(m_CharStatusList[i], _CharacterBaseNode.m_iEquipSlot4);
                }
            }
        }
        /// <summary>
        /// Adds only an equipped item's HP and MP to stage data; defense values are applied
        /// separately in SetPlayerStatus.
        /// </summary>
        private void AddEquipValue(StageCharDataNode _StageCharDataNode, int iSlot)
        {
            ItemDataNode _ItemDataNode = m_EquippackList[iSlot].m_ItemDataNode;
            if (_ItemDataNode == null)
            {
                return;
            }
            _StageCharDataNode.m_iHp += _ItemDataNode.m_iHp;
            _StageCharDataNode.m_iMp += _ItemDataNode.m_iMp;
        }
        /// <summary>
        /// 抓角色資料
        /// </summary>
        public StageCharDataNode GetStageCharData(string strID)
        {
            // Linear search by character id; the first match is returned.
            for(int i=0;i<m_CharStatusList.Count;i++)
            {
                if(m_CharStatusList[i].m_strID.Equals(strID))
                {
                    return m_CharStatusList[i];
                }
            }
            // Logs and returns null when the id is missing; SetPlayerStatus dereferences the
            // result without a check.
            Debug.LogError("沒抓到關卡中角色資料");
            return null;
        }
        /// <summary>
        /// 加入成就頁面
        /// </summary>
        /// <param name="iPage"></param>
        public void AddAchievementPage(int iPage)
        {
            // Acts as a set: a page already in the list is not added again.
            bool bAdd = false;
            for (int i = 0; i < m_AchievementPageList.Count; i++)
            {
                if (m_AchievementPageList[i] == iPage)
                {
                    bAdd = true;
                }
            }
            if (!bAdd)
            {
                m_AchievementPageList.Add(iPage);
            }
        }
        /// <summary>
        /// 達成成就
        /// </summary>
        /// <param name="iPage">成就類型</param>
        /// <param name="iID">達成成就編號</param>
        public void GetAchievement(int iPage, int iID)
        {
            // Scans every item with this id on the given page.
            for (int i = 0; i < m_AchievementList.Count; i++)
            {
                if (m_AchievementList[i].m_iPage == iPage)
                {
                    for (int j = 0; j < m_AchievementList[i].m_AchievementItemList.Count; j++)
                    {
                        if (m_AchievementList[i].m_AchievementItemList[j].m_iID == iID)
                        {
                            // An item already reached is left alone, so repeated calls add no
                            // duplicate notification entry.
                            if (!m_AchievementList[i].m_AchievementItemList[j].m_bReached)
                            {
                                m_AchievementList[i].m_AchievementItemList[j].m_bReached = true;
                                GetAchievementNode _GetAchievementNode = new GetAchievementNode();
                                _GetAchievementNode.m_iPage = iPage;
                                _GetAchievementNode.m_iID = iID;
                                // Queued so the newly reached achievement can be reported; this
                                // list is not cleared in this class.
                                m_GetAchievementList.Add(_GetAchievementNode);
                            }
                        }
                    }
                }
            }
            // Saves and checks dependents on every call, even when nothing was newly reached.
            CSaveLoadData.SaveAchievementData();
            // Unity runs a coroutine up to its first yield inside StartCoroutine, so the
            // dependent-reveal pass finishes before this method returns.
            StartCoroutine(CheckOpenAchievement(iID));
        }

        /// <summary>
        /// Walks all achievement rows and reveals each row that names iID among its prerequisites,
        /// once the prerequisites are met.
        /// </summary>
        IEnumerator CheckOpenAchievement(int iID)
        {
            for (int i = 0; i < Game.AchievementData.m_AchievementSortNodeList.Count; i++)
            {
                AchievementSortNode _AchievementSortNode = Game.AchievementData.m_AchievementSortNodeList[i];
                for (int j = 0; j < _AchievementSortNode.m_AchievementDataNodeList.Count; j++)
                {
                    for (int k = 0; k < _AchievementSortNode.m_AchievementDataNodeList[j].m_FrontIDList.Count; k++)
                    {
                        // Only rows listing iID as a prerequisite are considered.
                        if (_AchievementSortNode.m_AchievementDataNodeList[j].m_FrontIDList[k] == iID)
                        {
                            // With one prerequisite, reaching it is enough to reveal the row.
                            if (_AchievementSortNode.m_AchievementDataNodeList[j].m_FrontIDList.Count == 1)
                            {
                                OpenNewAchievement(i, _AchievementSortNode.m_AchievementDataNodeList[j].m_iID);
                            }
                            else
                            {
                                // With several prerequisites, each must be reached. Once one check
                                // fails, the rest are skipped and bOpen stays false.
                                bool bOpen = true;
                                for (int l = 0; l < _AchievementSortNode.m_AchievementDataNodeList[j].m_FrontIDList.Count; l++)
                                {
                                    if (bOpen)
                                    {
                                        bOpen = CheckOpenNewAchievement(_AchievementSortNode.m_AchievementDataNodeList[j].m_FrontIDList[l]);
                                    }
                                    else
                                    {
                                    }
                                }
                                if (bOpen)
                                {
                                    OpenNewAchievement(i, _AchievementSortNode.m_AchievementDataNodeList[j].m_iID);
                                }
                            }
                            // Leaves the prerequisite loop after the first match, so a row is
                            // handled once even if it lists iID twice.
                            break;
                        }
                    }
                }
            }
            yield return null;
        }

        /// <summary>
        /// 通關過此難度開啟成就
        /// </summary>
        public void OpenAchievementByStage()
        {
            // Maps specific cleared stage ids to achievement ids. For example, stage 10003 gives
            // 30 and 70003 gives 47.
            int _iID = 0;
            if (GameGlobal.m_iStageID == 10003)
            {
                _iID = 30;
            }
            else if (GameGlobal.m_iStageID == 10103)
            {
                _iID = 31;
            }
            else if (GameGlobal.m_iStageID == 11003)
            {
                _iID = 32;
            }
            else if (GameGlobal.m_iStageID == 11103)
            {
                _iID = 33;
            }
            else if (GameGlobal.m_iStageID == 20003)
            {
                _iID = 34;
            }
            else if (GameGlobal.m_iStageID == 20103)
            {
                _iID = 35;
            }
            else if (GameGlobal.m_iStageID == 21003)
            {
                _iID = 36;
            }
            else if (GameGlobal.m_iStageID == 21103)
            {
                _iID = 37;
            }
            else if (GameGlobal.m_iStageID == 30003)
            {
                _iID = 38;
            }
            else if (GameGlobal.m_iStageID == 30103)
            {
                _iID = 39;
            }
            else if (GameGlobal.m_iStageID == 31003)
            {
                _iID = 40;
            }
            else if (GameGlobal.m_iStageID == 31103)
            {
                _iID = 41;
            }
            else if (GameGlobal.m_iStageID == 40003)
            {
                _iID = 42;
            }
            else if (GameGlobal.m_iStageID == 40103)
            {
                _iID = 43;
            }
            else if (GameGlobal.m_iStageID == 41003)
            {
                _iID = 44;
            }
            else if (GameGlobal.m_iStageID == 41103)
            {
                _iID = 45;
            }
            else if (GameGlobal.m_iStageID == 50003)
            {
                _iID = 46;
            }
            else if (GameGlobal.m_iStageID == 70003)
            {
                _iID = 47;
            }

            // Any other stage reveals nothing.
            if (_iID == 0)
            {
                return;
            }
            AchievementDataNode _AchievementDataNode = Game.AchievementData.GetAchievementDataNode(1, _iID);
            // Searches every page, so the item with this id is revealed wherever it sits.
            for (int i = 0; i < m_AchievementList.Count; i++)
            {
                for (int j = 0; j < m_AchievementList[i].m_AchievementItemList.Count; j++)
                {
                    if (m_AchievementList[i].m_AchievementItemList[j].m_iID == _iID)
                    {
                        m_AchievementList[i].m_AchievementItemList[j].m_bShow = true;
                    }
                }
            }
        }

        /// <summary>
        /// 檢查是否解鎖
        /// </summary>
        /// <param name="iID"></param>
        /// <returns></returns>
        bool CheckOpenNewAchievement(int iID)
        {
            // Returns the reached flag of the first item with this id on any page, and false when
            // no such item exists.
            for (int j = 0; j < m_AchievementList.Count; j++)
            {
                for (int k = 0; k < m_AchievementList[j].m_AchievementItemList.Count; k++)
                {
                    if (m_AchievementList[j].m_AchievementItemList[k].m_iID == iID)
                    {
                        return m_AchievementList[j].m_AchievementItemList[k].m_bReached;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 開啟新成就
        /// </summary>
        private void OpenNewAchievement(int iSort, int iID)
        {
            // Reveals a hidden item with this id on page iSort; an item already shown is left as
            // it is.
            for (int i = 0; i < m_AchievementList.Count; i++)
            {
                if (m_AchievementList[i].m_iPage == iSort)
                {
                    for (int j = 0; j < m_AchievementList[i].m_AchievementItemList.Count; j++)
                    {
                        if (m_AchievementList[i].m_AchievementItemList[j].m_iID == iID)
                        {
                            if (!m_AchievementList[i].m_AchievementItemList[j].m_bShow)
                            {
                                m_AchievementList[i].m_AchievementItemList[j].m_bShow = true;
                                break;
                            }
                        }
                    }
                }
            }
            // Saves whether or not anything changed.
            CSaveLoadData.SaveAchievementData();
        }
        /// <summary>
        /// 檢查成就
        /// </summary>
        /// <param name="iSort">成就種類</param>
        /// <param name="iType">成就細項</param>
        /// <param name="strCheckValue"></param>
        /// <param name="iCheckValue"></param>
        /// <param name="iValue"></param>
        public void CheckAchievement(int iSort, int iType, string strCheckValue, int iCheckValue, int iValue)
        {
            // Takes the data list of the matching sort; if several sorts match, the last one wins.
            List<AchievementDataNode> _List = null;
            for (int i = 0; i < Game.AchievementData.m_AchievementSortNodeList.Count; i++)
            {
                if (Game.AchievementData.m_AchievementSortNodeList[i].m_iSort == iSort)
                {
                    _List = Game.AchievementData.m_AchievementSortNodeList[i].m_AchievementDataNodeList;
                }
            }
            // A sort with no table data logs an error and checks nothing.
            if (_List == null)
            {
                Debug.LogError("沒成就表資料");
                return;
            }
            // Every row of the requested type is tested, so one call can reach several thresholds
            // at once.
            for (int i = 0; i < _List.Count; i++)
            {
                //依成就類型
                if (_List[i].m_iType == iType)
                {
                    //============
                    //  角色等級
                    //============
                    if (iType == 1 || iType == 2 || iType == 3)
                    {
                        // Types 1–3 need the row's type value to equal strCheckValue (a character
                        // id) and iValue to meet the threshold. For example, AddExp passes C001
                        // and level 10, which satisfies a row of "C001" at level 10 or less.
                        if (_List[i].m_strTypeValue.Equals(strCheckValue) && iValue >= _List[i].m_iCheckValue)
                        {
                            GetAchievement(iSort, _List[i].m_iID);
                        }
                    }
                    //============
                    //解放所有技能屬性達成
                    //============
                    else if (iType == 4)
                    {
                        // Counts characters with every skill maxed; the row fires only when that
                        // count equals its threshold exactly.
                        int iCount = 0;
                        for (int j = 0; j < m_CharList.Count; j++)
                        {
                            if (m_CharList[j].m_bAllSkillMax)
                            {
                                iCount++;
                            }
                        }
                        if (iCount == _List[i].m_iCheckValue)
                        {
                            GetAchievement(iSort, _List[i].m_iID);
                        }
                    }
                    //============
                    //獲得圖鑑
                    //============
                    else if (iType == 5)
                    {
                        // The row's type value is parsed as an int and compared with iCheckValue;
                        // SaveStageSchedule passes the cleared boss id.
                        if (int.Parse(_List[i].m_strTypeValue) == iCheckValue)
                        {
                            GetAchievement(iSort, _List[i].m_iID);
                        }
                    }
                    //============
                    //數值達到指定值
                    //============
                    else if (iType == 6 || iType == 9 || iType == 11 || iType == 12)
                    {
                        // Plain threshold rows: AddMoney passes lifetime money for type 11 and
                        // AddItem passes the item 401 count for type 12.
                        if (iValue >= _List[i].m_iCheckValue)
                        {
                            GetAchievement(iSort, _List[i].m_iID);
                        }
                    }
                    //============
                    //一般關通關數
                    //============
                    else if (iType == 7)
                    {
                        // Counts normal stages (type 0) at exactly 100 progress, skipping the six
                        // stage ids listed here.
                        int iCount = 0;
                        for (int j = 0; j < m_StageScheduleNodeList.Count; j++)
                        {
                            //扣除狩獵和影響開啟角色劇情關卡
                            if (m_StageScheduleNodeList[j].m_iStageID == 41101
                                || m_StageScheduleNodeList[j].m_iStageID == 41102
                                || m_StageScheduleNodeList[j].m_iStageID == 41103
                                || m_StageScheduleNodeList[j].m_iStageID == 50001
                                || m_StageScheduleNodeList[j].m_iStageID == 50002
                                || m_StageScheduleNodeList[j].m_iStageID == 50003)
                            {
                                continue;
                            }
                            // Progress is compared with 100 exactly, so a stage stuck at 99.5
                            // never counts.
                            if (m_StageScheduleNodeList[j].m_iStageType == 0 && m_StageScheduleNodeList[j].m_fSchedule == 100)
                            {
                                iCount++;
                            }
                        }
                        // Equality rather than at-least, so each row fires when the count passes
                        // through its threshold.
                        if (iCount == _List[i].m_iCheckValue)
                        {
                            GetAchievement(iSort, _List[i].m_iID);
                        }
                    }
                    //============
                    //狩獵關通關數
                    //============
                    else if (iType == 8)
                    {
                        // The same count for hunting stages (type 1), skipping a different set of
                        // six ids.
                        int iCount = 0;
                        for (int j = 0; j < m_StageScheduleNodeList.Count; j++)
                        {
                            //扣除影響開啟角色劇情關卡
                            if (m_StageScheduleNodeList[j].m_iStageID == 41104
                                || m_StageScheduleNodeList[j].m_iStageID == 41105
                                || m_StageScheduleNodeList[j].m_iStageID == 41106
                                || m_StageScheduleNodeList[j].m_iStageID == 50004
                                || m_StageScheduleNodeList[j].m_iStageID == 50005
                                || m_StageScheduleNodeList[j].m_iStageID == 50006)
                            {
                                continue;
                            }
                            if (m_StageScheduleNodeList[j].m_iStageType == 1 && m_StageScheduleNodeList[j].m_fSchedule == 100)
                            {
                                iCount++;
                            }
                        }
                        if (iCount == _List[i].m_iCheckValue)
                        {
                            GetAchievement(iSort, _List[i].m_iID);
                        }
                    }
                    //============
                    //指定BOSS通關
                    //============
                    else if (iType == 10)
                    {
                        // Matches the row's id against iCheckValue and needs iValue at or above
                        // the threshold. BuildingUpData passes the building id and its new level.
                        if (int.Parse(_List[i].m_strTypeValue) == iCheckValue && iValue >= _List[i].m_iCheckValue)
                        {
                            GetAchievement(iSort, _List[i].m_iID);
                        }
                    }
                    //============
                    //獲得已開啟圖鑑
                    //============
                    else if (iType == 13)
                    {
                        // Counts opened illustrations, with an exact-match threshold as for type
                        // 7.
                        int iCount = 0;
                        for (int j = 0; j < m_IllustrationsList.Count; j++)
                        {
                            if (m_IllustrationsList[j].m_bOpen)
                            {
                                iCount++;
                            }
                        }
                        if (iCount == _List[i].m_iCheckValue)
                        {
                            GetAchievement(iSort, _List[i].m_iID);
                        }
                    }
                    else if (iType == 14)
                    {
                        // Type 14 rows are granted on any call that asks for this type.
                        GetAchievement(iSort, _List[i].m_iID);
                    }
                }
            }
        }

        /// <summary>
        /// 領取獎勵
        /// </summary>
        /// <param name="iSort"></param>
        /// <param name="iID"></param>
        public void GetAchievementReward(int iSort, int iID)
        {
            // Sets the reward-claimed flag for the matching item; nothing is saved here.
            for (int i = 0; i < m_AchievementList.Count; i++)
            {
                if (m_AchievementList[i].m_iPage == iSort)
                {
                    for (int j = 0; j < m_AchievementList[i].m_AchievementItemList.Count; j++)
                    {
                        if (m_AchievementList[i].m_AchievementItemList[j].m_iID == iID)
                        {
                            if (!m_AchievementList[i].m_AchievementItemList[j].m_bReward)
                            {
                                m_AchievementList[i].m_AchievementItemList[j].m_bReward = true;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 檢查是否是第一次對話
        /// </summary>
        /// <param name="strNpcName"></param>
        /// <returns></returns>
        public bool CheckFristTalk(string strNpcName)
        {
            // Returns true only the first time a given NPC id is asked about, because that call
            // clears m_bFirst. Unknown ids return false. The change is not saved here.
            for (int i = 0; i < m_NPCTalkList.Count; i++)
            {
                if (m_NPCTalkList[i].m_strIndex.Equals(strNpcName))
                {
                    if (m_NPCTalkList[i].m_bFirst)
                    {
                        m_NPCTalkList[i].m_bFirst = false;
                        return true;
                    }
                    return false;
                }
            }
            return false;
        }
		/// <summary>
		/// 清除遊戲關卡資料
		/// </summary>
		public void ClearInStage()
		{
            // Resets all per-stage state before a stage starts; the hero objects are dropped so
            // GetCharacter/SetCharacterData pick them again.
            m_goPlayer = null;
            m_goHidePlayer = null;
			// Recomputes every character's stage HP and MP from level, buildings and equipment,
			// and clears their carried buffs.
			ReSetStageCharData();
			m_MonsterTreasureBoxList.Clear();
			m_SpecialTreasureBoxList.Clear();
			m_BuffList.Clear();
			m_ReMoveBuffList.Clear();
			m_bChange = false;
			m_bRestore = false;
			m_bUseDefenseSkill = false;
			m_iGetExp = 0;
			m_iGetMoney = 0;
			// The KO gauge starts full; HurtKoCheck counts it down toward a knock-down.
			m_fKOValue = m_iMaxKoValue;
			m_iDeath = 0;
			m_iIllusionNowHp = 0;
			m_QuestItemNodeList.Clear();
			m_RewardItemNode.Clear();
			// Shared combat flags in GameGlobal are also cleared, so no invulnerability, change or
			// KO state carries into the new stage.
			GameGlobal.m_bCantHurt = false;
			GameGlobal.m_bChanging = false;
            GameGlobal.m_bKoDown = false;
			GameGlobal.m_bChangeModel = false;
			m_bUseBigSkill = false;
			GameGlobal.m_bChangeBigSkill = false;
			m_WeaponData = null;
			m_bSlowDown = false;
		}
		/// <summary>
		/// 開啟自動上傳存檔檢查
		/// </summary>
		public void StartUploadSaveDataTimer()
		{
		}
        #endregion

        #region Money
        /// <summary>
        /// 增加金錢
        /// </summary>
        public void AddMoney(int iValue)
        {
            // Held money and lifetime money both grow by iValue, but only held money is capped at
            // m_iMaxMoney (999999999).
            m_iMoney += iValue;
			m_iTotalMoney += iValue;
            // Example: at 999999990, adding 20 gives 999999999 held, while the lifetime total
            // grows by the full 20.
            if (m_iMoney > m_iMaxMoney)
            {
                m_iMoney = m_iMaxMoney;
            }
            // The city money display is refreshed only when that UI is registered.
            if (Game.UI.Get<UICity>() != null)
            {
                Game.UI.Get<UICity>().ReSetMoney();
            }
			// Check New Record
			CheckAchievement(3, 11, string.Empty, 0, m_iTotalMoney);
			// A new personal record is saved to PlayerPrefs and sent to the leaderboard. For
			// example, with 5000 stored and 6200 held, both become 6200.
			int _iMaxMoney = PlayerPrefs.GetInt(MaxMoneyKey, 0);
			// check greater than maxMoney
			if(m_iMoney > _iMaxMoney){
				// update PlayerPrefs
				PlayerPrefs.SetInt(MaxMoneyKey, m_iMoney);
				// update GooGleLeaderBoard
				GPGSManager.Instance.UpdateLeaderBoardScore(GameScript.GPG.GPGSetting.leaderboard_1_ranking, m_iMoney);
			}
		}
        /// <summary>
        /// 增加金錢
        /// </summary>
        public void SetMoney(int iValue)
        {
            // Adds to held money only: no cap, no lifetime total, no UI refresh and no achievement
            // check.
            m_iMoney += iValue;
        }
        /// <summary>
        /// 扣除金錢
        /// </summary>
        public void LessMoney(int iValue)
        {
            // Money floors at 0; LevelUpWeapon and TransformWeapon check affordability before
            // calling this.
            m_iMoney -= iValue;
            if (m_iMoney < 0)
            {
                m_iMoney = 0;
            }
            if (Game.UI.Get<UICity>() != null)
            {
                Game.UI.Get<UICity>().ReSetMoney();
            }
        }
        #endregion

        #region MovieEvetn
        /// <summary>
        /// Exact string match against the ids of watched movie events; BuildingLockCheck uses it
        /// for movie conditions.
        /// </summary>
        public bool CheckMovieEvent(string strID)
        {
            for (int i = 0; i < m_MovieEventIDList.Count; i++)
            {
                if (m_MovieEventIDList[i].Equals(strID))
                {
                    return true;
                }
            }
            return false;
        }
        #endregion

        #region Buff
        /// <summary>
        /// 相加Buff
        /// </summary>
        public void AddBuff(BuffNode _BuffNode)
        {
            // A new buff replaces the first buff with the same add type.
            for (int i = 0; i < m_BuffList.Count; i++)
            {
                if (m_BuffList[i].m_iAddType == _BuffNode.m_iAddType)
                {
                    m_BuffList.RemoveAt(i);
                    break;
                }
            }
            //超過七個刪除最早一個
            if (m_BuffList.Count == 7)
            {
                // The list never holds more than seven buffs: at seven, the oldest (front) is
                // dropped before the new one is appended at the end.
                m_BuffList.RemoveAt(0);
            }
            m_BuffList.Add(_BuffNode);
        }
        #endregion

        #region DeBuff
        /// <summary>
        /// 添加Debuff
        /// </summary>
        /// <param name="_DeBuffNode"></param>
        public void AddDeBuff(DeBuffNode _DeBuffNode)
        {
            // Equipment special 6 blocks every debuff.
            if (m_bCantDeBuff)
            {
                return;
            }
            // Type 6 shrinks the hero. Moving from a type-6 debuff to another type doubles the
            // scale back; moving into type 6 from anything else halves it.
            if (_DeBuffNode.m_iType != 6)
            {
                if (m_DeBuffNode != null && m_DeBuffNode.m_iType == 6)
                {
                    // The new scale comes from the hidden player's current scale and is applied to
                    // both hero objects.
                    Vector3 _vector = m_goHidePlayer.transform.localScale;
                    m_goHidePlayer.transform.localScale = new Vector3(_vector.x * 2f, _vector.y * 2f, _vector.z * 2f);
                    m_goPlayer.transform.localScale = new Vector3(_vector.x * 2f, _vector.y * 2f, _vector.z * 2f);
                }

            }
            else
            {
                if (m_DeBuffNode == null || m_DeBuffNode.m_iType != 6)
                {
                    // Entering type 6 from no debuff or another type halves the scale. Already
                    // being type 6 changes nothing, so the hero never shrinks twice.
                    Vector3 _vector = m_goHidePlayer.transform.localScale;
                    m_goHidePlayer.transform.localScale = new Vector3(_vector.x * 0.5f, _vector.y * 0.5f, _vector.z * 0.5f);
                    m_goPlayer.transform.localScale = new Vector3(_vector.x * 0.5f, _vector.y * 0.5f, _vector.z * 0.5f);

                }
            }
            // Only one debuff is held; a new one replaces the old.
            m_DeBuffNode = _DeBuffNode;
            HeroControl _HeroControl = null;
            // The illusion object is active while m_bChange holds, so the effect goes on that one.
            if (m_bChange)
            {
                if (m_goHidePlayer != null)
                {
                    _HeroControl = m_goHidePlayer.GetComponent<HeroControl>();
                }
            }
            else
            {
                if (m_goPlayer != null)
                {
                    _HeroControl = m_goPlayer.GetComponent<HeroControl>();
                }
            }
            if(_HeroControl!=null)
            {
                // The effect name is "FX_Dot0" plus the type; for example, type 3 gives
                // "FX_Dot03".
                string _strEffect = "FX_Dot0"+_DeBuffNode.m_iType.ToString();
                _HeroControl.DOT(_strEffect,_DeBuffNode.m_iType);
            }
        }
        #endregion

        #region hurt check
        /// <summary>
        /// 角色受傷檢查
        /// </summary>
        public void HurtCheck(int iValue, string strEffect, Vector3 effectPos, bool bAtkDir, float fUpHigh, float fFlySpeed,bool bCrit)
        {
            // No damage while leaving, dead, won, in a movie, or under the invulnerable flag.
            if (GameGlobal.m_bLeave || GameGlobal.m_bPlayerDead || GameGlobal.m_bWin || GameGlobal.m_bPlayMovie || GameGlobal.m_bCantHurt)
            {
                return;
            }
            GameObject _EffectObject = null;
            //受傷特效
            GameObject _Obj = null;
            // Effects attach to whichever hero object is active.
            if (m_bChange)
            {
                _Obj = m_goHidePlayer;
            }
            else
            {
                _Obj = m_goPlayer;
            }
            // The hit effect prefab is loaded from the "Fx" bundle by name.
            GameObject _EffectPrefab = Game.AssetBundle.Load("Fx", strEffect + ".prefab") as GameObject;
            if (_EffectPrefab != null)
            {
                _EffectObject = (GameObject)Instantiate(_EffectPrefab, Vector3.zero, Quaternion.identity);
                _EffectObject.name = _EffectPrefab.name;
                _EffectObject.transform.parent = _Obj.transform;
                _EffectObject.transform.position = effectPos;
                // Setting localPosition to zero after position leaves the effect at its parent's
                // origin.
                _EffectObject.transform.localPosition = Vector3.zero;
            }
            // When the effect cannot be created, this returns before LessHp, so the hit deals no
            // damage.
            if (_EffectObject == null)
            {
                Debug.LogError("抓不到打擊特效");
                return;
            }
            EffectData _EffectData = _EffectObject.GetComponent<EffectData>();
            if (_EffectData != null)
            {
                // Effects not marked to remain are detached so they stay where they spawned
                // instead of following the hero.
                if (!_EffectData.m_bRemain)
                {
                    _EffectObject.transform.parent = null;
                }
                // The lifespan comes from EffectData; without that component the previous hit's
                // lifespan is reused.
                m_fSurviveTime = _EffectData.m_fLifeSpan;
            }
            Renderer _Render = _EffectObject.GetComponent<Renderer>();
            if (_Render != null)
            {
                // The Character sorting layer with order 100 draws the effect over the hero
                // sprites.
                _Render.sortingLayerName = "Character";
                _Render.sortingOrder = 100;
            }
            // Children get the same sorting as the root.
            Transform[] _Child = _EffectObject.GetComponentsInChildren<Transform>();
            for (int i = 0; i < _Child.Length; i++)
            {
                Renderer _ChildRender = _Child[i].GetComponent<Renderer>();
                if (_ChildRender != null)
                {
                    _ChildRender.sortingLayerName = "Character";
                    _ChildRender.sortingOrder = 100;
                }
            }
            // Turned 180 degrees around Y.
            _EffectObject.transform.localRotation = Quaternion.Euler(0, 180f, 0);

            // The effect is destroyed after its lifespan.
            Destroy(_EffectObject, m_fSurviveTime);

            // LessHp floors HP at 0, does nothing without a HeroControl, and shows the damage
            // number.
            LessHp(iValue, bCrit);
            //檢查角色生命
            if (m_iNowHp <= 0)
            {
                // Death sets the global flag first, so later hits return early above.
                GameGlobal.m_bPlayerDead = true;
                m_iNowHp = 0;
                HeroControl _HeroControl = null;
                if (m_bChange)
                {
                    _HeroControl = m_goHidePlayer.GetComponent<HeroControl>();
                }
                else
                {
                    _HeroControl = m_goPlayer.GetComponent<HeroControl>();
                }
                // Death in the air or on a terrace plays the KO fly-down; death on the ground
                // plays Dead.
                bool _bJump = _HeroControl.CheckJump();
                if (!_bJump)
                {
                    if (_HeroControl.m_bOnMoveTerrace|| _HeroControl.m_bOnTerrace)
                    {
                        _HeroControl.KoFlyDown(bAtkDir, fUpHigh, fFlySpeed, true);
                    }
                    else
                    {
                        _HeroControl.Dead(bAtkDir);
                    }
                }
                else
                {
                    _HeroControl.KoFlyDown(bAtkDir, fUpHigh, fFlySpeed, true);
                }
            }
			_EffectPrefab = null;
		}
        /// <summary>
        /// 角色受傷檢查KO
        /// </summary>
        public void HurtKoCheck(float fKO, bool bAtkDir, int iKoType, float fUpHigh, float fFlySpeed)
        {
            // No KO build-up during a KO, after death, with KO immunity from equipment, or in
            // illusion form.
            if (GameGlobal.m_bKoDown || GameGlobal.m_bPlayerDead || m_bCantKoDown || m_bChange)
            {
                return;
            }
            // The gauge is reduced right after these checks, before the hero and KO type are
            // looked at.
            if (GameGlobal.m_bLeave || GameGlobal.m_bWin || GameGlobal.m_bPlayMovie || GameGlobal.m_bCantHurt)
            {
                return;
            }
            //角色被攻擊,檢查KO倒地狀態
            m_fKOValue -= fKO;
            HeroControl _HeroControl = null;
            if (m_bChange)
            {
                if (m_goHidePlayer)
                {
                    _HeroControl = m_goHidePlayer.GetComponent<HeroControl>();
                }
            }
            else
            {
                if (m_goPlayer)
                {
                    _HeroControl = m_goPlayer.GetComponent<HeroControl>();
                }
            }
            if (_HeroControl == null)
            {
                return;
            }
            // The gauge was already reduced above, so a type 0 hit still wears it down but never
            // knocks the hero down by itself.
            bool _bJump = _HeroControl.CheckJump();
            if (iKoType == 0)
            {
                return;
            }
            // Example: gauge 10 with hits of 4 gives 6, then 2, then -2, which knocks down and
            // refills the gauge to 10. Update also restores 1 point per second.
            if (m_fKOValue <= 0)
            {
                GameGlobal.m_bKoDown = true;
                m_fKOValue = m_iMaxKoValue;
                _HeroControl.KoFlyDown(bAtkDir, fUpHigh, fFlySpeed, _bJump);
            }
        }
        #endregion

        #region illusion check
        /// <summary>
        /// 檢查異世界角色血量
        /// </summary>
        /// <returns>是否切換顯示角色</returns>
        public bool CheckIllusionHP()
        {
            // Formula 16 defines the switch cost and the drain rate of the illusion form.
            FormulaDataNode _FormulaDataNode = Game.FormulaData.GetFormulaDataNode(16);
            // The HP cost is (param 0 + param 1) percent of max HP. For example, 30 and 20 with
            // max HP 1000 cost 500.
            float _fPercent = (_FormulaDataNode.m_ParamList[0] + _FormulaDataNode.m_ParamList[1]) / 100f;
            int _iMaxHp = (int)(m_iMaxHp * _fPercent);
            //取得變身扣血最大值
            if (m_iNowHp > _iMaxHp)
            {
                // The illusion pool is the param 1 share of that cost.
                _fPercent = _FormulaDataNode.m_ParamList[1] / (_FormulaDataNode.m_ParamList[0] + _FormulaDataNode.m_ParamList[1]);
                m_iIllusionMaxHp = (int)(_iMaxHp * _fPercent);
                m_iIllusionNowHp = m_iIllusionMaxHp;
                // Switching needs current HP strictly above the cost, so at least 1 HP remains;
                // for example, 501 HP becomes 1.
                m_iNowHp -= _iMaxHp;
                m_fLessTime = Time.time;
                float _fValue = (float)m_iNowHp / (float)m_iMaxHp;
                Game.UI.Get<UIControl>().SetHPValue(_fValue);
				// Param 2 is the per-second drain in percent of the illusion pool; Update applies
				// it.
				m_fLessHp = _FormulaDataNode.m_ParamList[2]/100f;
                return true;
            }
            // A refused switch also clears the invulnerable flag.
            GameGlobal.m_bCantHurt = false;
            return false;
        }
        #endregion

        /// <summary>
        /// 檢查技能使用
        /// </summary>
        public bool CheckSkillUse(int iNeedMp)
        {
            // Insufficient MP refuses the skill without spending anything.
            if (m_iNowMp < iNeedMp)
            {
                return false;
            }
            m_iNowMp -= iNeedMp;
            SetMaxMp(false);
            return true;
        }
        /// <summary>
        /// Refills the KO gauge and stops the one-second recovery timer.
        /// </summary>
        public void ReSetKOValue()
        {
            m_fKOValue = m_iMaxKoValue;
            m_fStartTime = 0;
        }
		/// <summary>
		/// Returns the stage's m_bBoss flag, which SetFirstPlayData sets for stages without a boss
		/// and SaveStageSchedule sets once the boss counts as learned; unknown ids give false.
		/// </summary>
		public bool CheckMonster(int iID)
		{
			for (int i = 0; i < m_StageScheduleNodeList.Count; i++)
			{
				if (m_StageScheduleNodeList[i].m_iStageID == iID)
				{
                    return m_StageScheduleNodeList[i].m_bBoss;
				}
			}
			return false;
		}
        /// <summary>
        /// Returns the illustration whose id equals the boss id, or null.
        /// </summary>
        public IllustrationsDataNode CheckBossExplanation(int iBossID)
        {
            for(int i = 0; i < m_IllustrationsList.Count; i++)
            {
                if(m_IllustrationsList[i].m_iID == iBossID)
                {
                    return m_IllustrationsList[i];
                }
            }
            return null;
        }
        /// <summary>
        /// 檢查是否通過前關
        /// </summary>
        /// <param name="iStageID"></param>
        /// <returns></returns>
        public bool CheckFrontStage(int iStageID)
        {
            // Stage id 0 means no prerequisite; an unknown id counts as not passed.
            if (iStageID == 0)
            {
                return true;
            }
            for (int i = 0; i < m_StageScheduleNodeList.Count; i++)
            {
                if (m_StageScheduleNodeList[i].m_iStageID == iStageID)
                {
                    return m_StageScheduleNodeList[i].m_bPass;
                }
            }
            return false;
        }
        /// <summary>
        /// 設置關卡氛圍
        /// </summary>
        public void SetStageMilieu()
        {
            // Copies the current stage's milieu type and drain values; Update's milieu drain uses
            // them. The stage data row must exist.
            StageDataNode _StageDataNode = Game.StageData.GetStageDataNode(GameGlobal.m_iStageID);
            m_iStageMilieu = _StageDataNode.m_iStageMilieu;
            m_iLessHp = _StageDataNode.m_iLessHp;
            m_iLessMp = _StageDataNode.m_iLessMp;
            m_fStageLessTime = _StageDataNode.m_fTriggerTime;
        }

        #region Schedule
        /// <summary>
        /// 檢查是否有資料,是否通過
        /// </summary>
        /// <param name="iID"></param>
        /// <returns></returns>
        public bool CheckChapter(int iID)
        {
            // Chapter id 0 means no requirement; an unknown chapter counts as not passed.
            if (iID == 0)
            {
                return true;
            }
            for (int i = 0; i < m_ChapterScheduleNodeList.Count; i++)
            {
                if (m_ChapterScheduleNodeList[i].m_iChapterID == iID)
                {
                    return m_ChapterScheduleNodeList[i].m_bPass;
                }
            }
            return false;
        }
        /// <summary>
        /// Sets pass on every node with this id; nothing is saved here.
        /// </summary>
        public void PassChapter(int iID)
        {
            for (int i = 0; i < m_ChapterScheduleNodeList.Count; i++)
            {
                if (m_ChapterScheduleNodeList[i].m_iChapterID == iID)
                {
                    if (!m_ChapterScheduleNodeList[i].m_bPass)
                    {
                        m_ChapterScheduleNodeList[i].m_bPass = true;
                    }
                }
            }
        }
        /// <summary>
        /// 取得章節進度
        /// </summary>
        /// <param name="iID"></param>
        /// <returns></returns>
        public float GetChapterSchedule(int iID)
        {
            // Returns chapter completion as 0–1: the average progress of the chapter's six stage
            // ids, divided by 100.
            for (int i = 0; i < m_ChapterScheduleNodeList.Count; i++)
            {
                if (m_ChapterScheduleNodeList[i].m_iChapterID == iID)
                {
                    float _fPercent = 0;
                    for (int j = 0; j < m_ChapterScheduleNodeList[i].m_StageIDList.Count; j++)
                    {
                        for (int k = 0; k < m_StageScheduleNodeList.Count; k++)
                        {
                            if (m_ChapterScheduleNodeList[i].m_StageIDList[j] == m_StageScheduleNodeList[k].m_iStageID)
                            {
                                _fPercent += m_StageScheduleNodeList[k].m_fSchedule;
                                break;
                            }
                        }
                    }
                    // Example: progress 100, 100, 50, 0, 0, 0 sums to 250, then 250 / 6 ≈ 41.7,
                    // returned as about 0.417. A stage id missing from the stage list still counts
                    // in the divisor.
                    _fPercent /= m_ChapterScheduleNodeList[i].m_StageIDList.Count;
                    return _fPercent / 100;
                }
            }
            return 0;
        }
        /// <summary>
        /// Counts passed stages of type iType among the chapter's stage ids.
        /// </summary>
        public int CheckStageStatus(int iID, int iType)
        {
            ChapterScheduleNode _ChapterScheduleNode = null;
            for (int i = 0; i < m_ChapterScheduleNodeList.Count; i++)
            {
                if (m_ChapterScheduleNodeList[i].m_iChapterID == iID)
                {
                    _ChapterScheduleNode = m_ChapterScheduleNodeList[i];
                    break;
                }
            }
            // An unknown chapter logs an error and counts 0.
            if (_ChapterScheduleNode == null)
            {
                Debug.LogError("抓不到區域資料");
                return 0;
            }
            int iCount = 0;
            for (int i = 0; i < _ChapterScheduleNode.m_StageIDList.Count; i++)
            {
                for (int j = 0; j < m_StageScheduleNodeList.Count; j++)
                {
                    // A stage matches only when its id, its type and its pass flag all agree.
                    if (_ChapterScheduleNode.m_StageIDList[i] == m_StageScheduleNodeList[j].m_iStageID && m_StageScheduleNodeList[j].m_iStageType == iType && m_StageScheduleNodeList[j].m_bPass)
                    {
                        iCount++;
                    }
                }
            }
            return iCount;
        }
        #endregion

        #region Building
        /// <summary>
        /// Raises the matching building by one level, then re-derives the levels of buildings 100
        /// and 200 from the total of all levels.
        /// </summary>
        public void BuildingUpData(int iID)
        {
            int i;
            int _iScheduleLv = 0;
            for (i = 0; i < m_BuildingDataList.Count; i++)
            {
                if (iID == m_BuildingDataList[i].m_iID)
                {
                    // Increments each matching entry; ids are unique when added through
                    // SetFirstPlayData and BuildingOpenCheck.
                    m_BuildingDataList[i].m_iLv++;
                    // The new level may meet another building's lock, so buildings are unlocked
                    // right away. Entries added here are also reached by this loop, because Count
                    // is read on each pass.
                    BuildingOpenCheck();
                    // Type 10 achievements receive the building id and its new level.
                    CheckAchievement(2, 10, string.Empty, iID, m_BuildingDataList[i].m_iLv);
                    Game.TrackManager.UpdateBuildingLevel(m_BuildingDataList[i].m_iID, m_BuildingDataList[i].m_iLv);
                }
                // The total of all building levels, including the one just raised, goes to
                // tracking below.
                _iScheduleLv += m_BuildingDataList[i].m_iLv;
            }
            Game.TrackManager.UpdateBuildingTotalLevel(_iScheduleLv);
            
            // Buildings 100 and 200 are re-levelled whenever Game.BuildingData.CheckLv returns
            // false for their current level.
            for (i = 0; i < m_BuildingDataList.Count; i++)
            {
                if (m_BuildingDataList[i].m_iID == 100 || m_BuildingDataList[i].m_iID == 200)
                {
                    // The target level comes from lock levels compared against the other
                    // buildings' total (the sum minus this building's own level).
                    if (!Game.BuildingData.CheckLv(m_BuildingDataList[i].m_iID, m_BuildingDataList[i].m_iLv))
                    {
                        BuildingGroupNode _BuildingGroupNode = Game.BuildingData.GetBuildingGroupNode(m_BuildingDataList[i].m_iID);
                        for (int j = 0; j < _BuildingGroupNode.m_LevelDataNodeList.Count; j++)
                        {
                            // The first level row whose lock level exceeds that total sets the
                            // level. For example, with thresholds 0, 5, 10, 15 and a total of 12,
                            // the fourth row's m_iLevel is used; the first row always gives 1.
                            if (int.Parse(_BuildingGroupNode.m_LevelDataNodeList[j].m_strLockLv) > (_iScheduleLv - m_BuildingDataList[i].m_iLv))
                            {
                                if (j == 0)
                                {
                                    m_BuildingDataList[i].m_iLv = 1;
                                }
                                else
                                {
                                    m_BuildingDataList[i].m_iLv = _BuildingGroupNode.m_LevelDataNodeList[j].m_iLevel;
                                }
                                break;
                            }
                            else if(j == _BuildingGroupNode.m_LevelDataNodeList.Count - 1)
                            {
                                // When no row's lock exceeds the total, the last row's level is
                                // used.
                                m_BuildingDataList[i].m_iLv = _BuildingGroupNode.m_LevelDataNodeList[j].m_iLevel;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 改建物建造狀態
        /// </summary>
        public void BuildBuilding(int iID)
        {
            // Sets the built flag on the first unbuilt entry with this id; only built buildings
            // add stats.
            for (int i = 0; i < m_BuildingDataList.Count; i++)
            {
                if (m_BuildingDataList[i].m_iID == iID)
                {
                    if (!m_BuildingDataList[i].m_bBuild)
                    {
                        m_BuildingDataList[i].m_bBuild = true;
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// 建物資料
        /// </summary>
        public BuildingDataNode GetBuildingDataNode(int iID, bool bOpen)
        {
            // Returns the owned building with this id, or null.
            for (int i = 0; i < m_BuildingDataList.Count; i++)
            {
                if (iID == m_BuildingDataList[i].m_iID)
                {
                    // Passing true clears the entry's m_bOpen flag before returning it.
                    if (bOpen)
                    {
                        if (m_BuildingDataList[i].m_bOpen)
                        {
                            m_BuildingDataList[i].m_bOpen = false;
                        }
                    }
                    return m_BuildingDataList[i];
                }
            }
            return null;
        }
        /// <summary>
        /// 取得建築等級
        /// </summary>
        public int GetBuildingLV(int iID)
        {
            // 0 means the building is not owned.
            for (int i = 0; i < m_BuildingDataList.Count; i++)
            {
                if (iID == m_BuildingDataList[i].m_iID)
                {
                    return m_BuildingDataList[i].m_iLv;
                }
            }
            return 0;
        }
        /// <summary>
        /// 檢查是否還有未加入的建築資料
        /// </summary>
        public void BuildingOpenCheck()
        {
            // When every table building is owned, there is nothing left to unlock.
            if (m_BuildingDataList.Count == Game.BuildingData.m_BuildingGroupList.Count)
            {
                return;
            }
            // Each table building not yet owned is tested against the lock conditions of its first
            // level.
            for (int i = 0; i < Game.BuildingData.m_BuildingGroupList.Count; i++)
            {
                bool bAdd = false;
                for (int j = 0; j < m_BuildingDataList.Count; j++)
                {
                    if (m_BuildingDataList[j].m_iID == Game.BuildingData.m_BuildingGroupList[i].m_iID)
                    {
                        bAdd = true;
                        break;
                    }
                }
                if(bAdd)
                {
                    continue;
                }
                // Only the level-1 row's conditions decide the unlock.
                BuildingLevelDataNode _BuildingLevelDataNode = Game.BuildingData.m_BuildingGroupList[i].m_LevelDataNodeList[0];
                    //檢查lock狀態,有未達成條件
                bool bLock = BuildingLockCheck(_BuildingLevelDataNode);
                // BuildingLockCheck returns true when every condition is met, so true here means
                // the building unlocks.
                if(bLock)
                {
                    // Build type 1 buildings are also recorded as the latest map building.
                    if (_BuildingLevelDataNode.m_iBuildType == 1)
                    {
                        m_iMapBuildingID = Game.BuildingData.m_BuildingGroupList[i].m_iID;
                    }
                    BuildingDataNode _BuildingDataNode = new BuildingDataNode();
                    _BuildingDataNode.m_iID = Game.BuildingData.m_BuildingGroupList[i].m_iID;
                    _BuildingDataNode.m_iLv = 1;
                    _BuildingDataNode.m_bOpen = true;
                    _BuildingDataNode.m_iType = Game.BuildingData.m_BuildingGroupList[i].m_iType;
                    _BuildingDataNode.m_strName = Game.BuildingData.m_BuildingGroupList[i].m_strName;

                    m_BuildingDataList.Add(_BuildingDataNode);
                    // Saves after each unlock, so several unlocks in one pass save several times.
                    CSaveLoadData.SaveBuildingData();
                    //===============
                    Game.TrackManager.UpdateBuildingLevel(_BuildingDataNode.m_iID, _BuildingDataNode.m_iLv);
                }
            }
        }
        #endregion

        /// <summary>
        /// 取得職業章節編號Index
        /// </summary>
        public int GetChapterIndex(int iJob, int iChapterId)
        {
            // Job 0–3 selects a chapter table and returns the position of iChapterId in it; job 4
            // returns a chapter id rather than a position.
            int[] _aiID = null;
            if (iJob == 0)
            {
                _aiID = m_aiChapterID1;
            }
            else if (iJob == 1)
            {
                _aiID = m_aiChapterID2;
            }
            else if (iJob == 2)
            {
                _aiID = m_aiChapterID3;
            }
            else if (iJob == 3)
            {
                // For job 3 the shuttle flag switches to the table whose last entry is 622.
                if (m_iShuttle == 1)
                {
                    _aiID = m_aiChapterID5;

                }
                else
                {
                    _aiID = m_aiChapterID4;
                }
            }

            // Job 4 returns chapter 711 with the shuttle and 511 without it.
            if (iJob == 4)
            {
                if (m_iShuttle == 1)
                {
                    return m_iLastChapterIDA;
                }
                else
                {
                    return m_iLastChapterIDB;
                }

            }
            else
            {
                // Example: job 1 with chapter 221 returns 2. An id not in the table returns 0.
                for (int i = 0; i < _aiID.Length; i++)
                {
                    if (_aiID[i] == iChapterId)
                    {
                        return i;
                    }
                }
            }
            return 0;
        }
        /// <summary>
        /// 取得職業章節編號
        /// </summary>
        public int GetChapterID(int iJob, int iIndex)
        {
            // Inverse of GetChapterIndex for jobs 0–3. For example, job 0 with index 3 gives 122;
            // the same shuttle switch applies to job 3.
            int[] _aiID = null;
            if (iJob == 0)
            {
                _aiID = m_aiChapterID1;
            }
            else if (iJob == 1)
            {
                _aiID = m_aiChapterID2;
            }
            else if (iJob == 2)
            {
                _aiID = m_aiChapterID3;
            }
            else if (iJob == 3)
            {
                if (m_iShuttle == 1)
                {
                    _aiID = m_aiChapterID5;

                }
                else
                {
                    _aiID = m_aiChapterID4;
                }
            }
            // iIndex must be 0–3.
            return _aiID[iIndex];
        }
        /// <summary>
        /// 取得職業章節總完成度
        /// </summary>
        /// <param name="iJob"></param>
        /// <returns></returns>
        public float GetCharacterChapterSchedule(int iJob)
        {
            // Jobs are numbered 1–4 here (1 is the first table), unlike GetChapterIndex, which
            // uses 0–3.
            int[] _aiID = null;
            if (iJob == 1)
            {
                _aiID = m_aiChapterID1;
            }
            else if (iJob == 2)
            {
                _aiID = m_aiChapterID2;
            }
            else if (iJob == 3)
            {
                _aiID = m_aiChapterID3;
            }
            else if (iJob == 4)
            {
                _aiID = m_aiChapterID4;
            }
            float _fPercent = 0;
            //取得關卡完成度
            for (int i = 0; i < _aiID.Length; i++)
            {
                _fPercent += GetChapterSchedule(_aiID[i]) * 100;
            }
            // Returns 0–100: the mean of four chapter completions. For example, 100, 100, 50 and 0
            // give 62.5.
            _fPercent /= _aiID.Length;
            return _fPercent;
        }
        //角色建築檢查
        private void CharBuildingCheck(int iJob)
        {
            // Raises a character's type 2 building to the level that the character's chapter
            // completion has unlocked.
            for (int i = 0; i < m_BuildingDataList.Count; i++)
            {
                // Only type 2 buildings for which CheckLv returns false are considered.
                if (m_BuildingDataList[i].m_iType == 2 && !Game.BuildingData.CheckLv(m_BuildingDataList[i].m_iID, m_BuildingDataList[i].m_iLv))
                {
                    BuildingGroupNode _BuildingGroupNode = Game.BuildingData.GetBuildingGroupNode(m_BuildingDataList[i].m_iID);
                    //找出指定角色
                    if (iJob == _BuildingGroupNode.m_LevelDataNodeList[0].m_iBuildingValue)
                    {
                        // The first level row's building value names the job this building belongs
                        // to, numbered as in GetCharacterChapterSchedule.
                        int _iCount = 0;
                        float _fComplete = GetCharacterChapterSchedule(iJob);
                        for (int j = 0; j < _BuildingGroupNode.m_LevelDataNodeList.Count; j++)
                        {
                            // The first row whose unlock completion exceeds the current completion
                            // gives the target level. For example, with thresholds 0, 25, 50, 75
                            // and 62.5 complete, the 75 row is used.
                            if (_BuildingGroupNode.m_LevelDataNodeList[j].m_iUnlockComplete > _fComplete)
                            {
                                _iCount = _BuildingGroupNode.m_LevelDataNodeList[j].m_iLevel - m_BuildingDataList[i].m_iLv;
                                break;
                            }
                            else if (j == _BuildingGroupNode.m_LevelDataNodeList.Count - 1)
                            {
                                // At the last row, the target is the last level once completion
                                // exceeds the row before it.
                                if(_fComplete > _BuildingGroupNode.m_LevelDataNodeList[j - 1].m_iUnlockComplete)
                                {
                                    _iCount = _BuildingGroupNode.m_LevelDataNodeList[j].m_iLevel - m_BuildingDataList[i].m_iLv;
                                }
                            }
                        }
                        // The gap is closed one level at a time through BuildingUpData, so each
                        // step runs its unlock, achievement and tracking work. A zero or negative
                        // gap does nothing.
                        if (_iCount != 0)
                        {
                            for (int j = 0; j < _iCount; j++)
                            {
                                BuildingUpData(m_BuildingDataList[i].m_iID);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 檢查建造條件
        /// </summary>
        /// <param name="_BuildingLevelDataNode"></param>
        /// <returns></returns>
        bool BuildingLockCheck(BuildingLevelDataNode _BuildingLevelDataNode)
        {
            // Returns true when all three comma lists are satisfied: stages passed, owned
            // buildings at their required levels, and movie events watched.
            string[] _astr;
            string[] _astrLv;
            //關卡
            bool _bCheck = true;
            // Every entry is parsed as an int; "0" entries are skipped.
            _astr = _BuildingLevelDataNode.m_strLockStage.Split(',');
            for (int i = 0; i < _astr.Length; i++)
            {
                // The flag is tested at the top of each pass, so a failure on the last entry of
                // one list ends the check on the next list's first pass or at the final return.
                if (!_bCheck)
                {
                    return _bCheck;
                }
                if (int.Parse(_astr[i]) == 0)
                {
                    continue;
                }
                _bCheck = CheckFrontStage(int.Parse(_astr[i]));
            }
            //建築物
            _astr = _BuildingLevelDataNode.m_strLockBuilding.Split(',');
            // Building ids and required levels are parallel lists matched by position. For
            // example, "100,200" with "3,1" needs building 100 at level 3 or above.
            _astrLv = _BuildingLevelDataNode.m_strLockLv.Split(',');
            for (int i = 0; i < _astr.Length; i++)
            {
                if (!_bCheck)
                {
                    return _bCheck;
                }
                if (int.Parse(_astr[i]) == 0)
                {
                    continue;
                }
                for (int j = 0; j < m_BuildingDataList.Count; j++)
                {
                    // A required building that is not owned does not fail the check; only owned
                    // ones are compared.
                    if (int.Parse(_astr[i]) == m_BuildingDataList[j].m_iID)
                    {
                        // Fails when an owned building is below its required level.
                        if (int.Parse(_astrLv[i]) > m_BuildingDataList[j].m_iLv)
                        {
                            _bCheck = false;
                        }
                    }
                }
            }
            //動畫事件
            _astr = _BuildingLevelDataNode.m_strLockMovie.Split(',');
            for (int i = 0; i < _astr.Length; i++)
            {
                if (!_bCheck)
                {
                    return _bCheck;
                }
                if (int.Parse(_astr[i]) == 0)
                {
                    continue;
                }
                // Movie ids are parsed only to test for "0"; the match itself is by string.
                if (!CheckMovieEvent(_astr[i]))
                {
                    _bCheck = false;
                }
            }
            return _bCheck;
        }
        /// <summary>
        /// Index 0–2 reads the chapter's three reward flags; any other index or unknown chapter
        /// returns false.
        /// </summary>
        public bool GetRewardCheck(int iChapterID, int iIndex)
        {
            for (int i = 0; i < m_ChapterScheduleNodeList.Count; i++)
            {
                if (m_ChapterScheduleNodeList[i].m_iChapterID == iChapterID)
                {
                    if (iIndex == 0)
                    {
                        return m_ChapterScheduleNodeList[i].m_bReward1;
                    }
                    else if(iIndex == 1)
                    {
                        return m_ChapterScheduleNodeList[i].m_bReward2;
                    }
                    else if (iIndex == 2)
                    {
                        return m_ChapterScheduleNodeList[i].m_bReward3;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Returns the chapter's schedule node or null; the node is the live one, not a copy.
        /// </summary>
        public ChapterScheduleNode GetChapterScheduleNode(int iChapterID)
        {
            for (int i = 0; i < m_ChapterScheduleNodeList.Count; i++)
            {
                if (m_ChapterScheduleNodeList[i].m_iChapterID == iChapterID)
                {
                    return m_ChapterScheduleNodeList[i];
                }
            }
            return null;
        }
        /// <summary>
        /// Marks reward 0–2 as claimed; nothing is saved here.
        /// </summary>
        public void GetReward(int iChapterID, int iIndex)
        {
            for (int i = 0; i < m_ChapterScheduleNodeList.Count; i++)
            {
                if (m_ChapterScheduleNodeList[i].m_iChapterID == iChapterID)
                {
                    if (iIndex == 0)
                    {
                        m_ChapterScheduleNodeList[i].m_bReward1 = true;
                    }
                    else if (iIndex == 1)
                    {
                        m_ChapterScheduleNodeList[i].m_bReward2 = true;
                    }
                    else if (iIndex == 2)
                    {
                        m_ChapterScheduleNodeList[i].m_bReward3 = true;
                    }
                }
            }
        }

		/// <summary>
		/// 取得關卡資料
		/// </summary>
		/// <param name="iStageID"></param>
		/// <returns></returns>
		public StageScheduleNode GetStageData(int iStageID)
		{
            // Returns the live saved node for the stage or null, unlike GetPlayStageData, which
            // builds a working copy.
            for (int i = 0; i < m_StageScheduleNodeList.Count; i++)
			{
                if (m_StageScheduleNodeList[i].m_iStageID == iStageID)
				{
                    return m_StageScheduleNodeList[i];
				}
			}
			return null;
		}
		/// <summary>
		/// 檢查角色裝備技能
		/// </summary>
		public void CheckEquipAbility()
		{
			// Recomputes the equipment specials of the active character from its four slots.
			CharacterBaseNode _CharacterBaseNode = GetChar();

			//清空裝備技能
			m_iAddBuffTime = 0;
			// All specials are cleared first, so an unequipped item's effect is gone after this
			// call.
			m_fAdditionalHP = 0;
			m_iAddGoldReward = 0;
			m_iAdditionalExp = 0;
			m_iAdditionalMoney = 0;
			m_bCantDeBuff = false;
			m_iComboHp = 0;
			m_iReplyHp = 0;
			m_iComboMp = 0;
			m_iReplyMp = 0;
			m_bCantMeetMonster = false;
			m_bCantKoDown = false;
			// Each slot's special overwrites its field, so with two items of the same special the
			// later slot wins.
			for (int i = 0; i < 4; i++)
			{
				int iIndex = -1;
				if (i == 0)
				{
					iIndex = _CharacterBaseNode.m_iEquipSlot1;
				}
				else if (i == 1)
				{
					iIndex = _CharacterBaseNode.m_iEquipSlot2;
				}
				else if (i == 2)
				{
					iIndex = _CharacterBaseNode.m_iEquipSlot3;
				}
				else if (i == 3)
				{
					iIndex = _CharacterBaseNode.m_iEquipSlot4;
				}
				SetEquipAbility(iIndex);
			}

		}
		/// <summary>
		/// 設置裝備技能
		/// </summary>
		void SetEquipAbility(int iIndex)
		{
			// -1 is an empty slot.
			if (iIndex == -1)
			{
				return;
			}
			ItemDataNode _ItemDataNode = m_EquippackList[iIndex].m_ItemDataNode;

			// Special 0 means the item has no special ability.
			if (_ItemDataNode.m_iSpecial == 0)
			{
				return;
			}

			if (_ItemDataNode.m_iSpecial == 1)
			{
				m_iAddBuffTime = _ItemDataNode.m_SpecialValueList[0];
			}
			else if (_ItemDataNode.m_iSpecial == 2)
			{
				// Stored as a fraction (50 becomes 0.5); Update multiplies the illusion drain by
				// it, so 0.5 halves the drain.
				m_fAdditionalHP = _ItemDataNode.m_SpecialValueList[0] / 100f;
			}
			else if (_ItemDataNode.m_iSpecial == 3)
			{
				m_iAddGoldReward = _ItemDataNode.m_SpecialValueList[0];
			}
			else if (_ItemDataNode.m_iSpecial == 4)
			{
				m_iAdditionalExp = _ItemDataNode.m_SpecialValueList[0];
			}
			else if (_ItemDataNode.m_iSpecial == 5)
			{
				m_iAdditionalMoney = _ItemDataNode.m_SpecialValueList[0];
			}
			else if (_ItemDataNode.m_iSpecial == 6)
			{
				m_bCantDeBuff = true;
			}
			else if (_ItemDataNode.m_iSpecial == 7)
			{
				// Specials 7 and 8 carry two values: the combo restore amount and the amount
				// shown.
				m_iComboHp = _ItemDataNode.m_SpecialValueList[0];
				m_iReplyHp = _ItemDataNode.m_SpecialValueList[1];
			}
			else if (_ItemDataNode.m_iSpecial == 8)
			{
				m_iComboMp = _ItemDataNode.m_SpecialValueList[0];
				m_iReplyMp = _ItemDataNode.m_SpecialValueList[1];
			}
			else if (_ItemDataNode.m_iSpecial == 9)
			{
				m_bCantMeetMonster = true;
			}
			else if (_ItemDataNode.m_iSpecial == 10)
			{
				m_bCantKoDown = true;
			}


		}

		/// <summary>
		/// 進入關卡取資料
		/// </summary>
		/// <param name="iStageID"></param>
		public void GetPlayStageData(int iStageID)
		{
            // Builds m_StageScheduleNode as a working copy of the saved stage, so progress made
            // during play reaches the saved list only in SaveStageSchedule.
            for (int i = 0; i < m_StageScheduleNodeList.Count; i++)
			{
                if (m_StageScheduleNodeList[i].m_iStageID == iStageID)
				{
                    // A fresh node with freshly copied checkpoints keeps the saved node untouched
                    // while AddStageSchedule changes the copy.
                    m_StageScheduleNode = new StageScheduleNode();
					m_StageScheduleNode.m_iStageID = iStageID;
					// The boss id starts at 0 here; SaveStageSchedule only handles bosses and
					// illustrations when it is nonzero by then.
					m_StageScheduleNode.m_iBossID = 0;
                    m_StageScheduleNode.m_fSchedule = m_StageScheduleNodeList[i].m_fSchedule;
                    m_StageScheduleNode.m_iTreasureBoxID1 = m_StageScheduleNodeList[i].m_iTreasureBoxID1;
                    m_StageScheduleNode.m_iAmount1 = m_StageScheduleNodeList[i].m_iAmount1;
                    m_StageScheduleNode.m_iTreasureBoxID2 = m_StageScheduleNodeList[i].m_iTreasureBoxID2;
                    m_StageScheduleNode.m_iAmount2 = m_StageScheduleNodeList[i].m_iAmount2;
                    m_StageScheduleNode.m_iTreasureBoxID3 = m_StageScheduleNodeList[i].m_iTreasureBoxID3;
                    m_StageScheduleNode.m_iAmount3 = m_StageScheduleNodeList[i].m_iAmount3;
                    // An unknown stage id leaves the previous working node in place.
                    for (int j = 0; j < m_StageScheduleNodeList[i].m_ScheduleNodeList.Count; j++)
					{
						ScheduleNode _ScheduleNode = new ScheduleNode();
                        _ScheduleNode.m_iIndex = m_StageScheduleNodeList[i].m_ScheduleNodeList[j].m_iIndex;
                        _ScheduleNode.m_bCheckPoint = m_StageScheduleNodeList[i].m_ScheduleNodeList[j].m_bCheckPoint;
						m_StageScheduleNode.m_ScheduleNodeList.Add(_ScheduleNode);
					}
				}
			}
		}
		/// <summary>
		/// 跟新進度
		/// </summary>
		/// <param name="iIndex"></param>
		/// <param name="fSchedule"></param>
		public void AddStageSchedule(int iIndex, float fSchedule)
		{
			// Adds a checkpoint's progress once. For example, index 2 worth 25 adds 25 on the
			// first call; a second call for index 2 adds nothing.
			for (int i = 0; i < m_StageScheduleNode.m_ScheduleNodeList.Count; i++)
			{
				if (m_StageScheduleNode.m_ScheduleNodeList[i].m_iIndex == iIndex)
				{
					// A checkpoint already ticked adds nothing again.
					if (!m_StageScheduleNode.m_ScheduleNodeList[i].m_bCheckPoint)
					{
						m_StageScheduleNode.m_ScheduleNodeList[i].m_bCheckPoint = true;
						m_StageScheduleNode.m_fSchedule += fSchedule;
					}
				}
			}
		}
        /// <summary>
        /// 檢查是否取得貼貼
        /// </summary>
        /// <param name="iIndex"></param>
        /// <returns></returns>
        public bool CheckGetCat(int iIndex)
        {
            // True when this cat index is already collected.
            for (int i = 0; i < m_CatList.Count; i++)
            {
                if (m_CatList[i] == iIndex)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// 設置取得貓咪數據
        /// </summary>
        public void SetGetCatData()
        {
            // Adds the cat number picked up in the stage once.
            bool bAdd = false;
            for (int i = 0; i < m_CatList.Count; i++)
            {
                if (m_CatList[i] == m_iGetCatNumber)
                {
                    bAdd = true;
                }
            }
            if (!bAdd)
            {
                m_CatList.Add(m_iGetCatNumber);
            }
        }

        /// <summary>
        /// 離開關卡存進度
        /// </summary>
        public void SaveStageSchedule()
		{
			//重置遊戲中計算資料
			StartCoroutine(ReSetStageItem());
			// The item coroutine started just above has already run: StartCoroutine runs its body
			// up to the yield, so reserved items are deducted and rewards added before anything
			// below. _bReSet notes that C002 has to be swapped out at the end.
			bool _bReSet = false;
			// Clearing stage 41103 opens the cloud city and the nothingness state, sets map
			// building 1700, and strips C002's equipment and battle items.
			if(GameGlobal.m_iStageID == 41103)
			{
				m_Instance.m_iOpenCloud = 1;
				m_iNothingnessStatus = 1;
				m_iMapBuildingID = 1700;


				CharacterBaseNode _CharacterBaseNode;
				// C002 must be owned by the time this stage is cleared.
				_CharacterBaseNode = GetChar("C002");
				_CharacterBaseNode.m_iBattleItem1 = -1;
				_CharacterBaseNode.m_iBattleItem2 = -1;
                _CharacterBaseNode.m_iEquipSlot1 = -1;
                _CharacterBaseNode.m_iEquipSlot2 = -1;
                _CharacterBaseNode.m_iEquipSlot3 = -1;
                _CharacterBaseNode.m_iEquipSlot4 = -1;
                _bReSet = true;
			}
			else if(GameGlobal.m_iStageID == 50003)
			{
				// Stage 50003 opens the cloud city, the tower and the shuttle, clears nothingness
				// and sets map building 1600; the shuttle flag changes which chapter table job 3
				// uses.
				m_Instance.m_iOpenCloud = 1;
				m_iNothingnessStatus = 0;
				m_iTowerStatus = 1;
				m_iShuttle = 1;
                m_iMapBuildingID = 1600;
            }
			else if(GameGlobal.m_iStageID == 61103)
			{
				// Stage 61103 opens the cloud city and nothingness and sets map building 1700
				// without touching characters.
				m_Instance.m_iOpenCloud = 1;
                m_iNothingnessStatus = 1;
				m_iMapBuildingID = 1700;
            }
			// New characters and character flags are unlocked before the save, so
			// AddCharacterData's own save and the saves below include them.
			CheckCharOpen();
            //=====================================================================
            StageDataNode _StageDataNode = Game.StageData.GetStageDataNode(m_StageScheduleNode.m_iStageID);

            
            // Merges the working copy into the saved node for this stage id.
            for (int i = 0; i < m_StageScheduleNodeList.Count; i++)
			{
                if (m_StageScheduleNodeList[i].m_iStageID != m_StageScheduleNode.m_iStageID)
				{
                    continue;
				}
				// _bUpLoad marks a first clear.
				bool _bUpLoad = false;
                if (!m_StageScheduleNodeList[i].m_bPass)
				{
                    m_StageScheduleNodeList[i].m_bPass = true;
                    _bUpLoad = true;
				}
                // Progress is overwritten with the working value, not maxed with the saved one.
                m_StageScheduleNodeList[i].m_fSchedule = m_StageScheduleNode.m_fSchedule;
				//=====================================================Boss洽處學習
				if(m_StageScheduleNode.m_iBossID != 0)
				{
                    // A boss counts as learned only the first time it is beaten, and only when the
                    // active character's number matches the stage's character from the stage data.
                    if (m_StageScheduleNodeList[i].m_iBossID == m_StageScheduleNode.m_iBossID && !m_StageScheduleNodeList[i].m_bBoss)
                    {
                        // UserCharID is the last digit of the active id, so C003 gives 3.
                        if(UserCharID == Game.StageData.GetCharacterName(m_StageScheduleNode.m_iStageID))
                        {
                            m_StageScheduleNodeList[i].m_bBoss = true;
                            // Learning the boss adds 10 progress; for example, 90 becomes 100.
                            m_StageScheduleNodeList[i].m_fSchedule += 10f;
                        }
                      
					}
                    // The boss-kill achievement is skipped when an item was used, and that use
                    // flag is consumed here instead.
                    if (!GameGlobal.m_bUseItem)
                    {
                        CheckAchievement(1, 5, string.Empty, m_StageScheduleNodeList[i].m_iBossID, 1);
                    }
                    else
					{
						GameGlobal.m_bUseItem = false;
					}

				}
				//=====================================================
                if(m_StageScheduleNodeList[i].m_fSchedule == 100)
                {
                    // Reaching exactly 100 rechecks the normal (type 0) or hunting (type 1)
                    // stage-count achievements.
                    if(m_StageScheduleNodeList[i].m_iStageType == 0)
                    {
                        CheckAchievement(1, 7, string.Empty, 0, 0);
                    }
                    else if(m_StageScheduleNodeList[i].m_iStageType == 1)
                    {
                        CheckAchievement(1, 8, string.Empty, 0, 0);
                    }            
                }
                // Copies checkpoint flags back by checkpoint index.
                for (int j = 0; j < m_StageScheduleNodeList[i].m_ScheduleNodeList.Count; j++)
				{
					for (int k = 0; k < m_StageScheduleNode.m_ScheduleNodeList.Count; k++)
					{
                        if (m_StageScheduleNodeList[i].m_ScheduleNodeList[j].m_iIndex == m_StageScheduleNode.m_ScheduleNodeList[k].m_iIndex)
						{
                            m_StageScheduleNodeList[i].m_ScheduleNodeList[j].m_bCheckPoint = m_StageScheduleNode.m_ScheduleNodeList[k].m_bCheckPoint;
							break;
						}
					}
				}

				//======取得Boss生物圖鑑
				if(m_StageScheduleNode.m_iBossID != 0)
				{
					for (int j = 0; j < m_IllustrationsList.Count; j++)
					{
						// Boss ids above a million share the illustration of their remainder
						// (1622399 becomes 622399), and 622399 and 1622399 both map to 422399.
						int iBossID = m_StageScheduleNode.m_iBossID % 1000000;
						if(m_StageScheduleNode.m_iBossID == 622399 || m_StageScheduleNode.m_iBossID == 1622399)
						{
							iBossID = 422399;
						}
						if (m_IllustrationsList[j].m_iID == iBossID)
						{
							bool _bUploadIllustrations = false;
							// The first meeting marks the boss as encountered.
							if (!m_IllustrationsList[j].m_bEncounter)
							{
								m_IllustrationsList[j].m_bEncounter = true;
								_bUploadIllustrations = true;
							}
							// Opening needs the global open-illustration flag, which is consumed
							// here.
							if (!m_IllustrationsList[j].m_bOpen && GameGlobal.m_bOpenBossIllustration)
							{
								m_IllustrationsList[j].m_bOpen = true;
								_bUploadIllustrations = true;
								GameGlobal.m_bOpenBossIllustration = false;
							}
							// Any change raises the new-illustration indicator and rechecks the
							// opened-illustration count achievement.
							if (_bUploadIllustrations)
							{
								m_iNewIllustrations = 1;
								CheckAchievement(3, 13, string.Empty, 0, 0);
							}
						}
						//特殊降臨Boss取得圖鑑檢查
						if (iBossID == 711399)
						{
							// Beating 711399 also opens illustration 511399 while the open flag is
							// set, as ReSetIllustrationsData does.
							if (m_IllustrationsList[j].m_iID == 511399)
							{
								if (!m_IllustrationsList[j].m_bOpen && GameGlobal.m_bOpenBossIllustration)
								{
									m_IllustrationsList[j].m_bOpen = true;
								}
							}
						}
					}
				}
                //======貓咪=============
                if (m_iGetCatNumber != 0)
                {
                    // A cat picked up in the stage is recorded.
                    SetGetCatData();
                }

                //=========首次通關紀錄============
                if (_bUpLoad)
				{
                    // First clears are reported separately from the progress update.
                    Game.TrackManager.UpdateStageFirstClear (m_StageScheduleNodeList[i].m_iStageID, m_StageScheduleNodeList[i].m_iStageType);
				}
                Game.TrackManager.UpdateStageSchedule (m_StageScheduleNodeList[i].m_iStageID, m_StageScheduleNodeList[i].m_iStageType, m_StageScheduleNodeList[i].m_fSchedule);

				//累積統計通關數
				m_Instance.m_iStagePassCount++;
				Game.TrackManager.CheckAndUpdatePlayerStagePassCount(m_Instance.m_iStagePassCount);
			}

			// Chapter handling runs only for stages that belong to a chapter.
			if (_StageDataNode.m_iChapterID != 0)
			{
                // Job number is the hundreds digit; for example, 212 gives job 2.
                int _iJobID = _StageDataNode.m_iChapterID / 100;
				int _iNext = 0;
				// On a first chapter clear, the next chapter is worked out and the zone to open is
				// taken from the stage data.
				if (!CheckChapter(_StageDataNode.m_iChapterID))
				{
					PassChapter(_StageDataNode.m_iChapterID);
					m_iOpenZoneID = _StageDataNode.m_iOpenZoneID;
					// Clearing chapter 511 writes 622 into slot 3 of the leave list. Its job
					// number 5 skips the slot write below.
					if (_StageDataNode.m_iChapterID == 511)
					{
						m_LeaveChapterIDList[3] = 622;
					}
					else
					{
                        //開啟區域
                        if (_StageDataNode.m_iChapterID % 10 == 1)
                        {
                            // A chapter ending in 1 leads to the one after it: 111 leads to 112.
                            _iNext = _StageDataNode.m_iChapterID + 1;
                        }
                        else if (_StageDataNode.m_iChapterID % 10 == 2)
                        {
                            // A chapter ending in 2 with tens digit 2 or more, such as 122, stays
                            // itself.
                            if ((_StageDataNode.m_iChapterID % 100) > 20)
                            {
                                _iNext = _StageDataNode.m_iChapterID;
                            }
                            else
                            {
                                // Otherwise a chapter ending in 2 moves on by 9: 112 leads to 121.
                                // A chapter ending in any other digit leaves _iNext at 0.
                                _iNext = _StageDataNode.m_iChapterID + 9;
                            }
                        }
                    }
				}
				else
				{
					// An already cleared chapter keeps the player in that chapter.
					_iNext = _StageDataNode.m_iChapterID;
				}
				// Jobs 1–4 store their next chapter in leave-list slots 0–3.
				if (_iJobID <= 4)
				{
					m_LeaveChapterIDList[_iJobID - 1] = _iNext;
				}
			}


            // Stage passes may meet building locks, so new buildings are unlocked before saving.
            BuildingOpenCheck();
            // Uses the global chapter id, not the stage's, to pick the character whose building is
            // raised.
            CharBuildingCheck(GameGlobal.m_iChapterID/100);
			// After stage 41103, an active C002 is swapped back to C001.
			if(_bReSet && m_strUseCharID.Equals("C002"))
			{
                m_strUseCharID = "C001";
            }
			//=================================================================
			CSaveLoadData.SaveBasisData();
			// Every save section is written, with the interactive manager's changes last.
			CSaveLoadData.SaveBackpackData();
			CSaveLoadData.SaveBuildingData();
            CSaveLoadData.SaveChapterScheduleData();
            CSaveLoadData.SaveStageScheduleData();
			CSaveLoadData.SaveCharacterData();
			CSaveLoadData.SaveEquippackData();
			CSaveLoadData.SaveLeaveChapterIDData();
            CSaveLoadData.SaveIllustrationsData();
            CSaveLoadData.SaveMovieEventData();
            CSaveLoadData.SaveAchievementData();
            CSaveLoadData.SaveCatData();
            MonoSingletonA<InteractiveManager>.Inst.SaveInteractiveModifyData();
		}

		private void CheckCharOpen()
		{
			// Formula 10 holds stage ids: clearing them adds characters, turns on UI features, or
			// allows each character's unreal form.
			FormulaDataNode _FormulaDataNode = Game.FormulaData.GetFormulaDataNode(10);
			string _strID = string.Empty;
			int iMaxCharCount = 4;
			//最大角色=4
			if (m_CharList.Count != iMaxCharCount)
			{
				// Params 3, 5 and 7 add C002, C003 and C004; this is skipped once four characters
				// are owned.
				if (GameGlobal.m_iStageID == (int)_FormulaDataNode.m_ParamList[3])
				{
					_strID = "C002";
					AddCharacterData(_strID);
				}
				if (GameGlobal.m_iStageID == (int)_FormulaDataNode.m_ParamList[5])
				{
					_strID = "C003";
					AddCharacterData(_strID);
				}
				if (GameGlobal.m_iStageID == (int)_FormulaDataNode.m_ParamList[7])
				{
					_strID = "C004";
					AddCharacterData(_strID);
				}
			}

            // Params 0 and 1 turn on the skill and weapon UI flags, only from 0 to 1.
            if (GameGlobal.m_iStageID == (int)_FormulaDataNode.m_ParamList[0] && m_iUISkillType == 0)
			{
				m_iUISkillType = 1;
			}
            if (GameGlobal.m_iStageID == (int)_FormulaDataNode.m_ParamList[1] && m_iUIWeaponType == 0)
			{
				m_iUIWeaponType = 1;
			}

            // Params 2, 4, 6 and 8 allow the unreal form for C001 to C004; that character must
            // already be owned.
            if (GameGlobal.m_iStageID == (int)_FormulaDataNode.m_ParamList[2])
			{
				//第一個角色打通末世
				_strID = "C001";
				CharacterBaseNode _CharacterBaseNode = GetChar(_strID);
				if (!_CharacterBaseNode.m_bCanUnreal)
				{
					_CharacterBaseNode.m_bCanUnreal = true;
				}
			}
            if (GameGlobal.m_iStageID == (int)_FormulaDataNode.m_ParamList[4])
			{
				//第二個角色打通末世
				_strID = "C002";
				CharacterBaseNode _CharacterBaseNode = GetChar(_strID);
				if (!_CharacterBaseNode.m_bCanUnreal)
				{
					_CharacterBaseNode.m_bCanUnreal = true;
				}
			}
            if (GameGlobal.m_iStageID == (int)_FormulaDataNode.m_ParamList[6])
			{
				//第三個角色打通末世
				_strID = "C003";
				CharacterBaseNode _CharacterBaseNode = GetChar(_strID);
				if (!_CharacterBaseNode.m_bCanUnreal)
				{
					_CharacterBaseNode.m_bCanUnreal = true;
				}
			}
            if (GameGlobal.m_iStageID == (int)_FormulaDataNode.m_ParamList[8])
			{
				//第四個角色打通末世
				_strID = "C004";
				CharacterBaseNode _CharacterBaseNode = GetChar(_strID);
				if (!_CharacterBaseNode.m_bCanUnreal)
				{
					_CharacterBaseNode.m_bCanUnreal = true;
				}
			}
		}

		/// <summary>
		/// 取得關卡進度
		/// </summary>
		/// <param name="iChapterID"></param>
		/// <param name="iStageID"></param>
        public float GetStageSchedule(int iChapterID, int iStageID)
		{
            // Only iStageID is used for the lookup; unknown stages give 0.
            for(int i = 0; i < m_StageScheduleNodeList.Count; i++)
            {
                if(m_StageScheduleNodeList[i].m_iStageID == iStageID)
                {
                    return m_StageScheduleNodeList[i].m_fSchedule;
                }
            }
            return 0.0f;
		}

        #region 角色屬性
        /// <summary>
        /// 設置玩家屬性
        /// </summary>
        public void SetPlayerStatus()
        {
			// Rebuilds the active character's live stats. Base values plus permanent bonuses come
			// first, then the weapon, built buildings and equipment, and finally the carried stage
			// HP, MP, experience, buffs and debuff.
			CharacterBaseNode _CharacterBaseNode = GetChar(m_strUseCharID);
			// Both the character and its level row must exist.
			CharacterDataNode _CharacterDataNode = Game.LevelData.GetCharacterDataNode(m_strUseCharID, _CharacterBaseNode.m_iLevel);
            //角色基本值
            m_iMaxHp = _CharacterDataNode.m_iHP + _CharacterBaseNode.m_iAddHp;
            m_iMaxMp = _CharacterDataNode.m_iMP + _CharacterBaseNode.m_iAddMp;
            m_iAtk = _CharacterDataNode.m_iAtk + _CharacterBaseNode.m_iAddAtk;
            m_iDef = _CharacterDataNode.m_iDef + _CharacterBaseNode.m_iAddDef;
            m_iMAtk = _CharacterDataNode.m_iMAtk + _CharacterBaseNode.m_iAddMAtk;
            m_iMDef = _CharacterDataNode.m_iMDef + _CharacterBaseNode.m_iAddMDef;
            m_fCritRate = _CharacterDataNode.m_fCritRate + _CharacterBaseNode.m_fAddCritRate;

            //額外屬性
            m_iOtherAddDef = 0;
            // Defense extras and all buff bonuses restart from zero; attack extras are assigned
            // from the weapon below instead.
            m_iOtherAddMDef = 0;
            m_iBuffAddAtk = 0;
            m_iBuffAddMAtk = 0;
            m_iBuffAddDef = 0;
            m_iBuffAddMDef = 0;
            m_fBuffAddCritRate = 0;

            //武器
            WeaponDataNode _WeaponDataNode = Game.WeaponData.GetWeaponDataNodeByCharacter(_CharacterBaseNode);
            // A missing weapon row only logs, keeping the previous attack and crit extras.
            if(_WeaponDataNode == null)
            {
                Debug.LogError("抓不到武器資料");
            }
            else
            {
                m_iOtherAddAtk = _WeaponDataNode.Atk;
                m_iOtherAddMAtk = _WeaponDataNode.MAtk;
                m_fOtherAddCritRate = _WeaponDataNode.Crit;
            }
            // Built buildings add by type: 3 max HP, 4 max MP, 5 attack, 6 magic attack, 7
            // defense, 8 magic defense. For example, a level 2 type 3 building adds its second
            // row's value to max HP.
            for (int i = 0; i < m_BuildingDataList.Count; i++)
            {
                if (m_BuildingDataList[i].m_bBuild)
                {
                    BuildingGroupNode _BuildingGroupNode = Game.BuildingData.GetBuildingGroupNode(m_BuildingDataList[i].m_iID);
                    if (_BuildingGroupNode.m_iType == 3)
                    {
                        m_iMaxHp += _BuildingGroupNode.m_LevelDataNodeList[m_BuildingDataList[i].m_iLv - 1].m_iBuildingValue;
                    }
                    else if (_BuildingGroupNode.m_iType == 4)
                    {
                        m_iMaxMp += _BuildingGroupNode.m_LevelDataNodeList[m_BuildingDataList[i].m_iLv - 1].m_iBuildingValue;
                    }
                    else if (_BuildingGroupNode.m_iType == 5)
                    {
                        m_iOtherAddAtk += _BuildingGroupNode.m_LevelDataNodeList[m_BuildingDataList[i].m_iLv - 1].m_iBuildingValue;
                    }
                    else if (_BuildingGroupNode.m_iType == 6)
                    {
                        m_iOtherAddMAtk += _BuildingGroupNode.m_LevelDataNodeList[m_BuildingDataList[i].m_iLv - 1].m_iBuildingValue;
                    }
                    else if (_BuildingGroupNode.m_iType == 7)
                    {
                        m_iOtherAddDef += _BuildingGroupNode.m_LevelDataNodeList[m_BuildingDataList[i].m_iLv - 1].m_iBuildingValue;
                    }
                    else if (_BuildingGroupNode.m_iType == 8)
                    {
                        m_iOtherAddMDef += _BuildingGroupNode.m_LevelDataNodeList[m_BuildingDataList[i].m_iLv - 1].m_iBuildingValue;
                    }
                }
            }
            //裝備道具
            if (_CharacterBaseNode.m_iEquipSlot1 > -1)
            {
                // Type 0 only adds HP, MP, Def and MDef; the last argument is not used in that
                // case.
                SetEquipValue(0, _CharacterBaseNode.m_iEquipSlot1, 0);
            }
            if (_CharacterBaseNode.m_iEquipSlot2 > -1)
            {
                SetEquipValue(0, _CharacterBaseNode.m_iEquipSlot2, 1);
            }
            if (_CharacterBaseNode.m_iEquipSlot3 > -1)
            {
                SetEquipValue(0, _CharacterBaseNode.m_iEquipSlot3, 2);
            }
            if (_CharacterBaseNode.m_iEquipSlot4 > -1)
            {
                SetEquipValue(0, _CharacterBaseNode.m_iEquipSlot4, 3);
            }
			// Stage data for the active id must exist, or the next line fails.
			StageCharDataNode _StageCharDataNode = GetStageCharData(m_strUseCharID);
			// m_bMaxHPMP refills once and is cleared, so the next switch uses the carried values.
			if (_StageCharDataNode.m_bMaxHPMP)
			{
                m_iNowHp = m_iMaxHp;
                m_iNowMp = m_iMaxMp;
                _StageCharDataNode.m_bMaxHPMP = false;
			}
			else
			{
                // Carried HP and MP are used as they are; they are not clamped to the new max
                // here.
                m_iNowHp = _StageCharDataNode.m_iHp;
                m_iNowMp = _StageCharDataNode.m_iMp;
			}

			// Experience earned in the stage follows the character.
			m_iGetExp = _StageCharDataNode.m_iExp;
			
		    // Buffs are rebuilt from the character's carried list, sharing the same BuffNode
		    // objects.
		    m_BuffList.Clear();
		    m_ReMoveBuffList.Clear();
		    for (int i = 0; i < _StageCharDataNode.m_BuffNodeList.Count; i++)
		    {
		        BuffNode _BuffNode = _StageCharDataNode.m_BuffNodeList[i];
		        // Timers restart from now with the remaining duration. For example, 4 s left at
		        // time 100 ends at 104.
		        _BuffNode.m_fNowTime = Time.time;
		        _BuffNode.m_fEndTime = Time.time + _BuffNode.m_fSurplusTime;
		        // Stat buffs 3–7 reassert their bonus; the value is assigned, so the last buff of
		        // a type wins.
		        if (_BuffNode.m_iAddType == 3)
		        {
		            m_iBuffAddAtk = _BuffNode.m_iAddValue;
		        }
		        else if (_BuffNode.m_iAddType == 4)
		        {
		            m_iBuffAddMAtk = _BuffNode.m_iAddValue;
		        }
		        else if (_BuffNode.m_iAddType == 5)
		        {
		            m_iBuffAddDef = _BuffNode.m_iAddValue;
		        }
		        else if (_BuffNode.m_iAddType == 6)
		        {
		            m_iBuffAddMDef = _BuffNode.m_iAddValue;
		        }
		        else if (_BuffNode.m_iAddType == 7)
		        {
		            m_fBuffAddCritRate = _BuffNode.m_fAddValue;
		        }
		        m_BuffList.Add(_BuffNode);
		    }
            // The carried debuff becomes current, with its timer rebased the same way.
            m_DeBuffNode = _StageCharDataNode.m_DeBuffNode;
		    if (m_DeBuffNode != null)
		    {
		        m_DeBuffNode.m_fNowTime = Time.time;
		        m_DeBuffNode.m_fEndTime = Time.time + m_DeBuffNode.m_fSurplusTime;
		    }
        }
		/// <summary>
		/// 角色能力值增加
		/// </summary>
		/// <param name="strID"></param>
		/// <param name="iType"></param>
		/// <param name="iValue"></param>
		/// <param name="fValue"></param>
		public void AddPlayerStatus(string strID, int iType, int iValue, float fValue)
		{
			// Adds a permanent bonus by type 1–7; type 7 uses fValue and the others use iValue.
			// The character must be owned.
			CharacterBaseNode _CharacterBaseNode = GetChar(strID);
			if (iType == 1)
			{
				_CharacterBaseNode.m_iAddHp += iValue;
			}
			else if (iType == 2)
			{
				_CharacterBaseNode.m_iAddMp += iValue;
			}
			else if (iType == 3)
			{
				_CharacterBaseNode.m_iAddAtk += iValue;
			}
			else if (iType == 4)
			{
				_CharacterBaseNode.m_iAddMAtk += iValue;
			}
			else if (iType == 5)
			{
				_CharacterBaseNode.m_iAddDef += iValue;
			}
			else if (iType == 6)
			{
				_CharacterBaseNode.m_iAddMDef += iValue;
			}
			else if (iType == 7)
			{
				// Live stats change only when SetPlayerStatus next runs.
				_CharacterBaseNode.m_fAddCritRate += fValue;
			}
		}
        #endregion

        #region Character Func

        /// <summary>
        /// 設置目前使用角色
        /// </summary>
        /// <param name="strCharID"></param>
        public void SetUseChar(string strCharID)
        {
            // Selecting the current character does nothing.
            if (m_strUseCharID.Equals(strCharID))
            {
                return;
            }
            m_strUseCharID = strCharID;
            // Stats are rebuilt immediately; the new character's stage data must exist.
            SetPlayerStatus();
        }
        /// <summary>
        /// 抓目前使用角色資料
        /// </summary>
        public CharacterBaseNode GetChar()
        {
            // Shortcut for the active character.
            return GetChar(m_strUseCharID);
        }
        /// <summary>
        /// 抓指定角色資料
        /// </summary>
        /// <returns></returns>
        public CharacterBaseNode GetChar(string strCharID)
        {
            // Linear search by id; returns null when the character is not owned.
            for (int i = 0; i < m_CharList.Count; i++)
            {
                if (m_CharList[i].m_strCharID.Equals(strCharID))
                {
                    return m_CharList[i];
                }
            }
            return null;
        }
        /// <summary>
        /// 計算裝備屬性
        /// </summary>
        /// <param name="iType">0增加,1裝備,2卸下,3替換</param>
        /// <param name="iSlot">裝備類型</param>
        /// <param name="iIndex">裝備欄位</param>
        public void SetEquipValue(int iType, int iSlot, int iIndex)
        {
			// Out-of-range slots and slots with no item data are ignored.
			if (iSlot < 0)
			{
				return;
			}
			if (iSlot >= m_EquippackList.Count)
			{
				return;
			}
			ItemDataNode _ItemDataNode = m_EquippackList[iSlot].m_ItemDataNode;
			if (_ItemDataNode == null)
			{
				return;
			}
            // Types 0 and 1 both add the item's HP, MP, Def and MDef; attack values are not part
            // of equipment.
            if (iType == 0)
            {
                m_iMaxHp += _ItemDataNode.m_iHp;
                m_iMaxMp += _ItemDataNode.m_iMp;
                m_iOtherAddDef += _ItemDataNode.m_iDef;
                m_iOtherAddMDef += _ItemDataNode.m_iMDef;
            }
            else if (iType == 1)
            {
                m_iMaxHp += _ItemDataNode.m_iHp;
                m_iMaxMp += _ItemDataNode.m_iMp;
                m_iOtherAddDef += _ItemDataNode.m_iDef;
                m_iOtherAddMDef += _ItemDataNode.m_iMDef;
            }
            else if (iType == 2)
            {
                // Type 2 subtracts the item and empties slot iIndex, counted 1–4 here.
                CharacterBaseNode _CharacterBaseNode = GetChar(m_strUseCharID);
                m_iMaxHp -= _ItemDataNode.m_iHp;
                m_iMaxMp -= _ItemDataNode.m_iMp;
                m_iOtherAddDef -= _ItemDataNode.m_iDef;
                m_iOtherAddMDef -= _ItemDataNode.m_iMDef;
                // iIndex 1–4 names the slot to empty; any other value leaves the slots untouched.
                if (iIndex == 1)
                {
                    _CharacterBaseNode.m_iEquipSlot1 = -1;
                }
                else if (iIndex == 2)
                {
                    _CharacterBaseNode.m_iEquipSlot2 = -1;
                }
                else if (iIndex == 3)
                {
                    _CharacterBaseNode.m_iEquipSlot3 = -1;
                }
                else if (iIndex == 4)
                {
                    _CharacterBaseNode.m_iEquipSlot4 = -1;
                }
            }
            else if (iType == 3)
            {
                // Type 3 reads the item currently in slot iIndex (1–4); any other index returns
                // without change.
                CharacterBaseNode _CharacterBaseNode = GetChar(m_strUseCharID);
                int iEquipSlot;
                if (iIndex == 1)
                {
                    iEquipSlot = _CharacterBaseNode.m_iEquipSlot1;
                }
                else if (iIndex == 2)
                {
                    iEquipSlot = _CharacterBaseNode.m_iEquipSlot2;
                }
                else if (iIndex == 3)
                {
                    iEquipSlot = _CharacterBaseNode.m_iEquipSlot3;
                }
                else if (iIndex == 4)
                {
                    iEquipSlot = _CharacterBaseNode.m_iEquipSlot4;
                }
                else
                {
                    return;
                }
                // The item already in that slot must have item data, or nothing changes.
                ItemDataNode _ItemDataNode2 = m_EquippackList[iEquipSlot].m_ItemDataNode;
                if (_ItemDataNode2 == null)
                {
                    return;
                }
                // Subtracts the stats of the item at iSlot and adds those of the item currently in
                // slot iIndex.
                m_iMaxHp -= _ItemDataNode.m_iHp;
                m_iMaxMp -= _ItemDataNode.m_iMp;
                m_iOtherAddDef -= _ItemDataNode.m_iDef;
                m_iOtherAddMDef -= _ItemDataNode.m_iMDef;
                m_iMaxHp += _ItemDataNode2.m_iHp;
                m_iMaxMp += _ItemDataNode2.m_iMp;
                m_iOtherAddDef += _ItemDataNode2.m_iDef;
                m_iOtherAddMDef += _ItemDataNode2.m_iMDef;
            }
        }
        public string CheckEquip(int iIndex)
        {
            string _strStatus = string.Empty;
            // Returns the id of the first character holding equipment position iIndex in any slot,
            // or an empty string. For example, if C002's slot 3 holds 5, CheckEquip(5) returns
            // "C002".
            for (int i = 0; i < m_CharList.Count; i++)
            {
                if (m_CharList[i].m_iEquipSlot1 == iIndex)
                {
                    _strStatus = m_CharList[i].m_strCharID;
                }
                else if (m_CharList[i].m_iEquipSlot2 == iIndex)
                {
                    _strStatus = m_CharList[i].m_strCharID;
                }
                else if (m_CharList[i].m_iEquipSlot3 == iIndex)
                {
                    _strStatus = m_CharList[i].m_strCharID;
                }
                else if (m_CharList[i].m_iEquipSlot4 == iIndex)
                {
                    _strStatus = m_CharList[i].m_strCharID;
                }
                if (!_strStatus.Equals(string.Empty))
                {
                    break;
                }
            }
            return _strStatus;
        }
        public bool CheckItem(int iIndex)
        {
            // True when any character has backpack position iIndex as a battle item.
            bool _bStatus = false;
            for (int i = 0; i < m_CharList.Count; i++)
            {
                if (m_CharList[i].m_iBattleItem1 == iIndex)
                {
                    _bStatus = true;
                }
                else if (m_CharList[i].m_iBattleItem2 == iIndex)
                {
                    _bStatus = true;
                }
                if (_bStatus)
                {
                    break;
                }
            }
            return _bStatus;
        }
        #endregion

        #region Hp Mp Func
        public void SetMaxHp(bool bMax)
        {
            // Despite the name, this mainly refreshes the HP bar; it refills only when bMax or the
            // test flag m_bMax is set.
            if (bMax || m_bMax)
            {
                m_iNowHp = m_iMaxHp;
            }
            // The bar takes a fraction, for example 250 / 1000 = 0.25.
            float _fPercent = (float)m_iNowHp / (float)m_iMaxHp;
            UIControl _UIControl = Game.UI.Get<UIControl>();
			if (_UIControl != null)
			{
				_UIControl.SetHPValue(_fPercent);
			}
        }
        public void SetMaxMp(bool bMax)
        {
            // Same as SetMaxHp, for MP and the MP bar.
            if (bMax || m_bMax)
            {
                m_iNowMp = m_iMaxMp;
            }
            float _fPercent = (float)m_iNowMp / (float)m_iMaxMp;
            UIControl _UIControl = Game.UI.Get<UIControl>();
            if (_UIControl != null)
            {
                _UIControl.SetMpValue(_fPercent);
            }
        }
        /// <summary>
        /// 增加Exp
        /// </summary>
        public bool AddExp()
        {
            // Adds the stage's earned experience to the active character; m_iGetExp is not reset
            // here.
            CharacterBaseNode _CharacterBaseNode = GetChar(m_strUseCharID);
            _CharacterBaseNode.m_iExp += m_iGetExp;
            // The level table computes the level for the new experience total.
            int _iLv = Game.LevelData.CheckLevel(m_strUseCharID, _CharacterBaseNode.m_iLevel, _CharacterBaseNode.m_iExp);
            if (_iLv > _CharacterBaseNode.m_iLevel)
            {
                _CharacterBaseNode.m_iLevel = _iLv;
                // A level-up runs the type 1 achievement check with the character id and new
                // level, and returns true.
                CheckAchievement(0, 1, m_strUseCharID, 0, _iLv);
                return true;
            }
            return false;
        }
        public bool AddExp(CharacterBaseNode _CharacterBaseNode, int iExp)
        {
            // Same as AddExp() but for any character and amount; AddCharacterData uses it to give
            // starting experience.
            _CharacterBaseNode.m_iExp += iExp;
            int iLv = Game.LevelData.CheckLevel(_CharacterBaseNode.m_strCharID, _CharacterBaseNode.m_iLevel, _CharacterBaseNode.m_iExp);
            if (iLv > _CharacterBaseNode.m_iLevel)
            {
                _CharacterBaseNode.m_iLevel = iLv;
                CheckAchievement(0, 1, _CharacterBaseNode.m_strCharID, 0, iLv);
                return true;
            }
            return false;
        }
        #endregion

        #region Item Func
        /// <summary>
        /// 檢查裝備背包是否夠新增空間
        /// </summary>
        /// <param name="iCount"></param>
        /// <returns></returns>
        public bool CheckEquippackSpace(int iCount)
        {
            // The limit is 300 entries. For example, 298 held plus 3 new is 301, so the check
            // fails.
            if (m_EquippackList.Count + iCount > m_iMaxPackCount)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// 檢查背包是否夠新增空間
        /// </summary>
        /// <param name="iCount"></param>
        /// <returns></returns>
        public bool CheckBackpackSpace(int iCount)
        {
            // Same 300-entry limit for the item backpack.
            if (m_BackpackList.Count + iCount > m_iMaxPackCount)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// 檢查道具是否有這道具
        /// </summary>
        /// <param name="iID"></param>
        /// <returns></returns>
        public int CheckBackpackIndex(int iID)
        {
            // Returns the first position holding this item id, or -1.
            for (int i = 0; i < m_BackpackList.Count; i++)
            {
                if (m_BackpackList[i].m_ItemDataNode.m_iID == iID)
                {
                    return i;
                }
            }
            return -1;
        }
        /// <summary>
        /// 檢查道具是否有這道具
        /// </summary>
        /// <param name="iID"></param>
        /// <returns></returns>
        public int CheckEquippackIndex(int iID)
        {
            // Returns the first equipment position holding this item id, or -1.
            for (int i = 0; i < m_EquippackList.Count; i++)
            {
                if (m_EquippackList[i].m_ItemDataNode.m_iID == iID)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// 新增裝備
        /// </summary>
        /// <param name="iID"></param>
        public void AddEquip(int iType, int iID, bool bAdd)
        {
            // Each equipment piece is its own entry with amount 1; equipment never stacks.
            ItemDataNode _ItemDataNode = Game.ItemData.GetItemDataNode(iID);
            BackpackNode _BackpackNode = new BackpackNode();
            _BackpackNode.m_ItemDataNode = _ItemDataNode;

            // Type 0 gives base stats with no offsets; any other type rolls a random offset for
            // each nonzero stat.
            if (iType == 0)
            {
                _BackpackNode.m_iIncreaseHP = 0;
                _BackpackNode.m_iIncreaseMP = 0;
                _BackpackNode.m_iIncreaseDef = 0;
                _BackpackNode.m_iIncreaseMDef = 0;

            }
            else
            {
                //HP增加
                if (_ItemDataNode.m_iHp != 0)
                {
                    // The stored increase is an offset from the item's base stat and may be
                    // negative.
                    _BackpackNode.m_iIncreaseHP = RandomEquipValue(_ItemDataNode.m_iHp);
                }
                //MP增加
                if (_ItemDataNode.m_iMp != 0)
                {
                    _BackpackNode.m_iIncreaseMP = RandomEquipValue(_ItemDataNode.m_iMp);
                }
                //Def增加
                if (_ItemDataNode.m_iDef != 0)
                {
                    _BackpackNode.m_iIncreaseDef = RandomEquipValue(_ItemDataNode.m_iDef);
                }
                //mDef增加
                if (_ItemDataNode.m_iMDef != 0)
                {
                    _BackpackNode.m_iIncreaseMDef = RandomEquipValue(_ItemDataNode.m_iMDef);
                }
            }
            // No capacity check here; callers use CheckEquippackSpace first.
            _BackpackNode.m_iAmount = 1;
            m_EquippackList.Add(_BackpackNode);
            //加入結算獎勵顯示
            if (bAdd)
            {
                // Shown on the clearing screen only when requested.
                Game.UI.Get<UIClearing>().AddRewardBackpackNode(_BackpackNode);
            }
        }
        /// <summary>
        /// 隨機裝備屬性值
        /// </summary>
        int RandomEquipValue(int iAttributesValue)
        {
            // Formula 11 param 0 is the spread in percent.
            int _iPercent = (int)Game.FormulaData.GetFormulaDataNode(11).m_ParamList[0];
            float _fMaxPercent = (100f + _iPercent) / 100f;
            float _fMinPercent = (100f - _iPercent) / 100f;
            // 60% of the stat is fixed and the other 40% is scaled by (100 ± spread)/100. For
            // example, stat 100 with spread 20 gives max 60 + 48 = 108 and min 60 + 32 = 92.
            int iMax = (int)(iAttributesValue * 0.6) + (int)(iAttributesValue * 0.4 * _fMaxPercent);
            int iMin = (int)(iAttributesValue * 0.6) + (int)(iAttributesValue * 0.4 * _fMinPercent);
            // Unity's int Random.Range excludes its maximum, so the roll is 92–107 in that
            // example.
            int iRamdom = Random.Range(iMin, iMax);
            // Returns the offset from the base, -8 to +7 in that example.
            return iRamdom - iAttributesValue;
        }
        /// <summary>
        /// 新增道具
        /// </summary>
        /// <param name="iID"></param>
        /// <param name="iAmount"></param>
        public void AddItem(int iID, int iAmount, bool bAdd)
        {
            // Adds to the first stack of the item or starts a new one; unknown item ids are
            // ignored.
            bool bHave = false;
            ItemDataNode _ItemDataNode = Game.ItemData.GetItemDataNode(iID);
            if (_ItemDataNode == null)
            {
                return;
            }
            for (int i = 0; i < m_BackpackList.Count; i++)
            {
                if (m_BackpackList[i].m_ItemDataNode.m_iID == iID)
                {
                    // Item type 4 never stacks, so each one gets its own entry.
                    if (_ItemDataNode.m_iItemType == 4)
                    {
                        continue;
                    }
                    // A stack is capped at the item's stack limit and the excess is dropped. For
                    // example, 95 of 99 plus 10 gives 99.
                    if (m_BackpackList[i].m_iAmount + iAmount > m_BackpackList[i].m_ItemDataNode.m_iStackAmount)
                    {
                        m_BackpackList[i].m_iAmount = m_BackpackList[i].m_ItemDataNode.m_iStackAmount;
                    }
                    else
                    {
                        m_BackpackList[i].m_iAmount += iAmount;
                    }
                    bHave = true;
                    if (bAdd)
                    {
                        Game.UI.Get<UIClearing>().AddRewardBackpackNode(m_BackpackList[i]);
                    }
                    break;
                }
            }
            if (!bHave)
            {
                // A new entry is refused once the backpack holds exactly 300 entries.
                if (m_BackpackList.Count == m_iMaxPackCount)
                {
                    return;
                }
                BackpackNode _BackpackNode = new BackpackNode();
                _BackpackNode.m_ItemDataNode = _ItemDataNode;
                // A new stack takes the full amount without the stack-limit clamp.
                _BackpackNode.m_iAmount = iAmount;
                m_BackpackList.Add(_BackpackNode);
                if (bAdd)
                {
                    Game.UI.Get<UIClearing>().AddRewardBackpackNode(_BackpackNode);
                }
            }

            // Item 401 is counted by the requested amount, whatever was actually stored, and
            // drives the type 12 achievement.
            if (iID == 401)
            {
                m_iIceCicada += iAmount;
                CheckAchievement(3, 12, string.Empty, 0, m_iIceCicada);
            }
        }
        /// <summary>
        /// 檢查足不足道具
        /// </summary>
        /// <param name="iID"></param>
        /// <param name="iAmount"></param>
        /// <returns></returns>
        public bool CheckItemAmount(int iID, int iAmount)
        {
            // Checks only the first stack with this id; a missing item gives false.
            for (int i = 0; i < m_BackpackList.Count; i++)
            {
                if (m_BackpackList[i].m_ItemDataNode.m_iID == iID)
                {
                    // Having exactly the requested amount is enough.
                    if (iAmount > m_BackpackList[i].m_iAmount)
                    {
                        return false;
                    }
                    return true;

                }
            }
            return false;
        }
        /// <summary>
        /// 檢查道具是否存在
        /// </summary>
        /// <param name="iID"></param>
        /// <returns></returns>
        public bool CheckItemHave(int iID)
        {
            // An amount of 0 makes this true whenever a stack exists.
            return CheckItemAmount(iID, 0);
        }
        /// <summary>
        /// 取得道具背包道具量
        /// </summary>
        /// <param name="iID"></param>
        /// <returns></returns>
        public int GetItemAmount(int iID)
        {
            // Amount of the first stack only; 0 when none.
            for (int i = 0; i < m_BackpackList.Count; i++)
            {
                if (m_BackpackList[i].m_ItemDataNode.m_iID == iID)
                {
                    return m_BackpackList[i].m_iAmount;
                }
            }
            return 0;
        }
        /// <summary>
        /// 取得裝備道具數量
        /// </summary>
        /// <param name="iID"></param>
        /// <returns></returns>
        public int GetEquipAmount(int iID)
        {
            // Sums the amounts over every equipment entry with this id.
            int iCount = 0;
            for (int i = 0; i < m_EquippackList.Count; i++)
            {
                if (m_EquippackList[i].m_ItemDataNode.m_iID == iID)
                {
                    iCount += m_EquippackList[i].m_iAmount;
                }
            }
            return iCount;
        }
        /// <summary>
        /// 扣除道具
        /// </summary>
        /// <param name="iID"></param>
        /// <returns></returns>
        public void LessItemByID(int iID, int iAmount)
        {
            // Takes from the first stack with this id; an id not held changes nothing.
            for (int i = 0; i < m_BackpackList.Count; i++)
            {
                if (m_BackpackList[i].m_ItemDataNode.m_iID == iID)
                {
                    // A stack that reaches exactly 0 is removed, which also shifts battle item
                    // positions.
                    if (m_BackpackList[i].m_iAmount - iAmount == 0)
                    {
                        ReMoveItemByID(iID);
                    }
                    else
                    {
                        m_BackpackList[i].m_iAmount -= iAmount;
                    }
                    break;
                }
            }
        }
        public void LessItemByIndex(int iIndex, int iAmount)
        {
            // Positions at or past the end are ignored.
            if (iIndex >= m_BackpackList.Count)
            {
                return;
            }
            // Same rule as LessItemByID: reaching exactly 0 removes the entry.
            if (m_BackpackList[iIndex].m_iAmount - iAmount == 0)
            {
                ReMoveItemByIndex(iIndex);
            }
            else
            {
                m_BackpackList[iIndex].m_iAmount -= iAmount;
            }
        }
        /// <summary>
        /// 移除道具
        /// </summary>
        /// <param name="iID"></param>
        public void ReMoveItemByID(int iID)
        {
            for (int i = 0; i < m_BackpackList.Count; i++)
            {
                if (m_BackpackList[i].m_ItemDataNode.m_iID == iID)
                {
                    // Battle item positions are shifted before removal, while i still refers to
                    // the removed entry.
                    ReSetEquipItemIndex(i);
                    m_BackpackList.RemoveAt(i);
                    break;
                }
            }
        }
        /// <summary>
        /// 移除道具
        /// </summary>
        /// <param name="iIndex"></param>
        public void ReMoveItemByIndex(int iIndex)
        {
            // Battle item positions are shifted before the entry is removed.
            ReSetEquipItemIndex(iIndex);
            m_BackpackList.RemoveAt(iIndex);
        }
        /// <summary>
        /// 移除裝備
        /// </summary>
        /// <param name="iIndex"></param>
        public void ReMoveEquip(int iIndex)
        {
            // Equipment slot positions above iIndex move down by one before removal; only slot
            // values above iIndex change.
            ReSetEquipIndex(iIndex);
            m_EquippackList.RemoveAt(iIndex);
        }
        /// <summary>
        /// 此關卡使用道具
        /// </summary>
        /// <param name="iID"></param>
        /// <returns></returns>
        public bool UseQuestItemByID(int iID, int iAmount)
        {
            // Reserves backpack items for use in this stage; they are only deducted when
            // SaveStageSchedule runs ReSetStageItem.
            bool _bHave = false;
            for (int i = 0; i < m_QuestItemNodeList.Count; i++)
            {
                if (m_QuestItemNodeList[i].m_iID == iID)
                {
                    _bHave = true;
                    // Reserved plus requested must be held. For example, holding 5 with 3
                    // reserved, a request for 3 needs 6 and fails.
                    if (!CheckItemAmount(iID, iAmount + m_QuestItemNodeList[i].m_iAmount))
                    {
                        return false;
                    }
                    m_QuestItemNodeList[i].m_iAmount += iAmount;
                }
            }
            if (!_bHave)
            {
                // A first reservation needs the requested amount to be held.
                if (!CheckItemAmount(iID, iAmount))
                {
                    return false;
                }
                StageItemNode _StageItemNode = new StageItemNode();
                _StageItemNode.m_iID = iID;
                _StageItemNode.m_iAmount = iAmount;
                m_QuestItemNodeList.Add(_StageItemNode);
            }
            return true;
        }
        /// <summary>
        /// NPC交易獲取道具
        /// </summary>
        /// <param name="iID"></param>
        /// <param name="iAmount"></param>
        public void GetInteractiveReward(int iID, int iAmount)
        {
            // Collects NPC trade rewards by id; they enter the backpack only through
            // ReSetStageItem.
            bool _bHave = false;
            for (int i = 0; i < m_RewardItemNode.Count; i++)
            {
                if (m_RewardItemNode[i].m_iID == iID)
                {
                    _bHave = true;
                    m_RewardItemNode[i].m_iAmount += iAmount;
                }
            }
            if (!_bHave)
            {
                StageItemNode _StageItemNode = new StageItemNode();
                _StageItemNode.m_iID = iID;
                _StageItemNode.m_iAmount = iAmount;
                m_RewardItemNode.Add(_StageItemNode);
            }
        }
        /// <summary>
        /// 重置Item
        /// </summary>
        /// <returns></returns>
        IEnumerator ReSetStageItem()
        {
            // Applies the stage's reserved item use, then its collected rewards, without showing
            // them on the clearing screen. The lists are left for ClearInStage to empty.
            for (int i = 0; i < m_QuestItemNodeList.Count; i++)
            {
                LessItemByID(m_QuestItemNodeList[i].m_iID, m_QuestItemNodeList[i].m_iAmount);
            }
            for (int i = 0; i < m_RewardItemNode.Count; i++)
            {
                AddItem(m_RewardItemNode[i].m_iID, m_RewardItemNode[i].m_iAmount, false);
            }
            // The single yield comes after all the work, so the whole body runs inside
            // StartCoroutine.
            yield return null;
        }
        /// <summary>
        /// 重置裝備欄位內物品欄位
        /// </summary>
        void ReSetEquipItemIndex(int iIndex)
        {
            // Keeps battle item positions valid after backpack position iIndex is removed:
            // references to it become -1 and higher ones drop by one. For example, removing 2
            // turns 2 into -1 and 4 into 3.
            for (int i = 0; i < m_CharList.Count; i++)
            {
                if (m_Instance.m_CharList[i].m_iBattleItem1 == iIndex)
                {
                    m_CharList[i].m_iBattleItem1 = -1;
                }
                if (m_Instance.m_CharList[i].m_iBattleItem2 == iIndex)
                {
                    m_CharList[i].m_iBattleItem2 = -1;
                }
                // A slot just set to -1 is below iIndex, so it is not decremented again.
                if (m_Instance.m_CharList[i].m_iBattleItem1 > iIndex)
                {
                    m_CharList[i].m_iBattleItem1--;
                }
                if (m_Instance.m_CharList[i].m_iBattleItem2 > iIndex)
                {
                    m_CharList[i].m_iBattleItem2--;
                }
            }
        }
        /// <summary>
        /// 重置裝備欄位內物品欄位
        /// </summary>
        void ReSetEquipIndex(int iIndex)
        {
            // Equipment slot positions above iIndex drop by one to follow the removal; -1 and
            // lower positions stay.
            for (int i = 0; i < m_CharList.Count; i++)
            {
                if (m_CharList[i].m_iEquipSlot1 > iIndex)
                {
                    m_CharList[i].m_iEquipSlot1--;
                }
                if (m_CharList[i].m_iEquipSlot2 > iIndex)
                {
                    m_CharList[i].m_iEquipSlot2--;
                }
                if (m_CharList[i].m_iEquipSlot3 > iIndex)
                {
                    m_CharList[i].m_iEquipSlot3--;
                }
                if (m_CharList[i].m_iEquipSlot4 > iIndex)
                {
                    m_CharList[i].m_iEquipSlot4--;
                }
            }
        }
        #endregion

        #region 寶物箱
        public void AddRewardBox(int iID, int iIndex, int iType)
        {
            // The box type is stored one higher than iIndex, so index 0 becomes type 1.
            TreasureBoxNode _TreasureBoxNode = new TreasureBoxNode();
            _TreasureBoxNode.m_iType = iIndex + 1;
            _TreasureBoxNode.m_iBoxID = iID;  
            // Type 0 goes to the monster box list; type 1 goes to the special list and records the
            // active character. Any other type is dropped.
            if (iType == 0)
            {
                m_MonsterTreasureBoxList.Add(_TreasureBoxNode);
            }
            else if (iType == 1)
            {
                m_SpecialTreasureBoxList.Add(_TreasureBoxNode);
                _TreasureBoxNode.m_strCharID = m_strUseCharID;
            }
        }
        #endregion

        #region 抓Object
        /// <summary>
        /// 抓角色Object
        /// </summary>
        public void GetCharacter()
        {
            // Unity's tag search finds only active objects, so this must run while the hero
            // objects are active.
            m_agoHidePlayer = GameObject.FindGameObjectsWithTag("HidePlayer");
            m_agoPlayer = GameObject.FindGameObjectsWithTag("Player");
            // Picks the objects for the active character and rebuilds stats.
            SetCharacterData();
        }

		public void SetCharacterData()
		{
			// Every illusion object is hidden; the one named "S" plus the active id, such as
			// SC001, becomes m_goHidePlayer.
			if (m_agoHidePlayer.Length != 0)
			{
				for (int i = 0; i < m_agoHidePlayer.Length; i++)
				{
					m_agoHidePlayer[i].SetActive(false);
					// m_strUseCharIllusionID is "S" + m_strUseCharID.
					if (m_strUseCharIllusionID.Equals(m_agoHidePlayer[i].name))
					{
						if (m_goHidePlayer != null)
						{
                            // The new illusion object takes the previous one's local position, so
                            // switching characters keeps the illusion in place.
                            m_agoHidePlayer[i].transform.localPosition = m_goHidePlayer.transform.localPosition;
						}
						m_goHidePlayer = m_agoHidePlayer[i];
					}
				}
			} 

			// Every hero object is hidden; the one named after the active id takes over, and the
			// rest are retagged HidePlayer.
			if (m_agoPlayer.Length != 0)
			{
				for (int i = 0; i < m_agoPlayer.Length; i++)
				{					
					m_agoPlayer[i].SetActive(false);
					// Object names must equal character ids such as C001.
					if (m_agoPlayer[i].name.Equals(m_strUseCharID))
					{
						// With a previous hero, the new one takes its parent, position and terrace
						// state; on the first load it is only selected.
						if (m_goPlayer != null)
						{
                            if(m_goPlayer.transform.parent != null)
                            {
                                m_agoPlayer[i].transform.parent = m_goPlayer.transform.parent;
                            }
                            // The vertical offset between heroes depends on the pair. The offsets
                            // reverse when swapped and add up along a chain: C001 to C002 is
                            // -0.155, then C002 to C003 is +0.055, together equal to C001 to C003
                            // at -0.1.
                            float _deg = 0;
							string _strName = m_goPlayer.name;
							if (_strName.Equals("C001"))
							{
								if (m_strUseCharID.Equals("C002"))
								{
									_deg = -0.155f;
								}
								else if (m_strUseCharID.Equals("C003"))
								{
									_deg = -0.1f;
								}
								else if (m_strUseCharID.Equals("C004"))
								{
									_deg = 0.031f;
								}
							}
							else if (_strName.Equals("C002"))
							{
								if (m_strUseCharID.Equals("C001"))
								{
									_deg = 0.155f;
								}
								else if (m_strUseCharID.Equals("C003"))
								{
									_deg = 0.055f;
								}
								else if (m_strUseCharID.Equals("C004"))
								{
									_deg = 0.186f;
								}
							}
							else if (_strName.Equals("C003"))
							{
								if (m_strUseCharID.Equals("C001"))
								{
									_deg = 0.1f;
								}
								else if (m_strUseCharID.Equals("C002"))
								{
									_deg = -0.055f;
								}
								else if (m_strUseCharID.Equals("C004"))
								{
									_deg = 0.131f;
								}
							}
							else if (_strName.Equals("C004"))
							{
								if (m_strUseCharID.Equals("C001"))
								{
									_deg = -0.031f;
								}
								else if (m_strUseCharID.Equals("C002"))
								{
									_deg = -0.186f;
								}
								else if (m_strUseCharID.Equals("C003"))
								{
									_deg = -0.131f;
								}
							}
                            // The new hero stands at the old hero's local position shifted on Y by
                            // the pair offset.
                            Vector3 _CharacterPosition = new Vector3(m_goPlayer.transform.localPosition.x, m_goPlayer.transform.localPosition.y + _deg, m_goPlayer.transform.localPosition.z);
                            // When the old hero rode a parent (such as a platform), the new hero
                            // takes that parent and its terrace flags, and the old hero is
                            // detached.
                            if (m_goPlayer.transform.parent != null)
                            {
                                m_agoPlayer[i].transform.parent = m_goPlayer.transform.parent;
                                m_agoPlayer[i].transform.localPosition = _CharacterPosition;
                                m_goPlayer.transform.parent = null;
                                HeroControl _OldHeroControl = m_goPlayer.GetComponent<HeroControl>();
                                HeroControl _NewHeroControl = m_agoPlayer[i].GetComponent<HeroControl>();
                                // Copying the terrace flags keeps death and KO handling
                                // consistent, since they check these flags.
                                _NewHeroControl.m_bOnMoveTerrace = _OldHeroControl.m_bOnMoveTerrace;
                                _NewHeroControl.m_bOnTerrace = _OldHeroControl.m_bOnTerrace;
                            }
                            else
                            {
                                m_agoPlayer[i].transform.localPosition = _CharacterPosition;
                            }
                            m_agoPlayer[i].SetActive(true);
                            // The chosen hero is activated and tagged Player, so a later tag
                            // search finds it as the player.
                            m_agoPlayer[i].tag = "Player";

                            m_goPlayer.transform.parent = null;
						}
						// The chosen object becomes the hero for HP, effects and damage from now
						// on.
						m_goPlayer = m_agoPlayer[i];
					}
					else
					{
						// Objects not chosen are tagged HidePlayer.
						m_agoPlayer[i].tag = "HidePlayer";
					}
				}
			}
			// In test mode the hero is activated even on the first load.
			if (m_bTest)
			{
				if (m_goPlayer != null)
				{                   
					m_goPlayer.SetActive(true);
				}                
			}

			// Stats are rebuilt for the newly chosen character.
			SetPlayerStatus();
		}
        #endregion

        #region Skill
        /// <summary>
        /// 取得技能等級
        /// </summary>
        public int GetSkillLevel(string strCharID, int iID)
        {
            // Returns 0 when the skill is not learned; the character must be owned.
            CharacterBaseNode _CharacterBaseNode = GetChar(strCharID);
            for (int i = 0; i < _CharacterBaseNode.m_SkillList.Count; i++)
            {
                if (_CharacterBaseNode.m_SkillList[i].m_iSkillID == iID)
                {
                    return _CharacterBaseNode.m_SkillList[i].m_iLevel;
                }
            }
            return 0;
        }
        /// <summary>
        /// 擁有技能
        /// </summary>
        public PlayerSkillNode HaveSkill(string strCharID, int iID)
        {
            // Returns the live skill node or null.
            CharacterBaseNode _CharacterBaseNode = GetChar(strCharID);
            for (int i = 0; i < _CharacterBaseNode.m_SkillList.Count; i++)
            {
                if (_CharacterBaseNode.m_SkillList[i].m_iSkillID == iID)
                {
                    return _CharacterBaseNode.m_SkillList[i];
                }
            }
            return null;
        }
        /// <summary>
        /// 學習技能
        /// </summary>
        /// <param name="iSkillID"></param>
        public void LearnSkill(CharacterBaseNode character, int iSkillID)
        {
            // Adds the skill at level 1 with no duplicate check.
            PlayerSkillNode _PlayerSkillNode = new PlayerSkillNode();
            _PlayerSkillNode.m_iLevel = 1;
            _PlayerSkillNode.m_iSkillID = iSkillID;
            character.m_SkillList.Add(_PlayerSkillNode);
            // Some skill groups unlock combo moves on the character.
            UpdateCharacterActionFlag(character, iSkillID);
            // The type 3 achievement receives the number of skills the character now has.
            CheckAchievement(0, 3, character.m_strCharID, 0, character.m_SkillList.Count);
            Game.TrackManager.UpdateSkillLevelUp (character.m_strCharID, iSkillID, 1);
        }

        public void UpdateCharacterActionFlag(CharacterBaseNode character, int skillID)
        {
            //檢查是否能進入連段功能
            int _SkillType = skillID % 10000;
            // The skill group is the hundreds part after dropping the job prefix. For example,
            // 20500 gives 500 and then 5, which unlocks the hammer move. The starting groups 1, 2,
            // 3, 4, 6, 8, 12, 13 and 14 unlock nothing.
            int _SkillID = _SkillType / 100;

            // Groups 5, 7, 9, 10 and 11 map to hammer, dash combo, down, special and up; other
            // groups change nothing.
            switch (_SkillID)
            {
                case 5:
                    character.m_bHammer = true;
                    break;
                case 7:
                    character.m_bDashCombo = true;
                    break;
                case 9:
                    character.m_bDown = true;
                    break;
                case 10:
                    character.m_bSpecial = true;
                    break;
                case 11:
                    character.m_bUp = true;
                    break;
            }
        }

        public void CheckAllSkillMax()
        {
            // Marks skills at their top level as maxed and flags characters with ten maxed skills.
            for (int i = 0; i < m_CharList.Count; i++)
            {
                int iCount = 0;
                for (int j = 0; j < m_CharList[i].m_SkillList.Count; j++)
                {
					LearGroupNode _LearnGroupNode = Game.LearnData.GetLearGroupNode(m_CharList[i].m_strCharID, m_CharList[i].m_SkillList[j].m_iSkillID);
					// Skills with no learn group are skipped and not counted, even if already
					// marked maxed.
					if (_LearnGroupNode == null)
					{
						continue;
					}
					// A skill is maxed when its level equals its number of learn rows.
					if (_LearnGroupNode.m_LearnDataNodeList.Count == m_CharList[i].m_SkillList[j].m_iLevel)
					{
						m_CharList[i].m_SkillList[j].m_bMax = true;
					}
					if (m_CharList[i].m_SkillList[j].m_bMax)
                    {
                        iCount++;
                    }
                }
                // Exactly ten maxed skills set the all-skill flag and recheck the type 4
                // achievement.
                if (iCount == 10)
                {
                    if (!m_CharList[i].m_bAllSkillMax)
                    {
                        m_CharList[i].m_bAllSkillMax = true;
                    }
                    CheckAchievement(0, 4, string.Empty, 0, 0);
                }
            }
            // Saves characters, then reapplies the linked illustration rule.
            CSaveLoadData.SaveCharacterData();
            ReSetIllustrationsData();
        }

        /// <summary>
        /// 重置Illustrations 資料
        /// </summary>
        public void ReSetIllustrationsData()
        {
            // An opened 711399 illustration also opens 511399 and rechecks the opened-illustration
            // count.
            for (int i = 0; i < m_IllustrationsList.Count; i++)
            {
                if (m_IllustrationsList[i].m_iID == 711399)
                {
                    if (m_IllustrationsList[i].m_bOpen)
                    {
                        for (int j = 0; j < m_IllustrationsList.Count; j++)
                        {
                            if (m_IllustrationsList[j].m_iID == 511399)
                            {
                                if (!m_IllustrationsList[j].m_bOpen)
                                {
                                    m_IllustrationsList[j].m_bOpen = true;
                                }
                                break;
                            }
                        }
                        // The achievement check runs each time this rule applies, even if 511399
                        // was already open.
                        CheckAchievement(3, 13, string.Empty, 0, 0);
                        break;
                    }
                }
            }
            CSaveLoadData.SaveIllustrationsData();
            CSaveLoadData.SaveAchievementData();
        }

        /// <summary>
        /// 升級技能
        /// </summary>
        public void LevelUpSkill(CharacterBaseNode character, int iSkillID)
        {
            // Raises the skill by one level and checks for maxing; the skill's learn group must
            // exist.
            int _iLv = 0;
            for (int i = 0; i < character.m_SkillList.Count; i++)
            {
                if (iSkillID == character.m_SkillList[i].m_iSkillID)
                {
                    // No upper-level guard here; callers decide whether the skill can still level.
                    character.m_SkillList[i].m_iLevel++;
                    _iLv = character.m_SkillList[i].m_iLevel;
					LearGroupNode _LearnGroupNode = Game.LearnData.GetLearGroupNode(character.m_strCharID, iSkillID);
					//=======achivement=====
					if (_LearnGroupNode.m_LearnDataNodeList.Count == _iLv)
					{
						// Reaching the learn row count marks the skill maxed, and ten maxed skills
						// flag the character.
						character.m_SkillList[i].m_bMax = true;
						int iCount = 0;
						for (int j = 0; j < character.m_SkillList.Count; j++)
						{
							if (character.m_SkillList[j].m_bMax)
							{
								iCount++;
							}
						}
						// Exactly ten maxed skills are required, as in CheckAllSkillMax.
						if (iCount == 10)
						{
							character.m_bAllSkillMax = true;
							CheckAchievement(0, 4, string.Empty, 0, 0);
						}
                    }
                    Game.TrackManager.UpdateSkillLevelUp (character.m_strCharID, iSkillID, _iLv);
                }
            }
        }
		/// <summary>
		/// 取得武器強化費用
		/// </summary>
		/// <param name="characterData"></param>
		/// <returns></returns>
		public int GetEnhanceCost(CharacterBaseNode characterData)
		{
			// A null character or missing formula 5 makes the upgrade free.
			if (characterData == null)
			{
				return 0;
			}
			FormulaDataNode _FormulaDataNode = FormulaDataManager.Singleton.GetFormulaDataNode(5);
			if (_FormulaDataNode == null)
			{
				return 0;
			}
			// Cost = grade × param 0 + level × param 1. For example, grade 2, level 3, params 100
			// and 50 give 350.
			return (int)(characterData.m_iWeaponGrade * _FormulaDataNode.m_ParamList[0] + characterData.m_iWeaponLevel * _FormulaDataNode.m_ParamList[1]);
		}
		/// <summary>
		/// 取得武器變形費用
		/// </summary>
		/// <param name="characterData"></param>
		/// <returns></returns>
		public int GetTransformCost(CharacterBaseNode characterData)
		{
			if (characterData == null)
			{
				return 0;
			}
			FormulaDataNode _FormulaDataNode = FormulaDataManager.Singleton.GetFormulaDataNode(5);
			if (_FormulaDataNode == null)
			{
				return 0;
			}
			// Cost = grade × param 2.
			return (int)(characterData.m_iWeaponGrade * _FormulaDataNode.m_ParamList[2]);
		}

		/// <summary>
		/// 	武器升級
		/// </summary>
		public void LevelUpWeapon(int job)
		{
			// The character id is "C00" plus the job, so job 1 is C001.
			CharacterBaseNode currentCharacterData = GetChar("C00" + job.ToString());
			if (currentCharacterData == null)
			{
				Debug.LogError(string.Format("找不到角色資料(JOB={0})", job));
				return;
			}
			WeaponDataNode currentWeaponData = WeaponDataManager.Singleton.GetWeaponDataNode(job, currentCharacterData.m_iWeaponGrade, currentCharacterData.m_iWeaponLevel);
			if (currentWeaponData == null)
			{
				Debug.LogError(string.Format("找不到武器資料(JOB={0}, WeaponGrade={1}, WeaponLevel={2})", job, currentCharacterData.m_iWeaponGrade, currentCharacterData.m_iWeaponLevel));
				return;
			}
			// At max level only a transform can continue.
			int maxLevel = WeaponDataManager.Singleton.GetWeaponMaxLevel(currentWeaponData);
			if (currentWeaponData.Level == maxLevel)
			{
                Debug.LogError(string.Format("武器已達最高等級(JOB={0}, WeaponGrade={1}, WeaponLevel={2})", job, currentWeaponData.Grade, currentWeaponData.Level));
				return;
			}
			// The next level row must exist before any money is spent.
			WeaponDataNode nextLevelWeaponData = WeaponDataManager.Singleton.GetWeaponDataNode(job, currentWeaponData.Grade, currentWeaponData.Level + 1);
			if (nextLevelWeaponData == null)
			{
				Debug.LogError(string.Format("找不到下一階武器的資料(JOB={0}, WeaponGrade={1}, WeaponLevel={2})", job, currentWeaponData.Grade, currentWeaponData.Level + 1));
				return;
			}

			// A cost of 0 or less skips the money check.
			int iMoney = GetEnhanceCost(currentCharacterData);
			if(iMoney > 0 && iMoney > m_iMoney)
			{
                Debug.LogError(string.Format("金錢不足(Cost={0})", iMoney));
				return;
			}
			// Money is taken only after every check has passed; nothing is saved here.
			LessMoney(iMoney);
            currentCharacterData.m_iWeaponLevel++;
			// The weapon achievement uses level × grade; for example, grade 2 level 5 gives 10.
			int _iLv = currentCharacterData.m_iWeaponLevel * currentCharacterData.m_iWeaponGrade;
			CheckAchievement(0, 2, currentCharacterData.m_strCharID, 0, _iLv);

            Game.TrackManager.UpdateWeaponLevelUp (currentCharacterData.m_strCharID, currentCharacterData.m_iWeaponGrade, currentCharacterData.m_iWeaponLevel);
		}

		/// <summary>
		/// 武器轉換
		/// </summary>
		/// <param name="job"></param>
		public void TransformWeapon(int job)
		{
			// Moves a max-level weapon to the next grade at level 1, paying money and up to three
			// material stacks.
			CharacterBaseNode currentCharacterData = GetChar("C00" + job.ToString());
			if (currentCharacterData == null)
			{
				Debug.LogError(string.Format("找不到角色資料(JOB={0})", job));
				return;
			}
			WeaponDataNode currentWeaponData = WeaponDataManager.Singleton.GetWeaponDataNode(job, currentCharacterData.m_iWeaponGrade, currentCharacterData.m_iWeaponLevel);
			if (currentWeaponData == null)
			{
				Debug.LogError(string.Format("找不到武器資料(JOB={0}, WeaponGrade={1}, WeaponLevel={2})", job, currentCharacterData.m_iWeaponGrade, currentCharacterData.m_iWeaponLevel));
				return;
			}
			int maxLevel = WeaponDataManager.Singleton.GetWeaponMaxLevel(currentWeaponData);
			// Transforming needs the current grade at its max level.
			if (currentWeaponData.Level != maxLevel)
			{
				Debug.LogError(string.Format("武器未達最高等級(JOB={0}, WeaponGrade={1}, WeaponLevel={2})", job, currentWeaponData.Grade, currentWeaponData.Level));
				return;
			}
			// The next grade's level 1 row must exist.
			WeaponDataNode nextGradeWeaponData = WeaponDataManager.Singleton.GetWeaponDataNode(job, currentWeaponData.Grade + 1, 1);
			if (nextGradeWeaponData == null)
			{
				Debug.LogError(string.Format("找不到下一階武器的資料(JOB={0}, WeaponGrade={1}, WeaponLevel={2})", job, currentWeaponData.Grade, currentWeaponData.Level + 1));
				return;
			}
			// Cost depends only on the current grade.
			int iMoney = GetTransformCost(currentCharacterData);
			if(iMoney > 0 && iMoney > m_iMoney)
			{
                Debug.LogError(string.Format("金錢不足(Cost={0})", iMoney));
                return;
			}
			// Each material with a positive id and count must be held in a single stack.
			if (currentWeaponData.TransformItem1 > 0 && currentWeaponData.TransformItemNumber1 > 0 && !CheckItemAmount(currentWeaponData.TransformItem1, currentWeaponData.TransformItemNumber1))
			{
                Debug.LogError(StringDataManager.Singleton.GetString(15, 48));
				return;
			}

			if (currentWeaponData.TransformItem2 > 0 && currentWeaponData.TransformItemNumber2 > 0 && !CheckItemAmount(currentWeaponData.TransformItem2, currentWeaponData.TransformItemNumber2))
			{
                Debug.LogError(StringDataManager.Singleton.GetString(15, 48));
				return;
			}

			if (currentWeaponData.TransformItem3 > 0 && currentWeaponData.TransformItemNumber3 > 0 && !CheckItemAmount(currentWeaponData.TransformItem3, currentWeaponData.TransformItemNumber3))
			{
                Debug.LogError(StringDataManager.Singleton.GetString(15, 48));
				return;
			}

			// Materials are deducted only after every check has passed.
			LessItemByID(currentWeaponData.TransformItem1, currentWeaponData.TransformItemNumber1);
			LessItemByID(currentWeaponData.TransformItem2, currentWeaponData.TransformItemNumber2);
			LessItemByID(currentWeaponData.TransformItem3, currentWeaponData.TransformItemNumber3);

			LessMoney(iMoney);
			// Grade goes up and level restarts at 1.
			currentCharacterData.m_iWeaponGrade++;
			currentCharacterData.m_iWeaponLevel = 1;
            Game.TrackManager.UpdateWeaponLevelUp (currentCharacterData.m_strCharID, currentCharacterData.m_iWeaponGrade, currentCharacterData.m_iWeaponLevel);
		}
        #endregion

        #region 功能
        /// <summary>
        /// 增加生命值
        /// </summary>
        public void AddHp(int iValue)
        {
            // Negative heals are ignored.
            if (iValue < 0)
            {
                return;
            }
            // HP is capped at max.
            m_iNowHp += iValue;
            if (m_iNowHp > m_iMaxHp)
            {
                m_iNowHp = m_iMaxHp;
            }
            HeroControl _HeroControl = null;
            if (m_bChange)
            {
                if (m_goHidePlayer != null)
                {
                    _HeroControl = m_goHidePlayer.GetComponent<HeroControl>();
                }
            }
            else
            {
                if (m_goPlayer != null)
                {
                    _HeroControl = m_goPlayer.GetComponent<HeroControl>();
                }
            }
            // The floating number and bar refresh need a hero object, but the HP change above
            // applies regardless.
            if (_HeroControl)
            {
				FloatTextFxControl.CreateTextFx_AddHp(iValue, _HeroControl.transform.position);
                SetMaxHp(false);
            }
        }
        /// <summary>
        /// 增加魔力值
        /// </summary>
        public void AddMp(int iValue)
        {
            // Same as AddHp, for MP.
            if (iValue < 0)
            {
                return;
            }
            m_iNowMp += iValue;
            if (m_iNowMp > m_iMaxMp)
            {
                m_iNowMp = m_iMaxMp;
            }
            HeroControl _HeroControl = null;
            if (m_bChange)
            {
                if (m_goHidePlayer != null)
                {
                    _HeroControl = m_goHidePlayer.GetComponent<HeroControl>();
                }
            }
            else
            {
                if (m_goPlayer != null)
                {
                    _HeroControl = m_goPlayer.GetComponent<HeroControl>();
                }
            }
            if (_HeroControl)
            {
                FloatTextFxControl.CreateTextFx_AddMp(iValue, _HeroControl.transform.position);
                SetMaxMp(false);
            }
        }
        /// <summary>
        /// 減少生命值
        /// </summary>
        public void LessHp(int iValue,bool bCrit)
        {
			// Nothing changes without an active hero object; the HP cut and display happen
			// together.
			HeroControl _HeroControl = null;
			if (m_bChange)
			{
				if (m_goHidePlayer != null)
				{
					_HeroControl = m_goHidePlayer.GetComponent<HeroControl>();
				}
			}
			else
			{
				if (m_goPlayer != null)
				{
					_HeroControl = m_goPlayer.GetComponent<HeroControl>();
				}
			}
			// Returns before subtracting, so damage needs a hero object.
			if (_HeroControl == null)
			{
				return;
			}
			// HP floors at 0.
			m_iNowHp = m_iNowHp - iValue < 0 ? 0 : m_iNowHp - iValue;
			FloatTextFxControl.CreateTextFx_CutHp(iValue, bCrit, _HeroControl.transform.position, true);
            SetMaxHp(false);
        }
        /// <summary>
        /// 減少魔力值
        /// </summary>
        public void LessMp(int iValue)
        {
            // Same as LessHp, for MP.
            HeroControl _HeroControl = null;
            if (m_bChange)
            {
                if (m_goHidePlayer != null)
                {
                    _HeroControl = m_goHidePlayer.GetComponent<HeroControl>();
                }
            }
            else
            {
                if (m_goPlayer != null)
                {
                    _HeroControl = m_goPlayer.GetComponent<HeroControl>();
                }
            }
            if (_HeroControl == null)
            {
                return;
            }
            // MP floors at 0.
            m_iNowMp = m_iNowMp - iValue > 0 ? m_iNowMp - iValue : 0;
            FloatTextFxControl.CreateTextFx_CutMp(iValue, _HeroControl.transform.position);
            SetMaxMp(false);
        }
        #endregion

        #region Buff DeBuff
        /// <summary>
        /// 持續相加類型
        /// </summary>
        /// <param name="iType"></param>
        /// <param name="iValue"></param>
        void ContinuedAdd(int iType, int iValue)
        {
            // Type 1 heals HP and type 2 restores MP; other types do nothing.
            if (iType == 1)
            {
                AddHp(iValue);
            }
            else if (iType == 2)
            {
                AddMp(iValue);
            }
        }
        /// <summary>
        /// Buff檢查
        /// </summary>
        void BuffCheck()
        {
            // Runs per frame from Update. Over-time buffs tick once a second, stat buffs undo
            // their bonus on expiry, and expired buffs are queued rather than removed while
            // looping.
            for (int i = 0; i < m_BuffList.Count; i++)
            {
                // Effect type 4 adds its value over time.
                if (m_BuffList[i].m_iEffectType == 4)
                {
                    if (Time.time < m_BuffList[i].m_fEndTime)
                    {
                        // One tick per full second. For example, a 3 s buff ticks at about 1 s and
                        // 2 s, then once more at expiry.
                        if (Time.time - m_BuffList[i].m_fNowTime >= 1f)
                        {
                            m_BuffList[i].m_fNowTime = Time.time;
                            ContinuedAdd(m_BuffList[i].m_iAddType, m_BuffList[i].m_iAddValue);
                        }
                    }
                    else
                    {
                        // On expiry one final tick is applied and the buff is queued for removal.
                        ContinuedAdd(m_BuffList[i].m_iAddType, m_BuffList[i].m_iAddValue);
                        m_ReMoveBuffList.Add(m_BuffList[i]);
                    }
                }
                else if (m_BuffList[i].m_iEffectType == 5)
                {
                    // Effect type 5 is a stat bonus that lasts until its end time.
                    if (Time.time >= m_BuffList[i].m_fEndTime)
                    {
                        //數值相加效果,移除時將數值歸零
                        if (m_BuffList[i].m_iAddType == 3)
                        {
                            m_iBuffAddAtk = 0;
                        }
                        else if (m_BuffList[i].m_iAddType == 4)
                        {
                            m_iBuffAddMAtk = 0;
                        }
                        else if (m_BuffList[i].m_iAddType == 5)
                        {
                            m_iBuffAddDef = 0;
                        }
                        else if (m_BuffList[i].m_iAddType == 6)
                        {
                            m_iBuffAddMDef = 0;
                        }
                        else if (m_BuffList[i].m_iAddType == 7)
                        {
                            m_fBuffAddCritRate = 0;
                        }
                        // Queued, not removed, so this loop's indices stay valid; Update removes
                        // queued buffs after the checks.
                        m_ReMoveBuffList.Add(m_BuffList[i]);
                    }
                }

            }
        }
        /// <summary>
        /// DeBuff檢查
        /// </summary>
        void DebuffCheck()
        {
            // Per-frame debuff handling while a debuff is present.
            if (Time.time < m_DeBuffNode.m_fEndTime)
            {
                // Types 2, 3 and 4 deal m_iLessValue damage once a second.
                if (m_DeBuffNode.m_iType == 2 || m_DeBuffNode.m_iType == 3 || m_DeBuffNode.m_iType == 4)
                {
                    if (Time.time - m_DeBuffNode.m_fNowTime >= 1f)
                    {
                        m_DeBuffNode.m_fNowTime = Time.time;
                        // Damage ticks are skipped while invulnerable, but the timer still
                        // advances.
                        if (!GameGlobal.m_bCantHurt)
                        {
                            LessHp(m_DeBuffNode.m_iLessValue,false);
                        }
                    }
                }
            }
            else
            {
                // On expiry a type 6 debuff doubles the scale back, based on the hidden player's
                // scale as in AddDeBuff.
                if (m_DeBuffNode.m_iType == 6)
                {
                    Vector3 _vector = m_goHidePlayer.transform.localScale;
                    m_goHidePlayer.transform.localScale = new Vector3(_vector.x * 2f, _vector.y * 2f, _vector.z * 2f);
                    m_goPlayer.transform.localScale = new Vector3(_vector.x * 2f, _vector.y * 2f, _vector.z * 2f);
                }
                HeroControl _HeroControl = null;
                if (m_bChange)
                {
                    if (m_goHidePlayer)
                    {
                        _HeroControl = m_goHidePlayer.GetComponent<HeroControl>();
                    }
                }
                else
                {
                    if (m_goPlayer)
                    {
                        _HeroControl = m_goPlayer.GetComponent<HeroControl>();
                    }
                }
                // Removes the debuff's effect from the active hero.
                if (_HeroControl != null)
                {
                    string _strEffect = "FX_Dot0" + m_DeBuffNode.m_iType.ToString();
                    int _iCheckType = m_DeBuffNode.m_iType;
                    _HeroControl.DestroyDOT(_iCheckType);
                }
                // Clearing the field ends debuff checks until AddDeBuff sets a new one.
                m_DeBuffNode = null;
            }
        }
        #endregion

        /// <summary>
        /// Per-frame upkeep: pause recovery, KO gauge recovery, illusion drain, buffs and debuff,
        /// buff removal, stage-milieu drain and timed healing, in that order.
        /// </summary>
        void Update()
        {
            //暫停中途返回遊戲調整
            if (!m_bPause)
            {
                // 0.000001 is the exact value OnApplicationPause sets, so this matches only a
                // pause that came from the app being paused.
                if (Time.timeScale == 0.000001f)
                {
                    // Time resumes unless the system or change-character form is the open UI.
                    if (!m_Instance.m_strOpenUIName.Equals("cFormSystem")
                        && !m_Instance.m_strOpenUIName.Equals("cFormChangeCharacter"))
                    {
                        GameGlobal.m_bTimeOut = false;
                        Time.timeScale = 1;
                    }
                }
            }

            //KO醒來檢查
            if (m_fKOValue < m_iMaxKoValue)
            {
                // The first frame below max only starts the timer.
                if (m_fStartTime == 0)
                {
                    m_fStartTime = Time.time;
                }
                else if(Time.time-m_fStartTime>=1f)
                {
                    m_fStartTime = Time.time;
                    // One point per second. For example, a gauge at 4 is full again after about
                    // six ticks.
                    m_fKOValue++;
                    if(m_fKOValue == m_iMaxKoValue)
                    {
                        m_fStartTime = 0;
                    }
                }
            }
            else
            {
                // At or above max the gauge is pinned to max and the timer stopped.
                if (m_fKOValue != m_iMaxKoValue)
                {
                    m_fKOValue = m_iMaxKoValue;
                }
                if (m_fStartTime != 0)
                {
                    m_fStartTime = 0;
                }
            }
            //變身副本
            if (m_bChange && Time.time - m_fLessTime >= 1f && m_iIllusionNowHp != 0&&!m_bUseBigSkill&&!GameGlobal.m_bPlayMovie&&!GameGlobal.m_bCameraMove&& !m_Instance.m_bUseBigSkill && !GameGlobal.m_bWin)
            {
                // Illusion drain runs once a second while the pool is nonzero and no big skill,
                // movie, camera move or win is in progress.
                float _fPercent = 0;
                if (m_fAdditionalHP != 0)
                {
                    _fPercent = m_fAdditionalHP * m_fLessHp;
                }
                else
                {
                    _fPercent = m_fLessHp;
                }
                // Drain = pool max × percent, with equipment special 2 scaling the percent. For
                // example, max 200 and 0.1 drain 20 a second; with 0.5 extra it drains 10.
                m_iIllusionNowHp -= (int)(m_iIllusionMaxHp * _fPercent);
                Game.UI.Get<UIControl>().SetIllusionHPValue();
                m_fLessTime = Time.time;
                // An empty pool sets invulnerability and tells the UI the illusion form broke.
                if (m_iIllusionNowHp <= 0)
                {
                    GameGlobal.m_bCantHurt = true;
                    m_iIllusionNowHp = 0;
                    Game.UI.Get<UIControl>().ChangeBreak();
                }
            }

            //Buff&DeBuff檢查
            if (m_BuffList.Count != 0 && !GameGlobal.m_bWin)
            {
                // Buffs and the debuff freeze once the stage is won.
                BuffCheck();
            }
            // The debuff check runs only while one is present.
            if (m_DeBuffNode != null && !GameGlobal.m_bWin)
            {
                DebuffCheck();
            }
            
            //移除Buff檢查
            if (m_ReMoveBuffList.Count != 0)
            {
                // Queued buffs are removed here, after BuffCheck finished iterating, and the icons
                // are refreshed.
                for (int i = 0; i < m_ReMoveBuffList.Count; i++)
                {
                    m_BuffList.Remove(m_ReMoveBuffList[i]);
                }
                m_ReMoveBuffList.Clear();
                // Icons are refreshed only when something was removed.
                Game.UI.Get<UIControl>().SetBuffIcon();
            }

            //關卡氛圍減少HP/ＭＰ
            if (!m_bCantLsee && Time.time - m_fNowStageLessTime >= m_fStageLessTime && GameGlobal.m_bIsBattling && !GameGlobal.m_bWin)
            {
                // The timer restarts on every tick, even while dead.
                m_fNowStageLessTime = Time.time;
                if (!GameGlobal.m_bPlayerDead)
                {
                    // Milieu 1 drains HP, 2 drains MP, and 3 drains both, each by the stage's
                    // value.
                    if (m_iStageMilieu == 1)
                    {
                        // HP drain is skipped only at exactly 1 HP; LessHp itself floors at 0.
                        if (m_iNowHp != 1)
                        {
                            LessHp(m_iLessHp,false);
                        }
                    }
                    else if (m_iStageMilieu == 2)
                    {
                        // MP drain stops at 0.
                        if (m_iNowMp != 0)
                        {
                            LessMp(m_iLessMp);
                        }
                    }
                    else if (m_iStageMilieu == 3)
                    {
                        // Milieu 3 applies both rules.
                        if (m_iNowHp != 1)
                        {
                            LessHp(m_iLessHp,false);
                        }
                        if (m_iNowMp != 0)
                        {
                            LessMp(m_iLessMp);
                        }
                    }
                }
            }

            //秒回功能
            if (m_bRestore && Time.time - m_fRestoreStartTime >= m_fRestoreTime && !GameGlobal.m_bWin)
            {
                // Timed healing adds m_iRestoreHp every m_fRestoreTime seconds while m_bRestore
                // holds.
                m_fRestoreStartTime = Time.time;
                AddHp(m_iRestoreHp);
            }

        }

		void OnApplicationPause(bool bPause)
		{
            // Outside the Start scene, pausing the app nearly freezes time and raises the time-out
            // flag.
            if (bPause)
            {
                // The Start scene is left untouched in both directions.
                if (Application.loadedLevelName.Equals("Start"))
                {
                    return;
                }
                // A tiny nonzero time scale is used; Update recognises this exact value when
                // resuming.
                Time.timeScale = 0.000001f;
                m_bPause = true;
                Debug.LogError("1 " + Time.timeScale);
                GameGlobal.m_bTimeOut = true;
            }
            else
            {
                if (Application.loadedLevelName.Equals("Start"))
                {
                    return;
                }
                // Resuming only clears m_bPause; Update restores the time scale on a later frame.
                m_bPause = false;
                Debug.LogError("3 " + Time.timeScale);
            }
		}

        void OnApplicationFocus(bool bFocus)
        {
            // Regaining focus outside the Start scene clears m_bPause, so Update can restore time.
            if (bFocus)
            {
                if (Application.loadedLevelName.Equals("Start"))
                {
                    return;
                }
                m_bPause = false;
                Debug.LogError("2 " + Time.timeScale);
            }
        }
	}
}
