/*
 * Runs the achievement screen, which lists the achievements of one of four tabs from PlayerStatus
 * in rows showing name, tip, reward, progress bar and claim state; a tap on a reached, unclaimed
 * row grants its reward. Show resets to tab 0, rebuilds the list through ReSetAchievementData,
 * SetShowData, SetAchievementData and SetRowData, and then reports reached achievements through
 * GPGSManager when a third-party login is active. The row controls sit in four-slot lists filled
 * by AssignControl from each control's index component. SetAchievementData fills the rows
 * directly, and OnInitScrollItem refills them as the UIWrapContent scrolls. m_iNowPage and the
 * ordered m_AchievementItemList are the state these steps share, and both a claim and a tab change
 * rebuild the list and the per-tab reward markers. Tapping a reward icon opens an item or
 * equipment tooltip, and the return button saves the player data and hides the screen.
 */
namespace OBRERIX.CW.UI
{
	using System;
	using UnityEngine;
	using System.Collections;
	using System.Collections.Generic;
	using GameScript.GPG;
	using System.Reflection;

	public class UIAchievement : UILayer
	{
		/// <summary>
		/// Root of the whole screen; Show turns it on and AndroidBreak turns it off.
		/// </summary>
		private Control m_Group;
		
		/// <summary>
		/// Pressing this control places the touch effect at the touch point and replays it, as
		/// BlackBaseOnPress shows.
		/// </summary>
		private Control m_BlackBase;
		//顯示點擊特效用
		private Control m_TouchEffectGroup;
		private Control m_TouchEffect1;
		private Control m_TouchEffect2;
		
		private Control m_BtnReturn;
		
		/// <summary>
		/// Its value is set back to 0 on every rebuild, so a new list always starts at the top.
		/// </summary>
		private Control m_ScrollBar;
		/// <summary>
		/// Carries the UIWrapContent, UIGrid and UIScrollWrapBounds components that
		/// SetAchievementData reconfigures for each list length.
		/// </summary>
		private Control m_UIWrapContent;
		
		/// <summary>
		/// Popup shown after a reward is claimed; releasing BtnOK hides it again.
		/// </summary>
		private Control m_GetItemMessage;
		private Control m_LabelMessage;
		private Control m_BtnOK;
		private Control m_BtnOKDown;
		
		/// <summary>
		/// Parent of both tooltips; RewardIconOnClick shows it with one of them, and
		/// ItemTipBaseOnClick hides all three.
		/// </summary>
		private Control m_TooltipGroup;
		private Control m_EquipTip;
		private Control m_ItemTipBase;
		private Control m_LabelSkill;
		private Control m_LabelEquipName;
		/// <summary>
		/// Unlike the other control lists, this one is not pre-sized: AssignControl appends each
		/// LabelAttributes control, and SetEquipData picks the stat for each label by its LabelData
		/// index rather than by its position in the list.
		/// </summary>
		private List<Control> m_LblAttributesList = new List<Control>();
		private Control m_ItemTip;
		private Control m_LabelItemName;
		private Control m_LabelItemTip;
				
		//button tab用
		private List<Control> m_BtnTabList = new List<Control>();
		/// <summary>
		/// Highlighted image per tab; CheckTabVisible shows only the one for m_iNowPage.
		/// </summary>
		private List<Control> m_BtnTabOnList = new List<Control>();
		/// <summary>
		/// Marker per tab, shown by SetRewardTip when that page number is in PlayerStatus's
		/// m_AchievementPageList.
		/// </summary>
		private List<Control> m_RewardTipList = new List<Control>();
		
		/// <summary>
		/// Root control of each row slot, indexed by its AchievementBaseData.m_iIndex; the same
		/// index selects that row's entries in every per-row list below.
		/// </summary>
		private List<Control> m_AchievementBaseList = new List<Control>();
		
		//achievement data
		private List<AchievementItemNode> m_AchievementItemList = new List<AchievementItemNode>();
		
		//achievement UI
		private List<Control> m_SelectBoxList = new List<Control>();
		/// <summary>
		/// Like the other per-row lists, this one holds four slots from Awake and is indexed by row
		/// slot, not by the entry's position in m_AchievementItemList.
		/// </summary>
		private List<Control> m_GetImageList = new List<Control>();
		private List<Control> m_RewardIconList = new List<Control>();
		private List<Control> m_LabelRewardCountList = new List<Control>();
		private List<Control> m_LabelMoneyList = new List<Control>();
		private List<Control> m_AchievementImageList = new List<Control>();
		private List<Control> m_PromptBoxList = new List<Control>();
		private List<Control> m_LabelAchievementNameList = new List<Control>();
		private List<Control> m_ScheduleBarList = new List<Control>();
		private List<Control> m_LabelTipList = new List<Control>();
		private List<Control> m_LabelNowList = new List<Control>();
		private List<Control> m_LabelTotalList = new List<Control>();
		private List<Control> m_CompleteImageList = new List<Control>();

		//一頁最多顯示幾個項目
		private int m_iMaxRowCount = 4;
		
		/// <summary>
		/// Transform of the scroll view; its local position is compared between press and release
		/// to tell a tap from a drag.
		/// </summary>
		private Transform m_trDrag;

		/// <summary>
		/// Current tab, 0 to 3; it is also the page passed to Game.AchievementData and matched
		/// against m_AchievementPageList.
		/// </summary>
		private int m_iNowPage;
		private int m_iTotalCount;
		/// <summary>
		/// Set to the same count as m_iTotalCount; the layout code in SetAchievementData reads this
		/// one.
		/// </summary>
		private int m_iLineCount;
		
		/// <summary>
		/// Scroll view position recorded on press, read back on release in AchievementBaseOnPress.
		/// </summary>
		private float m_fOldX;
		private float m_fOldY;

		/// <summary>
		/// While true, OnInitScrollItem does nothing; BtnTabOnClick sets it and SetAchievementData
		/// clears it after filling the rows.
		/// </summary>
		private bool m_bChangePage;

		/// <summary>
		/// Replaces every list and gives the indexed ones four null slots before base.Awake is
		/// called last.
		/// </summary>
		protected override void Awake()
		{
			m_BtnTabList = new List<Control>();
			m_BtnTabOnList = new List<Control>();
			m_RewardTipList = new List<Control>();
			m_LblAttributesList = new List<Control>();
			// AssignControl stores tab and row controls with list[index] = control instead of Add,
			// so each slot must already exist; an index of 4 or more would throw
			// ArgumentOutOfRangeException.
			for(int i=0; i<4; i++)
			{
				Control _Control = null;
				m_BtnTabList.Add(_Control);
				m_BtnTabOnList.Add(_Control);
				m_RewardTipList.Add(_Control);
			}

			m_AchievementBaseList = new List<Control>();
			m_SelectBoxList = new List<Control>();
			m_GetImageList = new List<Control>();
			m_RewardIconList = new List<Control>();
			m_LabelRewardCountList = new List<Control>();
			m_LabelMoneyList = new List<Control>();
			m_AchievementImageList = new List<Control>();
			m_PromptBoxList = new List<Control>();
			m_LabelAchievementNameList = new List<Control>();
			m_ScheduleBarList = new List<Control>();
			m_LabelTipList = new List<Control>();
			m_LabelNowList = new List<Control>();
			m_LabelTotalList = new List<Control>();
			m_CompleteImageList = new List<Control>();
			for(int i=0; i<4; i++)
			{
				Control _Control = null;
				m_AchievementBaseList.Add(_Control);
				m_SelectBoxList.Add(_Control);
				m_GetImageList.Add(_Control);
				m_RewardIconList.Add(_Control);
				m_LabelRewardCountList.Add(_Control);
				m_LabelMoneyList.Add(_Control);
				m_AchievementImageList.Add(_Control);
				m_PromptBoxList.Add(_Control);
				m_LabelAchievementNameList.Add(_Control);
				m_ScheduleBarList.Add(_Control);
				m_LabelTipList.Add(_Control);
				m_LabelNowList.Add(_Control);
				m_LabelTotalList.Add(_Control);
				m_CompleteImageList.Add(_Control);
			}

			m_AchievementItemList = new List<AchievementItemNode>();
			
			base.Awake();
		}

