/*
 * Runs an in-game shop panel with up to three tabs. It filters a store's catalogue by the player's
 * building level into three page lists and lays them out five per row in a recycled, scrollable
 * grid. The player collects purchases into a cart for each tab, holding at most eight entries,
 * before paying. Show builds the lists and opens page 0, and tab clicks go through SetPageData,
 * which resets the selection and redraws grid, cart and details. A click selects a cell; a double
 * click either opens a quantity dialog or adds one unit at once. The confirm prompt's yes button
 * charges regular money or the m_iSpecialID item and grants the goods.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace OBRERIX.CW.UI
{
    /// <summary>
    /// A shop layer that gets its widgets by name through AssignControl. Store type 0 shows two
    /// tabs and lets each cart entry carry a quantity. Store type 1 sells equipment on pages 0 and
    /// 1, one unit per entry, and stackable items on page 2. Most methods take no arguments and act
    /// on the shared fields m_iPage, m_iStoreType, m_iBackpackIndex and the cart list of the
    /// current page.
    /// </summary>
    public class UIStore : UILayer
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
        private Control m_TypeImage;
        private Control m_TotalMoneyImage;
        private Control m_BuyMoneyImage;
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
        private Control m_BtnBuy;
        private Control m_BtnBuyMask;
        private Control m_BtnReturn;
        private Control m_LabelHave;
        private Control m_UIWrapContent;
        /// <summary>
        /// Holds the equipment detail widgets (HP/MP/defence labels and the special-effect
        /// comment). Store type 1 shows it on pages 0 and 1 in place of m_ItemGroup.
        /// </summary>
        private Control m_AccessoriesGruop;
        /// <summary>
        /// Holds the item type and explanation labels filled by SetItemExplanation. It is shown for
        /// store type 0 and for page 2 of store type 1.
        /// </summary>
        private Control m_ItemGroup;
        private Control m_LabelType;
        private Control m_LabelItemComment;
        /// <summary>
        /// Attribute labels in the order AssignControl met them. SetAttributesData writes a stat
        /// into entry i only when that label's LabelData index equals i, so a label assigned out of
        /// order keeps its old text.
        /// </summary>
        private List<Control> m_LblAttributesList;
        /// <summary>
        /// One node for each of the m_iMaxRowCount recycled row objects, built in Awake. Each node
        /// collects that row's backgrounds, select boxes, icons and selected-markers, keyed by the
        /// RowData.m_iRow of each child.
        /// </summary>
        private List<BackPackRowNode> m_BackPackRowNodeList;
        /// <summary>
        /// One node for each of the m_iMaxSellCount cart slots. Slot i always displays entry i of
        /// the current page's cart list.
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
        /// <summary>
        /// Current tab, 0 to 2. Show sets it to -1 before calling SetPageData(0) so that the
        /// same-page early return there does not skip the first draw.
        /// </summary>
        private int m_iPage;
        /// <summary>
        /// Copied from the StoreGroupNode in CheckOpenItem. Only the values 0 and 1 change the
        /// layout or the purchase rules; any other value leaves both branches unmatched.
        /// </summary>
        private int m_iStoreType;
        /// <summary>
        /// Owned amount of the selected item, set by CheckHave. CheckShowEnter subtracts it from
        /// the stack size to cap how many more can be bought.
        /// </summary>
        private int m_iHaveAmount;
        /// <summary>
        /// Number of grid lines needed for the current page: the item count divided by
        /// m_iItemCount, rounded up, and never less than 4 after SetBackpackData.
        /// </summary>
        private int m_iLineCount;
        /// <summary>
        /// Index of the selected item within the current page's item list, not within the visible
        /// grid. It is read back from the RowData.m_iBackpack of the clicked cell.
        /// </summary>
        private int m_iBackpackIndex;
        /// <summary>
        /// Index of the row object that holds the selected cell, which is not the same as the grid
        /// line, because row objects are recycled while scrolling.
        /// </summary>
        private int m_iRowIndex;
        private int m_iGridIndex;
        /// <summary>
        /// Quantity edited in the dialog. It is clamped between 1 and m_iMaxAmount by the amount
        /// buttons and by Update.
        /// </summary>
        private int m_iAmount;
        /// <summary>
        /// Upper limit for m_iAmount, the smaller of remaining stack room and affordable count,
        /// computed in CheckShowEnter.
        /// </summary>
        private int m_iMaxAmount;
        /// <summary>
        /// Unit price of the selected item, set by SetAttributes, or 0 when page 1 is empty. It
        /// multiplies the amount in every cost label and in CheckBuyItem.
        /// </summary>
        private int m_iFouseMoney;
        /// <summary>
        /// Sum of price times amount over the current page's cart only. ReSetTotalMoney recomputes
        /// it from scratch whenever the cart or the tab changes.
        /// </summary>
        private int m_iTotalMoney;
        /// <summary>
        /// Carts for pages 0, 1 and 2. Each SellNode pairs an index into the matching page item
        /// list with a quantity. The carts survive tab switches but are cleared by AndroidBreak and
        /// after a purchase on their page.
        /// </summary>
        private List<SellNode> m_SelectIndexList1;
        private List<SellNode> m_SelectIndexList2;
        private List<SellNode> m_SelectIndexList3;
        /// <summary>
        /// True while the add or less button is held. Update reads these flags to repeat the step
        /// with a shrinking interval.
        /// </summary>
        private bool m_bAddDown;
        private bool m_bLessDown;
        private float m_fNowTime;
        /// <summary>
        /// Current repeat interval in seconds, shared by the add and less buttons. It is reset to
        /// 0.5 on release, and Update lowers it toward 0 while a button is held.
        /// </summary>
        private float m_fAddTime;
        /// <summary>
        /// Catalogue entries shown on each tab, rebuilt by CheckOpenItem every time Show runs. Cart
        /// indices point into these lists, so reordering them would misattribute cart entries.
        /// </summary>
        private List<ItemDataNode> m_Page1ItemList;
        private List<ItemDataNode> m_Page2ItemList;
        private List<ItemDataNode> m_Page3ItemList;
        /// <summary>
        /// Items per grid line; SetRowData and OnInitScrollItem derive list indices as line * 5 +
        /// column from it.
        /// </summary>
        private int m_iItemCount = 5;
        /// <summary>
        /// Count of physical row objects. Only four are visible at once, and the fifth is used for
        /// wrapping when more than four lines exist.
        /// </summary>
        private int m_iMaxRowCount = 5;
        /// <summary>
        /// Cart capacity. It must not exceed the number of SelectItemBase slots, since slot i is
        /// indexed directly by cart position.
        /// </summary>
        private int m_iMaxSellCount = 8;
        /// <summary>
        /// Item ID whose owned count serves as the currency on page 1. It is checked by
        /// CheckShowEnter and CheckSpecialMoney and deducted in BtnYesOnPress.
        /// </summary>
        private int m_iSpecialID = 401;

        public UIStore() { }

        /// <summary>
        /// AssignControl indexes m_BackPackRowNodeList and m_SelectItemNodeList by indices stored
        /// on child widgets and appends to m_LblAttributesList, so all these collections are
        /// created here before base.Awake() runs.
        /// </summary>
        protected override void Awake()
        {
            m_LblAttributesList = new List<Control>();
            m_SelectIndexList1 = new List<SellNode>();
            m_SelectIndexList2 = new List<SellNode>();
            m_SelectIndexList3 = new List<SellNode>();
            m_Page1ItemList = new List<ItemDataNode>();
            m_Page2ItemList = new List<ItemDataNode>();
            m_Page3ItemList = new List<ItemDataNode>();
            m_BackPackRowNodeList = new List<BackPackRowNode>();
            // One BackPackRowNode per row object, with m_iIndex equal to its list position. The
            // row lookups in SetRowData, OnInitScrollItem and SetSelectData compare against this
            // value.
            for (int i = 0; i < m_iMaxRowCount; i++)
            {
                BackPackRowNode data = new BackPackRowNode();
                data.m_iIndex = i;
                m_BackPackRowNodeList.Add(data);
            }

            m_SelectItemNodeList = new List<SelectItemNode>();
            for (int i = 0; i < m_iMaxSellCount; i++)
            {
                SelectItemNode data = new SelectItemNode();
                data.m_iIndex = i;
                m_SelectItemNodeList.Add(data);
            }
            base.Awake();
        }

        /// <summary>
        /// Resets the tab, selection, quantity and total, and sets the initial auto-repeat interval
        /// of half a second.
        /// </summary>
        void Start()
        {
            m_iPage = 0;
            m_iBackpackIndex = 0;
            m_iAmount = 0;
            m_iTotalMoney = 0;
            m_fAddTime = 0.5f;
        }

        /// <summary>
        /// Receives each child transform by name, casts it to Control, stores it in the matching
        /// field and subscribes the handlers for buttons. Grid and cart children sharing a name are
        /// routed to their row node or slot node by the index components they carry.
        /// </summary>
        protected override void AssignControl(Transform sender)
        {
            switch (sender.name)
            {
                case "Group":
                    m_Group = (Control)sender;
                    break;
                case "BlackBase":
                    m_BlackBase = (Control)sender;
                    m_BlackBase.OnPress += new UIEventListener.BoolDelegate(BlackBaseOnPress);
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
                case "BtnTab1":
                    m_BtnTab1 = (Control)sender;
                    m_BtnTab1.OnClick += new UIEventListener.VoidDelegate(BtnTabOnClick);
                    break;
                case "BtnTab2":
                    m_BtnTab2 = (Control)sender;
                    m_BtnTab2.OnClick += new UIEventListener.VoidDelegate(BtnTabOnClick);
                    break;
                case "BtnTab3":
                    m_BtnTab3 = (Control)sender;
                    m_BtnTab3.OnClick += new UIEventListener.VoidDelegate(BtnTabOnClick);
                    break;
                case "BtnTabOn1":
                    m_BtnTabOn1 = (Control)sender;
                    break;
                case "BtnTabOn2":
                    m_BtnTabOn2 = (Control)sender;
                    break;
                case "BtnTabOn3":
                    m_BtnTabOn3 = (Control)sender;
                    break;
                case "TypeImage":
                    m_TypeImage = (Control)sender;
                    break;
                case "TotalMoneyImage":
                    m_TotalMoneyImage = (Control)sender;
                    break;
                case "BuyMoneyImage":
                    m_BuyMoneyImage = (Control)sender;
                    break;
                case "LabelHave":
                    m_LabelHave = (Control)sender;
                    break;
                case "LabelName":
                    m_LabelName = (Control)sender;
                    break;
                case "ItemNameBase":
                    m_ItemNameBase = (Control)sender;
                    break;
                case "LabelTotal":
                    m_LabelTotal = (Control)sender;
                    break;
                case "LabelMoney":
                    m_LabelMoney = (Control)sender;
                    break;
                case "AccessoriesGruop":
                    m_AccessoriesGruop = (Control)sender;
                    break;
                // Attribute labels are appended in the order they arrive. Their LabelData index is
                // checked later against list position rather than used to place them here.
                case "LabelAttributes":
                    Control lblAtt = (Control)sender;
                    m_LblAttributesList.Add(lblAtt);
                    break;
                case "ItemGroup":
                    m_ItemGroup = (Control)sender;
                    break;
                case "LabelType":
                    m_LabelType = (Control)sender;
                    break;
                case "LabelItemComment":
                    m_LabelItemComment = (Control)sender;
                    break;
                case "LabelLv":
                    m_LabelLv = (Control)sender;
                    break;
                case "LabelJob":
                    m_LabelJob = (Control)sender;
                    break;
                case "LabelNoJob":
                    m_LabelNoJob = (Control)sender;
                    break;
                case "LabelNoLv":
                    m_LabelNoLv = (Control)sender;
                    break;
                case "LabelComment":
                    m_LabelComment = (Control)sender;
                    break;
                case "BtnBuy":
                    m_BtnBuy = (Control)sender;
                    m_BtnBuy.OnClick += new UIEventListener.VoidDelegate(BtnBuyOnClick);
                    break;
                case "BtnBuyMask":
                    m_BtnBuyMask = (Control)sender;
                    break;
                case "BtnReturn":
                    m_BtnReturn = (Control)sender;
                    m_BtnReturn.OnClick += new UIEventListener.VoidDelegate(BtnReturnOnClick);
                    break;
                case "UIWrapContent":
                    m_UIWrapContent = (Control)sender;
                    // The UIWrapContent calls OnInitScrollItem whenever it recycles a row object
                    // into a new line while the grid scrolls.
                    m_UIWrapContent.GetComponent<UIWrapContent>().onInitializeItem = OnInitScrollItem;
                    break;
                case "Row":
                    Control row = (Control)sender;
                    // BackpackRowData.m_iIndex must lie below m_iMaxRowCount, or this indexing
                    // throws.
                    m_BackPackRowNodeList[row.GetComponent<BackpackRowData>().m_iIndex].m_Row = row;
                    break;
                case "ItemBackgroud":
                    Control itemBackgroud = (Control)sender;
                    itemBackgroud.OnClick += new UIEventListener.VoidDelegate(ItemBackgroudOnClick);
                    itemBackgroud.OnDoubleClick += new UIEventListener.VoidDelegate(ItemBackgroudOnDoubleClick);
                    // Each background reports both click and double click. Its RowData m_iRow
                    // picks the row node and its m_iIndex is the column used in SetRowData.
                    m_BackPackRowNodeList[itemBackgroud.GetComponent<RowData>().m_iRow].m_ItemBackgroudList.Add(itemBackgroud);
                    break;
                case "SelectBox":
                    Control selectBox = (Control)sender;
                    m_BackPackRowNodeList[selectBox.GetComponent<RowData>().m_iRow].m_SelectBoxList.Add(selectBox);
                    break;
                case "ItemIcon":
                    Control itemIcon = (Control)sender;
                    m_BackPackRowNodeList[itemIcon.GetComponent<RowData>().m_iRow].m_ItemIconList.Add(itemIcon);
                    break;
                case "SelectImage":
                    Control lvImage = (Control)sender;
                    m_BackPackRowNodeList[lvImage.GetComponent<RowData>().m_iRow].m_LvImageList.Add(lvImage);
                    break;
                case "ScrollBar":
                    m_ScrollBar = (Control)sender;
                    break;
                case "EnterGroup":
                    m_EnterGroup = (Control)sender;
                    break;
                case "FocusIcon":
                    m_FocusIcon = (Control)sender;
                    break;
                case "BtnMin":
                    m_BtnMin = (Control)sender;
                    m_BtnMin.OnPress += new UIEventListener.BoolDelegate(BtnMinOnPress);
                    break;
                case "BtnMinEffect":
                    m_BtnMinEffect = (Control)sender;
                    break;
                case "BtnLess":
                    m_BtnLess = (Control)sender;
                    m_BtnLess.OnPress += new UIEventListener.BoolDelegate(BtnLessOnPress);
                    break;
                case "BtnLessEffect":
                    m_BtnLessEffect = (Control)sender;
                    break;
                case "BtnAddAmount":
                    m_BtnAddAmount = (Control)sender;
                    m_BtnAddAmount.OnPress += new UIEventListener.BoolDelegate(BtnAddAmountOnPress);
                    break;
                case "BtnAddEffect":
                    m_BtnAddEffect = (Control)sender;
                    break;
                case "BtnMax":
                    m_BtnMax = (Control)sender;
                    m_BtnMax.OnPress += new UIEventListener.BoolDelegate(BtnMaxOnPress);
                    break;
                case "BtnMaxEffect":
                    m_BtnMaxEffect = (Control)sender;
                    break;
                case "LabelFocusMoney":
                    m_LabelFocusMoney = (Control)sender;
                    break;
                case "LabelAmount":
                    m_LabelAmount = (Control)sender;
                    break;
                case "BtnClose":
                    m_BtnClose = (Control)sender;
                    m_BtnClose.OnClick += new UIEventListener.VoidDelegate(BtnCloseOnClick);
                    break;
                case "BtnOK":
                    m_BtnOK = (Control)sender;
                    m_BtnOK.OnPress += new UIEventListener.BoolDelegate(BtnOKOnPress);
                    break;
                case "BtnOKDown":
                    m_BtnOKDown = (Control)sender;
                    break;
                case "TooltipGroup":
                    m_TooltipGroup = (Control)sender;
                    break;
                case "LabelTip":
                    m_LabelTip = (Control)sender;
                    break;
                case "BtnNo":
                    m_BtnNo = (Control)sender;
                    m_BtnNo.OnPress += new UIEventListener.BoolDelegate(BtnNoOnPress);
                    break;
                case "BtnYes":
                    m_BtnYes = (Control)sender;
                    m_BtnYes.OnPress += new UIEventListener.BoolDelegate(BtnYesOnPress);
                    break;
                case "BtnNoDown":
                    m_BtnNoDown = (Control)sender;
                    break;
                case "BtnYesDown":
                    m_BtnYesDown = (Control)sender;
                    break;
                case "BtnYes2":
                    m_BtnYes2 = (Control)sender;
                    m_BtnYes2.OnPress += new UIEventListener.BoolDelegate(BtnYes2OnPress);
                    break;
                case "BtnYes2Down":
                    m_BtnYes2Down = (Control)sender;
                    break;
                case "SelectItemBase":
                    Control itemBase = (Control)sender;
                    itemBase.OnDoubleClick += new UIEventListener.VoidDelegate(SelectItemBaseOnDoubleClick);
                    // ImageData m_iIndex ties this cart slot to cart position.
                    // SelectItemBaseOnDoubleClick passes that same index to RemoveAt.
                    m_SelectItemNodeList[((Component)sender).GetComponent<ImageData>().m_iIndex].m_SelectItemBase = itemBase;
                    break;
                case "SelectItemIcon":
                    m_SelectItemNodeList[((Component)sender).GetComponent<ImageData>().m_iIndex].m_SelectItemIcon = (Control)sender;
                    break;
                case "LabelBuyAmount":
                    m_SelectItemNodeList[((Component)sender).GetComponent<LabelData>().m_iIndex].m_LabelAmount = (Control)sender;
                    break;
                case "Sprite2":
                    m_Sprite2 = (Control)sender;
                    m_Sprite2.OnClick += new UIEventListener.VoidDelegate(Sprite2OnClick);
                    break;
            }
        }

        /// <summary>
        /// Opens the store with group ID 1, the ID that also triggers the tutorial check in Show.
        /// </summary>
        void Sprite2OnClick(GameObject go)
        {
            Show(1);
        }

        /// <summary>
        /// Opens the store for a StoreGroupNode ID. It flags the UI as open, rebuilds the page
        /// lists and draws page 0. On the first opening with ID 1, while the PlayerPrefs key is
        /// absent, it starts a tutorial, grants 500 money and saves.
        /// </summary>
        public void Show(int iID)
        {
            GameGlobal.m_bCantTouchOpenUI = true;
            #region 記錄打開
            PlayerStatus.m_Instance.m_strOpenUIName = this.gameObject.name;
            #endregion
            // Must run before SetPageData, because the grid, details and owned count all index the
            // page lists this call fills.
            CheckOpenItem(iID);
            m_Group.GameObject.SetActive(true);
            m_iPage = -1;
            // Shows whatever m_iTotalMoney holds. SetPageData does not recompute the total, and
            // AndroidBreak zeroes it when the panel closes.
            m_LabelTotal.Text = m_iTotalMoney.ToString();
            SetPageData(0);
            if (!PlayerPrefs.HasKey("Teaching1003") && iID==1)
            {
                Game.NewbieCommand.StartNewbie("Teaching1003", true);
                PlayerStatus.m_Instance.AddMoney(500);
                // Persists the 500 money granted just above. The coroutine body runs synchronously
                // up to its single yield.
                StartCoroutine(SaveData());
            }
        }

        /// <summary>
        /// Fills the three page lists from the store group, keeping an entry only when the building
        /// level is at least its open level. For example, with building level 3, entries opening at
        /// 1, 3 and 5 yield the first two. It also switches tab sprites and layout for the store
        /// type.
        /// </summary>
        void CheckOpenItem(int iID)
        {
            m_Page1ItemList.Clear();
            m_Page2ItemList.Clear();
            m_Page3ItemList.Clear();

            StoreGroupNode data = Game.StoreData.GetStoreGroupNode(iID);

            int iBuildingID = 0;
            // The store type picks the building whose level gates the catalogue (300 for type 0,
            // 400 for type 1). Any other type leaves the ID at 0.
            m_iStoreType = data.m_iStoreType;
            if (m_iStoreType == 0)
            {
                m_BtnTab1.SpriteName = "BtnTab5";
                m_BtnTabOn1.SpriteName = "BtnTab6";
                iBuildingID = 300;
                // Type 0 uses only two tabs. Tab 2 is moved onto tab 3's position and tab 3 is
                // hidden, so the visible tabs are pages 0 and 1.
                m_BtnTab2.GameObject.transform.localPosition = m_BtnTab3.GameObject.transform.localPosition;
                m_BtnTabOn2.GameObject.transform.localPosition = m_BtnTabOn3.GameObject.transform.localPosition;
                m_BtnTab3.GameObject.SetActive(false);
                m_BtnTabOn3.GameObject.SetActive(false);
                m_ItemGroup.GameObject.SetActive(true);
                m_AccessoriesGruop.GameObject.SetActive(false);
            }
            else if (m_iStoreType == 1)
            {
                m_BtnTab1.SpriteName = "BtnTab7";
                m_BtnTabOn1.SpriteName = "BtnTab8";
                iBuildingID = 400;
            }

            ItemDataNode itemData = null;
            int iLV = 0;
            int iBuildingLV = PlayerStatus.m_Instance.GetBuildingLV(iBuildingID);
            for (int i = 0; i < data.m_PageDataList1.Count; i++)
            {
                iLV = data.m_PageDataList1[i].m_iOpenLv;
                if (iBuildingLV >= iLV)
                {
                    itemData = Game.ItemData.GetItemDataNode(data.m_PageDataList1[i].m_iItemID);
                    if (itemData == null)
                    {
                        Debug.LogError("抓不到道具資料 " + data.m_PageDataList1[i].m_iItemID);
                        // An entry whose item ID has no data is logged and skipped, so the list
                        // shrinks and later indices shift down.
                        continue;
                    }

                    m_Page1ItemList.Add(itemData);
                }
            }

            for (int i = 0; i < data.m_PageDataList2.Count; i++)
            {
                iLV = data.m_PageDataList2[i].m_iOpenLv;
                if (iBuildingLV >= iLV)
                {
                    itemData = Game.ItemData.GetItemDataNode(data.m_PageDataList2[i].m_iItemID);
                    if (itemData == null)
                    {
                        Debug.LogError("抓不到道具資料 " + data.m_PageDataList2[i].m_iItemID);
                        continue;
                    }

                    // For store type 1, page 1 lists only equipment the player owns none of, so
                    // each piece there can be bought once. ReSetPage2Data applies the same rule
                    // again after a purchase.
                    if (m_iStoreType == 1)
                    {
                        if (PlayerStatus.m_Instance.GetEquipAmount(itemData.m_iID) == 0)
                        {
                            m_Page2ItemList.Add(itemData);
                        }
                    }
                    else
                    {
                        m_Page2ItemList.Add(itemData);
                    }
                }
            }

            for (int i = 0; i < data.m_PageDataList3.Count; i++)
            {
                iLV = data.m_PageDataList3[i].m_iOpenLv;
                if (iBuildingLV >= iLV)
                {
                    itemData = Game.ItemData.GetItemDataNode(data.m_PageDataList3[i].m_iItemID);
                    if (itemData == null)
                    {
                        Debug.LogError("抓不到道具資料 " + data.m_PageDataList3[i].m_iItemID);
                        continue;
                    }

                    m_Page3ItemList.Add(itemData);
                }
            }
        }

        /// <summary>
        /// Ignores the click while more than one finger touches the screen. Otherwise it switches
        /// to the tab's BtnIndex page and recomputes the total, because each tab keeps its own
        /// cart.
        /// </summary>
        void BtnTabOnClick(GameObject go)
        {
            if (Input.touchCount > 1) return;
            int iIndex = go.GetComponent<BtnIndex>().m_iIndex;
            SetPageData(iIndex);
            ReSetTotalMoney();
        }

        /// <summary>
        /// Redraws everything for page iPage: tab highlight, currency icons, detail panel, cart
        /// slots and grid. The selection resets to the first item. It returns at once if the page
        /// is already current.
        /// </summary>
        void SetPageData(int iPage)
        {
            if (m_iPage == iPage) return;
            m_iPage = iPage;
            m_BtnTabOn1.GameObject.SetActive(false);
            m_BtnTabOn2.GameObject.SetActive(false);
            m_BtnTabOn3.GameObject.SetActive(false);
            if (iPage == 0 || iPage == 2)
            {
                if (iPage == 2)
                {
                    m_BtnTabOn3.GameObject.SetActive(true);
                }
                else
                {
                    m_BtnTabOn1.GameObject.SetActive(true);
                }
                m_TotalMoneyImage.SpriteName = "MoneyImage";
                m_BuyMoneyImage.SpriteName = "MoneyImage";
                // Pages 0 and 2 are priced in regular money and page 1 in the special item. The
                // city UI is told which balance to display through IceCicadaOrMoney.
                Game.UI.Get<UICity>().IceCicadaOrMoney(false);
            }
            else if (iPage == 1)
            {
                m_BtnTabOn2.GameObject.SetActive(true);
                m_TotalMoneyImage.SpriteName = "SpecialMoney";
                m_BuyMoneyImage.SpriteName = "SpecialMoney";
                Game.UI.Get<UICity>().IceCicadaOrMoney(true);
            }
            if (m_iStoreType == 0)
            {
                m_TypeImage.SpriteName = "WordImage5";
            }
            else if (m_iStoreType == 1)
            {
                if (iPage == 2)
                {
                    m_TypeImage.SpriteName = "WordImage8";
                    m_ItemGroup.GameObject.SetActive(true);
                    m_AccessoriesGruop.GameObject.SetActive(false);
                }
                else
                {
                    m_TypeImage.SpriteName = "WordImage6";
                    m_ItemGroup.GameObject.SetActive(false);
                    m_AccessoriesGruop.GameObject.SetActive(true);
                }
            }

            m_iBackpackIndex = 0;
            m_iRowIndex = 0;
            m_iGridIndex = 0;
            // Hides every cart slot before SetBuyItemData re-shows those for this page's cart.
            // Otherwise slots left over from a longer cart on another tab would stay visible.
            ReSelectItemBase();
            SetBuyItemData();
            ReSetSelectBoxVisible();

            ((UIProgressBar)m_ScrollBar.GetComponent<UIScrollBar>()).value = 0;
            // SetRowData only activates cells that hold an item, so all backgrounds are hidden
            // first. Without this, cells from a longer previous page would remain visible.
            ReSetItemBackgroud();

            SetBackpackData();
            SetSelectData();
            CheckHave();
            CheckBtnBuyVisible();
        }

        /// <summary>
        /// Sets m_iHaveAmount and its label to the owned count of the selected item: equipment
        /// count for store type 1 pages 0 and 1, item count otherwise. Combinations not listed
        /// leave 0. The empty-list guard on page 1 covers a store type 1 page left empty once every
        /// piece is owned.
        /// </summary>
        void CheckHave()
        {
            int iAmount = 0;
            if (m_iStoreType == 0)
            {
                if (m_iPage == 0)
                {
                    iAmount = PlayerStatus.m_Instance.GetItemAmount(m_Page1ItemList[m_iBackpackIndex].m_iID);
                }
                else if (m_iPage == 1)
                {
                    iAmount = PlayerStatus.m_Instance.GetItemAmount(m_Page2ItemList[m_iBackpackIndex].m_iID);
                }
            }
            else if (m_iStoreType == 1)
            {
                if (m_iPage == 0)
                {
                    iAmount = PlayerStatus.m_Instance.GetEquipAmount(m_Page1ItemList[m_iBackpackIndex].m_iID);
                }
                else if (m_iPage == 1)
                {
                    if (m_Page2ItemList.Count != 0)
                    {
                        iAmount = PlayerStatus.m_Instance.GetEquipAmount(m_Page2ItemList[m_iBackpackIndex].m_iID);
                    }
                }
                else if (m_iPage == 2)
                {
                    iAmount = PlayerStatus.m_Instance.GetItemAmount(m_Page3ItemList[m_iBackpackIndex].m_iID);
                }
            }
            m_iHaveAmount = iAmount;
            m_LabelHave.Text = m_iHaveAmount.ToString();
        }

        /// <summary>
        /// Rebuilds the cart slots for the current page. Each entry shows its icon, plus a quantity
        /// label for store type 0 and for page 2 of store type 1. Equipment entries hide the label
        /// because they are always one unit.
        /// </summary>
        void SetBuyItemData()
        {
            List<SellNode> SelectIndexList = null;
            List<ItemDataNode> ItemList = null;
            if (m_iPage == 0)
            {
                SelectIndexList = m_SelectIndexList1;
                ItemList = m_Page1ItemList;
            }
            else if (m_iPage == 1)
            {
                SelectIndexList = m_SelectIndexList2;
                ItemList = m_Page2ItemList;
            }
            else if (m_iPage == 2)
            {
                SelectIndexList = m_SelectIndexList3;
                ItemList = m_Page3ItemList;
            }

            for (int i = 0; i < SelectIndexList.Count; i++)
            {
                ItemDataNode data = ItemList[SelectIndexList[i].m_iIndex];
                m_SelectItemNodeList[i].m_SelectItemBase.GameObject.SetActive(true);
                if (m_iStoreType == 0)
                {
                    m_SelectItemNodeList[i].m_LabelAmount.GameObject.SetActive(true);
                    m_SelectItemNodeList[i].m_LabelAmount.Text = SelectIndexList[i].m_iAmount.ToString();
                }
                else if (m_iPage == 2)
                {
                    m_SelectItemNodeList[i].m_LabelAmount.GameObject.SetActive(true);
                    m_SelectItemNodeList[i].m_LabelAmount.Text = SelectIndexList[i].m_iAmount.ToString();
                }
                else
                {
                    m_SelectItemNodeList[i].m_LabelAmount.GameObject.SetActive(false);
                }
                Texture mTexture = Game.AssetBundle.Load("Item", data.m_strIConID) as Texture;
                m_SelectItemNodeList[i].m_SelectItemIcon.GetComponent<UITexture>().mainTexture = mTexture;
            }
        }

        /// <summary>
        /// On press only, converts the touch position from screen to world space through the UI
        /// camera, then into go's local space. It moves the effect group there and restarts both
        /// alpha tweens and the scale tween from their start.
        /// </summary>
        void BlackBaseOnPress(GameObject go, bool bState)
        {
            if (bState)
            {
                Vector3 WorldPos = UICamera.currentCamera.ScreenToWorldPoint(UICamera.currentTouch.pos);
                Vector3 _DragTouchPos = go.transform.InverseTransformPoint(WorldPos);
                m_TouchEffectGroup.GameObject.transform.localPosition = _DragTouchPos;
                m_TouchEffectGroup.GameObject.SetActive(true);

                TweenAlpha aTweenAlpha = m_TouchEffect1.GetComponent<TweenAlpha>();
                TweenAlpha aTweenAlpha2 = m_TouchEffect2.GetComponent<TweenAlpha>();
                TweenScale aScaleTween = m_TouchEffect2.GetComponent<TweenScale>();
                aTweenAlpha.ResetToBeginning();
                aTweenAlpha2.ResetToBeginning();
                aScaleTween.ResetToBeginning();

                aTweenAlpha.Play();
                aTweenAlpha2.Play();
                aScaleTween.Play();
            }
        }

        /// <summary>
        /// Hides the touch-effect group that BlackBaseOnPress shows. This class never calls it
        /// itself.
        /// </summary>
        public void TouchEffectEnd()
        {
            m_TouchEffectGroup.GameObject.SetActive(false);
        }

        /// <summary>
        /// Fills the detail panel for the selected item and sets m_iFouseMoney to its buy price.
        /// When page 1 is empty, the panel falls back to placeholders and the unit price becomes 0.
        /// </summary>
        void SetAttributes()
        {
            ItemDataNode data = null;
            if (m_iPage == 0)
            {
                data = m_Page1ItemList[m_iBackpackIndex];
            }
            else if (m_iPage == 1)
            {
                if (m_Page2ItemList.Count != 0)
                {
                    data = m_Page2ItemList[m_iBackpackIndex];
                }
            }
            else if (m_iPage == 2)
            {
                data = m_Page3ItemList[m_iBackpackIndex];
            }

            if (data == null)
            {
                ReSetAttributes();
                m_iFouseMoney = 0;
            }
            else
            {
                SetAttributesData(data);
                m_iFouseMoney = data.m_iBuyMoney;
            }
        }

        /// <summary>
        /// Puts the detail panel into its empty state: placeholder labels in place of level and
        /// job, no name, and cleared text. For store type 1, every attribute label gets the same
        /// fixed string.
        /// </summary>
        void ReSetAttributes()
        {
            m_LabelNoJob.GameObject.SetActive(true);
            m_LabelNoLv.GameObject.SetActive(true);
            m_LabelLv.GameObject.SetActive(false);
            m_LabelJob.GameObject.SetActive(false);

            m_LabelComment.Text = string.Empty;
            m_ItemNameBase.GameObject.SetActive(false);

            if (m_iStoreType == 0)
            {
                m_LabelType.Text = string.Empty;
                m_LabelItemComment.Text = string.Empty;
            }
            else if (m_iStoreType == 1)
            {
                m_LabelComment.Text = string.Empty;
                for (int i = 0; i < m_LblAttributesList.Count; i++)
                {
                    m_LblAttributesList[i].Text = Game.StringData.GetString(15, 71);
                }
            }
        }

        /// <summary>
        /// Shows the item's level, its jobs, either an explanation or equipment stats, its price
        /// and its name. It is reached only through SetAttributes with a non-null item.
        /// </summary>
        void SetAttributesData(ItemDataNode _ItemDataNode)
        {
            m_LabelNoJob.GameObject.SetActive(false);
            m_LabelNoLv.GameObject.SetActive(false);
            m_LabelLv.GameObject.SetActive(true);
            m_LabelJob.GameObject.SetActive(true);

            m_LabelLv.Text = _ItemDataNode.m_iLevel.ToString();
            m_LabelJob.Text = string.Empty;
            // m_strJob is a comma-separated list of numeric job IDs. For example "1,3" becomes the
            // strings for jobs 1 and 3 joined by "、". IDs 0 and 5 map to the same string, and any
            // other ID adds an empty string. A non-numeric part makes int.Parse throw.
            string[] JobList = _ItemDataNode.m_strJob.Split(","[0]);
            for (int i = 0; i < JobList.Length; i++)
            {
                if (i != 0)
                {
                    m_LabelJob.Text += "、";
                }
                int iJobID = int.Parse(JobList[i]);
                string strType = string.Empty;
                if (iJobID == 0)
                {
                    strType = Game.StringData.GetString(15, 26);
                }
                else if (iJobID == 1)
                {
                    strType = Game.StringData.GetString(11, 1);
                }
                else if (iJobID == 2)
                {
                    strType = Game.StringData.GetString(11, 2);
                }
                else if (iJobID == 3)
                {
                    strType = Game.StringData.GetString(11, 3);
                }
                else if (iJobID == 4)
                {
                    strType = Game.StringData.GetString(11, 4);
                }
                else if (iJobID == 5)
                {
                    strType = Game.StringData.GetString(15, 26);
                }
                m_LabelJob.Text += strType;
            }

            if (m_iStoreType == 0)
            {
                SetItemExplanation(_ItemDataNode);
            }
            else if (m_iStoreType == 1)
            {
                // Store type 1 pages 0 and 1 hold equipment, so they show the stat labels and
                // special-effect comment. Page 2 holds items and uses the explanation text, like
                // store type 0.
                if (m_iPage == 2)
                {
                    SetItemExplanation(_ItemDataNode);
                }
                else
                {
                    for (int i = 0; i < m_LblAttributesList.Count; i++)
                    {
                        // The write happens only when the label's LabelData index matches its
                        // position in m_LblAttributesList. Positions 0 to 3 receive HP, MP,
                        // defence and magic defence.
                        if (m_LblAttributesList[i].GetComponent<LabelData>().m_iIndex == i)
                        {
                            if (i == 0)
                            {
                                m_LblAttributesList[i].Text = _ItemDataNode.m_iHp.ToString();
                            }
                            else if (i == 1)
                            {
                                m_LblAttributesList[i].Text = _ItemDataNode.m_iMp.ToString();
                            }
                            else if (i == 2)
                            {
                                m_LblAttributesList[i].Text = _ItemDataNode.m_iDef.ToString();
                            }
                            else if (i == 3)
                            {
                                m_LblAttributesList[i].Text = _ItemDataNode.m_iMDef.ToString();
                            }
                        }
                    }
                    int iSpecial = _ItemDataNode.m_iSpecial;
                    string strSC = string.Empty;
                    if (iSpecial != 0)
                    {
                        // The special effect's text is looked up at 128 plus its code. Codes 1, 4
                        // and 5 take one value from m_SpecialValueList and codes 7 and 8 take two.
                        // For example, code 4 uses GetString(15, 132) with m_SpecialValueList[0].
                        // Other codes are shown unformatted.
                        strSC = Game.StringData.GetString(15, 128 + iSpecial);
                        if (iSpecial == 1 || iSpecial == 4 || iSpecial == 5)
                        {
                            strSC = string.Format(strSC, _ItemDataNode.m_SpecialValueList[0]);
                        }
                        else if (iSpecial == 7 || iSpecial == 8)
                        {
                            strSC = string.Format(strSC, _ItemDataNode.m_SpecialValueList[0], _ItemDataNode.m_SpecialValueList[1]);
                        }
                    }
                    else
                    {
                        strSC = Game.StringData.GetString(15, 70);
                    }
                    m_LabelComment.Text = strSC;
                }
            }

            m_LabelMoney.Text = _ItemDataNode.m_iBuyMoney.ToString();
            m_LabelName.Text = _ItemDataNode.m_strName;
            m_ItemNameBase.GameObject.SetActive(true);
        }

        /// <summary>
        /// Writes the type label and explanation for an item. Item type 0 builds text from its
        /// stats or its skill, depending on m_iUseTime and m_iUseType. Types 1 to 3 use the string
        /// at iID and iID + 1. Any other type leaves iID at 0.
        /// </summary>
        void SetItemExplanation(ItemDataNode _ItemDataNode)
        {
            string strExplanation = string.Empty;
            SkillDataNode _SkillDataNode = null;
            int iID = 0;
            if (_ItemDataNode.m_iItemType == 0)
            {
                if (_ItemDataNode.m_iUseTime == 1)
                {
                    iID = 28;
                    if (_ItemDataNode.m_iUseType == 0)
                    {
                        strExplanation = Game.StringData.GetString(15, 29);
                        // The [00FFFF] and [-] markers are NGUI colour tags. They tint the bonus
                        // list produced by CheckAddType.
                        strExplanation = strExplanation + "[00FFFF] " + CheckAddType(_ItemDataNode) + "[-]";
                        m_LabelItemComment.Text = strExplanation;
                    }
                }
                else if (_ItemDataNode.m_iUseTime == 2)
                {
                    iID = 30;
                    _SkillDataNode = Game.SkillData.GetSkillDataNode(_ItemDataNode.m_iSkillID);
                    if (_SkillDataNode == null)
                    {
                        Debug.LogError("抓不到技能資料 " + _ItemDataNode.m_iSkillID);
                        // A missing skill is logged and the method returns before m_LabelType is
                        // written. The type label and comment keep the previous item's text.
                        return;
                    }
                    string strContent = string.Empty;
                    if (_ItemDataNode.m_iUseType == 1)
                    {
                        strExplanation = Game.StringData.GetString(15, 31);
                        strContent = "[00FFFF]" + CheckAddType(_SkillDataNode) + "[-]";
                        // Use type 1 formats the bonus text and the skill's cooldown into the
                        // template. Use type 2 picks one of two templates depending on whether the
                        // skill changes HP or MP, and adds the effect duration.
                        strExplanation = string.Format(strExplanation, strContent, _SkillDataNode.m_fCDTime);
                    }
                    else if (_ItemDataNode.m_iUseType == 2)
                    {
                        strContent = "[00FFFF]" + CheckAddType(_SkillDataNode) + "[-]";
                        if (_SkillDataNode.m_iHP != 0 || _SkillDataNode.m_iMP != 0)
                        {
                            strExplanation = Game.StringData.GetString(15, 61);
                        }
                        else
                        {
                            strExplanation = Game.StringData.GetString(15, 105);
                        }
                        strExplanation = string.Format(strExplanation, strContent, _SkillDataNode.m_fEffectTime, _SkillDataNode.m_fCDTime);
                    }
                    m_LabelItemComment.Text = strExplanation;
                }
            }
            else if (_ItemDataNode.m_iItemType == 1)
            {
                iID = 32;
            }
            else if (_ItemDataNode.m_iItemType == 2)
            {
                iID = 34;
            }
            else if (_ItemDataNode.m_iItemType == 3)
            {
                iID = 36;
            }
            m_LabelType.Text = Game.StringData.GetString(15, iID);
            // Only type 0 items get a computed explanation. Other types take the string right
            // after their type name. Type 0 combinations not handled above leave the previous
            // comment in place.
            if (_ItemDataNode.m_iItemType != 0)
            {
                m_LabelItemComment.Text = Game.StringData.GetString(15, iID + 1);
            }
        }

        /// <summary>
        /// Joins a label and value for each non-zero stat of the item in a fixed order. For example
        /// HP 50 and attack 10 give GetString(15,38)+"50"+GetString(15,39)+"10". Only the crit
        /// value gets a percent sign.
        /// </summary>
        string CheckAddType(ItemDataNode _ItemDataNode)
        {
            string strContent = string.Empty;
            if (_ItemDataNode.m_iHp != 0)
            {
                strContent = strContent + Game.StringData.GetString(15, 38) + _ItemDataNode.m_iHp;
            }
            if (_ItemDataNode.m_iMp != 0)
            {
                strContent = strContent + Game.StringData.GetString(15, 41) + _ItemDataNode.m_iMp;
            }
            if (_ItemDataNode.m_iAtk != 0)
            {
                strContent = strContent + Game.StringData.GetString(15, 39) + _ItemDataNode.m_iAtk;
            }
            if (_ItemDataNode.m_iMAtk != 0)
            {
                strContent = strContent + Game.StringData.GetString(15, 42) + _ItemDataNode.m_iMAtk;
            }
            if (_ItemDataNode.m_iDef != 0)
            {
                strContent = strContent + Game.StringData.GetString(15, 40) + _ItemDataNode.m_iDef;
            }
            if (_ItemDataNode.m_iMDef != 0)
            {
                strContent = strContent + Game.StringData.GetString(15, 43) + _ItemDataNode.m_iMDef;
            }
            if (_ItemDataNode.m_fCrit != 0)
            {
                strContent = strContent + Game.StringData.GetString(15, 44) + _ItemDataNode.m_fCrit + "%";
            }
            return strContent;
        }

        /// <summary>
        /// Same layout as the item overload, but for a skill. HP and MP are flat values, while
        /// attack, defence and crit values get "% " appended.
        /// </summary>
        string CheckAddType(SkillDataNode _SkillDataNode)
        {
            string strContent = string.Empty;
            if (_SkillDataNode.m_iHP != 0)
            {
                strContent = strContent + Game.StringData.GetString(15, 38) + _SkillDataNode.m_iHP;
            }
            if (_SkillDataNode.m_iMP != 0)
            {
                strContent = strContent + Game.StringData.GetString(15, 41) + _SkillDataNode.m_iMP;
            }
            if (_SkillDataNode.m_iAtk != 0)
            {
                strContent = strContent + Game.StringData.GetString(15, 39) + _SkillDataNode.m_iAtk + "% ";
            }
            if (_SkillDataNode.m_iMAtk != 0)
            {
                strContent = strContent + Game.StringData.GetString(15, 42) + _SkillDataNode.m_iMAtk + "% ";
            }
            if (_SkillDataNode.m_iDef != 0)
            {
                strContent = strContent + Game.StringData.GetString(15, 40) + _SkillDataNode.m_iDef + "% ";
            }
            if (_SkillDataNode.m_iMDef != 0)
            {
                strContent = strContent + Game.StringData.GetString(15, 43) + _SkillDataNode.m_iMDef + "% ";
            }
            if (_SkillDataNode.m_fCritRate != 0)
            {
                strContent = strContent + Game.StringData.GetString(15, 44) + _SkillDataNode.m_fCritRate + "% ";
            }

            return strContent;
        }

        /// <summary>
        /// Drops equipment the player now owns from page 1's list, then hides every grid background
        /// so the following SetBackpackData redraws only what remains. Owned entries are collected
        /// first because removing while iterating would skip elements.
        /// </summary>
        void ReSetPage2Data()
        {
            List<ItemDataNode> HaveItems = new List<ItemDataNode>();
            for (int i = 0; i < m_Page2ItemList.Count; i++)
            {
                if (PlayerStatus.m_Instance.GetEquipAmount(m_Page2ItemList[i].m_iID) != 0)
                {
                    HaveItems.Add(m_Page2ItemList[i]);
                }
            }

            for (int i = 0; i < HaveItems.Count; i++)
            {
                m_Page2ItemList.Remove(HaveItems[i]);
            }

            for (int i = 0; i < m_BackPackRowNodeList.Count; i++)
            {
                for (int j = 0; j < m_BackPackRowNodeList[i].m_ItemBackgroudList.Count; j++)
                {
                    m_BackPackRowNodeList[i].m_ItemBackgroudList[j].GameObject.SetActive(false);
                }
            }
        }

        void SetBackpackData()
        {
            int iCount = 0;
            if (m_iPage == 0)
            {
                iCount = m_Page1ItemList.Count;
            }
            else if (m_iPage == 1)
            {
                iCount = m_Page2ItemList.Count;
            }
            else if (m_iPage == 2)
            {
                iCount = m_Page3ItemList.Count;
            }
            m_iLineCount = iCount / m_iItemCount;
            int ramindExist = iCount % m_iItemCount;
            if (ramindExist != 0)
            {
                m_iLineCount += 1;
            }

            ((UIProgressBar)m_ScrollBar.GetComponent<UIScrollBar>()).value = 0;
            // Four lines fit without scrolling, so counts up to 4 are clamped to 4, for example 12
            // items give 3 lines and become 4. The rows are made undraggable and row object 4 is
            // hidden; only the else branch shows it again.
            if (m_iLineCount <= 4)
            {
                m_iLineCount = 4;
                for (int i = 0; i < m_BackPackRowNodeList.Count; i++)
                {
                    m_BackPackRowNodeList[i].m_Row.GetComponent<UIDragScrollView>().enabled = false;
                    if (m_BackPackRowNodeList[i].m_iIndex == 4)
                    {
                        m_BackPackRowNodeList[i].m_Row.GameObject.SetActive(false);
                    }
                }
            }
            else
            {
                for (int i = 0; i < m_BackPackRowNodeList.Count; i++)
                {
                    m_BackPackRowNodeList[i].m_Row.GameObject.SetActive(true);
                    m_BackPackRowNodeList[i].m_Row.GetComponent<UIDragScrollView>().enabled = true;
                }
            }

            // UIWrapContent counts lines downward as 0, -1, -2 and so on. The lowest line index is
            // therefore minus the last line number, for example 7 lines give minIndex -6. Wrapping
            // is disabled when the grid does not scroll.
            m_UIWrapContent.GetComponent<UIWrapContent>().minIndex = -(m_iLineCount - 1);
            if (m_iLineCount <= 4)
            {
                m_UIWrapContent.GetComponent<UIWrapContent>().enabled = false;
            }
            else
            {
                m_UIWrapContent.GetComponent<UIWrapContent>().enabled = true;
            }
            m_UIWrapContent.GetComponent<UIScrollWrapBounds>().Resize();

            for (int i = 0; i < m_BackPackRowNodeList.Count; i++)
            {
                // With four lines, row object 4 is hidden and not filled.
                if (m_iLineCount == 4 && i == 4)
                {
                    break;
                }
                SetRowData(m_BackPackRowNodeList[i].m_Row.GameObject, i);
            }
        }

        void OnInitScrollItem(GameObject go, int wrapIndex, int realIndex)
        {
            int ID = -realIndex + 1;
            for (int i = 0; i < m_BackPackRowNodeList.Count; i++)
            {
                if (m_BackPackRowNodeList[i].m_iIndex == go.GetComponent<BackpackRowData>().m_iIndex)
                {
                    int iBackpack = (ID - 1) * m_iItemCount;
                    for (int j = 0; j < m_BackPackRowNodeList[i].m_SelectBoxList.Count; j++)
                    {
                        m_BackPackRowNodeList[i].m_SelectBoxList[j].GameObject.SetActive(false);
                        // The selection highlight follows the item index rather than the row
                        // object. It appears only if the selected item lies in this line, and it
                        // relies on SelectBoxList position j being column j.
                        if (m_iBackpackIndex == iBackpack + j)
                        {
                            m_BackPackRowNodeList[i].m_SelectBoxList[j].GameObject.SetActive(true);
                        }
                    }
                    for (int j = 0; j < m_BackPackRowNodeList[i].m_ItemBackgroudList.Count; j++)
                    {
                        m_BackPackRowNodeList[i].m_ItemBackgroudList[j].GameObject.SetActive(false);
                    }
                }
            }
            SetRowData(go, ID - 1);
        }

        /// <summary>
        /// Fills row object go with line iLineIndex of the current page. Each column j shows list
        /// item iLineIndex * 5 + j when that index exists, and the index is stored in
        /// RowData.m_iBackpack of the cell's background, icon and marker. Columns past the end are
        /// not touched, so callers hide them first.
        /// </summary>
        void SetRowData(GameObject go, int iLineIndex)
        {
            int index = go.GetComponent<BackpackRowData>().m_iIndex;
            int size = 0;
            if (m_iPage == 0)
            {
                size = m_Page1ItemList.Count;
            }
            else if (m_iPage == 1)
            {
                size = m_Page2ItemList.Count;
            }
            else if (m_iPage == 2)
            {
                size = m_Page3ItemList.Count;
            }

            for (int i = 0; i < m_BackPackRowNodeList.Count; i++)
            {
                if (m_BackPackRowNodeList[i].m_iIndex == index)
                {
                    int iBackpackIndex = 0;
                    for (int j = 0; j < m_iItemCount; j++)
                    {
                        iBackpackIndex = iLineIndex * m_iItemCount + j;
                        if (iBackpackIndex < size)
                        {
                            ItemDataNode itemdata = null;
                            if (m_iPage == 0)
                            {
                                itemdata = m_Page1ItemList[iBackpackIndex];
                            }
                            else if (m_iPage == 1)
                            {
                                itemdata = m_Page2ItemList[iBackpackIndex];
                            }
                            else if (m_iPage == 2)
                            {
                                itemdata = m_Page3ItemList[iBackpackIndex];
                            }
                            for (int k = 0; k < m_BackPackRowNodeList[i].m_ItemBackgroudList.Count; k++)
                            {
                                if (m_BackPackRowNodeList[i].m_ItemBackgroudList[k].GetComponent<RowData>().m_iIndex == j)
                                {
                                    m_BackPackRowNodeList[i].m_ItemBackgroudList[k].GameObject.SetActive(true);
                                    // ItemBackgroudOnClick later reads this stored list index to
                                    // learn which item the cell shows.
                                    m_BackPackRowNodeList[i].m_ItemBackgroudList[k].GetComponent<RowData>().m_iBackpack = iBackpackIndex;
                                    // Dragging is disabled on cells when the grid has only four
                                    // lines and cannot scroll.
                                    if (m_iLineCount == 4)
                                    {
                                        m_BackPackRowNodeList[i].m_ItemBackgroudList[k].GetComponent<UIDragScrollView>().enabled = false;
                                    }
                                    else
                                    {
                                        m_BackPackRowNodeList[i].m_ItemBackgroudList[k].GetComponent<UIDragScrollView>().enabled = true;
                                    }
                                    break;
                                }
                            }
                            for (int k = 0; k < m_BackPackRowNodeList[i].m_ItemIconList.Count; k++)
                            {
                                if (m_BackPackRowNodeList[i].m_ItemIconList[k].GetComponent<RowData>().m_iIndex == j)
                                {
                                    m_BackPackRowNodeList[i].m_ItemIconList[k].GetComponent<RowData>().m_iBackpack = iBackpackIndex;
                                    Texture mTexture = Game.AssetBundle.Load("Item", itemdata.m_strIConID) as Texture;
                                    // A texture that fails to load leaves the cell's previous icon
                                    // in place rather than clearing it.
                                    if (mTexture != null)
                                    {
                                        m_BackPackRowNodeList[i].m_ItemIconList[k].GetComponent<UITexture>().mainTexture = mTexture;
                                    }
                                    break;
                                }
                            }
                            for (int k = 0; k < m_BackPackRowNodeList[i].m_LvImageList.Count; k++)
                            {
                                if (m_BackPackRowNodeList[i].m_LvImageList[k].GetComponent<RowData>().m_iIndex == j)
                                {
                                    m_BackPackRowNodeList[i].m_LvImageList[k].GetComponent<RowData>().m_iBackpack = iBackpackIndex;
                                    // The marker shows when this list index already has an entry
                                    // in the current page's cart.
                                    if (CheckSelect(iBackpackIndex))
                                    {
                                        m_BackPackRowNodeList[i].m_LvImageList[k].GameObject.SetActive(true);
                                    }
                                    else
                                    {
                                        m_BackPackRowNodeList[i].m_LvImageList[k].GameObject.SetActive(false);
                                    }
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reports whether list index iIndex is in the current page's cart, by linear search over
        /// at most eight entries.
        /// </summary>
        bool CheckSelect(int iIndex)
        {
            if (m_iPage == 0)
            {
                for (int i = 0; i < m_SelectIndexList1.Count; i++)
                {
                    if (m_SelectIndexList1[i].m_iIndex == iIndex)
                    {
                        return true;
                    }
                }
            }
            else if (m_iPage == 1)
            {
                for (int i = 0; i < m_SelectIndexList2.Count; i++)
                {
                    if (m_SelectIndexList2[i].m_iIndex == iIndex)
                    {
                        return true;
                    }
                }
            }
            else if (m_iPage == 2)
            {
                for (int i = 0; i < m_SelectIndexList3.Count; i++)
                {
                    if (m_SelectIndexList3[i].m_iIndex == iIndex)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the current page's cart entry for list index iIndex, or null. BtnOKOnPress uses
        /// it to update an existing quantity instead of adding a duplicate entry.
        /// </summary>
        SellNode CheckChange(int iIndex)
        {
            if (m_iPage == 0)
            {
                for (int i = 0; i < m_SelectIndexList1.Count; i++)
                {
                    if (m_SelectIndexList1[i].m_iIndex == iIndex)
                    {
                        return m_SelectIndexList1[i];
                    }
                }
            }
            else if (m_iPage == 1)
            {
                for (int i = 0; i < m_SelectIndexList2.Count; i++)
                {
                    if (m_SelectIndexList2[i].m_iIndex == iIndex)
                    {
                        return m_SelectIndexList2[i];
                    }
                }
            }
            else if (m_iPage == 2)
            {
                for (int i = 0; i < m_SelectIndexList3.Count; i++)
                {
                    if (m_SelectIndexList3[i].m_iIndex == iIndex)
                    {
                        return m_SelectIndexList3[i];
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Refreshes every cart marker in the grid from the list index each marker last stored in
        /// SetRowData.
        /// </summary>
        void ReSetSelectImageVisible()
        {
            for (int i = 0; i < m_BackPackRowNodeList.Count; i++)
            {
                for (int j = 0; j < m_BackPackRowNodeList[i].m_LvImageList.Count; j++)
                {
                    m_BackPackRowNodeList[i].m_LvImageList[j].GameObject.SetActive(false);
                    if (CheckSelect(m_BackPackRowNodeList[i].m_LvImageList[j].GetComponent<RowData>().m_iBackpack))
                    {
                        m_BackPackRowNodeList[i].m_LvImageList[j].GameObject.SetActive(true);
                    }
                }
            }
        }

        /// <summary>
        /// Hides all grid cells and zeroes their stored list index, ready for a full redraw.
        /// </summary>
        void ReSetItemBackgroud()
        {
            for (int i = 0; i < m_BackPackRowNodeList.Count; i++)
            {
                for (int j = 0; j < m_BackPackRowNodeList[i].m_ItemBackgroudList.Count; j++)
                {
                    m_BackPackRowNodeList[i].m_ItemBackgroudList[j].GetComponent<RowData>().m_iBackpack = 0;
                    m_BackPackRowNodeList[i].m_ItemBackgroudList[j].GameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Hides all eight cart slots. Callers then re-show only the filled ones, so a slot past
        /// the end of a shortened cart disappears.
        /// </summary>
        void ReSelectItemBase()
        {
            for (int i = 0; i < m_SelectItemNodeList.Count; i++)
            {
                m_SelectItemNodeList[i].m_SelectItemBase.GameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Selects the clicked cell. It copies the list index, row object and column from the
        /// cell's RowData, moves the single select box there, refreshes the details and unit price,
        /// and refreshes the owned count.
        /// </summary>
        void ItemBackgroudOnClick(GameObject go)
        {
            m_iBackpackIndex = go.GetComponent<RowData>().m_iBackpack;
            m_iRowIndex = go.GetComponent<RowData>().m_iRow;
            m_iGridIndex = go.GetComponent<RowData>().m_iIndex;

            ReSetSelectBoxVisible();
            SetSelectData();
            CheckHave();
        }

        /// <summary>
        /// Acts on m_iBackpackIndex, the cell last selected by ItemBackgroudOnClick, not on go.
        /// Equipment already in the page 1 cart of store type 1 is ignored, since each piece is
        /// bought once.
        /// </summary>
        void ItemBackgroudOnDoubleClick(GameObject go)
        {
            if (m_iStoreType == 1 && m_iPage == 1 && HaveBuyItem())
            {
                return;
            }
            m_Group.GetComponent<AudioSource>().Play();
            CheckShowEnter();
        }

        /// <summary>
        /// Works out how many of the selected item may be bought and either rejects with a tip,
        /// opens the quantity dialog, or adds one unit straight to the cart. For store type 1 pages
        /// 0 and 1, one unit is added directly without a dialog.
        /// </summary>
        void CheckShowEnter()
        {
            ItemDataNode mItemData = null;
            int iCount = 0;
            if (m_iPage == 0)
            {
                iCount = m_SelectIndexList1.Count;
                mItemData = m_Page1ItemList[m_iBackpackIndex];
            }
            else if (m_iPage == 1)
            {
                iCount = m_SelectIndexList2.Count;
                mItemData = m_Page2ItemList[m_iBackpackIndex];
            }
            else if (m_iPage == 2)
            {
                iCount = m_SelectIndexList3.Count;
                mItemData = m_Page3ItemList[m_iBackpackIndex];
            }

            string strContent = string.Empty;
            // A full cart of m_iMaxSellCount entries refuses any further item.
            if (iCount == m_iMaxSellCount)
            {
                strContent = Game.StringData.GetString(15, 76);
                OpenTip(0, strContent);
                return;
            }

            // The money already committed to this item in the cart is added back, so editing an
            // existing entry does not count its own cost twice. For example, with 1000 money, a
            // cart total of 300 and this item at price 50 already twice in the cart, (1000 - 300 +
            // 100) / 50 gives 16.
            int iFocus = CheckBuyItem();
            int iStackAmount = 0;
            // Item type 4 may be bought up to a full stack regardless of how many are owned. Other
            // types are limited to the room left in the stack after m_iHaveAmount.
            if (mItemData.m_iItemType == 4)
            {
                iStackAmount = mItemData.m_iStackAmount;
            }
            else
            {
                iStackAmount = mItemData.m_iStackAmount - m_iHaveAmount;
            }

            int iMaxAmount = 0;
            int haveMoney = 0;
            int specialAmount = 0;
            if (m_iStoreType == 0)
            {
                if (m_iPage == 0)
                {
                    iMaxAmount = (PlayerStatus.m_Instance.Money - m_iTotalMoney + iFocus) / mItemData.m_iBuyMoney;
                }
                else
                {
                    // specialAmount only records that the special item is the currency, so the
                    // shortage message below can be chosen to match.
                    specialAmount = 1;
                    haveMoney = PlayerStatus.m_Instance.GetItemAmount(m_iSpecialID);
                    iMaxAmount = (haveMoney - m_iTotalMoney + iFocus) / mItemData.m_iBuyMoney;
                }
            }
            else if (m_iStoreType == 1)
            {
                if (m_iPage == 0 || m_iPage == 2)
                {
                    iMaxAmount = (PlayerStatus.m_Instance.Money - m_iTotalMoney + iFocus) / mItemData.m_iBuyMoney;
                }
                else
                {
                    specialAmount = 1;
                    haveMoney = PlayerStatus.m_Instance.GetItemAmount(m_iSpecialID);
                    // Page 1 equipment in store type 1 is bought one piece at a time. The cap is 1
                    // if the special item covers the cart plus this price, and 0 otherwise.
                    if (haveMoney < mItemData.m_iBuyMoney + m_iTotalMoney)
                    {
                        iMaxAmount = 0;
                    }
                    else
                    {
                        iMaxAmount = 1;
                    }
                }
            }

            // The dialog's limit is the smaller of remaining stack room and the affordable count.
            if (iStackAmount > iMaxAmount)
            {
                m_iMaxAmount = iMaxAmount;
            }
            else
            {
                m_iMaxAmount = iStackAmount;
            }

            // Zero stack room is reported before affordability, so a player at the stack limit
            // sees that message even when short of money.
            if (iStackAmount == 0)
            {
                strContent = Game.StringData.GetString(15, 189);
                OpenTip(0, strContent);
                return;
            }

            // The shortage message depends on the currency and on whether the cart is already
            // empty.
            if (iMaxAmount <= 0)
            {
                if (specialAmount == 0)
                {
                    if (iCount == 0)
                    {
                        strContent = Game.StringData.GetString(15, 47);
                    }
                    else
                    {
                        strContent = Game.StringData.GetString(15, 144);
                    }
                }
                else
                {
                    if (iCount == 0)
                    {
                        strContent = Game.StringData.GetString(15, 103);
                    }
                    else
                    {
                        strContent = Game.StringData.GetString(15, 151);
                    }
                }
                OpenTip(0, strContent);
                return;
            }

            // Every path that continues starts the quantity at one unit.
            m_iAmount = 1;

            if (m_iStoreType == 0)
            {
                ShowEnter(mItemData.m_strIConID);
            }
            else if (m_iPage == 0 || m_iPage == 1)
            {
                SellNode data = new SellNode();
                data.m_iAmount = m_iAmount;
                data.m_iPage = m_iPage;
                data.m_iIndex = m_iBackpackIndex;

                if (m_iPage == 0)
                {
                    m_SelectIndexList1.Add(data);
                }
                else if (m_iPage == 1)
                {
                    m_SelectIndexList2.Add(data);
                }

                ReSetSelectImageVisible();
                SetSelectItemData();
                ReSetTotalMoney();
                CheckBtnBuyVisible();
            }
            else
            {
                ShowEnter(mItemData.m_strIConID);
            }
        }

        /// <summary>
        /// Reports whether the selected index is already in page 1's cart. Only the store type 1
        /// double-click guard uses it.
        /// </summary>
        bool HaveBuyItem()
        {
            for (int i = 0; i < m_SelectIndexList2.Count; i++)
            {
                if (m_SelectIndexList2[i].m_iIndex == m_iBackpackIndex)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the cost already in the current page's cart for the selected item, quantity
        /// times m_iFouseMoney, or 0 if it is not there. It relies on SetAttributes having set the
        /// unit price for the same selection.
        /// </summary>
        int CheckBuyItem()
        {
            List<SellNode> SelectIndexList = null;
            if (m_iPage == 0)
            {
                SelectIndexList = m_SelectIndexList1;
            }
            else if (m_iPage == 1)
            {
                SelectIndexList = m_SelectIndexList2;
            }
            else if (m_iPage == 2)
            {
                SelectIndexList = m_SelectIndexList3;
            }

            int iFocus = 0;
            for (int i = 0; i < SelectIndexList.Count; i++)
            {
                if (SelectIndexList[i].m_iIndex == m_iBackpackIndex)
                {
                    iFocus = SelectIndexList[i].m_iAmount * m_iFouseMoney;
                    break;
                }
            }
            return iFocus;
        }

        /// <summary>
        /// Shows the select box on row object m_iRowIndex at column m_iGridIndex, then refreshes
        /// the details. It does not hide other boxes, so callers run ReSetSelectBoxVisible first.
        /// </summary>
        void SetSelectData()
        {
            for (int i = 0; i < m_BackPackRowNodeList.Count; i++)
            {
                if (m_iRowIndex == m_BackPackRowNodeList[i].m_iIndex)
                {
                    for (int j = 0; j < m_BackPackRowNodeList[i].m_SelectBoxList.Count; j++)
                    {
                        if (m_BackPackRowNodeList[i].m_SelectBoxList[j].GetComponent<RowData>().m_iIndex == m_iGridIndex)
                        {
                            m_BackPackRowNodeList[i].m_SelectBoxList[j].GameObject.SetActive(true);
                            break;
                        }
                    }
                }
            }
            // Sets m_iFouseMoney, which CheckBuyItem and the dialog cost labels read.
            SetAttributes();
        }

        void ReSetSelectBoxVisible()
        {
            for (int i = 0; i < m_BackPackRowNodeList.Count; i++)
            {
                for (int j = 0; j < m_BackPackRowNodeList[i].m_SelectBoxList.Count; j++)
                {
                    m_BackPackRowNodeList[i].m_SelectBoxList[j].GameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Shows the cart slots for the current page, one per entry in cart order, with quantity
        /// labels hidden for store type 1 pages 0 and 1. It only activates slots, so it is paired
        /// with ReSelectItemBase when the cart shrinks.
        /// </summary>
        void SetSelectItemData()
        {
            if (m_iPage == 0)
            {
                for (int i = 0; i < m_SelectIndexList1.Count; i++)
                {
                    ItemDataNode data = m_Page1ItemList[m_SelectIndexList1[i].m_iIndex];
                    m_SelectItemNodeList[i].m_SelectItemBase.GameObject.SetActive(true);
                    if (m_iStoreType == 0)
                    {
                        m_SelectItemNodeList[i].m_LabelAmount.GameObject.SetActive(true);
                    }
                    else
                    {
                        m_SelectItemNodeList[i].m_LabelAmount.GameObject.SetActive(false);
                    }
                    m_SelectItemNodeList[i].m_LabelAmount.Text = m_SelectIndexList1[i].m_iAmount.ToString();
                    Texture mTexture = Game.AssetBundle.Load("Item", data.m_strIConID) as Texture;
                    m_SelectItemNodeList[i].m_SelectItemIcon.GetComponent<UITexture>().mainTexture = mTexture;
                }
            }
            else if (m_iPage == 1)
            {
                for (int i = 0; i < m_SelectIndexList2.Count; i++)
                {
                    ItemDataNode data = m_Page2ItemList[m_SelectIndexList2[i].m_iIndex];
                    m_SelectItemNodeList[i].m_SelectItemBase.GameObject.SetActive(true);
                    if (m_iStoreType == 0)
                    {
                        m_SelectItemNodeList[i].m_LabelAmount.GameObject.SetActive(true);
                    }
                    else
                    {
                        m_SelectItemNodeList[i].m_LabelAmount.GameObject.SetActive(false);
                    }
                    m_SelectItemNodeList[i].m_LabelAmount.Text = m_SelectIndexList2[i].m_iAmount.ToString();
                    Texture mTexture = Game.AssetBundle.Load("Item", data.m_strIConID) as Texture;
                    m_SelectItemNodeList[i].m_SelectItemIcon.GetComponent<UITexture>().mainTexture = mTexture;
                }
            }
            else if (m_iPage == 2)
            {
                for (int i = 0; i < m_SelectIndexList3.Count; i++)
                {
                    ItemDataNode data = m_Page3ItemList[m_SelectIndexList3[i].m_iIndex];
                    m_SelectItemNodeList[i].m_SelectItemBase.GameObject.SetActive(true);
                    m_SelectItemNodeList[i].m_LabelAmount.GameObject.SetActive(true);
                    m_SelectItemNodeList[i].m_LabelAmount.Text = m_SelectIndexList3[i].m_iAmount.ToString();
                    Texture mTexture = Game.AssetBundle.Load("Item", data.m_strIConID) as Texture;
                    m_SelectItemNodeList[i].m_SelectItemIcon.GetComponent<UITexture>().mainTexture = mTexture;
                }
            }
        }

        /// <summary>
        /// Removes the cart entry at the slot's ImageData index, which equals its position in the
        /// cart list. It then redraws the slots, total, grid markers and buy button in that order.
        /// </summary>
        void SelectItemBaseOnDoubleClick(GameObject go)
        {
            if (Input.touchCount > 1) return;
            int iIndex = go.GetComponent<ImageData>().m_iIndex;
            if (m_iPage == 0)
            {
                m_SelectIndexList1.RemoveAt(iIndex);
            }
            else if (m_iPage == 1)
            {
                m_SelectIndexList2.RemoveAt(iIndex);
            }
            else if (m_iPage == 2)
            {
                m_SelectIndexList3.RemoveAt(iIndex);
            }

            m_Group.GetComponent<AudioSource>().Play();
            ReSelectItemBase();
            SetSelectItemData();
            ReSetTotalMoney();
            ReSetSelectImageVisible();
            CheckBtnBuyVisible();
        }

        /// <summary>
        /// Replaces the buy button with its mask while the current page's cart is empty, so a
        /// purchase cannot start with nothing selected.
        /// </summary>
        void CheckBtnBuyVisible()
        {
            int count = 0;
            if (m_iPage == 0)
            {
                count = m_SelectIndexList1.Count;
            }
            else if (m_iPage == 1)
            {
                count = m_SelectIndexList2.Count;
            }
            else if (m_iPage == 2)
            {
                count = m_SelectIndexList3.Count;
            }

            if (count == 0)
            {
                m_BtnBuyMask.GameObject.SetActive(true);
                m_BtnBuy.GameObject.SetActive(false);
            }
            else
            {
                m_BtnBuyMask.GameObject.SetActive(false);
                m_BtnBuy.GameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Opens the quantity dialog for the selected item, showing the amount, its cost at the
        /// current unit price, and the item's icon.
        /// </summary>
        void ShowEnter(string strImageID)
        {
            m_EnterGroup.GameObject.SetActive(true);
            m_LabelAmount.Text = m_iAmount.ToString();
            m_LabelFocusMoney.Text = (m_iAmount * m_iFouseMoney).ToString();
            Texture mTexture = Game.AssetBundle.Load("Item", strImageID) as Texture;
            m_FocusIcon.GetComponent<UITexture>().mainTexture = mTexture;
        }

        /// <summary>
        /// Pages 0 and 2 are paid in regular money and go through CheckMoney. Page 1 is paid in the
        /// special item and goes through CheckSpecialMoney.
        /// </summary>
        void BtnBuyOnClick(GameObject go)
        {
            if (Input.touchCount > 1) return;
            if (m_iPage == 0 || m_iPage == 2)
            {
                CheckMoney();
            }
            else
            {
                CheckSpecialMoney();
            }
        }

        /// <summary>
        /// Checks the regular-money balance and the free bag space against the current cart, then
        /// opens the yes/no prompt with the total. The actual purchase happens only in
        /// BtnYesOnPress.
        /// </summary>
        void CheckMoney()
        {
            string strContent = string.Empty;
            if (PlayerStatus.m_Instance.Money < m_iTotalMoney)
            {
                strContent = Game.StringData.GetString(15, 47);
                OpenTip(0, strContent);
            }
            else
            {
                int iCount = 0;
                if (m_iStoreType == 0)
                {
                    // Stackable items need a new backpack slot only when the player owns none of
                    // that item yet. Each cart entry not already held counts one slot.
                    for (int i = 0; i < m_SelectIndexList1.Count; i++)
                    {
                        if (!PlayerStatus.m_Instance.CheckItemHave(m_Page1ItemList[m_SelectIndexList1[i].m_iIndex].m_iID))
                        {
                            iCount++;
                        }
                    }

                    if (!PlayerStatus.m_Instance.CheckBackpackSpace(iCount))
                    {
                        strContent = Game.StringData.GetString(15, 85);
                        OpenTip(0, strContent);
                        return;
                    }
                }
                else if (m_iStoreType == 1)
                {
                    if (m_iPage == 0)
                    {
                        // Equipment needs one equipment-bag slot per cart entry, since each entry
                        // is a single piece.
                        iCount = m_SelectIndexList1.Count;
                        if (!PlayerStatus.m_Instance.CheckEquippackSpace(m_SelectIndexList1.Count))
                        {
                            strContent = Game.StringData.GetString(15, 85);
                            OpenTip(0, strContent);
                            return;
                        }
                    }
                    else if (m_iPage == 2)
                    {
                        for (int i = 0; i < m_SelectIndexList3.Count; i++)
                        {
                            if (!PlayerStatus.m_Instance.CheckItemHave(m_Page3ItemList[m_SelectIndexList3[i].m_iIndex].m_iID))
                            {
                                iCount++;
                            }
                        }

                        if (!PlayerStatus.m_Instance.CheckBackpackSpace(iCount))
                        {
                            strContent = Game.StringData.GetString(15, 85);
                            OpenTip(0, strContent);
                            return;
                        }
                    }
                }

                //確認購買 共 {0}金幣
                strContent = Game.StringData.GetString(15, 84);
                strContent = string.Format(strContent, m_iTotalMoney);
                OpenTip(1, strContent);
            }
        }

        /// <summary>
        /// Same checks as CheckMoney, but the balance is the count of the m_iSpecialID item and
        /// page 1's cart is used.
        /// </summary>
        void CheckSpecialMoney()
        {
            string strContent = string.Empty;
            if (!PlayerStatus.m_Instance.CheckItemAmount(m_iSpecialID, m_iTotalMoney))
            {
                strContent = Game.StringData.GetString(15, 103);
                OpenTip(0, strContent);
            }
            else
            {
                int iCount = 0;
                if (m_iStoreType == 0)
                {
                    for (int i = 0; i < m_SelectIndexList2.Count; i++)
                    {
                        if (!PlayerStatus.m_Instance.CheckItemHave(m_Page2ItemList[m_SelectIndexList2[i].m_iIndex].m_iID))
                        {
                            iCount++;
                        }
                    }

                    if (!PlayerStatus.m_Instance.CheckBackpackSpace(iCount))
                    {
                        strContent = Game.StringData.GetString(15, 85);
                        OpenTip(0, strContent);
                        return;
                    }
                }
                else if (m_iStoreType == 1)
                {
                    iCount = m_SelectIndexList2.Count;
                    if (!PlayerStatus.m_Instance.CheckEquippackSpace(m_SelectIndexList2.Count))
                    {
                        strContent = Game.StringData.GetString(15, 85);
                        OpenTip(0, strContent);
                        return;
                    }
                }
                //確認購買 共 {0}冰蟬
                strContent = Game.StringData.GetString(15, 102);
                strContent = string.Format(strContent, m_iTotalMoney);
                OpenTip(1, strContent);
            }
        }

        void BtnReturnOnClick(GameObject go)
        {
            if (Input.touchCount > 1) return;
            AndroidBreak();
        }

        /// <summary>
        /// Closes the shop. It clears the open-UI record and the input flags, hides the panel,
        /// saves, empties all three carts and the total, and then shows the control and system
        /// forms and hides the city form by tag and name.
        /// </summary>
        public void AndroidBreak()
        {
            #region 記錄關閉
            PlayerStatus.m_Instance.m_strOpenUIName = string.Empty;
            #endregion
            GameGlobal.m_bCantTouchOpenUI = false;
            m_Group.GameObject.SetActive(false);
            // StartCoroutine runs SaveData's body up to its only yield at once, so the data is
            // written before the carts are cleared below.
            StartCoroutine(SaveData());
            m_SelectIndexList1.Clear();
            m_SelectIndexList2.Clear();
            m_SelectIndexList3.Clear();
            m_iTotalMoney = 0;
            GameGlobal.m_bUncontrollable = false;
            GameObject[] objectList = GameObject.FindGameObjectsWithTag("cForm");
            for (int i = 0; i < objectList.Length; i++)
            {
                if (objectList[i].name.Equals("cFormControl"))
                {
                    objectList[i].GetComponent<UIControl>().Show();
                }
                if (objectList[i].name.Equals("cFormSystem"))
                {
                    objectList[i].GetComponent<UISystem>().Show();
                }
                if (objectList[i].name.Equals("cFormCity"))
                {
                    objectList[i].GetComponent<UICity>().Hide();
                }
            }
        }

        /// <summary>
        /// Saves the basic, backpack and equipment-bag data, then yields once. All saving happens
        /// before the first yield.
        /// </summary>
        IEnumerator SaveData()
        {
            CSaveLoadData.SaveBasisData();
            CSaveLoadData.SaveBackpackData();
            CSaveLoadData.SaveEquippackData();
            yield return null;
        }

        /// <summary>
        /// Recomputes the total for the current page's cart as the sum of price times quantity and
        /// updates the label. For example, entries priced 30 x 3 and 100 x 1 give 190.
        /// </summary>
        void ReSetTotalMoney()
        {
            m_iTotalMoney = 0;
            ItemDataNode mItemData = null;
            if (m_iPage == 0)
            {
                for (int i = 0; i < m_SelectIndexList1.Count; i++)
                {
                    mItemData = m_Page1ItemList[m_SelectIndexList1[i].m_iIndex];
                    m_iTotalMoney += mItemData.m_iBuyMoney * m_SelectIndexList1[i].m_iAmount;
                }
            }
            else if (m_iPage == 1)
            {
                for (int i = 0; i < m_SelectIndexList2.Count; i++)
                {
                    mItemData = m_Page2ItemList[m_SelectIndexList2[i].m_iIndex];
                    m_iTotalMoney += mItemData.m_iBuyMoney * m_SelectIndexList2[i].m_iAmount;
                }
            }
            else if (m_iPage == 2)
            {
                for (int i = 0; i < m_SelectIndexList3.Count; i++)
                {
                    mItemData = m_Page3ItemList[m_SelectIndexList3[i].m_iIndex];
                    m_iTotalMoney += mItemData.m_iBuyMoney * m_SelectIndexList3[i].m_iAmount;
                }
            }
            m_LabelTotal.Text = m_iTotalMoney.ToString();
        }

        /// <summary>
        /// Closes the quantity dialog without changing the cart.
        /// </summary>
        void BtnCloseOnClick(GameObject go)
        {
            if (Input.touchCount > 1) return;
            m_EnterGroup.GameObject.SetActive(false);
        }

        /// <summary>
        /// Press shows the pressed sprite. Release commits the dialog's quantity: it updates the
        /// item's existing cart entry or adds a new one, then refreshes the cart slots, total and
        /// buy button.
        /// </summary>
        void BtnOKOnPress(GameObject go, bool state)
        {
            if (Input.touchCount > 1) return;
            if (state)
            {
                m_BtnOKDown.GameObject.SetActive(true);
            }
            else
            {
                m_BtnOKDown.GameObject.SetActive(false);
                m_EnterGroup.GameObject.SetActive(false);
                SellNode data = null;
                data = CheckChange(m_iBackpackIndex);
                if (data != null)
                {
                    data.m_iAmount = m_iAmount;
                }
                else
                {
                    data = new SellNode();
                    data.m_iAmount = m_iAmount;
                    data.m_iPage = m_iPage;
                    data.m_iIndex = m_iBackpackIndex;
                    if (m_iPage == 0)
                    {
                        m_SelectIndexList1.Add(data);
                    }
                    else if (m_iPage == 1)
                    {
                        m_SelectIndexList2.Add(data);
                    }
                    else if (m_iPage == 2)
                    {
                        m_SelectIndexList3.Add(data);
                    }
                    // Only a new entry changes which cells are in the cart, so grid markers are
                    // refreshed only in this branch.
                    ReSetSelectImageVisible();
                }
                SetSelectItemData();
                ReSetTotalMoney();
                CheckBtnBuyVisible();
            }
        }

        /// <summary>
        /// Each press lowers the quantity by one, never below 1, and starts the hold timer for
        /// Update's auto-repeat. Release stops the repeat and restores the half-second starting
        /// interval.
        /// </summary>
        void BtnLessOnPress(GameObject go, bool state)
        {
            if (Input.touchCount > 1) return;
            if (state)
            {
                m_BtnLessEffect.GameObject.SetActive(true);
                m_bLessDown = true;
                m_iAmount--;
                if (m_iAmount <= 0)
                {
                    m_iAmount = 1;
                }
                m_LabelAmount.Text = m_iAmount.ToString();
                m_fNowTime = Time.time;
                m_LabelFocusMoney.Text = (m_iAmount * m_iFouseMoney).ToString();
            }
            else
            {
                m_BtnLessEffect.GameObject.SetActive(false);
                m_bLessDown = false;
                m_fAddTime = 0.5f;
            }
        }

        /// <summary>
        /// Each press raises the quantity by one, capped at m_iMaxAmount, and starts the hold timer
        /// for Update's auto-repeat. Release stops the repeat and restores the starting interval.
        /// </summary>
        void BtnAddAmountOnPress(GameObject go, bool state)
        {
            if (Input.touchCount > 1) return;
            if (state)
            {
                m_BtnAddEffect.GameObject.SetActive(true);
                m_bAddDown = true;
                m_iAmount++;
                if (m_iAmount > m_iMaxAmount)
                {
                    m_iAmount = m_iMaxAmount;
                }
                m_LabelAmount.Text = m_iAmount.ToString();
                m_fNowTime = Time.time;
                m_LabelFocusMoney.Text = (m_iAmount * m_iFouseMoney).ToString();
            }
            else
            {
                m_BtnAddEffect.GameObject.SetActive(false);
                m_bAddDown = false;
                m_fAddTime = 0.5f;
            }
        }

        /// <summary>
        /// Sets the quantity to 1 on release and updates the amount and cost labels.
        /// </summary>
        void BtnMinOnPress(GameObject go, bool state)
        {
            if (Input.touchCount > 1) return;
            if (state)
            {
                m_BtnMinEffect.GameObject.SetActive(true);
            }
            else
            {
                m_BtnMinEffect.GameObject.SetActive(false);
                m_iAmount = 1;
                m_LabelAmount.Text = m_iAmount.ToString();
                m_LabelFocusMoney.Text = (m_iAmount * m_iFouseMoney).ToString();
            }
        }

        /// <summary>
        /// Sets the quantity to m_iMaxAmount on release, the cap computed by CheckShowEnter.
        /// </summary>
        void BtnMaxOnPress(GameObject go, bool state)
        {
            if (Input.touchCount > 1) return;
            if (state)
            {
                m_BtnMaxEffect.GameObject.SetActive(true);
            }
            else
            {
                m_BtnMaxEffect.GameObject.SetActive(false);
                m_iAmount = m_iMaxAmount;
                m_LabelAmount.Text = m_iAmount.ToString();
                m_LabelFocusMoney.Text = (m_iAmount * m_iFouseMoney).ToString();
            }
        }

        /// <summary>
        /// Shows the tooltip with strMsg. Type 0 has a single dismiss button for messages, and type
        /// 1 has yes and no for purchase confirmation.
        /// </summary>
        void OpenTip(int iType, string strMsg)
        {
            m_TooltipGroup.GameObject.SetActive(true);
            if (iType == 0)
            {
                m_BtnNo.GameObject.SetActive(false);
                m_BtnYes.GameObject.SetActive(false);
                m_BtnYes2.GameObject.SetActive(true);
            }
            else if (iType == 1)
            {
                m_BtnNo.GameObject.SetActive(true);
                m_BtnYes.GameObject.SetActive(true);
                m_BtnYes2.GameObject.SetActive(false);
            }
            m_LabelTip.Text = strMsg;
        }

        void BtnNoOnPress(GameObject go, bool state)
        {
            if (Input.touchCount > 1) return;
            if (state)
            {
                m_BtnNoDown.GameObject.SetActive(true);
            }
            else
            {
                m_TooltipGroup.GameObject.SetActive(false);
                m_BtnNoDown.GameObject.SetActive(false);
            }
        }

        /// <summary>
        /// On release, carries out the purchase for the current page. It deducts the total from the
        /// page's currency, grants each cart entry (items with their quantity, equipment one piece
        /// each) and clears that cart. It then refreshes total, slots, owned count and markers.
        /// </summary>
        void BtnYesOnPress(GameObject go, bool state)
        {
            if (Input.touchCount > 1) return;
            if (state)
            {
                m_BtnYesDown.GameObject.SetActive(true);
            }
            else
            {
                m_TooltipGroup.GameObject.SetActive(false);
                m_BtnYesDown.GameObject.SetActive(false);
                int i = 0;
                if (m_iPage == 0)
                {
                    PlayerStatus.m_Instance.LessMoney(m_iTotalMoney);
                    for (i = 0; i < m_SelectIndexList1.Count; i++)
                    {
                        if (m_iStoreType == 0)
                        {
                            PlayerStatus.m_Instance.AddItem(m_Page1ItemList[m_SelectIndexList1[i].m_iIndex].m_iID, m_SelectIndexList1[i].m_iAmount, false);
                        }
                        else if (m_iStoreType == 1)
                        {
                            PlayerStatus.m_Instance.AddEquip(0, m_Page1ItemList[m_SelectIndexList1[i].m_iIndex].m_iID, false);
                        }
                    }
                    m_SelectIndexList1.Clear();
                }
                else if (m_iPage == 1)
                {
                    // Page 1 spends the special item instead of money. The city UI's balance is
                    // refreshed when that UI exists.
                    PlayerStatus.m_Instance.LessItemByID(m_iSpecialID, m_iTotalMoney);
                    if (Game.UI.Get<UICity>() != null)
                    {
                        Game.UI.Get<UICity>().ReSetMoney();
                    }
                    for (i = 0; i < m_SelectIndexList2.Count; i++)
                    {
                        if (m_iStoreType == 0)
                        {
                            PlayerStatus.m_Instance.AddItem(m_Page2ItemList[m_SelectIndexList2[i].m_iIndex].m_iID, m_SelectIndexList2[i].m_iAmount, false);
                        }
                        else if (m_iStoreType == 1)
                        {
                            PlayerStatus.m_Instance.AddEquip(0, m_Page2ItemList[m_SelectIndexList2[i].m_iIndex].m_iID, false);
                        }
                    }
                    m_SelectIndexList2.Clear();

                    // Bought equipment must leave page 1, so the list is filtered and the grid
                    // redrawn. The selection returns to the first cell, which may be absent if the
                    // list is now empty; SetAttributes and CheckHave allow for that.
                    if (m_iStoreType == 1)
                    {
                        ReSetPage2Data();
                        SetBackpackData();
                        m_iBackpackIndex = 0;
                        m_iRowIndex = 0;
                        m_iGridIndex = 0;
                        ReSetSelectBoxVisible();
                        SetSelectData();
                    }

                }
                else if (m_iPage == 2)
                {
                    PlayerStatus.m_Instance.LessMoney(m_iTotalMoney);
                    for (i = 0; i < m_SelectIndexList3.Count; i++)
                    {
                        PlayerStatus.m_Instance.AddItem(m_Page3ItemList[m_SelectIndexList3[i].m_iIndex].m_iID, m_SelectIndexList3[i].m_iAmount, false);
                    }
                    m_SelectIndexList3.Clear();
                }

                // Zeroed, then recomputed from the now-empty cart, which also resets the total
                // label.
                m_iTotalMoney = 0;
                ReSelectItemBase();
                ReSetTotalMoney();
                CheckHave();
                ReSetSelectImageVisible();
            }
        }

        /// <summary>
        /// Dismisses the single-button message tooltip on release.
        /// </summary>
        void BtnYes2OnPress(GameObject go, bool state)
        {
            if (Input.touchCount > 1) return;
            if (state)
            {
                m_BtnYes2Down.GameObject.SetActive(true);
            }
            else
            {
                m_TooltipGroup.GameObject.SetActive(false);
                m_BtnYes2Down.GameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Drops the texture references on the dialog icon, every cart slot icon and every grid
        /// icon when the layer is destroyed.
        /// </summary>
        void OnDestroy()
        {
            m_FocusIcon.Texture = null;

            for (int i = 0; i < m_SelectItemNodeList.Count; i++)
            {
                m_SelectItemNodeList[i].m_SelectItemIcon.Texture = null;
            }

            for (int i = 0; i < m_BackPackRowNodeList.Count; i++)
            {
                for (int k = 0; k < m_BackPackRowNodeList[i].m_ItemIconList.Count; k++)
                {
                    m_BackPackRowNodeList[i].m_ItemIconList[k].Texture = null;
                }
            }
        }

        /// <summary>
        /// Drives auto-repeat while the add or less button is held. Each time the current interval
        /// has passed, it steps the quantity and shortens the interval by 5 * deltaTime, floored at
        /// 0. At 60 fps that is about 0.083 s per step (0.5, 0.417, 0.333 and so on), so after
        /// about six steps it changes every frame.
        /// </summary>
        void Update()
        {
            if (m_bAddDown)
            {
                if (Time.time - m_fNowTime >= m_fAddTime)
                {
                    m_fNowTime = Time.time;
                    m_fAddTime = m_fAddTime - 5 * Time.deltaTime > 0 ? m_fAddTime - 5 * Time.deltaTime : 0;
                    m_iAmount++;
                    // Reaching the cap stops the add repeat until the button is pressed again.
                    if (m_iAmount > m_iMaxAmount)
                    {
                        m_iAmount = m_iMaxAmount;
                        m_bAddDown = false;
                    }
                    m_LabelAmount.Text = m_iAmount.ToString();
                    m_LabelFocusMoney.Text = (m_iAmount * m_iFouseMoney).ToString();
                }
            }


            if (m_bLessDown)
            {
                if (Time.time - m_fNowTime >= m_fAddTime)
                {
                    m_fNowTime = Time.time;
                    m_fAddTime = m_fAddTime - 5 * Time.deltaTime > 0 ? m_fAddTime - 5 * Time.deltaTime : 0;
                    m_iAmount--;
                    // Dropping to 0 stops the less repeat and puts the quantity back to 1.
                    if (m_iAmount <= 0)
                    {
                        m_bLessDown = false;
                        m_iAmount = 1;
                    }
                    m_LabelAmount.Text = m_iAmount.ToString();
                    m_LabelFocusMoney.Text = (m_iAmount * m_iFouseMoney).ToString();
                }
            }
        }
    }
}
