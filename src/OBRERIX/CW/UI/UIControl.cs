/*
 * Runs the in-battle control HUD. AssignControl binds named child controls to fields and hooks
 * their press, click and drag events. Touch and keyboard input is turned into calls on whichever
 * HeroControl is active, and the class keeps player and boss HP, MP, buff icons, item cooldowns
 * and stage-name captions in step with PlayerStatus and the boss MonsterStatus objects. Many
 * actions only set a flag and a start time, and Update compares Time.time against them to finish
 * model swaps, fade labels, end cooldowns, drain MP and blink buffs about to expire. m_HeroControl
 * is swapped between the normal and hidden player objects as m_bUnreal changes, so input always
 * reaches the body that is currently shown.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

namespace OBRERIX.CW.UI
{
	public class UIControl : UILayer
	{
		#region Member
		private Control m_BtnJump;
		private Control m_BtnAtk;
		private Control m_BtnTalk;
		private Control m_BtnDefense;
		private Control m_BtnSprint;
		private Control m_LabelPlayerLV;
		private Control m_PlayerHpBar;
		private Control m_PlayerMpBar;
		/// <summary>
		/// Filled to (current HP + illusion HP) / max HP by SetIllusionHPValue, so it can run ahead
		/// of the real HP bar.
		/// </summary>
		private Control m_PlayerHpIllusionBar;
		private Control m_BtnRightEffect;
		private Control m_BtnUpEffect;
		/// <summary>
		/// Left-direction highlight, shown while m_iDirType is 3.
		/// </summary>
		private Control m_BtnLfetEffect;
		private Control m_BtnDownEffect;
		private Control m_BtnAtkEffect;
		private Control m_BtnJumpEffect;
		/// <summary>
		/// Bound to the child named "BtnSkillEffect"; sprint presses flash it.
		/// </summary>
		private Control m_BtnEffect1;
		/// <summary>
		/// Bound to the child named "BtnBigSkillEffect"; both defense and big-skill presses flash
		/// it.
		/// </summary>
		private Control m_BtnEffect2;
		private Control m_BtnBigSkill;
		private Control m_BossGroup;
		/// <summary>
		/// Front layer of the stacked boss HP bar; its sprite is "BossHp" plus the layer index and
		/// its fill is the fraction of that layer left.
		/// </summary>
		private Control m_BossHpBar;
		/// <summary>
		/// Layer drawn behind m_BossHpBar, always one index higher, and hidden once the front layer
		/// reaches index 4.
		/// </summary>
		private Control m_BossNextHpBar;
		private Control m_LabelBossName;
		private Control m_BossHead;
		private Control m_LabelCDTime;
		private Control m_SystemBackground;
		private Control m_BtnSystemGruup;
		private Control m_PlayerHead;
		private Control m_BtnLeave;
		private Control m_PlayerGroup;
		private Control m_ItemIcon1;
		private Control m_ItemIcon2;
		private Control m_ItemBase1;
		private Control m_ItemBase2;
		private Control m_LabelAmount1;
		private Control m_LabelAmount2;
		/// <summary>
		/// Cooldown overlays whose fill is the remaining fraction of the item's cooldown, driven
		/// from Update through SetCDMaskValue.
		/// </summary>
		private Control m_CDMask1;
		private Control m_CDMask2;
		private Control m_Debug;
		private Control m_Fps;
		private Control m_Group;
		private Control m_BtnControl;
		/// <summary>
		/// Parent of the stage/area caption; its scale and alpha tweens are rewound by
		/// ReSetStageNameGroup.
		/// </summary>
		private Control m_StageNameGroup;
		private Control m_LabelAreaName;
		private Control m_LabelStageName;
		/// <summary>
		/// Floating message label. ShowPointLabel and MoveUot move it up by 30 units from a resting
		/// y of m_fPointY.
		/// </summary>
		private Control m_LabelPoint;

		/// <summary>
		/// Root of the two-boss layout, used instead of m_BossGroup when GameGlobal.m_bTwoBoss is
		/// set.
		/// </summary>
		private Control m_TwoBossGroup;

		private Control m_TwoBossHead1;
		private Control m_TwoBossNextHpBar1;
		private Control m_TwoBossNowHpBar1;
		private Control m_TwoLabelBossName1;

		private Control m_TwoBossHead2;
		private Control m_TwoBossNextHpBar2;
		private Control m_TwoBossNowHpBar2;
		private Control m_TwoLabelBossName2;
		/// <summary>
		/// Seven slots each, filled by AssignControl at the index held in each icon's BuffData.
		/// </summary>
		private List<Control> m_TwoBossBuffIcon1List;
		private List<Control> m_TwoBossBuffIcon2List;

		/// <summary>
		/// Colour tweens on the bar bases, played by the warning methods and rewound by their
		/// matching End methods.
		/// </summary>
		private TweenColor m_TweenColor_MpBarBase;
		private TweenColor m_TweenColor_HpBarBase;

		/// <summary>
		/// Fixed pool of seven icon slots. SetBuffIcon shows one slot per active buff, in list
		/// order.
		/// </summary>
		private List<Control> m_BuffIconList;
		private List<Control> m_BossBuffIconList;
		
		/// <summary>
		/// Latest transform effect instance; while it is non-null Update keeps it on the visible
		/// body.
		/// </summary>
		private GameObject m_goEffect;
		private Transform m_trEffect;
		/// <summary>
		/// Hero that receives all input. It is rebound to m_goPlayer or m_goHidePlayer whenever the
		/// shown body changes.
		/// </summary>
		private HeroControl m_HeroControl;
		private CharacterBaseNode m_CharacterBaseNode;
		/// <summary>
		/// Boss statuses kept after the SetBossBuffIcon calls so that Update can blink their icons
		/// when buffs are about to expire.
		/// </summary>
		private MonsterStatus m_BossStatus;
		private MonsterStatus m_Boss1Status;
		private MonsterStatus m_Boss2Status;
		/// <summary>
		/// Pad direction: 0 none, 1 up, 2 down, 3 left, 4 right, as BtnControlDown maps it to
		/// effects and HeroControl calls.
		/// </summary>
		private int m_iDirType;
		/// <summary>
		/// Backpack index of the battle item being used; -1 means the slot is empty and UseItem
		/// does nothing.
		/// </summary>
		private int m_iItemIndex;
		private int m_iMaxBuff;
		/// <summary>
		/// Layer index used for the boss bar sprite names; the layer behind uses this value plus
		/// one.
		/// </summary>
		private int m_iBossHPIndex;
		private int m_iBossHPIndex2;
		private int m_iViewDistance;
		/// <summary>
		/// Set by CheckTalk and read by NpcTalk when the talk button is released.
		/// </summary>
		private int m_iTalkNpcID;
		private int m_iFristID;
		/// <summary>
		/// MP charged once per second while the defense skill runs. It is read in Start from
		/// parameter 0 of formula data entry 3.
		/// </summary>
		private int m_iSpecialMp;
		private bool m_bDouble;
		private bool m_bCity;
		private bool m_bChangePlayer;
		/// <summary>
		/// True while the illusion (hidden) body is the one being controlled.
		/// </summary>
		private bool m_bUnreal;
		private bool m_bItem1CD;
		private bool m_bItem2CD;
		/// <summary>
		/// Set when W/A/S/D picked the direction, so that a press does not recompute it from the
		/// touch position; BtnControlUp clears it.
		/// </summary>
		private bool m_bKeyboard;
		private bool m_bTalk;
		private bool m_bShowStageName;
		/// <summary>
		/// True while the defense skill is draining MP in Update.
		/// </summary>
		private bool m_bSpecialSkill;
		/// <summary>
		/// Latches stop a warning tween from being restarted while it is already playing.
		/// </summary>
		private bool m_bMpWarning;
		private bool m_bHpWarning;
		/// <summary>
		/// True while the point label is rising or holding; MoveUot clears it to start the
		/// fade-out.
		/// </summary>
		private bool m_bPoint;
		private bool m_bShowLabel;
		/// <summary>
		/// Set once Update has swapped back to the normal body, and held until the effect's
		/// lifespan has passed and PlayerTurnedEnd runs.
		/// </summary>
		private bool m_bChangeEnd;
		/// <summary>
		/// Drives a 0.5 second grace period after a swap, then Update clears
		/// GameGlobal.m_bCantHurt.
		/// </summary>
		private bool m_bChangeModelCantHurt;
		private float m_fCantHurtStartTime;
		private float m_fShoeTime;
		/// <summary>
		/// Time ChangeBreak began. Update measures the swap-back and its end against this plus
		/// m_fSurviveTime.
		/// </summary>
		private float m_fChangeTime;
		/// <summary>
		/// Time ChangePlayer began. Update calls ChangePlayerEnd once more than one second has
		/// passed.
		/// </summary>
		private float m_fChangePTime;
		/// <summary>
		/// Lifespan of the last spawned effect, taken from its EffectData. It also sets how long a
		/// swap back from illusion takes.
		/// </summary>
		private float m_fSurviveTime;

		private float m_fItem1CDTime;
		private float m_fItem2CDTime;
		/// <summary>
		/// Absolute Time.time values at which each item cooldown ends.
		/// </summary>
		private float m_fEndTime1;
		private float m_fEndTime2;
		private float m_fShowTime;
		private float m_fDoubleTime;
		/// <summary>
		/// Last time the defense MP drain was charged.
		/// </summary>
		private float m_fLessMpTime;
		/// <summary>
		/// Resting local y of the point label; the rise tween targets 30 units above it.
		/// </summary>
		private float m_fPointY;

		/// <summary>
		/// Action queued by input buffering, replayed by AutoStatePress once the current attack
		/// ends.
		/// </summary>
		private enum eAttackState
		{
			None,
			Attack,
			Defense,
			Dash,
			Jump,
		}
		private eAttackState m_currentAutoState;
		/// <summary>
		/// True while a buffered action is armed and AutoStatePress is polling.
		/// </summary>
		private bool m_autoActivateState;
		#endregion

		#region Static Member
		static Dictionary<string, int> md;
		#endregion

		#region Constructor and Destructor
		/// <summary>
		/// 建構子
		/// </summary>
		public UIControl()
		{
      		
		}
		#endregion

		#region Public Method
		/// <summary>
		/// Builds the icon slot lists before base.Awake runs. AssignControl writes into these lists
		/// by index, so they have to exist before any control is assigned.
		/// </summary>
		protected override void Awake()
		{
			m_BuffIconList = new List<Control>();
			m_BossBuffIconList = new List<Control>();
			
			m_TwoBossBuffIcon1List=new List<Control>();
			m_TwoBossBuffIcon2List=new List<Control>();

			// Seven slots, so a BuffData index of 7 or more in AssignControl, or more than seven
			// active buffs, goes past the end of a list.
			m_iMaxBuff = 7;
			for(int i = 0; i < m_iMaxBuff; i++)
			{
				Control c = new Control();
				m_BuffIconList.Add(c);
				Control bc = new Control();
				m_BossBuffIconList.Add(c);
				
				// The two-boss lists start with null slots, so each of the seven slots needs a
				// matching TwoBossBuffIcon control before SetTwoBossBuffIcon or Update read them.
				m_TwoBossBuffIcon1List.Add(null);
				m_TwoBossBuffIcon2List.Add(null);
			}

			base.Awake();
		}

		/// <summary>
		/// Resets HUD flags and timers for the new level, then picks one of two layouts by scene
		/// name.
		/// </summary>
		void Start()
		{
			m_bDouble = false;
			m_bKeyboard = false;
			m_bShowStageName = false;
			m_bSpecialSkill = false;
			m_bMpWarning = false;
			m_bPoint = false;
			m_iDirType = 0;
			m_iViewDistance = 2;
			m_iBossHPIndex = 1;
			m_iBossHPIndex2=1;
			m_fShowTime = 0.0f;
			m_fDoubleTime = 0.0f;
			m_fPointY = 140;
			m_bShowLabel = false;
			m_fShoeTime = 0.0f;
			// The MP cost for each second of the defense skill comes from the first parameter of
			// formula entry 3.
			FormulaDataNode mFormulaDataNode = Game.FormulaData.GetFormulaDataNode(3);
			m_iSpecialMp = (int)mFormulaDataNode.m_ParamList[0];
      
			// In the four listed scenes the combat widgets and item slots are hidden and only the
			// talk button is shown.
			if(Application.loadedLevelName.Equals("ST0001") || Application.loadedLevelName.Equals("ST0002") || Application.loadedLevelName.Equals("ST0003") || Application.loadedLevelName.Equals("ST0004"))
			{
        		m_PlayerGroup.GameObject.SetActive(false);
        		m_BtnDefense.GameObject.SetActive(false);
        		m_BtnAtk.GameObject.SetActive(false);
        		m_BtnSprint.GameObject.SetActive(false);
        		m_BtnBigSkill.GameObject.SetActive(false);
        		m_BtnTalk.GameObject.SetActive(true);
				m_ItemBase1.GameObject.SetActive(false);
				m_ItemBase2.GameObject.SetActive(false);
			}
			else
			{
				// The combat layout starts with full HP and MP bars. The big-skill button stays
				// hidden until StartIllusion shows it for special characters.
				SetHPValue(1.0f);
				SetMpValue(1.0f);
				m_PlayerGroup.GameObject.SetActive(true);
				m_BtnDefense.GameObject.SetActive(true);
				m_BtnSprint.GameObject.SetActive(true);
				m_BtnAtk.GameObject.SetActive(true);
				m_BtnBigSkill.GameObject.SetActive(false);
				m_BtnTalk.GameObject.SetActive(false);
				m_ItemBase1.GameObject.SetActive(true);
				m_ItemBase2.GameObject.SetActive(true);
			}
        
			// Records the time since level load at which the stage was entered.
			Game.TrackManager.StageEnteringTime = Time.timeSinceLevelLoad ;
			m_autoActivateState = false;
			m_currentAutoState = eAttackState.None;
		}

		/// <summary>
		/// 元件
		/// </summary>
		protected override void AssignControl(Transform sender)
		{
			// Called for each named child of the layer. The child's name picks the field it fills,
			// and buttons also get their event handlers attached here.
			switch (sender.name)
			{
				case "Group":
					m_Group = (Control)sender;
					break;
				case "BtnAtk":
					m_BtnAtk = (Control)sender;
					m_BtnAtk.OnPress += BtnAtkOnPress;
					break;
				case "BtnTalk":
					m_BtnTalk = (Control)sender;
					m_BtnTalk.OnPress += BtnTalkOnPress;
					break;
				case "BtnJump":
					m_BtnJump = (Control)sender;
					m_BtnJump.OnPress += BtnJumpOnPress;
					break;
				case "BtnDefense":
					m_BtnDefense = (Control)sender;
					m_BtnDefense.OnPress += BtnDefenseOnPress;
					break;
				case "BtnSprint":
					m_BtnSprint = (Control)sender;
					m_BtnSprint.OnPress += BtnSprintOnPress;
					break;
				case "BtnBigSkill":
					m_BtnBigSkill = (Control)sender;
					m_BtnBigSkill.OnPress += BtnBigSkillOnPress;
					break;
				case "LabelPlayerLV":
					m_LabelPlayerLV = (Control)sender;
					break;
				case "PlayerHpBar":
					m_PlayerHpBar = (Control)sender;
					break;
				case "PlayerHpIllusionBar":
					m_PlayerHpIllusionBar = (Control)sender;
					break;
				case "PlayerMpBar":
					m_PlayerMpBar = (Control)sender;
					break;
				case "HpBarBase":
					// Only the TweenColor on each bar base is kept, for the HP and MP warning
					// flashes.
					m_TweenColor_HpBarBase = ((Control)sender).GetComponent<TweenColor>();
					break;
				case "MPBarBase":
					m_TweenColor_MpBarBase = ((Control)sender).GetComponent<TweenColor>();
					break;
				// Several children share the name "BuffIcon"; each one's BuffData.m_iIndex picks
				// its slot in the list.
				case "BuffIcon":
					Control bc = (Control)sender;
					m_BuffIconList[bc.GetComponent<BuffData>().m_iIndex] = bc;
					break;
				case "BtnRightEffect":
					m_BtnRightEffect = (Control)sender;
					break;
				case "BtnUpEffect":
					m_BtnUpEffect = (Control)sender;
					break;
				case "BtnLfetEffect":
					m_BtnLfetEffect = (Control)sender;
					break;
				case "BtnDownEffect":
					m_BtnDownEffect = (Control)sender;
					break;
				case "BtnAtkEffect":
					m_BtnAtkEffect = (Control)sender;
					break;
				case "BtnJumpEffect":
					m_BtnJumpEffect = (Control)sender;
					break;
				case "BtnSkillEffect":
					m_BtnEffect1 = (Control)sender;
					break;
				case "BtnBigSkillEffect":
					m_BtnEffect2 = (Control)sender;
					break;
				case "BossGroup":
					m_BossGroup = (Control)sender;
					break;
				case "BossHpBar":
					m_BossHpBar = (Control)sender;
					break;
				case "BossNextHpBar":
					m_BossNextHpBar = (Control)sender;
					break;
				case "BossBuffIcon":
					bc = (Control)sender;
					m_BossBuffIconList[bc.GetComponent<BuffData>().m_iIndex] = bc;
					break;
				case "LabelBossName":
					m_LabelBossName = (Control)sender;
					break;
				case "BossHead":
					m_BossHead = (Control)sender;
					break;
				case "LabelCDTime":
					m_LabelCDTime = (Control)sender;
					break;
				case "PlayerGroup":
					m_PlayerGroup = (Control)sender;
					break;
				case "PlayerHead":
					m_PlayerHead = (Control)sender;
					m_PlayerHead.OnPress += PlayerHeadOnPress;
					break;
				case "ItemIcon1":
					m_ItemIcon1 = (Control)sender;
					m_ItemIcon1.OnClick += ItemIcon1OnClick;
					break;
				case "ItemIcon2":
					m_ItemIcon2 = (Control)sender;
					m_ItemIcon2.OnClick += ItemIcon2OnClick;
					break;
				case "ItemBase1":
					m_ItemBase1 = (Control)sender;
					break;
				case "ItemBase2":
					m_ItemBase2 = (Control)sender;
					break;
				case "LabelAmount1":
					m_LabelAmount1 = (Control)sender;
					break;
				case "LabelAmount2":
					m_LabelAmount2 = (Control)sender;
					break;
				case "CDMask1":
					m_CDMask1 = (Control)sender;
					break;
				case "CDMask2":
					m_CDMask2 = (Control)sender;
					break;
				case "StageNameGroup":
					m_StageNameGroup = (Control)sender;
					break;
				case "LabelAreaName":
					m_LabelAreaName = (Control)sender;
					break;
				case "LabelStageName":
					m_LabelStageName = (Control)sender;
					break;
				case "LabelPoint":
					m_LabelPoint = (Control)sender;
					break;
				// The direction pad uses both drag and press, so sliding a finger re-aims the
				// direction without lifting it.
				case "BtnControl":
					m_BtnControl = (Control)sender;
					m_BtnControl.OnDrag += BtnControlOnDrag;
					m_BtnControl.OnPress += BtnControlOnPress;
					break;
				case "TwoBossGroup":
					m_TwoBossGroup=(Control)sender;
					break;
				case "TwoBossHead1":
					m_TwoBossHead1=(Control)sender;
					break;
				case "TwoBossNextHpBar1":
					m_TwoBossNextHpBar1=(Control)sender;
					break;
				case "TwoBossNowHpBar1":
					m_TwoBossNowHpBar1=(Control)sender;
					break;
				case "TwoLabelBossName1":
					m_TwoLabelBossName1=(Control)sender;
					break;
				case "TwoBossBuffIcon1":
					bc = (Control)sender;
					m_TwoBossBuffIcon1List[bc.GetComponent<BuffData>().m_iIndex] = bc;
					break;
				case "TwoBossHead2":
					m_TwoBossHead2=(Control)sender;
					break;
				case "TwoBossNextHpBar2":
					m_TwoBossNextHpBar2=(Control)sender;
					break;
				case "TwoBossNowHpBar2":
					m_TwoBossNowHpBar2=(Control)sender;
					break;
				case "TwoBossBuffIcon2":
					bc = (Control)sender;
					m_TwoBossBuffIcon2List[bc.GetComponent<BuffData>().m_iIndex] = bc;
					break;
				case "TwoLabelBossName2":
					m_TwoLabelBossName2=(Control)sender;
					break;
			}
		}

		/// <summary>
		/// Shows the HUD with the boss panels and cooldown masks hidden, then binds to the current
		/// hero and refreshes level, max HP/MP and items.
		/// </summary>
		public void Show()
		{
			m_Group.GameObject.SetActive(true);
			m_BossGroup.GameObject.SetActive(false);
			m_TwoBossGroup.GameObject.SetActive(false);
			m_CDMask1.GameObject.SetActive(false);
			m_CDMask2.GameObject.SetActive(false);
			ReSetHeroControl();
		}

		/// <summary>
		/// Hides the HUD. If no hero is bound yet it only clears the direction highlights;
		/// otherwise BtnControlUp also releases any held direction on the hero.
		/// </summary>
		public void Hide()
		{
			m_Group.GameObject.SetActive(false);

      		if(m_HeroControl == null)
      		{
      			ReSetBtnEffect();
      		}
      		else
      		{
      			BtnControlUp();
      		}
		}

		//重置英雄控制
		private void ReSetHeroControl()
		{
			// Binds to the hidden body while in illusion and to the normal body otherwise, so that
			// input reaches the visible hero.
			if(m_bUnreal)
			{
				m_HeroControl = PlayerStatus.m_Instance.m_goHidePlayer.GetComponent<HeroControl>();
			}
			else
			{
				m_HeroControl = PlayerStatus.m_Instance.m_goPlayer.GetComponent<HeroControl>();
			}
			m_HeroControl.WeaponVisible();
			m_PlayerHead.SpriteName = PlayerStatus.m_Instance.m_strUseCharID;

			if(PlayerStatus.m_Instance != null)
			{
				m_CharacterBaseNode = PlayerStatus.m_Instance.GetChar();
				if(m_CharacterBaseNode == null)
				{
					Debug.LogError("抓不到角色資料");
				}
				else
				{
					m_LabelPlayerLV.Text = m_CharacterBaseNode.m_iLevel.ToString();
				}
			}
			// Refreshes max HP and MP from PlayerStatus, then item icons and counts. SetItemData
			// reads m_CharacterBaseNode, which is set just above.
			PlayerStatus.m_Instance.SetMaxHp(false);
			PlayerStatus.m_Instance.SetMaxMp(false);
			SetItemData();

			if(m_HeroControl == null)
			{
				Debug.LogError("沒抓到HeroControl");
			}
		}

		//換角色
		public void ChangePlayer()
		{
			// Locks input and plays the change effect. Update calls ChangePlayerEnd one second
			// later, which unlocks input and clears m_bChangeModel.
			GameGlobal.m_bUncontrollable = true;
			SetEffect();

			// If StartIllusion recorded that the hero was jumping, the jump state is reset before
			// the hero is rebound.
			if(GameGlobal.m_bChangeModelJump)
			{
				m_HeroControl.ReSetJumpStatus();
			}

			ReSetHeroControl();
			SetBuffIcon();
			if(!m_HeroControl.m_bStartGetWeapon)
			{
				m_HeroControl.m_bStartGetWeapon = true;
			}
			m_HeroControl.ReSetAni();
			m_bChangePlayer = true;
			m_fChangePTime = Time.time;
			m_HeroControl.JumpChangeModel();
			GameGlobal.m_bChangeModel = true;
		}

		//設置道具
		private void SetItemData()
		{
			// A battle item value of -1 means an empty slot. Any other value is an index into the
			// backpack, whose icon and count are shown.
			BackpackNode backpackNode = null;
			Texture image = null;

			//道具1
			if(m_CharacterBaseNode.m_iBattleItem1 != -1)
			{
				backpackNode = PlayerStatus.m_Instance.m_BackpackList[m_CharacterBaseNode.m_iBattleItem1];
				image = Game.AssetBundle.Load("Item", backpackNode.m_ItemDataNode.m_strIConID) as Texture;
				m_ItemIcon1.GetComponent<UITexture>().mainTexture = image;
				m_LabelAmount1.Text = backpackNode.m_iAmount.ToString();
			}
			else
			{
				m_ItemIcon1.GetComponent<UITexture>().mainTexture = null;
				m_LabelAmount1.Text = string.Empty;
			}

			//道具2
			if(m_CharacterBaseNode.m_iBattleItem2 != -1)
			{
				backpackNode = PlayerStatus.m_Instance.m_BackpackList[m_CharacterBaseNode.m_iBattleItem2];
				image = Game.AssetBundle.Load("Item", backpackNode.m_ItemDataNode.m_strIConID) as Texture;
				m_ItemIcon2.GetComponent<UITexture>().mainTexture = image;
				m_LabelAmount2.Text = backpackNode.m_iAmount.ToString();
			}
			else
			{
				m_ItemIcon2.GetComponent<UITexture>().mainTexture = null;
				m_LabelAmount2.Text = string.Empty;
			}
		}

		//顯示關卡名稱
		public void ShowStageName()
		{
			// In test mode the chapter and stage IDs are overwritten from the test settings before
			// lookup. The area label is left unchanged when the chapter is missing, but a missing
			// stage entry is not checked.
			m_StageNameGroup.GameObject.SetActive(true);
			if(PlayerStatus.m_Instance.m_bTest)
			{
				GameGlobal.m_iChapterID = PlayerStatus.m_Instance.m_iTestChapter;
				GameGlobal.m_iStageID = PlayerStatus.m_Instance.m_iTestStageID;
			}
			ChapterDataNode mChapterDataNode = Game.ChapterData.GetChapterDataNode(GameGlobal.m_iChapterID);
			if(mChapterDataNode != null)
			{
				m_LabelAreaName.Text = Game.ChapterData.GetChapterDataNode(GameGlobal.m_iChapterID).m_strStageID;
			}
			m_LabelStageName.Text = Game.StageData.GetStageDataNode(GameGlobal.m_iStageID).m_strStageName;
			(m_StageNameGroup.GetComponent<TweenScale>() as UITweener).Play();
		}

		//顯示塔的名稱
		public void ShowTowerName(int iRank)
		{
			// Same caption animation as ShowStageName, with a fixed area string and the rank put
			// into a format string.
			m_StageNameGroup.GameObject.SetActive(true);
			m_LabelAreaName.Text = Game.StringData.GetString(15,171);
			m_LabelStageName.Text = string.Format(Game.StringData.GetString(15, 172), iRank);
			(m_StageNameGroup.GetComponent<TweenScale>() as UITweener).Play();
		}

		/// <summary>
		/// Caption steps: LineScaleEnd fades in the area label, LabelAreaNameEnd fades in the stage
		/// label, and LabelStageNameEnd starts the one-second hold that Update then ends by fading
		/// the group.
		/// </summary>
		public void LineScaleEnd()
		{
			m_LabelAreaName.GameObject.SetActive(true);
			(m_LabelAreaName.GetComponent<TweenAlpha>() as UITweener).Play();
		}

		public void LabelAreaNameEnd()
		{
			m_LabelStageName.GameObject.SetActive(true);
			(m_LabelStageName.GetComponent<TweenAlpha>() as UITweener).Play();
		}
		
		public void LabelStageNameEnd()
		{
			m_bShowStageName = true;
			m_fShowTime = Time.time;
		}
		
		/// <summary>
		/// Hides the caption parts and rewinds their tweens, so the next ShowStageName or
		/// ShowTowerName starts again from the beginning.
		/// </summary>
		public void ShowStageNameEnd()
		{
			m_StageNameGroup.GameObject.SetActive(false);
			m_LabelAreaName.GameObject.SetActive(false);
			m_LabelStageName.GameObject.SetActive(false);
			StartCoroutine(ReSetStageNameGroup());
		}
		
		/// <summary>
		/// Rewinds all four caption tweens in one go, then yields a single frame.
		/// </summary>
		IEnumerator ReSetStageNameGroup()
		{
			(m_StageNameGroup.GetComponent<TweenScale>() as UITweener).ResetToBeginning();
			(m_StageNameGroup.GetComponent<TweenAlpha>() as UITweener).ResetToBeginning();
			(m_LabelStageName.GetComponent<TweenAlpha>() as UITweener).ResetToBeginning();
			(m_LabelAreaName.GetComponent<TweenAlpha>() as UITweener).ResetToBeginning();
			yield return null;
		}
		
		//設定Boss資料
		public bool SetBossData()
		{
			// Reads the bosses tagged "Boss" in the scene and fills the boss panel. It returns
			// false when a boss ID has no monster data.
			int iMonsterID = 0;
			MonsterDataNode mMonsterDataNode = null;
			GameObject[] Bosss = GameObject.FindGameObjectsWithTag("Boss");
			
			// Two-boss mode: each tagged boss fills slot 1 or slot 2 depending on whether its ID
			// equals GameGlobal.m_iSecondBossID. Only the second boss sets the reward ID.
			if(GameGlobal.m_bTwoBoss)
			{
				m_TwoBossGroup.GameObject.SetActive(true);
				for(int i=0;i<Bosss.Length;i++)
				{
					NewMonsterControl _NewMonsterControl=Bosss[i].GetComponent<NewMonsterControl>();
					iMonsterID=_NewMonsterControl.monsterID;
					mMonsterDataNode=Game.MonsterData.GetMonsterDataNode(iMonsterID);
					if(mMonsterDataNode==null)
					{
						Debug.LogError("沒有怪物資料 "+iMonsterID);
						return false;
					}
					
					if(GameGlobal.m_iSecondBossID!=iMonsterID)
					{
						PlayerStatus.m_Instance.m_StageScheduleNode.m_iBossID=iMonsterID;
						m_TwoLabelBossName1.Text=mMonsterDataNode.m_strName;
						Texture iSprite = Game.AssetBundle.Load("MonsterHead",mMonsterDataNode.m_strModelId) as Texture;
						m_TwoBossHead1.GetComponent<UITexture>().mainTexture=iSprite;
						// Each slot starts full on the layer given by the current index, with the
						// next layer's sprite set behind it.
						m_TwoBossNowHpBar1.GetComponent<UISprite>().spriteName="BossHp"+m_iBossHPIndex.ToString();
            			m_TwoBossNextHpBar1.GetComponent<UISprite>().spriteName="BossHp"+(m_iBossHPIndex+1).ToString();
            			m_TwoBossNowHpBar1.GetComponent<UISprite>().fillAmount= 1.0f;
            			m_TwoBossNowHpBar1.GameObject.SetActive(true);
					}
					else
					{
						GameGlobal.m_iBossRewardID = _NewMonsterControl.row.m_sRewardID;
						m_TwoLabelBossName2.Text=mMonsterDataNode.m_strName;
						Texture iSprite = Game.AssetBundle.Load("MonsterHead",mMonsterDataNode.m_strModelId) as Texture;
						m_TwoBossHead2.GetComponent<UITexture>().mainTexture=iSprite;
						m_TwoBossNowHpBar2.GetComponent<UISprite>().spriteName="BossHp"+m_iBossHPIndex2.ToString();
            			m_TwoBossNextHpBar2.GetComponent<UISprite>().spriteName="BossHp"+(m_iBossHPIndex2+1).ToString();
            			m_TwoBossNowHpBar2.GetComponent<UISprite>().fillAmount= 1.0f;
            			m_TwoBossNowHpBar2.GameObject.SetActive(true);
					}
				}
				
				return true;
			}
			
			m_BossGroup.GameObject.SetActive(true);
			// Single-boss mode takes the first active tagged object that has a NewMonsterControl,
			// records its ID and reward, and stops looking.
			for(int i=0; i<Bosss.Length; i++)
			{
				if(Bosss[i].activeSelf)
				{
					NewMonsterControl _NewMonsterControl = Bosss[i].GetComponent<NewMonsterControl>();
					if(_NewMonsterControl == null)
					{
						continue;
					}
					iMonsterID = _NewMonsterControl.monsterID;
					GameGlobal.m_iBossRewardID = _NewMonsterControl.row.m_sRewardID;

					// For the two listed IDs the found object is deactivated after its ID and
					// reward have been recorded.
					if(iMonsterID == 411399)
					{
						Bosss[i].SetActive(false);
					}
					else if(iMonsterID == 1411399)
					{
						Bosss[i].SetActive(false);
					}
					break;
				}
			}
			
			// Two pairs of IDs are moved to the next ID before the data lookup, so the name, head
			// and stored boss ID all come from the mapped entry.
			if(iMonsterID == 322398)
			{
				iMonsterID = 322399;
			}
			else if(iMonsterID == 1322398)
			{
				iMonsterID = 1322399;
			}
			
			if(iMonsterID == 711398)
			{
				iMonsterID = 711399;
			}
			else if(iMonsterID == 1711398)
			{
				iMonsterID = 1711399;
			}
			
			mMonsterDataNode = Game.MonsterData.GetMonsterDataNode(iMonsterID);
			if(mMonsterDataNode == null)
			{
				Debug.LogError("沒有怪物資料 "+iMonsterID);
				return false;
			}
			
			PlayerStatus.m_Instance.m_StageScheduleNode.m_iBossID = iMonsterID;
			m_LabelBossName.Text = mMonsterDataNode.m_strName;
			Texture bossSprite = Game.AssetBundle.Load("MonsterHead",mMonsterDataNode.m_strModelId) as Texture;
			m_BossHead.GetComponent<UITexture>().mainTexture = bossSprite;
			
			// The bar restarts on layer 1 with layer 2 shown behind it.
			m_iBossHPIndex = 1;
			m_BossHpBar.SpriteName = "BossHp" + m_iBossHPIndex.ToString();
			m_BossNextHpBar.SpriteName = "BossHp" + (m_iBossHPIndex + 1).ToString();
			m_BossNextHpBar.GameObject.SetActive(true);
			
			return true;
		}

		//設定Boss血量
		public void SetBossHp(float fValue, int iIndex)
		{
			// iIndex picks the front layer and fValue its fill. For example, (0.4, 2) shows
			// BossHp2 at 40% over BossHp3; at index 4 nothing is shown behind.
			m_BossHpBar.SpriteName = "BossHp" + iIndex.ToString();

			if(iIndex == 4)
			{
				m_BossNextHpBar.GameObject.SetActive(false);
			}
			else
			{
				m_BossNextHpBar.SpriteName = "BossHp" + (iIndex + 1).ToString();
				m_BossNextHpBar.GameObject.SetActive(true);
			}
			m_BossHpBar.GetComponent<UISprite>().fillAmount = fValue;
		}
		
		//設定一二王血量
		public	void SetTwoBossHp(float fValue, int iIndex,int iID)
		{
			// Same layering as SetBossHp. The ID picks the slot: any ID other than the second
			// boss's updates slot 1.
			if(iID!=GameGlobal.m_iSecondBossID)
			{
				m_TwoBossNowHpBar1.SpriteName = "BossHp"+iIndex.ToString();
				
				if(iIndex==4)
				{
					m_TwoBossNextHpBar1.GameObject.SetActive(false);
				}
				else
				{
					m_TwoBossNextHpBar1.SpriteName = "BossHp"+(iIndex+1).ToString();
				}
				
				m_TwoBossNowHpBar1.GetComponent<UISprite>().fillAmount=fValue;
			}
			else
			{
				m_TwoBossNowHpBar2.SpriteName="BossHp"+iIndex.ToString();
				
				if(iIndex==4)
				{
					m_TwoBossNextHpBar2.GameObject.SetActive(false);
				}
				else
				{
					m_TwoBossNextHpBar2.SpriteName = "BossHp"+(iIndex+1).ToString();
				}
				
				m_TwoBossNowHpBar2.GetComponent<UISprite>().fillAmount=fValue;
			}
		}
		
		//設定HP血量
		public void SetHPValue(float fValue)
		{
			// Sets the real HP fill, then recomputes the illusion bar from PlayerStatus.
			m_PlayerHpBar.GetComponent<UISprite>().fillAmount = fValue;
			SetIllusionHPValue();
		}
		
		//設定假血量
		public void SetIllusionHPValue()
		{
			// Counts illusion HP on top of current HP. For example, 60 + 20 with a max of 100
			// gives a fill of 0.8.
			int iHP = PlayerStatus.m_Instance.m_iNowHp + PlayerStatus.m_Instance.m_iIllusionNowHp;
			float fValue = ((float)iHP / (float)PlayerStatus.m_Instance.m_iMaxHp);
			m_PlayerHpIllusionBar.GetComponent<UISprite>().fillAmount = fValue;
		}
		
		//設定MP血量
		public void SetMpValue(float fValue)
		{
			m_PlayerMpBar.GetComponent<UISprite>().fillAmount = fValue;
		}
		
		//替身斷裂
		public void ChangeBreak()
		{
			// Leaves illusion: the defense button comes back, m_bChange flips, and the change
			// effect starts timing from now. Update swaps to the normal body at 60% of the effect
			// lifespan and finishes the swap at 100%.
			m_BtnDefense.GameObject.SetActive(true);
			m_BtnBigSkill.GameObject.SetActive(false);
			m_bUnreal = false;
			PlayerStatus.m_Instance.m_bChange = !PlayerStatus.m_Instance.m_bChange;
			m_HeroControl.ChangeModel();
			m_fChangeTime = Time.time;
			SetEffect();
			GameGlobal.m_bChanging = true;
			SetIllusionHPValue();
		}
		
		//攻擊按鈕
		void BtnAtkOnPress(GameObject go, bool bState)
		{
			// Presses are ignored while the player is dead, locked or knocked down, and releases
			// do nothing.
			if(GameGlobal.m_bPlayerDead || GameGlobal.m_bUncontrollable || GameGlobal.m_bKoDown)
			{
				return;
			}
			if(bState)
			{
				// The button flashes only when no buffered action is armed, so a replayed press
				// shows no flash.
				if(!m_autoActivateState)
				{
					m_BtnAtkEffect.GameObject.SetActive(true);
					(m_BtnAtkEffect.GetComponent<TweenAlpha>() as UITweener).ResetToBeginning();
					(m_BtnAtkEffect.GetComponent<TweenAlpha>() as UITweener).Play();
				}
				
				// The buffer check runs before AtkTypeCheck, so IsAtk reflects the attack already
				// in progress, not the one this press starts.
				CheckAutoState(eAttackState.Attack);
				m_HeroControl.AtkTypeCheck();
			}
		}
		
		/// <summary>
		/// Input buffering. A press made while the hero is attacking arms a 0.05 second poll and
		/// stores the action. Later presses replace it, except plain attacks, so
		/// attack-then-jump-then-defense replays defense.
		/// </summary>
		void CheckAutoState(eAttackState newState)
		{
			if(m_HeroControl != null && m_HeroControl.IsAtk)	//一開始攻擊和施放護盾的時候，自動狀態才會起作用
			{
				if(!m_autoActivateState)	//第一次按下時要執行字啟動
				{
					m_autoActivateState = true;
					m_currentAutoState = newState;
					// Any earlier poll is cancelled first, so only one repeating poll can be
					// running.
					CancelInvoke("AutoStatePress");
					InvokeRepeating("AutoStatePress",0.05f,0.05f);
				}
				else if(newState != eAttackState.Attack)	//第一次按下後除了普通攻擊的其他狀態也只能算自動狀態
				{
					m_currentAutoState = newState;
				}
			}
		}
		/// <summary>
		/// Polls every 0.05 seconds until the hero can act, replays the buffered press once, then
		/// stops polling.
		/// </summary>
		void AutoStatePress()	//這邊就處理自動觸發
		{
			if(m_HeroControl != null && m_HeroControl.IsAtk == false)	//自動狀態一定是在不能繼續攻擊的時候觸發
			{
				// The handler runs while m_autoActivateState is still true, so it skips the flash
				// and does not arm a new buffer; the flag is cleared only afterwards.
				if(m_autoActivateState)
				{
					if(m_currentAutoState == eAttackState.Attack)
					{
						BtnAtkOnPress(m_BtnAtk.GameObject,true);
					}
					else if(m_currentAutoState == eAttackState.Dash)
					{
						BtnSprintOnPress(m_BtnSprint.GameObject,true);
					}
					else if(m_currentAutoState == eAttackState.Jump)
					{
						BtnJumpOnPress(m_BtnJump.GameObject,true);
					}
					else if(m_currentAutoState == eAttackState.Defense)
					{
						BtnDefenseOnPress(m_BtnDefense.GameObject,true);
					}
					
					m_autoActivateState = false;
				}
				
				m_currentAutoState = eAttackState.None;
				CancelInvoke("AutoStatePress");
			}
		}
		
		//NPC交談按鈕
		void BtnTalkOnPress(GameObject go, bool bState)
		{
			// Pressing flashes the attack effect. Releasing opens a talk only if CheckTalk last
			// reported an NPC in range.
			if(GameGlobal.m_bPlayerDead || GameGlobal.m_bUncontrollable)
			{
				return;
			}
			if(bState)
			{
				m_BtnAtkEffect.GameObject.SetActive(true);
				(m_BtnAtkEffect.GetComponent<TweenAlpha>() as UITweener).ResetToBeginning();
				(m_BtnAtkEffect.GetComponent<TweenAlpha>() as UITweener).Play();
			}
			else
			{
				if(m_bTalk)
				{
					NpcTalk();
				}
			}
		}
		
		//攻擊按鈕特效結束關閉
		public void BtnAtkEffectEnd()
		{
			m_BtnAtkEffect.GameObject.SetActive(false);
			(m_BtnAtkEffect.GetComponent<TweenAlpha>() as UITweener).ResetToBeginning();
		}
		
		//檢查NPC交談
		public void CheckTalk(bool bTalk, int iID, int iIndex)
		{
			m_bTalk = bTalk;
			m_iTalkNpcID = iID;
			m_iFristID = iIndex;
		}
		
		//NPC交談
		public void NpcTalk()
		{
			// The NPC's talk IDs are a comma-separated list, and one is picked at random;
			// Random.Range with int bounds excludes the upper bound. Each entry has to parse as an
			// int.
			NpcDataNode mNpcDataNode = Game.NpcData.GetNpcDataNode(m_iTalkNpcID);
			string[] talkArr = mNpcDataNode.m_strTalkID.Split(new char[]{','});
			int iRandom = Random.Range(0, talkArr.Length);
			Game.UI.Get<UITalk>().Show(int.Parse(talkArr[iRandom]), 0, m_iTalkNpcID, m_iFristID);
		}
		
		//跳躍
		void BtnJumpOnPress(GameObject go, bool bState)
		{
			// Jump is sent to the hero first and only then checked for buffering, so IsAtk is read
			// after the jump has been requested.
			if(GameGlobal.m_bPlayerDead || GameGlobal.m_bUncontrollable || GameGlobal.m_bKoDown)
			{
				return;
			}
			if(bState)
			{
				if(!m_autoActivateState)
				{
					m_BtnJumpEffect.GameObject.SetActive(true);
					(m_BtnJumpEffect.GetComponent<TweenAlpha>() as UITweener).ResetToBeginning();
					(m_BtnJumpEffect.GetComponent<TweenAlpha>() as UITweener).Play();
				}

				m_HeroControl.Jump();
				CheckAutoState(eAttackState.Jump);
			}
		}

		//跳躍按鈕特效結束關閉
		public void BtnJumpEffectEnd()
		{
			m_BtnJumpEffect.GameObject.SetActive(false);
			(m_BtnJumpEffect.GetComponent<TweenAlpha>() as UITweener).ResetToBeginning();
		}

		void BtnDefenseOnPress(GameObject go, bool bState)
		{
			// Defense is also blocked during a model change.
			if(GameGlobal.m_bPlayerDead || GameGlobal.m_bUncontrollable || GameGlobal.m_bChanging || GameGlobal.m_bKoDown)
			{
				return;
			}
			if(bState)
			{
				if(!m_autoActivateState)
				{
					m_BtnEffect2.GameObject.SetActive(true);
					(m_BtnEffect2.GetComponent<TweenAlpha>() as UITweener).Play();
				}
				
				m_HeroControl.DefenseSkill();
				CheckAutoState(eAttackState.Defense);
			}
			else
			{
				// Releasing clears any armed buffer so a replay is not fired, and ends a running
				// defense skill through NoEnoughMP.
				m_autoActivateState = false;	//如果只是放開這個按鈕不能進行下一個自動狀態
				if(PlayerStatus.m_Instance.m_bUseDefenseSkill)
				{
					NoEnoughMP();
				}
			}
		}

		void BtnSprintOnPress(GameObject go, bool bState)
		{
			// Same gating as defense; the dash is requested before the buffer check.
			if(GameGlobal.m_bPlayerDead || GameGlobal.m_bUncontrollable || GameGlobal.m_bChanging || GameGlobal.m_bKoDown)
			{
				return;
			}
			if(bState)
			{
				if(!m_autoActivateState)
				{
					m_BtnEffect1.GameObject.SetActive(true);
					(m_BtnEffect1.GetComponent<TweenAlpha>() as UITweener).Play();
				}
				
				m_HeroControl.Dash();
				CheckAutoState(eAttackState.Dash);
			}
		}

		void BtnBigSkillOnPress(GameObject go, bool bState)
		{
			if(GameGlobal.m_bPlayerDead || GameGlobal.m_bUncontrollable || GameGlobal.m_bChanging || GameGlobal.m_bKoDown)
			{
				return;
			}
			if(bState)
			{
				// Big skills are refused during a movie or outside battle, before any flash is
				// shown.
				if(GameGlobal.m_bPlayMovie || !GameGlobal.m_bIsBattling)//播放電影不能招技 && 不在戰鬥也不能招技
				{
					return;
				}
				m_BtnEffect2.GameObject.SetActive(true);
				(m_BtnEffect2.GetComponent<TweenAlpha>() as UITweener).Play();
        
				// The normal body uses its big skill directly. The illusion body only marks the
				// skill used and shows the cut-in when CheckIllusionBigSkillUse allows it.
				if(!PlayerStatus.m_Instance.m_bChange)
				{
					m_HeroControl.BigSkill();
				}
				else
				{
					GameGlobal.m_bChangeBigSkill = true;
					if(m_HeroControl.CheckIllusionBigSkillUse())
					{
						PlayerStatus.m_Instance.m_bUseBigSkill = true;
						Game.UI.Get<UICutIn>().Show();
					}
				}
			}
		}

		//啟動特殊技能
		public void StartDefense()
		{
			// Starts the MP drain that Update charges every second, with the first charge one
			// second from now.
			m_bSpecialSkill = true;
			m_fLessMpTime = Time.time;
		}

		//耗魔警示
		public void SkillUseWarning()
		{
			// The flag makes repeated calls harmless until PlayMpWarningEnd rewinds the tween and
			// clears the flag.
			if(m_bMpWarning)
			{
				return;
			}
			
			m_bMpWarning = true;
			m_TweenColor_MpBarBase.Play();
		}
		
		//撥放危機訊息
		public void PlayHpWarning()
		{
			// Same latch as the MP warning, cleared by PlayHpWarningEnd.
			if(m_bHpWarning)
			{
				return;
			}

			m_TweenColor_HpBarBase.Play();
			m_bHpWarning = true;
		}
		
		//結束警示
		public	void PlayMpWarningEnd()
		{
			m_TweenColor_MpBarBase.ResetToBeginning();
			m_bMpWarning = false;
		}

		//結束危機訊息
		public	void PlayHpWarningEnd()
		{
			m_TweenColor_HpBarBase.ResetToBeginning();
			m_bHpWarning = false;
		}

		//角色破壞
		public void BreakSpecialSkill()
		{
			// Ends the defense skill the same way running out of MP does.
			NoEnoughMP();
		}

		//魔不足
		private void NoEnoughMP()
		{
			// Clears both the PlayerStatus flag and the local drain flag, then ends the hero's
			// skill animation.
			PlayerStatus.m_Instance.m_bUseDefenseSkill = false;
			m_bSpecialSkill = false;
			m_HeroControl.AinmationEnd();
		}
		
		void PlayerHeadOnPress(GameObject go, bool bState)
		{
			// In illusion the character cannot be switched, so a string message rises instead;
			// presses are ignored while that label is still visible.
			if(GameGlobal.m_bPlayerDead || GameGlobal.m_bUncontrollable || GameGlobal.m_bChanging || GameGlobal.m_bKoDown)
			{
				return;
			}

			if(PlayerStatus.m_Instance.m_bChange)
			{
				if(m_LabelPoint.GameObject.activeSelf)
				{
					return;
				}
				m_LabelPoint.Text = Game.StringData.GetString(15,167);
				m_LabelPoint.GameObject.SetActive(true);
				(m_LabelPoint.GetComponent<TweenAlpha>() as UITweener).Play();
				(m_LabelPoint.GetComponent<TweenPosition>() as UITweener).Play();
				m_bPoint = true;
			}
			else
			{
				m_HeroControl.ChangeCharacter();
			}
		}
		
		//取得貓掌
		public void SetGetCatPoint()
		{
			// Shows a different string through the same rise-and-fade label.
			m_LabelPoint.Text = Game.StringData.GetString(15,2015);
			m_LabelPoint.GameObject.SetActive(true);
			m_bPoint = true;
			(m_LabelPoint.GetComponent<TweenAlpha>() as UITweener).Play();
			(m_LabelPoint.GetComponent<TweenPosition>() as UITweener).Play();
		}
		
		
		/// <summary>
		/// When a message is active, a 1.5 second hold starts and the position tween is retargeted
		/// to 30 units above where the label is now. Otherwise the label is hidden and reset to y
		/// 140 with a target of 170.
		/// </summary>
		public void ShowPointLabel()
		{
			TweenPosition tp = m_LabelPoint.GetComponent<TweenPosition>();
			if(m_bPoint)
			{
				m_bShowLabel = true;			
				m_fShoeTime = Time.time;
				tp.from = m_LabelPoint.GameObject.transform.localPosition;
				tp.to = new Vector3(0.0f, m_LabelPoint.GameObject.transform.localPosition.y + 30.0f, 0.0f);
				(tp as UITweener).ResetToBeginning();
			}
			else
			{
				m_LabelPoint.GameObject.SetActive(false);
				m_LabelPoint.GameObject.transform.localPosition = new Vector3(0.0f, m_fPointY, 0.0f);
				Vector3 v3 = new Vector3(0.0f, m_fPointY + 30.0f, 0.0f);
				tp.from = m_LabelPoint.GameObject.transform.localPosition;
				tp.to = v3;
				(tp as UITweener).ResetToBeginning();
			}
		}
		
		/// <summary>
		/// Plays the alpha tween in reverse to fade out while the position tween moves the label
		/// on.
		/// </summary>
		private void MoveUot()
		{
			m_bPoint = false;
			(m_LabelPoint.GetComponent<TweenAlpha>() as UITweener).Play(false);
			(m_LabelPoint.GetComponent<TweenPosition>() as UITweener).Play();
		}
		
		//開始替身
		public void StartIllusion()
		{
			// Blocked while dead, locked, changing or knocked down, and for characters that cannot
			// use illusion unless the "Teaching1" tutorial is running.
			if(GameGlobal.m_bPlayerDead || GameGlobal.m_bUncontrollable || GameGlobal.m_bChanging || GameGlobal.m_bKoDown || (!m_CharacterBaseNode.m_bCanUnreal && !PlayerStatus.m_Instance.m_strPlayNewbie.Equals("Teaching1")))
			{
				return;
			}

			if(m_bUnreal)
			{
				return;
			}

			// Invulnerability is switched on before the HP check.
			GameGlobal.m_bCantHurt = true;
			// If CheckIllusionHP allows the change, input is locked and the hero switches to
			// illusion; otherwise the HP warning flashes.
			if (PlayerStatus.m_Instance.CheckIllusionHP())
			{
				GameGlobal.m_bUncontrollable = true;
				GameGlobal.m_bChanging = true;
				m_BtnDefense.GameObject.SetActive(false);

				// Only special characters get the big-skill button while in illusion.
				if(m_CharacterBaseNode.m_bSpecial)
				{
					m_BtnBigSkill.GameObject.SetActive(true);
				}
				else
				{
					m_BtnBigSkill.GameObject.SetActive(false);
				}

				m_bUnreal = !m_bUnreal;
				PlayerStatus.m_Instance.m_bChange = !PlayerStatus.m_Instance.m_bChange;
				PlayerStatus.m_Instance.ReSetKOValue();
				// The hero's jump state is saved so that ChangePlayer can reset the jump after the
				// model switch.
				GameGlobal.m_bChangeModelJump = m_HeroControl.CheckJump();
				m_HeroControl.PlayIllusion();
				SetEffect();
			}
			else
			{
				PlayHpWarning();
			}
		}
		
		//設角色效果
		public void SetEffect()
		{
			// Spawns the change effect for the current character. The plain name is used when
			// entering illusion and the "F" name when leaving it.
			m_goEffect = null;
			string strEffectName = string.Empty;
			
			if(PlayerStatus.m_Instance.m_strUseCharID.Equals("C001"))
			{
				if(m_bUnreal)
				{
					strEffectName = "C001_FXE110";
				}
				else
				{
					strEffectName = "C001_FXE110F";
				}
			}
			else if(PlayerStatus.m_Instance.m_strUseCharID.Equals("C002"))
			{
				if(m_bUnreal)
				{
					strEffectName = "C002_FXE110";
				}
				else
				{
					strEffectName = "C002_FXE110F";
				}
			}
			else if(PlayerStatus.m_Instance.m_strUseCharID.Equals("C003"))
			{
				if(m_bUnreal)
				{
					strEffectName = "C003_FXE110";
				}
				else
				{
					strEffectName = "C003_FXE110F";
				}
			}
			else if(PlayerStatus.m_Instance.m_strUseCharID.Equals("C004"))
			{
				if(m_bUnreal)
				{
					strEffectName = "C004_FXE110";
				}
				else
				{
					strEffectName = "C004_FXE110F";
				}
			}
			
			GameObject goEffect = Game.AssetBundle.Load("Fx", strEffectName + ".prefab") as GameObject;
			m_goEffect = Instantiate(goEffect, Vector3.zero, Quaternion.identity) as GameObject;
			m_goEffect.name = goEffect.name;
			m_trEffect = m_goEffect.transform;
			
			// The effect is placed at the body shown before the swap: the normal body when
			// entering illusion, the hidden body when leaving it.
			if(m_bUnreal)
			{
				if(PlayerStatus.m_Instance.m_goPlayer.transform.parent != null)
				{
					m_trEffect.transform.parent = PlayerStatus.m_Instance.m_goPlayer.transform.parent;
				}
				
				m_trEffect.transform.localPosition = PlayerStatus.m_Instance.m_goPlayer.transform.localPosition;
			}
			else
			{
				if(PlayerStatus.m_Instance.m_goHidePlayer.transform.parent != null)
				{
					m_trEffect.transform.parent = PlayerStatus.m_Instance.m_goHidePlayer.transform.parent;
				}
				
				m_trEffect.transform.localPosition = PlayerStatus.m_Instance.m_goHidePlayer.transform.localPosition;
			}
			
			m_goEffect.SetActive(false);
			if(m_goEffect == null)
			{
				Debug.LogError("抓不到特效");
				return;
			}
			m_goEffect.SetActive(true);
			
			// Effects without m_bRemain are unparented. The lifespan sets m_fSurviveTime, which
			// also times the swap in Update; without EffectData the previous lifespan is kept.
			EffectData m_EffectData = m_goEffect.GetComponent<EffectData>();
			if(m_EffectData != null)
			{
				if(!m_EffectData.m_bRemain)
				{
					m_goEffect.transform.parent = null;
				}
				m_fSurviveTime = m_EffectData.m_fLifeSpan;
			}
      
			// The root and every child renderer are moved to the "Character" layer at order 100 so
			// the effect draws over the characters.
			Renderer m_Renderer = m_goEffect.GetComponent<Renderer>();
			if(m_Renderer != null)
			{
				m_Renderer.sortingLayerName = "Character";
				m_Renderer.sortingOrder = 100;
			}
			Transform[] Transforms = m_goEffect.GetComponentsInChildren<Transform>();
			for(int i = 0; i < Transforms.Length; i++)
			{
				m_Renderer = Transforms[i].GetComponent<Renderer>();
				if(m_Renderer != null)
				{
					m_Renderer.sortingLayerName = "Character";
					m_Renderer.sortingOrder = 100;
				}
			}
			
			// The effect is turned 180 degrees and destroyed once its lifespan has passed.
			m_goEffect.transform.localRotation = Quaternion.Euler(0, 180, 0);
			Destroy(m_goEffect, m_fSurviveTime);
		}
		
		//技能按鈕特效結束關閉
		public void BtnSkillEffectEnd()
		{
			(m_BtnEffect1.GetComponent<TweenAlpha>() as UITweener).ResetToBeginning();
			m_BtnEffect1.GameObject.SetActive(false);
		}
		
		//大招按鈕特效結束關閉
		public void BtnBigSkillEffectEnd()
		{
			(m_BtnEffect2.GetComponent<TweenAlpha>() as UITweener).ResetToBeginning();
			m_BtnEffect2.GameObject.SetActive(false);
		}
		
		//方向按鈕
		void BtnControlOnDrag(GameObject go, Vector2 vPos)
		{
			if(GameGlobal.m_bPlayerDead || GameGlobal.m_bUncontrollable)
			{
				return;
			}

			// A drag first releases all four directions and stops the hero, then recomputes the
			// direction from the touch and presses it again, so sliding across the pad changes
			// direction.
			ReSetBtnEffect();
			m_HeroControl.DownStatus(2);
			m_HeroControl.UpStatus(2);
			m_HeroControl.LeftStatus(2);
			m_HeroControl.RightStatus(2);
			m_HeroControl.Stop();
			CheckPosition(go);
			BtnControlDown();
		}
		
		//方向按鈕
		void BtnControlOnPress(GameObject go, bool bState)
		{
			// During a scene move the press or release is handled here first, and the checks below
			// still run afterwards.
			if(GameGlobal.m_bMoveScene)
			{
				if(!bState)
				{
					BtnControlUp();
				}
				else
				{
					if(!m_bKeyboard)
					{
						CheckPosition(go);
					}
					BtnControlDown();
				}
			}
			// While dead or locked only releases get through, so a held direction cannot stay
			// stuck on.
			if(GameGlobal.m_bPlayerDead || GameGlobal.m_bUncontrollable)
			{
				if(!bState)
				{
					BtnControlUp();
				}
				return;
			}
			
			if(bState)
			{
				if(!m_bKeyboard)
				{
					CheckPosition(go);
				}
				BtnControlDown();
			}
			else
			{
				BtnControlUp();
			}
		}
		
		/// <summary>
		/// Up and down only set a hold status. Left and right also start walking, with Walk(4) for
		/// left and Walk(2) for right, unless a scene move or lock is active.
		/// </summary>
		void BtnControlDown()
		{
			int iDir1 = 0;
			int iDir2 = 0;
			
			if(m_iDirType == 1)
			{
				m_BtnUpEffect.GameObject.SetActive(true);
				m_HeroControl.UpStatus(1);
			}
			else if(m_iDirType == 2)
			{
				m_BtnDownEffect.GameObject.SetActive(true);
				m_HeroControl.DownStatus(1);
			}
			else if(m_iDirType == 3)
			{
				iDir1 = 4;
				iDir2 = 3;
				m_BtnLfetEffect.GameObject.SetActive(true);
				m_HeroControl.LeftStatus(1);
			}
			else if(m_iDirType == 4)
			{
				iDir1 = 2;
				iDir2 = 1;
				m_BtnRightEffect.GameObject.SetActive(true);
				m_HeroControl.RightStatus(1);
			}
			
			if(GameGlobal.m_bMoveScene || GameGlobal.m_bUncontrollable)
			{
				return;
			}
			
			if(m_iDirType == 3 || m_iDirType == 4)
			{
				m_HeroControl.Walk(iDir1);
			}
		}
		
		/// <summary>
		/// Releases whichever direction was held. For left, right or none the hero stops unless
		/// knocked down. The direction is then reset to 0.
		/// </summary>
		void BtnControlUp()
		{
			ReSetBtnEffect();

			if(m_bKeyboard)
			{
				m_bKeyboard = false;
			}
			if(m_iDirType == 1)
			{
				m_HeroControl.UpStatus(2);
			}
			else if(m_iDirType == 2)
			{
				m_HeroControl.DownStatus(2);
			}
			else
			{
				if(m_iDirType == 3)
				{
					m_HeroControl.LeftStatus(2);
				}
				else if(m_iDirType == 4)
				{
					m_HeroControl.RightStatus(2);
				}

				if(!GameGlobal.m_bKoDown)
				{
					m_HeroControl.Stop();
				}
			}
			if(m_bDouble)
			{
				m_bDouble = false;
			}
			m_iDirType = 0;
		}
		
		/// <summary>
		/// Takes the touch offset from the pad centre in screen pixels, limited to a length of 95.
		/// Vertical wins only if |y| &gt; |x| and |y| &gt;= 20: (10,30) gives up, (10,15) gives
		/// right, (-40,-50) gives down.
		/// </summary>
		void CheckPosition(GameObject go)
		{
			Vector2 vBtnPos = UICamera.currentCamera.WorldToScreenPoint(go.transform.position);
			Vector2 vPos = UICamera.currentTouch.pos - vBtnPos;
			vPos = Vector2.ClampMagnitude(vPos, 95.0f);
			
			float fY = Mathf.Abs(vPos.y);
			if(vPos.x > 0.0f)
			{
				if(vPos.x < fY && fY >=  20.0f)
				{
					if(vPos.y > 0.0f)
					{
						m_iDirType = 1;
					}
					else
					{
						m_iDirType = 2;
					}
				}
				else
				{
					m_iDirType = 4;
				}
			}
			else if(vPos.x < 0.0f)
			{
				// An offset with x exactly 0 matches neither branch and leaves m_iDirType as it
				// was.
				float fX = Mathf.Abs(vPos.x);
				if(fX < fY && fY >=  20.0f)
				{
					if(vPos.y > 0.0f)
					{
						m_iDirType = 1;
					}
					else
					{
						m_iDirType = 2;
					}
				}
				else
				{
					m_iDirType = 3;
				}
			}
		}

		public void ReSetBtnEffect()
		{
			m_BtnRightEffect.GameObject.SetActive(false);
			m_BtnUpEffect.GameObject.SetActive(false);
			m_BtnLfetEffect.GameObject.SetActive(false);
			m_BtnDownEffect.GameObject.SetActive(false);
		}

		/// <summary>
		/// Lights the highlight for the current direction; it does not clear the others.
		/// </summary>
		public void SetBtnEffect()
		{
			if(m_iDirType == 1)
			{
				m_BtnUpEffect.GameObject.SetActive(true);
			}
			else if(m_iDirType == 2)
			{
				m_BtnDownEffect.GameObject.SetActive(true);
			}
			else if(m_iDirType == 3)
			{
				m_BtnLfetEffect.GameObject.SetActive(true);
			}
			else if(m_iDirType == 4)
			{
				m_BtnRightEffect.GameObject.SetActive(true);
			}
		}
		
		/// <summary>
		/// Clicks during cooldown are ignored. Slot 1 uses the character's first battle item index.
		/// </summary>
		void ItemIcon1OnClick(GameObject go)
		{
			if (m_bItem1CD)
				return;
			m_iItemIndex = m_CharacterBaseNode.m_iBattleItem1;
			UseItem(0);
		}
		
		void ItemIcon2OnClick(GameObject go)
		{
			if (m_bItem2CD)
				return;
			m_iItemIndex = m_CharacterBaseNode.m_iBattleItem2;
			UseItem(1);
		}
		
		void SetCDMaskValue()
		{
			if(m_bItem1CD)
			{
				// The fill is the remaining fraction of the cooldown. With a 10 second cooldown
				// and 4 seconds left it is 0.4; once Time.time passes the end time, the mask is
				// hidden.
				m_CDMask1.GetComponent<UISprite>().fillAmount = (m_fEndTime1 - Time.time) / m_fItem1CDTime;
				if (Time.time >= m_fEndTime1)
				{
					m_bItem1CD = false;
					m_CDMask1.GameObject.SetActive(false);
				}
			}
			if(m_bItem2CD)
			{
				m_CDMask2.GetComponent<UISprite>().fillAmount = (m_fEndTime2 - Time.time) / m_fItem2CDTime;
				if (Time.time >= m_fEndTime2)
				{
					m_bItem2CD = false;
					m_CDMask2.GameObject.SetActive(false);
				}
			}
		}
		
		void UseItem(int iIndex)
		{
			if(m_iItemIndex == -1)
			{
				return;
			}
			
			// During boss fights, item use is recorded in GameGlobal.
			if(GameGlobal.m_bBoss)
			{
				GameGlobal.m_bUseItem = true;
			}
			ItemDataNode mItemDataNode = (PlayerStatus.m_Instance.m_BackpackList[m_iItemIndex]).m_ItemDataNode;
			bool bLess=false;
			// "Last one" is checked before the item is taken, so at an amount of 1 the icon is
			// hidden rather than put on cooldown.
			if(PlayerStatus.m_Instance.m_BackpackList[m_iItemIndex].m_iAmount==1)
			{
				bLess=true;
			}
			// The item is taken before its skill is checked, so an item with skill ID 0 is still
			// used up and has no effect.
			PlayerStatus.m_Instance.LessItemByIndex(m_iItemIndex, 1);
			if(mItemDataNode.m_iSkillID == 0)
			{
				Debug.LogError("道具沒有技能");
				return;
			}
			SkillDataNode mSkillDataNode = Game.SkillData.GetSkillDataNode(mItemDataNode.m_iSkillID);
			if(iIndex==0)
			{
				if(bLess)
				{
					m_ItemIcon1.GameObject.SetActive(false);
				}
				else
				{
					m_bItem1CD = true;
					m_CDMask1.GameObject.SetActive(true);
					m_fEndTime1 = Time.time + mSkillDataNode.m_fCDTime;
					m_fItem1CDTime = mSkillDataNode.m_fCDTime;
					m_LabelAmount1.Text = PlayerStatus.m_Instance.m_BackpackList[m_iItemIndex].m_iAmount.ToString();
				}
			}
			else
			{
				if(bLess)
				{
					m_ItemIcon2.GameObject.SetActive(false);
				}
				else
				{
					m_bItem2CD = true;
					m_CDMask2.GameObject.SetActive(true);
					m_fEndTime2 = Time.time + mSkillDataNode.m_fCDTime;
					m_fItem2CDTime = mSkillDataNode.m_fCDTime;
					m_LabelAmount2.Text = PlayerStatus.m_Instance.m_BackpackList[m_iItemIndex].m_iAmount.ToString();
				}
			}
			
			// Type 3 applies HP and MP at once. Types 4 and 5 become timed buffs through
			// CheckAddType, and the icons are redrawn.
			if(mSkillDataNode.m_iType == 3)
			{
				if(mSkillDataNode.m_iHP != 0)
				{
					PlayerStatus.m_Instance.AddHp(mSkillDataNode.m_iHP);
				}
				if(mSkillDataNode.m_iMP != 0)
				{
					PlayerStatus.m_Instance.AddMp(mSkillDataNode.m_iMP);
				}
			}
			else if(mSkillDataNode.m_iType == 4 || mSkillDataNode.m_iType == 5)
			{
				CheckAddType(mSkillDataNode);
				SetBuffIcon();
			}
		}
		
		/// <summary>
		/// Makes one BuffNode for each non-zero stat, lasting the skill's effect time plus the
		/// player's bonus buff time. HP and MP are flat amounts, also applied at once.
		/// </summary>
		private void CheckAddType(SkillDataNode _SkillDataNode)	//mp類型=2，hp類型=1，攻擊=3，魔攻=4，防禦=5，魔防=6，暴擊力=7
		{
			CharacterBaseNode mCharacterBaseNode = PlayerStatus.m_Instance.GetChar();
			
			CharacterDataNode mCharacterDataNode=Game.LevelData.GetCharacterDataNode(mCharacterBaseNode.m_strCharID, mCharacterBaseNode.m_iLevel);
			if(_SkillDataNode.m_iHP!=0)
			{
				BuffNode mBuffNode=new BuffNode();
				mBuffNode.m_iAddType=1;
				mBuffNode.m_iEffectType=_SkillDataNode.m_iType;
				mBuffNode.m_iAddValue=_SkillDataNode.m_iHP;
				mBuffNode.m_fNowTime=Time.time;
				mBuffNode.m_fEndTime=Time.time+_SkillDataNode.m_fEffectTime+PlayerStatus.m_Instance.m_iAddBuffTime;
				PlayerStatus.m_Instance.AddHp(_SkillDataNode.m_iHP);
				PlayerStatus.m_Instance.AddBuff(mBuffNode);
			}
			if(_SkillDataNode.m_iMP!=0)
			{
				BuffNode mBuffNode=new BuffNode();
				mBuffNode.m_iAddType=2;
				mBuffNode.m_iEffectType=_SkillDataNode.m_iType;
				mBuffNode.m_iAddValue=_SkillDataNode.m_iMP;
				mBuffNode.m_fNowTime=Time.time;
				mBuffNode.m_fEndTime=Time.time+_SkillDataNode.m_fEffectTime+PlayerStatus.m_Instance.m_iAddBuffTime;
				PlayerStatus.m_Instance.AddMp(_SkillDataNode.m_iMP);
				PlayerStatus.m_Instance.AddBuff(mBuffNode);
			}
			if(_SkillDataNode.m_iAtk!=0)
			{
				BuffNode mBuffNode=new BuffNode();
				mBuffNode.m_iAddType=3;
				mBuffNode.m_iEffectType=_SkillDataNode.m_iType;
				mBuffNode.m_fNowTime=Time.time;
				mBuffNode.m_fEndTime=Time.time+_SkillDataNode.m_fEffectTime+PlayerStatus.m_Instance.m_iAddBuffTime;
				// Stat buffs are a percentage of the character's base stat for its level: base
				// attack 200 with a skill value of 15 gives (int)(200*15*0.01) = 30.
				PlayerStatus.m_Instance.m_iBuffAddAtk=(int)(mCharacterDataNode.m_iAtk*_SkillDataNode.m_iAtk*0.01f);
				mBuffNode.m_iAddValue=PlayerStatus.m_Instance.m_iBuffAddAtk;
				PlayerStatus.m_Instance.AddBuff(mBuffNode);
			}
			if(_SkillDataNode.m_iMAtk!=0)
			{
				BuffNode mBuffNode=new BuffNode();
				mBuffNode.m_iAddType=4;
				mBuffNode.m_iEffectType=_SkillDataNode.m_iType;
				mBuffNode.m_fNowTime=Time.time;
				mBuffNode.m_fEndTime=Time.time+_SkillDataNode.m_fEffectTime+PlayerStatus.m_Instance.m_iAddBuffTime;
				PlayerStatus.m_Instance.m_iBuffAddMAtk=(int)(mCharacterDataNode.m_iMAtk*_SkillDataNode.m_iMAtk*0.01f);
				mBuffNode.m_iAddValue=PlayerStatus.m_Instance.m_iBuffAddMAtk;
				PlayerStatus.m_Instance.AddBuff(mBuffNode);
			}
			if(_SkillDataNode.m_iDef!=0)
			{
				BuffNode mBuffNode=new BuffNode();
				mBuffNode.m_iAddType=5;
				mBuffNode.m_iEffectType=_SkillDataNode.m_iType;
				mBuffNode.m_fNowTime=Time.time;
				mBuffNode.m_fEndTime=Time.time+_SkillDataNode.m_fEffectTime+PlayerStatus.m_Instance.m_iAddBuffTime;
				PlayerStatus.m_Instance.m_iBuffAddDef=(int)(mCharacterDataNode.m_iDef*_SkillDataNode.m_iDef*0.01f);
				mBuffNode.m_iAddValue=PlayerStatus.m_Instance.m_iBuffAddDef;
				PlayerStatus.m_Instance.AddBuff(mBuffNode);
			}
			if(_SkillDataNode.m_iMDef!=0)
			{
				BuffNode mBuffNode=new BuffNode();
				mBuffNode.m_iAddType=6;
				mBuffNode.m_iEffectType=_SkillDataNode.m_iType;
				mBuffNode.m_fNowTime=Time.time;
				mBuffNode.m_fEndTime=Time.time+_SkillDataNode.m_fEffectTime+PlayerStatus.m_Instance.m_iAddBuffTime;
				PlayerStatus.m_Instance.m_iBuffAddMDef=(int)(mCharacterDataNode.m_iMDef*_SkillDataNode.m_iMDef*0.01f);
				mBuffNode.m_iAddValue=PlayerStatus.m_Instance.m_iBuffAddMDef;
				PlayerStatus.m_Instance.AddBuff(mBuffNode);
			}
			if(_SkillDataNode.m_fCritRate!=0.0f)
			{
				BuffNode mBuffNode=new BuffNode();
				mBuffNode.m_iAddType=7;
				mBuffNode.m_iEffectType=_SkillDataNode.m_iType;
				mBuffNode.m_fNowTime=Time.time;
				mBuffNode.m_fEndTime=Time.time+_SkillDataNode.m_fEffectTime+PlayerStatus.m_Instance.m_iAddBuffTime;
				// Crit rate uses the same percentage but stays a float, stored in m_fAddValue
				// instead of m_iAddValue.
				PlayerStatus.m_Instance.m_fBuffAddCritRate=mCharacterDataNode.m_fCritRate*_SkillDataNode.m_fCritRate*0.01f;
				mBuffNode.m_fAddValue=PlayerStatus.m_Instance.m_fBuffAddCritRate;
				PlayerStatus.m_Instance.AddBuff(mBuffNode);
			}
		}
		
		/// <summary>
		/// Hides and rewinds every slot, then shows one slot per buff in list order. The sprite is
		/// "BuffIcon" plus the add type, and BuffData keeps the buff's absolute end time.
		/// </summary>
		public void SetBuffIcon()
		{
			for(int i=0; i < m_BuffIconList.Count; i++)
			{
				m_BuffIconList[i].GameObject.SetActive(false);
				m_BuffIconList[i].GetComponent<TweenAlpha>().ResetToBeginning();
				(m_BuffIconList[i].GetComponent<TweenAlpha>() as Behaviour).enabled = false;
			}
			
			if(PlayerStatus.m_Instance.m_BuffList.Count == 0)
			{
				return;
			}
			
			for(int i=0; i < PlayerStatus.m_Instance.m_BuffList.Count; i++)
			{
				m_BuffIconList[i].GameObject.SetActive(true);
				int iIndex = PlayerStatus.m_Instance.m_BuffList[i].m_iAddType;
				m_BuffIconList[i].SpriteName = "BuffIcon" + iIndex.ToString();
				m_BuffIconList[i].GetComponent<BuffData>().m_fTime = PlayerStatus.m_Instance.m_BuffList[i].m_fEndTime;
			}
		}
		
		/// <summary>
		/// Keeps the status for Update's blink check. Icon end times are absolute values worked out
		/// as now plus each buff's remaining seconds.
		/// </summary>
		public void SetBossBuffIcon(MonsterStatus boss)
		{
			if(boss == null)
			{
				return;
			}
			m_BossStatus = boss;

			for(int i=0; i < m_BossBuffIconList.Count; i++)
			{
				m_BossBuffIconList[i].GameObject.SetActive(false);
				TweenAlpha ta = m_BossBuffIconList[i].GetComponent<TweenAlpha>();
				if(ta != null)
				{
					ta.ResetToBeginning();
					(ta as Behaviour).enabled = false;
				}
			}
			
			if(m_BossStatus.buffs.Count==0)
			{
				return;
			}
			
			for(int i=0; i < m_BossStatus.buffs.Count; i++)
			{
				m_BossBuffIconList[i].GameObject.SetActive(true);
				int iIndex = m_BossStatus.buffs[i].m_iAddType;
				m_BossBuffIconList[i].SpriteName = "BuffIcon" + iIndex.ToString();
				m_BossBuffIconList[i].GetComponent<BuffData>().m_fTime = Time.time + m_BossStatus.buffs[i].remainderSec;
			}
		}
		
		/// <summary>
		/// The ID picks the slot the same way as SetTwoBossHp, and that slot's status is kept for
		/// the blink check in Update.
		/// </summary>
		public void SetTwoBossBuffIcon(MonsterStatus boss, int iID)
		{
			if(boss == null)
			{
				return;
			}
			List<Control> bossbuffList = null;
			MonsterStatus mMonsterStatus = null;
			
			if(iID != GameGlobal.m_iSecondBossID)
			{
				bossbuffList = m_TwoBossBuffIcon1List;
				m_Boss1Status = boss;
				mMonsterStatus = m_Boss1Status;
			}
			else
			{
				bossbuffList = m_TwoBossBuffIcon2List;
				m_Boss2Status=boss;
				mMonsterStatus = m_Boss2Status;
			}
			for(int i=0; i < bossbuffList.Count; i++)
			{
				bossbuffList[i].GameObject.SetActive(false);
				TweenAlpha ta = bossbuffList[i].GetComponent<TweenAlpha>();
				if(ta != null)
				{
					ta.ResetToBeginning();
					(ta as Behaviour).enabled = false;
				}
			}
			
			if(mMonsterStatus.buffs.Count==0)
			{
				return;
			}
			
			for(int i=0; i < mMonsterStatus.buffs.Count; i++)
			{
				bossbuffList[i].GameObject.SetActive(true);
				int iIndex = mMonsterStatus.buffs[i].m_iAddType;
				bossbuffList[i].SpriteName = "BuffIcon" + iIndex.ToString();
				bossbuffList[i].GetComponent<BuffData>().m_fTime = Time.time + mMonsterStatus.buffs[i].remainderSec;
			}
		}
		
		//玩家瞬間移動
		public void PlayerTurned()
		{
			// Swaps the controlled body and carries the platform state over to it. On a moving
			// platform the incoming body takes the outgoing body's parent and the outgoing body is
			// unparented.
			bool bOnMoveTerrace = m_HeroControl.m_bOnMoveTerrace;
			bool bOnTerrace = m_HeroControl.m_bOnTerrace;
			BoxCollider2D TerraceObj = m_HeroControl.m_StandTerraceObj;
			
			if(m_bUnreal)
			{
				if(bOnMoveTerrace)
				{
					PlayerStatus.m_Instance.m_goHidePlayer.transform.parent = PlayerStatus.m_Instance.m_goPlayer.transform.parent;
					PlayerStatus.m_Instance.m_goHidePlayer.transform.localPosition = PlayerStatus.m_Instance.m_goPlayer.transform.localPosition;
					PlayerStatus.m_Instance.m_goPlayer.transform.parent = null;
				}
				else
				{
					PlayerStatus.m_Instance.m_goHidePlayer.transform.localPosition = PlayerStatus.m_Instance.m_goPlayer.transform.localPosition;
				}
				
				// Tags are swapped so that "Player" always marks the controlled body.
				PlayerStatus.m_Instance.m_goHidePlayer.tag = "Player";
				PlayerStatus.m_Instance.m_goPlayer.tag = "HidePlayer";
				
				m_PlayerHead.SpriteName = PlayerStatus.m_Instance.m_strUseCharIllusionID;
				m_HeroControl = PlayerStatus.m_Instance.m_goHidePlayer.GetComponent<HeroControl>();
				m_HeroControl.m_bOnMoveTerrace = bOnMoveTerrace;
				m_HeroControl.m_bOnTerrace = bOnTerrace;
				m_HeroControl.m_StandTerraceObj = TerraceObj;
				m_HeroControl.ChangeModelCloseWeight();
				PlayerStatus.m_Instance.m_goHidePlayer.SetActive(true);
				PlayerStatus.m_Instance.m_goPlayer.SetActive(false);
			}
			else
			{
				if(bOnMoveTerrace)
				{
					PlayerStatus.m_Instance.m_goPlayer.transform.parent = PlayerStatus.m_Instance.m_goHidePlayer.transform.parent;
					PlayerStatus.m_Instance.m_goPlayer.transform.localPosition = PlayerStatus.m_Instance.m_goHidePlayer.transform.localPosition;
					PlayerStatus.m_Instance.m_goHidePlayer.transform.parent = null;
				}
				else
				{
					PlayerStatus.m_Instance.m_goPlayer.transform.localPosition = PlayerStatus.m_Instance.m_goHidePlayer.transform.localPosition;
				}
				
				PlayerStatus.m_Instance.m_goHidePlayer.tag = "HidePlayer";
				PlayerStatus.m_Instance.m_goPlayer.tag = "Player";
				m_PlayerHead.SpriteName = PlayerStatus.m_Instance.m_strUseCharID;
				m_HeroControl.ReSetIllusion();
				m_HeroControl = PlayerStatus.m_Instance.m_goPlayer.GetComponent<HeroControl>();
				m_HeroControl.m_bOnMoveTerrace = bOnMoveTerrace;
				m_HeroControl.m_bOnTerrace = bOnTerrace;
				m_HeroControl.m_StandTerraceObj = TerraceObj;
				PlayerStatus.m_Instance.m_goPlayer.SetActive(true);
				PlayerStatus.m_Instance.m_goHidePlayer.SetActive(false);
				m_HeroControl.SetChangeBreakFace();
			}
			// Entering illusion finishes straight away. Leaving illusion waits for Update to reach
			// the end of the effect lifespan.
			if(m_bUnreal)
			{
				m_HeroControl.ReSetAni();
        		PlayerTurnedEnd();
			}
		}
		
		/// <summary>
		/// Unlocks input, starts the 0.5 second post-swap grace that Update ends, rebinds to the
		/// shown body and unloads assets no longer in use.
		/// </summary>
		public void PlayerTurnedEnd()
		{
			GameGlobal.m_bUncontrollable = false;
			GameGlobal.m_bChanging = false;
			m_bChangeModelCantHurt = true;
			m_fCantHurtStartTime = Time.time;
			m_goEffect = null;
			if(m_bUnreal)
			{
				m_HeroControl = PlayerStatus.m_Instance.m_goHidePlayer.GetComponent<HeroControl>();
			}
			else
			{
				m_HeroControl = PlayerStatus.m_Instance.m_goPlayer.GetComponent<HeroControl>();
			}
			m_HeroControl.ChangeEnd();
			Resources.UnloadUnusedAssets();
		}
		
		/// <summary>
		/// Runs one second after ChangePlayer, from Update.
		/// </summary>
		private void ChangePlayerEnd()
		{
			m_bChangePlayer = false;
			GameGlobal.m_bUncontrollable = false;
			GameGlobal.m_bChangeModel = false;
			m_goEffect = null;
			m_HeroControl.ChangeModelOpenWeight();
		}
		
		/// <summary>
		/// Clears the textures held by the icon and effect widgets when the layer is destroyed.
		/// </summary>
		void OnDestroy()
		{
			m_ItemIcon1.Texture = null;
			m_ItemIcon2.Texture = null;
			m_BtnEffect1.Texture = null;
			m_BtnRightEffect.Texture = null;
			m_BtnUpEffect.Texture = null;
			m_BtnLfetEffect.Texture = null;
			m_BtnDownEffect.Texture = null;
			m_BtnAtkEffect.Texture = null;
			m_BossHead.Texture = null;
			m_BtnJumpEffect.Texture = null;
		}
		
		void Update()
		{
			if(m_bChangePlayer && Time.time - m_fChangePTime > 1.0f)
			{
				ChangePlayerEnd();
			}
			
			// Swap-back from illusion: with a 2 second lifespan the bodies swap at 1.2 seconds and
			// PlayerTurnedEnd runs at 2 seconds.
			if(GameGlobal.m_bChanging && Time.time - m_fChangeTime > m_fSurviveTime * 0.6f && !m_bUnreal && !m_bChangeEnd)
			{
				m_bChangeEnd = true;
				PlayerTurned();
			}
			
			if(m_bChangeEnd && Time.time - m_fChangeTime >= m_fSurviveTime)
			{
				m_HeroControl.ReSetAni();
				PlayerTurnedEnd();	
				m_bChangeEnd = false;
			}
			
			if(m_bItem1CD || m_bItem2CD)
			{
				SetCDMaskValue();
			}
			// The point label holds for 1.5 seconds before MoveUot fades it out.
			if(m_bShowLabel && Time.time - m_fShoeTime >= 1.5f)
			{
				m_bShowLabel = false;
        		MoveUot();
			}
			if(m_bChangeModelCantHurt && Time.time - m_fCantHurtStartTime > 0.5f)
			{
				m_bChangeModelCantHurt = false;
				GameGlobal.m_bCantHurt = false;
			}
			
			// Shown icons within 1.5 seconds of their end time play their alpha tween as a blink.
			if(PlayerStatus.m_Instance != null && PlayerStatus.m_Instance.m_BuffList.Count != 0)
			{
				for(int i=0; i<m_BuffIconList.Count; i++)
				{
					if(m_BuffIconList[i].GameObject.activeSelf && m_BuffIconList[i].GetComponent<BuffData>().m_fTime - Time.time <= 1.5f)
					{
						(m_BuffIconList[i].GetComponent<TweenAlpha>() as UITweener).Play();
					}
				}
			}

			if(m_BossStatus != null && m_BossStatus.buffs.Count != 0)
			{
				for(int i=0; i < m_BossBuffIconList.Count; i++)
				{
					if(m_BossBuffIconList[i].GameObject.activeSelf && m_BossBuffIconList[i].GetComponent<BuffData>().m_fTime - Time.time <= 1.5f)
					{
						TweenAlpha ta = m_BossBuffIconList[i].GetComponent<TweenAlpha>();
						if(ta != null)
						{
							ta.Play();
						}
					}
				}
			}
			if(m_Boss1Status != null && m_Boss1Status.buffs.Count != 0)
			{
				for(int i=0;i<m_TwoBossBuffIcon1List.Count;i++)
				{
					if(m_TwoBossBuffIcon1List[i].GameObject.activeSelf && m_TwoBossBuffIcon1List[i].GetComponent<BuffData>().m_fTime - Time.time <= 1.5f)
					{
						TweenAlpha ta = m_TwoBossBuffIcon1List[i].GetComponent<TweenAlpha>();
						if(ta != null)
						{
							ta.Play();
						}
					}
				}
			}
			if(m_Boss2Status != null && m_Boss2Status.buffs.Count != 0)
			{
				for(int i=0;i<m_TwoBossBuffIcon2List.Count;i++)
				{
					if(m_TwoBossBuffIcon2List[i].GameObject.activeSelf && m_TwoBossBuffIcon2List[i].GetComponent<BuffData>().m_fTime - Time.time <= 1.5f)
					{
						TweenAlpha ta = m_TwoBossBuffIcon2List[i].GetComponent<TweenAlpha>();
						if(ta != null)
						{
							ta.Play();
						}
					}
				}
			}
			
			// Keeps the effect on whichever body is active, using its world position.
			if(m_goEffect != null)
			{
				if(PlayerStatus.m_Instance.m_goHidePlayer.activeSelf)
				{
					m_goEffect.transform.localPosition = PlayerStatus.m_Instance.m_goHidePlayer.transform.position;
				}
				else
				{
					m_goEffect.transform.localPosition = PlayerStatus.m_Instance.m_goPlayer.transform.position;
				}
			}
			
			if(m_bShowStageName && Time.time - m_fShowTime >= 1.0f)
			{
				m_bShowStageName=false;
        		(m_StageNameGroup.GetComponent<TweenAlpha>() as UITweener).Play();
			}

			// Charges the defense cost each second; when CheckSkillUse refuses it, the skill ends
			// through NoEnoughMP.
			if(m_bSpecialSkill && Time.time - m_fLessMpTime >= 1.0f)
			{
				if(PlayerStatus.m_Instance.CheckSkillUse(m_iSpecialMp))
				{
					m_fLessMpTime = Time.time;
				}
				else
				{
					NoEnoughMP();
				}
			}

      
      		// Keyboard input goes through the same handlers: Space jumps, Left attacks, Up presses
      		// the head, Down uses defense or the big skill depending on illusion, and Right
      		// dashes.
      		if(Input.GetKeyDown(KeyCode.Space))
        	{
				BtnJumpOnPress(m_BtnJump.GameObject , true);
			}
			
			if(Input.GetKeyDown(KeyCode.LeftArrow))
			{
				BtnAtkOnPress(m_BtnAtk.GameObject , true);
			}
			else if(Input.GetKeyUp(KeyCode.LeftArrow))
			{
				BtnAtkOnPress(m_BtnAtk.GameObject, false);
			}
			
			if(Input.GetKeyDown(KeyCode.UpArrow))
			{
				PlayerHeadOnPress(m_PlayerHead.GameObject , true);
			}
			else if(Input.GetKeyUp(KeyCode.UpArrow))
			{
				PlayerHeadOnPress(m_PlayerHead.GameObject, false);
			}
			
			if(Input.GetKeyDown(KeyCode.DownArrow))
			{
				if(!m_bUnreal)
				{
					BtnDefenseOnPress(m_BtnDefense.GameObject , true);
				}
				else
				{
					BtnBigSkillOnPress(m_BtnBigSkill.GameObject , true);
				}
			}
			else if(Input.GetKeyUp(KeyCode.DownArrow))
			{
				if(!m_bUnreal)
				{
					BtnDefenseOnPress(m_BtnDefense.GameObject, false);
				}
				else
				{
					BtnBigSkillOnPress(m_BtnBigSkill.GameObject, false);
				}
			}
			
			if(Input.GetKeyDown(KeyCode.RightArrow))
			{
				BtnSprintOnPress(m_BtnSprint.GameObject , true);
			}
			else if(Input.GetKeyUp(KeyCode.RightArrow))
			{
				BtnSprintOnPress(m_BtnSprint.GameObject, false);
			}
			
			if(Input.GetKeyDown(KeyCode.W))
			{
				// W/A/S/D set the direction before the press, and m_bKeyboard stops CheckPosition
				// from replacing it with the touch position.
				m_bKeyboard = true;
				m_iDirType = 1;
				BtnControlOnPress(m_BtnControl.GameObject , true);
			}
			else if(Input.GetKeyUp(KeyCode.W))
			{
				BtnControlOnPress(m_BtnControl.GameObject , false);
			}
			
			if(Input.GetKeyDown(KeyCode.S))
			{
				m_bKeyboard = true;
				m_iDirType = 2;
				BtnControlOnPress(m_BtnControl.GameObject , true);
			}
			else if(Input.GetKeyUp(KeyCode.S))
			{
				BtnControlOnPress(m_BtnControl.GameObject , false);
			}
			
			if(Input.GetKeyDown(KeyCode.A))
			{
				m_bKeyboard = true;
				m_iDirType = 3;
				BtnControlOnPress(m_BtnControl.GameObject , true);
			}
			else if(Input.GetKeyUp(KeyCode.A))
			{
				BtnControlOnPress(m_BtnControl.GameObject , false);
			}
			
			if(Input.GetKeyDown(KeyCode.D))
			{
				m_bKeyboard = true;
				m_iDirType = 4;
				BtnControlOnPress(m_BtnControl.GameObject , true);
			}
			else if(Input.GetKeyUp(KeyCode.D))
			{
				BtnControlOnPress(m_BtnControl.GameObject , false);
			}
		}
		#endregion
	}
}