		void Start()
		{
		}

		/// <summary>
		/// Keeps each child by its GameObject name and hooks its events; names must match the
		/// hierarchy exactly, and any other name is ignored. Repeated tab and row controls carry an
		/// index component (BtnIndex, ImageData, LabelData or AchievementBaseData) whose m_iIndex
		/// picks their slot, so a second control with the same name and index replaces the first.
		/// </summary>
		protected override void AssignControl(Transform sender)
		{
			switch( sender.name )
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
				
				case "BtnTab":
					Control _BtnTab = (Control)sender;
					_BtnTab.OnClick += BtnTabOnClick;
					m_BtnTabList[_BtnTab.GetComponent<BtnIndex>().m_iIndex] = _BtnTab;
					break;
				case "BtnTabOn":
					Control _BtnTabOn = (Control)sender;
					m_BtnTabOnList[_BtnTabOn.GetComponent<BtnIndex>().m_iIndex] = _BtnTabOn;
					break;
				
				case "BtnReturn":
					m_BtnReturn = (Control)sender;
					m_BtnReturn.OnClick += BtnReturnOnClick;
					break;
				
				case "ScrollBar":
					m_ScrollBar = (Control)sender;
					break;
					
				case "RewardTip":
					Control _RewardTip = (Control)sender;
					m_RewardTipList[_RewardTip.GetComponent<ImageData>().m_iIndex] = _RewardTip;
					break;
					
				case "ScrollView":
					m_trDrag = sender;
					break;
				case "UIWrapContent":
					m_UIWrapContent = (Control)sender;
					// Assigned with = rather than +=, so this method becomes the one refill
					// handler of the UIWrapContent.
					m_UIWrapContent.GetComponent<UIWrapContent>().onInitializeItem = OnInitScrollItem;
					break;
					
				case "AchievementBase":
					Control _AchievementBase = (Control)sender;
					_AchievementBase.OnPress += AchievementBaseOnPress;
					m_AchievementBaseList[_AchievementBase.GetComponent<AchievementBaseData>().m_iIndex] = _AchievementBase;
					break;
					
				case "SelectBox":
					Control _SelectBox = (Control)sender;
					m_SelectBoxList[_SelectBox.GetComponent<ImageData>().m_iIndex] = _SelectBox;
					break;
					
				case "GetImage":
					Control _GetImage = (Control)sender;
					m_GetImageList[_GetImage.GetComponent<ImageData>().m_iIndex] = _GetImage;
					break;
				
				case "RewardIcon":
					Control _RewardIcon = (Control)sender;
					_RewardIcon.OnClick += RewardIconOnClick;
					m_RewardIconList[_RewardIcon.GetComponent<ImageData>().m_iIndex] = _RewardIcon;
					break;
				
				case "LabelRewardCount":
					Control _LabelRewardCount = (Control)sender;
					m_LabelRewardCountList[_LabelRewardCount.GetComponent<LabelData>().m_iIndex] = _LabelRewardCount;
					break;
					
				case "AchievementImage":
					Control _AchievementImage = (Control)sender;
					m_AchievementImageList[_AchievementImage.GetComponent<ImageData>().m_iIndex] = _AchievementImage;
					break;
					
				case "PromptBox":
					Control _PromptBox = (Control)sender;
					m_PromptBoxList[_PromptBox.GetComponent<ImageData>().m_iIndex] = _PromptBox;
					break;
					
				case "LabelAchievementName":
					Control _LabelAchievementName = (Control)sender;
					m_LabelAchievementNameList[_LabelAchievementName.GetComponent<LabelData>().m_iIndex] = _LabelAchievementName;
					break;

				case "ScheduleBar":
					Control _ScheduleBar = (Control)sender;
					m_ScheduleBarList[_ScheduleBar.GetComponent<ImageData>().m_iIndex] = _ScheduleBar;
					break;
					
				case "LabelTip":
					Control _LabelTip = (Control)sender;
					m_LabelTipList[_LabelTip.GetComponent<LabelData>().m_iIndex] = _LabelTip;
					break;
					
				case "LabelNow":
					Control _LabelNow = (Control)sender;
					m_LabelNowList[_LabelNow.GetComponent<LabelData>().m_iIndex] = _LabelNow;
					break;
				
				case "LabelTotal":
					Control _LabelTotal = (Control)sender;
					m_LabelTotalList[_LabelTotal.GetComponent<LabelData>().m_iIndex] = _LabelTotal;
					break;
				
				case "LabelMoney":
					Control _LabelMoney = (Control)sender;
					m_LabelMoneyList[_LabelMoney.GetComponent<LabelData>().m_iIndex] = _LabelMoney;
					break;

				case "CompleteImage":
					Control _CompleteImage = (Control)sender;
					m_CompleteImageList[_CompleteImage.GetComponent<ImageData>().m_iIndex] = _CompleteImage;
					break;

				case "GetItemMessage":
					m_GetItemMessage = (Control)sender;
					break;
				case "LabelMessage":
					m_LabelMessage = (Control)sender;
					break;
				case "BtnOK":
					m_BtnOK = (Control)sender;
					m_BtnOK.OnPress += BtnOKOnPress;
					break;
				case "BtnOKDown":
					m_BtnOKDown = (Control)sender;
					break;
						
				case "TooltipGroup":
					m_TooltipGroup = (Control)sender;
					break;
				case "EquipTip":
					m_EquipTip = (Control)sender;
					break;
				case "LabelAttributes":
					Control _LabelAttributes = (Control)sender;
					// Appended rather than placed by index; the order of arrival sets the list
					// order.
					m_LblAttributesList.Add(_LabelAttributes);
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
				case "ItemTip":
					m_ItemTip = (Control)sender;
					break;
				case "LabelItemName":
					m_LabelItemName = (Control)sender;
					break;
				case "LabelItemTip":
					m_LabelItemTip = (Control)sender;
					break;
			}
		}
		
		/// <summary>
		/// Opens the screen on tab 0: records this object's name as the open UI in PlayerStatus
		/// (AndroidBreak clears it), builds the list, then starts the upload.
		/// </summary>
		public void Show()
		{
			PlayerStatus.m_Instance.m_strOpenUIName = gameObject.name;
			m_Group.GameObject.SetActive(true);
			
			m_iNowPage = 0;
			// Opening leaves m_bChangePage false, unlike a tab switch, so OnInitScrollItem is not
			// blocked while the list is built.
			m_bChangePage = false;
			
			ReSetAchievementData();
			
			UploadGoogleAchievement();
		}
		
