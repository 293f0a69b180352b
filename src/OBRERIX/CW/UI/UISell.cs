/*
 * Runs a sell panel that sorts the player's sellable backpack and equipment entries into three
 * pages and draws them in a recycled five-row grid. It also collects up to eight pending sales and
 * then pays them out. SetSellData builds per-page index lists into PlayerStatus's backpack and
 * equipment lists; SetPageData and the UIWrapContent callback draw grid rows from those lists.
 * Clicks move a cursor, and the cursor position feeds the attribute panel and the unit price.
 * Double-clicking opens an amount picker for items and materials, or adds equipment at once; each
 * pending sale is a SellNode holding a page and a position in that page's list, so the lists must
 * not change between selecting and selling. Confirming pays the total, removes the entries and
 * rebuilds lists and page, while closing drops pending sales and saves.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;                                   //有用到泛型List時必須 Include 這個命名空間


namespace OBRERIX.CW.UI
{
	public class UISell : UILayer
	{
		private Control m_Group;
		private Control m_BlackBase;
		private Control m_TouchEffectGroup;
		private Control m_TouchEffect1;
		private Control m_TouchEffect2;
		private Control m_BtnTab1;
		private Control m_BtnTab2;
		private Control m_BtnTab3;
		private Control m_BtnTabOn1;
		private Control m_BtnTabOn2;
		private Control m_BtnTabOn3;
		private Control m_LabelName;
		private Control m_ItemNameBase;
		private Control m_LabelTotal;
		private Control m_LabelMoney;
		private Control m_ScrollBar;
		private Control m_LabelLv;
		private Control m_LabelJob;
		private Control m_LabelNoJob;
		private Control m_LabelNoLv;
		private Control m_LabelComment;
		private Control m_BtnSell;
		private Control m_BtnSellMask;
		private Control m_BtnReturn;
		private Control m_UIWrapContent;
		private Control m_TypeImage;
		private Control m_AccessoriesGroup;
		private Control m_ItemGroup;
		private Control m_LabelType;
		private Control m_LabelItemComment;
		/// <summary>
		/// Equipment attribute labels, in the order AssignControl meets them. SetAttributesData
		/// fills a label only when its LabelData index equals its position here: 0 HP, 1 MP, 2 Def,
		/// 3 MDef.
		/// </summary>
		private List<Control> m_LblAttributesList;
		/// <summary>
		/// One node per recycled row object, matched by BackpackRowData index; each node collects
		/// that row's cells by RowData.m_iRow.
		/// </summary>
		private List<BackPackRowNode> m_BackPackRowNodeList;
		/// <summary>
		/// Page 0 mapping: grid position p means PlayerStatus.m_BackpackList[m_ItemList[p]]; holds
		/// sellable entries of item type 0.
		/// </summary>
		private List<int> m_ItemList;
		/// <summary>
		/// Page 2 mapping into the same m_BackpackList, holding sellable entries of item type 1 or
		/// 2.
		/// </summary>
		private List<int> m_MaterialList;
		/// <summary>
		/// Page 1 mapping, pointing into PlayerStatus.m_EquippackList instead of the backpack.
		/// </summary>
		private List<int> m_EquipList;
		/// <summary>
		/// Eight display slots for pending sales; slot i shows m_SelectIndexList[i].
		/// </summary>
		private List<SelectItemNode> m_SelectItemNodeList;
		private Control m_EnterGroup;
		private Control m_FocusIcon;
		private Control m_BtnMin;
		private Control m_BtnMinEffect;
		private Control m_BtnLess;
		private Control m_BtnLessEffect;
		private Control m_BtnAddAmount;
		private Control m_BtnAddEffect;
		private Control m_BtnMax;
		private Control m_BtnMaxEffect;
		private Control m_LabelFocusMoney;
		private Control m_LabelAmount;
		private Control m_BtnClose;
		private Control m_BtnOK;
		private Control m_BtnOKDown;
		private Control m_TooltipGroup;
		private Control m_LabelTip;
		private Control m_BtnNo;
		private Control m_BtnYes;
		private Control m_BtnNoDown;
		private Control m_BtnYesDown;
		private Control m_BtnYes2;
		private Control m_BtnYes2Down;
		
		private Control m_Sprite2;

		private int m_iItemCount = 5;
		/// <summary>
		/// Number of row objects built in Awake and recycled by UIWrapContent; pages of four lines
		/// or fewer hide the row with index 4.
		/// </summary>
		private int m_iMaxRowCount = 5;
		/// <summary>
		/// Both the number of selection slots and the cap on pending sales that CheckShowEnter
		/// enforces.
		/// </summary>
		private int m_iMaxSellCount = 8;
		/// <summary>
		/// Current page: 0 items, 1 equipment, 2 materials. The value -1 marks no page, so the next
		/// SetPageData call cannot skip its redraw.
		/// </summary>
		private int m_iPage;
		/// <summary>
		/// Grid line count for the current page; SetBackpackData never leaves it below 4.
		/// </summary>
		private int m_iLineCount;
		/// <summary>
		/// Cursor as a position in the current page's filtered list, not a backpack index; handlers
		/// map it through m_ItemList, m_EquipList or m_MaterialList.
		/// </summary>
		private int m_iBackpackIndex;
		/// <summary>
		/// Row node index and column of the yellow select box, copied from the clicked cell's
		/// RowData.
		/// </summary>
		private int m_iRowIndex;
		private int m_iGridIndex;

		/// <summary>
		/// Amount shown in the picker. The buttons and Update keep it between 1 and m_iMaxAmount.
		/// </summary>
		private int m_iAmount;
		private int m_iMaxAmount;

		/// <summary>
		/// Unit sale price of the item under the cursor, bonus included; the picker's money label
		/// is this times m_iAmount.
		/// </summary>
		private int m_iFouseMoney;
		private int m_iTotalMoney;
		/// <summary>
		/// Pending sales. Each SellNode keeps a page, a filtered-list position and an amount, so it
		/// only stays meaningful while the three lists are unchanged.
		/// </summary>
		private List<SellNode> m_SelectIndexList;

		/// <summary>
		/// Hold flags for the add and less buttons; while one is set, Update keeps stepping
		/// m_iAmount.
		/// </summary>
		private bool m_bAddDown;
		private bool m_bLessDown;
		private float m_fNowTime;
		/// <summary>
		/// Delay before the next repeat step while a button is held. It starts at 0.5 s, shrinks
		/// during a hold and is restored on release.
		/// </summary>
		private float m_fAddTime;

		public UISell()
		{
		}

		/// <summary>
		/// Creates every list, plus the five row nodes and eight selection nodes, before
		/// base.Awake. AssignControl adds to these lists and writes into the nodes by the index
		/// found on each control, so all of them must exist before any control is assigned.
		/// </summary>
		protected override void Awake() 
		{
			//取得UI資料
			m_LblAttributesList = new List<Control>();
			m_SelectIndexList = new List<SellNode>();
			m_ItemList = new List<int>();
			m_MaterialList = new List<int>();
			m_EquipList = new List<int>();
			
			m_BackPackRowNodeList = new List<BackPackRowNode>();
			for (int i = 0; i < m_iMaxRowCount; i++)
			{
				// Each node's m_iIndex equals its list position; Row controls and the cell lookups
				// depend on this.
				BackPackRowNode _BackPackRowNode = new BackPackRowNode();
				_BackPackRowNode.m_iIndex = i;
				m_BackPackRowNodeList.Add( _BackPackRowNode );
			}
			
			m_SelectItemNodeList = new List<SelectItemNode>();
			for (int i = 0; i < m_iMaxSellCount; i++)
			{
				SelectItemNode _SelectItemNode = new SelectItemNode();
				_SelectItemNode.m_iIndex = i;
				m_SelectItemNodeList.Add( _SelectItemNode );
			}
			base.Awake();
		}
		
		// Use this for initialization
		void Start () 
		{
			//設定初始值
			m_iPage = 0;
			m_iBackpackIndex = 0;
			m_iAmount = 0;
			m_iTotalMoney = 0;
			// First repeat delay for held amount buttons; each button release puts it back to this
			// value.
			m_fAddTime = 0.5f;
		}

		/// <summary>
		/// Routes each named child control to its field and hooks its events. Unique names fill
		/// single fields. Names repeated per cell or per slot are routed by the index component
		/// they carry, so that index must lie in 0 to 4 for rows and 0 to 7 for slots, or the list
		/// indexer throws.
		/// </summary>
		protected override void AssignControl( Transform sender )
		{
			switch( sender.name )
			{
				case "Group":
					this.m_Group = (Control)sender;
					break;
				case "BlackBase":
					this.m_BlackBase = (Control)sender;
					this.m_BlackBase.OnPress += this.BlackBaseOnPress;
					break;
				case "TouchEffectGroup":
					this.m_TouchEffectGroup = (Control)sender;
					break;
				case "TouchEffect1":
					this.m_TouchEffect1 = (Control)sender;
					break;
				case "TouchEffect2":
					this.m_TouchEffect2 = (Control)sender;
					break;
				case "BtnTab1":
					this.m_BtnTab1 = (Control)sender;
					this.m_BtnTab1.OnClick += this.BtnTabOnClick;
					break;
				case "BtnTab2":
					this.m_BtnTab2 = (Control)sender;
					this.m_BtnTab2.OnClick += this.BtnTabOnClick;
					break;
				case "BtnTab3":
					this.m_BtnTab3 = (Control)sender;
					this.m_BtnTab3.OnClick += this.BtnTabOnClick;
					break;
				case "BtnTabOn3":
					this.m_BtnTabOn3 = (Control)sender;
					break;
				case "BtnTabOn1":
					this.m_BtnTabOn1 = (Control)sender;
					break;
				case "BtnTabOn2":
					this.m_BtnTabOn2 = (Control)sender;
					break;
				case "TypeImage":
					this.m_TypeImage = (Control)sender;
					break;
				case "LabelName":
					this.m_LabelName = (Control)sender;
					break;
				case "ItemNameBase":
					this.m_ItemNameBase = (Control)sender;
					break;
				case "LabelTotal":
					this.m_LabelTotal = (Control)sender;
					break;
				case "LabelMoney":
					this.m_LabelMoney = (Control)sender;
					break;
				case "AccessoriesGroup":
					this.m_AccessoriesGroup = (Control)sender;
					break;
				// Every control named LabelAttributes is appended, so this list follows assignment
				// order rather than label index.
				case "LabelAttributes":
					Control _LblAttributes = (Control)sender;
					this.m_LblAttributesList.Add( _LblAttributes );
					break;
				case "LabelComment":
					this.m_LabelComment = (Control)sender;
					break;
				case "ItemGroup":
					this.m_ItemGroup = (Control)sender;
					break;
				case "LabelType":
					this.m_LabelType = (Control)sender;
					break;
				case "LabelItemComment":
					this.m_LabelItemComment = (Control)sender;
					break;
				case "LabelLv":
					this.m_LabelLv = (Control)sender;
					break;
				case "LabelJob":
					this.m_LabelJob = (Control)sender;
					break;
				case "LabelNoJob":
					this.m_LabelNoJob = (Control)sender;
					break;
				case "LabelNoLv":
					this.m_LabelNoLv = (Control)sender;
					break;
				case "BtnSell":
					this.m_BtnSell = (Control)sender;
					this.m_BtnSell.OnClick += this.BtnSellOnClick;
					break;
				case "BtnSellMask":
					this.m_BtnSellMask = (Control)sender;
					break;
				case "BtnReturn":
					this.m_BtnReturn = (Control)sender;
					this.m_BtnReturn.OnClick += this.BtnReturnOnClick;
					break;
				case "UIWrapContent":
					this.m_UIWrapContent = (Control)sender;
					// UIWrapContent calls OnInitScrollItem each time it moves a row object to a
					// new line; this is how recycled rows get their data.
					this.m_UIWrapContent.GetComponent<UIWrapContent>().onInitializeItem = this.OnInitScrollItem;
					break;
				case "Row":
					Control _Row = (Control)sender;
					this.m_BackPackRowNodeList[_Row.GetComponent<BackpackRowData>().m_iIndex].m_Row = _Row;
					break;
				// Each cell background takes a single-click handler that moves the cursor and a
				// double-click handler that opens the amount picker, and joins its row node by
				// RowData.m_iRow.
				case "ItemBackgroud":
					Control _Background = (Control)sender;
					_Background.OnClick += this.ItemBackgroudOnClick;
					_Background.OnDoubleClick += this.ItemBackgroudOnDoubleClick;
					this.m_BackPackRowNodeList[_Background.GetComponent<RowData>().m_iRow].m_ItemBackgroudList.Add( _Background );
					break;
				case "SelectBox":
					Control _SelectBox = (Control)sender;
					this.m_BackPackRowNodeList[_SelectBox.GetComponent<RowData>().m_iRow].m_SelectBoxList.Add( _SelectBox );
					break;
				case "ItemIcon":
					Control _ItemIcon = (Control)sender;
					this.m_BackPackRowNodeList[_ItemIcon.GetComponent<RowData>().m_iRow].m_ItemIconList.Add( _ItemIcon );
					break;
				case "WearingImage":
					Control _WearingImage = (Control)sender;
					this.m_BackPackRowNodeList[_WearingImage.GetComponent<RowData>().m_iRow].m_WearingImageList.Add( _WearingImage );
					break;
				case "LabelCount":
					Control _LabelCount = (Control)sender;
					this.m_BackPackRowNodeList[_LabelCount.GetComponent<RowData>().m_iRow].m_LabelCountList.Add( _LabelCount );
					break;
				// SelectImage controls are stored in m_LvImageList; SetRowData and
				// ReSetSelectImageVisible use them as the per-cell pending-sale mark.
				case "SelectImage":
					Control _SelectImage = (Control)sender;
					this.m_BackPackRowNodeList[_SelectImage.GetComponent<RowData>().m_iRow].m_LvImageList.Add( _SelectImage );
					break;
				case "ScrollBar":
					this.m_ScrollBar = (Control)sender;
					break;
				case "EnterGroup":
					this.m_EnterGroup = (Control)sender;
					break;
				case "FocusIcon":
					this.m_FocusIcon = (Control)sender;
					break;
				case "BtnMin":
					this.m_BtnMin = (Control)sender;
					this.m_BtnMin.OnPress += this.BtnMinOnPress;
					break;
				case "BtnMinEffect":
					this.m_BtnMinEffect = (Control)sender;
					break;
				case "BtnLess":
					this.m_BtnLess = (Control)sender;
					this.m_BtnLess.OnPress += this.BtnLessOnPress;
					break;
				case "BtnLessEffect":
					this.m_BtnLessEffect = (Control)sender;
					break;
				case "BtnAddAmount":
					this.m_BtnAddAmount = (Control)sender;
					this.m_BtnAddAmount.OnPress += this.BtnAddAmountOnPress;
					break;
				case "BtnAddEffect":
					this.m_BtnAddEffect = (Control)sender;
					break;
				case "BtnMax":
					this.m_BtnMax = (Control)sender;
					this.m_BtnMax.OnPress += this.BtnMaxOnPress;
					break;
				case "BtnMaxEffect":
					this.m_BtnMaxEffect = (Control)sender;
					break;
				case "LabelFocusMoney":
					this.m_LabelFocusMoney = (Control)sender;
					break;
				case "LabelAmount":
					this.m_LabelAmount = (Control)sender;
					break;
				case "BtnClose":
					this.m_BtnClose = (Control)sender;
					this.m_BtnClose.OnClick += this.BtnCloseOnClick;
					break;
				case "BtnOK":
					this.m_BtnOK = (Control)sender;
					this.m_BtnOK.OnPress += this.BtnOKOnPress;
					break;
				case "BtnOKDown":
					this.m_BtnOKDown = (Control)sender;
					break;
				case "TooltipGroup":
					this.m_TooltipGroup = (Control)sender;
					break;
				case "LabelTip":
					this.m_LabelTip = (Control)sender;
					break;
				case "BtnNo":
					this.m_BtnNo = (Control)sender;
					this.m_BtnNo.OnPress += this.BtnNoOnPress;
					break;
				case "BtnYes":
					this.m_BtnYes = (Control)sender;
					this.m_BtnYes.OnPress += this.BtnYesOnPress;
					break;
				case "BtnNoDown":
					this.m_BtnNoDown = (Control)sender;
					break;
				case "BtnYesDown":
					this.m_BtnYesDown = (Control)sender;
					break;
				case "BtnYes2":
					this.m_BtnYes2 = (Control)sender;
					this.m_BtnYes2.OnPress += this.BtnYes2OnPress;
					break;
				case "BtnYes2Down":
					this.m_BtnYes2Down = (Control)sender;
					break;
				case "SelectItemBase":
					Control _SelectItemBase = (Control)sender;
					_SelectItemBase.OnDoubleClick += this.SelectItemBaseOnDoubleClick;
					// Slots are keyed by ImageData index. On double click the same index is taken
					// as the position in m_SelectIndexList to remove.
					this.m_SelectItemNodeList[sender.GetComponent<ImageData>().m_iIndex].m_SelectItemBase = _SelectItemBase;
					break;
				case "SelectItemIcon":
					this.m_SelectItemNodeList[sender.GetComponent<ImageData>().m_iIndex].m_SelectItemIcon = (Control)sender;
					break;
				case "LabelSellAmount":
					// Slot amount labels are keyed by LabelData index instead of ImageData.
					this.m_SelectItemNodeList[sender.GetComponent<LabelData>().m_iIndex].m_LabelAmount = (Control)sender;
					break;
				case "Sprite2":
					this.m_Sprite2 = (Control)sender;
					this.m_Sprite2.OnClick += this.Sprite2OnClick;
					break;
			}
		}
		
		/// <summary>
		/// Clicking Sprite2 opens the panel through Show.
		/// </summary>
		private void Sprite2OnClick(GameObject go)
		{
			Show();
		}
		
		/// <summary>
		/// Opens the panel: it locks touch opening of other UI through GameGlobal, records this
		/// object's name as the open UI, shows the group and the current total, then rebuilds lists
		/// and grid. Both branches call SetSellData before SetPageData, because the page draws from
		/// the lists SetSellData builds.
		/// </summary>
		public void Show()
		{
			GameGlobal.m_bCantTouchOpenUI = true;
			
			PlayerStatus.m_Instance.m_strOpenUIName = this.gameObject.name;
			
			
			//背包顯示
			this.m_Group.GameObject.SetActive( true );
			
			//設定按鈕初始值
			m_iPage = -1;
				
			//顯示總金額
			this.m_LabelTotal.Text = this.m_iTotalMoney.ToString();
			// Until the PlayerPrefs key "Teaching1004" exists, the panel opens on page 2 and may
			// start that newbie sequence. Otherwise it opens on page 0; m_iPage was set to -1
			// above, so SetPageData never skips the redraw even when the page matches the last
			// one.
			if(!PlayerPrefs.HasKey("Teaching1004"))
			{
				//找出教學物品
				int ItemID = 451;
				// At most one item with ID 451 is added, and only when the player holds none and
				// CheckBackpackSpace(1) agrees. The backpack panel, if found, then resets its
				// index, and the data is saved.
				int _iAmount = PlayerStatus.m_Instance.GetItemAmount( ItemID );
				//背包沒物品時，會補物品
				if(_iAmount < 1 && PlayerStatus.m_Instance.CheckBackpackSpace(1))
				{
					PlayerStatus.m_Instance.AddItem(ItemID, 1, false);
					UIBackpack _UIBackpack = Game.UI.Get<UIBackpack>();
					if (_UIBackpack != null)
						_UIBackpack.SetBackpackIndex();
					// StartCoroutine runs SaveData up to its first yield immediately, so all four
					// saves finish before SetSellData reads the backpack.
					StartCoroutine(SaveData());
				}
				//設定背包資料
				SetSellData();
				//設定選取資料
				ReSelectItemBase();
				//設定出售按鈕是否顯示
				CheckBtnSellVisible();
				//切換分頁, 設定背包物品資料
				SetPageData( 2 );
				//重設指示索引
				int _iIndex = PlayerStatus.m_Instance.CheckBackpackIndex(ItemID);
				//如果物品存在, 或者拿掉物品後
				if( _iIndex >= 0 && !PlayerStatus.m_Instance.CheckItem(_iIndex) )
				{
					// Starts the sequence only when CheckBackpackIndex returns 0 or more and
					// CheckItem reports false for that backpack index.
					Game.NewbieCommand.StartNewbie("Teaching1004", true);
				}
			}
			else
			{
				//設定背包資料
				SetSellData();
				//設定選取資料
				ReSelectItemBase();
				//設定出售按鈕是否顯示
				CheckBtnSellVisible();
				//切換分頁, 設定背包物品資料
				SetPageData( 0 );
			}
		}
		//設定背包資料
		private void SetSellData()
		{
			// The three lists are rebuilt from scratch. Only entries whose m_iSale is 0 are kept,
			// in backpack order. Example: backpack types [0,2,0,3], all with m_iSale 0, give
			// m_ItemList [0,2] and m_MaterialList [1], and the type 3 entry goes to no list.
			m_ItemList.Clear();
			m_MaterialList.Clear();
			m_EquipList.Clear();
			
			//分別抓消耗品 物品 素材 
			for(int i = 0; i < PlayerStatus.m_Instance.m_BackpackList.Count; i++)
			{
				ItemDataNode _ItemDataNode = PlayerStatus.m_Instance.m_BackpackList[i].m_ItemDataNode;
				if(_ItemDataNode.m_iSale == 0)
				{
					if(_ItemDataNode.m_iItemType == 0)
					{
						m_ItemList.Add( i );
					}
					else if(_ItemDataNode.m_iItemType == 1 || _ItemDataNode.m_iItemType == 2)
					{
						m_MaterialList.Add( i );
					}
				}
			}
			//分別抓 裝備
			for(int i = 0; i < PlayerStatus.m_Instance.m_EquippackList.Count; i++)
			{
				// Equipment entries only need m_iSale 0; their item type is not checked.
				ItemDataNode _ItemDataNode = PlayerStatus.m_Instance.m_EquippackList[i].m_ItemDataNode;
				if(_ItemDataNode.m_iSale == 0)
				{
					m_EquipList.Add( i );
				}					
			}
		}

		//背包分頁按鈕
		private void BtnTabOnClick( GameObject go )
		{
			// Like the other handlers, this ignores input while more than one finger touches the
			// screen.
			if( Input.touchCount > 1 )
				return;
			int _iPage = go.GetComponent<BtnIndex>().m_iIndex;
			SetPageData( _iPage );
		}

		//設定背包分頁
		private void SetPageData( int iPage )
		{
			//如果同分頁則略過
			if( m_iPage == iPage )
				return;
			//設定分頁資料
			m_iPage = iPage;
				
			//消耗品
			if( iPage == 0 )
			{
				//分頁切換
				this.m_TypeImage.GetComponent<UISprite>().spriteName = "WordImage5";
				
				// The three BtnTabOn highlights are exclusive, one for each of pages 0, 1 and 2.
				// Any other page number leaves them and TypeImage unchanged but still redraws
				// below.
				this.m_BtnTabOn1.GameObject.SetActive( true );
				this.m_BtnTabOn2.GameObject.SetActive( false );
				this.m_BtnTabOn3.GameObject.SetActive( false );
			}
			//裝備
			else if( iPage == 1 )
			{
				//分頁切換
				this.m_TypeImage.GetComponent<UISprite>().spriteName = "WordImage6";
				
				this.m_BtnTabOn1.GameObject.SetActive( false );
				this.m_BtnTabOn2.GameObject.SetActive( true );
				this.m_BtnTabOn3.GameObject.SetActive( false );
			}
			//色子(素材)
			else if( iPage == 2 )
			{
				//分頁切換
				this.m_TypeImage.GetComponent<UISprite>().spriteName = "WordImage8";
				
				this.m_BtnTabOn1.GameObject.SetActive( false );
				this.m_BtnTabOn2.GameObject.SetActive( false );
				this.m_BtnTabOn3.GameObject.SetActive( true );
			}

			//移動格子上的選取狀態回第零格
			m_iBackpackIndex = 0;
			//重設格子索引
			m_iRowIndex = 0;
			// Switching page puts the cursor on position 0, row node 0, column 0. It then clears
			// the select boxes, moves the scrollbar to the top, hides the backgrounds and redraws
			// the rows. Finally SetSelectData lights the first box and fills attributes for
			// position 0, which on an empty page resets the attribute panel.
			m_iGridIndex = 0;
			//設定格子欄位資料
			ReSetSelectBoxVisible();
			//設定捲軸高度
			this.m_ScrollBar.GetComponent<UIScrollBar>().value = 0.0f;
			//重設格子背景
			ReSetItemBackgroud();
			//設定背包物品資料
			SetBackpackData();
			//設定物品屬性
			SetSelectData();
		}
		
		//設定出售按鈕是否顯示
		private void CheckBtnSellVisible()
		{
			// The sell button shows only while at least one sale is pending; otherwise BtnSellMask
			// takes its place.
			if(m_SelectIndexList.Count == 0)
			{
				m_BtnSell.GameObject.SetActive( false );
				m_BtnSellMask.GameObject.SetActive( true );
			}
			else
			{
				m_BtnSell.GameObject.SetActive( true );
				m_BtnSellMask.GameObject.SetActive( false );
			}
		}
		//底板
		private void BlackBaseOnPress(GameObject go, bool bState)
		{
			// Acts on press only. The touch position is turned into world space by the current UI
			// camera, then into the pressed object's local space, so the effect group appears
			// under the finger. All three tweens restart from the beginning, so rapid presses
			// replay the effect each time.
			if ( bState )
			{
				//只有手機有用
				//得到點選位置
				Vector3 wcPase =  UICamera.currentCamera.ScreenToWorldPoint(UICamera.currentTouch.pos);
				//轉換到指定UI上的座標
				Vector3 tempPos = go.transform.InverseTransformPoint(wcPase);
				
				m_TouchEffectGroup.GameObject.transform.localPosition = tempPos;
				m_TouchEffectGroup.GameObject.SetActive( true );
				
				//播放觸碰特效
				TweenAlpha _TouchEffect1 = m_TouchEffect1.GetComponent<TweenAlpha>();
				TweenAlpha _TouchEffect2 = m_TouchEffect2.GetComponent<TweenAlpha>();
				TweenScale _TouchEffect2Scale = m_TouchEffect2.GetComponent<TweenScale>();
				
				_TouchEffect1.ResetToBeginning();
				_TouchEffect2.ResetToBeginning();
				_TouchEffect2Scale.ResetToBeginning();
				
				_TouchEffect1.Play();
				_TouchEffect2.Play();
				_TouchEffect2Scale.Play();
			}
		}
		
		/// <summary>
		/// Hides the touch effect group that BlackBaseOnPress shows.
		/// </summary>
		public void TouchEffectEnd()
		{
			m_TouchEffectGroup.GameObject.SetActive( false );
		}

		//設定屬性資料
		private void SetAttributes()
		{
			// _ItemDataNode stays null when the current page's list is empty; the panel is then
			// reset and the unit price becomes 0.
			ItemDataNode _ItemDataNode = null;
			int _iBackpack = -1;
			
			//消耗品 或 色子
			if( m_iPage == 0 || m_iPage == 2 )
			{
				// Pages 0 and 2 show the item group and page 1 shows the accessories group; the
				// cursor position picks the entry through that page's list.
				m_AccessoriesGroup.GameObject.SetActive( false );
				m_ItemGroup.GameObject.SetActive( true );
				//消耗品
				if( m_iPage == 0 )
				{
					if(m_ItemList.Count != 0)
						_iBackpack = m_ItemList[m_iBackpackIndex];
				}
				//色子
				else if( m_iPage == 2 )
				{
					if(m_MaterialList.Count != 0)
						_iBackpack = m_MaterialList[m_iBackpackIndex];
				}
				if(_iBackpack != -1)
					_ItemDataNode = PlayerStatus.m_Instance.m_BackpackList[_iBackpack].m_ItemDataNode;
			}
			//裝備
			else if( m_iPage == 1 )
			{
				m_AccessoriesGroup.GameObject.SetActive( true );
				m_ItemGroup.GameObject.SetActive( false );
				if(m_EquipList.Count != 0)
					_iBackpack = m_EquipList[m_iBackpackIndex];
				if(_iBackpack != -1)
					_ItemDataNode = PlayerStatus.m_Instance.m_EquippackList[_iBackpack].m_ItemDataNode;
			}
			
			//如果沒背包物品
			if(_ItemDataNode == null)
			{
				ReSetAttributes();
				m_iFouseMoney = 0;
			}
			else
			{
				SetAttributesData( _ItemDataNode );
				// The unit price is parsed back from the label SetAttributesData has just written,
				// so it already includes the m_CatList bonus.
				m_iFouseMoney = int.Parse( m_LabelMoney.Text );
			}			
		}
		//重置屬性資料
		private void ReSetAttributes()
		{
			//轉職限制, 裝備等級限制
			this.m_LabelNoJob.GameObject.SetActive( true );
			this.m_LabelNoLv.GameObject.SetActive( true );
			//等級, 轉職
			m_LabelLv.GameObject.SetActive( false );
			m_LabelJob.GameObject.SetActive( false );
			//物品名稱
			m_ItemNameBase.GameObject.SetActive( false );
			m_LabelName.Text = string.Empty;
			//消耗品描述, 物品描述, 色子描述
			if( m_iPage == 0 || m_iPage == 2 )
			{
				m_LabelType.Text = string.Empty;
				m_LabelItemComment.Text = string.Empty;
			}
			//裝備描述
			else if( m_iPage == 1 )
			{
				m_LabelComment.Text = string.Empty;
				// On page 1, every attribute label shows string (15, 71) instead of a number.
				for( int i = 0; i < m_LblAttributesList.Count; i++ )
				{
					m_LblAttributesList[i].Text = Game.StringData.GetString( 15, 71 );
				}
			}
		}
		
		/// <summary>
		/// Fills the attribute panel from one item in this order: level, job names, type and
		/// description texts chosen by page, item type, use time and use type, then the sale price
		/// with the m_CatList bonus, and finally the name. SetAttributes parses the price label
		/// into m_iFouseMoney.
		/// </summary>
		private void SetAttributesData(ItemDataNode _ItemDataNode)
		{
			//轉職限制, 裝備等級限制
			this.m_LabelNoJob.GameObject.SetActive( false );
			this.m_LabelNoLv.GameObject.SetActive( false );
			
			//等級
			m_LabelLv.GameObject.SetActive( true );
			m_LabelLv.Text = _ItemDataNode.m_iLevel.ToString();
			//轉職
			m_LabelJob.GameObject.SetActive( true );
			m_LabelJob.Text = string.Empty;
			// m_strJob is split on commas, and each entry must parse as an int. Numbers 0 to 5
			// pick a name string, and any other number adds an empty name. Example: "1,3" gives
			// the names for 1 and 3 joined by "、".
			string[] _strJobArray = _ItemDataNode.m_strJob.Split(","[0]);
			for(int i = 0; i < _strJobArray.Length; i++)
			{
				if( i != 0 )
				{
					m_LabelJob.Text += "、";
				}
				
				int _iJob = int.Parse(_strJobArray[i]);
				string strMasterName = string.Empty;
				if( _iJob == 0 )
				{
					strMasterName = Game.StringData.GetString(15,26);
				}
				else if( _iJob == 1 )
				{
					strMasterName = Game.StringData.GetString(11,1);
				}
				else if( _iJob == 2 )
				{
					strMasterName = Game.StringData.GetString(11,2);
				}
				else if( _iJob == 3 )
				{
					strMasterName = Game.StringData.GetString(11,3);
				}
				else if( _iJob == 4 )
				{
					strMasterName = Game.StringData.GetString(11,4);
				}
				else if( _iJob == 5 )
				{
					strMasterName = Game.StringData.GetString(15,26);		//5是教學小精靈
				}
				m_LabelJob.Text += strMasterName;
			}
			//消耗品描述, 物品描述, 色子描述
			string _strStrings = string.Empty;
			SkillDataNode _SkillDataNode = null;
			int iTypeID = 0;
			if( m_iPage == 0 || m_iPage == 2 )
			{
				//消耗品
				if( _ItemDataNode.m_iItemType == 0)
				{
					//任務物
					if(_ItemDataNode.m_iUseTime == 1)
					{
						// Use time 1 sets type string 28. Only use type 0 also gets a description:
						// template (15, 29) followed by the item's nonzero stats wrapped in NGUI
						// cyan color markup.
						iTypeID = 28;
						//使用時間  使用方式 一般
						if(_ItemDataNode.m_iUseType == 0)
						{
							_strStrings = Game.StringData.GetString(15, 29);
							_strStrings += "[00FFFF] " + CheckAddType(_ItemDataNode) + "[-]";
							m_LabelItemComment.Text = _strStrings;
						}
					}
					//消耗品
					else if(_ItemDataNode.m_iUseTime == 2)
					{
						// Use time 2 reads the skill given by m_iSkillID. A missing skill logs an
						// error and returns before the type label, price and name are written.
						iTypeID = 30;
						_SkillDataNode = Game.SkillData.GetSkillDataNode(_ItemDataNode.m_iSkillID);
						if(_SkillDataNode == null)
						{
							Debug.LogError("抓不到技能資料 " + _ItemDataNode.m_iSkillID);
							return;
						}
						string _strSkillAll = string.Empty;
						//戰鬥使用
						if(_ItemDataNode.m_iUseType == 1)
						{
							_strStrings = Game.StringData.GetString(15, 31);
							_strSkillAll = "[00FFFF]" + CheckAddType(_SkillDataNode) + "[-]";
							// Template (15, 31) receives the colored skill stat list as argument 0
							// and m_fCDTime as argument 1.
							_strStrings = string.Format(_strStrings, _strSkillAll, _SkillDataNode.m_fCDTime);
						}
						//戰鬥外使用
						else if(_ItemDataNode.m_iUseType == 2)
						{
							_strSkillAll = "[00FFFF]" + CheckAddType(_SkillDataNode) + "[-]";
							//有增加Hp或Mp的技能, 播放數值
							if(_SkillDataNode.m_iHP != 0 || _SkillDataNode.m_iMP != 0)
							{
								_strStrings = Game.StringData.GetString(15, 61);
							}
							//增加能力值的技能, 播放文字
							else
							{
								_strStrings = Game.StringData.GetString(15, 105);
							}
							_strStrings = string.Format(_strStrings, _strSkillAll, _SkillDataNode.m_fEffectTime, _SkillDataNode.m_fCDTime);
						}
						//設定資料
						m_LabelItemComment.Text = _strStrings;
					}
				}
				//物品
				else if( _ItemDataNode.m_iItemType == 1)
				{
					iTypeID = 32;
				}
				//素材
				else if( _ItemDataNode.m_iItemType == 2)
				{
					iTypeID = 34;
				}
				//稀有
				else if( _ItemDataNode.m_iItemType == 3)
				{
					iTypeID = 36;
				}
				//類別
				m_LabelType.Text = Game.StringData.GetString(15, iTypeID);
				//不是消耗品
				if( _ItemDataNode.m_iItemType != 0)
				{
					// For non-consumables the description is the string right after the type
					// string. For example, item type 2 gives type string 34 and description 35.
					m_LabelItemComment.Text = Game.StringData.GetString(15, iTypeID + 1);
				}
			}
			//裝備描述
			else if( m_iPage == 1 )
			{
				//屬性分別設定
				for( int i = 0; i < m_LblAttributesList.Count; i++ )
				{
					// A label whose LabelData index differs from its list position is skipped and
					// keeps its old text.
					if(m_LblAttributesList[i].GetComponent<LabelData>().m_iIndex != i)
						continue;
					if( i == 0 )
					{
						m_LblAttributesList[i].Text = _ItemDataNode.m_iHp.ToString();
					}
					else if( i == 1 )
					{
						m_LblAttributesList[i].Text = _ItemDataNode.m_iMp.ToString();
					}
					else if( i == 2 )
					{
						m_LblAttributesList[i].Text = _ItemDataNode.m_iDef.ToString();
					}
					else if( i == 3 )
					{
						m_LblAttributesList[i].Text = _ItemDataNode.m_iMDef.ToString();
					}
					
				}
				//如果沒技能
				if( _ItemDataNode.m_iSkillID == 0 )
				{
					_strStrings = Game.StringData.GetString(15, 70);
				}
				//技能資訊
				else
				{
					_SkillDataNode = Game.SkillData.GetSkillDataNode( _ItemDataNode.m_iSkillID );
					_strStrings = Game.StringData.GetString(15, 63);
					// The skill type string is offset from 63 by m_iAdditionType, so type 2 reads
					// string 65. The template gets m_fAdditionRate, m_fAdditionTime and that type
					// string as arguments 0, 1 and 2.
					string _strSkillType = Game.StringData.GetString(15,  63 + _SkillDataNode.m_iAdditionType);
					_strStrings = string.Format( _strStrings , _SkillDataNode.m_fAdditionRate, _SkillDataNode.m_fAdditionTime, _strSkillType );
				}
				//設定資料
				this.m_LabelComment.Text = _strStrings;
			}
			
			
			// iCat counts m_CatList entries. When it is nonzero, m_ParamList[iCat - 1] of formula
			// node 17 is added as a percentage and truncated: m_iSaleMoney 100 with parameter 20
			// gives 100 + (int)(100 × 0.2) = 120. ReSetTotalMoney repeats this rule, so the two
			// must stay in step.
			int iCat = PlayerStatus.m_Instance.m_CatList.Count;
			int iSalePrice = _ItemDataNode.m_iSaleMoney;
			//如果是兔子和狗要加成售價
			if(iCat != 0)
			{
				FormulaDataNode _fdn = Game.FormulaData.GetFormulaDataNode(17);
				iSalePrice +=  (int)(iSalePrice * (_fdn.m_ParamList[iCat - 1] / 100.0f));
			}
			
			this.m_LabelMoney.Text = iSalePrice.ToString();
			
			//物品名稱
			this.m_LabelName.Text = _ItemDataNode.m_strName;
			this.m_ItemNameBase.GameObject.SetActive( true );
		}
		
		
		/// <summary>
		/// Concatenates a label string and a value for each nonzero stat, with no separator, and
		/// adds "%" after crit; all-zero stats give an empty string. Example: Hp 50 and Atk 10 give
		/// label 38 + "50" + label 39 + "10".
		/// </summary>
		private string CheckAddType( ItemDataNode _ItemDataNode )
		{
			string _strAll = string.Empty;
			if(_ItemDataNode.m_iHp != 0)
			{
				_strAll += Game.StringData.GetString(15, 38) + _ItemDataNode.m_iHp;
			}
			if(_ItemDataNode.m_iMp != 0)
			{
				_strAll += Game.StringData.GetString(15, 41) + _ItemDataNode.m_iMp;
			}
			if(_ItemDataNode.m_iAtk != 0)
			{
				_strAll += Game.StringData.GetString(15, 39) + _ItemDataNode.m_iAtk;
			}
			if(_ItemDataNode.m_iMAtk != 0)
			{
				_strAll += Game.StringData.GetString(15, 42) + _ItemDataNode.m_iMAtk;
			}
			if(_ItemDataNode.m_iDef != 0)
			{
				_strAll += Game.StringData.GetString(15, 40) + _ItemDataNode.m_iDef;
			}
			if(_ItemDataNode.m_iMDef != 0)
			{
				_strAll += Game.StringData.GetString(15, 43) + _ItemDataNode.m_iMDef;
			}
			if(_ItemDataNode.m_fCrit != 0)
			{
				_strAll += Game.StringData.GetString(15, 44) + _ItemDataNode.m_fCrit + "%";
			}
			return _strAll;
		}
		
		/// <summary>
		/// Same as the item version, except that Atk through crit rate values are followed by "% "
		/// while HP and MP stay plain numbers.
		/// </summary>
		private string CheckAddType( SkillDataNode _SkillDataNode )
		{
			string _strAll = string.Empty;
			if(_SkillDataNode.m_iHP != 0)
			{
				_strAll += Game.StringData.GetString(15, 38) + _SkillDataNode.m_iHP;
			}
			if(_SkillDataNode.m_iMP != 0)
			{
				_strAll += Game.StringData.GetString(15, 41) + _SkillDataNode.m_iMP;
			}
			if(_SkillDataNode.m_iAtk != 0)
			{
				_strAll += Game.StringData.GetString(15, 39) + _SkillDataNode.m_iAtk + "% ";
			}
			if(_SkillDataNode.m_iMAtk != 0)
			{
				_strAll += Game.StringData.GetString(15, 42) + _SkillDataNode.m_iMAtk + "% ";
			}
			if(_SkillDataNode.m_iDef != 0)
			{
				_strAll += Game.StringData.GetString(15, 40) + _SkillDataNode.m_iDef + "% ";
			}
			if(_SkillDataNode.m_iMDef != 0)
			{
				_strAll += Game.StringData.GetString(15, 43) + _SkillDataNode.m_iMDef + "% ";
			}
			if(_SkillDataNode.m_fCritRate != 0)
			{
				_strAll += Game.StringData.GetString(15, 44) + _SkillDataNode.m_fCritRate + "% ";
			}
			return _strAll;
		}

		//設定背包資料
		private void SetBackpackData()
		{
			//抓背包長度
			int _iDataCount = 0;
			if( m_iPage == 0 )
			{
				_iDataCount = m_ItemList.Count;
			}
			else if( m_iPage == 1 )
			{
				_iDataCount = m_EquipList.Count;
			}
			else if( m_iPage == 2 )
			{
				_iDataCount = m_MaterialList.Count;
			}


			//分頁紀錄
			m_iLineCount = _iDataCount / this.m_iItemCount;
			int iResidue = _iDataCount % this.m_iItemCount;
			if(iResidue != 0)
			{
				m_iLineCount++;
			}

			//設定捲軸高度
			this.m_ScrollBar.GetComponent<UIScrollBar>().value = 0.0f;
			
			// With four lines or fewer, the count is raised to 4, dragging is switched off on
			// every row, row object 4 is hidden and wrapping is disabled; 12 entries end up as 4
			// lines. With more, for example 23 entries giving 5 lines, every row is shown and
			// draggable and wrapping is enabled.
			if( m_iLineCount <= 4 )
			{
				m_iLineCount = 4;
				for( int i = 0; i < this.m_BackPackRowNodeList.Count; i++)
				{
					this.m_BackPackRowNodeList[i].m_Row.GetComponent<UIDragScrollView>().enabled = false;
					if( this.m_BackPackRowNodeList[i].m_iIndex == 4)
						this.m_BackPackRowNodeList[i].m_Row.GameObject.SetActive( false );
				}
			}
			else
			{
				for( int i = 0; i < this.m_BackPackRowNodeList.Count; i++)
				{
					this.m_BackPackRowNodeList[i].m_Row.GameObject.SetActive( true );
					this.m_BackPackRowNodeList[i].m_Row.GetComponent<UIDragScrollView>().enabled = true;
				}
			}
			// realIndex runs from 0 down to minIndex, one value per line, so 5 lines give minIndex
			// -4.
			this.m_UIWrapContent.GetComponent<UIWrapContent>().minIndex = -(m_iLineCount - 1);
			if( m_iLineCount <= 4 )
			{
				this.m_UIWrapContent.GetComponent<UIWrapContent>().enabled = false;
			}
			else
			{
				this.m_UIWrapContent.GetComponent<UIWrapContent>().enabled = true;
			}
			
			// Resize runs after minIndex and enabled change, so the scroll bounds follow the new
			// line count.
			this.m_UIWrapContent.GetComponent<UIScrollWrapBounds>().Resize();

			for( int i = 0; i < this.m_BackPackRowNodeList.Count; i++)
			{
				if( m_iLineCount == 4 && i == 4)
					break;
				SetRowData( this.m_BackPackRowNodeList[i].m_Row.GameObject, i );
			}
		}
		
		private void OnInitScrollItem( GameObject go, int wrapIndex, int realIndex)
		{
			int iLineIndex = (-realIndex) + 1;
			for( int i = 0; i < this.m_BackPackRowNodeList.Count; i++ )
			{
				if( m_BackPackRowNodeList[i].m_iIndex != go.GetComponent<BackpackRowData>().m_iIndex )
					continue;
				    
				int iIndex = ( iLineIndex - 1 ) * this.m_iItemCount ;
				
				// Only the cell whose position equals the cursor keeps its select box. All
				// backgrounds are hidden, so SetRowData re-shows only cells that have data, and a
				// short last line shows just its filled cells.
				for( int k = 0; k < m_BackPackRowNodeList[i].m_SelectBoxList.Count; k++)
				{
					m_BackPackRowNodeList[i].m_SelectBoxList[k].GameObject.SetActive( false );
					if(this.m_iBackpackIndex == iIndex + k)
					{
						m_BackPackRowNodeList[i].m_SelectBoxList[k].GameObject.SetActive( true );
					}
				}
				
				for( int k = 0; k < m_BackPackRowNodeList[i].m_ItemBackgroudList.Count; k++)
				{
					m_BackPackRowNodeList[i].m_ItemBackgroudList[k].GameObject.SetActive( false );
				}

			}
			
			SetRowData( go, iLineIndex - 1 );
		}
		
		//抓背包資料
		private void SetRowData(GameObject go, int iLineIndex)
		{
			// Finds the row node matching go and fills its five cells. Each cell's position is
			// line × 5 + column; cells at or past the page's count are left untouched, and the
			// rest map through the page list to a backpack or equipment entry.
			int _iRowIndex = go.GetComponent<BackpackRowData>().m_iIndex;
			//抓背包長度
			int _iDataCount = 0;
			if( m_iPage == 0 )
			{
				_iDataCount = m_ItemList.Count;
			}
			else if( m_iPage == 1 )
			{
				_iDataCount = m_EquipList.Count;
			}
			else if( m_iPage == 2 )
			{
				_iDataCount = m_MaterialList.Count;
			}


			for( int i = 0; i < m_BackPackRowNodeList.Count; i++ )
			{
				if( m_BackPackRowNodeList[i].m_iIndex != _iRowIndex )
					continue;
				int _iBackpack;
				for( int j = 0; j < this.m_iItemCount; j++ )
				{
					_iBackpack = ( iLineIndex ) * this.m_iItemCount + j;
					if( _iBackpack < _iDataCount )
					{						
						BackpackNode _BackpackNode = null;
						int _iIndex = 0;
						if( m_iPage == 0 || m_iPage == 2 )
						{
							if( m_iPage == 0 )
							{
								_iIndex = m_ItemList[_iBackpack];
							}
							else if( m_iPage == 2 )
							{
								_iIndex = m_MaterialList[_iBackpack];
							}
							_BackpackNode = PlayerStatus.m_Instance.m_BackpackList[_iIndex];
						}
						else if( m_iPage == 1 )
						{
							_iIndex = m_EquipList[_iBackpack];
							_BackpackNode = PlayerStatus.m_Instance.m_EquippackList[_iIndex];
						}
						
						//抓不到物品
						if( _BackpackNode == null )
						{
							if( m_iPage == 0 )
							{
								Debug.LogError("抓不到背包資料" + _iBackpack );
							}
							if( m_iPage == 1 )
							{
								Debug.LogError("抓不到裝備背包資料" + _iBackpack );
							}
						}
						else
						{
							//格子提示板------------
							int iIndex = 0;
							for( iIndex = 0; iIndex < m_BackPackRowNodeList[i].m_ItemBackgroudList.Count; iIndex++ )
							{
								if(m_BackPackRowNodeList[i].m_ItemBackgroudList[iIndex].GetComponent<RowData>().m_iIndex == j)
								{
									//是否顯示格子提示板
									m_BackPackRowNodeList[i].m_ItemBackgroudList[iIndex].GameObject.SetActive( true );
									// The background stores the filtered position, which
									// ItemBackgroudOnClick copies into m_iBackpackIndex.
									m_BackPackRowNodeList[i].m_ItemBackgroudList[iIndex].GetComponent<RowData>().m_iBackpack = _iBackpack;
									//鎖住捲動UI
									if( m_iLineCount == 4 )
									{
										// With exactly four lines, cell dragging is off so the
										// grid cannot scroll.
										m_BackPackRowNodeList[i].m_ItemBackgroudList[iIndex].GetComponent<UIDragScrollView>().enabled = false;
									}
									else
									{
										m_BackPackRowNodeList[i].m_ItemBackgroudList[iIndex].GetComponent<UIDragScrollView>().enabled = true;
									}
									break;
								}
							}
							//格子物品icon------------
							for(iIndex = 0; iIndex < m_BackPackRowNodeList[i].m_ItemIconList.Count; iIndex++ )
							{
								if(m_BackPackRowNodeList[i].m_ItemIconList[iIndex].GetComponent<RowData>().m_iIndex == j)
								{
									m_BackPackRowNodeList[i].m_ItemIconList[iIndex].GetComponent<RowData>().m_iBackpack = _iBackpack;
									//物品icon
									Texture _Item = Game.AssetBundle.Load("Item", _BackpackNode.m_ItemDataNode.m_strIConID ) as Texture;
									if( _Item != null )
									{
										m_BackPackRowNodeList[i].m_ItemIconList[iIndex].GetComponent<UITexture>().mainTexture = _Item;
									}
						    		break;
								}
							}
							//格子左下角是否顯示已裝備圖
							for(iIndex = 0; iIndex < m_BackPackRowNodeList[i].m_WearingImageList.Count; iIndex++ )
							{
								if(m_BackPackRowNodeList[i].m_WearingImageList[iIndex].GetComponent<RowData>().m_iIndex == j)
								{
									m_BackPackRowNodeList[i].m_WearingImageList[iIndex].GetComponent<RowData>().m_iBackpack = _iBackpack;
									bool bState = false;
									// The wearing mark uses CheckItem on page 0 and a non-empty
									// CheckEquip string on page 1; on page 2 it is always off.
									if(m_iPage == 0)
									{
										bState = PlayerStatus.m_Instance.CheckItem( _iIndex );
									}
									else if( m_iPage == 1 )
									{
										//就算沒件相同的件會跑到相同件的狀態(ex:戒子...)
										if(  !PlayerStatus.m_Instance.CheckEquip( _iIndex ).Equals( string.Empty ) )
										{
											bState = true;
										}
									}
									if( bState )
									{
										m_BackPackRowNodeList[i].m_WearingImageList[iIndex].GameObject.SetActive( true );
									}
									else
									{
										m_BackPackRowNodeList[i].m_WearingImageList[iIndex].GameObject.SetActive( false );
									}
								}
							}
							//格子選取狀態
							for(iIndex = 0; iIndex < m_BackPackRowNodeList[i].m_LvImageList.Count; iIndex++ )
							{
								if(m_BackPackRowNodeList[i].m_LvImageList[iIndex].GetComponent<RowData>().m_iIndex == j)
								{
									m_BackPackRowNodeList[i].m_LvImageList[iIndex].GetComponent<RowData>().m_iBackpack = _iBackpack;
									//初始值關閉
									if(CheckSelect(_iBackpack))
									{
										m_BackPackRowNodeList[i].m_LvImageList[iIndex].GameObject.SetActive( true );
									}
									else
									{
										m_BackPackRowNodeList[i].m_LvImageList[iIndex].GameObject.SetActive( false );
									}
									break;
								}
							}
							//格子個數
							for(iIndex = 0; iIndex < m_BackPackRowNodeList[i].m_LabelCountList.Count; iIndex++ )
							{
								//裝備不使用
								if( m_iPage == 1 )
								{
									m_BackPackRowNodeList[i].m_LabelCountList[iIndex].GameObject.SetActive( false );
								}
								else
								{
									if(m_BackPackRowNodeList[i].m_LabelCountList[iIndex].GetComponent<RowData>().m_iIndex == j)
									{
										//設定格子個數
										m_BackPackRowNodeList[i].m_LabelCountList[iIndex].GameObject.SetActive( true );
										m_BackPackRowNodeList[i].m_LabelCountList[iIndex].GetComponent<RowData>().m_iBackpack = _iIndex;
										m_BackPackRowNodeList[i].m_LabelCountList[iIndex].Text = _BackpackNode.m_iAmount.ToString();
										break;
									}
								}
							}
						}
					}
				}
			}
		}

		//檢查該格子是否被選過
		private bool CheckSelect(int iIndex)
		{
			// True only for a pending sale on the current page at this position; the same position
			// on another page does not count.
			for(int i = 0; i < m_SelectIndexList.Count; i++)
			{
				if( this.m_iPage == m_SelectIndexList[i].m_iPage && m_SelectIndexList[i].m_iIndex == iIndex )
				{
					return true;
				}
			}
			return false;
		}
		//檢查該格子是否有改變數量
		private SellNode CheckChange( int iIndex )
		{
			// Returns the pending node itself so the caller can change its amount in place;
			// returns null when none matches.
			for(int i = 0; i < m_SelectIndexList.Count; i++)
			{
				if( this.m_iPage == m_SelectIndexList[i].m_iPage && m_SelectIndexList[i].m_iIndex == iIndex )
				{
					return m_SelectIndexList[i];
				}
			}
			return null;
		}
		
		//移動捲軸後，重設出售標提示為關閉
		private void ReSetSelectImageVisible()
		{
			// Recomputes every pending-sale mark from the position stored on it, using the current
			// page.
			for( int i = 0; i < m_BackPackRowNodeList.Count; i++ )
			{
				for( int j = 0; j < m_BackPackRowNodeList[i].m_LvImageList.Count; j++ )
				{
					//關閉
					m_BackPackRowNodeList[i].m_LvImageList[j].GameObject.SetActive( false );
					//如果該格子有被選中, 則開啟出售標提示
					if( CheckSelect( m_BackPackRowNodeList[i].m_LvImageList[j].GetComponent<RowData>().m_iBackpack ) )
					{
						m_BackPackRowNodeList[i].m_LvImageList[j].GameObject.SetActive( true );
					}
				}
			}
		}
		
		//重設格子背景
		private void ReSetItemBackgroud()
		{
			for( int i = 0; i < m_BackPackRowNodeList.Count; i++ )
			{
				for( int j = 0; j < m_BackPackRowNodeList[i].m_ItemBackgroudList.Count; j++ )
				{
					// Each background's stored position goes back to 0 and stays hidden until
					// SetRowData shows it again.
					m_BackPackRowNodeList[i].m_ItemBackgroudList[j].GetComponent<RowData>().m_iBackpack = 0;
					m_BackPackRowNodeList[i].m_ItemBackgroudList[j].GameObject.SetActive( false );
				}
			}
		}
		
		private void ReSelectItemBase()
		{
			//重設選取圖
			for(int i = 0; i < m_SelectItemNodeList.Count; i++)
			{
				// Hides all eight slots; SetSelectItemData re-shows only the first
				// m_SelectIndexList.Count of them.
				m_SelectItemNodeList[i].m_SelectItemBase.GameObject.SetActive( false );
			}
		}
		
		//背景按鈕
		private void ItemBackgroudOnClick( GameObject go )
		{
			if( Input.touchCount > 1 )
				return;
			
			// Copies the cell's position, row node and column into the cursor fields. Then every
			// select box is cleared and SetSelectData lights the new one and refreshes attributes
			// and the unit price.
			this.m_iBackpackIndex = go.GetComponent<RowData>().m_iBackpack;
			this.m_iRowIndex = go.GetComponent<RowData>().m_iRow;
			this.m_iGridIndex = go.GetComponent<RowData>().m_iIndex;
			
			//移動格子上的選取狀態
			ReSetSelectBoxVisible();
			//設定格子欄位資料
			SetSelectData();
		}

		//背景參考按鈕, 按兩下顯示詳細
		private void ItemBackgroudOnDoubleClick( GameObject go )
		{
			// Acts on the cursor the single click set, not on go itself; it plays the group's
			// sound, then runs CheckShowEnter.
			this.m_Group.GetComponent<AudioSource>().Play();
			
			//檢查詳細顯示
			CheckShowEnter();
		}
		
		//設定格子物品資料
		private void SetSelectData()
		{
			//設定格子黃框位置
			for(int i = 0; i < m_BackPackRowNodeList.Count; i++)
			{
				// Lights the box whose row node index equals m_iRowIndex and whose RowData column
				// equals m_iGridIndex, then calls SetAttributes.
				if(this.m_iRowIndex != m_BackPackRowNodeList[i].m_iIndex)
					continue;
				for(int j = 0; j < m_BackPackRowNodeList[i].m_SelectBoxList.Count; j++)
				{
					if(m_BackPackRowNodeList[i].m_SelectBoxList[j].GetComponent<RowData>().m_iIndex != this.m_iGridIndex)
						continue;
					m_BackPackRowNodeList[i].m_SelectBoxList[j].GameObject.SetActive( true );
					break;
				}
			}
			
			//設定物品屬性資料
			SetAttributes();
		}
		
		//重置格子黃框位置
		private void ReSetSelectBoxVisible()
		{
			//設定格子黃框位置
			for(int i = 0; i < m_BackPackRowNodeList.Count; i++)
			{
				for(int j = 0; j < m_BackPackRowNodeList[i].m_SelectBoxList.Count; j++)
				{
					m_BackPackRowNodeList[i].m_SelectBoxList[j].GameObject.SetActive( false );
				}
			}
		}
		
		//重設選取物品資料
		private void SetSelectItemData()
		{
			// Slot i shows pending sale i, mapped through its own page's list on each call. Slots
			// past the count are left untouched, which is why callers hide all slots first.
			for( int i = 0; i < m_SelectIndexList.Count; i++ )
			{
				int iBackpackIndex = 0;
				BackpackNode _BackpackNode = null;
				if( m_SelectIndexList[i].m_iPage == 1 )		//裝備
				{
					iBackpackIndex = m_EquipList[m_SelectIndexList[i].m_iIndex];
					_BackpackNode = PlayerStatus.m_Instance.m_EquippackList[iBackpackIndex];
				}
				else
				{
					if( m_SelectIndexList[i].m_iPage == 0 )		//消耗品
					{
						iBackpackIndex = m_ItemList[m_SelectIndexList[i].m_iIndex];
					}
					else if( m_SelectIndexList[i].m_iPage == 2 )		//素材(色子)
					{
						iBackpackIndex = m_MaterialList[m_SelectIndexList[i].m_iIndex];
					}
					_BackpackNode = PlayerStatus.m_Instance.m_BackpackList[iBackpackIndex];
				}
				
				//設定選取背包格子
				m_SelectItemNodeList[i].m_SelectItemBase.GameObject.SetActive( true );
				//物品數量
				m_SelectItemNodeList[i].m_LabelAmount.Text = m_SelectIndexList[i].m_iAmount.ToString();
				//物品icon
				Texture _Item = Game.AssetBundle.Load("Item", _BackpackNode.m_ItemDataNode.m_strIConID ) as Texture;
				if( _Item != null )
				{
					m_SelectItemNodeList[i].m_SelectItemIcon.GetComponent<UITexture>().mainTexture = _Item;
				}
			}
		}
		
		//選取背包格子-背景按鈕, 按兩下取消物品顯示
		private void SelectItemBaseOnDoubleClick( GameObject go )
		{
			if( Input.touchCount > 1 )
				return;
			
			this.m_Group.GetComponent<AudioSource>().Play();
			
			//移除選取物品
			int iIndex = go.GetComponent<ImageData>().m_iIndex;
			// The slot index is the list position. RemoveAt shifts later sales down one slot, so
			// every slot is hidden and redrawn, and the total and marks are recomputed.
			m_SelectIndexList.RemoveAt( iIndex );
			ReSelectItemBase();	
			//設定選取資料
			SetSelectItemData();
			//重設總金額
			ReSetTotalMoney();
			//重設背包提示勾勾
			ReSetSelectImageVisible();
			//設定出售按鈕是否顯示
			CheckBtnSellVisible();
		}
		
		//檢查顯示數量介面
		private void CheckShowEnter()
		{
			if( Input.touchCount > 1 )
				return;
			
			//如果選中件數超過上限(8件)
			if( this.m_SelectIndexList.Count == this.m_iMaxSellCount )
			{
				// The limit is checked first: with eight pending sales, a single-button notice
				// appears, even when the cursor item is already pending.
				string _strTipMsg = Game.StringData.GetString( 15, 77 );
				OpenTip( 0, _strTipMsg );
				return;
			}
			bool bState = false;
			int iBackpackIndex = 0;
			
			if( m_iPage == 0 || m_iPage == 2 )		//如果是消耗品 或 色子
			{
				if( m_iPage == 0 )					//消耗品
				{
					iBackpackIndex = m_ItemList[m_iBackpackIndex];
				}
				else if( m_iPage == 2 )				//色子
				{
					iBackpackIndex = m_MaterialList[m_iBackpackIndex];
				}
				// Pages 0 and 2 block the sale when CheckItem is true for the backpack index; page
				// 1 blocks when CheckEquip returns a non-empty string. A blocked sale shows notice
				// (15, 79).
				bState = PlayerStatus.m_Instance.CheckItem( iBackpackIndex );
			}
			else if( m_iPage == 1 )					//裝備
			{
				iBackpackIndex = m_EquipList[m_iBackpackIndex];
				
				//就算沒件相同的件會跑到相同件的狀態(ex:戒子...)
				if(  !PlayerStatus.m_Instance.CheckEquip( iBackpackIndex ).Equals( string.Empty ) )
				{
					bState = true;
				}
			}
			//如果被裝備或賣過, 就不能賣
			if( bState == true )
			{
				string _strTipMsg = Game.StringData.GetString( 15, 79 );
				OpenTip( 0, _strTipMsg );
				return;
			}
			
			//如果是消耗品 或 色子
			if( m_iPage == 0 || m_iPage == 2 )
			{
				//檢查該格子選中數量
				m_iAmount = 1;
				
				//開啟選取數量Group
				this.m_EnterGroup.GameObject.SetActive( true );
				// The picker starts at 1, and its money label is amount × unit price, for example
				// 1 × 120 = 120. The pending sale is created only when OK is released.
				this.m_LabelAmount.Text = this.m_iAmount.ToString();
				
				this.m_LabelFocusMoney.Text = (this.m_iAmount * this.m_iFouseMoney).ToString();
				
				string _iconID = PlayerStatus.m_Instance.m_BackpackList[iBackpackIndex].m_ItemDataNode.m_strIConID;
				Texture _Item = Game.AssetBundle.Load("Item", _iconID ) as Texture;
				if( _Item != null )
				{
					m_FocusIcon.GetComponent<UITexture>().mainTexture = _Item;
				}
			}
			//如果是裝備
			else if( m_iPage == 1 )
			{
				// Equipment already pending returns without a notice. Otherwise it is added at
				// once with amount 1, without the picker.
				bState = CheckSelect( m_iBackpackIndex );
				if(bState == true)
					return;
					
				m_iAmount = 1;
				//檢查該格子是否被選過
				SellNode _SellNode = new SellNode();
				_SellNode.m_iAmount = this.m_iAmount;
				_SellNode.m_iPage = this.m_iPage;
				_SellNode.m_iIndex = m_iBackpackIndex;
				m_SelectIndexList.Add( _SellNode );
				
				//重設背包提示勾勾
				ReSetSelectImageVisible();
				//設定選取資料
				SetSelectItemData();
				//重設總金額
				ReSetTotalMoney();
				//設定出售按鈕是否顯示
				CheckBtnSellVisible();
			}
		}
		
		//出售按鈕
		private void BtnSellOnClick( GameObject go )
		{
			if( Input.touchCount > 1 )
				return;
			//開啟警語視窗
			string _strTipMsg = Game.StringData.GetString( 15, 78 );
			// The confirmation text gets the current total as argument 0 and uses the yes/no
			// layout.
			_strTipMsg = string.Format( _strTipMsg, m_iTotalMoney );
			OpenTip( 1, _strTipMsg );
		}		
		
		//結束按鈕
		private void BtnReturnOnClick( GameObject go )
		{
			if( Input.touchCount > 1 )
				return;
			
			AndroidBreak();
		}
		
		/// <summary>
		/// Closes the panel and undoes Show. It clears the open UI name, releases the touch lock,
		/// drops all pending sales and the total, saves and frees control. Among objects tagged
		/// cForm, it shows cFormControl and cFormSystem and hides cFormCity.
		/// </summary>
		public void AndroidBreak()
		{
			PlayerStatus.m_Instance.m_strOpenUIName = string.Empty;
			
			GameGlobal.m_bCantTouchOpenUI = false;
			
			this.m_Group.GameObject.SetActive( false );
			this.m_SelectIndexList.Clear();
			this.m_iTotalMoney = 0;
			//開啟SaveLoad
			StartCoroutine(SaveData());
			
			GameGlobal.m_bUncontrollable = false;
			
			GameObject[] _Form = GameObject.FindGameObjectsWithTag("cForm");
			for(int i = 0; i < _Form.Length; i++)
			{
				if(_Form[i].name.Equals("cFormControl"))
				{
					_Form[i].GetComponent<UIControl>().Show();
				}
				
				if(_Form[i].name.Equals("cFormSystem"))
				{
					_Form[i].GetComponent<UISystem>().Show();
				}
				
				if(_Form[i].name.Equals("cFormCity"))
				{
					_Form[i].GetComponent<UICity>().Hide();
				}
			}
		}
		
		//SaveLoad
		private System.Collections.IEnumerator SaveData()
		{
			// The four saves run in this order as soon as the coroutine starts, since they all
			// come before its only yield.
			CSaveLoadData.SaveBasisData();
			CSaveLoadData.SaveBackpackData();
			CSaveLoadData.SaveEquippackData();
			CSaveLoadData.SaveCharacterData();
			yield return null;
		}
		
		//重設總賣出金額
		private void ReSetTotalMoney()
		{
			// Recomputes the total from scratch, adding the bonus price times the amount for each
			// pending sale: 120 × 3 + 50 × 1 = 410. An empty list gives 0, and the label shows
			// "0".
			m_iTotalMoney = 0;
			for( int i = 0; i < m_SelectIndexList.Count; i++ )
			{
				ItemDataNode _ItemDataNode = null;
				int iBackpackIndex = 0;
				if( m_SelectIndexList[i].m_iPage == 1 )		//裝備
				{
					iBackpackIndex = m_EquipList[m_SelectIndexList[i].m_iIndex];
					_ItemDataNode = PlayerStatus.m_Instance.m_EquippackList[iBackpackIndex].m_ItemDataNode;
				}
				else
				{
					if( m_SelectIndexList[i].m_iPage == 0 )		//消耗品
					{
						iBackpackIndex = m_ItemList[m_SelectIndexList[i].m_iIndex];
					}
					else if( m_SelectIndexList[i].m_iPage == 2 )		//素材(色子)
					{
						iBackpackIndex = m_MaterialList[m_SelectIndexList[i].m_iIndex];
					}
					_ItemDataNode = PlayerStatus.m_Instance.m_BackpackList[iBackpackIndex].m_ItemDataNode;
				}
				
				int iCat = PlayerStatus.m_Instance.m_CatList.Count;
				int iSalePrice = _ItemDataNode.m_iSaleMoney;
				//如果是兔子和狗要加成售價
				if(iCat != 0)
				{
					FormulaDataNode _fdn = Game.FormulaData.GetFormulaDataNode(17);
					iSalePrice +=  (int)(iSalePrice * (_fdn.m_ParamList[iCat - 1] / 100.0f));
				}
				
				m_iTotalMoney += (iSalePrice * m_SelectIndexList[i].m_iAmount);
			}

			this.m_LabelTotal.Text = m_iTotalMoney.ToString();
		}
		
		//關閉數量選擇
		private void BtnCloseOnClick( GameObject go )
		{
			if( Input.touchCount > 1 )
				return;
			// Closing the picker discards the chosen amount; no pending sale is added or changed.
			this.m_EnterGroup.GameObject.SetActive( false );
		}

		private void BtnOKOnPress( GameObject go, bool state )
		{
			if( Input.touchCount > 1 )
				return;
			// Press only shows the down image; the work happens on release.
			if( state )
			{
				this.m_BtnOKDown.GameObject.SetActive( true );
			}
			else
			{
				this.m_BtnOKDown.GameObject.SetActive( false );
				//關閉選擇數量視窗
				this.m_EnterGroup.GameObject.SetActive( false );
				
				//設定出售數量, 先抓物品枚舉
				int iIndex = 0;
				if( m_iPage == 0 )
				{
					iIndex = m_ItemList[m_iBackpackIndex];
				}
				else if( m_iPage == 1 )
				{
					iIndex = m_EquipList[m_iBackpackIndex];
				}
				else if( m_iPage == 2 )
				{
					iIndex = m_MaterialList[m_iBackpackIndex];
				}
				//抓該物品
				SellNode _SellNode = CheckChange( m_iBackpackIndex );

				//如果該物品在已選中物品資料裡
				if( _SellNode != null )
				{
					_SellNode.m_iAmount = m_iAmount;
				}
				else
				{
					_SellNode = new SellNode();
					_SellNode.m_iAmount = m_iAmount;
					_SellNode.m_iPage = m_iPage;
					_SellNode.m_iIndex = m_iBackpackIndex;
					m_SelectIndexList.Add( _SellNode );
					
					//重設選取圖
					ReSetSelectImageVisible();
				}
				
				//設定選取物品
				SetSelectItemData();
				//重設總金額
				ReSetTotalMoney();
				//設定出售按鈕是否顯示
				CheckBtnSellVisible();
			}
		}
		//減少物品數量event
		private void BtnLessOnPress( GameObject go, bool state )
		{
			if( Input.touchCount > 1 )
				return;
			if( state )
			{
				this.m_BtnLessEffect.GameObject.SetActive( true );
				m_bLessDown = true;
				// Press steps once immediately, clamped at 1, and starts the hold timer that
				// Update reads. Release stops the hold and restores the 0.5 s delay.
				m_iAmount--;
				if( m_iAmount <= 0 )
				{
					m_iAmount = 1;
				}
				this.m_LabelAmount.Text = m_iAmount.ToString();
				m_fNowTime = Time.time;
				
				this.m_LabelFocusMoney.Text = (this.m_iAmount * this.m_iFouseMoney).ToString();
			}
			else
			{
				this.m_BtnLessEffect.GameObject.SetActive( false );
				m_bLessDown = false;
				m_fAddTime = 0.5f;
			}
		}
		//增加物品數量event
		private void BtnAddAmountOnPress( GameObject go, bool state )
		{
			if( Input.touchCount > 1 )
				return;
			if( state )
			{
				this.m_BtnAddEffect.GameObject.SetActive( true );
				m_bAddDown = true;
				m_iAmount++;
				
				int iBackpackIndex = 0;
				
				if( m_iPage == 0 )
				{
					iBackpackIndex = m_ItemList[m_iBackpackIndex];
				}
				else if( m_iPage == 2 )
				{
					iBackpackIndex = m_MaterialList[m_iBackpackIndex];
				}
				// The maximum is the stack amount of the backpack entry; this call also sets
				// m_iMaxAmount, which Update clamps to. With a stack of 3, pressing at amount 3
				// keeps 3.
				m_iMaxAmount = PlayerStatus.m_Instance.m_BackpackList[iBackpackIndex].m_iAmount;
				if( m_iAmount > m_iMaxAmount )
				{
					m_iAmount = m_iMaxAmount;
				}
				
				this.m_LabelAmount.Text = m_iAmount.ToString();
				m_fNowTime = Time.time;
				
				this.m_LabelFocusMoney.Text = (this.m_iAmount * this.m_iFouseMoney).ToString();
			}
			else
			{
				this.m_BtnAddEffect.GameObject.SetActive( false );
				m_bAddDown = false;
				m_fAddTime = 0.5f;
			}
		}
		//物品數量歸一event
		private void BtnMinOnPress( GameObject go, bool state )
		{
			if( Input.touchCount > 1 )
				return;
			if( state )
			{
				this.m_BtnMinEffect.GameObject.SetActive( true );
			}
			else
			{
				this.m_BtnMinEffect.GameObject.SetActive( false );
				//數量歸一
				m_iAmount = 1;
				this.m_LabelAmount.Text = m_iAmount.ToString();
				this.m_LabelFocusMoney.Text = (this.m_iAmount * this.m_iFouseMoney).ToString();
			}
		}
		//增加物品數量最大event
		private void BtnMaxOnPress( GameObject go, bool state )
		{
			if( Input.touchCount > 1 )
				return;
			if( state )
			{
				this.m_BtnMaxEffect.GameObject.SetActive( true );
			}
			else
			{
				this.m_BtnMaxEffect.GameObject.SetActive( false );
				//抓背包資料
				int iBackpackIndex = 0;
				if( m_iPage == 0 )
				{
					iBackpackIndex = m_ItemList[m_iBackpackIndex];
				}
				else if( m_iPage == 2 )
				{
					iBackpackIndex = m_MaterialList[m_iBackpackIndex];
				}
				//設定出售數量
				BackpackNode _BackpackNode = PlayerStatus.m_Instance.m_BackpackList[iBackpackIndex];
				// On release the amount becomes the whole stack of the backpack entry under the
				// cursor.
				m_iAmount = _BackpackNode.m_iAmount;
				
				this.m_LabelAmount.Text = m_iAmount.ToString();
				this.m_LabelFocusMoney.Text = (this.m_iAmount * this.m_iFouseMoney).ToString();
			}
		}
		//開啟出售警語視窗
		private void OpenTip( int iType, string strMsg )
		{
			// Type 0 shows only BtnYes2 for notices, and type 1 shows BtnNo and BtnYes for the
			// sale confirmation; any other type leaves the buttons as they were.
			this.m_TooltipGroup.GameObject.SetActive( true );
			//出售警語
			if( iType == 0 )
			{
				this.m_BtnNo.GameObject.SetActive( false );
				this.m_BtnYes.GameObject.SetActive( false );
				this.m_BtnYes2.GameObject.SetActive( true );
			}
			//出售確認
			else if( iType == 1 )
			{
				this.m_BtnNo.GameObject.SetActive( true );
				this.m_BtnYes.GameObject.SetActive( true );
				this.m_BtnYes2.GameObject.SetActive( false );
			}
			
			this.m_LabelTip.Text = strMsg;
		}
		
		private void BtnNoOnPress( GameObject go, bool state )
		{
			if( Input.touchCount > 1 )
				return;
			if( state )
			{
				this.m_BtnNoDown.GameObject.SetActive( true );
			}
			else
			{
				// Release closes the confirmation without selling anything.
				this.m_TooltipGroup.GameObject.SetActive( false );
				this.m_BtnNoDown.GameObject.SetActive( false );
			}
		}
		private void BtnYesOnPress( GameObject go, bool state )
		{
			if( Input.touchCount > 1 )
				return;
			if( state )
			{
				this.m_BtnYesDown.GameObject.SetActive( true );
			}
			else
			{
				//出售確認被點選YES
				this.m_TooltipGroup.GameObject.SetActive( false );
				this.m_BtnYesDown.GameObject.SetActive( false );
				
				//取得所賣的總金額
				PlayerStatus.m_Instance.AddMoney( m_iTotalMoney );
				m_iTotalMoney = 0;
				
				//刪除物品
				int iBackpackIndex = 0;
				for( int i = 0; i < m_SelectIndexList.Count; i++ )
				{
					//移除背包物品
					if( m_SelectIndexList[i].m_iPage == 0 || m_SelectIndexList[i].m_iPage == 2 )
					{
						int iID = 0;
						//消耗品
						if( m_SelectIndexList[i].m_iPage == 0 )
						{
							iBackpackIndex = m_ItemList[m_SelectIndexList[i].m_iIndex];
						}
						//color
						else
						{
							iBackpackIndex = m_MaterialList[m_SelectIndexList[i].m_iIndex];
						}
						iID = PlayerStatus.m_Instance.m_BackpackList[iBackpackIndex].m_ItemDataNode.m_iID;
						//賣出後現在已有物品, 如果已經全賣光了, 重設編號
						int iNowAmount = PlayerStatus.m_Instance.GetItemAmount( iID );
						PlayerStatus.m_Instance.LessItemByIndex( iBackpackIndex, m_SelectIndexList[i].m_iAmount );
						if(iNowAmount == m_SelectIndexList[i].m_iAmount)
						{
							ReSetItemIndex( iBackpackIndex );
						}
					}
					
					//移除裝備物品
					else if( m_SelectIndexList[i].m_iPage == 1 )
					{
						// Sold equipment always goes through ReMoveEquip followed by
						// ReSetEquipIndex.
						iBackpackIndex = m_EquipList[m_SelectIndexList[i].m_iIndex];
						PlayerStatus.m_Instance.ReMoveEquip( iBackpackIndex );
						ReSetEquipIndex( iBackpackIndex );
					}
				}
				//重設選取資料
				m_SelectIndexList.Clear();
				//重設選取物品
				ReSelectItemBase();
				ReSetTotalMoney();
				//重新設定背包消耗品 or 背包裝備 物品列表
				int _iPage = m_iPage;
				// Setting -1 makes SetPageData redraw the current page from the lists SetSellData
				// has just rebuilt.
				m_iPage = -1;
				SetSellData();
				SetPageData( _iPage );
			}
		}
		//順移裝備等級結構
		private void ReSetEquipIndex( int iIndex )
		{
			// For each pending equipment sale whose mapped index lies above iIndex, decrements
			// that mapped index in m_EquipList, matching a list that no longer holds the entry at
			// iIndex. Selections mapped to 2 and 5 become 2 and 4 after removing 2.
			for( int i = 0; i < m_SelectIndexList.Count; i++ )
			{
				if( m_SelectIndexList[i].m_iPage == 1 )
				{
					if( m_EquipList[m_SelectIndexList[i].m_iIndex] > iIndex  )
					{
						m_EquipList[m_SelectIndexList[i].m_iIndex]--;
					}
				}
			}
		}
		//順移道具等級結構
		private void ReSetItemIndex( int iIndex )
		{
			// Same adjustment for pages 0 and 2. Both m_ItemList and m_MaterialList index
			// m_BackpackList, so removing one backpack entry shifts both.
			for( int i = 0; i < m_SelectIndexList.Count; i++ )
			{
				//消耗品
				if( m_SelectIndexList[i].m_iPage == 0 )
				{
					if( m_ItemList[m_SelectIndexList[i].m_iIndex] > iIndex  )
					{
						m_ItemList[m_SelectIndexList[i].m_iIndex]--;
					}
				}
				//素材
				else if( m_SelectIndexList[i].m_iPage == 2 )
				{
					if( m_MaterialList[m_SelectIndexList[i].m_iIndex] > iIndex  )
					{
						m_MaterialList[m_SelectIndexList[i].m_iIndex]--;
					}
				}
			}
		}

		private void BtnYes2OnPress( GameObject go, bool state )
		{
			if( Input.touchCount > 1 )
				return;
			if( state )
			{
				this.m_BtnYes2Down.GameObject.SetActive( true );
			}
			else
			{
				// Release closes the single-button notice.
				this.m_TooltipGroup.GameObject.SetActive( false );
				this.m_BtnYes2Down.GameObject.SetActive( false );
			}
		}
		
		void OnDestroy()
		{
			// Drops the texture references held by the focus icon, every grid icon and every
			// selection icon.
			m_FocusIcon.Texture = null;
			for(int i = 0; i < m_BackPackRowNodeList.Count; i++)
			{
				for(int k = 0; k < m_BackPackRowNodeList[i].m_ItemIconList.Count; k++)
				{
					m_BackPackRowNodeList[i].m_ItemIconList[k].Texture = null;
				}
			}
			for(int i = 0; i < m_SelectItemNodeList.Count; i++)
			{
				m_SelectItemNodeList[i].m_SelectItemIcon.Texture = null;
			}
		}
		
		void Update()
		{
			//增加物品數量 按鈕按越久, increase數量會加越快
			if( m_bAddDown && (Time.time - m_fNowTime >= m_fAddTime) )
			{
				// Hold repeat: after the first step, a step fires once m_fAddTime has passed, and
				// each step shrinks the delay by 5 × deltaTime down to 0. At 60 fps this runs 0.5,
				// 0.417, 0.333 and so on, reaching one step per frame after six repeats.
				m_fNowTime = Time.time;
				m_fAddTime = m_fAddTime - (5.0f * Time.deltaTime) > 0.0f ? m_fAddTime - (5.0f * Time.deltaTime) : 0.0f ;
				m_iAmount++;
				// Adding stops at m_iMaxAmount and clears the flag, so the hold ends there.
				if( m_iAmount > m_iMaxAmount )
				{
					m_iAmount = m_iMaxAmount;
					m_bAddDown = false;
				}
				
				this.m_LabelAmount.Text = m_iAmount.ToString();
				this.m_LabelFocusMoney.Text = (this.m_iAmount * this.m_iFouseMoney).ToString();
			}
			
			if( m_bLessDown && (Time.time - m_fNowTime >= m_fAddTime) )
			{
				m_fNowTime = Time.time;
				m_fAddTime = m_fAddTime - (5.0f * Time.deltaTime) > 0.0f ? m_fAddTime - (5.0f * Time.deltaTime) : 0.0f ;
				m_iAmount--;
				// Going below 1 resets the amount to 1 and stops the hold.
				if( m_iAmount <= 0 )
				{
					m_bLessDown = false;
					m_iAmount = 1;
				}
				
				this.m_LabelAmount.Text = m_iAmount.ToString();
				this.m_LabelFocusMoney.Text = (this.m_iAmount * this.m_iFouseMoney).ToString();
			}
		}
	}
}
