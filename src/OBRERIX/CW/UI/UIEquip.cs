/*
 * Runs an equipment screen: a tab picks a character from PlayerStatus, its four slots show icons
 * and lock overlays, and the equip bag is drawn five cells per line on six row objects that NGUI's
 * UIWrapContent recycles. AssignControl stores named child controls and hooks their events; Show
 * resets the selection, loads the character through SetBtnTabStatus and builds m_BackpackIndexList
 * for SetBackpackData and SetRowData. Handlers share m_iSelectIndex, m_iBackpackIndex and the stat
 * totals, which SetAttributesData must refresh before SetPackAttributesData compares an item.
 * Filter and tooltip popups rebuild the list or sell slot unlocks, and every exit starts SaveData.
 */
namespace OBRERIX.CW.UI
{
    #region 系統外掛
    using UnityEngine;
    using System.Collections;
    using System.Collections.Generic;
    using System;
    #endregion
    /// <summary>
    /// Every Control field below stays null until AssignControl receives a child whose Transform
    /// name matches its case. Names that appear several times, such as BtnTab, Row or
    /// ItemBackgroud, are collected into lists instead of single fields.
    /// </summary>
    public class UIEquip : UILayer
    {          
        /// <summary>
        /// Root panel of the screen: Show activates it, ReSetScrollView deactivates it, and its
        /// AudioSource plays whenever an item is put on or taken off.
        /// </summary>
        private Control m_Group;//框架底
        /// <summary>
        /// Pressing this backdrop moves the touch effect to the finger position and restarts its
        /// tweens in BlackBaseOnPress.
        /// </summary>
        private Control m_BlackBase;//按背景       
        /// <summary>
        /// Parent of both effect sprites, so one position change moves both; it is repositioned on
        /// each press and hidden again only by the public TouchEffectEnd.
        /// </summary>
        private Control m_TouchEffectGroup;//按背景特效
        private Control m_TouchEffect1;//按背景特效
        private Control m_TouchEffect2;//按背景特效

        /// <summary>
        /// Each tab carries a BtnIndex whose m_strMsg holds a character ID and whose m_iIndex picks
        /// the tab that Show greys out; clicks go to BtnTabOnClick.
        /// </summary>
        private List<Control> m_BtnTabList;//角色切換按紐
        /// <summary>
        /// Highlight overlays, matched to characters by BtnIndex.m_strMsg; SetBtnTabStatus shows
        /// only the one for the selected ID.
        /// </summary>
        private List<Control> m_BtnTabOnList;//角色切換選取
        /// <summary>
        /// Overlays that CheckTabVisible shows on tabs whose character ID is missing from
        /// PlayerStatus.m_CharList.
        /// </summary>
        private List<Control> m_BtnTabClose;//角色切換關閉

        /// <summary>
        /// Filled by ImageData index rather than arrival order, which is why Awake sizes it to four
        /// null entries first. Every entry must be assigned before ReSetSelectBoxVisible runs,
        /// because it touches all four.
        /// </summary>
        private List<Control> m_EquipSelectBoxList;//目前選取裝備框

        private Control m_ItemEquip1;//裝備欄1
        private Control m_EquipIcon1;//裝備icon1
        /// <summary>
        /// Frames matched to slots by ImageData.m_iIndex; BoxLockVisible shows only the one equal
        /// to m_iSelectIndex.
        /// </summary>
        private List<Control> m_BoxLockList;//裝備鎖框
        private Control m_ItemEquip2;//裝備欄2
        private Control m_EquipIcon2;//裝備icon2
        private Control m_ItemEquip3;//裝備欄3
        private Control m_EquipIcon3;//裝備icon3
        /// <summary>
        /// Lock overlay for slot index 2, visible while m_cUseChar.m_bEquipOpen3 is false;
        /// m_LockImage2 plays the same role for slot index 3 and m_bEquipOpen4.
        /// </summary>
        private Control m_LockImage1;//上鎖
        private Control m_ItemEquip4;//裝備欄4
        private Control m_EquipIcon4;//裝備icon4
        private Control m_LockImage2;//上鎖
        /// <summary>
        /// Its UIWrapContent calls OnInitScrollItem for recycled rows; SetBackpackData sets
        /// minIndex and turns the component on only when the list needs more than five lines.
        /// </summary>
        private Control m_UIWrapContent;//物品列
        private Control m_ScrollView;
        private Control m_ScrollBar;//撥放條        
        /// <summary>
        /// Six nodes built in Awake with m_iIndex 0 to 5. AssignControl drops each row and its
        /// cells into the node whose index matches the BackpackRowData or RowData component on the
        /// child.
        /// </summary>
        private List<BackPackRowNode> m_BackPackRowNodeList;
        /// <summary>
        /// Number of row objects kept alive. With at most five lines of content the sixth row is
        /// hidden and scrolling is turned off; otherwise the six rows are recycled as the list
        /// scrolls.
        /// </summary>
        private int m_iMaxRowCount = 6;
        private int m_iItemCount = 5;//每列5個
        /// <summary>
        /// Bound of the slot loops; the slots themselves are reached through if chains over
        /// m_iEquipSlot1 to m_iEquipSlot4 and the matching icon fields.
        /// </summary>
        private int m_iMaxEquipCount = 4;//裝備格子數量

        private Control m_BtnReturn;//返回
        private Control m_BtnItem;//背包
        private Control m_BtnCharacter;//能力
        private Control m_BtnFilter;//篩選

        private Control m_LabelName;//名子
        private Control m_AccessorisScrollView;
        private Control m_LabelComment;//裝備說明
        private Control m_LabelSkill;//裝備技能
        /// <summary>
        /// Total stat labels; LabelData.m_iIndex 0 to 3 picks HP, MP, Def or MDef in
        /// SetAttributesData.
        /// </summary>
        private List<Control> m_LabelEquipList;//裝備類型數值
        /// <summary>
        /// Labels showing the size of the stat change a swap would cause; the sign is carried by
        /// the color tag and the matching arrow.
        /// </summary>
        private List<Control> m_LabelChangeList;//裝備變化數值
        private List<Control> m_AttributesImageList;//裝備屬性種類，紅星星
        /// <summary>
        /// Arrow sprites matched to stats by ImageData.m_iIndex; hidden when there is no change.
        /// </summary>
        private List<Control> m_AttributesArrowList;//數值前方箭頭

        /// <summary>
        /// Character whose slots are on screen. It starts empty, is set by SetBtnTabStatus, and
        /// BtnTabOnClick ignores a click on the tab already selected.
        /// </summary>
        private string m_strSelectCharID;
        private int m_iLineCount;//列數    
        /// <summary>
        /// Besides the frame, it decides which slot a bag double-click fills, which slot
        /// SetPackAttributesData compares against, and which slot BtnBuyOnPress unlocks.
        /// </summary>
        private int m_iSelectIndex;//目前選取第幾格裝備框 0~3
        /// <summary>
        /// Index into PlayerStatus.m_Instance.m_EquippackList, not a position in
        /// m_BackpackIndexList; the selection box and every description read it.
        /// </summary>
        private int m_iBackpackIndex;//目前選取背包Index
        /// <summary>
        /// Row object index 0 to 5 of the last pressed cell, not a content line; SetSelectData
        /// matches it against BackPackRowNode.m_iIndex together with the column in m_iGridIndex.
        /// </summary>
        private int m_iRowIndex;//目前選取第幾列
        private int m_iGridIndex;//選取第幾欄
        private CharacterBaseNode m_cUseChar;
        /// <summary>
        /// Display order of the bag: each value is an index into m_EquippackList, and the list
        /// holds either every index in ascending order or the filtered and sorted ones.
        /// </summary>
        private List<int> m_BackpackIndexList;//要顯示的物品背包Index
        private bool m_bFilter;//是否篩選
        /// <summary>
        /// Prices for unlocking slots: the first locked slot opened costs m_iOpen1Money and the
        /// second m_iOpen2Money. m_iOpenMoney holds the price last offered, so BtnBuyOnPress
        /// charges the amount the player saw.
        /// </summary>
        private int m_iOpen1Money;
        private int m_iOpen2Money;
        private int m_iOpenMoney;
        /// <summary>
        /// Set by Show; while true, BtnTabOnClick refuses to switch to character "C002".
        /// </summary>
        private bool m_bCantUse;//只能使用阿毒行李箱
        private int m_iOldSelect;
        /// <summary>
        /// Current totals from SetAttributesData: level data, the character's own bonuses, built
        /// buildings and the four equipped items.
        /// </summary>
        private int m_iTotalHp;
        private int m_iTotalMp;
        private int m_iTotalDef;
        private int m_iTotalMDef;
        /// <summary>
        /// What the totals would become if the compared bag item replaced the item in the selected
        /// slot; written by SetPackAttributesData.
        /// </summary>
        private int m_iChangeHp;
        private int m_iChangeMp;
        private int m_iChangeDef;
        private int m_iChangeMDef;

        private Control m_FilterGroup;//篩選物品彈出視窗
        private Control m_BtnCancel;//取消
        private Control m_BtnOK;//確定
        private Control m_BtnCancelDown;
        private Control m_BtnOKDown;
        private List<Control> m_BtnCheckTypeList;//物品種類menu
        private List<Control> m_BtnCheckTypeSelectList;//物品種類選取
        private List<Control> m_LabelTypeList;//物品種類
        private List<Control> m_BtnSequenceList;//排序方式
        private List<Control> m_BtnSequenceSelectList;//排序方式選取
        private List<Control> m_LabelSequenceList;//排序方式
        private List<Control> m_BtnEffectList;//效果
        private List<Control> m_BtnEffectSelectList;//效果選取
        private List<Control> m_LabelEffectList;//效果
        /// <summary>
        /// Type, order and effect are set to 0 each time the filter popup opens and only reshape
        /// the list once OK sets m_bFilter; the teaching branch in Show sets m_iOrder to 1 and
        /// keeps whatever type and effect are stored.
        /// </summary>
        private int m_iItemType;//0:HP、1:MP、2:Def、3:MDef
        private int m_iOrder;//0:由高排到低、1:由低排到高
        private int m_iEffect;//0:全部、1:僅看有能力加持的物品

        /// <summary>
        /// Popup with two button layouts chosen by ShowTip: close plus buy for an unlock price, or
        /// one close button for a message.
        /// </summary>
        private Control m_TooltipGroup;//提示彈出視窗
        private Control m_BtnClose;//關閉
        private Control m_BtnBuy;//購買
        private Control m_BtnCloseDown;
        private Control m_BtnBuyDown;
        private Control m_BtnBuyClose;//關閉
        private Control m_BtnBuyCloseDown;
        private Control m_LabelTip;

        /// <summary>
        /// Long-press tip for a bag item, shown by Update and filled by SetEquipData; tapping its
        /// ItemTipBase hides it.
        /// </summary>
        private Control m_ItemtipGroup;//裝備提示框
        private Control m_LabelEquipSkill;//技能
        private Control m_LabelEquipName;//名子
        private Control m_ItemTipBase;//按背景
        private List<Control> m_LblAttributesList;//數值
        /// <summary>
        /// A press on a bag cell sets this flag and puts m_fShowTipTime one second ahead; release
        /// clears both, so Update only opens the tip for a press held that long.
        /// </summary>
        private bool m_bTouchOnEquip;
        private float m_fShowTipTime;

        /// <summary>
        /// True only while ReSetScrollView moves the scroll view and switches components, so any
        /// OnInitScrollItem call made during that time returns without touching rows.
        /// </summary>
        private bool m_bOut;

        /// <summary>
        /// Clicking it reopens the screen through Show.
        /// </summary>
        private Control m_Sprite2;

        /// <summary>
        /// All lists and the six row nodes are created before base.Awake is called, so every list
        /// that AssignControl writes into, some of them by index, exists before any control is
        /// assigned.
        /// </summary>
        protected override void Awake()
        {
            m_BtnTabList = new List<Control>();
            m_BtnTabOnList = new List<Control>();
            m_BtnTabClose = new List<Control>();          
            m_LabelEquipList = new List<Control>();
            m_LabelChangeList = new List<Control>();
            m_AttributesImageList = new List<Control>();
            m_AttributesArrowList = new List<Control>();
            m_BoxLockList = new List<Control>();
            m_BtnCheckTypeList = new List<Control>();
            m_BtnCheckTypeSelectList = new List<Control>();
            m_LabelTypeList = new List<Control>();
            m_BtnSequenceList = new List<Control>();
            m_BtnSequenceSelectList = new List<Control>();
            m_LabelSequenceList = new List<Control>();
            m_BtnEffectList = new List<Control>();
            m_BtnEffectSelectList = new List<Control>();
            m_LabelEffectList = new List<Control>();
            m_BackPackRowNodeList = new List<BackPackRowNode>();
            m_BackpackIndexList = new List<int>();
            m_LblAttributesList = new List<Control>();
            m_EquipSelectBoxList = new List<Control>();

            // Four placeholders let AssignControl store each EquipSelectBox at its ImageData
            // index; an index outside 0 to 3 would throw.
            for (int i = 0; i < 4; i++)
            {
                m_EquipSelectBoxList.Add(null);
            }

            // Each node's m_iIndex is the value the BackpackRowData and RowData indices on the
            // scene controls are matched against.
            for (int i = 0; i < m_iMaxRowCount; i++)
            {
                BackPackRowNode tempNode = new BackPackRowNode();
                tempNode.m_iIndex = i;
                m_BackPackRowNodeList.Add(tempNode);
            }
            base.Awake();
        }


        /// <summary>
        /// Prices and the restriction flag get their starting values here; m_iOpenMoney stays 0
        /// until a locked slot is tapped.
        /// </summary>
        private void Start()
        {
            m_strSelectCharID = string.Empty;
            m_iOpen1Money = 20000;
            m_iOpen2Money = 40000;
            m_iOpenMoney = 0;
            m_bCantUse = false;
         
        }