		/// <summary>
		/// Sends every reached achievement not yet in m_UploadedGoogleAchievement to GPGSManager,
		/// but only with network access and a third-party login.
		/// </summary>
		private void UploadGoogleAchievement()
		{
			if(Application.internetReachability == NetworkReachability.NotReachable)
			{
				return;
			}

			if(DataSingleton<LoginManager>.Inst.IsLoginThirdPartyAccount)
			{
				foreach(var _AchievementNode in PlayerStatus.m_Instance.m_AchievementList)
				{
					if(_AchievementNode == null || _AchievementNode.m_AchievementItemList == null) continue;

					foreach(var itemNode in _AchievementNode.m_AchievementItemList)
					{
						if(itemNode == null) continue;

						if(!itemNode.m_bReached)
						{
							continue;
						}

						// m_UploadedGoogleAchievement holds game IDs whose unlock callback
						// reported success, so an achievement is sent again on each Show until one
						// call succeeds.
						if(PlayerStatus.m_Instance.m_UploadedGoogleAchievement.Contains(itemNode.m_iID))
						{
							continue;
						}

						GPGSManager.Instance.UnlockAchievement(GetGoogleAchievementResource(itemNode.m_iID),
						                                       (success, id) => 
						                                       {
																	if(success)
																	{
																		// The callback's id is turned back into the game ID
																		// before it is stored, so the Contains check above
																		// compares game IDs; if GetGoogleAchievementId finds
																		// no matching field it stores 0.
																		PlayerStatus.m_Instance.m_UploadedGoogleAchievement.Add(GetGoogleAchievementId(id));
																	}
																});
					}
				}

				// This save runs right after the unlock requests are issued and does not wait for
				// their callbacks.
				CSaveLoadData.SaveBasisData();
				PlayerPrefs.Save();
			}
			else
			{
				// Without a third-party login nothing is sent now; if an account is bound, a login
				// is started with a null callback, and sending waits for a later Show, the only
				// caller of this method.
				if(DataSingleton<LoginManager>.Inst.IsAccountBinded)
				{
					DataSingleton<LoginManager>.Inst.LoginThirdPartyAccount(null);
				}
			}
		}
		
		/// <summary>
		/// Turns every tab marker off, then on again for each page listed in m_AchievementPageList.
		/// </summary>
		private void SetRewardTip()
		{
			for(int i=0; i<m_RewardTipList.Count; i++)
			{
				m_RewardTipList[i].GameObject.SetActive( false );
			}
			
			for(int i=0; i<PlayerStatus.m_Instance.m_AchievementPageList.Count; i++)
			{
				int iPage = PlayerStatus.m_Instance.m_AchievementPageList[i];				
				// Each listed page must lie in 0 to 3, the slots Awake created; a duplicate page
				// only turns the same marker on again.
				m_RewardTipList[iPage].GameObject.SetActive( true );
			}
		}
		
		/// <summary>
		/// CheckTabVisible runs first so the highlighted tab matches m_iNowPage before the rows are
		/// rebuilt.
		/// </summary>
		private void ReSetAchievementData()
		{
			CheckTabVisible();
			
			SetShowData();
		}
		
		//設定Tab顯示
		private void CheckTabVisible()
		{
			// Every highlight is turned off, and only the one for m_iNowPage is turned back on.
			for(int i=0; i<m_BtnTabOnList.Count; i++)
			{
				m_BtnTabOnList[i].GameObject.SetActive( false );
				
				if(m_iNowPage == i)
				{
					m_BtnTabOnList[i].GameObject.SetActive( true );
				}
			}
		}

		/// <summary>
		/// Switches to the clicked tab and rebuilds; it is ignored while more than one finger
		/// touches the screen or when the current tab is clicked again.
		/// </summary>
		private void BtnTabOnClick( GameObject go )
		{
			if(Input.touchCount > 1)
			{
				return;
			}
			
			int iIndex = go.GetComponent<BtnIndex>().m_iIndex;
			
			if(iIndex == m_iNowPage)
			{
				return;
			}
			
			// Set before the rebuild so wrap callbacks fired during it leave the rows alone;
			// SetAchievementData fills them for the new page and clears the flag.
			m_bChangePage = true;
			m_iNowPage = iIndex;
			
			ReSetAchievementData();
		}
				
		/// <summary>
		/// Builds m_AchievementItemList for the current page in three groups: reached and unclaimed
		/// first, then not reached, then claimed. Example: a page with A reached and unclaimed, B
		/// not reached and C claimed ends up ordered A, B, C; entries with m_bShow false and
		/// entries of other pages are left out.
		/// </summary>
		private void SetShowData()
		{
			m_AchievementItemList.Clear();
			
			List<AchievementItemNode> achievementDisableList = new List<AchievementItemNode>();
			List<AchievementItemNode> achievementUnRewardList = new List<AchievementItemNode>();
			for(int i=0; i<PlayerStatus.m_Instance.m_AchievementList.Count; i++)
			{
				AchievementNode _AchievementNode = PlayerStatus.m_Instance.m_AchievementList[i];

				if(_AchievementNode.m_iPage != m_iNowPage)
				{
					continue;
				}
				
				for(int j=0; j<_AchievementNode.m_AchievementItemList.Count; j++)
				{
					if(_AchievementNode.m_AchievementItemList[j].m_bShow)
					{
						AchievementItemNode _AchievementItemNode = new AchievementItemNode();
						_AchievementItemNode = _AchievementNode.m_AchievementItemList[j];
						
						if(_AchievementNode.m_AchievementItemList[j].m_bReached)
						{
							if(_AchievementNode.m_AchievementItemList[j].m_bReward)
							{
								achievementUnRewardList.Add( _AchievementItemNode );
							}
							else
							{
								// A reached entry with m_bReward false can still be claimed, so it
								// goes straight into the main list, ahead of both side lists.
								m_AchievementItemList.Add( _AchievementItemNode );
							}
						}
						else
						{
							achievementDisableList.Add( _AchievementItemNode );
						}
					}
				}
			}
			
			// No claimable entry is left on this page, so its number leaves m_AchievementPageList;
			// only the first match is removed before the loop stops.
			if(m_AchievementItemList.Count == 0)
			{
				for(int i=0; i<PlayerStatus.m_Instance.m_AchievementPageList.Count; i++)
				{
					if(PlayerStatus.m_Instance.m_AchievementPageList[i] == m_iNowPage)
					{
						PlayerStatus.m_Instance.m_AchievementPageList.RemoveAt(i);
						
						break;
					}
				}
			}
			
			// Runs after the page list was pruned, so this tab's marker turns off in the same
			// rebuild.
			SetRewardTip();
			
			// The other two groups are appended only after the check above, which therefore counts
			// claimable entries alone.
			for(int i=0; i<achievementDisableList.Count; i++)
			{
				m_AchievementItemList.Add( achievementDisableList[i] );
			}
			
			for(int i=0; i<achievementUnRewardList.Count; i++)
			{
				m_AchievementItemList.Add( achievementUnRewardList[i] );
			}
			
			SetAchievementData();
		}
		
