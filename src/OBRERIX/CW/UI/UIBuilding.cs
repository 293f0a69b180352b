/*
 * Drives a building management screen that lists up to fourteen buildings, shows the selected
 * one's state and lets the player build it or spend money and materials to raise its level.
 * AssignControl binds named child controls into fields and into per-slot node lists, indexed by
 * the slot number on each control's data component. Show resets the selection and calls
 * SetBuildingData and then SetSelectData. SetSelectData routes to SetMaterialData or SetLockData
 * depending on the building's state. While a build or level-up effect plays, m_bEffect blocks
 * input until ShowEffectEnd clears it. AndroidBreak closes the screen and saves.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


namespace OBRERIX.CW.UI
{
    public class UIBuilding : UILayer
    { 

		//Group
		Control m_Group = null;
		Control m_BlackBase = null;
		Control m_TouchEffectGroup = null;
		Control m_TouchEffect1 = null;
		Control m_TouchEffect2 = null;
		Control m_BtnLevelUp = null;
		Control m_BtnLevelUpClose = null;
		Control m_BtnBuild = null;
		Control m_BtnReturn = null;
		Control m_ScrollBar = null;
		//List
		const int m_iMaxBuildingCount = 14;//----BuildingCount
		/// <summary>
		/// Number of material slots; SetMaterialData indexes slots by requirement position, so a
		/// level may list at most three materials.
		/// </summary>
		const int m_iMaxMaterialCount = 3;//----materialItemCount
		List<BuildingItemNode> m_BuildingItemNodeList = null;
		List<MaterialItemNode> m_MaterialItemNodeList = null;
		//control
		Control m_BuildingBase = null;
		Control m_BuildingBaseGray = null;
		Control m_BuildingImageGray = null;
		Control m_BuildingImage = null;
		Control m_ConstructionImage = null;
		Control m_LVUpEffect = null;
		Control m_CreateEffect = null;
		Control m_LabelName = null;
		//AttributesGroup
		Control m_AttributesGroup = null;
		Control m_LvMaxImage = null;
		Control m_LabelMaxLv1 = null;
		Control m_LabelNowLv = null;
		Control m_LabelNextLv = null;
		Control m_LabelMaxLv2 = null;
		Control m_AttributesImage = null;
		Control m_LabelAddItem = null;
		Control m_LabelNewAttributes = null;
		Control m_LabelOldAttributes = null;
		//LockGroup
		Control m_LockGroup = null;
		Control m_LabelLock = null;
		Control m_LockBase = null;
		//MaterialGroup
		Control m_MaterialGroup = null;
		Control m_LabelItemName = null;
		Control m_LabelMoney = null;
		//TooltipGroup
		Control m_TooltipGroup = null;
		Control m_ErrorMessageGroup = null;
		Control m_BtnOk = null;
		Control m_BtnOkDown = null;
		Control m_ItemTipGroup = null;
		Control m_ItemTipBase = null;
		Control m_LabelPlace = null;

		/// <summary>
		/// Reference to the game-wide building group list, refreshed on each SetBuildingData call.
		/// </summary>
		private List<BuildingGroupNode> m_BuildingGroupList = null;
		/// <summary>
		/// Player data for the selected building, set only by SetSelectData and read by
		/// BtnLevelUpOnClick to find the level being paid for; null when the player has no entry
		/// for that building.
		/// </summary>
		private BuildingDataNode m_BuildingDataNode = null;
		/// <summary>
		/// Slot index of the selected building; reset to 0 by Show.
		/// </summary>
		private int m_iSelectIndex = 0;
		/// <summary>
		/// Slot index of the selected material; reset to 0 whenever the building selection changes.
		/// </summary>
		private int m_iSelectItem = 0;
		/// <summary>
		/// Cost of the next level, taken from the current level's m_iNextMoney in SetSelectData and
		/// compared against the player's money in BtnLevelUpOnClick.
		/// </summary>
		private int m_iMoney = 0;
		/// <summary>
		/// Sum of levels over every listed building the player has data for, rebuilt by
		/// SetBuildingData and shown in one of the SetLockData messages.
		/// </summary>
		private int m_iTotalLv = 0;
		/// <summary>
		/// Building ID of the selected slot, read back from that slot's BuildingData component.
		/// </summary>
		private int m_iID = 0;
		/// <summary>
		/// True from a build or level-up click until ShowEffectEnd; while set, selection, build,
		/// level-up and closing are ignored.
		/// </summary>
		private bool m_bEffect = false;

		protected override void Awake()
		{
            // Both node lists are filled with empty nodes up front because AssignControl stores
            // controls into them by index and never adds entries.
            m_BuildingItemNodeList = new List<BuildingItemNode>();
            for (int i = 0; i < m_iMaxBuildingCount; i++)
            {
                BuildingItemNode m_BuildingItemNode = new BuildingItemNode();
                m_BuildingItemNodeList.Add(m_BuildingItemNode);
            }

            m_MaterialItemNodeList = new List<MaterialItemNode>();
            for (int i = 0; i < m_iMaxMaterialCount; i++)
            {
                MaterialItemNode m_MaterialItemNode = new MaterialItemNode();
                m_MaterialItemNodeList.Add(m_MaterialItemNode);
            }

			base.Awake();
		}

        // Use this for initialization
		void Start ()
		{
		
		}

		/// <summary>
		/// Called with a child transform and matched on its name; names shared by every slot, such
		/// as BuildingItemBase or ItemBase, go to the node whose index matches the m_iIndex on the
		/// control's data component.
		/// </summary>
		protected override void AssignControl(Transform sender)
		{
			switch (sender.name)
			{
				case "Group":
					m_Group = sender;
					break;
				case "BlackBase":
					m_BlackBase = sender;
					m_BlackBase.OnPress += BlackBaseOnPress;
					break;
				case "TouchEffectGroup":
					m_TouchEffectGroup = sender;
					break;
				case "TouchEffect1":
					m_TouchEffect1 = sender;
					break;
				case "TouchEffect2":
					m_TouchEffect2 = sender;
					break;
				case "BtnLevelUp":
					m_BtnLevelUp = sender;
					m_BtnLevelUp.OnClick += BtnLevelUpOnClick;
				 	break;
				case "BtnLevelUpClose":
					m_BtnLevelUpClose = sender;
					break;
				case "BtnBuild":
					m_BtnBuild = sender;
					m_BtnBuild.OnClick += BtnBuildOnClick;
					break;
				case "BtnReturn":
					m_BtnReturn = sender;
					m_BtnReturn.OnClick += BtnReturnOnClick;
					break;
				case "ScrollBar":
					m_ScrollBar = sender;
					break;
				case "BuildingBase":
					m_BuildingBase = sender;
					break;
				case "BuildingBaseGray":
					m_BuildingBaseGray = sender;
					break;
				case "BuildingImageGray":
					m_BuildingImageGray = sender;
					break;
				case "BuildingImage":
					m_BuildingImage = sender;
					break;
				case "LabelName":
					m_LabelName = sender;
					break;
				case "ConstructionImage":
					m_ConstructionImage = sender;
					break;
				case "LVUpEffect":
					m_LVUpEffect = sender;
					break;
				case "CreateEffect":
					m_CreateEffect = sender;
					break;
				case "BuildingItemBase":
					Control m_BuildingItemBase = sender;
					m_BuildingItemBase.OnClick += BuildingItemBaseOnClick;
					// The slot index comes from the BuildingData component, so each slot's
					// controls must carry distinct indexes below m_iMaxBuildingCount.
					m_BuildingItemNodeList[m_BuildingItemBase.GetComponent<BuildingData>().m_iIndex].m_BuildingItemBase = m_BuildingItemBase;
					break;
				case "LabelBuildingName":
					Control m_LabelBuildingName = sender;
					m_BuildingItemNodeList[m_LabelBuildingName.GetComponent<LabelData>().m_iIndex].m_LabelBuildingName = m_LabelBuildingName;
					break;
				case "buildingNameBase":
					Control m_buildingNameBase = sender;
					m_BuildingItemNodeList[m_buildingNameBase.GetComponent<ImageData>().m_iIndex].m_buildingNameBase = m_buildingNameBase;
					break;
				case "NewImage":
					Control m_NewImage = sender;
					m_BuildingItemNodeList[m_NewImage.GetComponent<ImageData>().m_iIndex].m_NewImage = m_NewImage;
					break;
				case "SelectEffect":
					Control m_SelectEffect = sender;
					m_BuildingItemNodeList[m_SelectEffect.GetComponent<ImageData>().m_iIndex].m_SelectEffect = m_SelectEffect;
					break;
				//---AttributesGroup
				case "AttributesGroup":
					m_AttributesGroup = sender;
					break;
				case "LvMaxImage":
					m_LvMaxImage = sender;
					break;
				case "LabelMaxLv1":
					m_LabelMaxLv1 = sender;
					break;
				case "LabelNowLv":
					m_LabelNowLv = sender;
					break;
				case "LabelNextLv":
					m_LabelNextLv = sender;
					break;
				case "LabelMaxLv2":
					m_LabelMaxLv2 = sender;
					break;
				case "AttributesImage":
					m_AttributesImage = sender;
					break;
				case "LabelAddItem":
					m_LabelAddItem = sender;
					break;
				case "LabelNewAttributes":
					m_LabelNewAttributes = sender;
					break;
				case "LabelOldAttributes":
					m_LabelOldAttributes = sender;
					break;
				//---LockGroup
				case "LockGroup":
					m_LockGroup = sender;
					break;
				case "LabelLock":
					m_LabelLock = sender;
					break;
				case "LockBase":
					m_LockBase = sender;
					break;
				//---MaterialGroup
				case "MaterialGroup":
					m_MaterialGroup = sender;
					break;
				// Material slots follow the same pattern with MaterialData, LabelData and
				// ImageData indexes below m_iMaxMaterialCount.
				case "ItemBase":
					Control m_ItemBase = sender;
					m_ItemBase.OnClick += ItemBaseOnClick;
					m_MaterialItemNodeList[m_ItemBase.GetComponent<MaterialData>().m_iIndex].m_ItemBase = m_ItemBase;
					break;
				case "LabelCount":
					Control m_LabelCount = sender;
					m_MaterialItemNodeList[m_LabelCount.GetComponent<LabelData>().m_iIndex].m_LabelCount = m_LabelCount;
					break;
				case "ItemIcon":
					Control m_ItemIcon = sender;
					m_MaterialItemNodeList[m_ItemIcon.GetComponent<ImageData>().m_iIndex].m_ItemIcon = m_ItemIcon;
					break;
				case "ItemSelect":
					Control m_ItemSelect = sender;
					m_MaterialItemNodeList[m_ItemSelect.GetComponent<ImageData>().m_iIndex].m_ItemSelect = m_ItemSelect;
					break;
				case "LabelHave":
					Control m_LabelHave = sender;
					m_MaterialItemNodeList[m_LabelHave.GetComponent<LabelData>().m_iIndex].m_LabelHave = m_LabelHave;
					break;
				case "LabelItemName":
					m_LabelItemName = sender;
					break;
				case "LabelMoney":
					m_LabelMoney = sender;
					break;
				//---TooltipGroup
				case "TooltipGroup":
					m_TooltipGroup = sender;
					break;
				case "ErrorMessageGroup":
					m_ErrorMessageGroup = sender;
					break;
				case "BtnOk":
					m_BtnOk = sender;
					m_BtnOk.OnPress += BtnOkOnPress;
					break;
				case "BtnOkDown":
					m_BtnOkDown = sender;
					break;
				//---ItemTipGroup
				case "ItemTipGroup":
					m_ItemTipGroup = sender;
					break;
				case "ItemTipBase":
					m_ItemTipBase = sender;
					m_ItemTipBase.OnClick += ItemTipBaseOnClick;
					break;
				case "LabelPlace":
					m_LabelPlace = sender;
					break;
				case "Sprite2":
					m_Sprite2 = sender;
					m_Sprite2.OnClick += Sprite2OnClick;
					break;	
			}
		}

		private Control m_Sprite2 = null;
		/// <summary>
		/// Clicking this control opens the screen.
		/// </summary>
		private void Sprite2OnClick ( GameObject go)
		{
			Show();
		}

		/// <summary>
		/// Opens the screen: marks a UI as open, shows the group, resets both selections and the
		/// scroll bar, then fills the list and the detail panel. SetBuildingData must run first
		/// because it writes each slot's building ID, which SetSelectData reads.
		/// </summary>
		public void Show()
		{
			GameGlobal.m_bCantTouchOpenUI = true;
			PlayerStatus.m_Instance.m_strOpenUIName = this.gameObject.name;
			m_Group.GameObject.SetActive ( true );

			m_iSelectIndex = 0;
			m_iSelectItem = 0;
			m_ScrollBar.GetComponent<UISlider>().value = 0;

			SetBuildingData();
			SetSelectData();

			m_bEffect = false;
			// Clears any leftover effect lock so the screen accepts input as soon as it opens.
			GameGlobal.m_bUIEffect = false;

			// The tutorial for this screen starts only while its PlayerPrefs key is absent.
			if ( !PlayerPrefs.HasKey("Teaching6") )
			{
                Game.NewbieCommand.StartNewbie("Teaching6", true);
			}
		}

		/// <summary>
		/// Fills the building list from the game-wide group list. Buildings without player data get
		/// the dimmed sprites and gray text; those with data get the normal look, show the new
		/// marker when m_bOpen is set and add their level to m_iTotalLv.
		/// </summary>
		private void SetBuildingData()
		{
			m_BuildingGroupList = Game.BuildingData.m_BuildingGroupList;
			m_iTotalLv = 0;

			// Slots are indexed by position in the group list, so a skipped entry leaves its slot
			// unchanged rather than shifting later entries up.
			for ( int i = 0 ; i < m_BuildingGroupList.Count ; i++ )
			{
				if ( m_BuildingGroupList[i].m_iID == 1600 ||
                     m_BuildingGroupList[i].m_iID == 1700 )//隱藏FairTower,Barracks
                continue;

				BuildingDataNode m_BuildingDataNode = PlayerStatus.m_Instance.GetBuildingDataNode( m_BuildingGroupList[i].m_iID , false );

				m_BuildingItemNodeList[i].m_LabelBuildingName.Text = m_BuildingGroupList[i].m_strName;
				// The building ID is stored on the slot's component so click handlers and
				// SetSelectData can map a slot back to a building.
				m_BuildingItemNodeList[i].m_BuildingItemBase.GetComponent<BuildingData>().m_iBuildingID = m_BuildingGroupList[i].m_iID;
				if ( m_BuildingDataNode == null )
				{
					m_BuildingItemNodeList[i].m_BuildingItemBase.SpriteName = "Button_d";
					m_BuildingItemNodeList[i].m_buildingNameBase.SpriteName = "Base_d";
					m_BuildingItemNodeList[i].m_LabelBuildingName.GetComponent<UILabel>().color = new Color(0.28f,0.28f,0.28f);
					m_BuildingItemNodeList[i].m_NewImage.GameObject.SetActive(false);
				}
				else
				{
					m_BuildingItemNodeList[i].m_BuildingItemBase.SpriteName = "Button_n";
					m_BuildingItemNodeList[i].m_buildingNameBase.SpriteName = "Base_n";
					m_BuildingItemNodeList[i].m_LabelBuildingName.GetComponent<UILabel>().color = new Color(1f,0.95f,0.87f);
					if ( m_BuildingDataNode.m_bOpen )
						m_BuildingItemNodeList[i].m_NewImage.GameObject.SetActive(true);
					else
						m_BuildingItemNodeList[i].m_NewImage.GameObject.SetActive(false);

					m_iTotalLv += m_BuildingDataNode.m_iLv;
				}
			}
		}

		/// <summary>
		/// Shows the selected building in one of three states: no player data (gray icon, lock
		/// text), data but not built (construction image and build button), or built (level,
		/// attribute and material or lock info). Level-1 data is used for the icon and lock text
		/// when the player has no data.
		/// </summary>
		private void SetSelectData()
		{
			m_iID = m_BuildingItemNodeList[m_iSelectIndex].m_BuildingItemBase.GetComponent<BuildingData>().m_iBuildingID;

			// Only the selected slot shows its highlight, and its new marker is turned off on the
			// control.
			for ( int i = 0 ; i < m_BuildingItemNodeList.Count ; i++ )
			{
				if ( i == m_iSelectIndex )
				{
					m_BuildingItemNodeList[i].m_SelectEffect.GameObject.SetActive(true);
					if ( m_BuildingItemNodeList[i].m_NewImage.GameObject.activeSelf )
						m_BuildingItemNodeList[i].m_NewImage.GameObject.SetActive(false);
				}
				else
					m_BuildingItemNodeList[i].m_SelectEffect.GameObject.SetActive(false);
			}

			m_LabelName.Text = m_BuildingItemNodeList[m_iSelectIndex].m_LabelBuildingName.Text;
			m_BuildingDataNode = PlayerStatus.m_Instance.GetBuildingDataNode( m_iID , true );

			BuildingLevelDataNode m_BuildingLevelDataNode = null;
			if ( m_BuildingDataNode == null )
				m_BuildingLevelDataNode = Game.BuildingData.GetBuildingLevelDataNode( m_iID , 1 );
			else
				m_BuildingLevelDataNode = Game.BuildingData.GetBuildingLevelDataNode( m_iID , m_BuildingDataNode.m_iLv );

			// The icon comes from the level data for the current level (or level 1), so the
			// picture can change as the building levels up.
			Texture m_BuildingIcon = (Texture) Game.AssetBundle.Load ( "BuildIcon" , m_BuildingLevelDataNode.m_strIConID ) as Texture;

			if ( m_BuildingDataNode != null )
			{
				m_BuildingBase.GameObject.SetActive(true);
				m_BuildingBaseGray.GameObject.SetActive(false);
				if ( m_BuildingDataNode.m_bBuild )
				{
					//蓋好
					m_ConstructionImage.GameObject.SetActive(false);
					m_BuildingImageGray.GameObject.SetActive(false);
					m_BuildingImage.GameObject.SetActive(true);
					m_BtnBuild.GameObject.SetActive(false);

					m_BuildingImage.GetComponent<UITexture>().mainTexture = m_BuildingIcon;
					m_BuildingImage.GetComponent<UITexture>().height = m_BuildingIcon.height;
					m_BuildingImage.GetComponent<UITexture>().width = m_BuildingIcon.width;
					m_LockGroup.GameObject.SetActive(false);
					m_AttributesGroup.GameObject.SetActive(true);
					// The attribute panel height starts at 38 and is raised to 68 further down
					// only for type 1 buildings.
					m_AttributesGroup.GetComponent<UISprite>().height = 38;
                    int m_iMaxLv = Game.BuildingData.GetMaxLv(m_iID);
					m_LabelMaxLv1.Text = m_iMaxLv.ToString();
					m_LabelNowLv.Text = m_BuildingDataNode.m_iLv.ToString();
					// Below the maximum level, the panel shows either material requirements or
					// lock text. For example, with maximum 5 and level 3 the labels read 3, 4 and
					// 5, and the cost is the level-3 node's m_iNextMoney.
					if ( m_iMaxLv > m_BuildingDataNode.m_iLv )
					{
						// A level with an empty material list is treated as locked, and both
						// level-up buttons are hidden.
						if ( m_BuildingLevelDataNode.m_BuildingMaterialNodeList.Count != 0 )
						{
							m_LockGroup.GameObject.SetActive(false);
							m_MaterialGroup.GameObject.SetActive(true);
							SetMaterialData(m_BuildingLevelDataNode);
						}
						else
						{
							m_LockGroup.GameObject.SetActive(true);
							m_MaterialGroup.GameObject.SetActive(false);
							m_BtnLevelUp.GameObject.SetActive(false);
							m_BtnLevelUpClose.GameObject.SetActive(false);
							SetLockData(m_BuildingLevelDataNode,1);
						}
						// The money label and m_iMoney are set in either branch, so the cost is
						// tracked even when the level is locked.
						m_LabelMoney.Text = m_BuildingLevelDataNode.m_iNextMoney.ToString();
						m_iMoney = m_BuildingLevelDataNode.m_iNextMoney;

						m_LabelNextLv.GameObject.SetActive(true);
						m_LabelNextLv.Text = (m_BuildingDataNode.m_iLv+1).ToString();
						m_LabelMaxLv2.Text = m_iMaxLv.ToString();
						m_LvMaxImage.GameObject.SetActive(false);
					}
					else
					{
						m_MaterialGroup.GameObject.SetActive(false);
						m_LabelNextLv.GameObject.SetActive(false);
						m_LvMaxImage.GameObject.SetActive(true);
						//Have Max
						m_BtnLevelUp.GameObject.SetActive(false);
						m_BtnLevelUpClose.GameObject.SetActive(false);
					}

					// For types other than 1 and 2, the sprite is named "attr" followed by the
					// type, so type 3 uses "attr3". The current and next values come from
					// m_iBuildingValue on this level's node and the next level's node.
					m_LabelAddItem.GameObject.SetActive(false);
					//1->兵營,2->街道
					if ( m_BuildingDataNode.m_iType != 1 && m_BuildingDataNode.m_iType != 2 )
					{
						m_AttributesImage.GameObject.SetActive(true);

						string strAttr = "attr" + m_BuildingDataNode.m_iType.ToString();
						m_AttributesImage.SpriteName = strAttr;
						m_LabelOldAttributes.Text = m_BuildingLevelDataNode.m_iBuildingValue.ToString();
						// At the maximum level no next-level node is fetched, and only the current
						// value is shown.
						if( m_iMaxLv > m_BuildingDataNode.m_iLv )
						{
							m_LabelNewAttributes.GameObject.SetActive(true);
							BuildingLevelDataNode m_NextBuildingLevelDataNode = Game.BuildingData.GetBuildingLevelDataNode(m_BuildingDataNode.m_iID, m_BuildingDataNode.m_iLv + 1 );
							m_LabelNewAttributes.Text = m_NextBuildingLevelDataNode.m_iBuildingValue.ToString();
						}
						else
							m_LabelNewAttributes.GameObject.SetActive(false);
					}
					else
					{
						// Type 1 buildings get the taller panel, and IDs 300 and 400 also show the
						// add-item label.
						if ( m_BuildingDataNode.m_iType == 1 )
						{
							if ( m_BuildingDataNode.m_iID == 300 ||
								 m_BuildingDataNode.m_iID == 400 )
							{
								m_LabelAddItem.GameObject.SetActive(true);
							}

							m_AttributesGroup.GetComponent<UISprite>().height = 68;
						}

						m_AttributesImage.GameObject.SetActive(false);
					}
				}
				else
				{
					//未蓋
					m_BuildingImageGray.GameObject.SetActive(false);
					m_BuildingImage.GameObject.SetActive(false);
					m_LockGroup.GameObject.SetActive(false);
					m_AttributesGroup.GameObject.SetActive(false);
					m_MaterialGroup.GameObject.SetActive(false);
					m_BtnLevelUp.GameObject.SetActive(false);
					m_BtnLevelUpClose.GameObject.SetActive(false);
					m_ConstructionImage.GameObject.SetActive(true);
					m_BtnBuild.GameObject.SetActive(true);
				}
			}
			else
			{
				//沒有該建築
				m_BuildingBase.GameObject.SetActive(false);
				m_BuildingBaseGray.GameObject.SetActive(true);
				m_BuildingImageGray.GameObject.SetActive(true);
				m_ConstructionImage.GameObject.SetActive(false);
				m_BuildingImageGray.GetComponent<UITexture>().mainTexture = m_BuildingIcon;
				m_BuildingImageGray.GetComponent<UITexture>().height = m_BuildingIcon.height;
				m_BuildingImageGray.GetComponent<UITexture>().width = m_BuildingIcon.width;
				m_BuildingImage.GameObject.SetActive(false);
				m_BtnBuild.GameObject.SetActive(false);
				m_BtnLevelUp.GameObject.SetActive(false);
				m_BtnLevelUpClose.GameObject.SetActive(false);
				m_LockGroup.GameObject.SetActive(true);
				m_AttributesGroup.GameObject.SetActive(false);
				m_MaterialGroup.GameObject.SetActive(false);

				// Mode 0 selects the lock text for a building the player does not have yet.
				SetLockData(m_BuildingLevelDataNode,0);
			}
		}

		/// <summary>
		/// Writes the lock explanation: a base string chosen by iType (0 when the player has no
		/// data, 1 when a level has no materials), followed by building-type-specific lines. It
		/// also clears every material highlight, since the material group is hidden here.
		/// </summary>
		private void SetLockData(BuildingLevelDataNode _BuildingLevelDataNode , int iType)
		{
			for ( int i = 0 ; i < m_MaterialItemNodeList.Count ; i++ )
			{
				m_MaterialItemNodeList[i].m_ItemSelect.GameObject.SetActive(false);
			}

			if ( iType == 0 )//not buid
				m_LabelLock.Text = Game.StringData.GetString ( 15 , 88 );
			else if ( iType == 1 )//can't level up
				m_LabelLock.Text = Game.StringData.GetString ( 15 , 92 );

			// The building type comes from player data when it exists, otherwise from the group
			// definition, so the lock text still works for buildings the player does not own.
			BuildingDataNode m_BuildingDataNode = PlayerStatus.m_Instance.GetBuildingDataNode( m_iID , true );
			int iBuildingType = 0;
			if ( m_BuildingDataNode == null )
			{
				BuildingGroupNode m_BuildingGroupNode = Game.BuildingData.GetBuildingGroupNode(m_iID);
				iBuildingType = m_BuildingGroupNode.m_iType;
			}
			else
			{
				iBuildingType = m_BuildingDataNode.m_iType;
			}

			if ( iBuildingType == 1 )//1->兵營
			{
				// Type 1 buildings other than IDs 100 and 200 list their stage, building and movie
				// requirements through LockMsg. IDs 100 and 200 instead show the required level
				// and m_iTotalLv.
				if ( m_iID != 100 && m_iID != 200 )
					m_LabelLock.Text += LockMsg(_BuildingLevelDataNode);
                else
                {
                    m_LabelLock.Text += "\n" + string.Format(Game.StringData.GetString(15, 5), _BuildingLevelDataNode.m_strLockLv);
                    m_LabelLock.Text += "\n" + string.Format(Game.StringData.GetString(15, 108), m_iTotalLv);
                }
			}
			else if ( iBuildingType == 2 )//2->街道
			{
                // For type 2 with player data, m_iBuildingValue selects a character-name string.
                // The text shows the completion needed and that character's current chapter
                // progress, truncated to an int.
                if (m_BuildingDataNode != null)
                {
                    string strCharacterName = Game.StringData.GetString(11, _BuildingLevelDataNode.m_iBuildingValue);
                    m_LabelLock.Text += "\n" + string.Format(Game.StringData.GetString(15, 87), strCharacterName, _BuildingLevelDataNode.m_iUnlockComplete);

                    int schedule = (int)PlayerStatus.m_Instance.GetCharacterChapterSchedule(_BuildingLevelDataNode.m_iBuildingValue);
                    m_LabelLock.Text += "\n" + string.Format(Game.StringData.GetString(15, 109), strCharacterName, schedule);
                }
				else
				{
					m_LabelLock.Text += LockMsg(_BuildingLevelDataNode);
				}
			}
			else//3->消耗品建築
			{
				m_LabelLock.Text += LockMsg(_BuildingLevelDataNode);
			}
		}

		/// <summary>
		/// Builds newline-prefixed requirement lines from three comma-separated fields on the level
		/// node. An entry of "0" is skipped, and a non-numeric or empty entry makes int.Parse
		/// throw. For example, a lock-stage field of "0" adds nothing.
		/// </summary>
		private string LockMsg ( BuildingLevelDataNode _BuildingLevelDataNode )
		{
			string strMsg = string.Empty;
			string strChapter = string.Empty;
			
			string[] strWorldID = null;
			
			strWorldID = _BuildingLevelDataNode.m_strLockStage.Split(',');
			for ( int j = 0 ; j < strWorldID.Length ; j++ )
			{
				if ( int.Parse ( strWorldID[j] ) == 0 )
					continue;
				strMsg += "\n";
				
				strChapter = Game.ChapterData.GetChapterNameByStageID( int.Parse ( strWorldID[j] ) );
				string strName = Game.StageData.GetStageName( int.Parse ( strWorldID[j] ) );
				
				strMsg += string.Format( Game.StringData.GetString( 15 , 4 ),strChapter , strName );
			}
			
			// Building requirements pair by position with m_strLockLv. For example, buildings
			// "500,0" with levels "3,1" give one line for building 500 at level 3.
			strWorldID =  _BuildingLevelDataNode.m_strLockBuilding.Split(',');
			string[] m_strLockLvID = _BuildingLevelDataNode.m_strLockLv.Split(',');
			for ( int j = 0 ; j < strWorldID.Length ; j++ )
			{
				if ( int.Parse ( strWorldID[j] ) == 0 )
					continue;
				strMsg += "\n";
				
				strChapter = Game.BuildingData.GetBuildingName( int.Parse ( strWorldID[j] ) );
				
				strMsg += string.Format( Game.StringData.GetString( 15 , 86 ),strChapter , m_strLockLvID[j] );
			}
			
			// For movie requirements, strChapter is replaced by a string-table entry only when
			// m_iID is 600. Otherwise it keeps whatever value the earlier loops left in it.
			strWorldID =  _BuildingLevelDataNode.m_strLockMovie.Split(',');
			for ( int j = 0 ; j < strWorldID.Length ; j++ )
			{
				if ( int.Parse ( strWorldID[j] ) == 0 )
					continue;
				strMsg += "\n";
				
				if ( m_iID == 600 )
				{
					strChapter = Game.StringData.GetString(15,200);//"扮裝娃娃";
				}
				
				strMsg += strChapter;
			}

			return strMsg;
		}

		/// <summary>
		/// Fills one material slot per requirement with its icon, required amount and owned amount,
		/// hides the unused slots, and shows the level-up button only when every owned amount
		/// covers its requirement; otherwise the closed button is shown.
		/// </summary>
		private void SetMaterialData ( BuildingLevelDataNode _BuildingLevelDataNode )
		{
			bool bIsVisual = true;

			for ( int i = 0 ; i < _BuildingLevelDataNode.m_BuildingMaterialNodeList.Count ; i++ )
			{
				int iHaveAmount = PlayerStatus.m_Instance.GetItemAmount( _BuildingLevelDataNode.m_BuildingMaterialNodeList[i].m_iMaterialID );

				ItemDataNode m_ItemDataNode = Game.ItemData.GetItemDataNode ( _BuildingLevelDataNode.m_BuildingMaterialNodeList[i].m_iMaterialID );
				Texture icon = (Texture) Game.AssetBundle.Load ( "Item" , m_ItemDataNode.m_strIConID ) as Texture;
				m_MaterialItemNodeList[i].m_ItemIcon.GetComponent<UITexture>().mainTexture = icon;
				m_MaterialItemNodeList[i].m_LabelCount.Text = _BuildingLevelDataNode.m_BuildingMaterialNodeList[i].m_iAmount.ToString();
				m_MaterialItemNodeList[i].m_ItemBase.GetComponent<MaterialData>().m_iID = _BuildingLevelDataNode.m_BuildingMaterialNodeList[i].m_iMaterialID;
				m_MaterialItemNodeList[i].m_ItemBase.GameObject.SetActive(true);

				string str = string.Empty;
				// Owned amounts below the requirement are wrapped in a red NGUI color tag. For
				// example, owning 3 when 5 are needed gives "[FF0011]3[-]" and hides the level-up
				// button.
				if ( iHaveAmount < _BuildingLevelDataNode.m_BuildingMaterialNodeList[i].m_iAmount )
				{
					bIsVisual = false;
					str = "[FF0011]" + iHaveAmount.ToString() + "[-]";
				}
				else
				{
					str = "[FFFFFF]" + iHaveAmount.ToString() + "[-]";
				}

				m_MaterialItemNodeList[i].m_LabelHave.Text = str;
			}

			// Unused slots get material ID 0, which SetMaterialSelect then looks up if the
			// selection points at one of them.
			for ( int i = _BuildingLevelDataNode.m_BuildingMaterialNodeList.Count ; i < m_MaterialItemNodeList.Count ; i++ )
			{
				m_MaterialItemNodeList[i].m_ItemIcon.Texture = null;
				m_MaterialItemNodeList[i].m_LabelCount.Text = string.Empty;
				m_MaterialItemNodeList[i].m_LabelHave.Text = string.Empty;
				m_MaterialItemNodeList[i].m_ItemBase.GetComponent<MaterialData>().m_iID = 0;
				m_MaterialItemNodeList[i].m_ItemBase.GameObject.SetActive(false);
			}

			if ( bIsVisual )
			{
				m_BtnLevelUp.GameObject.SetActive(true);
				m_BtnLevelUpClose.GameObject.SetActive(false);
			}
			else
			{
				m_BtnLevelUp.GameObject.SetActive(false);
				m_BtnLevelUpClose.GameObject.SetActive(true);
			}

			// Refreshes the material highlight and item name for the current m_iSelectItem, which
			// is 0 after a building change.
			SetMaterialSelect();
		}

		/// <summary>
		/// On press, moves the touch effect to the finger: the touch position goes from screen to
		/// world through the UI camera, then into the pressed object's local space. All three
		/// tweens restart from the beginning, so repeated taps replay the effect.
		/// </summary>
		void BlackBaseOnPress (GameObject go ,  bool bState )
		{ 
			if ( bState )
			{	
				Vector3 m_WorldAciton = UICamera.currentCamera.ScreenToWorldPoint(UICamera.currentTouch.pos);
				Vector3 m_LocalVecDevice = go.transform.InverseTransformPoint(m_WorldAciton);
				m_TouchEffectGroup.GameObject.transform.localPosition = m_LocalVecDevice;
				m_TouchEffectGroup.GameObject.SetActive(true);
				
				TweenAlpha m_TouchEffect1TweenAlpha = m_TouchEffect1.GetComponent<TweenAlpha>();
				TweenAlpha m_TouchEffect2TweenAlpha = m_TouchEffect2.GetComponent<TweenAlpha>();
				TweenScale m_TouchEffect2TweenScale = m_TouchEffect2.GetComponent<TweenScale>();
				
				m_TouchEffect1TweenAlpha.ResetToBeginning();
				m_TouchEffect2TweenAlpha.ResetToBeginning();
				m_TouchEffect2TweenScale.ResetToBeginning();
				
				m_TouchEffect1TweenAlpha.Play(true);
				m_TouchEffect2TweenAlpha.Play(true);
				m_TouchEffect2TweenScale.Play(true);
			}
		}
		//TweenAlpha.OnDataEnd
		//發送點擊特效結束訊息
		public void TouchEffectEnd ( )
		{
			m_TouchEffectGroup.GameObject.SetActive(false);
		}

		/// <summary>
		/// Highlights only the selected material slot and shows the name of the item stored in that
		/// slot's MaterialData.
		/// </summary>
		private void SetMaterialSelect()
		{
			for ( int i = 0 ; i < m_MaterialItemNodeList.Count ; i++ )
			{
				if ( i == m_iSelectItem )
					m_MaterialItemNodeList[i].m_ItemSelect.GameObject.SetActive(true);
				else
					m_MaterialItemNodeList[i].m_ItemSelect.GameObject.SetActive(false);
			}

			m_LabelItemName.Text = Game.ItemData.GetItemName(m_MaterialItemNodeList[m_iSelectItem].m_ItemBase.GetComponent<MaterialData>().m_iID );
		}

		/// <summary>
		/// Shows where an item can be obtained, one source per line, in the item tooltip. If no
		/// place list exists, it logs an error and leaves the tooltip closed.
		/// </summary>
		private void SetItemGetPlace(int iID)
		{
			List<string> m_strList =Game.ItemData.GetItemPlace(iID);
			if ( m_strList == null )
			{
				Debug.LogError("抓不到產出地資料" + iID);
				return;
			}
			
			m_LabelPlace.Text = string.Empty;
			for ( int i = 0 ; i < m_strList.Count ; i++ )
			{
				if ( i != 0 )
					m_LabelPlace.Text += "\n";
				m_LabelPlace.Text += m_strList[i];
			}
			
			m_TooltipGroup.GameObject.SetActive(true);
			m_ItemTipGroup.GameObject.SetActive(true);
		}

		/// <summary>
		/// Selects a building slot. Clicks during an effect, multi-touch clicks and clicks on the
		/// slot already selected are ignored.
		/// </summary>
		private void BuildingItemBaseOnClick( GameObject go)
        {
			if ( m_bEffect )
				return;

			if ( Input.touchCount > 1 )
				return;
			
			BuildingData m_BuildingData = go.GetComponent<BuildingData>();
			int iIndex = m_BuildingData.m_iIndex;

			if ( m_iSelectIndex == iIndex )
				return;

			m_iSelectIndex = iIndex;
			// Resetting the material selection makes the new building's first material the
			// highlighted one.
			m_iSelectItem = 0;
			SetSelectData();
		}

		/// <summary>
		/// The first tap on a different material selects it and opens its source tooltip. Tapping
		/// the selected material again reopens the tooltip only when both tooltip groups are
		/// hidden.
		/// </summary>
		private void ItemBaseOnClick( GameObject go)
		{
			if ( m_bEffect )
				return;
			if ( Input.touchCount > 1 )
				return;

			MaterialData m_MaterialData = go.GetComponent<MaterialData>();
			int iIndex = m_MaterialData.m_iIndex;
			if ( iIndex == m_iSelectItem )
			{
				if ( !m_ItemTipGroup.GameObject.activeSelf && !m_TooltipGroup.GameObject.activeSelf)
					SetItemGetPlace(m_MaterialData.m_iID);
				return;
			}

			m_iSelectItem = iIndex;
			SetMaterialSelect();

			SetItemGetPlace(m_MaterialData.m_iID);
		}

		/// <summary>
		/// Pays for the next level and raises it. When the player cannot afford it, the error
		/// tooltip opens and nothing is spent. Materials are not checked here, because
		/// SetMaterialData shows this button only when every requirement is met.
		/// </summary>
		private void BtnLevelUpOnClick( GameObject go)
		{
			if (m_bEffect)
				return;

			if (Input.touchCount > 1)
                return;

			if (m_iMoney > PlayerStatus.m_Instance.Money)
			{
				m_TooltipGroup.GameObject.SetActive(true);
				m_ErrorMessageGroup.GameObject.SetActive(true);
				return;
			}

			PlayerStatus.m_Instance.LessMoney(m_iMoney);

			// Materials are taken from the current level's node, read before BuildingUpData
			// changes the level.
			BuildingLevelDataNode m_BuildingLevelDataNode = Game.BuildingData.GetBuildingLevelDataNode(m_BuildingDataNode.m_iID , m_BuildingDataNode.m_iLv);
			for (int i = 0 ; i < m_BuildingLevelDataNode.m_BuildingMaterialNodeList.Count ; i++)
			{
				PlayerStatus.m_Instance.LessItemByID(m_BuildingLevelDataNode.m_BuildingMaterialNodeList[i].m_iMaterialID , m_BuildingLevelDataNode.m_BuildingMaterialNodeList[i].m_iAmount );
			}

			PlayerStatus.m_Instance.BuildingUpData(m_iID);

			// Input is locked until ShowEffectEnd(0) hides the level-up effect.
			m_bEffect = true;
			GameGlobal.m_bUIEffect = true;
			m_LVUpEffect.GameObject.SetActive(true);

			go.GetComponent<AudioSource>().Play();
			// Only the list is refreshed here; the detail panel is updated by SetSelectData
			// through FX.
			SetBuildingData();
		}
		/// <summary>
		/// Builds the selected building, locks input until ShowEffectEnd(1) hides the creation
		/// effect, and refreshes the list.
		/// </summary>
		private void BtnBuildOnClick( GameObject go)
		{
			if (m_bEffect)
				return;

			if (Input.touchCount > 1)
				return;

			PlayerStatus.m_Instance.BuildBuilding(m_iID);

			m_bEffect = true;
			GameGlobal.m_bUIEffect = true;
			m_CreateEffect.GameObject.SetActive(true);

			go.GetComponent<AudioSource>().Play();
			SetBuildingData();
        }
		
		private void BtnReturnOnClick( GameObject go)
		{
			if ( Input.touchCount > 1 )
				return;
			
			AndroidBreak();
		}

		/// <summary>
		/// Closes the screen unless an effect is playing: clears the open-UI markers, hides the
		/// group, saves, then shows the forms named cFormControl and cFormSystem and hides
		/// cFormCity among objects tagged cForm.
		/// </summary>
		public void AndroidBreak()
		{
			if (m_bEffect)
				return;

			PlayerStatus.m_Instance.m_strOpenUIName = string.Empty;
			GameGlobal.m_bCantTouchOpenUI = false;
			m_Group.GameObject.SetActive ( false );
			GameGlobal.m_bUncontrollable = false;
            // StartCoroutine runs the coroutine up to its first yield immediately, so all four
            // saves complete during this call.
            StartCoroutine(SaveData());

			GameObject [] m_SystemObject = GameObject.FindGameObjectsWithTag( "cForm" );
			for ( int i = 0 ; i < m_SystemObject.Length ; i++ )
			{
				if ( m_SystemObject[i].name.Equals("cFormControl") )
				{
					m_SystemObject[i].GetComponent<UIControl>().Show();
				}
				
				if ( m_SystemObject[i].name.Equals("cFormSystem") )
				{
					m_SystemObject[i].GetComponent<UISystem>().Show();
				}

				if ( m_SystemObject[i].name.Equals("cFormCity") )
				{
					m_SystemObject[i].GetComponent<UICity>().Hide();
				}
			}
		}

        /// <summary>
        /// Saves basis, backpack, character and building data in sequence, then yields once.
        /// </summary>
        private IEnumerator SaveData()
        {
            CSaveLoadData.SaveBasisData();
            CSaveLoadData.SaveBackpackData();
            CSaveLoadData.SaveCharacterData();
			CSaveLoadData.SaveBuildingData();
            yield return null;
        }

		/// <summary>
		/// UIOK
		/// </summary>
		private void BtnOkOnPress ( GameObject go , bool state)
		{
			// Pressing the OK button shows its pressed sprite. Releasing it closes the tooltip and
			// the error message.
			if ( Input.touchCount > 1 )
				return;

			if ( state )
			{
				m_BtnOkDown.GameObject.SetActive(true);
			}
			else
			{
				m_TooltipGroup.GameObject.SetActive(false);
				m_BtnOkDown.GameObject.SetActive(false);
				m_ErrorMessageGroup.GameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Tapping the item tooltip closes it and the tooltip group.
		/// </summary>
		private void ItemTipBaseOnClick( GameObject go)
		{
			m_TooltipGroup.GameObject.SetActive(false);
			m_ItemTipGroup.GameObject.SetActive(false);
		}

		/// <summary>
		/// Re-runs SetSelectData so the detail panel shows the building's state after a build or
		/// level-up.
		/// </summary>
		public void FX()
		{
			SetSelectData();
		}

		/// <summary>
		/// Ends the effect lock. An iType of 0 hides the level-up effect and 1 hides the creation
		/// effect; any other value only releases the lock.
		/// </summary>
		public void ShowEffectEnd ( int iType )
		{
			m_bEffect = false;
			GameGlobal.m_bUIEffect = false;

			if (iType == 0)
				m_LVUpEffect.GameObject.SetActive(false);
			else if ( iType == 1 )
				m_CreateEffect.GameObject.SetActive(false);
		}

		/// <summary>
		/// Drops texture references from the building images and material icons when this object is
		/// destroyed.
		/// </summary>
		void OnDestroy()
		{
			m_BuildingImageGray.Texture = null;
			m_BuildingImage.Texture = null;

			for ( int i = 0 ; i < m_MaterialItemNodeList.Count ; i++ )
			{
				m_MaterialItemNodeList[i].m_ItemIcon.Texture = null;
			}
		}

        // Update is called once per frame
		void Update ()
		{
	
		}
    }
}
