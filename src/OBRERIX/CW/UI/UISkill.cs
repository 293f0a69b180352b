/*
 * Runs a skill screen where the player picks a party character by tab, looks through that
 * character's learnable skills in a fixed set of rows, and learns or levels them up with money.
 * AssignControl links named child controls to fields, and links per-row parts to SkillLearnItem
 * slots by the m_iIndex stored on each part's data component. Show resets the selection and calls
 * SelectCharacter, which fills the rows through SetSkillData and the detail panel through
 * SetSkillInfo and SetConsumeHurt. Clicking a row plays that skill's action through SkillControl
 * and tweens the character base and camera; public callbacks that this class never calls itself,
 * such as ShowSkill, SkillDown and PlayLineBottomEnd, move those tweens and speed lines forward.
 * m_bEffect and SkillControl.m_bShowAni act together as a busy lock that most handlers check
 * first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace OBRERIX.CW.UI {

public class UISkill : UILayer {

	/// <summary>
	/// Sets the size of m_OrderList and m_SkillLearnItemList in Awake. Every m_iIndex read in
	/// AssignControl, and every learn-group row that SetSkillData fills, must stay below this
	/// count, or the list lookup throws.
	/// </summary>
	private int m_iMaxLearnSkill = 10;		//所屬技能最大數量

	private Control m_Group;				//畫面群組
	private Control m_BlackBase;			//點擊底图
	private Control m_TouchEffectGroup;		//點擊圈圈群組
	private Control m_TouchEffect1;			//圈圈1
	private Control m_TouchEffect2;			//圈圈2
	private Control m_ScrollBar;			//拉伸紐
	
	private Control m_LabelSelectName;		//技能名稱
	private Control m_LabelHurt;			//攻擊增加數值
	private Control m_MPBackground;		//消耗MP背景
	private Control m_LabelMP;				//消耗MP數值
	
	private Control m_BtnLearn;				//學習按鈕
	private Control m_BtnLevelUp;			//升級技能
	private Control m_BtnLock;				//解鎖技能
	private Control m_BtnMagnifier;		//放大鏡
	private Control m_BtnReturn;			//離開按鈕
	
	private Control m_MessageGroup;		//錯誤訊息
	private Control m_LabelMsg;			//錯誤訊息內容
	private Control m_BtnOk;				//確定
	private Control m_BtnOkOn;				//確定
	
	private Control m_SpeedLineTop;
	private Control m_SpeedLineBottom;
	
	private Control m_SkillLearnEffect;
	private Control m_SkillLvUpEffect;
	
	private Control m_SkillTipGroup;		//技能提示畫面群組
	private Control m_LabelSkillTip;		//技能提示文字
	private Control m_SkillTipBase;			//技能提示畫面群組群組（藉以關閉使用）
	
	private Control m_MsgCharacterGroup;	//錯誤訊息、技能提示畫面背景人物群組
	/// <summary>
	/// Awake fills this with placeholder Controls, and AssignControl replaces them by index. The
	/// index is the skill's input type minus one, and UpdateInputIcon shows only that one entry.
	/// </summary>
	private List<Control> m_OrderList;				//招式類型list
	private List<Control> m_BtnTabList;				//角色頁籤Tab
	private List<Control> m_BtnTabCloseList;			//關閉Tab Button
	/// <summary>
	/// One slot per skill row. Awake creates empty items, and AssignControl fills in each part by
	/// index, so a row is usable only after all its named parts have been assigned.
	/// </summary>
	private List<SkillLearnItem> m_SkillLearnItemList;	//所屬技能資料集合
	/// <summary>
	/// Filled in the order AssignControl visits C001 to C004. Each GameObject's name is compared
	/// against character IDs, so the names must match the IDs in the player data exactly.
	/// </summary>
	private List<GameObject> m_Character;			//五個角色容器
	private List<GameObject> m_MsgCharacter;		//錯誤訊息人物容器
	private GameObject m_EffectPoint;										//特效產生點
	
	/// <summary>
	/// Empty means no character is shown yet. Show clears it so that SelectCharacter's
	/// same-character check cannot skip the refresh when the screen reopens.
	/// </summary>
	private string m_strCurrentSelectID = string.Empty;	// 目前選擇角色編號
	private SkillControl m_SkillControl;				// 控制角色動作與特效
	private CharacterBaseNode m_CharacterData;			// 角色資料
	private TweenPosition m_TweenPosition_CharacterBase;// 角色位移
	private TweenPosition m_TweenPosition_Camear;		// camera位移
	private TweenAlpha m_TweenAlpha_LineTop;			//上方線條動畫
	private TweenAlpha m_TweenAlpha_LineBottom;			//下方線條動畫
	/// <summary>
	/// Row index into m_SkillLearnItemList. It is kept separate from m_iSelectID because row order
	/// comes from the learn data, not from skill IDs.
	/// </summary>
	private int m_iSelectIndex;							//目前所屬技能選擇編號
	/// <summary>
	/// Learn-data skill ID. SkillData lookups in this class use this ID plus an offset (plus 1, or
	/// plus the current level).
	/// </summary>
	private int m_iSelectID;							//選擇技能編號
	/// <summary>
	/// Action ID from SkillData, stored when a row is clicked. The later tween callbacks compare it
	/// against 8, 12, 13, 14 and 15 to decide how to continue.
	/// </summary>
	private int m_iSkillAniID;							//技能動作編號
	/// <summary>
	/// Set when the learn or level-up effect is shown, and cleared by EffectEnd or AndroidBreak.
	/// While set, row clicks, buttons and character switching do nothing.
	/// </summary>
	private bool m_bEffect;								//目前控制中
	/// <summary>
	/// Set only by the action-12 branch for C003 in SkillBaseOnClick. PlayLineBottomEnd clears it,
	/// and PlayLineTopEnd reads it without clearing.
	/// </summary>
	private bool m_bNotJump;							//轉為下砍
	
	/// <summary>
	/// Tween "to" targets. Playing a TweenPosition with Play(false) later moves the object back
	/// toward its start.
	/// </summary>
	private Vector3 m_vecJumpY = new Vector3(10, -352, 0);
	private Vector3 m_vecBigSkillY = new Vector3(10, -109, 0);
	private Vector3 m_CameraBigSkillY = new Vector3(-335, 4215, 1);
	private Vector3 m_CameraSkillY = new Vector3(-335, 4625, 1);
	
	/// <summary>
	/// Set by Show. While true, BtnTabOnClick ignores the tab whose BtnIndex.m_iIndex is 1.
	/// </summary>
	private bool m_bCantUse;							//角色一無法使用技能咒縛
	private static Dictionary<string, int> my;
	/// <summary>
	/// The lists are created before base.Awake(). AssignControl writes into the ten pre-filled
	/// slots by index instead of adding to them, so the placeholders must already exist when it
	/// runs.
	/// </summary>
	protected override void Awake() {
		m_OrderList = new List<Control>();
		m_SkillLearnItemList = new List<SkillLearnItem>();
		for (int i = 0; i < m_iMaxLearnSkill; i++) {
			Control ctrl = new Control();
			m_OrderList.Add(ctrl);
			SkillLearnItem item = new SkillLearnItem();
			m_SkillLearnItemList.Add(item);
		}
		m_BtnTabList = new List<Control>();
		m_BtnTabCloseList = new List<Control>();
		m_Character = new List<GameObject>();
		m_MsgCharacter = new List<GameObject>();
		
		base.Awake();
	}
	private void Start() {
		m_bCantUse = false;
	}
	/// <summary>
	/// 對換layer控制項
	/// </summary>
	/// <param name="sender"></param>
	protected override void AssignControl(Transform sender) {
		// Dispatches on the child's name, and any name not listed here is ignored. Per-row parts
		// read their row number from the attached ImageData, LabelData or SkillBaseImage
		// component, while tabs and character containers are added in the order they are visited.
		switch (sender.name) {
			case "Group":			m_Group = (Control)sender;			break;
			case "BlackBase":
				m_BlackBase = (Control)sender;
				m_BlackBase.OnPress += BlackBaseOnPress;
			break;
			case "TouchEffectGroup":	m_TouchEffectGroup = (Control)sender;				break;
			case "TouchEffect1":		m_TouchEffect1 = (Control)sender;					break;
			case "TouchEffect2":		m_TouchEffect2 = (Control)sender;					break;
			case "C001":				m_Character.Add(((Control)sender).GameObject);		break;
			case "C002":				m_Character.Add(((Control)sender).GameObject);		break;
			case "C003":				m_Character.Add(((Control)sender).GameObject);		break;
			case "C004":				m_Character.Add(((Control)sender).GameObject);		break;
			case "EffectPoint":			m_EffectPoint = sender.gameObject;		break;
			
			case "BtnMagnifier":
				m_BtnMagnifier = (Control)sender;
				m_BtnMagnifier.OnClick += BtnMagnifierOnClick;
			break;
			
			case "Camera":
				m_TweenPosition_Camear = sender.GetComponent<TweenPosition>();
			break;
			
			case "CharacterBase":
				m_TweenPosition_CharacterBase = sender.GetComponent<TweenPosition>();
			break;
			
			case "SpeedLineTop":
				m_SpeedLineTop = (Control)sender;
				m_TweenAlpha_LineTop = sender.GetComponent<TweenAlpha>();
			break;
			
			case "SpeedLineBottom":
				m_SpeedLineBottom = (Control)sender;
				m_TweenAlpha_LineBottom = sender.GetComponent<TweenAlpha>();
			break;
			
			case "SkillBase":			//技能底图
				Control skillBase = (Control)sender;
				skillBase.OnClick += SkillBaseOnClick;
				// Besides the row index, the same SkillBaseImage also carries the skill ID that
				// SetSkillData writes. SkillBaseOnClick reads both values from it.
				m_SkillLearnItemList[skillBase.GetComponent<SkillBaseImage>().m_iIndex].m_SkillBase = skillBase;
			break;
			
			case "LVMaxImage":			//最滿級技能技圖示
				Control lvMaxImage = (Control)sender;
				m_SkillLearnItemList[lvMaxImage.GetComponent<ImageData>().m_iIndex].m_LVMaxImage = lvMaxImage;
			break;
			
			case "LvBase":				//技能等級底圖
				Control lvBase = (Control)sender;
				m_SkillLearnItemList[lvBase.GetComponent<ImageData>().m_iIndex].m_LvBase = lvBase;
			break;
			
			case "LabelLV":				//技能等級
				Control lvLabel = (Control)sender;
				m_SkillLearnItemList[lvLabel.GetComponent<LabelData>().m_iIndex].m_LabelLV = lvLabel;
			break;
			
			case "LvImage":				//底圖等級圖示
				Control lvImage = (Control)sender;
				m_SkillLearnItemList[lvImage.GetComponent<ImageData>().m_iIndex].m_LvImage = lvImage;
			break;
			
			case "SkillNameBase":		//技能名稱底圖
				Control skillNameBase = (Control)sender;
				m_SkillLearnItemList[skillNameBase.GetComponent<ImageData>().m_iIndex].m_SkillNameBase = skillNameBase;
			break;
			
			case "LabelSkillName":			//技能名稱
				Control labelSkillName = (Control)sender;
				m_SkillLearnItemList[labelSkillName.GetComponent<LabelData>().m_iIndex].m_LabelSkillName = labelSkillName;
			break;
			
			case "SelectedBox":			//技能框框
				Control selectedBox = (Control)sender;
				m_SkillLearnItemList[selectedBox.GetComponent<ImageData>().m_iIndex].m_SelectedBox = selectedBox;
			break;
			
			case "NewImage":			//新技能圖示
				Control newImage = (Control)sender;
				m_SkillLearnItemList[newImage.GetComponent<ImageData>().m_iIndex].m_NewImage = newImage;
			break;
			
			case "MoneyBase":			//金錢底圖
				Control moneyBase = (Control)sender;
				m_SkillLearnItemList[moneyBase.GetComponent<ImageData>().m_iIndex].m_MoneyBase = moneyBase;
			break;
			
			case "LabelMoney":			//金錢金額
				Control labelMoney = (Control)sender;
				m_SkillLearnItemList[labelMoney.GetComponent<LabelData>().m_iIndex].m_LabelMoney = labelMoney;
			break;
			
			case "ScrollBar":
				m_ScrollBar = (Control)sender;
			break;
			
			case "LabelSelectName":
				m_LabelSelectName = (Control)sender;
			break;
			
			// Replaces the placeholder created in Awake at this input-type slot.
			case "Order":
				Control order = (Control)sender;
				m_OrderList[order.GetComponent<ImageData>().m_iIndex] = order;
			break;
			
			case "LabelHurt":
				m_LabelHurt = (Control)sender;
			break;
			
			case "MPBackground":
				m_MPBackground = (Control)sender;
			break;
			
			case "LabelMP":
				m_LabelMP = (Control)sender;
			break;
			
			case "BtnLearn":
				m_BtnLearn = (Control)sender;
				m_BtnLearn.OnClick += BtnLearnOnClick;
			break;
			
			case "BtnLevelUp":
				m_BtnLevelUp = (Control)sender;
				m_BtnLevelUp.OnClick += BtnLevelUpOnClick;
			break;
			
			case "BtnLock":
				m_BtnLock = (Control)sender;
				m_BtnLock.OnClick += BtnLockOnClick;
			break;
			
			case "BtnReturn":
				m_BtnReturn = (Control)sender;
				m_BtnReturn.OnClick += BtnReturnOnClick;
			break;
			
			// Tabs are stored in the order they are visited. SelectCharacter gives each tab a
			// sprite name from its list position, so this order decides which "CharacterN" sprite
			// each tab shows.
			case "BtnTab":				//Tab頁籤
				Control btnTab = (Control)sender;
				btnTab.OnClick += BtnTabOnClick;
				m_BtnTabList.Add(btnTab);
			break;
			
			// Overlays with no click handler. CheckTabVisible shows or hides them according to the
			// party list.
			case "BtnTabClose":				//關閉Tab頁籤
				Control btnTabClose = (Control)sender;
				m_BtnTabCloseList.Add(btnTabClose);
			break;
			
			case "SkillLearnEffect":
				m_SkillLearnEffect = (Control)sender;
			break;
			
			case "SkillLvUpEffect":
				m_SkillLvUpEffect = (Control)sender;
			break;
			
			case "MessageGroup":
				m_MessageGroup = (Control)sender;
			break;
			
			case "LabelMsg":
				m_LabelMsg = (Control)sender;
			break;
			
			// Uses OnPress instead of OnClick so the highlight BtnOkOn shows while the button is
			// held, and the message closes when it is released.
			case "BtnOk":
				m_BtnOk = (Control)sender;
				m_BtnOk.OnPress += BtnOkOnPress;
			break;
			
			case "BtnOkOn":
				m_BtnOkOn = (Control)sender;
			break;
			
			case "MsgC001":			//錯誤訊息人物
				Control msg001 = (Control)sender;
				m_MsgCharacter.Add(msg001.GameObject);
			break;
			
			case "MsgC002":			//錯誤訊息人物
				Control msg002 = (Control)sender;
				m_MsgCharacter.Add(msg002.GameObject);
			break;
			
			case "MsgC003":			//錯誤訊息人物
				Control msg003 = (Control)sender;
				m_MsgCharacter.Add(msg003.GameObject);
			break;
			
			case "MsgC004":			//錯誤訊息人物
				Control msg004 = (Control)sender;
				m_MsgCharacter.Add(msg004.GameObject);
			break;
			
			case "SkillTipGroup":
				m_SkillTipGroup = (Control)sender;
			break;
			
			case "LabelSkillTip":
				m_LabelSkillTip = (Control)sender;
			break;
			
			case "SkillTipBase":
				m_SkillTipBase = (Control)sender;
				m_SkillTipBase.OnClick += SkillTipBaseOnClick;
			break;
			
			case "MsgCharacterGroup":
				m_MsgCharacterGroup = (Control)sender;
			break;
		}
	}
	
	#region 前置作業
	//顯示層
	public void Show() {
		// Records this screen as the open UI. AndroidBreak clears the value again on exit.
		PlayerStatus.m_Instance.m_strOpenUIName = gameObject.name;
		m_Group.GameObject.SetActive(true);
		//初始化
		m_bEffect = false;
		m_bNotJump = false;
		// Selection resets to the first row, and SelectCharacter resets it the same way. The row at
		// this index gets the selection box and the detail panel in SetSkillData.
		m_iSelectIndex = 0;
		// m_strCurrentSelectID must be emptied before SelectCharacter below; otherwise reopening
		// on the same character would return early and leave stale rows.
		m_iSelectID = 0;
		m_strCurrentSelectID = string.Empty;
		//檢查TAB
		CheckTabVisible();
		//顯示角色
		SelectCharacter(PlayerStatus.m_Instance.m_strUseCharID);
		//未集齊五人皆無法使用咒縛
		if (PlayerStatus.m_Instance.m_iNothingnessStatus ==1 && PlayerStatus.m_Instance.m_iShuttle == 0) {
			m_bCantUse = true;
			for (int i = 0; i < m_BtnTabList.Count; i++) {
				if (m_BtnTabList[i].GetComponent<BtnIndex>().m_iIndex == 1) {
					m_BtnTabList[i].GetComponent<UISprite>().color = new Color(0.39f, 0.39f, 0.39f);
					break;
				}
			}
		} else {
			m_bCantUse = false;
			for (int i = 0; i < m_BtnTabList.Count; i++) {
				if (m_BtnTabList[i].GetComponent<BtnIndex>().m_iIndex == 1) {
					m_BtnTabList[i].GetComponent<UISprite>().color = Color.white;
					break;
				}
			}
		}
	}
	
	//檢查TAB
	private void CheckTabVisible() {
		// Each close overlay starts visible. It is hidden when the party list has exactly four
		// entries, or when the party already holds the character ID in the overlay's m_strMsg. For
		// example, with a party of C001 and C002, the overlays for C003 and C004 stay visible.
		for (int i = 0; i < m_BtnTabCloseList.Count; i++) {
			m_BtnTabCloseList[i].GameObject.SetActive(true);
			string strCharID = m_BtnTabCloseList[i].GetComponent<BtnIndex>().m_strMsg;
			if (PlayerStatus.m_Instance.m_CharList.Count == 4) {
				m_BtnTabCloseList[i].GameObject.SetActive(false);
			}
			else {
				for (int j = 0; j < PlayerStatus.m_Instance.m_CharList.Count; j++) {
				
					if (PlayerStatus.m_Instance.m_CharList[j].m_strCharID.Equals(strCharID)) {
						m_BtnTabCloseList[i].GameObject.SetActive(false);
						break;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// 選擇角色
	/// </summary>
	/// <param name="strID">strID 為「"C001"」孔明、「C002」關羽、「C003」張飛、「C004」趙雲</param>
	private void SelectCharacter(string strID) {
		// Switching is ignored while a skill animation or learn effect is running, or when the
		// requested character is already the one shown.
		if (m_SkillControl != null) {
			if (m_SkillControl.m_bShowAni) {
				return;
			}
		}
		if (m_bEffect) {
			return;
		}
		//判斷是否原角色，是的話不用切換
		if (m_strCurrentSelectID.Equals(strID)) {
			return;
		}
		//設定目前選擇的角色編號
		m_strCurrentSelectID = strID;
		// This character's level is used by CheckCanLearn and by the level-up and lock checks.
		m_CharacterData = PlayerStatus.m_Instance.GetChar(strID);
		//第一個技能為目前選擇技能
		m_iSelectIndex = 0;
		m_iSelectID = 0;
		((UIScrollBar)m_ScrollBar.GetComponent<UIScrollBar>()).value = 0;
		SetSkillData();
		//顯示角色與技圖示
		for (int i = 0; i < m_Character.Count; i++) {
			if (m_Character[i].name.Equals(strID)) {
				m_SkillControl = m_Character[i].GetComponent<SkillControl>();
				m_SkillControl.m_bShowAni = false;
				m_SkillControl.WeaponVisible();
				m_Character[i].SetActive(true);
			}
			else {
				m_Character[i].SetActive(false);
			}
		}
		//顯示錯誤訊息背景人物
		for (int i = 0; i < m_MsgCharacter.Count; i++) {
			if (m_MsgCharacter[i].name.Equals("Msg" + strID)) {
				m_MsgCharacter[i].SetActive(true);
			}
			else {
				m_MsgCharacter[i].SetActive(false);
			}
		}
		//tab更換坐選
		for (int i = 0; i < m_BtnTabList.Count; i++) {
			if (m_BtnTabList[i] == null)
				continue;
			// Sprite names come from the tab's list position, not its character. For example, the
			// third tab becomes "Character3Focus" when it is selected and "Character3" otherwise.
			string objName = string.Format("Character{0}", i + 1);
			if (m_BtnTabList[i].GetComponent<BtnIndex>().m_strMsg.Equals(strID)) {
				m_BtnTabList[i].SpriteName = objName + "Focus";
			}
			else {
				m_BtnTabList[i].SpriteName = objName;
			}
		}
	}
	
	//設定技能
	private void SetSkillData() {
		// Learn group i fills row i. Rows past list.Count keep whatever they showed before. Each
		// row ends in one of three states: not learned but unlockable, not learned and locked, or
		// learned.
		List<LearGroupNode> list = Game.LearnData.GetLearGroupList(m_strCurrentSelectID);
		for (int i = 0; i < list.Count; i++) {
			PlayerSkillNode playerSkillNode = PlayerStatus.m_Instance.HaveSkill(m_strCurrentSelectID, list[i].m_iSkillID);
			m_SkillLearnItemList[i].m_SkillBase.GetComponent<SkillBaseImage>().m_iSkillID = list[i].m_iSkillID;
			m_SkillLearnItemList[i].m_LabelSkillName.Text = list[i].m_strName;
			m_SkillLearnItemList[i].m_SelectedBox.GameObject.SetActive(false);
			//前置技能有
			if (playerSkillNode == null) {
				if (CheckCanLearn(list[i].m_LearnDataNodeList[0]) == true) {
					//new
					int iNew = PlayerPrefs.GetInt(list[i].m_iSkillID.ToString(), 0);
					if (iNew == 0) {
						m_SkillLearnItemList[i].m_LvBase.GameObject.SetActive(false);
						m_SkillLearnItemList[i].m_NewImage.GameObject.SetActive(true);
					} else {
						m_SkillLearnItemList[i].m_LvBase.GameObject.SetActive(true);
						m_SkillLearnItemList[i].m_NewImage.GameObject.SetActive(false);
					}
					m_SkillLearnItemList[i].m_LabelMoney.Text = list[i].m_LearnDataNodeList[0].m_iPoint.ToString();
					// The price turns red only when it is strictly more than the money held. For
					// example, a price of 500 with exactly 500 money stays blue.
					if (list[i].m_LearnDataNodeList[0].m_iPoint > PlayerStatus.m_Instance.Money) {
						m_SkillLearnItemList[i].m_LabelMoney.GetComponent<UILabel>().color = Color.red;
					} else {
						m_SkillLearnItemList[i].m_LabelMoney.GetComponent<UILabel>().color = new Color(0.43f, 0.79f, 0.91f);
					}
					m_SkillLearnItemList[i].m_SkillBase.SpriteName = "SkillBackground";
					m_SkillLearnItemList[i].m_LVMaxImage.GameObject.SetActive(false);
					m_SkillLearnItemList[i].m_MoneyBase.GameObject.SetActive(true);
					m_SkillLearnItemList[i].m_LvBase.SpriteName = "SkillLevelBackground2";
					m_SkillLearnItemList[i].m_LvImage.SpriteName = "LV";
					m_SkillLearnItemList[i].m_LabelLV.Text = string.Empty;
					m_SkillLearnItemList[i].m_SkillNameBase.SpriteName = "Base_n";
					m_SkillLearnItemList[i].m_LabelSkillName.GetComponent<UILabel>().color = new Color(1, 0.95f, 0.878f);
				}
				else {
					m_SkillLearnItemList[i].m_SkillBase.SpriteName = "SkillBackgroundDisable";
					m_SkillLearnItemList[i].m_LVMaxImage.GameObject.SetActive(false);
					m_SkillLearnItemList[i].m_MoneyBase.GameObject.SetActive(false);
					m_SkillLearnItemList[i].m_LvBase.SpriteName = "SkillLevelBackground";
					m_SkillLearnItemList[i].m_LvImage.SpriteName = "LVGray";
					m_SkillLearnItemList[i].m_LabelLV.Text = string.Empty;
					m_SkillLearnItemList[i].m_SkillNameBase.SpriteName = "Base_d";
					m_SkillLearnItemList[i].m_LabelSkillName.GetComponent<UILabel>().color = new Color(0.28f, 0.28f, 0.28f);
					m_SkillLearnItemList[i].m_NewImage.GameObject.SetActive(false);
				}
			}
			else {
				m_SkillLearnItemList[i].m_SkillBase.SpriteName = "SkillBackground";
				// A level equal to the number of learn nodes counts as maximum, so the max icon
				// replaces the price.
				if (playerSkillNode.m_iLevel == list[i].m_LearnDataNodeList.Count) {
					m_SkillLearnItemList[i].m_LVMaxImage.GameObject.SetActive(true);
					m_SkillLearnItemList[i].m_MoneyBase.GameObject.SetActive(false);
				}
				else {
					m_SkillLearnItemList[i].m_LVMaxImage.GameObject.SetActive(false);
					m_SkillLearnItemList[i].m_MoneyBase.GameObject.SetActive(true);
				}
				//學習資料
				LearnDataNode learnNextData = list[i].m_LearnDataNodeList[playerSkillNode.m_iLevel - 1];
				m_SkillLearnItemList[i].m_LabelMoney.Text = learnNextData.m_iMoney.ToString();
				if (learnNextData.m_iMoney > PlayerStatus.m_Instance.Money) {
					m_SkillLearnItemList[i].m_LabelMoney.GetComponent<UILabel>().color = Color.red;
				} else {
					m_SkillLearnItemList[i].m_LabelMoney.GetComponent<UILabel>().color = new Color(0.43f, 0.79f, 0.91f);
				}
				m_SkillLearnItemList[i].m_LvBase.SpriteName = "SkillLevelBackground2";
				m_SkillLearnItemList[i].m_LvImage.SpriteName = "LV";
				m_SkillLearnItemList[i].m_LabelLV.Text = playerSkillNode.m_iLevel.ToString();
				m_SkillLearnItemList[i].m_SkillNameBase.SpriteName = "Base_n";
				m_SkillLearnItemList[i].m_LabelSkillName.GetComponent<UILabel>().color = new Color(1, 0.95f, 0.878f);
				m_SkillLearnItemList[i].m_NewImage.GameObject.SetActive(false);
			}
			//初始第一個技能顯示
			if (i == m_iSelectIndex) {
				SetSkillInfo(list[i].m_iSkillID);
				m_SkillLearnItemList[i].m_SelectedBox.GameObject.SetActive(true);
			}
		}
	}
	
	//檢查是否可學習技能
	private bool CheckCanLearn(LearnDataNode _LearnDataNode) {
		//角色達到技能等級
		if (m_CharacterData.m_iLevel < _LearnDataNode.m_iLearnLevel) {
			return false;
		}
		//檢查前置技能是否存在
		string[] strGroup = _LearnDataNode.m_strFrontSkill.Split(',');
		string[] strGroupLv = _LearnDataNode.m_strFrontSkillLv.Split(',');
		for (int i = 0; i < strGroup.Length; i++) {
			int iGroupID = int.Parse(strGroup[i]);
			if (iGroupID != 0) {
				int iLevel = PlayerStatus.m_Instance.GetSkillLevel(m_strCurrentSelectID, iGroupID);
				if (iLevel < int.Parse(strGroupLv[i])) {
					return false;
				}
			}
		}
		return true;
	}
	
	/// <summary>
	/// 設定技能資料
	/// </summary>
	private void SetSkillInfo(int iSkillID) {
		//選擇技能ID
		m_iSelectID = iSkillID;
		//取得角色技能資料
		PlayerSkillNode playerSkillNode = PlayerStatus.m_Instance.HaveSkill(m_strCurrentSelectID, iSkillID);
		LearGroupNode learGroupNode = Game.LearnData.GetLearGroupNode(m_strCurrentSelectID, iSkillID);
		//設定技能名稱
		m_LabelSelectName.Text = learGroupNode.m_strName;
		//設定按鈕複製狀態
		m_BtnMagnifier.GameObject.SetActive(false);
		m_BtnLevelUp.GameObject.SetActive(false);
		m_BtnLearn.GameObject.SetActive(false);
		m_BtnLock.GameObject.SetActive(false);
		
		if (playerSkillNode == null) {
			//未有技能
			if (PlayerStatus.m_Instance.Money < learGroupNode.m_LearnDataNodeList[0].m_iPoint) {
				//金錢不足
				m_BtnLearn.GameObject.SetActive(true);
			}
			else if (CheckCanLearn(learGroupNode.m_LearnDataNodeList[0])) {
				//解鎖學習
				m_BtnLearn.GameObject.SetActive(true);
			}
			else {
				m_BtnLock.GameObject.SetActive(true);
			}
			// The SkillData ID is the skill ID plus the level, and an unlearned skill counts as
			// level 1. For example, skill 100 at level 3 reads data 103, and unlearned it reads
			// 101.
			SetConsumeHurt(iSkillID + 1, learGroupNode.m_iInputType);
		}
		else {
			//已有技能
			SetConsumeHurt(iSkillID + playerSkillNode.m_iLevel, learGroupNode.m_iInputType);
			//檢查技能等級
			if (!m_SkillLearnItemList[m_iSelectIndex].m_LVMaxImage.GameObject.activeSelf) {
				LearnDataNode learnNextData = learGroupNode.m_LearnDataNodeList[playerSkillNode.m_iLevel - 1];
				m_BtnLevelUp.GameObject.SetActive(true);
			}
		}
		// Input types in the data count from 1, while m_OrderList slots count from 0.
		UpdateInputIcon(learGroupNode.m_iInputType - 1);
	}
	//按住底图事件
	private void BlackBaseOnPress(GameObject go, bool bState) {
		if (bState) {
			Vector3 vector3 = UICamera.currentCamera.ScreenToWorldPoint(UICamera.currentTouch.pos);
			Vector3 pos = go.transform.InverseTransformPoint(vector3);
			m_TouchEffectGroup.GameObject.transform.localPosition = pos;
			m_TouchEffectGroup.GameObject.SetActive(true);
			
			TweenAlpha TweenAlpha1 = m_TouchEffect1.GetComponent<TweenAlpha>();
			TweenAlpha TweenAlpha2 = m_TouchEffect2.GetComponent<TweenAlpha>();
			TweenScale TweenScale2 = m_TouchEffect2.GetComponent<TweenScale>();
			TweenAlpha1.ResetToBeginning();
			TweenAlpha2.ResetToBeginning();
			TweenScale2.ResetToBeginning();
			TweenAlpha1.Play();
			TweenAlpha2.Play();
			TweenScale2.Play();
		}
	}
	//點擊圈圈動畫結束
	public void TouchEffectEnd() {
		m_TouchEffectGroup.GameObject.SetActive(false);
	}
	//設定ＭＰ與輸入招式增加傷害
	private void SetConsumeHurt(int iSkillID, int iType) {
		SkillDataNode skillDataNode = Game.SkillData.GetSkillDataNode(iSkillID);
		if (skillDataNode != null) {
			//招式說明
			if (skillDataNode.m_iAdditionType != 0) {
				// SetSkillInfo hid Magnifier just before, so it is visible only for skills with an
				// addition type.
				m_BtnMagnifier.GameObject.SetActive(true);
				string strBase = Game.StringData.GetString(15, 63);
				string strAdditionType = Game.StringData.GetString(15, 63 + skillDataNode.m_iAdditionType);
				strBase = string.Format(strBase, skillDataNode.m_fAdditionRate, skillDataNode.m_fAdditionTime, strAdditionType);
				m_LabelSkillTip.Text = strBase;
			}
			
			m_LabelMP.Text = skillDataNode.m_iConsumeMP.ToString();
			
			//是否為重刃或是長兵
			if (iType == 1 || iType == 7 || iType == 8) {
				m_MPBackground.GameObject.SetActive(true);
			}
			else {
				m_MPBackground.GameObject.SetActive(false);
			}
			
			// With type param "3", the value is truncated to an integer (0.155 gives 15).
			// Otherwise the float is printed as it is, which can include decimals.
			if (skillDataNode.m_strTypeParam.Equals("3")) {
				int iAdditionHurt = (int)(skillDataNode.m_fHuntAddition * 100);
				m_LabelHurt.Text = iAdditionHurt.ToString();
			}
			else {
				float fAdditionHurt = (skillDataNode.m_fHuntAddition * 100);
				m_LabelHurt.Text = fAdditionHurt.ToString();
			}
		}
	}
	/// <summary>
	/// 點擊放大鏡按鈕
	/// </summary>
	private void BtnMagnifierOnClick(GameObject go) {
		//同時間一次點擊一個按鈕
		if (Input.touchCount > 1) {
			return;
		}
		//正在放技能或升級等學習動畫
		if (m_SkillControl.m_bShowAni || m_bEffect) {
			return;
		}
		for (int i = 0; i < m_Character.Count; i++) {
			m_Character[i].SetActive(false);
		}
		m_SkillTipGroup.GameObject.SetActive(true);
		m_MsgCharacterGroup.GameObject.SetActive(true);
	}
	//技能提示底圖點擊事件
	private void SkillTipBaseOnClick(GameObject go) {
		m_SkillTipGroup.GameObject.SetActive(false);
		m_MsgCharacterGroup.GameObject.SetActive(false);
		
		for (int i = 0; i < m_Character.Count; i++) {
			if (m_Character[i].name.Equals(m_strCurrentSelectID)) {
				m_Character[i].SetActive(true);
			}
		}
	}
	
	/// <summary>
	/// 指令logo圖示切換(入力順番、方向或ZX鍵)
	/// </summary>
	/// <param name="iType">i type.</param>
	private void UpdateInputIcon(int iType) {
		//最低為0
		if (iType < 0) iType = 0;
		for (int i = 0; i < m_OrderList.Count; i++) {
			m_OrderList[i].GameObject.SetActive(false);
			if (i == iType) {
				m_OrderList[i].GameObject.SetActive(true);
			}
		}
	}
	/// <summary>
	/// 切換Tab角色頁籤
	/// </summary>
	void BtnTabOnClick(GameObject go) {
		//同時間一次點擊一個按鈕
		if (Input.touchCount > 1) {
			return;
		}
		BtnIndex btnIndex = go.GetComponent<BtnIndex>();
		if (m_bCantUse && btnIndex.m_iIndex == 1) {
			return;
		}
		//結束光圈狀態
		EffectEnd();
		//切換Tab角色頁籤
		SelectCharacter(btnIndex.m_strMsg);
	}
	/// <summary>
	/// 點擊技能底圖
	/// </summary>
	private void SkillBaseOnClick(GameObject go) {
		//同時間一次點擊一個按鈕
		if (Input.touchCount > 1) {
			return;
		}
		//正在放技能或升級等學習動畫
		if (m_SkillControl.m_bShowAni || m_bEffect) {
			return;
		}
		//選擇技能
		m_iSelectIndex = go.GetComponent<SkillBaseImage>().m_iIndex;
		int iSkillID = go.GetComponent<SkillBaseImage>().m_iSkillID;
		
		//new
		if (m_SkillLearnItemList[m_iSelectIndex].m_NewImage.GameObject.activeSelf) {
			m_SkillLearnItemList[m_iSelectIndex].m_LvBase.GameObject.SetActive(true);
			m_SkillLearnItemList[m_iSelectIndex].m_NewImage.GameObject.SetActive(false);
			PlayerPrefs.SetInt(iSkillID.ToString(), 1);
		}
		//顯示技能框
		for (int i = 0; i < m_SkillLearnItemList.Count; i++) {
			if (i == m_iSelectIndex) {
				m_SkillLearnItemList[i].m_SelectedBox.GameObject.SetActive(true);
			}
			else {
				m_SkillLearnItemList[i].m_SelectedBox.GameObject.SetActive(false);
			}
		}
		//技能說明
		SetSkillInfo(iSkillID);
		//使用技能
		for (int i = 0; i < m_Character.Count; i++) {
			if ((m_Character[i]).name.Equals(m_strCurrentSelectID)) {
				SkillDataNode skillDataNode = Game.SkillData.GetSkillDataNode(iSkillID + 1);
				m_iSkillAniID = skillDataNode.m_iActionID;
				//使用技能
				m_SkillControl.Play(m_iSkillAniID, m_EffectPoint.transform.localPosition);
				//招式 跳上空中
				if (m_iSkillAniID == 13 || m_iSkillAniID == 14 || m_iSkillAniID == 8) {
					m_TweenPosition_CharacterBase.to = m_vecJumpY;
					m_TweenPosition_CharacterBase.Play();
					
					m_SpeedLineBottom.GameObject.SetActive(true);
					m_TweenAlpha_LineBottom.Play();
				}
				//大招式1
				else if (m_iSkillAniID == 15) {
					if ((m_Character[i]).name.Equals("C002")) {
						m_TweenPosition_CharacterBase.to = m_vecBigSkillY;
						m_TweenPosition_Camear.to = m_CameraBigSkillY;
						m_TweenPosition_CharacterBase.Play();
						m_TweenPosition_Camear.Play();
					}
				}
				//大招式2
				else if (m_iSkillAniID == 12) {
					if ((m_Character[i]).name.Equals("C003")) {
						m_bNotJump = true;
						
						m_SpeedLineTop.GameObject.SetActive(true);
						m_TweenAlpha_LineTop.duration = 0.4f;
						m_TweenAlpha_LineTop.Play();
						
						m_TweenPosition_CharacterBase.to = m_vecJumpY;
						m_TweenPosition_CharacterBase.duration = 0.4f;
						m_TweenPosition_Camear.to = m_CameraSkillY;
						m_TweenPosition_Camear.duration = 0.4f;
						m_TweenPosition_CharacterBase.Play();
						m_TweenPosition_Camear.Play();
					}
				}
			}
		}
	}
	/// <summary>
	/// 點擊學習技能按鈕
	/// </summary>
	private void BtnLearnOnClick(GameObject go) {
		//正在放技能或升級等學習動畫
		if (m_SkillControl.m_bShowAni || m_bEffect) {
			return;
		}
		//同時間一次點擊一個按鈕
		if (Input.touchCount > 1) {
			return;
		}
		//技能學習檢查
		LearGroupNode learGroupNode = Game.LearnData.GetLearGroupNode(m_strCurrentSelectID, m_iSelectID);
		LearnDataNode learnNextData = learGroupNode.m_LearnDataNodeList[0];
		if (PlayerStatus.m_Instance.Money < learnNextData.m_iPoint) {
			for (int i = 0; i < m_Character.Count; i++) {
				m_Character[i].SetActive(false);
			}
			ShowErrorMessage(Game.StringData.GetString(15, 47));
			return;
		}
		//資料處理
		PlayerStatus.m_Instance.LearnSkill(m_CharacterData, m_iSelectID);
		PlayerStatus.m_Instance.LessMoney(learnNextData.m_iPoint);
		if (PlayerStatus.m_Instance.m_strPlayNewbie.Equals(string.Empty)) {
			m_SkillLearnEffect.GameObject.SetActive(true);
			m_bEffect = true;
		}
		
		m_Group.GetComponent<AudioSource>().Play();
		// Refreshing the rows re-runs SetSkillInfo for the selected row, which swaps Learn for
		// LevelUp. Data is saved later, by SaveData in AndroidBreak.
		SetSkillData();
	}
	/// <summary>
	/// 點擊升級技能按鈕
	/// </summary>
	private void BtnLevelUpOnClick(GameObject go) {
		if (m_SkillControl.m_bShowAni || m_bEffect) {
			return;
		}
		//同時間一次點擊一個按鈕
		if (Input.touchCount > 1) {
			return;
		}
		//技能資料
		PlayerSkillNode playerSkillNode = PlayerStatus.m_Instance.HaveSkill(m_strCurrentSelectID, m_iSelectID);
		LearGroupNode learGroupNode = Game.LearnData.GetLearGroupNode(m_strCurrentSelectID, m_iSelectID);
		// playerSkillNode is not null-checked. This relies on LevelUp being shown only for learned
		// skills.
		LearnDataNode learnNextData = learGroupNode.m_LearnDataNodeList[playerSkillNode.m_iLevel - 1];
		//檢查升級條件
		string strMessage = string.Empty;
		bool bNext = true;
		//金錢
		if (PlayerStatus.m_Instance.Money < learnNextData.m_iMoney) {
			strMessage = Game.StringData.GetString(15, 47);
			bNext = false;
		}
		//等級
		if (bNext && m_CharacterData.m_iLevel < learnNextData.m_iLearnLevel) {
			strMessage = string.Format(Game.StringData.GetString(15, 50), learnNextData.m_iLearnLevel);
			bNext = false;
		}
		//不符合條件顯示訊息並離開
		if (!bNext) {
			for (int i = 0; i < m_Character.Count; i++) {
				m_Character[i].SetActive(false);
			}
			ShowErrorMessage(strMessage);
			return;
		}
		//資料處理
		PlayerStatus.m_Instance.LevelUpSkill(m_CharacterData, m_iSelectID);
		PlayerStatus.m_Instance.LessMoney(learnNextData.m_iMoney);
		if (PlayerStatus.m_Instance.m_strPlayNewbie.Equals(string.Empty)) {
			m_SkillLvUpEffect.GameObject.SetActive(true);
			m_bEffect = true;
		}
		
		m_Group.GetComponent<AudioSource>().Play();
		
		//更新資料
		SetSkillData();
		//如果技能升到最高等
		if (m_SkillLearnItemList[m_iSelectIndex].m_LVMaxImage.GameObject.activeSelf) {
			m_BtnLevelUp.GameObject.SetActive(false);
		}
		//存檔
		CSaveLoadData.SaveBasisData();
		CSaveLoadData.SaveCharacterData();
	}
	/// <summary>
	/// 前置技能預想顯示
	/// </summary>
	private void BtnLockOnClick(GameObject go) {
		if (m_SkillControl.m_bShowAni || m_bEffect) {
			return;
		}
		//同時間一次點擊一個按鈕
		if (Input.touchCount > 1) {
			return;
		}
		//技能資料
		LearGroupNode learGroupNode = Game.LearnData.GetLearGroupNode(m_strCurrentSelectID, m_iSelectID);
		LearnDataNode learnNextData = learGroupNode.m_LearnDataNodeList[0];
		
		//前置技能
		string strMessage = string.Empty;
		//角色技能等級不足
		if (m_CharacterData.m_iLevel < learnNextData.m_iLearnLevel) {
			strMessage = string.Format(Game.StringData.GetString(15, 50), learnNextData.m_iLearnLevel);
		}
		else {
			string[] strGroup = learnNextData.m_strFrontSkill.Split(',');
			string[] strGroupLv = learnNextData.m_strFrontSkillLv.Split(',');
			for (int i = 0; i < strGroup.Length; i++) {
				int iGroupID = int.Parse(strGroup[i]);
				if (iGroupID != 0) {
					if (i != 0) {
						strMessage += "\n";
					}
					string strName = Game.SkillData.GetSkillName(iGroupID + 1);
					strMessage += string.Format(Game.StringData.GetString(15, 145), strName, strGroupLv[i]);
				}
			}
		}
		
		for (int i = 0; i < m_Character.Count; i++) {
			m_Character[i].SetActive(false);
		}
		ShowErrorMessage(strMessage);
	}
	/// <summary>
	/// 點擊離開按鈕
	/// </summary>
	private void BtnReturnOnClick(GameObject go) {
		//同時間一次點擊一個按鈕
		if (Input.touchCount > 1) {
			return;
		}
		AndroidBreak();
	}
	
	/// <summary>
	/// While an animation or effect runs, exit is blocked only when m_strPlayNewbie is empty;
	/// otherwise the busy flags are cleared so the screen can close. StartCoroutine runs SaveData
	/// up to its first yield at once, so both saves finish before the cleanup below.
	/// </summary>
	public void AndroidBreak() {
		if (m_SkillControl.m_bShowAni || m_bEffect) {
			//新手期間不能離開
			if (PlayerStatus.m_Instance.m_strPlayNewbie.Equals(string.Empty)) {
				return;
			}
		}
		PlayerStatus.m_Instance.m_strOpenUIName = string.Empty;
		m_bEffect = false;
		m_SkillControl.m_bShowAni = false;
		m_Group.GameObject.SetActive(false);
		StartCoroutine(SaveData());
		//刪除因解招式類型allow name 載入的檔案
		for (int i = 0; i < m_Character.Count; i++) {
			m_Character[i].GetComponent<SkillControl>().DestroyEffect();
		}
		Resources.UnloadUnusedAssets();
		//檢查成就
		Game.UI.Get<UIMap>().CheckShowGetAchievement();
	}
	
	private IEnumerator SaveData() {
		CSaveLoadData.SaveBasisData();
		CSaveLoadData.SaveCharacterData();
		yield return null;
	}
	
	#endregion
	
	#region 錯誤訊息
	/// <summary>
	/// Callers hide the character containers first. BtnOkOnPress brings back only the selected one.
	/// </summary>
	void ShowErrorMessage(string strMsg) {
		m_MessageGroup.GameObject.SetActive(true);
		m_MsgCharacterGroup.GameObject.SetActive(true);
		m_LabelMsg.Text = strMsg;
	}
	
	/// <summary>
	/// The pressed state shows the highlight. Release hides the message and its figure and re-shows
	/// the current character. A multi-touch release is ignored, which leaves the message open.
	/// </summary>
	private void BtnOkOnPress(GameObject go, bool bState) {
		//同時間一次點擊一個按鈕
		if (Input.touchCount > 1) {
			return;
		}
		if (bState) {
			m_BtnOkOn.GameObject.SetActive(true);
		} else {
			m_BtnOkOn.GameObject.SetActive(false);
			m_MessageGroup.GameObject.SetActive(false);
			m_MsgCharacterGroup.GameObject.SetActive(false);
			for (int i = 0; i < m_Character.Count; i++) {
				if (m_Character[i].name.Equals(m_strCurrentSelectID)) {
					m_Character[i].SetActive(true);
				}
			}
		}
	}
	#endregion
	
	/// <summary>
	/// Every call passes strEvent on to SkillControl.ShowEnd. Type 0 with action 8 hides the top
	/// speed line and resets its fade. Type 1 plays the base tween in reverse back toward its start
	/// and starts the top speed line.
	/// </summary>
	public void ShowSkill(string strEvent, int iType) {
		if (iType == 0) {
			if (m_iSkillAniID == 8) {
				m_SpeedLineTop.GameObject.SetActive(false);
				m_TweenAlpha_LineTop.ResetToBeginning();
			}
		}
		else if (iType == 1) {
			m_TweenPosition_CharacterBase.Play(false);
			
			m_SpeedLineTop.GameObject.SetActive(true);
			m_TweenAlpha_LineTop.Play();
		}
		m_SkillControl.ShowEnd(strEvent);
	}
	//光圈效果結束
	public void EffectEnd() {
		m_bEffect = false;
		m_SkillLvUpEffect.GameObject.SetActive(false);
		m_SkillLearnEffect.GameObject.SetActive(false);
		m_SkillLvUpEffect.GetComponent<Animator>().Rebind();
		m_SkillLearnEffect.GetComponent<Animator>().Rebind();
	}
	//大招式1 落下 (持續200毫秒)
	public void BigSkillDown() {
		m_TweenPosition_CharacterBase.duration = 0.2f;
		m_TweenPosition_Camear.duration = 0.2f;
		
		m_TweenPosition_CharacterBase.Play(false);
		m_TweenPosition_Camear.Play(false);
	}
	//大招式2 角色落下
	public void PlayBigSkillDownEnd() {
		// Only resets durations; nothing is played here.
		m_TweenPosition_CharacterBase.duration = 0.6f;
		m_TweenPosition_Camear.duration = 0.6f;
	}
	//招式下砍
	public void SkillDown() {
		m_SpeedLineBottom.GameObject.SetActive(true);
		m_TweenAlpha_LineBottom.Play();
		m_TweenAlpha_LineBottom.duration = 0.35f;
		m_TweenPosition_CharacterBase.duration = 0.35f;
		m_TweenPosition_Camear.duration = 0.35f;
		m_TweenPosition_CharacterBase.Play(false);
		m_TweenPosition_Camear.Play(false);
	}
	//動作接續
	public void PlayLineBottomEnd() {
		//大招式2，下方線條結束
		if (m_bNotJump) {
			m_bNotJump = false;
			m_SpeedLineBottom.GameObject.SetActive(false);
			m_TweenAlpha_LineBottom.duration = 0.6f;
			m_TweenAlpha_LineBottom.ResetToBeginning();
			m_TweenPosition_CharacterBase.duration = 0.6f;
			m_TweenPosition_Camear.duration = 0.6f;
		}
		//招式接續動作
		else {
			//接續下砍
			m_SkillControl.ShowEnd("Combo2");
			//可空接位置
			if (m_iSkillAniID == 8) {
				m_TweenPosition_CharacterBase.Play(false);
			
				m_SpeedLineTop.GameObject.SetActive(true);
				m_TweenAlpha_LineTop.Play();
			}
			
			m_SpeedLineBottom.GameObject.SetActive(false);
			m_TweenAlpha_LineBottom.ResetToBeginning();
		}
	}
	/// <summary>
	/// Leaves m_bNotJump set; only PlayLineBottomEnd clears it, so the branch taken here depends on
	/// which callback comes first. For action 8, this chains "Combo3"; for any other action it
	/// returns to "idle" and resets the top line.
	/// </summary>
	public void PlayLineTopEnd() {
		//大招式2，上方線條結束
		if (m_bNotJump) {
			m_SpeedLineTop.GameObject.SetActive(false);
			m_TweenAlpha_LineTop.duration = 0.6f;
			m_TweenAlpha_LineTop.ResetToBeginning();
		}
		//招式接續動作
		else {
			//可空接 接續下砍
			if (m_iSkillAniID == 8) {
				m_SkillControl.ShowEnd("Combo3");
			}
			//結束技能動作，轉為待機
			else {
				m_SkillControl.ShowEnd("idle");
				m_SpeedLineTop.GameObject.SetActive(false);
				m_TweenAlpha_LineTop.ResetToBeginning();
			}
		}
	}
	
	#region 編輯器更新檢查
	private void Update() {
	}
	
	#endregion
}
}