		/// <summary>
		/// On press, moves the touch effect group to the touch point and restarts its alpha and
		/// scale tweens; release does nothing.
		/// </summary>
		private void BlackBaseOnPress( GameObject go, bool bState )
		{
			if(bState)
			{
				// The touch's screen position goes to world space through the current UI camera,
				// then into the local space of the pressed object, which is the space the effect
				// group is positioned in.
				Vector3 _Vector3Pos = UICamera.currentCamera.ScreenToWorldPoint( UICamera.currentTouch.pos );
				Vector3 _Vector3LocalPos = go.transform.InverseTransformPoint( _Vector3Pos );
				m_TouchEffectGroup.GameObject.transform.localPosition = _Vector3LocalPos;
				m_TouchEffectGroup.GameObject.SetActive( true );
				
				TweenAlpha _TweenAlpha1 = m_TouchEffect1.GetComponent<TweenAlpha>();
				TweenAlpha _TweenAlpha2 = m_TouchEffect2.GetComponent<TweenAlpha>();
				TweenScale _TweenScale = m_TouchEffect2.GetComponent<TweenScale>();
				// Each tween is reset before Play, so a press while the effect is still running
				// starts it over from the beginning.
				_TweenAlpha1.ResetToBeginning();
				_TweenAlpha2.ResetToBeginning();
				_TweenScale.ResetToBeginning();
				
				_TweenAlpha1.Play();
				_TweenAlpha2.Play();
				_TweenScale.Play();
			}
		}
		
		/// <summary>
		/// Hides the effect group that BlackBaseOnPress shows; it is public and takes no arguments.
		/// </summary>
		public void TouchEffectEnd()
		{
			m_TouchEffectGroup.GameObject.SetActive( false );
		}
		
		/// <summary>
		/// Lays out the scroll list for the current m_AchievementItemList length and fills the
		/// visible slots.
		/// </summary>
		private void SetAchievementData()
		{
			m_iTotalCount = m_AchievementItemList.Count;
			
			m_iLineCount = m_iTotalCount;
			
			m_ScrollBar.GetComponent<UIScrollBar>().value = 0.0f;
			
			m_UIWrapContent.GetComponent<UIGrid>().Reposition();
			
			// All four row slots are turned back on first, dragging included, because a previous
			// page with three or fewer entries may have hidden some and turned dragging off.
			for(int i=0; i<m_AchievementBaseList.Count; i++)
			{
				m_AchievementBaseList[i].GameObject.SetActive( true );
				m_AchievementBaseList[i].GetComponent<UIDragScrollView>().enabled = true;
			}
			
			// Three or fewer entries need no scrolling, so dragging is turned off on every slot
			// and slots past the last entry are hidden: two entries hide slots 2 and 3, zero
			// entries hide all four.
			if(m_iLineCount <= 3)
			{
				for(int i=0; i<m_AchievementBaseList.Count; i++)
				{
					m_AchievementBaseList[i].GetComponent<UIDragScrollView>().enabled = false;
				
					if(i >= m_iLineCount)
					{
						m_AchievementBaseList[i].GameObject.SetActive( false );
					}
				}
			}

			m_UIWrapContent.GetComponent<UIWrapContent>().minIndex = -(m_iLineCount-1) ;
			
			// Wrapping is switched on only above m_iMaxRowCount (four) entries; with exactly four,
			// all slots show and dragging stays on, but nothing is recycled.
			if(m_iLineCount <= m_iMaxRowCount)
			{
				m_UIWrapContent.GetComponent<UIWrapContent>().enabled = false;
			}
			else
			{
				m_UIWrapContent.GetComponent<UIWrapContent>().enabled = true;
			}
			
			m_UIWrapContent.GetComponent<UIScrollWrapBounds>().Resize();
			
			// Slot i gets line i, matching the scroll position reset above; hidden slots are
			// skipped, so this loop never reads past the end of the list.
			for(int i=0; i<m_AchievementBaseList.Count; i++)
			{
				if(m_AchievementBaseList[i].GameObject.activeSelf)
				{
					SetRowData( m_AchievementBaseList[i].GameObject, i );
				}
			}
			
			// Cleared only after every visible slot holds data for the current page.
			m_bChangePage = false;
		}
		
		/// <summary>
		/// Refills a recycled row when the UIWrapContent moves it; it is skipped during a tab
		/// switch.
		/// </summary>
		private void OnInitScrollItem(GameObject go, int wrapIndex, int realIndex)
		{
			if(m_bChangePage)
			{
				return;
			}
			
			int iRowIndex = -realIndex + 1;
			
			SetRowData(go, iRowIndex-1);
		}
		
		/// <summary>
		/// Fills one row slot from line iLineIndex of m_AchievementItemList and the matching
		/// AchievementDataNode of the current page. It stores the line, reward item ID and amount
		/// on the slot's AchievementBaseData, where AchievementBaseOnPress and RewardIconOnClick
		/// read them, then picks one of three looks: claimed, reached but unclaimed, or not
		/// reached.
		/// </summary>
		private void SetRowData(GameObject go, int iLineIndex)
		{
			AchievementItemNode _AchievementItemNode = m_AchievementItemList[iLineIndex];
			AchievementDataNode _AchievementDataNode = Game.AchievementData.GetAchievementDataNode(m_iNowPage, _AchievementItemNode.m_iID);
			
			AchievementBaseData _AchievementBaseData = go.GetComponent<AchievementBaseData>();
			
			int iIndex = _AchievementBaseData.m_iIndex;
			
			_AchievementBaseData.m_iAchievementIndex = iLineIndex;
			_AchievementBaseData.m_iItemID = _AchievementDataNode.m_iItemID;
			_AchievementBaseData.m_iAmount = _AchievementDataNode.m_iAmount;
			
			// A claimed row shows only the Get image: the count label, complete image and prompt
			// box are hidden.
			if(_AchievementItemNode.m_bReached)
			{
				if(_AchievementItemNode.m_bReward)
				{
					m_LabelRewardCountList[iIndex].GameObject.SetActive( false );
					m_GetImageList[iIndex].GameObject.SetActive( true );
					m_CompleteImageList[iIndex].GameObject.SetActive( false );
					m_PromptBoxList[iIndex].GameObject.SetActive( false );
				}
				else
				{
					// Item ID 2 is shown on the money label; AchievementBaseOnPress pays the same
					// ID out with AddMoney instead of adding an item.
					if(_AchievementDataNode.m_iItemID == 2)
					{
						m_LabelMoneyList[iIndex].GameObject.SetActive( true );
						m_LabelMoneyList[iIndex].Text = _AchievementDataNode.m_iAmount.ToString();
						m_LabelRewardCountList[iIndex].GameObject.SetActive( false );
					}
					else
					{
						m_LabelRewardCountList[iIndex].GameObject.SetActive( true );					
						m_LabelRewardCountList[iIndex].Text = _AchievementDataNode.m_iAmount.ToString();
						m_LabelMoneyList[iIndex].GameObject.SetActive( false );
					}

					m_GetImageList[iIndex].GameObject.SetActive( false );
					m_CompleteImageList[iIndex].GameObject.SetActive( true );
					m_PromptBoxList[iIndex].GameObject.SetActive( true );
				}
			}
			else
			{
				// A row not yet reached still shows its reward amount, but none of the three state
				// images.
				if(_AchievementDataNode.m_iItemID == 2)
				{
					m_LabelMoneyList[iIndex].GameObject.SetActive( true );
					m_LabelMoneyList[iIndex].Text = _AchievementDataNode.m_iAmount.ToString();
					m_LabelRewardCountList[iIndex].GameObject.SetActive( false );
				}
				else
				{
					m_LabelRewardCountList[iIndex].GameObject.SetActive( true );
					m_LabelRewardCountList[iIndex].Text = _AchievementDataNode.m_iAmount.ToString();
					m_LabelMoneyList[iIndex].GameObject.SetActive( false );
				}
								
				m_GetImageList[iIndex].GameObject.SetActive( false );
				m_CompleteImageList[iIndex].GameObject.SetActive( false );
				m_PromptBoxList[iIndex].GameObject.SetActive( false );
			}

			// Both icons come from asset bundles; only a loaded texture replaces the one the slot
			// already shows.
			Texture _TextureItem = Game.AssetBundle.Load( "Item", _AchievementItemNode.m_strItemIcon ) as Texture;
			if(_TextureItem != null)
			{
				m_RewardIconList[iIndex].GetComponent<UITexture>().mainTexture = _TextureItem;
			}

			Texture _TextureAchievement = Game.AssetBundle.Load( "Achievement", _AchievementItemNode.m_strImageID ) as Texture;
			if(_TextureAchievement != null)
			{
				m_AchievementImageList[iIndex].GetComponent<UITexture>().mainTexture = _TextureAchievement;
			}			
			
			m_LabelAchievementNameList[iIndex].Text = _AchievementDataNode.m_strName;
			m_LabelTipList[iIndex].Text = _AchievementDataNode.m_stTip;

			//設定進度條
			if(_AchievementDataNode.m_iShowSchedule == 0)
			{
				m_ScheduleBarList[iIndex].GameObject.SetActive( false );
			}
			else
			{
				m_ScheduleBarList[iIndex].GameObject.SetActive( true );

				int iNowProgress = CheckSchedule(_AchievementDataNode.m_iType, _AchievementDataNode.m_strTypeValue);
				// The fill is progress over the goal: a goal of 20 and progress 15 give 0.75.
				float fSchedule = (float)iNowProgress / (float)_AchievementDataNode.m_iCheckValue;
				m_ScheduleBarList[iIndex].GetComponent<UISprite>().fillAmount = fSchedule;

				// Progress past the goal is shown as the goal itself, so 25 of 20 reads 20; only
				// the label is capped here, not the fill amount.
				if(iNowProgress > _AchievementDataNode.m_iCheckValue)
				{
					m_LabelNowList[iIndex].Text = _AchievementDataNode.m_iCheckValue.ToString();
				}
				else
				{
					m_LabelNowList[iIndex].Text = iNowProgress.ToString();
				}
				
				m_LabelTotalList[iIndex].Text = _AchievementDataNode.m_iCheckValue.ToString();
			}
		}