        /// <summary>
        /// Receives a child Transform; its name chooses the field or list it is stored in and which
        /// handlers are hooked, and names with no case are ignored. Repeated controls are appended
        /// in arrival order, except EquipSelectBox and the row parts, which are placed by the index
        /// their data component carries.
        /// </summary>
        protected override void AssignControl(Transform sender)
        {
            switch (sender.name)
            {
                // ~~~~~~ 框架底 ~~~~~~

                case "Group":
                    {                        
                        m_Group = (Control)sender;
                    }

                    break;
                case "BlackBase":
                    {
                        m_BlackBase = (Control)sender;
                        // Only press events are used so the effect starts at touch down.
                        m_BlackBase.OnPress += BlackBaseOnPress;
                    }

                    break;
                case "TouchEffectGroup":
                    {
                        m_TouchEffectGroup = (Control)sender;
                        
                    }

                    break;
                case "TouchEffect1":
                    {
                        m_TouchEffect1 = (Control)sender;
                      
                    }

                    break;
                case "TouchEffect2":
                    {
                        m_TouchEffect2 = (Control)sender;
                       
                    }

                    break;
                // ~~~~~~ 角色切換 ~~~~~~
                case "BtnTab":
                    {
                        Control a = (Control)sender;
                        // Tabs are collected in arrival order; every later lookup goes by
                        // character ID or BtnIndex.m_iIndex, so that order does not matter.
                        a.OnClick += BtnTabOnClick;
                        m_BtnTabList.Add(a);
                       
                    }

                    break;
                case "BtnTabOn":
                    {
                        Control a = (Control)sender;
                        m_BtnTabOnList.Add(a);
                    }

                    break;
                case "BtnTabClose":
                    {
                        Control a = (Control)sender;
                        m_BtnTabClose.Add(a);
                       
                    }

                    break;                
                // ~~~~~~ 裝備框 ~~~~~~
                case "EquipSelectBox":
                    {
                        Control a = (Control)sender;
                        // Placed by ImageData index so slot order does not depend on the order
                        // controls are assigned.
                        m_EquipSelectBoxList[a.GetComponent<ImageData>().m_iIndex] = a;

                    }

                    break;
                case "ItemEquip1":
                    {
                        m_ItemEquip1 = (Control)sender;
                        // A single click selects the slot; a double click on the slot that is
                        // already selected unequips it.
                        m_ItemEquip1.OnClick += ItemEquip1OnClick;
                        m_ItemEquip1.OnDoubleClick += ItemEquip1OnDoubleClick;

                    }

                    break;
                case "EquipIcon1":
                    {
                        // Icon texture for slot 0, set and cleared by SetItemEquipData and the
                        // unequip handler and released in OnDestroy.
                        m_EquipIcon1 = (Control)sender;
                       
                    }

                    break;
                case "BoxLock":
                    {
                        Control a = (Control)sender;
                        // Lock frames are searched by ImageData index in BoxLockVisible, so
                        // arrival order does not matter.
                        m_BoxLockList.Add(a);
                        

                    }

                    break;
                case "ItemEquip2":
                    {
                        m_ItemEquip2 = (Control)sender;
                        m_ItemEquip2.OnClick += ItemEquip2OnClick;
                        m_ItemEquip2.OnDoubleClick += ItemEquip2OnDoubleClick;

                    }

                    break;
                case "EquipIcon2":
                    {
                        m_EquipIcon2 = (Control)sender;
                      
                    }

                    break;
                case "ItemEquip3":
                    {
                        m_ItemEquip3 = (Control)sender;
                        m_ItemEquip3.OnClick += ItemEquip3OnClick;
                        m_ItemEquip3.OnDoubleClick += ItemEquip3OnDoubleClick;

                    }

                    break;
                case "EquipIcon3":
                    {
                        m_EquipIcon3 = (Control)sender;
                       
                    }

                    break;
                case "LockImage1":
                    {
                        m_LockImage1 = (Control)sender;
                       
                    }

                    break;

                case "ItemEquip4":
                    {
                        m_ItemEquip4 = (Control)sender;
                        m_ItemEquip4.OnClick += ItemEquip4OnClick;
                        m_ItemEquip4.OnDoubleClick += ItemEquip4OnDoubleClick;

                    }

                    break;
                case "EquipIcon4":
                    {
                        m_EquipIcon4 = (Control)sender;
                      
                    }

                    break;
                case "LockImage2":
                    {
                        m_LockImage2 = (Control)sender;
                       
                    }

                    break;
                // ~~~~~~ 物品列 ~~~~~~
                case "UIWrapContent":
                    {
                        m_UIWrapContent = (Control)sender;
                        // Rows handed out by the wrap content are filled by OnInitScrollItem.
                        m_UIWrapContent.GetComponent<UIWrapContent>().onInitializeItem = OnInitScrollItem;

                    }

                    break;
                case "ScrollView":
                    {
                        m_ScrollView = (Control)sender;
                       
                    }

                    break;
                case "ScrollBar":
                    {
                        m_ScrollBar = (Control)sender;
                       
                    }

                    break;
                case "Row":
                    {
                        Control a = (Control)sender;
                        // Needs the node list from Awake; BackpackRowData.m_iIndex must be 0 to 5.
                        m_BackPackRowNodeList[a.GetComponent<BackpackRowData>().m_iIndex].m_Row = a;

                    }

                    break;
                case "ItemBackgroud":
                    {
                        Control a = (Control)sender;
                        // Press records the selection and arms the long-press timer; double click
                        // equips into the selected slot.
                        a.OnPress += ItemBackgroudOnPress;
                        a.OnDoubleClick += ItemBackgroudOnDoubleClick;
                        // RowData.m_iRow names the owning row node and RowData.m_iIndex the
                        // column; m_iBackpack is written later by SetRowData.
                        m_BackPackRowNodeList[a.GetComponent<RowData>().m_iRow].m_ItemBackgroudList.Add(a);

                    }

                    break;
                case "SelectBox":
                    {
                        Control a = (Control)sender;
                        m_BackPackRowNodeList[a.GetComponent<RowData>().m_iRow].m_SelectBoxList.Add(a);

                    }

                    break;
                case "ItemIcon":
                    {
                        Control a = (Control)sender;
                        // Icons take the loaded item texture in SetRowData; OnDestroy clears all
                        // of them.
                        m_BackPackRowNodeList[a.GetComponent<RowData>().m_iRow].m_ItemIconList.Add(a);

                    }

                    break;
                case "WearingImage":
                    {
                        Control a = (Control)sender;
                        // Worn markers store their own bag index, which ReSetWearingImageVisible
                        // reads back.
                        m_BackPackRowNodeList[a.GetComponent<RowData>().m_iRow].m_WearingImageList.Add(a);

                    }

                    break;
                // ~~~~~~ 四個按鈕 ~~~~~~
                case "BtnItem":
                    {
                        m_BtnItem = (Control)sender;
                        // The item and character buttons leave this screen for another UI after
                        // saving.
                        m_BtnItem.OnClick += OnClickBtnItem;
                    }

                    break;
                case "BtnCharacter":
                    {
                        m_BtnCharacter = (Control)sender;
                        m_BtnCharacter.OnClick += OnClickBtnCharacter;
                    }

                    break;
                case "BtnReturn":
                    {
                        m_BtnReturn = (Control)sender;
                        m_BtnReturn.OnClick += BtnReturnOnClick;
                    }


                    break;
                case "BtnFilter":
                    {
                        m_BtnFilter = (Control)sender;
                        // Opens the filter popup with its choices reset to index 0.
                        m_BtnFilter.OnClick += BtnFilterOnClick;
                    }


                    break;
                case "LabelName":
                    {
                        m_LabelName = (Control)sender;
                       
                    }


                    break;
                case "LabelComment":
                    {

                        m_LabelComment = (Control)sender;
                    }

                    break;
                case "LabelSkill":
                    {

                        m_LabelSkill = (Control)sender;
                    }

                    break;
                case "AccessorisScrollView":
                    {
                        // Scroll container of the description; SetItemExplanation puts it back at
                        // the top for each new item.
                        m_AccessorisScrollView = (Control)sender;
                    }

                    break;
                case "LabelEquip":
                    {
                        Control a = (Control)sender;
                        // Matched to a stat by LabelData index, not by order.
                        m_LabelEquipList.Add(a);
                    }

                    break;
                case "LabelChange":
                    {
                        Control a = (Control)sender;
                        m_LabelChangeList.Add(a);
                    }

                    break;
                case "AttributesImage":
                    {
                        Control a = (Control)sender;
                        m_AttributesImageList.Add(a);
                    }

                    break;
                case "AttributesArrow":
                    {
                        Control a = (Control)sender;
                        m_AttributesArrowList.Add(a);
                    }

                    break;
                // ~~~~~~ 篩選彈跳 ~~~~~~
                case "FilterGroup":
                    {
                        m_FilterGroup = (Control)sender;
                    }

                    break;
                case "BtnCancel":
                    {
                        m_BtnCancel = (Control)sender;
                        // Popup buttons react to press: going down shows the pressed sprite,
                        // release performs the action.
                        m_BtnCancel.OnPress += OnPressBtnCancel;
                    }

                    break;
                case "BtnOK":
                    {
                        m_BtnOK = (Control)sender;
                        m_BtnOK.OnPress += OnPressBtnOK;
                    }

                    break;
                case "BtnCancelDown":
                    {
                        m_BtnCancelDown = (Control)sender;
                    }

                    break;
                case "BtnOKDown":
                    {
                        m_BtnOKDown = (Control)sender;
                    }

                    break;
                case "BtnCheckType":
                    {
                        Control a = (Control)sender;
                        // Type buttons hide themselves when chosen and leave their Select overlay
                        // in view instead.
                        a.OnClick += BtnCheckTypeOnClick;
                        m_BtnCheckTypeList.Add(a);
                    }

                    break;
                case "BtnCheckTypeSelect":
                    {
                        Control a = (Control)sender;
                        m_BtnCheckTypeSelectList.Add(a);
                    }

                    break;
                case "LabelType":
                    {
                        Control a = (Control)sender;
                        m_LabelTypeList.Add(a);
                    }

                    break;
                case "BtnSequence":
                    {
                        Control a = (Control)sender;
                        a.OnClick += BtnSequenceOnClick;
                        m_BtnSequenceList.Add(a);
                    }

                    break;
                case "BtnSequenceSelect":
                    {
                        Control a = (Control)sender;
                        m_BtnSequenceSelectList.Add(a);
                    }

                    break;
                case "LabelSequence":
                    {
                        Control a = (Control)sender;
                        m_LabelSequenceList.Add(a);
                    }

                    break;
                case "BtnEffect":
                    {
                        Control a = (Control)sender;
                        a.OnClick += BtnEffectOnClick;
                        m_BtnEffectList.Add(a);
                    }

                    break;
                case "BtnEffectSelect":
                    {
                        Control a = (Control)sender;
                        m_BtnEffectSelectList.Add(a);
                    }

                    break;
                case "LabelEffect":
                    {
                        Control a = (Control)sender;
                        m_LabelEffectList.Add(a);
                    }

                    break;
                // ~~~~~~ 提示彈跳 ~~~~~~

                case "TooltipGroup":
                    {
                        m_TooltipGroup = (Control)sender;
                    }

                    break;
                case "BtnClose":
                    {
                        m_BtnClose = (Control)sender;
                        m_BtnClose.OnPress += BtnCloseOnPress;
                    }

                    break;
                case "BtnBuy":
                    {
                        m_BtnBuy = (Control)sender;
                        // Buy charges m_iOpenMoney and unlocks the slot named by m_iSelectIndex.
                        m_BtnBuy.OnPress += BtnBuyOnPress;
                    }

                    break;
                case "BtnCloseDown":
                    {
                        m_BtnCloseDown = (Control)sender;
                    }

                    break;
                case "BtnBuyDown":
                    {
                        m_BtnBuyDown = (Control)sender;
                    }

                    break;
                case "BtnBuyClose":
                    {
                        m_BtnBuyClose = (Control)sender;
                        // Single close button used for messages.
                        m_BtnBuyClose.OnPress += BtnBuyCloseOnPress;
                    }

                    break;
                case "BtnBuyCloseDown":
                    {
                        m_BtnBuyCloseDown = (Control)sender;
                    }

                    break;
                case "LabelTip":
                    {
                        m_LabelTip = (Control)sender;

                    }

                    break;
                // ~~~~~~ 裝備小視窗 ~~~~~~
                case "ItemtipGroup":
                    {
                        m_ItemtipGroup = (Control)sender;

                    }


                    break;
                case "LabelAttributes":
                    {
                        Control a = (Control)sender;
                        // LabelData index 0 to 3 picks the stat shown in the long-press tip.
                        m_LblAttributesList.Add(a);
                    }

                    break;
                case "LabelEquipSkill":
                    {
                        m_LabelEquipSkill = (Control)sender;
                    }

                    break;
                case "LabelEquipName":
                    {
                        m_LabelEquipName = (Control)sender;
                    }

                    break;
                case "ItemTipBase":
                    {
                        m_ItemTipBase = (Control)sender;
                        // Tapping the tip's backdrop closes the long-press tip.
                        m_ItemTipBase.OnClick += ItemTipBaseOnClick;
                    }

                    break;

                case "Sprite2":
                    {
                        m_Sprite2 = (Control)sender;
                        m_Sprite2.OnClick += Sprite2OnClick;
                    }

                    break;
            }
        }

        private void Sprite2OnClick(GameObject go)
        {
            Show();
        }

