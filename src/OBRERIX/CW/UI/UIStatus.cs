/*
 * Runs the character status screen: it shows one roster character's level, experience bar,
 * combined combat stats, equipped item icons and 3D model, and lets the player switch character
 * tabs, toggle a transformed look, inspect an equipped item and buy the locked third and fourth
 * slots. AssignControl binds each child control by its name and hooks up the handlers. Show opens
 * the panel and calls SetChar, which caches the character node in m_cUseChar and refreshes the
 * model, the tab highlight and the info panel in that order. Stats come from
 * SetCharacterAttributes, which sums level data, per-character bonuses, equipment (through the
 * shared m_iEquipAdd fields), weapon data and built buildings. Leaving through return, backpack or
 * equip hides the group and saves.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace OBRERIX.CW.UI
{
	public class UIStatus : UILayer
	{
		Control m_Group;
		Control m_BlackBase;
		Control m_TouchEffectGroup;
		Control m_TouchEffect1;
		Control m_TouchEffect2;
		Control m_PlayerBaseImage;
		Control m_BtnIllusion;
		Control m_BtnRecover;
		Control m_BtnReturn;
		Control m_LabelLevel;
		Control m_ExpBar;
		Control m_LabelExpNow;
		Control m_LabelExpAll;
		Control m_LabelHP;
		Control m_LabelMP;
		Control m_LabelAtk;
		Control m_LabelMAtk;
		Control m_LabelDef;
		Control m_LabelMDef;
		Control m_LabelCrit;
		Control m_LabelIntroduction;
		/// <summary>
		/// Lock overlay for slot index 2, driven by m_bEquipOpen3 in ReSetLockImage; m_LockImage2
		/// covers slot index 3.
		/// </summary>
		Control m_LockImage1;
		Control m_LockImage2;
		Control m_BuyGroup;
		Control m_BtnClose;
		Control m_BtnBuy;
		Control m_BtnEquip;
		Control m_BtnBackPack;
		Control m_BtnCloseDown;
		Control m_BtnBuyDown;
		Control m_LabelTip;
		Control m_BtnBuyClose;
		Control m_BtnBuyCloseDown;
		Control m_TooltipGroup;
		Control m_ItemTipBase;
		Control m_LabelSkill;
		Control m_LabelEquipName;

		/// <summary>
		/// Clickable slot backgrounds; each slot is identified by its ImageData.m_iIndex, not by
		/// its position in this list.
		/// </summary>
		List<Control> m_EquipIconBaseList;
		/// <summary>
		/// Icon textures matched to slots by ImageData.m_iIndex, so list order does not matter.
		/// </summary>
		List<Control> m_EquipIconList;
		/// <summary>
		/// The three tab lists are matched to characters through BtnIndex.m_strMsg holding a
		/// character ID.
		/// </summary>
		List<Control> m_BtnTabList;
		List<Control> m_BtnTabOnList;
		List<Control> m_BtnTabClose;
		List<Control> m_LblAttributesList;		//裝備介面屬性
		/// <summary>
		/// Models are found by GameObject name: plain IDs such as "C001" for the normal look and
		/// "S"-prefixed names for the transformed look.
		/// </summary>
		List<GameObject> m_CharModel;			//人物3D模型

		/// <summary>
		/// Empty means no character loaded; SetChar skips work when asked for the ID already stored
		/// here.
		/// </summary>
		string m_strPlayerID;					//人物ID
		/// <summary>
		/// Matches the four m_iEquipSlot fields on the character node read in ShowCharInfo and
		/// SetCharacterAttributes.
		/// </summary>
		int m_iMaxEquipCount;					//最大裝備數
		/// <summary>
		/// Written by EquipIconBaseOnClick and read later by BtnBuyOnPress to decide which slot a
		/// purchase unlocks.
		/// </summary>
		int m_iSelectIndex;						//選擇格子編號
		/// <summary>
		/// m_iOpen1Money prices the first of the two lockable slots and m_iOpen2Money the second;
		/// m_iOpenMoney holds the price picked for the current popup.
		/// </summary>
		int m_iOpen1Money;
		int m_iOpen2Money;
		int m_iOpenMoney;
		/// <summary>
		/// Running equipment totals, zeroed at the start of SetCharacterAttributes and filled by
		/// EquipValue.
		/// </summary>
		int m_iEquipAddHp;
		int m_iEquipAddMp;
		int m_iEquipAddDef;
		int m_iEquipAddMDef;
		/// <summary>
		/// Set by Show; while true, BtnTabOnClick refuses the "C002" tab.
		/// </summary>
		bool m_bCantUse;						//不能查看其它人物
		/// <summary>
		/// Node fetched through PlayerStatus.GetChar; buying a slot writes its unlock flags
		/// directly.
		/// </summary>
		CharacterBaseNode m_cUseChar;
		Control m_Sprite2;

		protected override void Awake()
		{
			// AssignControl appends to these lists, so they are allocated before base.Awake runs.
			m_BtnTabList = new List<Control>();
			m_BtnTabOnList = new List<Control>();
			m_BtnTabClose = new List<Control>();
			m_EquipIconList = new List<Control>();
			m_EquipIconBaseList = new List<Control>();
			m_LblAttributesList = new List<Control>();
			m_CharModel = new List<GameObject>();
			base.Awake();
		}

		void Start()
		{
			m_strPlayerID = string.Empty;
			// Prices and the slot count are fixed here in Start, which Unity runs after Awake.
			m_iMaxEquipCount = 4;
			m_iOpen1Money = 20000;
			m_iOpen2Money = 40000;
			m_iOpenMoney = 0;
			m_bCantUse = false;
		}
		
		protected override void AssignControl(Transform sender)
		{
			// Names that occur once fill a single field; repeated names such as BtnTab, EquipIcon
			// and LabelAttributes append to lists. Unmatched names are ignored.
			switch(sender.name)
			{
			case "Group":
				m_Group = (Control)sender;
				break;
			case "BlackBase":
				m_BlackBase = (Control)sender;
				m_BlackBase.OnPress += BlackBaseOnPress;
				break;
			case "TouchEffectGroup":
				m_TouchEffectGroup = (Control)sender;
				break;
			case "TouchEffect1":
				m_TouchEffect1 = (Control)sender;
				break;
			case "TouchEffect2":
				m_TouchEffect2 = (Control)sender;
				break;
			case "PlayerBaseImage":
				m_PlayerBaseImage = (Control)sender;
				break;
			case "BtnTab":
				Control objBtnTab = (Control)sender;
				objBtnTab.OnClick += BtnTabOnClick;
				m_BtnTabList.Add(objBtnTab);
				break;
			case "BtnTabOn":
				objBtnTab = (Control)sender;
				m_BtnTabOnList.Add(objBtnTab);
				break;
			case "BtnTabClose":
				objBtnTab = (Control)sender;
				m_BtnTabClose.Add(objBtnTab);
				break;
			case "BtnEquip":
				m_BtnEquip = (Control)sender;
				m_BtnEquip.OnClick += BtnEquipOnClick;
				break;
			case "BtnBackPack":
				m_BtnBackPack = (Control)sender;
				m_BtnBackPack.OnClick += BtnBackPackOnClick;
				break;
			case "BtnIllusion":
				m_BtnIllusion = (Control)sender;
				m_BtnIllusion.OnClick += BtnIllusionOnClick;
				break;
			case "BtnRecover":
				m_BtnRecover = (Control)sender;
				m_BtnRecover.OnClick += BtnRecoverOnClick;
				break;
			case "BtnReturn":
				m_BtnReturn = (Control)sender;
				m_BtnReturn.OnClick += BtnReturnOnClick;
				break;
			case "LabelLevel":
				m_LabelLevel = (Control)sender;
				break;
			case "ExpBar":
				m_ExpBar = (Control)sender;
				break;
			case "LabelExpAll":
				m_LabelExpAll = (Control)sender;
				break;
			case "LabelExpNow":
				m_LabelExpNow = (Control)sender;
				break;
			case "LabelHP":
				m_LabelHP = (Control)sender;
				break;
			case "LabelMP":
				m_LabelMP = (Control)sender;
				break;
			case "LabelAtk":
				m_LabelAtk = (Control)sender;
				break;
			case "LabelMAtk":
				m_LabelMAtk = (Control)sender;
				break;
			case "LabelDef":
				m_LabelDef = (Control)sender;
				break;
			case "LabelMDef":
				m_LabelMDef = (Control)sender;
				break;
			case "LabelCrit":
				m_LabelCrit = (Control)sender;
				break;
			case "EquipIconBase":
				Control objEquipIconBase = (Control)sender;
				objEquipIconBase.OnClick += EquipIconBaseOnClick;
				m_EquipIconBaseList.Add(objEquipIconBase);
				break;
			case "EquipIcon":
				Control objEquipIcon = (Control)sender;
				m_EquipIconList.Add(objEquipIcon);
				break;
			case "LockImage1":
				m_LockImage1 = (Control)sender;
				break;
			case "LockImage2":
				m_LockImage2 = (Control)sender;
				break;
			// Each model entry keeps its GameObject, whose name later decides which model is
			// active.
			case "C001":
				Control objModel = (Control)sender;
				m_CharModel.Add(objModel.GameObject);
				break;
			case "C002":
				objModel = (Control)sender;
				m_CharModel.Add(objModel.GameObject);
				break;
			case "C003":
				objModel = (Control)sender;
				m_CharModel.Add(objModel.GameObject);
				break;
			case "C004":
				objModel = (Control)sender;
				m_CharModel.Add(objModel.GameObject);
				break;
			case "SC001":
				objModel = (Control)sender;
				m_CharModel.Add(objModel.GameObject);
				break;
			case "SC002":
				objModel = (Control)sender;
				m_CharModel.Add(objModel.GameObject);
				break;
			case "SC003":
				objModel = (Control)sender;
				m_CharModel.Add(objModel.GameObject);
				break;
			case "SC004":
				objModel = (Control)sender;
				m_CharModel.Add(objModel.GameObject);
				break;
			case "LabelIntroduction":
				m_LabelIntroduction = (Control)sender;
				break;
			case "BuyGroup":
				m_BuyGroup = (Control)sender;
				break;
			case "BtnClose":
				m_BtnClose = (Control)sender;
				m_BtnClose.OnPress += BtnCloseOnPress;
				break;
			case "BtnBuy":
				m_BtnBuy = (Control)sender;
				m_BtnBuy.OnPress += BtnBuyOnPress;
				break;
			case "BtnCloseDown":
				m_BtnCloseDown = (Control)sender;
				break;
			case "BtnBuyDown":
				m_BtnBuyDown = (Control)sender;
				break;
			case "LabelTip":
				m_LabelTip = (Control)sender;
				break;
			case "BtnBuyClose":
				m_BtnBuyClose = (Control)sender;
				m_BtnBuyClose.OnPress += BtnBuyCloseOnPress;
				break;
			case "BtnBuyCloseDown":
				m_BtnBuyCloseDown = (Control)sender;
				break;
			case "TooltipGroup":
				m_TooltipGroup = (Control)sender;
				break;
			case "LabelAttributes":
				Control objLblAttributes = (Control)sender;
				m_LblAttributesList.Add(objLblAttributes);
				break;
			case "ItemTipBase":
				m_ItemTipBase = (Control)sender;
				m_ItemTipBase.OnClick += ItemTipBaseOnClick;
				break;
			case "LabelSkill":
				m_LabelSkill = (Control)sender;
				break;
			case "LabelEquipName":
				m_LabelEquipName = (Control)sender;
				break;
			case "Sprite2":
				m_Sprite2 = (Control)sender;
				m_Sprite2.OnClick += Sprite2OnClick;
				break;
	    	}
		}
		
		void Sprite2OnClick(GameObject go)
		{
			// Reopens the whole status screen, which resets to the current character.
			Show();
		}

		public void Show()
		{
			// Records this screen as the open UI; every exit path clears the value again.
			PlayerStatus.m_Instance.m_strOpenUIName = this.gameObject.name;
			m_Group.GameObject.SetActive(true);
			// Clearing the stored ID forces SetChar to do a full refresh even when the same
			// character is shown again.
			m_strPlayerID = string.Empty;
			CheckTabVisible();
			
			SetChar(PlayerStatus.m_Instance.m_strUseCharID);

			//裝備轉職卡
			if(PlayerStatus.m_Instance.m_iNothingnessStatus == 1 && PlayerStatus.m_Instance.m_iShuttle == 0)
			{
				// Greys out the tab whose BtnIndex.m_iIndex is 1, while BtnTabOnClick blocks by
				// the message "C002"; the two checks only agree if that tab carries both values.
				m_bCantUse = true;
				for(int i = 0; i < m_BtnTabList.Count; i++)
				{
					if(m_BtnTabList[i].GetComponent<BtnIndex>().m_iIndex == 1)
					{
						m_BtnTabList[i].GetComponent<UISprite>().color = new Color(0.39f, 0.39f, 0.39f);
						break;
					}
				}
			}
			else
			{
				m_bCantUse = false;
				for(int i = 0; i < m_BtnTabList.Count; i++)
				{
					if(m_BtnTabList[i].GetComponent<BtnIndex>().m_iIndex == 1)
					{
						m_BtnTabList[i].GetComponent<UISprite>().color = Color.white;
						break;
					}
				}
			}
		}
		
		// 判斷是否需要開啟介面
		private void CheckTabVisible()
		{
			// Each lock overlay starts visible and is hidden when the roster is full (four
			// characters) or already contains its ID. With a roster of C001 and C003, the overlays
			// for C002 and C004 stay shown.
			for(int i = 0; i < m_BtnTabClose.Count; i++)
			{
				m_BtnTabClose[i].GameObject.SetActive(true);
				string strTypeID = m_BtnTabClose[i].GetComponent<BtnIndex>().m_strMsg;
				
				if(PlayerStatus.m_Instance.m_CharList.Count == 4)
				{
					m_BtnTabClose[i].GameObject.SetActive(false);
					continue;
				}
				
				for(int j = 0; j < PlayerStatus.m_Instance.m_CharList.Count; j++)
				{
					if(PlayerStatus.m_Instance.m_CharList[j].m_strCharID.Equals(strTypeID))
					{
						m_BtnTabClose[i].GameObject.SetActive(false);
						break;
					}
				}
			}
		}

		// 設定人物
		void SetChar(string strCharID)
		{
			// Repeated clicks on the current tab do nothing, which also keeps a transformed view
			// from being reset.
			if(strCharID.Equals(m_strPlayerID))
				return;
			
			m_strPlayerID = strCharID;
			// Later methods dereference m_cUseChar without a null check, so GetChar must find this
			// ID.
			m_cUseChar = PlayerStatus.m_Instance.GetChar(m_strPlayerID);
			//3D模組
			for(int i = 0; i < m_CharModel.Count; i++)
			{
				if(m_CharModel[i].name.Equals(m_strPlayerID))
				{
					m_CharModel[i].SetActive(true);
				}
				else
				{
					m_CharModel[i].SetActive(false);
				}
			}
			// ShowCharModel puts the view back to the normal look, so switching character always
			// leaves the transformed view.
			ShowCharModel();
			ShowCharBtnTab();
			ShowCharInfo();
		}

		// 切換人物
		void BtnTabOnClick(GameObject go)
		{
			// Multi-touch presses are ignored here and in the other click handlers.
			if(Input.touchCount > 1)
			return;
			
			string strCharID = go.GetComponent<BtnIndex>().m_strMsg;
			
			if(m_bCantUse && strCharID.Equals("C002"))
				return;
			
			SetChar(strCharID);
		}

		// 切換人物Tab顯示
		void ShowCharBtnTab()
		{
			// Only the tab whose message equals the current ID shows its highlighted state.
			string strCharId = string.Empty;
			for(int i=0; i<m_BtnTabOnList.Count; i++)
			{
				strCharId = m_BtnTabOnList[i].GetComponent<BtnIndex>().m_strMsg;
				if(strCharId.Equals(m_strPlayerID))
					m_BtnTabOnList[i].GameObject.SetActive(true);
				else
					m_BtnTabOnList[i].GameObject.SetActive(false);
			}
		}
		
		// 顯示人物模型
		private void ShowCharModel()
		{
			// Exact name matching keeps "SC001" hidden when "C001" is shown.
			for(int i = 0; i < m_CharModel.Count; i++)
			{
				if(m_CharModel[i].name.Equals(m_strPlayerID))
				{
					m_CharModel[i].SetActive(true);
				}
				else
				{
					m_CharModel[i].SetActive(false);
				}
			}
			m_PlayerBaseImage.GetComponent<UISprite>().spriteName = "CharBase_1";
			
			// The transform button appears only for characters whose m_bCanUnreal is set; the
			// restore button is always hidden in the normal look.
			if(!m_cUseChar.m_bCanUnreal)
			{
				m_BtnIllusion.GameObject.SetActive(false);
			}
			else
			{
				m_BtnIllusion.GameObject.SetActive(true);
			}
			m_BtnRecover.GameObject.SetActive(false);
		}
		
		// 顯示幻化模型
		private void ShowCharChangeModel()
		{
			for(int i = 0; i < m_CharModel.Count; i++)
			{
				// Turns, for example, "C003" into "SC003" to pick the transformed model.
				if(m_CharModel[i].name.Equals("S"+m_strPlayerID))
				{
					m_CharModel[i].SetActive(true);
				}
				else
				{
					m_CharModel[i].SetActive(false);
				}
			}
			m_PlayerBaseImage.GetComponent<UISprite>().spriteName = "CharBase_2";
			m_BtnIllusion.GameObject.SetActive(false);
			m_BtnRecover.GameObject.SetActive(true);
		}
		
		// 顯示人物資訊
		private void ShowCharInfo()
		{
			// Shows the untransformed stats first (type 0).
			SetCharacterAttributes(0);
			
			int iItemID = 0;
			// Slot i reads m_iEquipSlot(i+1); -1 means empty, any other value is an index into
			// PlayerStatus.m_EquippackList.
			for(int i = 0; i < m_iMaxEquipCount; i++)
			{
				switch(i)
				{
				case 0:
					iItemID = m_cUseChar.m_iEquipSlot1;
					break;
				case 1:
					iItemID = m_cUseChar.m_iEquipSlot2;
					break;
				case 2:
					iItemID = m_cUseChar.m_iEquipSlot3;
					break;
				case 3:
					iItemID = m_cUseChar.m_iEquipSlot4;
					break;
				}
				for(int j = 0; j < m_EquipIconList.Count; j++)
				{
					if(m_EquipIconList[j].GetComponent<ImageData>().m_iIndex != i)
						continue;	//不是指定格子
					// Lock overlays for slot indexes 2 and 3 are refreshed only when an icon with
					// that index is bound.
					if(i == 2 || i == 3)
					{
						ReSetLockImage(i);
					}
					//指定格子
					if(iItemID != -1)
					{
						if(iItemID >= PlayerStatus.m_Instance.m_EquippackList.Count)
						{
							Debug.LogError("裝備格子編號錯誤 "+iItemID);
						}
						
						string strIconID = PlayerStatus.m_Instance.m_EquippackList[iItemID].m_ItemDataNode.m_strIConID;
						Texture IconTexture = Game.AssetBundle.Load("Item", strIconID) as Texture;
						if(IconTexture != null)
						{
							m_EquipIconList[j].GetComponent<UITexture>().mainTexture = IconTexture;
						}
					}
					else
					{
						// An empty slot clears its icon texture.
						m_EquipIconList[j].GetComponent<UITexture>().mainTexture = null;
					}
				}
			}
			// Each known character ID picks its own entry in string group 15; any other ID uses 0.
			int iIndex = 0;
			if(m_strPlayerID.Equals("C001"))
			{
				iIndex = 57;
			}
			else if(m_strPlayerID.Equals("C002"))
			{
				iIndex = 58;
			}
			else if(m_strPlayerID.Equals("C003"))
			{
				iIndex = 59;
			}
			else if(m_strPlayerID.Equals("C004"))
			{
				iIndex = 60;
			}
			m_LabelIntroduction.Text = Game.StringData.GetString(15, iIndex);
		}
		
		// 設定人物屬性
		private void SetCharacterAttributes(int iType)
		{
			// iType 0 gives normal stats and iType 1 the transformed stats scaled by the job
			// formula; other values skip both branches and add neither weapon nor equipment
			// defence.
			CharacterDataNode cCdn = Game.LevelData.GetCharacterDataNode(m_strPlayerID, m_cUseChar.m_iLevel);
			if(cCdn == null)
			{
				Debug.LogError("沒抓到人物資料");
				return;
			}
			
			//經驗條顯示
			int iBaseExp = 0;
			int iMyExp = 0;
			// The bar shows progress inside the current level. With thresholds 100 for the
			// previous level and 250 for this one and 160 exp, it fills (160-100)/(250-100) = 0.4.
			// At level 1 the raw totals are used.
			if(m_cUseChar.m_iLevel > 1)
			{
				CharacterDataNode cUponCdn = Game.LevelData.GetCharacterDataNode(m_strPlayerID, m_cUseChar.m_iLevel -1);
				iBaseExp = cCdn.m_iExp - cUponCdn.m_iExp;
				iMyExp = m_cUseChar.m_iExp - cUponCdn.m_iExp;
			}
			else
			{
				iBaseExp = cCdn.m_iExp;
				iMyExp = m_cUseChar.m_iExp;
			}
			float fFillAmount = (float)(((double)iMyExp) / ((double)iBaseExp));
			m_ExpBar.GetComponent<UISprite>().fillAmount = fFillAmount;

			m_LabelLevel.Text = m_cUseChar.m_iLevel.ToString();
			// The labels show raw totals, not the in-level values used for the bar.
			m_LabelExpNow.Text = m_cUseChar.m_iExp.ToString();
			m_LabelExpAll.Text = cCdn.m_iExp.ToString();
			
			// Resetting first keeps repeated calls, such as toggling transform, from stacking
			// equipment bonuses.
			m_iEquipAddHp = 0;
			m_iEquipAddMp = 0;
			m_iEquipAddDef = 0;
			m_iEquipAddMDef = 0;
			for(int i = 0; i < m_iMaxEquipCount; i++)
			{
				BackpackNode sBnd = null;
				if(i == 0 && m_cUseChar.m_iEquipSlot1 != -1)
				{
					sBnd = PlayerStatus.m_Instance.m_EquippackList[m_cUseChar.m_iEquipSlot1];
				}
				else if(i == 1 && m_cUseChar.m_iEquipSlot2 != -1)
				{
					sBnd = PlayerStatus.m_Instance.m_EquippackList[m_cUseChar.m_iEquipSlot2];
				}
				else if(i == 2 && m_cUseChar.m_iEquipSlot3 != -1)
				{
					sBnd = PlayerStatus.m_Instance.m_EquippackList[m_cUseChar.m_iEquipSlot3];
				}
				else if(i == 3 && m_cUseChar.m_iEquipSlot4 != -1)
				{
					sBnd = PlayerStatus.m_Instance.m_EquippackList[m_cUseChar.m_iEquipSlot4];
				}
				
				if(sBnd != null)
				{
					EquipValue(sBnd); //計算裝備額外屬性
				}
			}
			
			FormulaDataNode cFdn = Game.FormulaData.GetJobFormulaDataNode(m_strPlayerID);

			int iAtk = cCdn.m_iAtk + m_cUseChar.m_iAddAtk;
			int iMAtk =  cCdn.m_iMAtk + m_cUseChar.m_iAddMAtk;
			int iDef =  cCdn.m_iDef + m_cUseChar.m_iAddDef;
			int iMDef =  cCdn.m_iMDef + m_cUseChar.m_iAddMDef;
			float fCrit = cCdn.m_fCritRate + m_cUseChar.m_fAddCritRate;
			
			WeaponDataNode cWdn = Game.WeaponData.GetWeaponDataNodeByCharacter(m_cUseChar);
			
			// Type 0 adds weapon attack and crit plus equipment defence flat. HP and MP equipment
			// bonuses are added below for both types.
			if(iType == 0)
			{
				iAtk += cWdn.Atk;
				iMAtk += cWdn.MAtk;
				iDef += m_iEquipAddDef;
				iMDef += m_iEquipAddMDef;
				fCrit += cWdn.Crit;
			}
			else if (iType == 1)
			{
				// Type 1 scales base plus bonus by m_ParamList[0..4], truncates to int, then adds
				// the flat values. With iAtk 120, multiplier 1.5 and weapon Atk 20, the result is
				// 180 + 20 = 200.
				iAtk = (int)(iAtk * cFdn.m_ParamList[0]) + cWdn.Atk;
				iMAtk = (int)(iMAtk * cFdn.m_ParamList[1]) + cWdn.MAtk;
				iDef = (int)(iDef * cFdn.m_ParamList[2]) + m_iEquipAddDef;
				iMDef = (int)(iMDef * cFdn.m_ParamList[3]) + m_iEquipAddMDef;
				fCrit = (fCrit * cFdn.m_ParamList[4]) + cWdn.Crit;
			}
			
			int iHP = cCdn.m_iHP + m_cUseChar.m_iAddHp + m_iEquipAddHp;	//計算裝備額外增加的屬性
			int iMP = cCdn.m_iMP + m_cUseChar.m_iAddMp + m_iEquipAddMp; 	//計算裝備額外增加的屬性

			//計算兵營升級加成
			for(int i=0;i<PlayerStatus.m_Instance.m_BuildingDataList.Count;i++)
			{
				// Only built buildings count; types 3 to 8 add to HP, MP, Atk, MAtk, Def and MDef.
				// The value comes from level list index m_iLv-1, so level 1 reads the first entry.
				// These are added after the type 1 scaling and are never multiplied.
				if(PlayerStatus.m_Instance.m_BuildingDataList[i].m_bBuild)
				{
					BuildingGroupNode cBgn = Game.BuildingData.GetBuildingGroupNode(PlayerStatus.m_Instance.m_BuildingDataList[i].m_iID);
					if(cBgn.m_iType == 3)
					{
						iHP += cBgn.m_LevelDataNodeList[PlayerStatus.m_Instance.m_BuildingDataList[i].m_iLv-1].m_iBuildingValue;
					}
					else if(cBgn.m_iType == 4)
					{
						iMP += cBgn.m_LevelDataNodeList[PlayerStatus.m_Instance.m_BuildingDataList[i].m_iLv-1].m_iBuildingValue;
					}
					else if(cBgn.m_iType == 5)
					{
						iAtk += cBgn.m_LevelDataNodeList[PlayerStatus.m_Instance.m_BuildingDataList[i].m_iLv-1].m_iBuildingValue;
					}
					else if(cBgn.m_iType == 6)
					{
						iMAtk += cBgn.m_LevelDataNodeList[PlayerStatus.m_Instance.m_BuildingDataList[i].m_iLv-1].m_iBuildingValue;
					}
					else if(cBgn.m_iType == 7)
					{
						iDef += cBgn.m_LevelDataNodeList[PlayerStatus.m_Instance.m_BuildingDataList[i].m_iLv-1].m_iBuildingValue;
					}
					else if(cBgn.m_iType == 8)
					{
						iMDef += cBgn.m_LevelDataNodeList[PlayerStatus.m_Instance.m_BuildingDataList[i].m_iLv-1].m_iBuildingValue;
					}
				}
			}
			
			//設定Label	
			m_LabelHP.Text = iHP.ToString();
			m_LabelMP.Text = iMP.ToString();
			m_LabelAtk.Text = iAtk.ToString();
			m_LabelMAtk.Text = iMAtk.ToString();
			m_LabelDef.Text = iDef.ToString();
			m_LabelMDef.Text = iMDef.ToString();

			// Two decimals plus a percent sign, so 5.5 shows as "5.50%".
			m_LabelCrit.Text = string.Format("{0:0.00}%", fCrit);
		}
		
		//四邊顯示螢幕特效		
		void BlackBaseOnPress(GameObject go, bool bState)
		{
			// Reacts only on press down. The touch point goes from screen to world through the UI
			// camera, then into the pressed object's local space, so the effect group appears
			// under the finger.
			if (bState) 
			{
				Vector3 cPos = UICamera.currentCamera.ScreenToWorldPoint(UICamera.currentTouch.pos); 
				Vector3 cTouch = go.transform.InverseTransformPoint(cPos);
				m_TouchEffectGroup.GameObject.transform.localPosition = cTouch;
				m_TouchEffectGroup.GameObject.SetActive(true);
				
				TweenAlpha cTA1 = m_TouchEffect1.GetComponent<TweenAlpha>();
				TweenAlpha cTA2 = m_TouchEffect2.GetComponent<TweenAlpha>();
				TweenScale cTS = m_TouchEffect2.GetComponent<TweenScale>();

				// Rewinding before Play restarts the animation on every tap, even one made
				// mid-animation.
				cTA1.ResetToBeginning();
				cTA2.ResetToBeginning();
				cTS.ResetToBeginning();

				cTA1.Play();
				cTA2.Play();
				cTS.Play();
			}
	    }
	    //觸動畫結束時，關掉GORUP
	    public void TouchEffectEnd()
	    {
				// Hides the effect group so the next press can reactivate and replay it.
				m_TouchEffectGroup.GameObject.SetActive(false);
		}
		
		//裝備的特殊BUFF
		void EquipValue(BackpackNode _BackpackNode)
		{
			// Adds each item's base stat plus its enhancement; attack and crit are not part of the
			// equipment totals.
			m_iEquipAddHp += _BackpackNode.m_ItemDataNode.m_iHp + _BackpackNode.m_iIncreaseHP;
			m_iEquipAddMp += _BackpackNode.m_ItemDataNode.m_iMp + _BackpackNode.m_iIncreaseMP;
			m_iEquipAddDef += _BackpackNode.m_ItemDataNode.m_iDef + _BackpackNode.m_iIncreaseDef;
			m_iEquipAddMDef += _BackpackNode.m_ItemDataNode.m_iMDef + _BackpackNode.m_iIncreaseMDef;
		}

		private void ReSetLockImage(int iIndex)
		{
			// Index 2 drives m_LockImage1 from m_bEquipOpen3 and index 3 drives m_LockImage2 from
			// m_bEquipOpen4; other indexes change nothing.
			if(iIndex == 2)
			{
				if(m_cUseChar.m_bEquipOpen3)
				{
					m_LockImage1.GameObject.SetActive(false);
				}
				else
				{
					m_LockImage1.GameObject.SetActive(true);
				}
			}
			else if(iIndex == 3)
			{
				if(m_cUseChar.m_bEquipOpen4)
				{
					m_LockImage2.GameObject.SetActive(false);
				}
				else
				{
					m_LockImage2.GameObject.SetActive(true);
				}
			}
		}
		
		//點擊裝備開啟詳細
		void EquipIconBaseOnClick(GameObject go)
		{
			if(Input.touchCount>1)
			return;
			
			// Kept in a field so the buy buttons know which slot the popup is about.
			m_iSelectIndex = go.GetComponent<ImageData>().m_iIndex;
			int itemId = 0;
			
			if(m_iSelectIndex == 0)
				itemId = m_cUseChar.m_iEquipSlot1;
			else if(m_iSelectIndex == 1)
				itemId = m_cUseChar.m_iEquipSlot2;
			else if(m_iSelectIndex == 2)
				itemId = m_cUseChar.m_iEquipSlot3;
			else if(m_iSelectIndex == 3)
				itemId = m_cUseChar.m_iEquipSlot4;
			
			if(itemId == -1)
			{
				string strTips = Game.StringData.GetString(15, 62);
				// The first lockable slot bought costs m_iOpen1Money and the second m_iOpen2Money.
				// If neither is open, clicking index 2 costs 20000; if index 3 is already open, it
				// costs 40000.
				if(m_iSelectIndex == 2 && !m_cUseChar.m_bEquipOpen3)
				{
					m_BuyGroup.GameObject.SetActive(true);
					if(!m_cUseChar.m_bEquipOpen4)
						m_iOpenMoney = m_iOpen1Money;
					else
						m_iOpenMoney = m_iOpen2Money;
				}
				if(m_iSelectIndex == 3 && !m_cUseChar.m_bEquipOpen4)
				{
					m_BuyGroup.GameObject.SetActive(true);
					if(!m_cUseChar.m_bEquipOpen3)
						m_iOpenMoney = m_iOpen1Money;
					else
						m_iOpenMoney = m_iOpen2Money;
				}
				// For slots 0 and 1, or any already opened empty slot, the buy group stays hidden
				// and only the tip label text is rewritten with the last chosen price.
				string strMoney = "[00FFFF]"+m_iOpenMoney.ToString()+"[-]";
				m_LabelTip.Text = string.Format(strTips, strMoney);
			}
			else
			{
				// An occupied slot opens the detail tooltip instead of the buy popup.
				m_TooltipGroup.GameObject.SetActive(true);
				SetEquipData(itemId);
			}
		}
		
		//Equip Icon Data
		private void SetEquipData(int iPackIdex)
		{
			// iPackIdex is the equipment pack index stored in the character's slot field, not an
			// item data ID.
			BackpackNode cBn = PlayerStatus.m_Instance.m_EquippackList[iPackIdex];
			//裝備名稱
			m_LabelEquipName.Text = cBn.m_ItemDataNode.m_strName;
			
			for(int i=0; i<m_LblAttributesList.Count; i++)
			{
				int iValue = 0;
				// LabelData index 0 to 3 selects HP, MP, Def or MDef; other indexes show 0.
				// Non-zero values get a "+" prefix, so 15 shows as "+15".
				int iSetType = m_LblAttributesList[i].GetComponent<LabelData>().m_iIndex;
				
				if(iSetType == 0)
					iValue = cBn.m_ItemDataNode.m_iHp + cBn.m_iIncreaseHP;
				else if(iSetType == 1)
					iValue = cBn.m_ItemDataNode.m_iMp + cBn.m_iIncreaseMP;
				else if(iSetType == 2)
					iValue = cBn.m_ItemDataNode.m_iDef + cBn.m_iIncreaseDef;
				else if(iSetType == 3)
					iValue = cBn.m_ItemDataNode.m_iMDef + cBn.m_iIncreaseMDef;
				
				if(iValue == 0)
					m_LblAttributesList[i].Text = iValue.ToString();
				else
					m_LblAttributesList[i].Text = "+" + iValue.ToString();
			}
			
			//裝備能力
			int iSpecial = cBn.m_ItemDataNode.m_iSpecial;
			string strSkill = string.Empty;
			// The special text is read at 128 + iSpecial. Specials 1, 4 and 5 fill one value, 7
			// and 8 fill two, and others are shown unformatted.
			if(iSpecial != 0)
			{
				strSkill = Game.StringData.GetString(15, 128+iSpecial);
				if(iSpecial == 1 || iSpecial == 4 || iSpecial == 5)
				{
					strSkill = string.Format(strSkill, cBn.m_ItemDataNode.m_SpecialValueList[0]);
				}
				else if(iSpecial == 7 || iSpecial == 8)
				{
					strSkill = string.Format(strSkill, cBn.m_ItemDataNode.m_SpecialValueList[0], cBn.m_ItemDataNode.m_SpecialValueList[1]);
				}
				
				m_LabelSkill.Text = strSkill;
   		        m_LabelSkill.GameObject.SetActive(true);
			}
			else
			{
				strSkill = Game.StringData.GetString(15, 70);		//70, "無"
			}
			// The label text is set for both branches, but the label is only activated when the
			// item has a special.
			m_LabelSkill.Text = strSkill;
		}
		//點擊裝備詳細關閉
		private void ItemTipBaseOnClick(GameObject go)
		{
			if(Input.touchCount>1)
			return;
			
			m_TooltipGroup.GameObject.SetActive(false);
		}
		
		// 開啟幻化
		private void BtnIllusionOnClick(GameObject go)
		{
			if(Input.touchCount>1)
			return;
			
			// Stats are recomputed with the formula multipliers before the transformed model is
			// swapped in.
			SetCharacterAttributes(1);
			ShowCharChangeModel();
		}
		
		// 恢復幻化
		private void BtnRecoverOnClick(GameObject go)
		{
			if(Input.touchCount>1)
			return;
			
			// Recomputes normal stats and restores the normal model and buttons.
			SetCharacterAttributes(0);
			ShowCharModel();
		}
		//回主選單
		private void BtnReturnOnClick(GameObject go)
		{
			if(Input.touchCount>1)
			return;
			
			AndroidBreak();
		}
		
		//回主選單
		public void AndroidBreak()
		{
			// Public so it can also be called from outside this class; it clears the open UI name,
			// hides the panel, saves, and restores the city buttons and system screen.
			PlayerStatus.m_Instance.m_strOpenUIName = string.Empty;
			m_Group.GameObject.SetActive(false);	//關閉本UI
			// A Unity coroutine runs until its first yield inside StartCoroutine, so both saves
			// finish before this call returns.
			StartCoroutine(SaveData());
			//取出CITY與SYSTEM界面
			GameObject[] cFormList = GameObject.FindGameObjectsWithTag("cForm");
			
			// The city and system screens are found by the "cForm" tag and then by exact object
			// name.
			for(int i = 0; i < cFormList.Length; i++)
			{
				if(cFormList[i].name.Equals("cFormCity"))
					cFormList[i].GetComponent<UICity>().BtnVisible(true);
				
				if(cFormList[i].name.Equals("cFormSystem"))
					cFormList[i].GetComponent<UISystem>().Show();
			}
		}
		//回背包
		private void BtnBackPackOnClick(GameObject go)
		{
			PlayerStatus.m_Instance.m_strOpenUIName = string.Empty;
			m_Group.GameObject.SetActive(false);
			// Saves before opening the backpack screen; the same steps run when leaving to the
			// equip screen.
			StartCoroutine(SaveData());
			Game.UI.Get<UIBackpack>().Show();	//開啟背包界面
		}
		//回裝備
		private void BtnEquipOnClick(GameObject go)
		{
			PlayerStatus.m_Instance.m_strOpenUIName = string.Empty;
			m_Group.GameObject.SetActive(false);
			StartCoroutine(SaveData());
			Game.UI.Get<UIEquip>().Show();		//開啟裝備介面
		}
		
		private IEnumerator SaveData()
		{
			CSaveLoadData.SaveBasisData();
			CSaveLoadData.SaveCharacterData();
			yield return null;
		}
		
		void OnDestroy()
		{
			// Drops texture references from the icons when the screen is destroyed.
			if(m_EquipIconList != null)
			{
				for(int i = 0; i<m_EquipIconList.Count; i++)
				{
					m_EquipIconList[i].Texture = null;
				}
			}
		}
			
		//關閉購買視窗
		private void BtnCloseOnPress(GameObject go, bool state)
		{
			if(Input.touchCount>1)
			return;
			
			// Press shows the pressed overlay; release hides it and closes the buy popup.
			if (state) 
			{
				m_BtnCloseDown.GameObject.SetActive(true);	//按下去的特效
			}
			else 
			{
				m_BtnCloseDown.GameObject.SetActive(false);	//取消特效
				m_BuyGroup.GameObject.SetActive(false);		//隱藏購買視窗
			}
		}
		//購買
		private void BtnBuyOnPress(GameObject go, bool state)
		{
			if(Input.touchCount>1)
			return;
			
			if (state) 
			{
				m_BtnBuyDown.GameObject.SetActive(true);	//按下去的特效
			}
			else 
			{
				m_BtnBuyDown.GameObject.SetActive(false);	//取消特效
				
				//判斷金額
				if(PlayerStatus.m_Instance.Money < m_iOpenMoney)
				{
					m_BtnBuyClose.GameObject.SetActive(true);
					m_BtnClose.GameObject.SetActive(false);
					m_BtnBuy.GameObject.SetActive(false);
					m_LabelTip.Text = Game.StringData.GetString(15, 47);
					return;
				}
				else
				{
					//開啟裝備格子
					if(m_iSelectIndex == 2)
					{
						// The unlock flag is written straight onto the cached character node;
						// SaveData later persists it when the screen is left.
						m_cUseChar.m_bEquipOpen3 = true;
					}
					if(m_iSelectIndex == 3)
					{
						m_cUseChar.m_bEquipOpen4 = true;
					}
				}
				
				//開啟格子扣除元寶
				PlayerStatus.m_Instance.LessMoney(m_iOpenMoney);
				
				m_BuyGroup.GameObject.SetActive(false);		//隱藏購買視窗
				// Refreshes only the lock overlay for the bought slot so the change shows at once.
				ReSetLockImage(m_iSelectIndex);
			}
		}
		//關閉元寶不足判斷
		private void BtnBuyCloseOnPress(GameObject go, bool state)
		{
			if(Input.touchCount>1)
			return;
			
			if (state) 
			{
				// Release restores the close and buy buttons so the next popup opens in its normal
				// layout.
				m_BtnBuyCloseDown.GameObject.SetActive(true);	//按下去的特效
			}
			else 
			{
				m_BtnBuyCloseDown.GameObject.SetActive(false);	//取消特效
				m_BtnBuyClose.GameObject.SetActive(false);
				m_BuyGroup.GameObject.SetActive(false);		//隱藏購買視窗
				m_BtnClose.GameObject.SetActive(true);
				m_BtnBuy.GameObject.SetActive(true);
			}
		}
		
		void Update()
		{
		}
	}
}