		/// <summary>
		/// Returns the player's current value for an achievement type, read from PlayerStatus.
		/// strValue names the character for types 1 to 3 and holds a building number for type 10; a
		/// type with no branch, such as 5, gives 0.
		/// </summary>
		private int CheckSchedule(int iType, string strValue)
		{
			CharacterBaseNode _CharacterNode = null;
			// Types 1 to 3 read one character; if GetChar finds none, the progress is 0.
			if(iType == 1 || iType == 2 || iType == 3)
			{
				_CharacterNode = PlayerStatus.m_Instance.GetChar( strValue );

				if(_CharacterNode == null)
				{
					return 0;
				}
			}

			if(iType == 1)
			{
				return _CharacterNode.m_iLevel;
			}
			else if(iType == 2)
			{
				// Weapon grade times weapon level: grade 3 at level 5 gives 15.
				return (_CharacterNode.m_iWeaponGrade*_CharacterNode.m_iWeaponLevel);
			}
			else if(iType == 3)
			{
				return _CharacterNode.m_SkillList.Count;
			}
			else if(iType == 4)
			{
				int iValue = 0;
				for(int i=0; i<PlayerStatus.m_Instance.m_CharList.Count; i++)
				{
					if(PlayerStatus.m_Instance.m_CharList[i].m_bAllSkillMax)
					{
						iValue = iValue + 1;
					}
				}
				
				return iValue;
			}
			else if(iType == 6)
			{
				return PlayerStatus.m_Instance.m_iMaxCombo;
			}
			else if(iType == 7)
			{
				int iValue = 0;
				for(int i=0; i<PlayerStatus.m_Instance.m_StageScheduleNodeList.Count; i++)
				{	
					StageScheduleNode _StageScheduleNode = PlayerStatus.m_Instance.m_StageScheduleNodeList[i];
					if(_StageScheduleNode.m_iStageID == 41101 || _StageScheduleNode.m_iStageID == 41102 || _StageScheduleNode.m_iStageID == 41103 || //加速關卡因沒有星數所以不算
					   _StageScheduleNode.m_iStageID == 50001 || _StageScheduleNode.m_iStageID == 50002 || _StageScheduleNode.m_iStageID == 50003) //巨頭關卡因沒有星數所以不算
					{
						continue;
					}
					
					// Only stages at exactly 100.0 count, so 99.9 does not; type 7 counts stage
					// type 0 and type 8 below counts stage type 1, each skipping its own six stage
					// IDs.
					if(PlayerStatus.m_Instance.m_StageScheduleNodeList[i].m_fSchedule == 100.0f &&
					   PlayerStatus.m_Instance.m_StageScheduleNodeList[i].m_iStageType == 0)
					{
						iValue = iValue + 1;
					}
				}
				
				return iValue;
			}
			else if(iType == 8)
			{
				int iValue = 0;
				for(int i=0; i<PlayerStatus.m_Instance.m_StageScheduleNodeList.Count; i++)
				{
					StageScheduleNode _StageScheduleNode = PlayerStatus.m_Instance.m_StageScheduleNodeList[i];
					if(_StageScheduleNode.m_iStageID == 41104 || _StageScheduleNode.m_iStageID == 41105 || _StageScheduleNode.m_iStageID == 41106 || //加速關卡因沒有星數所以不算
					   _StageScheduleNode.m_iStageID == 50004 || _StageScheduleNode.m_iStageID == 50005 || _StageScheduleNode.m_iStageID == 50006) //巨頭關卡因沒有星數所以不算
					{
						continue;
					}
					
					if(_StageScheduleNode.m_fSchedule == 100.0f &&
					   _StageScheduleNode.m_iStageType == 1)
					{
						iValue = iValue + 1;
					}
				}
				
				return iValue;
			}
			else if(iType == 9)
			{
				return PlayerStatus.m_Instance.m_iTowerLv;
			}
			else if(iType == 10)
			{
				// int.Parse throws FormatException if strValue is not an integer.
				return PlayerStatus.m_Instance.GetBuildingLV(int.Parse(strValue));
			}
			else if(iType == 11)
			{
				return PlayerStatus.m_Instance.m_iTotalMoney;
			}
			else if(iType == 12)
			{
				return PlayerStatus.m_Instance.m_iIceCicada;
			}
			else if(iType == 13)
			{
				int iCount = 0;
				for(int i=0; i<PlayerStatus.m_Instance.m_IllustrationsList.Count; i++)
				{
					if(PlayerStatus.m_Instance.m_IllustrationsList[i].m_bOpen)
					{
						iCount = iCount + 1;
					}
				}
				
				return iCount;
			}
			
			return 0;
		}
		