        /// <summary>
        /// Opens the screen in its default state: slot 0, bag index 0, no filter and no pending
        /// long press, with the character from PlayerStatus.m_strUseCharID. The screen's name is
        /// stored in PlayerStatus.m_strOpenUIName, which every exit path clears again. The filter
        /// popup is hidden but its last choices are kept.
        /// </summary>
        public void Show()
        {            
            PlayerStatus.m_Instance.m_strOpenUIName = gameObject.name;
            m_Group.GameObject.SetActive(true);            
            m_FilterGroup.GameObject.SetActive(false);      
            ReSetSelectBoxVisible();
            CheckTabVisible();
            m_bFilter = false;
            // m_iBackpackIndex is reset before SetBtnTabStatus, which reads m_EquippackList at
            // this index to fill the comparison labels.
            m_iBackpackIndex = 0;
            m_iRowIndex = 0;
            m_iGridIndex = 0;
            m_iSelectIndex = 0;
            m_fShowTipTime = 0;
            m_bTouchOnEquip = false;
            SetBtnTabStatus(PlayerStatus.m_Instance.m_strUseCharID);
            // m_bFilter was cleared just above, so this lists every bag index in order and redraws
            // the rows.
            SetBackpackIndex();

            // With an empty bag SetSelectData would read entry 0, so the description is cleared
            // instead.
            if (PlayerStatus.m_Instance.m_EquippackList.Count > 0)
            {              
                SetSelectData();
            }
            else
            {
                ReSetItemExplanation();
            }

            //沒有阿毒只能使用裝備行李箱
            if (PlayerStatus.m_Instance.m_iNothingnessStatus == 1 && PlayerStatus.m_Instance.m_iShuttle == 0)
            {
                // The restriction only blocks later tab clicks; SetBtnTabStatus above has already
                // loaded the current character without checking it.
                m_bCantUse = true;
                for (int i = 0; i < m_BtnTabList.Count; i++)
                {   //對阿毒灰掉
                    // Only the first tab whose BtnIndex.m_iIndex is 1 is recolored; the else
                    // branch below restores white so the grey does not remain once the restriction
                    // ends.
                    if (m_BtnTabList[i].GetComponent<BtnIndex>().m_iIndex == 1)
                    {
                        m_BtnTabList[i].GetComponent<UISprite>().color = new Color(0.39f, 0.39f, 0.39f);
                        break;
                    }                   
                }
            }
            else
            {
                m_bCantUse = false;
                for (int i = 0; i < m_BtnTabList.Count; i++)
                {
                    if (m_BtnTabList[i].GetComponent<BtnIndex>().m_iIndex == 1)
                    {
                        m_BtnTabList[i].GetComponent<UISprite>().color = Color.white;
                        break;
                    }
                }
            }
            // The teaching step runs while PlayerPrefs has no "Teaching1001" key; this class never
            // writes that key, so the check repeats on each Show.
            if (!PlayerPrefs.HasKey("Teaching1001"))
            {
                // Item code 601 is granted when the player holds none and the bag has room for one
                // more; the list is then rebuilt and a save started right away.
                int tempCode = 601;
                int tempEquipAmount = PlayerStatus.m_Instance.GetEquipAmount(tempCode);
                if (tempEquipAmount < 1)
                {
                    if (PlayerStatus.m_Instance.CheckEquippackSpace(1))//可以過關才發
                    {
                        PlayerStatus.m_Instance.AddEquip(0, tempCode, false);
                        SetBackpackIndex();
                        StartCoroutine(SaveData());
                    }
                }
                // If an entry with that code is found and CheckEquip returns an empty string for
                // it, which this class treats as not worn, the list switches to filtered ascending
                // order before the newbie sequence starts.
                int equipPackIndex = PlayerStatus.m_Instance.CheckEquippackIndex(tempCode);
                if (equipPackIndex >= 0 && PlayerStatus.m_Instance.CheckEquip(equipPackIndex).Equals(string.Empty))
                {
                    m_iOrder = 1;
                    m_bFilter = true;
                    // Cells are hidden and their m_iBackpack cleared before the new list is drawn,
                    // because SetRowData only turns on cells that receive an entry.
                    ReSetItemBackgroud();
                    SetBackpackIndex();
                    ReSetSelectBoxVisible();
                    ReSetWearingImageVisible();
                    ReSetItemExplanation();
                    Game.NewbieCommand.StartNewbie("Teaching1001", true);
                }                
            }
        }