		/// <summary>
		/// Press records the scroll position; release, if the list has not moved, flashes the row
		/// and claims a reached, unclaimed reward.
		/// </summary>
		private void AchievementBaseOnPress( GameObject go, bool bState )
		{
			AchievementBaseData _AchievementBaseData = go.GetComponent<AchievementBaseData>();
			
			if(bState)
			{
				m_fOldX = m_trDrag.localPosition.x;
				m_fOldY = m_trDrag.localPosition.y;
			}
			else
			{
				// A release counts as a tap only if the scroll view moved 1 unit or less on both
				// axes; a drag of 3 units returns here.
				if(Mathf.Abs(m_fOldX - m_trDrag.localPosition.x) > 1.0f)
				{
					return;
				}
				if(Mathf.Abs(m_fOldY - m_trDrag.localPosition.y) > 1.0f)
				{
					return;
				}
								
				// The selection flash plays on every tap, even on rows that cannot be claimed.
				TweenAlpha _TweenAlpha = m_SelectBoxList[_AchievementBaseData.m_iIndex].GetComponent<TweenAlpha>();
				if(_TweenAlpha != null)
				{
					_TweenAlpha.ResetToBeginning();
					_TweenAlpha.Play();
				}
				
				AchievementItemNode _AchievementItemNode = m_AchievementItemList[_AchievementBaseData.m_iAchievementIndex];
				
				// Only a reached, unclaimed entry goes on; a second tap on a claimed row returns
				// below.
				if(_AchievementItemNode.m_bReached == false)
				{
					return;
				}
				
				if(_AchievementItemNode.m_bReward == true)
				{
					return;
				}
				
				// The flag is set on the list entry before SetShowData runs, so the rebuild sorts
				// this entry into the claimed group at the end.
				_AchievementItemNode.m_bReward = true;
				
				m_CompleteImageList[_AchievementBaseData.m_iIndex].GameObject.SetActive( false );
				m_GetImageList[_AchievementBaseData.m_iIndex].GameObject.SetActive( true );
				m_PromptBoxList[_AchievementBaseData.m_iIndex].GameObject.SetActive( false );
				
				go.GetComponent<AudioSource>().Play();
				
				// The claim is reported to PlayerStatus by page and achievement ID before the
				// reward is added.
				PlayerStatus.m_Instance.GetAchievementReward(m_iNowPage, _AchievementItemNode.m_iID);

				string strMsg = string.Empty;
				string strItemName = string.Empty;
				ItemDataNode _ItemDataNode = Game.ItemData.GetItemDataNode(_AchievementBaseData.m_iItemID);
				// Item ID 2 is paid with AddMoney; any other item goes to AddItem with the amount,
				// except item type 4, which goes to AddEquip with 1 as its first argument and no
				// amount.
				if(_AchievementBaseData.m_iItemID == 2)
				{
					PlayerStatus.m_Instance.AddMoney( _AchievementBaseData.m_iAmount );
				}
				else
				{
					if(_ItemDataNode.m_iItemType != 4)
					{
						PlayerStatus.m_Instance.AddItem(_ItemDataNode.m_iID, _AchievementBaseData.m_iAmount, false);
					}
					else
					{
						PlayerStatus.m_Instance.AddEquip(1, _ItemDataNode.m_iID, false);
					}
				}

				strItemName = _ItemDataNode.m_strName;
				// String 15/123 is used as a format string with the item name and the amount as
				// its arguments.
				strMsg = string.Format( Game.StringData.GetString( 15, 123 ), strItemName, _AchievementBaseData.m_iAmount );
				m_GetItemMessage.GameObject.SetActive( true );
				m_LabelMessage.Text = strMsg;
				
				// Rebuilding moves the claimed entry to the end of the list and turns off this
				// tab's marker if nothing else on the page can be claimed.
				SetShowData();
			}
		}

		/// <summary>
		/// Maps a game achievement ID from 1 to 81 to its GPGSetting value (ACHIEVEMENT_n_ID). Any
		/// other ID gives an empty string.
		/// </summary>
		private string GetGoogleAchievementResource(int id)
		{
			switch(id)
			{
			case 1: return "ACHIEVEMENT_1_ID";
			case 2: return "ACHIEVEMENT_2_ID";
			case 3: return "ACHIEVEMENT_3_ID";
			case 4: return "ACHIEVEMENT_4_ID";
			case 5: return "ACHIEVEMENT_5_ID";
			case 6: return "ACHIEVEMENT_6_ID";
			case 7: return "ACHIEVEMENT_7_ID";
			case 8: return "ACHIEVEMENT_8_ID";
			case 9: return "ACHIEVEMENT_9_ID";
			case 10: return "ACHIEVEMENT_10_ID";
			case 11: return "ACHIEVEMENT_11_ID";
			case 12: return "ACHIEVEMENT_12_ID";
			case 13: return "ACHIEVEMENT_13_ID";
			case 14: return "ACHIEVEMENT_14_ID";
			case 15: return "ACHIEVEMENT_15_ID";
			case 16: return "ACHIEVEMENT_16_ID";
			case 17: return "ACHIEVEMENT_17_ID";
			case 18: return "ACHIEVEMENT_18_ID";
			case 19: return "ACHIEVEMENT_19_ID";
			case 20: return "ACHIEVEMENT_20_ID";
			case 21: return "ACHIEVEMENT_21_ID";
			case 22: return "ACHIEVEMENT_22_ID";
			case 23: return "ACHIEVEMENT_23_ID";
			case 24: return "ACHIEVEMENT_24_ID";
			case 25: return "ACHIEVEMENT_25_ID";
			case 26: return "ACHIEVEMENT_26_ID";
			case 27: return "ACHIEVEMENT_27_ID";
			case 28: return "ACHIEVEMENT_28_ID";
			case 29: return "ACHIEVEMENT_29_ID";
			case 30: return "ACHIEVEMENT_30_ID";
			case 31: return "ACHIEVEMENT_31_ID";
			case 32: return "ACHIEVEMENT_32_ID";
			case 33: return "ACHIEVEMENT_33_ID";
			case 34: return "ACHIEVEMENT_34_ID";
			case 35: return "ACHIEVEMENT_35_ID";
			case 36: return "ACHIEVEMENT_36_ID";
			case 37: return "ACHIEVEMENT_37_ID";
			case 38: return "ACHIEVEMENT_38_ID";
			case 39: return "ACHIEVEMENT_39_ID";
			case 40: return "ACHIEVEMENT_40_ID";
			case 41: return "ACHIEVEMENT_41_ID";
			case 42: return "ACHIEVEMENT_42_ID";
			case 43: return "ACHIEVEMENT_43_ID";
			case 44: return "ACHIEVEMENT_44_ID";
			case 45: return "ACHIEVEMENT_45_ID";
			case 46: return "ACHIEVEMENT_46_ID";
			case 47: return "ACHIEVEMENT_47_ID";
			case 48: return "ACHIEVEMENT_48_ID";
			case 49: return "ACHIEVEMENT_49_ID";
			case 50: return "ACHIEVEMENT_50_ID";
			case 51: return "ACHIEVEMENT_51_ID";
			case 52: return "ACHIEVEMENT_52_ID";
			case 53: return "ACHIEVEMENT_53_ID";
			case 54: return "ACHIEVEMENT_54_ID";
			case 55: return "ACHIEVEMENT_55_ID";
			case 56: return "ACHIEVEMENT_56_ID";
			case 57: return "ACHIEVEMENT_57_ID";
			case 58: return "ACHIEVEMENT_58_ID";
			case 59: return "ACHIEVEMENT_59_ID";
			case 60: return "ACHIEVEMENT_60_ID";
			case 61: return "ACHIEVEMENT_61_ID";
			case 62: return "ACHIEVEMENT_62_ID";
			case 63: return "ACHIEVEMENT_63_ID";
			case 64: return "ACHIEVEMENT_64_ID";
			case 65: return "ACHIEVEMENT_65_ID";
			case 66: return "ACHIEVEMENT_66_ID";
			case 67: return "ACHIEVEMENT_67_ID";
			case 68: return "ACHIEVEMENT_68_ID";
			case 69: return "ACHIEVEMENT_69_ID";
			case 70: return "ACHIEVEMENT_70_ID";
			case 71: return "ACHIEVEMENT_71_ID";
			case 72: return "ACHIEVEMENT_72_ID";
			case 73: return "ACHIEVEMENT_73_ID";
			case 74: return "ACHIEVEMENT_74_ID";
			case 75: return "ACHIEVEMENT_75_ID";
			case 76: return "ACHIEVEMENT_76_ID";
			case 77: return "ACHIEVEMENT_77_ID";
			case 78: return "ACHIEVEMENT_78_ID";
			case 79: return "ACHIEVEMENT_79_ID";
			case 80: return "ACHIEVEMENT_80_ID";
			case 81: return "ACHIEVEMENT_81_ID";
			}

			return string.Empty;
		}

		/// <summary>
		/// Looks for the GPGSetting public field whose value equals the returned ID and takes the
		/// number between the first and last underscore of that value. ACHIEVEMENT_12_ID gives 12.
		/// If no field matches, it returns 0.
		/// </summary>
		private int GetGoogleAchievementId(string resourceString)
		{
			var type = typeof(GPGSetting);
			var fields = type.GetFields();

			if(fields == null)
			{
				return 0;
			}

			foreach(var field in fields)
			{
				if(field == null) continue;

				// GetValue(null) reads the value of a static field, constants included; every
				// field is compared by its string form.
				var fieldValue = Convert.ToString(field.GetValue(null));

				if(resourceString != fieldValue)
				{
					continue;
				}

				// The value needs at least two underscores. With only one, the length is negative
				// and Substring throws.
				var id = fieldValue.Substring(fieldValue.IndexOf('_')+1, fieldValue.LastIndexOf('_') - fieldValue.IndexOf('_') - 1);

				// With ACHIEVEMENT_12_ID the first underscore is at 11 and the last at 14, so
				// Substring(12, 2) gives 12; Convert.ToInt32 throws if the part between them is
				// not a number.
				return Convert.ToInt32(id);
			}

			return 0;
		}

		/// <summary>
		/// Press shows the pressed image of the OK button; release closes the reward message and
		/// hides that image again.
		/// </summary>
		private void BtnOKOnPress( GameObject go, bool bState )
		{
			if(bState)
			{
				m_BtnOKDown.GameObject.SetActive( true );
			}
			else
			{
				m_GetItemMessage.GameObject.SetActive( false );
				m_BtnOKDown.GameObject.SetActive( false );
			}
		}
		
		/// <summary>
		/// Writes the name and description of a non-equipment item into the item tooltip;
		/// RewardIconOnClick shows the panel afterwards.
		/// </summary>
		private void SetItemData( ItemDataNode _ItemDataNode )
		{
			string strTip = string.Empty;
			if(_ItemDataNode.m_iItemType == 0)
			{
				if(_ItemDataNode.m_iUseTime == 1)
				{
					if(_ItemDataNode.m_iUseType == 0)
					{
						strTip = Game.StringData.GetString(15, 29);
						// [00FFFF] and [-] are NGUI color markup: the stat text is drawn in cyan,
						// and the previous color is restored after it.
						strTip = strTip + "[00FFFF] " + CheckAddValue(_ItemDataNode) + "[-]";
					}
				}
				else if(_ItemDataNode.m_iUseTime == 2)
				{
					// If the skill is missing, the error is logged and the labels are left
					// unchanged, so the tooltip keeps the text of the last item shown.
					SkillDataNode _SkillDataNode = Game.SkillData.GetSkillDataNode(_ItemDataNode.m_iSkillID);
					if(_SkillDataNode == null)
					{
						Debug.LogError("抓不到技能資料 " + _ItemDataNode.m_iSkillID);
						return;
					}
					
					string strValue = string.Empty;
					if(_ItemDataNode.m_iUseType == 1)
					{
						strTip = Game.StringData.GetString(15, 31);

						strValue = "[00FFFF]" + CheckAddValue(_SkillDataNode) + "[-]";
						// String 15/31 is formatted with the colored skill stats and the skill
						// cooldown.
						strTip = string.Format(strTip, strValue, _SkillDataNode.m_fCDTime);
					}
					else if(_ItemDataNode.m_iUseType == 2)
					{
						strValue = "[00FFFF]" + CheckAddValue(_SkillDataNode) + "[-]";

						// String 15/61 is used when the skill changes HP or MP, otherwise 15/105;
						// both are formatted with the stats, effect time and cooldown.
						if(_SkillDataNode.m_iHP != 0 || _SkillDataNode.m_iMP != 0)
						{
							strTip = Game.StringData.GetString(15, 61);
						}
						else
						{
							strTip = Game.StringData.GetString(15, 105);
						}

						strTip = string.Format(strTip, strValue, _SkillDataNode.m_fEffectTime, _SkillDataNode.m_fCDTime);
					}
				}
			}
			else if(_ItemDataNode.m_iItemType == 1)
			{
				strTip = Game.StringData.GetString(15, 33);
			}
			else if(_ItemDataNode.m_iItemType == 2)
			{
				strTip = Game.StringData.GetString(15, 35);
			}
			else if(_ItemDataNode.m_iItemType == 3)
			{
				strTip = Game.StringData.GetString(15, 37);
			}
			
			// Item type 0 with any other use time or use type, and types above 3, leave the tip
			// empty.
			m_LabelItemName.Text = _ItemDataNode.m_strName;
			m_LabelItemTip.Text = strTip;	
		}

		/// <summary>
		/// Joins a label and a value for each nonzero stat in the order HP, MP, Atk, MAtk, Def,
		/// MDef, Crit, with no separator between them; HP 50 and Def 10 give label 38 + "50" +
		/// label 40 + "10", and Crit gets a trailing "%".
		/// </summary>
		private string CheckAddValue(ItemDataNode _ItemDataNode)
		{
			string strValue = string.Empty;
			
			if(_ItemDataNode.m_iHp != 0)
			{
				strValue = strValue + Game.StringData.GetString(15, 38) + _ItemDataNode.m_iHp;
			}
			
			if(_ItemDataNode.m_iMp != 0)
			{
				strValue = strValue + Game.StringData.GetString(15, 41) + _ItemDataNode.m_iMp;
			}
			
			if(_ItemDataNode.m_iAtk != 0)
			{
				strValue = strValue + Game.StringData.GetString(15, 39) + _ItemDataNode.m_iAtk;
			}
			
			if(_ItemDataNode.m_iMAtk != 0)
			{
				strValue = strValue + Game.StringData.GetString(15, 42) + _ItemDataNode.m_iMAtk;
			}
			
			if(_ItemDataNode.m_iDef != 0)
			{
				strValue = strValue + Game.StringData.GetString(15, 40) + _ItemDataNode.m_iDef;
			}
			
			if(_ItemDataNode.m_iMDef != 0)
			{
				strValue = strValue + Game.StringData.GetString(15, 43) + _ItemDataNode.m_iMDef;
			}
			
			if(_ItemDataNode.m_fCrit != 0.0f)
			{
				strValue = strValue + Game.StringData.GetString(15, 44) + _ItemDataNode.m_fCrit + "%";
			}
			
			return strValue;
		}	
		