        /// <summary>
        /// Shows a close overlay on each tab whose character ID is not in PlayerStatus.m_CharList;
        /// with exactly four characters every overlay is hidden without searching.
        /// </summary>
        private void CheckTabVisible()
        {
            for (int i = 0; i < m_BtnTabClose.Count; i++)
            {
                m_BtnTabClose[i].GameObject.SetActive(true);
                string temp = m_BtnTabClose[i].GetComponent<BtnIndex>().m_strMsg;

                if (PlayerStatus.m_Instance.m_CharList.Count == 4)
                {
                    m_BtnTabClose[i].GameObject.SetActive(false);
                }
                else
                {
                    for (int j = 0; j < PlayerStatus.m_Instance.m_CharList.Count; j++)
                    {
                        if (PlayerStatus.m_Instance.m_CharList[j].m_strCharID.Equals(temp))
                        {
                            m_BtnTabClose[i].GameObject.SetActive(false);
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 選擇角色
        /// </summary>
        /// <param name="go"></param>
        private void BtnTabOnClick(GameObject go)
        {
            // Ignored while more than one finger is down, a guard that opens most handlers here;
            // re-clicking the selected tab and choosing "C002" under the restriction also do
            // nothing.
            if (Input.touchCount > 1){return;}

            string temp = go.GetComponent<BtnIndex>().m_strMsg;
            if (m_strSelectCharID.Equals(temp))
            {
                return;
            }
            if (m_bCantUse && temp.Equals("C002"))
            {
                return;
            }
            SetBtnTabStatus(temp);
        }
        /// <summary>
        /// 顯示角色選取狀態
        /// </summary>
        /// <param name="strID"></param>
        private void SetBtnTabStatus(string strID)
        {
            // Loads the character, shows only its highlight, returns the selection to slot 0 and
            // redraws slots and totals. SetItemEquipData runs before SetPackAttributesData because
            // the comparison reads the totals it refreshes. The equip select boxes are left as
            // they were.
            m_strSelectCharID = strID;
            m_cUseChar = PlayerStatus.m_Instance.GetChar(m_strSelectCharID);
            string tempID = string.Empty;
            for (int i = 0; i < m_BtnTabOnList.Count; i++)
            {
                tempID = m_BtnTabOnList[i].GetComponent<BtnIndex>().m_strMsg;
                if (tempID.Equals(strID))
                {
                    m_BtnTabOnList[i].GameObject.SetActive(true);
                }
                else
                {
                    m_BtnTabOnList[i].GameObject.SetActive(false);
                }
            }
            m_iSelectIndex = 0;
            BoxLockVisible();
            SetItemEquipData();
            // Skipped for an empty bag, where m_iBackpackIndex would point past the end.
            if (PlayerStatus.m_Instance.m_EquippackList.Count > 0)
            {
                BackpackNode tempBackpackNode =PlayerStatus.m_Instance.m_EquippackList[m_iBackpackIndex];
                SetPackAttributesData(tempBackpackNode);   
            }

        }

        /// <summary>
        /// Walks the four slots, takes each slot's bag index and icon control, and loads the item's
        /// icon from the "Item" asset bundle by m_strIConID; an empty slot, marked -1, clears the
        /// icon. The totals are recomputed at the end.
        /// </summary>
        private void SetItemEquipData()
        {
            ItemDataNode tempItemDataNode = null;
            int iEquipSlot = -1;
            Control tempIconLabel = null;
            int iSelectDef1 = 0;
            for (int i = 0; i < m_iMaxEquipCount; i++)
            {
                if (i == 0)
                {
                    if (m_iSelectIndex == i)                        
                    {
                        iSelectDef1 = m_cUseChar.m_iEquipSlot1;
                    }
                    iEquipSlot = m_cUseChar.m_iEquipSlot1;
                    tempIconLabel = m_EquipIcon1;
                }
                else if (i == 1)
                {
                    if (m_iSelectIndex == i)
                    {
                        iSelectDef1 = m_cUseChar.m_iEquipSlot2;
                    }

                    iEquipSlot = m_cUseChar.m_iEquipSlot2;
                    tempIconLabel = m_EquipIcon2;
                }
                else if (i == 2)
                {
                    if (m_iSelectIndex == i)
                    {
                        iSelectDef1 = m_cUseChar.m_iEquipSlot3;
                    }

                    iEquipSlot = m_cUseChar.m_iEquipSlot3;
                    tempIconLabel = m_EquipIcon3;
                    
                }
                else if (i == 3)
                {
                    if (m_iSelectIndex == i)
                    {
                        iSelectDef1 = m_cUseChar.m_iEquipSlot4;
                    }

                    iEquipSlot = m_cUseChar.m_iEquipSlot4;
                    tempIconLabel = m_EquipIcon4;
                }
                // Only slots 2 and 3 can be locked; ReSetLockImage ignores other indices.
                if (i == 2 || i == 3)
                {
                    ReSetLockImage(i);
                }
                if (iEquipSlot != -1)
                {
                    BackpackNode tempBackpackNode = PlayerStatus.m_Instance.m_EquippackList[iEquipSlot];
                    // A missing entry is logged and skipped, so that slot keeps its previous icon.
                    if (tempBackpackNode == null)
                    {
                        Debug.LogError("抓不到背包道具資料第 " + iEquipSlot);
                        continue;
                    }

                    Texture targetImage = Game.AssetBundle.Load("Item", tempBackpackNode.m_ItemDataNode.m_strIConID) as Texture;
                    // If loading fails the old texture stays on the icon.
                    if (targetImage != null)
                    {
                        tempIconLabel.GetComponent<UITexture>().mainTexture = targetImage;
                    }
                }
                else
                {
                    tempIconLabel.GetComponent<UITexture>().mainTexture = null;
                }
            }
            SetAttributesData();
          }

        /// <summary>
        /// Shows or hides the lock overlay for slot index 2 or 3 from the character's m_bEquipOpen3
        /// or m_bEquipOpen4; other indices change nothing.
        /// </summary>
        private void ReSetLockImage(int iIndex)
        {
            if (iIndex == 2)
            {
                if (m_cUseChar.m_bEquipOpen3)
                {
                    m_LockImage1.GameObject.SetActive(false);
                }
                else
                {
                    m_LockImage1.GameObject.SetActive(true);
                }
            }
            else if (iIndex == 3)
            {
                if (m_cUseChar.m_bEquipOpen4)
                {
                    m_LockImage2.GameObject.SetActive(false);
                }
                else
                {
                    m_LockImage2.GameObject.SetActive(true);
                }
            }
        }

        /// <summary>
        /// 裝備欄
        /// </summary>
        /// <param name="go"></param>
        private void ItemEquip1OnClick(GameObject go)
        {
            // Selects slot 0: moves the lock frame, hides every bag and slot selection box, shows
            // this slot's box, and describes the equipped item or clears the description when the
            // slot is empty. ItemEquip2OnClick does the same for slot 1.
            if (Input.touchCount > 1) { return; }

            m_iSelectIndex = 0;
            BackpackNode tempBackpackNode = null;
            if (m_cUseChar.m_iEquipSlot1 != -1)
            {
                tempBackpackNode = PlayerStatus.m_Instance.m_EquippackList[m_cUseChar.m_iEquipSlot1];
            }
            BoxLockVisible();
            ReSetSelectBoxVisible();
            m_EquipSelectBoxList[m_iSelectIndex].GameObject.SetActive(true);

            if (tempBackpackNode == null)
            {
                ReSetItemExplanation();
            }
            else
            {
                SetItemExplanation(tempBackpackNode);  
            }

            
        }

        private void ItemEquip2OnClick(GameObject go)
        {
            if (Input.touchCount > 1) { return; }

            m_iSelectIndex = 1;
            BackpackNode tempBackpackNode = null;
            if (m_cUseChar.m_iEquipSlot2 != -1)
            {
                tempBackpackNode = PlayerStatus.m_Instance.m_EquippackList[m_cUseChar.m_iEquipSlot2];
            }
            BoxLockVisible();
            ReSetSelectBoxVisible();
            m_EquipSelectBoxList[m_iSelectIndex].GameObject.SetActive(true);

            if (tempBackpackNode == null)
            {
                ReSetItemExplanation();
            }
            else
            {
                SetItemExplanation(tempBackpackNode);             

            }
        }

        private void ItemEquip3OnClick(GameObject go)
        {
            if (Input.touchCount > 1) { return; }

            // Selects slot 2. While it is locked no selection box is shown and the unlock price is
            // offered instead; m_iSelectIndex stays 2 so a purchase opens this slot.
            m_iSelectIndex = 2;
            BoxLockVisible();
            ReSetSelectBoxVisible();
            if (!m_cUseChar.m_bEquipOpen3)
            {
                string tempStrMsg = Game.StringData.GetString((int)StringData.eIndex.UI, 62);
                // The price depends on how many slots are open: with slot index 3 also locked this
                // is the first unlock at m_iOpen1Money, 20000 from Start, otherwise the second at
                // m_iOpen2Money, 40000. ItemEquip4OnClick mirrors this with the two slots swapped.
                if (!m_cUseChar.m_bEquipOpen4)
                {
                    m_iOpenMoney = m_iOpen1Money;
                }
                else
                {
                    m_iOpenMoney = m_iOpen2Money;
                }
                // The amount is wrapped in an NGUI color tag and substituted into the UI string's
                // first placeholder.
                string strMoney = "[00FFFF]" + m_iOpenMoney + "[-]";
                tempStrMsg = string.Format(tempStrMsg, strMoney);
                ShowTip(0, tempStrMsg);


            }
            else
            {
                BackpackNode tempBackpackNode = null;
                if (m_cUseChar.m_iEquipSlot3 != -1)
                {
                    tempBackpackNode = PlayerStatus.m_Instance.m_EquippackList[m_cUseChar.m_iEquipSlot3];
                }
                m_EquipSelectBoxList[m_iSelectIndex].GameObject.SetActive(true);

                if (tempBackpackNode == null)
                {
                    ReSetItemExplanation();
                }
                else
                {
                    SetItemExplanation(tempBackpackNode);                  
                }
            }              
        }

        private void ItemEquip4OnClick(GameObject go)
        {
            if (Input.touchCount > 1) { return; }

            m_iSelectIndex = 3;
            BoxLockVisible();
            ReSetSelectBoxVisible();
            if (!m_cUseChar.m_bEquipOpen4)
            {
                string tempStrMsg = Game.StringData.GetString((int)StringData.eIndex.UI, 62);
                if (!m_cUseChar.m_bEquipOpen3)
                {
                    m_iOpenMoney = m_iOpen1Money;
                }
                else
                {
                    m_iOpenMoney = m_iOpen2Money;
                }
              
                string strMoney = "[00FFFF]" + m_iOpenMoney + "[-]";
                tempStrMsg = string.Format(tempStrMsg, strMoney);
                ShowTip(0, tempStrMsg);
            }
            else
            {
                BackpackNode tempBackpackNode = null;
                if (m_cUseChar.m_iEquipSlot4 != -1)
                {
                    tempBackpackNode = PlayerStatus.m_Instance.m_EquippackList[m_cUseChar.m_iEquipSlot4];
                }
                m_EquipSelectBoxList[m_iSelectIndex].GameObject.SetActive(true);

                if (tempBackpackNode == null)
                {
                    ReSetItemExplanation();
                }
                else
                {
                    SetItemExplanation(tempBackpackNode);                  
                }
            }   
        }
        /// <summary>
        /// 按背景觸控特效
        /// </summary>
        /// <param name="go"></param>
        /// <param name="bState"></param>
        private void BlackBaseOnPress(GameObject go, bool bState)
        {
            // Acts only on press down. The touch position goes from screen to world space through
            // NGUI's current camera, then into the backdrop's local space, so the effect group
            // appears under the finger. All three tweens are rewound before playing so a new press
            // restarts them instead of continuing.
            if (bState)
            {
                Vector3 mTouchPosition = UICamera.currentCamera.ScreenToWorldPoint(UICamera.currentTouch.pos);

                Vector3 localPosition = go.transform.InverseTransformPoint(mTouchPosition);

                m_TouchEffectGroup.GameObject.transform.localPosition = localPosition;
                m_TouchEffectGroup.GameObject.SetActive(true);

                TweenAlpha tweenAlphaTemp1 = m_TouchEffect1.GetComponent<TweenAlpha>();
                TweenAlpha tweenAlphaTemp2 = m_TouchEffect2.GetComponent<TweenAlpha>();
                TweenScale tweenScaleTemp2 = m_TouchEffect2.GetComponent<TweenScale>();
                tweenAlphaTemp1.ResetToBeginning();
                tweenAlphaTemp2.ResetToBeginning();
                tweenScaleTemp2.ResetToBeginning(); 
                tweenAlphaTemp1.Play();
                tweenAlphaTemp2.Play();
                tweenScaleTemp2.Play();
            }
        }

        /// <summary>
        /// Hides the touch effect group; BlackBaseOnPress shows it again on the next press.
        /// </summary>
        public void TouchEffectEnd()
        {
            m_TouchEffectGroup.GameObject.SetActive(false);
        }

        /// <summary>
        /// Every frame is hidden first, so none stays visible if no ImageData index equals
        /// m_iSelectIndex.
        /// </summary>
        private void BoxLockVisible()
        {
            for (int i = 0; i < m_BoxLockList.Count; i++)
            {
                m_BoxLockList[i].GameObject.SetActive(false);
                if (m_BoxLockList[i].GetComponent<ImageData>().m_iIndex == m_iSelectIndex)
                {
                    m_BoxLockList[i].GameObject.SetActive(true);
                }
            }
        }

        /// <summary>
        /// Rebuilds the four totals from level data at the character's level, its own m_iAdd
        /// values, every built building of a matching type, and each equipped item. For example HP
        /// 100 from level data, a bonus of 10, 20 from a building and one item with HP 15 and
        /// m_iIncreaseHP 5 give 150. The four total labels are then rewritten.
        /// </summary>
        private void SetAttributesData()
        {
            CharacterDataNode tempCharacterDateNode = Game.LevelData.GetCharacterDataNode(m_cUseChar.m_strCharID, m_cUseChar.m_iLevel);
            m_iTotalHp = tempCharacterDateNode.m_iHP + m_cUseChar.m_iAddHp;
            m_iTotalMp = tempCharacterDateNode.m_iMP + m_cUseChar.m_iAddMp;
            m_iTotalDef = tempCharacterDateNode.m_iDef + m_cUseChar.m_iAddDef;
            m_iTotalMDef = tempCharacterDateNode.m_iMDef + m_cUseChar.m_iAddMDef;
            //建築物能力


            for (int i = 0; i < PlayerStatus.m_Instance.m_BuildingDataList.Count; i++)
            {
                // Unbuilt entries add nothing; a built one adds its level value to the stat its
                // group type names.
                if (PlayerStatus.m_Instance.m_BuildingDataList[i].m_bBuild)
                {
                    BuildingGroupNode tempBuildingGroupNode = Game.BuildingData.GetBuildingGroupNode(PlayerStatus.m_Instance.m_BuildingDataList[i].m_iID);
                    if (tempBuildingGroupNode.m_iType == (int)BuildingGroupNode.eType.HP)
                    {
                        // m_iLv is used as a 1-based index into the building's level list, so
                        // level 2 reads entry 1; built entries need a level of at least 1.
                        m_iTotalHp += tempBuildingGroupNode.m_LevelDataNodeList[PlayerStatus.m_Instance.m_BuildingDataList[i].m_iLv - 1].m_iBuildingValue;
                    }
                    else if (tempBuildingGroupNode.m_iType == (int)BuildingGroupNode.eType.MP)
                    {
                        m_iTotalMp += tempBuildingGroupNode.m_LevelDataNodeList[PlayerStatus.m_Instance.m_BuildingDataList[i].m_iLv - 1].m_iBuildingValue;
                    }
                    else if (tempBuildingGroupNode.m_iType == (int)BuildingGroupNode.eType.DEF)
                    {
                        m_iTotalDef += tempBuildingGroupNode.m_LevelDataNodeList[PlayerStatus.m_Instance.m_BuildingDataList[i].m_iLv - 1].m_iBuildingValue;
                    }
                    else if (tempBuildingGroupNode.m_iType == (int)BuildingGroupNode.eType.MDEF)
                    {
                        m_iTotalMDef += tempBuildingGroupNode.m_LevelDataNodeList[PlayerStatus.m_Instance.m_BuildingDataList[i].m_iLv - 1].m_iBuildingValue;
                    }                   
                }            
            }

            //裝備能力
            for (int i = 0; i < m_iMaxEquipCount; i++)
            {
                int iEquipSlot = -1;
                if (i == 0)
                {
                    iEquipSlot = m_cUseChar.m_iEquipSlot1;
                }
                else if (i == 1)
                {
                    iEquipSlot = m_cUseChar.m_iEquipSlot2;
                }
                else if (i == 2)
                {
                    iEquipSlot = m_cUseChar.m_iEquipSlot3;
                }
                else if (i == 3)
                {
                    iEquipSlot = m_cUseChar.m_iEquipSlot4;
                }
                if (iEquipSlot != -1)
                {
                    BackpackNode tempBackpackNode = PlayerStatus.m_Instance.m_EquippackList[iEquipSlot];

                    // A stat counts only when the item's base value is nonzero; the upgrade
                    // increase alone adds nothing, the same rule GetEquipValue applies.
                    if (tempBackpackNode.m_ItemDataNode.m_iHp != 0)
                    {
                        m_iTotalHp += tempBackpackNode.m_ItemDataNode.m_iHp + tempBackpackNode.m_iIncreaseHP;
                    }
                    if (tempBackpackNode.m_ItemDataNode.m_iMp != 0)
                    {
                        m_iTotalMp += tempBackpackNode.m_ItemDataNode.m_iMp + tempBackpackNode.m_iIncreaseMP;
                    }
                    if (tempBackpackNode.m_ItemDataNode.m_iDef != 0)
                    {
                        m_iTotalDef += tempBackpackNode.m_ItemDataNode.m_iDef + tempBackpackNode.m_iIncreaseDef;
                    }
                    if (tempBackpackNode.m_ItemDataNode.m_iMDef != 0)
                    {
                        m_iTotalMDef += tempBackpackNode.m_ItemDataNode.m_iMDef + tempBackpackNode.m_iIncreaseMDef;
                    }
                }
            }

            for (int i = 0; i < m_LabelEquipList.Count; i++)
            {
                int tempIndex = m_LabelEquipList[i].GetComponent<LabelData>().m_iIndex;

                if (tempIndex == 0)
                {
                    m_LabelEquipList[i].Text = m_iTotalHp.ToString();
                }
                else if (tempIndex == 1)
                {
                    m_LabelEquipList[i].Text = m_iTotalMp.ToString();
                }
                else if (tempIndex == 2)
                {
                    m_LabelEquipList[i].Text = m_iTotalDef.ToString();
                }
                else if (tempIndex == 3)
                {
                    m_LabelEquipList[i].Text = m_iTotalMDef.ToString();
                }
            }
        }

        /// <summary>
        /// Double click on slot 0 unequips it. When another slot was selected, the first double
        /// click only records slot 0 and returns, so a second one is needed; an empty slot does
        /// nothing. Unequipping sets the slot to -1, leaving the item in the bag, then refreshes
        /// worn markers, icon, totals and description.
        /// </summary>
        private void ItemEquip1OnDoubleClick(GameObject go)
        {
            if (Input.touchCount > 1) { return; }

            if (m_iSelectIndex != 0)
            {
                m_iSelectIndex = 0;
                return;
            }
            if (m_cUseChar.m_iEquipSlot1 == -1)
            {
                return;
            }

            m_Group.GetComponent<AudioSource>().Play();
            m_cUseChar.m_iEquipSlot1 = -1;
            // Worn markers are recomputed through CheckEquip after the slot has been cleared.
            ReSetWearingImageVisible();
            m_EquipIcon1.GetComponent<UITexture>().mainTexture = null;
            SetAttributesData();
            ReSetItemExplanation();
        }

        private void ItemEquip2OnDoubleClick(GameObject go)
        {
            if (Input.touchCount > 1) { return; }

            if (m_iSelectIndex != 1)
            {
                m_iSelectIndex = 1;
                return;
            }
            if (m_cUseChar.m_iEquipSlot2 == -1)
            {
                return;
            }

            m_Group.GetComponent<AudioSource>().Play();
            m_cUseChar.m_iEquipSlot2 = -1;
            ReSetWearingImageVisible();
            m_EquipIcon2.GetComponent<UITexture>().mainTexture = null;
            SetAttributesData();
            ReSetItemExplanation();
        }

        private void ItemEquip3OnDoubleClick(GameObject go)
        {
            if (Input.touchCount > 1) { return; }

            // Locked slots ignore double clicks entirely; otherwise the same steps as slot 0
            // apply. ItemEquip4OnDoubleClick does the same for slot 3.
            if (!m_cUseChar.m_bEquipOpen3)
            {
                return;
            }
            if (m_iSelectIndex != 2)
            {
                m_iSelectIndex = 2;
                return;
            }
            if (m_cUseChar.m_iEquipSlot3 == -1)
            {
                return;
            }

            m_Group.GetComponent<AudioSource>().Play();
            m_cUseChar.m_iEquipSlot3 = -1;
            ReSetWearingImageVisible();
            m_EquipIcon3.GetComponent<UITexture>().mainTexture = null;
            SetAttributesData();
            ReSetItemExplanation();
        }

        private void ItemEquip4OnDoubleClick(GameObject go)
        {
            if (Input.touchCount > 1) { return; }

            if (!m_cUseChar.m_bEquipOpen4)
            {
                return;
            }
            if (m_iSelectIndex != 3)
            {
                m_iSelectIndex = 3;
                return;
            }
            if (m_cUseChar.m_iEquipSlot4 == -1)
            {
                return;
            }

            m_Group.GetComponent<AudioSource>().Play();
            m_cUseChar.m_iEquipSlot4 = -1;
            ReSetWearingImageVisible();
            m_EquipIcon4.GetComponent<UITexture>().mainTexture = null;
            SetAttributesData();
            ReSetItemExplanation();
        }

        /// <summary>
        /// 設定背包
        /// </summary>
        private void SetBackpackData()
        {
            int iBackpackCount = m_BackpackIndexList.Count;
            m_iLineCount= iBackpackCount / m_iItemCount;

            int iMod = iBackpackCount % m_iItemCount;
            if (iMod != 0)
            {
                m_iLineCount++;
            }
            // The scroll bar goes back to the top for every rebuilt list.
            m_ScrollBar.GetComponent<UIScrollBar>().value = 0;
            if (m_iLineCount <= m_iMaxRowCount - 1)
            {
                m_iLineCount = m_iMaxRowCount - 1;
                for (int i = 0; i < m_BackPackRowNodeList.Count; i++)
                {
                    // Dragging is turned off on every row when all content fits.
                    m_BackPackRowNodeList[i].m_Row.GetComponent<UIDragScrollView>().enabled = false;
                    if (m_BackPackRowNodeList[i].m_iIndex == m_iMaxRowCount - 1)
                    {
                        m_BackPackRowNodeList[i].m_Row.GameObject.SetActive(false);
                    }
                }
            }
            else
            {
                for (int i = 0; i < m_BackPackRowNodeList.Count; i++)
                {  
                    // All rows are reactivated, since an earlier short list may have hidden the
                    // sixth one.
                    m_BackPackRowNodeList[i].m_Row.GameObject.SetActive(true);
                    m_BackPackRowNodeList[i].m_Row.GetComponent<UIDragScrollView>().enabled = true;
                }
            }

            // UIWrapContent moves rows downward through negative real indices, so minIndex is
            // -(lines - 1); 8 lines give -7.
            m_UIWrapContent.GetComponent<UIWrapContent>().minIndex = -(m_iLineCount - 1);
            if (m_iLineCount <= m_iMaxRowCount - 1)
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
                // With the forced five-line layout the hidden sixth row is not filled.
                if(m_iLineCount == m_iMaxRowCount-1 && i == m_iMaxRowCount-1)
                {
                    break;
                }        
                // Row object i starts on line i; OnInitScrollItem reassigns lines as rows wrap.
                SetRowData(m_BackPackRowNodeList[i].m_Row.GameObject, i);

            }
        }

        private void OnInitScrollItem(GameObject go, int wrapIndex, int realIndex)
        {
            if (m_bOut)
            {
                return;
            }
            int iRowIndex = -realIndex + 1;
            for (int i = 0; i < m_BackPackRowNodeList.Count; i++)
            {
                if (m_BackPackRowNodeList[i].m_iIndex == go.GetComponent<BackpackRowData>().m_iIndex)
                {
                    // The first list position on this line. The bag index shown at each position is
                    // compared against m_iBackpackIndex to place the selection frame.
                    int iBackpack = (iRowIndex - 1) * m_iItemCount;
                    int j = 0;

                    for (j = 0; j < m_BackPackRowNodeList[i].m_SelectBoxList.Count; j++)
                    {
                        m_BackPackRowNodeList[i].m_SelectBoxList[j].GameObject.SetActive(false);
                        int iPos = iBackpack + m_BackPackRowNodeList[i].m_SelectBoxList[j].GetComponent<RowData>().m_iIndex;
                        if (iPos < m_BackpackIndexList.Count && m_BackpackIndexList[iPos] == m_iBackpackIndex)
                        {
                            m_BackPackRowNodeList[i].m_SelectBoxList[j].GameObject.SetActive(true);

                        }
                    }

                    for (j = 0; j < m_BackPackRowNodeList[i].m_ItemBackgroudList.Count; j++)
                    {
                        m_BackPackRowNodeList[i].m_ItemBackgroudList[j].GameObject.SetActive(false);                        
                    }                    
                }
            }

            SetRowData(go, iRowIndex-1);
        }

        /// <summary>
        /// Fills row object go with content line iLineIndex: column j shows position iLineIndex * 5
        /// + j when it exists, storing that position's bag index on the cell's background, icon and
        /// worn marker so the press handlers and ReSetWearingImageVisible can read it back.
        /// Positions past the end are skipped, leaving those cells unchanged.
        /// </summary>
        private void SetRowData(GameObject go, int iLineIndex)
        {
            // Identifies which of the six row nodes go belongs to.
            int iWrapContentIndex = go.GetComponent<BackpackRowData>().m_iIndex;
            int iBackpackCount = m_BackpackIndexList.Count;
            for (int i = 0; i < m_BackPackRowNodeList.Count; i++)
            {
                 if (m_BackPackRowNodeList[i].m_iIndex == iWrapContentIndex)
                 {

                     int iIndex;//背包拿到的Index
                     for (int j = 0; j < m_iItemCount; j++)
                    {
                        iIndex = iLineIndex * m_iItemCount + j;
                        if (iIndex < iBackpackCount)
                        {
                            BackpackNode tempBackpackNode = PlayerStatus.m_Instance.m_EquippackList[m_BackpackIndexList[iIndex]];
                            if (tempBackpackNode == null)
                            {
                                Debug.LogError("抓不到裝備背包資料" + m_BackpackIndexList[iIndex]);
                                continue;
                            }
                            for (int k = 0; k < m_BackPackRowNodeList[i].m_ItemBackgroudList.Count; k++)
                            {
                    
                                if (m_BackPackRowNodeList[i].m_ItemBackgroudList[k].GetComponent<RowData>().m_iIndex == j)
                                {
                                    m_BackPackRowNodeList[i].m_ItemBackgroudList[k].GameObject.SetActive(true);
                                    // ItemBackgroudOnPress reads this back as m_iBackpackIndex.
                                    m_BackPackRowNodeList[i].m_ItemBackgroudList[k].GetComponent<RowData>().m_iBackpack = m_BackpackIndexList[iIndex];
                                    // Cells only pass drags to the scroll view when the list needs
                                    // more than five lines.
                                    if (m_iLineCount == m_iMaxRowCount -1)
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
                                    m_BackPackRowNodeList[i].m_ItemIconList[k].GetComponent<RowData>().m_iBackpack = m_BackpackIndexList[iIndex];
                                    Texture targetImage = Game.AssetBundle.Load("Item", tempBackpackNode.m_ItemDataNode.m_strIConID) as Texture;
                                    if (targetImage != null)
                                    {
                                        m_BackPackRowNodeList[i].m_ItemIconList[k].GetComponent<UITexture>().mainTexture = targetImage;
                                    }

                                    break;
                                }
                            }
                            for (int k = 0; k < m_BackPackRowNodeList[i].m_WearingImageList.Count; k++)
                            {
                                if (m_BackPackRowNodeList[i].m_WearingImageList[k].GetComponent<RowData>().m_iIndex == j)
                                {
                                    m_BackPackRowNodeList[i].m_WearingImageList[k].GetComponent<RowData>().m_iBackpack = m_BackpackIndexList[iIndex];
                                    m_BackPackRowNodeList[i].m_WearingImageList[k].GameObject.SetActive(false);
                                    // The marker appears when CheckEquip names a character; IDs
                                    // "C001" to "C004" each pick their own sprite, and any other
                                    // ID keeps whatever sprite name was set before.
                                    string tempCharID = PlayerStatus.m_Instance.CheckEquip(m_BackpackIndexList[iIndex]);
                                    if (!tempCharID.Equals(string.Empty))
                                    {
                                        m_BackPackRowNodeList[i].m_WearingImageList[k].GameObject.SetActive(true);
                                        if (tempCharID.Equals("C001"))
                                        {
                                            m_BackPackRowNodeList[i].m_WearingImageList[k].SpriteName = "UseBox1";
                                        }
                                        else if (tempCharID.Equals("C002"))
                                        {
                                            m_BackPackRowNodeList[i].m_WearingImageList[k].SpriteName = "UseBox2";
                                        }
                                        else if (tempCharID.Equals("C003"))
                                        {
                                            m_BackPackRowNodeList[i].m_WearingImageList[k].SpriteName = "UseBox3";
                                        }
                                        else if (tempCharID.Equals("C004"))
                                        {
                                            m_BackPackRowNodeList[i].m_WearingImageList[k].SpriteName = "UseBox4";
                                        }
                                    }

                                }
                            }
                        }  
                    }
                 }
            }
        }

        /// <summary>
        /// Press down records the bag index, row object and column stored on the cell, redraws the
        /// selection and description, and arms the one-second long-press timer; release disarms it.
        /// </summary>
        private void ItemBackgroudOnPress(GameObject go, bool bState)
        {
            if (bState)
            {
                // These RowData values were written by SetRowData when the cell was drawn.
                m_iBackpackIndex = go.GetComponent<RowData>().m_iBackpack;
                m_iRowIndex = go.GetComponent<RowData>().m_iRow;
                m_iGridIndex = go.GetComponent<RowData>().m_iIndex;
                ReSetSelectBoxVisible();
                SetSelectData();
                m_bTouchOnEquip = true;
                m_fShowTipTime = Time.time + 1f;
            }
            else
            {
                m_bTouchOnEquip = false;
                m_fShowTipTime = 0;               
            }
        }

        /// <summary>
        /// Equips the bag entry chosen by the preceding press into the selected slot. Nothing
        /// happens for a locked slot or when CheckEquip reports the item as worn by anyone. The
        /// sound plays before the level check, so an item with a higher level requirement still
        /// sounds, then shows the level tip instead.
        /// </summary>
        private void ItemBackgroudOnDoubleClick(GameObject go)
        {
            if (Input.touchCount > 1) { return; }

            if (m_iSelectIndex == 2 && !m_cUseChar.m_bEquipOpen3)
            {
                return;
            }
            if (m_iSelectIndex == 3 && !m_cUseChar.m_bEquipOpen4)
            {
                return;
            }
            if (!PlayerStatus.m_Instance.CheckEquip(m_iBackpackIndex).Equals(string.Empty))
            {
                return;
            }
            ItemDataNode tempItemDataNode = PlayerStatus.m_Instance.m_EquippackList[m_iBackpackIndex].m_ItemDataNode;
            m_Group.GetComponent<AudioSource>().Play();
            // Shows UI string 50 with the required level and leaves the slot unchanged.
            if (m_cUseChar.m_iLevel < tempItemDataNode.m_iLevel)
            {
                string tempStrMsg = Game.StringData.GetString((int)StringData.eIndex.UI, 50);
                tempStrMsg = string.Format(tempStrMsg, tempItemDataNode.m_iLevel);
                ShowTip(1, tempStrMsg);
                return;
            }
            // After equipping the selection moves on: slot 0 goes to 1; slot 1 goes to 2 if open,
            // else 3 if open, else stays; slot 2 goes to 3 if open; slot 3 stays.
            int iSelect = m_iSelectIndex;
            if (m_iSelectIndex == 0)
            {
                iSelect = 1;
                m_cUseChar.m_iEquipSlot1 = m_iBackpackIndex;
                
            }
            if (m_iSelectIndex == 1)
            {
                m_cUseChar.m_iEquipSlot2 = m_iBackpackIndex;
                if (m_cUseChar.m_bEquipOpen3)
                {
                    iSelect = 2;
                }
                else if (m_cUseChar.m_bEquipOpen4)
                {
                    iSelect = 3;
                }
            }
            
            if (m_iSelectIndex == 2)
            {
                m_cUseChar.m_iEquipSlot3 = m_iBackpackIndex;
                if (m_cUseChar.m_bEquipOpen4)
                {
                    iSelect = 3;
                }
            }
           
            if (m_iSelectIndex == 3)
            {
                m_cUseChar.m_iEquipSlot4 = m_iBackpackIndex;
            }
            SetItemEquipData();
            ReSetWearingImageVisible();
            // SetPackAttributesData runs while m_iSelectIndex still names the slot just filled, so
            // it compares the item with itself and every change label shows 0.
            BackpackNode tempBackpackNode = PlayerStatus.m_Instance.m_EquippackList[m_iBackpackIndex];
            SetPackAttributesData(tempBackpackNode);
            m_iSelectIndex = iSelect;
            BoxLockVisible();
         }

        /// <summary>
        /// Shows the box at m_iRowIndex and m_iGridIndex without hiding others, so callers clear
        /// boxes first, then describes the entry at m_iBackpackIndex.
        /// </summary>
        private void SetSelectData()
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
            // Reads the bag entry directly, so the bag must not be empty and m_iBackpackIndex must
            // be in range.
            BackpackNode tempBackpackNode = PlayerStatus.m_Instance.m_EquippackList[m_iBackpackIndex];
            SetItemExplanation(tempBackpackNode);
        }
        /// <summary>
        /// 顯示道具說明
        /// </summary>
        /// <param name="_BackpackNode"></param>
        private void SetItemExplanation(BackpackNode _BackpackNode)
        {
            // Both position and clip offset are reset so the description starts at the top.
            m_AccessorisScrollView.GameObject.transform.localPosition = Vector3.zero;
            m_AccessorisScrollView.GetComponent<UIPanel>().clipOffset = Vector2.zero;
            ItemDataNode tempItemDataNode = Game.ItemData.GetItemDataNode(_BackpackNode.m_ItemDataNode.m_iID);
            m_LabelName.Text = tempItemDataNode.m_strName;
            m_LabelComment.Text = tempItemDataNode.m_strTip;
            int iSpecial = _BackpackNode.m_ItemDataNode.m_iSpecial;
            if (iSpecial != 0)
            {
                string tempStrMsg = Game.StringData.GetString((int)StringData.eIndex.UI, 128 + iSpecial);
                if (iSpecial == 1 || iSpecial == 4 || iSpecial == 5)
                {
                    tempStrMsg = string.Format(tempStrMsg, _BackpackNode.m_ItemDataNode.m_SpecialValueList[0]);
                }
                else if (iSpecial == 7 || iSpecial == 8)
                {
                    tempStrMsg = string.Format(tempStrMsg, _BackpackNode.m_ItemDataNode.m_SpecialValueList[0], _BackpackNode.m_ItemDataNode.m_SpecialValueList[1]);
                }
                m_LabelSkill.Text = tempStrMsg;
                m_LabelSkill.GameObject.SetActive(true);
                // The skill label sits directly below the comment label: comment y -20 with height
                // 60 gives y -80.
                float fNewY = m_LabelComment.GameObject.transform.localPosition.y - m_LabelComment.GetComponent<UILabel>().height;
                m_LabelSkill.GameObject.transform.localPosition = new Vector3(m_LabelSkill.GameObject.transform.localPosition.x, fNewY, 0f);
            }
            else
            {
                m_LabelSkill.GameObject.SetActive(false);
            }
            SetPackAttributesData(_BackpackNode);
        }

        /// <summary>
        /// An item's stat value as counted in the totals: base plus increase, or 0 when the base
        /// is 0.
        /// </summary>
        private int GetEquipValue(int iBase, int iIncrease)
        {
            // For example base 10 with increase 5 counts 15, while base 0 with increase 5 counts
            // 0.
            return iBase != 0 ? iBase + iIncrease : 0;
        }

        /// <summary>
        /// Compares bag item _BackpackNode with the item in the selected slot. Each change value is
        /// the total minus the slotted item plus the candidate, and its label shows the absolute
        /// difference from the total. With an empty slot the label is the candidate's own value,
        /// colored by whether its base stat is nonzero. The totals must already be current.
        /// </summary>
        private void SetPackAttributesData(BackpackNode _BackpackNode)
        {
            m_iChangeHp = 0;
            m_iChangeMp = 0;
            m_iChangeDef = 0;
            m_iChangeMDef = 0;
            BackpackNode tempBackpackNode = null;
            // Only the slot under m_iSelectIndex is compared; an empty slot leaves
            // tempBackpackNode null.
            if (m_iSelectIndex == 0 && m_cUseChar.m_iEquipSlot1 != -1)
            {
                tempBackpackNode = PlayerStatus.m_Instance.m_EquippackList[m_cUseChar.m_iEquipSlot1];
            }
            else if (m_iSelectIndex == 1 && m_cUseChar.m_iEquipSlot2 != -1)
            {
                tempBackpackNode = PlayerStatus.m_Instance.m_EquippackList[m_cUseChar.m_iEquipSlot2];
            }
            else if (m_iSelectIndex == 2 && m_cUseChar.m_iEquipSlot3 != -1)
            {
                tempBackpackNode = PlayerStatus.m_Instance.m_EquippackList[m_cUseChar.m_iEquipSlot3];
            }
            else if (m_iSelectIndex == 3 && m_cUseChar.m_iEquipSlot4 != -1)
            {
                tempBackpackNode = PlayerStatus.m_Instance.m_EquippackList[m_cUseChar.m_iEquipSlot4];
            }
            int iIndex = 0;
            int iEquipIndex = 0;
            // Example: total Def 50 and a slotted item with Def 10 and increase 2 give 38; a
            // candidate with Def 15 brings it to 53, so the label shows 3 with the gain color and
            // ArrowUp.
            if (tempBackpackNode != null)
            {
                m_iChangeHp = m_iTotalHp - GetEquipValue(tempBackpackNode.m_ItemDataNode.m_iHp, tempBackpackNode.m_iIncreaseHP);
                m_iChangeMp = m_iTotalMp - GetEquipValue(tempBackpackNode.m_ItemDataNode.m_iMp, tempBackpackNode.m_iIncreaseMP);
                m_iChangeDef = m_iTotalDef - GetEquipValue(tempBackpackNode.m_ItemDataNode.m_iDef, tempBackpackNode.m_iIncreaseDef);
                m_iChangeMDef = m_iTotalMDef - GetEquipValue(tempBackpackNode.m_ItemDataNode.m_iMDef, tempBackpackNode.m_iIncreaseMDef);
            }
            else
            {
                // With nothing in the slot the change starts at the current total, so the
                // candidate's value is added on top.
                m_iChangeHp = m_iTotalHp;
                m_iChangeMp = m_iTotalMp;
                m_iChangeDef = m_iTotalDef;
                m_iChangeMDef = m_iTotalMDef;
            }
            for (int i = 0; i < m_LabelChangeList.Count; i++)
            {
                iEquipIndex = m_LabelChangeList[i].GetComponent<LabelData>().m_iIndex;
                if (tempBackpackNode == null)
                {
                    // Each label starts at 0, which stays for any LabelData index outside 0 to 3.
                    m_LabelChangeList[i].Text = "0";
                    if (iEquipIndex == 0)
                    {
                        m_iChangeHp += GetEquipValue(_BackpackNode.m_ItemDataNode.m_iHp, _BackpackNode.m_iIncreaseHP);
                        m_LabelChangeList[i].Text = Mathf.Abs((m_iChangeHp - m_iTotalHp)).ToString();
                        if (_BackpackNode.m_ItemDataNode.m_iHp != 0)
                        {
                            m_LabelChangeList[i].Text = TextParser.ChangeColor(m_LabelChangeList[i].Text,"[10E6FE]");
                        }
                        else
                        {
                            m_LabelChangeList[i].Text = TextParser.ChangeColor(m_LabelChangeList[i].Text, "[FFFFFF]");
                        }
                    }
                    else if (iEquipIndex == 1)
                    {
                        m_iChangeMp += GetEquipValue(_BackpackNode.m_ItemDataNode.m_iMp, _BackpackNode.m_iIncreaseMP);
                        m_LabelChangeList[i].Text = Mathf.Abs((m_iChangeMp - m_iTotalMp)).ToString();
                        if (_BackpackNode.m_ItemDataNode.m_iMp != 0)
                        {
                            m_LabelChangeList[i].Text = TextParser.ChangeColor(m_LabelChangeList[i].Text, "[10E6FE]");
                        }
                        else
                        {
                            m_LabelChangeList[i].Text = TextParser.ChangeColor(m_LabelChangeList[i].Text, "[FFFFFF]");
                        }
                    }
                    else if (iEquipIndex == 2)
                    {
                        m_iChangeDef += GetEquipValue(_BackpackNode.m_ItemDataNode.m_iDef, _BackpackNode.m_iIncreaseDef);
                        m_LabelChangeList[i].Text = Mathf.Abs((m_iChangeDef - m_iTotalDef)).ToString();
                        if (_BackpackNode.m_ItemDataNode.m_iDef != 0)
                        {
                            m_LabelChangeList[i].Text = TextParser.ChangeColor(m_LabelChangeList[i].Text, "[10E6FE]");
                        }
                        else
                        {
                            m_LabelChangeList[i].Text = TextParser.ChangeColor(m_LabelChangeList[i].Text, "[FFFFFF]");
                        }
                    }
                    else if (iEquipIndex == 3)
                    {
                        m_iChangeMDef += GetEquipValue(_BackpackNode.m_ItemDataNode.m_iMDef, _BackpackNode.m_iIncreaseMDef);
                        m_LabelChangeList[i].Text = Mathf.Abs((m_iChangeMDef - m_iTotalMDef)).ToString();
                        if (_BackpackNode.m_ItemDataNode.m_iMDef != 0)
                        {
                            m_LabelChangeList[i].Text = TextParser.ChangeColor(m_LabelChangeList[i].Text, "[10E6FE]");
                        }
                        else
                        {
                            m_LabelChangeList[i].Text = TextParser.ChangeColor(m_LabelChangeList[i].Text, "[FFFFFF]");
                        }
                    }
                }
                else
                { 

                    if (iEquipIndex == 0)
                    {
                        m_iChangeHp += GetEquipValue(_BackpackNode.m_ItemDataNode.m_iHp, _BackpackNode.m_iIncreaseHP);
                        m_LabelChangeList[i].Text = Mathf.Abs((m_iChangeHp - m_iTotalHp)).ToString();
                        // A loss, a gain and no change each get their own color tag.
                        if (m_iChangeHp < m_iTotalHp)
                        {
                            m_LabelChangeList[i].Text = TextParser.ChangeColor(m_LabelChangeList[i].Text, "[FF0000]");
                        }
                        else if (m_iChangeHp > m_iTotalHp)
                        {
                            m_LabelChangeList[i].Text = TextParser.ChangeColor(m_LabelChangeList[i].Text, "[10E6FE]");
                        }
                        else if (m_iChangeHp == m_iTotalHp)
                        {
                            m_LabelChangeList[i].Text = TextParser.ChangeColor(m_LabelChangeList[i].Text, "[FFFFFF]");
                        }
                    }
                    else if (iEquipIndex == 1)
                    {
                        m_iChangeMp += GetEquipValue(_BackpackNode.m_ItemDataNode.m_iMp, _BackpackNode.m_iIncreaseMP);
                        m_LabelChangeList[i].Text = Mathf.Abs((m_iChangeMp - m_iTotalMp)).ToString();
                        if (m_iChangeMp < m_iTotalMp)
                        {
                            m_LabelChangeList[i].Text = TextParser.ChangeColor(m_LabelChangeList[i].Text, "[FF0000]");
                        }
                        else if (m_iChangeMp > m_iTotalMp)
                        {
                            m_LabelChangeList[i].Text = TextParser.ChangeColor(m_LabelChangeList[i].Text, "[10E6FE]");
                        }
                        else if (m_iChangeMp == m_iTotalMp)
                        {
                            m_LabelChangeList[i].Text = TextParser.ChangeColor(m_LabelChangeList[i].Text, "[FFFFFF]");
                        }
                    }
                    else if (iEquipIndex == 2)
                    {
                        m_iChangeDef += GetEquipValue(_BackpackNode.m_ItemDataNode.m_iDef, _BackpackNode.m_iIncreaseDef);
                        m_LabelChangeList[i].Text = Mathf.Abs((m_iChangeDef - m_iTotalDef)).ToString();
                        if (m_iChangeDef < m_iTotalDef)
                        {
                            m_LabelChangeList[i].Text = TextParser.ChangeColor(m_LabelChangeList[i].Text, "[FF0000]");
                        }
                        else if (m_iChangeDef > m_iTotalDef)
                        {
                            m_LabelChangeList[i].Text = TextParser.ChangeColor(m_LabelChangeList[i].Text, "[10E6FE]");
                        }
                        else if (m_iChangeDef == m_iTotalDef)
                        {
                            m_LabelChangeList[i].Text = TextParser.ChangeColor(m_LabelChangeList[i].Text, "[FFFFFF]");
                        }
                    }
                    else if (iEquipIndex == 3)
                    {
                        m_iChangeMDef += GetEquipValue(_BackpackNode.m_ItemDataNode.m_iMDef, _BackpackNode.m_iIncreaseMDef);
                        m_LabelChangeList[i].Text = Mathf.Abs((m_iChangeMDef - m_iTotalMDef)).ToString();
                        if (m_iChangeMDef < m_iTotalMDef)
                        {
                            m_LabelChangeList[i].Text = TextParser.ChangeColor(m_LabelChangeList[i].Text, "[FF0000]");
                        }
                        else if (m_iChangeMDef > m_iTotalMDef)
                        {
                            m_LabelChangeList[i].Text = TextParser.ChangeColor(m_LabelChangeList[i].Text, "[10E6FE]");
                        }
                        else if (m_iChangeMDef == m_iTotalMDef)
                        {
                            m_LabelChangeList[i].Text = TextParser.ChangeColor(m_LabelChangeList[i].Text, "[FFFFFF]");
                        }
                    }
                }
            }

            // Arrows follow the same rules: with an empty slot, up when the candidate's base stat
            // is nonzero; otherwise up or down by the sign of the change.
            for (int i = 0; i < m_AttributesArrowList.Count; i++)
            {
                iEquipIndex = m_AttributesArrowList[i].GetComponent<ImageData>().m_iIndex;
                string tempSpriteName = string.Empty;
                if (tempBackpackNode == null)
                {
                    if (iEquipIndex == 0)
                    {
                        if (_BackpackNode.m_ItemDataNode.m_iHp == 0)
                        {
                             tempSpriteName = string.Empty;
                        }
                        else
                        {
                            tempSpriteName = "ArrowUp";
                        }
                        
                    }
                    else if (iEquipIndex == 1)
                    {
                        if (_BackpackNode.m_ItemDataNode.m_iMp == 0)
                        {
                            tempSpriteName = string.Empty;
                        }
                        else
                        {
                            tempSpriteName = "ArrowUp";
                        }
                    }
                    else if (iEquipIndex == 2)
                    {
                        if (_BackpackNode.m_ItemDataNode.m_iDef == 0)
                        {
                            tempSpriteName = string.Empty;
                        }
                        else
                        {
                            tempSpriteName = "ArrowUp";
                        }
                    }
                    else if (iEquipIndex == 3)
                    {
                        if (_BackpackNode.m_ItemDataNode.m_iMDef == 0)
                        {
                            tempSpriteName = string.Empty;
                        }
                        else
                        {
                            tempSpriteName = "ArrowUp";
                        }
                    }
                }
                else
                {
                    if (iEquipIndex == 0)
                    {
                        if (m_iChangeHp < m_iTotalHp)
                        {
                            tempSpriteName = "ArrowDown";
                        }
                        else if (m_iChangeHp > m_iTotalHp)
                        {
                            tempSpriteName = "ArrowUp";
                        }
                        else if (m_iChangeHp == m_iTotalHp)
                        {
                            tempSpriteName = string.Empty;
                        }
                    }
                    else if (iEquipIndex == 1)
                    {
                        if (m_iChangeMp < m_iTotalMp)
                        {
                            tempSpriteName = "ArrowDown";
                        }
                        else if (m_iChangeMp > m_iTotalMp)
                        {
                            tempSpriteName = "ArrowUp";
                        }
                        else if (m_iChangeMp == m_iTotalMp)
                        {
                            tempSpriteName = string.Empty;
                        }
                    }
                    else if (iEquipIndex == 2)
                    {
                        if (m_iChangeDef < m_iTotalDef)
                        {
                            tempSpriteName = "ArrowDown";
                        }
                        else if (m_iChangeDef > m_iTotalDef)
                        {
                            tempSpriteName = "ArrowUp";
                        }
                        else if (m_iChangeDef == m_iTotalDef)
                        {
                            tempSpriteName = string.Empty;
                        }
                    }
                    else if (iEquipIndex == 3)
                    {
                        if (m_iChangeMDef < m_iTotalMDef)
                        {
                            tempSpriteName = "ArrowDown";
                        }
                        else if (m_iChangeMDef > m_iTotalMDef)
                        {
                            tempSpriteName = "ArrowUp";
                        }
                        else if (m_iChangeMDef == m_iTotalMDef)
                        {
                            tempSpriteName = string.Empty;
                        }
                    }
                }
                // An empty sprite name hides the arrow; otherwise the name is set and the arrow
                // shown.
                if (tempSpriteName.Equals(string.Empty))
                {
                    m_AttributesArrowList[i].GameObject.SetActive(false);
                }
                else
                {
                    m_AttributesArrowList[i].SpriteName = tempSpriteName;
                    m_AttributesArrowList[i].GameObject.SetActive(true);
                }             
            }
        }

        /// <summary>
        /// Clears name, tip, skill text, change labels and arrows; the totals and the skill label's
        /// active state are left alone.
        /// </summary>
        private void ReSetItemExplanation()
        {
            m_LabelName.Text = string.Empty;
            m_LabelComment.Text = string.Empty;
            for (int i = 0; i < m_LabelChangeList.Count; i++)
            {
                m_LabelChangeList[i].Text = "0";
            }
            m_LabelSkill.Text = string.Empty;
            for (int i = 0; i < m_AttributesArrowList.Count; i++)
            {
                m_AttributesArrowList[i].GameObject.SetActive(false);
            }      
        }
        /// <summary>
        /// 關閉選取框
        /// </summary>
        private void ReSetSelectBoxVisible()
        {
            // Every bag cell box is hidden, then all four slot boxes; the slot list must hold no
            // null entry.
            for (int i = 0; i < m_BackPackRowNodeList.Count; i++)
            {
                for (int j = 0; j < m_BackPackRowNodeList[i].m_SelectBoxList.Count; j++)
                {
                    m_BackPackRowNodeList[i].m_SelectBoxList[j].GameObject.SetActive(false);
                }
            }
            for (int i = 0; i < m_EquipSelectBoxList.Count; i++)
            {
                m_EquipSelectBoxList[i].GameObject.SetActive(false);
            }
        }
        /// <summary>
        /// 重新設定 選取物品
        /// </summary>
        private void ReSetItemBackgroud()
        {
            // Hides every bag cell and sets its m_iBackpack to 0; the icon and worn-marker
            // controls keep their stored indices.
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
        /// 重新設定誰已經裝備
        /// </summary>
        private void ReSetWearingImageVisible()
        {
            // Re-queries CheckEquip for the bag index stored on each worn marker, hidden cells
            // included, and picks the character's sprite; it runs after each equip, unequip and
            // list rebuild.
            for (int i = 0; i < m_BackPackRowNodeList.Count; i++)
            {
                for (int j = 0; j < m_BackPackRowNodeList[i].m_WearingImageList.Count; j++)
                {
                    m_BackPackRowNodeList[i].m_WearingImageList[j].GameObject.SetActive(false);
                    string tempCharID = PlayerStatus.m_Instance.CheckEquip(m_BackPackRowNodeList[i].m_WearingImageList[j].GetComponent<RowData>().m_iBackpack);
                    if (!tempCharID.Equals(string.Empty))
                    {
                        m_BackPackRowNodeList[i].m_WearingImageList[j].GameObject.SetActive(true);
                        if (tempCharID.Equals("C001"))
                        {
                            m_BackPackRowNodeList[i].m_WearingImageList[j].SpriteName = "UseBox1";
                        }
                        else if (tempCharID.Equals("C002"))
                        {
                            m_BackPackRowNodeList[i].m_WearingImageList[j].SpriteName = "UseBox2";
                        }
                        else if (tempCharID.Equals("C003"))
                        {
                            m_BackPackRowNodeList[i].m_WearingImageList[j].SpriteName = "UseBox3";
                        }
                        else if (tempCharID.Equals("C004"))
                        {
                            m_BackPackRowNodeList[i].m_WearingImageList[j].SpriteName = "UseBox4";
                        }
                    }
  
                }
            }
        }
        /// <summary>
        /// 返回
        /// </summary>
        /// <param name="go"></param>
        private void BtnReturnOnClick(GameObject go)
        {
            if (Input.touchCount > 1) { return; }

            AndroidBreak();
        }

        /// <summary>
        /// Exit path also used by the return button: clears the open-UI name, resets the scroll
        /// view and hides the panel, starts the save, and among objects tagged cForm re-enables
        /// buttons on cFormCity's UICity and shows cFormSystem's UISystem. Selection boxes are
        /// hidden last so the next Show starts clean.
        /// </summary>
        public void AndroidBreak()
        {
            PlayerStatus.m_Instance.m_strOpenUIName = string.Empty;
            ReSetScrollView();
            StartCoroutine(SaveData());
            // Forms are found by tag and then by name; a form that is not present is simply
            // skipped.
            GameObject[] formRoot = GameObject.FindGameObjectsWithTag("cForm"); //取得tag為cForm的GameObject陣列
            //----- Level0-----
            for (int i = 0; i < formRoot.Length; i++)
            {
                if (formRoot[i].name.Equals("cFormCity"))
                {
                    formRoot[i].GetComponent<UICity>().BtnVisible(true);
                }

                if (formRoot[i].name.Equals("cFormSystem"))
                {
                    formRoot[i].GetComponent<UISystem>().Show();
                }
            }
            //重設選取框
            ReSetSelectBoxVisible();
        }

        /// <summary>
        /// Unity runs a coroutine up to its first yield inside StartCoroutine, so all three saves
        /// finish before the caller continues; the yield only ends the coroutine a frame later.
        /// </summary>
        private IEnumerator SaveData()
        {
            CSaveLoadData.SaveBasisData();
            CSaveLoadData.SaveEquippackData();
            CSaveLoadData.SaveCharacterData();
            yield return null;   
        }

        /// <summary>
        /// Leaves like AndroidBreak, but opens UIStatus instead of restoring the city and system
        /// forms; OnClickBtnItem does the same with UIBackpack.
        /// </summary>
        private void OnClickBtnCharacter(GameObject go)
        {
            PlayerStatus.m_Instance.m_strOpenUIName = string.Empty;
            ReSetScrollView();
            StartCoroutine(SaveData());
            Game.UI.Get<UIStatus>().Show();
        }

        private void OnClickBtnItem(GameObject go)
        {
            PlayerStatus.m_Instance.m_strOpenUIName = string.Empty;
            ReSetScrollView();
            StartCoroutine(SaveData());
            Game.UI.Get<UIBackpack>().Show();
        }

        /// <summary>
        /// Returns the scroll view to local y -41 with no clip offset, hands row layout back to
        /// UIGrid with the wrap content off, then hides the panel. m_bOut is held true for the
        /// whole reset, and SetBackpackData decides again whether wrapping is on.
        /// </summary>
        private void ReSetScrollView()
        {
            m_bOut = true;
            Vector3 vPos = m_ScrollView.GameObject.transform.localPosition;
            m_ScrollView.GameObject.transform.localPosition = new Vector3(vPos.x, -41f, vPos.z);
            m_ScrollView.GetComponent<UIPanel>().clipOffset = Vector2.zero;
            m_UIWrapContent.GetComponent<UIGrid>().enabled = true;
            m_UIWrapContent.GetComponent<UIWrapContent>().enabled = false;
           
             m_Group.GameObject.SetActive(false);
             m_bOut = false;
        }

        /// <summary>
        /// 背包過濾
        /// </summary>
        private void SetBackpackIndex()
        {
            m_BackpackIndexList.Clear();
            for (int i = 0; i < PlayerStatus.m_Instance.m_EquippackList.Count; i++)
            {
                if (!m_bFilter)
                {
                    m_BackpackIndexList.Add(i);
                }
                else
                {
                    BackpackNode tempBackpackNode = PlayerStatus.m_Instance.m_EquippackList[i];
                    if (m_iEffect == 0)//全部
                    {
                        ItemTypeFilter(tempBackpackNode.m_ItemDataNode, i); 
                    }
                    else if (m_iEffect == 1)//有加持
                    {
                        if (tempBackpackNode.m_ItemDataNode.m_iSkillID != 0)
                        {
                            ItemTypeFilter(tempBackpackNode.m_ItemDataNode, i); 
                        } 
                    }
                }
            }
            if (m_bFilter)
            {
                BackpackSequence();
            }
            SetBackpackData();
        }

        /// <summary>
        /// Keeps an item when its base value for the chosen type is nonzero; the upgrade increase
        /// is not consulted, and a type outside 0 to 3 keeps nothing.
        /// </summary>
        private void ItemTypeFilter(ItemDataNode _ItemDataNode, int iBackpackIndex)
        {
            if (m_iItemType == 0)//HP
            {
                if (_ItemDataNode.m_iHp != 0)
                {
                    m_BackpackIndexList.Add(iBackpackIndex);
                }
            }
            else if (m_iItemType == 1)//MP
            {
                if (_ItemDataNode.m_iMp != 0)    
                {
                    m_BackpackIndexList.Add(iBackpackIndex);
                }
            }
            else if (m_iItemType == 2)//Def
            {
                if (_ItemDataNode.m_iDef != 0)
                {
                    m_BackpackIndexList.Add(iBackpackIndex);
                } 
            }
            else if (m_iItemType == 3)//MDef
            {
                if (_ItemDataNode.m_iMDef != 0)
                {
                    m_BackpackIndexList.Add(iBackpackIndex);
                }
            }
        }
        /// <summary>
        /// 過濾排序
        /// </summary>
        private void BackpackSequence()
        {
            List<SequenceNode> SequenceList = new List<SequenceNode>();
            for (int i = 0; i < m_BackpackIndexList.Count; i++)
            {
                BackpackNode tempBackpackNode = PlayerStatus.m_Instance.m_EquippackList[m_BackpackIndexList[i]];
                SequenceNode tempSequenceNode = new SequenceNode();
                tempSequenceNode.m_iIndex = m_BackpackIndexList[i];
                tempSequenceNode.m_iID = tempBackpackNode.m_ItemDataNode.m_iID;
                if (m_iItemType == 0)//HP
                {
                    // Unlike the filter test, the sort key includes the upgrade increase.
                    tempSequenceNode.m_iValue = tempBackpackNode.m_ItemDataNode.m_iHp + tempBackpackNode.m_iIncreaseHP;
                }
                else if (m_iItemType == 1)//MP
                {
                    tempSequenceNode.m_iValue = tempBackpackNode.m_ItemDataNode.m_iMp + tempBackpackNode.m_iIncreaseMP;
                }
                else if (m_iItemType == 2)//Def
                {
                    tempSequenceNode.m_iValue = tempBackpackNode.m_ItemDataNode.m_iDef + tempBackpackNode.m_iIncreaseDef;
                }
                else if (m_iItemType == 3)//MDef
                {
                    tempSequenceNode.m_iValue = tempBackpackNode.m_ItemDataNode.m_iMDef + tempBackpackNode.m_iIncreaseMDef;
                }
                SequenceList.Add(tempSequenceNode);
            }
            SequenceList.Sort((x, y) => x.m_iValue.CompareTo(y.m_iValue));
            if (m_iOrder == 0)
            {
               SequenceList.Sort((x, y) => -x.m_iValue.CompareTo(y.m_iValue));
            }
            else
            {
                SequenceList.Sort((x, y) => x.m_iValue.CompareTo(y.m_iValue));
            }
            // The filtered list is replaced by the sorted bag indices.
            m_BackpackIndexList.Clear();
            for (int i = 0; i < SequenceList.Count; i++)
            {
                m_BackpackIndexList.Add(SequenceList[i].m_iIndex);
            }
        }

        /// <summary>
        /// Opens the filter popup with every choice back at 0 and the matching buttons and labels
        /// redrawn; choices only change the list when OK is released.
        /// </summary>
        private void BtnFilterOnClick(GameObject go)
        {
            if (Input.touchCount > 1) { return; }

            m_iItemType = 0;
            m_iOrder = 0;
            m_iEffect = 0;
            ReSetFilter();
            m_FilterGroup.GameObject.SetActive(true);
        }

        /// <summary>
        /// Cancel only hides the popup: the chosen values stay in the fields, but m_bFilter and the
        /// list are untouched.
        /// </summary>
        private void OnPressBtnCancel(GameObject go, bool state)
        {
            if (Input.touchCount > 1) { return; }

            if (state)
            {
                m_BtnCancelDown.GameObject.SetActive(true);
            }
            else
            {
                m_BtnCancelDown.GameObject.SetActive(false);
                m_FilterGroup.GameObject.SetActive(false);
            }
        }

        private void OnPressBtnOK(GameObject go, bool state)
        {
            if (Input.touchCount > 1) { return; }

            if (state)
            {
                m_BtnOKDown.GameObject.SetActive(true);
            }
            else
            {
                m_bFilter = true;
                ReSetItemBackgroud();
                SetBackpackIndex();
                ReSetSelectBoxVisible();
                ReSetWearingImageVisible();
                ReSetItemExplanation();
                m_iBackpackIndex = 0;
                m_iRowIndex = 0;
                m_iGridIndex = 0;                
                ItemDataNode tempItemDataNode = null;
                if (m_BackpackIndexList.Count > 0)
                {
                    // The first listed bag index becomes the selection, which after filtering need
                    // not be bag index 0.
                    m_iBackpackIndex = m_BackpackIndexList[0];
                    tempItemDataNode = PlayerStatus.m_Instance.m_EquippackList[m_iBackpackIndex].m_ItemDataNode;
                    SetSelectData();
                }
                m_BtnOKDown.GameObject.SetActive(false);
                m_FilterGroup.GameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Highlights the label whose LabelData index is iIndex in group 0 for type, 1 for order or
        /// 2 for effect, and resets the rest; iGroup must be 0 to 2.
        /// </summary>
        private void SetLabelColor(int iGroup, int iIndex)
        {
            List<Control> LabelList = null;
            if (iGroup == 0)
            {
                LabelList = m_LabelTypeList;
            }
            else if (iGroup == 1)
            {
                LabelList = m_LabelSequenceList;
            }
            else if (iGroup == 2)
            {
                LabelList = m_LabelEffectList;
            }
            for (int i = 0; i < LabelList.Count; i++)
            {
                if (LabelList[i].GetComponent<LabelData>().m_iIndex == iIndex)
                {
                    // The chosen label gets one color tag and a darker outline, the others a
                    // different tag and outline.
                    LabelList[i].Text = TextParser.ChangeColor(LabelList[i].Text, "[FF0000]");
                    LabelList[i].GetComponent<UILabel>().effectColor = new Color(0.2f, 0.02f, 0.02f);
                }
                else
                {
                    LabelList[i].Text = TextParser.ChangeColor(LabelList[i].Text, "[FEF8CD]");
                    LabelList[i].GetComponent<UILabel>().effectColor = new Color(0.15f, 0.125f, 0.007f);
                }
            }
        }

        /// <summary>
        /// Radio-button behaviour: all type buttons are shown, only the overlay with the clicked
        /// index is shown, and the clicked button is hidden so its overlay takes its place. The
        /// label is highlighted and m_iItemType stored. BtnEffectOnClick and BtnSequenceOnClick
        /// follow the same steps for their group.
        /// </summary>
        private void BtnCheckTypeOnClick(GameObject go)
        { 
            if (Input.touchCount > 1) { return; }

            // The clicked button's BtnIndex.m_iIndex becomes the chosen value for this group.
            int iTemp = go.GetComponent<BtnIndex>().m_iIndex;
            for (int i = 0; i < m_BtnCheckTypeList.Count; i++)
            {
                m_BtnCheckTypeList[i].GameObject.SetActive(true);
            }
            for (int i = 0; i < m_BtnCheckTypeSelectList.Count; i++)
            {
               if (m_BtnCheckTypeSelectList[i].GetComponent<BtnIndex>().m_iIndex == iTemp)
               {
                   m_BtnCheckTypeSelectList[i].GameObject.SetActive(true);
               }
               else
               {
                   m_BtnCheckTypeSelectList[i].GameObject.SetActive(false);
               }
            }
            go.SetActive(false);
            SetLabelColor(0, iTemp);       
            m_iItemType = iTemp;
        }

        private void BtnEffectOnClick(GameObject go)
        {
            if (Input.touchCount > 1) { return; }

            int iTemp = go.GetComponent<BtnIndex>().m_iIndex;

            for (int i = 0; i < m_BtnEffectList.Count; i++)
            {
                m_BtnEffectList[i].GameObject.SetActive(true);
            }
            for (int i = 0; i < m_BtnEffectSelectList.Count; i++)
            {
                if (m_BtnEffectSelectList[i].GetComponent<BtnIndex>().m_iIndex == iTemp)
                {
                    m_BtnEffectSelectList[i].GameObject.SetActive(true);
                }
                else
                {
                    m_BtnEffectSelectList[i].GameObject.SetActive(false);
                }
            }
            go.SetActive(false);
            SetLabelColor(2, iTemp);
            m_iEffect = iTemp;
        }

        private void BtnSequenceOnClick(GameObject go)
        {
            if (Input.touchCount > 1) { return; }

            int iTemp = go.GetComponent<BtnIndex>().m_iIndex;

            for (int i = 0; i < m_BtnSequenceList.Count; i++)
            {
                m_BtnSequenceList[i].GameObject.SetActive(true);
            }
            for (int i = 0; i < m_BtnSequenceSelectList.Count; i++)
            {
                if (m_BtnSequenceSelectList[i].GetComponent<BtnIndex>().m_iIndex == iTemp)
                {
                    m_BtnSequenceSelectList[i].GameObject.SetActive(true);
                }
                else
                {
                    m_BtnSequenceSelectList[i].GameObject.SetActive(false);
                }
            }
            go.SetActive(false);
            SetLabelColor(1, iTemp);
            m_iOrder = iTemp;
        }

        /// <summary>
        /// Puts the popup in its default look with index 0 highlighted in all three groups. The
        /// second loop indexes the sequence lists with the effect list's count, so those lists need
        /// at least as many entries.
        /// </summary>
        private void ReSetFilter()
        {
            for (int i = 0; i < 3; i++)
            {
                SetLabelColor(i, 0);
            }
            for (int i = 0; i < m_BtnCheckTypeList.Count; i++)
            {
                // Type index 0 is shown as chosen: its button hidden and its overlay shown.
                if (m_BtnCheckTypeList[i].GetComponent<BtnIndex>().m_iIndex == 0)
                {
                    m_BtnCheckTypeList[i].GameObject.SetActive(false);
                }
                else
                {
                    m_BtnCheckTypeList[i].GameObject.SetActive(true);
                }
                if (m_BtnCheckTypeSelectList[i].GetComponent<BtnIndex>().m_iIndex == 0)
                {
                    m_BtnCheckTypeSelectList[i].GameObject.SetActive(true);
                }
                else
                {
                    m_BtnCheckTypeSelectList[i].GameObject.SetActive(false);
                }
            }
            for (int i = 0; i < m_BtnEffectList.Count; i++)
            {
                if (m_BtnSequenceList[i].GetComponent<BtnIndex>().m_iIndex == 0)
                {
                    m_BtnSequenceList[i].GameObject.SetActive(false);
                }
                else
                {
                    m_BtnSequenceList[i].GameObject.SetActive(true);
                }
                // Overlays whose index is not 1 are shown, which marks index 0 as chosen when a
                // group has indices 0 and 1.
                if (m_BtnSequenceSelectList[i].GetComponent<BtnIndex>().m_iIndex == 1)
                {
                    m_BtnSequenceSelectList[i].GameObject.SetActive(false);
                }
                else
                {
                    m_BtnSequenceSelectList[i].GameObject.SetActive(true);
                }
                if (m_BtnEffectList[i].GetComponent<BtnIndex>().m_iIndex == 0)
                {
                    m_BtnEffectList[i].GameObject.SetActive(false);
                }
                else
                {
                    m_BtnEffectList[i].GameObject.SetActive(true);
                }
                if (m_BtnEffectSelectList[i].GetComponent<BtnIndex>().m_iIndex == 1)
                {
                    m_BtnEffectSelectList[i].GameObject.SetActive(false);
                }
                else
                {
                    m_BtnEffectSelectList[i].GameObject.SetActive(true);
                }
            }
        }

        /// <summary>
        /// iType 0 shows close and buy buttons for an unlock offer, 1 a single close button; any
        /// other value only changes the text.
        /// </summary>
        private void ShowTip(int iType,string strMsg)
        {
            m_TooltipGroup.GameObject.SetActive(true);
            m_LabelTip.Text = strMsg;
            if (iType == 0)//金鈴
            {
                m_BtnClose.GameObject.SetActive(true);
                m_BtnBuy.GameObject.SetActive(true);
                m_BtnBuyClose.GameObject.SetActive(false);
            }
            else if (iType == 1)//等級
            {
                m_BtnClose.GameObject.SetActive(false);
                m_BtnBuy.GameObject.SetActive(false);
                m_BtnBuyClose.GameObject.SetActive(true);
            }
        }

        private void BtnCloseOnPress(GameObject go, bool state)
        {
            if (Input.touchCount > 1) { return; }

            if (state)
            {
                m_BtnCloseDown.GameObject.SetActive(true);
            }
            else
            {
                m_BtnCloseDown.GameObject.SetActive(false);
                m_TooltipGroup.GameObject.SetActive(false);
            }
        }

        /// <summary>
        /// On release checks money against m_iOpenMoney. If it is short, the popup switches to its
        /// single-button layout with the shortage text; otherwise the selected slot 2 or 3 is
        /// unlocked, the price deducted, the popup closed and the lock overlay updated. Nothing is
        /// saved here; SaveData writes it when the screen is left.
        /// </summary>
        private void BtnBuyOnPress(GameObject go, bool state)
        {
            if (Input.touchCount > 1) { return; }
            if (state)
            {
                m_BtnBuyDown.GameObject.SetActive(true);
            }
            else
            {
                m_BtnBuyDown.GameObject.SetActive(false);
                if(PlayerStatus.m_Instance.Money<m_iOpenMoney)
                {
                    m_BtnBuyClose.GameObject.SetActive(true);
                    m_BtnClose.GameObject.SetActive(false);
                    m_BtnBuy.GameObject.SetActive(false);
                    m_LabelTip.Text = Game.StringData.GetString((int)StringData.eIndex.UI, 47);// 金鈴不足
                }
                else
                {
                    if (m_iSelectIndex == 2)
                    {
                        m_cUseChar.m_bEquipOpen3 = true;
                    }
                    if (m_iSelectIndex == 3)
                    {
                        m_cUseChar.m_bEquipOpen4 = true;
                    }
                    PlayerStatus.m_Instance.LessMoney(m_iOpenMoney);
                    m_TooltipGroup.GameObject.SetActive(false);
                    ReSetLockImage(m_iSelectIndex);
                }  
            }
        }

        /// <summary>
        /// Closes the popup on release; used by both the level tip and the shortage message.
        /// </summary>
        private void BtnBuyCloseOnPress(GameObject go, bool state)
        { 
            if (Input.touchCount > 1) { return; }

            if (state)
            {
                m_BtnBuyCloseDown.GameObject.SetActive(true);
            }
            else
            {
                m_BtnBuyCloseDown.GameObject.SetActive(false);
                m_TooltipGroup.GameObject.SetActive(false);
            }           
        }

        /// <summary>
        /// Fills the long-press tip for m_iBackpackIndex. Unlike the totals, each stat shows base
        /// plus increase even when the base is 0, prefixed with + when nonzero: base 0 with
        /// increase 3 shows +3. The name comes from the bag entry's own item data rather than
        /// Game.ItemData.
        /// </summary>
        private void SetEquipData()
        {
            BackpackNode tempBackpackNode = PlayerStatus.m_Instance.m_EquippackList[m_iBackpackIndex];
            m_LabelEquipName.Text = tempBackpackNode.m_ItemDataNode.m_strName;
            for (int i = 0; i < m_LblAttributesList.Count; i++)
            {
                int iTemp = 0;
                int iIndex = m_LblAttributesList[i].GetComponent<LabelData>().m_iIndex;
                if (iIndex == 0)
                {
                    iTemp = tempBackpackNode.m_ItemDataNode.m_iHp + tempBackpackNode.m_iIncreaseHP;
                }
                else if (iIndex == 1)
                {
                    iTemp = tempBackpackNode.m_ItemDataNode.m_iMp + tempBackpackNode.m_iIncreaseMP;
                }
                else if (iIndex == 2)
                {
                    iTemp = tempBackpackNode.m_ItemDataNode.m_iDef + tempBackpackNode.m_iIncreaseDef;
                }
                else if (iIndex == 3)
                {
                    iTemp = tempBackpackNode.m_ItemDataNode.m_iMDef + tempBackpackNode.m_iIncreaseMDef;
                }
                if (iTemp == 0)
                {
                    m_LblAttributesList[i].Text = iTemp.ToString();
                }
                else
                {
                    m_LblAttributesList[i].Text = "+" + iTemp.ToString();
                }
            }
            // Special text is built with the same string index and format rules as in
            // SetItemExplanation.
            int iSpecial = tempBackpackNode.m_ItemDataNode.m_iSpecial;
            string strTemp = string.Empty;
            if (iSpecial != 0)
            {
                strTemp = Game.StringData.GetString((int)StringData.eIndex.UI, 128 + iSpecial);
                if (iSpecial == 1 || iSpecial == 4 || iSpecial == 5)
                {
                    strTemp = string.Format(strTemp, tempBackpackNode.m_ItemDataNode.m_SpecialValueList[0]);
                }
                else if (iSpecial == 7 || iSpecial == 8)
                {
                    strTemp = string.Format(strTemp, tempBackpackNode.m_ItemDataNode.m_SpecialValueList[0], tempBackpackNode.m_ItemDataNode.m_SpecialValueList[1]);
                }
                m_LabelEquipSkill.Text = strTemp;
                m_LabelEquipSkill.GameObject.SetActive(true);
            }
            else
            {
                strTemp = Game.StringData.GetString((int)StringData.eIndex.UI, 70);//無
            }
            m_LabelEquipSkill.Text = strTemp;
        }

        private void ItemTipBaseOnClick(GameObject go)
        {
            if (Input.touchCount > 1) { return; }

            m_ItemtipGroup.GameObject.SetActive(false);
        }

        /// <summary>
        /// Drops texture references from the slot icons and every cell icon when the screen is
        /// destroyed; the null checks cover controls that were never assigned.
        /// </summary>
        private void OnDestroy()
        {

            if (m_EquipIcon1 != null)
            {
                m_EquipIcon1.Texture = null;
            }
            if (m_EquipIcon2 != null)
            {
                m_EquipIcon2.Texture = null;
            }
            if (m_EquipIcon3 != null)
            {
                m_EquipIcon3.Texture = null;
            }
            if (m_EquipIcon4 != null)
            {
                m_EquipIcon4.Texture = null;
            }

            if (m_BackPackRowNodeList != null)
            {
                for (int i = 0; i < m_BackPackRowNodeList.Count; i++)
                {
                    for (int j = 0; j < m_BackPackRowNodeList[i].m_ItemIconList.Count; j++)
                    {
                        m_BackPackRowNodeList[i].m_ItemIconList[j].Texture = null;
                    }
                } 
            }
        }

        /// <summary>
        /// Opens the long-press tip once a held press reaches m_fShowTipTime: a press at t = 10
        /// opens it on the first frame at or after t = 11. The flag is cleared first so the tip is
        /// filled only once per press.
        /// </summary>
        private void Update()
        {
            if (m_bTouchOnEquip)
            {
                if (Time.time >= m_fShowTipTime)
                {
                    m_bTouchOnEquip = false;
                    m_fShowTipTime = 0;
                    m_ItemtipGroup.GameObject.SetActive(true);
                    SetEquipData();
                }
            }
        }
    }
}