		/// <summary>
		/// Same stat order as the item version, but Atk, MAtk, Def, MDef and crit rate are followed
		/// by "% ", while HP and MP are not.
		/// </summary>
		private string CheckAddValue(SkillDataNode _SkillDataNode)
		{
			string strValue = string.Empty;
			
			if(_SkillDataNode.m_iHP != 0)
			{
				strValue = strValue + Game.StringData.GetString(15, 38) + _SkillDataNode.m_iHP;
			}
			
			if(_SkillDataNode.m_iMP != 0)
			{
				strValue = strValue + Game.StringData.GetString(15, 41) + _SkillDataNode.m_iMP;
			}
			
			if(_SkillDataNode.m_iAtk != 0)
			{
				strValue = strValue + Game.StringData.GetString(15, 39) + _SkillDataNode.m_iAtk + "% ";
			}
			
			if(_SkillDataNode.m_iMAtk != 0)
			{
				strValue = strValue + Game.StringData.GetString(15, 42) + _SkillDataNode.m_iMAtk + "% ";
			}
			
			if(_SkillDataNode.m_iDef != 0)
			{
				strValue = strValue + Game.StringData.GetString(15, 40) + _SkillDataNode.m_iDef + "% ";
			}
			
			if(_SkillDataNode.m_iMDef != 0)
			{
				strValue = strValue + Game.StringData.GetString(15, 43) + _SkillDataNode.m_iMDef + "% ";
			}
			
			if(_SkillDataNode.m_fCritRate != 0.0f)
			{
				strValue = strValue + Game.StringData.GetString(15, 44) + _SkillDataNode.m_fCritRate + "% ";
			}

			return strValue;
		}
		
		//設定裝備資料
		private void SetEquipData(ItemDataNode _ItemDataNode)
		{
			// Fills the equipment tooltip: the name, then each attribute label by its LabelData
			// index (0 HP, 1 MP, 2 Def, 3 MDef; any other index shows 0), then the special text.
			m_LabelEquipName.Text = _ItemDataNode.m_strName;
			
			for(int i=0; i<m_LblAttributesList.Count; i++)
			{
				int iAddValue = 0;
				int iLabelIndex = m_LblAttributesList[i].GetComponent<LabelData>().m_iIndex;
				if(iLabelIndex == 0)//hp
				{
					iAddValue = _ItemDataNode.m_iHp;
				}
				else if(iLabelIndex == 1)//mp
				{
					iAddValue = _ItemDataNode.m_iMp;
				}
				else if(iLabelIndex == 2)//def
				{
					iAddValue = _ItemDataNode.m_iDef;
				}
				else if(iLabelIndex == 3)//mdef
				{
					iAddValue = _ItemDataNode.m_iMDef;
				}
				
				// A stat of 0 shows as 0, and any other value gets a plus sign, so 25 shows +25.
				if(iAddValue == 0)//沒有就顯示0
				{
					m_LblAttributesList[i].Text = iAddValue.ToString();
				}
				else
				{
					m_LblAttributesList[i].Text = "+" + iAddValue.ToString();
				}
			}
			
			int iAddSpecial = _ItemDataNode.m_iSpecial;
			string strSpecial = string.Empty;
			if(iAddSpecial != 0)
			{
				// The special text is string 128 plus the special number, so special 3 reads
				// string 131.
				strSpecial = Game.StringData.GetString(15, 128+iAddSpecial);
				
				// Specials 1, 4 and 5 are formatted with one value, 7 and 8 with two, and any
				// other special is used as is; m_SpecialValueList must hold that many entries.
				if(iAddSpecial == 1 || iAddSpecial == 4 || iAddSpecial == 5)
				{
					strSpecial = string.Format(strSpecial, _ItemDataNode.m_SpecialValueList[0]);
				}
				else if(iAddSpecial == 7 || iAddSpecial == 8)
				{
					strSpecial = string.Format(strSpecial, _ItemDataNode.m_SpecialValueList[0], _ItemDataNode.m_SpecialValueList[1]);
				}
				
				m_LabelSkill.Text = strSpecial;
				m_LabelSkill.GameObject.SetActive( true );
			}
			else
			{
				strSpecial = Game.StringData.GetString(15, 70);
			}
			m_LabelSkill.Text = strSpecial;
		}
		
		/// <summary>
		/// The icon's ImageData index names its row slot, and that slot's AchievementBaseData holds
		/// the item ID SetRowData stored for the line it shows.
		/// </summary>
		private void RewardIconOnClick( GameObject go )
		{
			int iIndex = go.GetComponent<ImageData>().m_iIndex;
			int iItemID = m_AchievementBaseList[iIndex].GetComponent<AchievementBaseData>().m_iItemID;
			
			ItemDataNode _ItemDataNode = Game.ItemData.GetItemDataNode(iItemID);
			if(_ItemDataNode == null)
			{
				Debug.LogError("抓不到道具資料 " + iItemID);
				return;
			}
			
			m_TooltipGroup.GameObject.SetActive( true );
			
			// Item type 4 opens the equipment tooltip; any other type opens the item tooltip.
			if(_ItemDataNode.m_iItemType == 4)
			{
				SetEquipData(_ItemDataNode);
				
				m_EquipTip.GameObject.SetActive( true );
			}
			else
			{
				SetItemData(_ItemDataNode);
				
				m_ItemTip.GameObject.SetActive( true );
			}
		}

		/// <summary>
		/// Closes the tooltip group and both tooltips; it is ignored while more than one finger
		/// touches the screen.
		/// </summary>
		private void ItemTipBaseOnClick( GameObject go )
		{
			if(Input.touchCount > 1)
			{
				return;
			}
			
			m_TooltipGroup.GameObject.SetActive( false );
			
			m_EquipTip.GameObject.SetActive( false );
			m_ItemTip.GameObject.SetActive( false );
		}

		private void BtnReturnOnClick( GameObject go )
		{
			AndroidBreak();
		}
		
		/// <summary>
		/// Closes the screen: clears the open UI name that Show set, saves, hides the group and
		/// asks UIMap to check for new achievements; it is public, so code outside this class can
		/// close the screen too.
		/// </summary>
		public void AndroidBreak()
		{
			PlayerStatus.m_Instance.m_strOpenUIName = string.Empty;
			
			// StartCoroutine runs SaveData up to its yield right away, so all four saves finish
			// before the group is hidden and before UIMap is called.
			StartCoroutine( SaveData() );
			
			m_Group.GameObject.SetActive( false );

			Game.UI.Get<UIMap>().CheckShowGetAchievement();
		}
		
		/// <summary>
		/// Writes basis, achievement, backpack and equipment data in that order in its first step,
		/// then ends one frame later.
		/// </summary>
		IEnumerator SaveData()
		{
			CSaveLoadData.SaveBasisData();
			CSaveLoadData.SaveAchievementData();
			CSaveLoadData.SaveBackpackData();
			CSaveLoadData.SaveEquippackData();

			yield return null;
		}

		/// <summary>
		/// Clears the Texture of both per-row image lists, using the count of m_RewardIconList for
		/// both; Awake gives each list four slots.
		/// </summary>
		void OnDestroy()
		{
			for(int i=0; i<m_RewardIconList.Count; i++)
			{
				m_AchievementImageList[i].Texture = null;
				m_RewardIconList[i].Texture = null;
			}
		}
	}
}
