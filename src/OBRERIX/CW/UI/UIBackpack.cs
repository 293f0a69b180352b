namespace OBRERIX.CW.UI
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    public class UIBackpack : UILayer
    {
        private Control m_Group;
        private Control m_BlackBase;
        private Control m_TouchEffectGroup;
        private Control m_TouchEffect1;
        private Control m_TouchEffect2;
        private Control m_ItemEquip1;
        private Control m_EquipSelectImage1;
        private Control m_EquipIcon1;
        private Control m_LabelAmount1;
        private Control m_WordX1;
        private Control m_ItemEquip2;
        private Control m_EquipSelectImage2;
        private Control m_EquipIcon2;
        private Control m_LabelAmount2;
        private Control m_WordX2;
        private Control m_UIWrapContent;
        private Control m_ScrollView;
        private Control m_ScrollBar;
        private Control m_BtnReturn;
        private Control m_BtnFilter;
        private Control m_BtnEquip;
        private Control m_BtnCharacter;
        private Control m_LabelName;
        private Control m_LabelComment;
        private Control m_LabelItemType;
        private Control m_LabelFunc;
        private Control m_LabelCommentScrollView;
        private Control m_BoxLock1;
        private Control m_BoxLock2;
        private Control m_UseItemMessage;
        private Control m_MessageBackground;
        private Control m_AttributesBackground;
        private Control m_LabelUseTip;
        private Control m_AttributesBase1;
        private Control m_AttributesImage1;
        private Control m_LabelOld1;
        private Control m_LabelNew1;
        private Control m_AttributesBase2;
        private Control m_AttributesImage2;
        private Control m_LabelOld2;
        private Control m_LabelNew2;
        private Control m_TipMessage;
        private Control m_BtnNo;
        private Control m_BtnYes;
        private Control m_BtnNoDown;
        private Control m_BtnYesDown;
        private Control m_LabelTip;
        private List<Control> m_BtnTabList;
        private List<Control> m_BtnTabOnList;
        private List<Control> m_BtnTabClose;
        private List<BackPackRowNode> m_BackPackRowNodeList;
        private int m_iMaxRowCount = 6;
        private int m_iItemCount = 5;
        private int m_iLineCount;
        private int m_iSelectIndex;
        private int m_iBackpackIndex;
        private int m_iRowIndex;
        private int m_iGridIndex;
        private bool m_bCheckLeft;
        private bool m_bFilter;
        private bool m_bOne;
        private bool m_bTwo;
        private bool m_bCantUse;
        private string m_strSelectCharID;
        private List<int> m_BackpackIndexList;
        private CharacterBaseNode m_cUseChar;
        private Control m_Sprite2;
        private Control m_FilterGroup;
        private Control m_BtnCancel;
        private Control m_BtnOK;
        private Control m_BtnCancelDown;
        private Control m_BtnOKDown;
        private List<Control> m_BtnCheckTypeList;
        private List<Control> m_BtnCheckTypeSelectList;
        private List<Control> m_LabelTypeList;
        private List<Control> m_BtnSequenceList;
        private List<Control> m_BtnSequenceSelectList;
        private List<Control> m_LabelSequenceList;
        private List<Control> m_BtnEffectList;
        private List<Control> m_BtnEffectSelectList;
        private List<Control> m_LabelEffectList;
        private int m_iItemType;
        private int m_iOrder;
        private int m_iEffect;
        private bool m_bOut;

        public UIBackpack()
        {
        }

        /// <summary>
        /// This closes the screen (it is also called by Return). It resets the scroll view, saves,
        /// and restores the city buttons and the system form.
        /// </summary>
        public void AndroidBreak()
        {
            PlayerStatus.m_Instance.m_strOpenUIName = string.Empty;
            this.ReSetScrollView();
            base.StartCoroutine(this.SaveData());
            GameObject[] formRoot = GameObject.FindGameObjectsWithTag("cForm");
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
            this.ReSetSelectBoxVisible();
            this.m_EquipSelectImage1.GameObject.SetActive(false);
            this.m_EquipSelectImage2.GameObject.SetActive(false);
            this.m_TipMessage.GameObject.SetActive(false);
        }

        protected override void Awake()
        {
            this.m_BtnTabList = new List<Control>();
            this.m_BtnTabOnList = new List<Control>();
            this.m_BtnTabClose = new List<Control>();
            this.m_BtnCheckTypeList = new List<Control>();
            this.m_BtnCheckTypeSelectList = new List<Control>();
            this.m_LabelTypeList = new List<Control>();
            this.m_BtnSequenceList = new List<Control>();
            this.m_BtnSequenceSelectList = new List<Control>();
            this.m_LabelSequenceList = new List<Control>();
            this.m_BtnEffectList = new List<Control>();
            this.m_BtnEffectSelectList = new List<Control>();
            this.m_LabelEffectList = new List<Control>();
            this.m_BackPackRowNodeList = new List<BackPackRowNode>();
            this.m_BackpackIndexList = new List<int>();
            // One node is made per pooled row (six). Five are visible and the sixth is recycled
            // while scrolling.
            for (int i = 0; i < this.m_iMaxRowCount; i++)
            {
                BackPackRowNode tempNode = new BackPackRowNode {
                    m_iIndex = i
                };
                this.m_BackPackRowNodeList.Add(tempNode);
            }
            base.Awake();
        }

        private void Start()
        {
            this.m_strSelectCharID = string.Empty;
            this.m_bCantUse = false;
        }

        private void BackpackSequence()
        {
            List<SequenceNode> SequenceList = new List<SequenceNode>();
            for (int i = 0; i < this.m_BackpackIndexList.Count; i++)
            {
                BackpackNode tempBackpackNode = PlayerStatus.m_Instance.m_BackpackList[this.m_BackpackIndexList[i]];
                ItemDataNode tempItemDataNode = tempBackpackNode.m_ItemDataNode;
                SequenceNode tempSequenceNode = new SequenceNode();
                tempSequenceNode.m_iIndex = this.m_BackpackIndexList[i];
                tempSequenceNode.m_iID = tempItemDataNode.m_iID;
                SequenceList.Add(tempSequenceNode);
            }
            // This first ascending sort is repeated by the m_iOrder == 0 branch below. Only the
            // second sort decides the final order. List.Sort is not stable, so items with equal
            // IDs may swap places.
            SequenceList.Sort(delegate (SequenceNode x, SequenceNode y) {
                return x.m_iID.CompareTo(y.m_iID);
            });
            if (this.m_iOrder == 0)
            {
                SequenceList.Sort(delegate (SequenceNode x, SequenceNode y) {
                    return x.m_iID.CompareTo(y.m_iID);
                });
            }
            else
            {
                SequenceList.Sort(delegate (SequenceNode x, SequenceNode y) {
                    // Negating the comparison gives descending ID order for any non-zero m_iOrder.
                    return -x.m_iID.CompareTo(y.m_iID);
                });
            }
            // The index list is replaced with backpack indices in sorted order. The grid reads
            // through this list, so BackpackList itself is never reordered.
            this.m_BackpackIndexList.Clear();
            for (int i = 0; i < SequenceList.Count; i++)
            {
                this.m_BackpackIndexList.Add(SequenceList[i].m_iIndex);
            }
        }

        private string CheckAddType(ItemDataNode _ItemDataNode)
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
            if (_ItemDataNode.m_fCrit != 0f)
            {
                strContent = strContent + Game.StringData.GetString(15, 44) + _ItemDataNode.m_fCrit + "%";
            }
            return strContent;
        }

        private string CheckAddType(SkillDataNode _SkillDataNode)
        {
            string strContent = string.Empty;
            if (_SkillDataNode.m_iHP != 0)
            {
                strContent = strContent + Game.StringData.GetString(15, 38) + _SkillDataNode.m_iHP + " ";
            }
            if (_SkillDataNode.m_iMP != 0)
            {
                strContent = strContent + Game.StringData.GetString(15, 41) + _SkillDataNode.m_iMP + " ";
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
            if (_SkillDataNode.m_fCritRate != 0f)
            {
                strContent = strContent + Game.StringData.GetString(15, 44) + _SkillDataNode.m_fCritRate + "% ";
            }
            return strContent;
        }

        private void CheckTabVisible()
        {
            for (int i = 0; i < this.m_BtnTabClose.Count; i++)
            {
                this.m_BtnTabClose[i].GameObject.SetActive(true);
                string strCharID = this.m_BtnTabClose[i].GetComponent<BtnIndex>().m_strMsg;
                // With four characters in the party, every closed-tab cover is hidden. Otherwise
                // only the tabs whose character ID is in the party are uncovered.
                if (PlayerStatus.m_Instance.m_CharList.Count == 4)
                {
                    this.m_BtnTabClose[i].GameObject.SetActive(false);
                }
                else
                {
                    for (int j = 0; j < PlayerStatus.m_Instance.m_CharList.Count; j++)
                    {
                        if (PlayerStatus.m_Instance.m_CharList[j].m_strCharID.Equals(strCharID))
                        {
                            this.m_BtnTabClose[i].GameObject.SetActive(false);
                            break;
                        }
                    }
                }
            }
        }

        private void EquipItemCheck(ItemDataNode _ItemDataNode)
        {
            // -1 marks that the selection is now in an equip slot. OnInitScrollItem then
            // highlights no grid cell.
            this.m_iBackpackIndex = -1;
            // The grid highlight is cleared only when moving from the grid to the slots. Switching
            // between the two slots keeps the current state.
            if (!this.m_bCheckLeft)
            {
                this.ReSetSelectBoxVisible();
            }
            this.m_bCheckLeft = true;
            if (_ItemDataNode != null)
            {
                this.SetItemExplanation(_ItemDataNode);
            }
            else
            {
                this.ReSetItemExplanation();
            }
        }

        private void ItemBackgroudOnClick(GameObject go)
        {
            // Taps made with more than one finger are ignored here and in the other handlers, so
            // pinch or multi-touch gestures do not select items.
            if (Input.touchCount <= 1)
            {
                if (this.m_bCheckLeft)
                {
                    if (this.m_iSelectIndex == 0)
                    {
                        this.m_EquipSelectImage1.GameObject.SetActive(false);
                    }
                    else if (this.m_iSelectIndex == 1)
                    {
                        this.m_EquipSelectImage2.GameObject.SetActive(false);
                    }
                    this.m_bCheckLeft = false;
                }
                this.ReSetSelectBoxVisible();
                // RowData stores the backpack index the cell was last bound to. The cell's
                // position in the grid can differ from its backpack index once filtering or
                // sorting is applied.
                this.m_iBackpackIndex = go.GetComponent<RowData>().m_iBackpack;
                this.m_iRowIndex = go.GetComponent<RowData>().m_iRow;
                this.m_iGridIndex = go.GetComponent<RowData>().m_iIndex;
                this.SetSelectData();
            }
        }

        private void ItemBackgroudOnDoubleClick(GameObject go)
        {
            if (Input.touchCount <= 1)
            {
                ItemDataNode tempItemDataNode = PlayerStatus.m_Instance.m_BackpackList[this.m_iBackpackIndex].m_ItemDataNode;
                this.m_Group.GetComponent<AudioSource>().Play();
                if (tempItemDataNode.m_iItemType == 0)
                {
                    int iOldValue;
                    float fOldValue;
                    // For use-type 1 (consumed), each non-zero stat of the item is applied to the
                    // selected character. The first two stats applied fill the two before/after
                    // rows of the result message.
                    if (tempItemDataNode.m_iUseTime == 1)
                    {
                        if (tempItemDataNode.m_iHp != 0)
                        {
                            // The "old" value is the base stat for the character's level plus the
                            // bonuses already added. For example, base HP 500 plus 40 added gives
                            // 540, and an item worth +10 is shown as 540 -> 550.
                            iOldValue = Game.LevelData.GetCharacterDataNode(this.m_strSelectCharID, this.m_cUseChar.m_iLevel).m_iHP + this.m_cUseChar.m_iAddHp;
                            this.SetAddValue(1, tempItemDataNode.m_iHp, 0f, iOldValue, 0f, "attr_hp");
                        }
                        if (tempItemDataNode.m_iMp != 0)
                        {
                            iOldValue = Game.LevelData.GetCharacterDataNode(this.m_strSelectCharID, this.m_cUseChar.m_iLevel).m_iMP + this.m_cUseChar.m_iAddMp;
                            this.SetAddValue(2, tempItemDataNode.m_iMp, 0f, iOldValue, 0f, "attr_mp");
                        }
                        if (tempItemDataNode.m_iAtk != 0)
                        {
                            iOldValue = Game.LevelData.GetCharacterDataNode(this.m_strSelectCharID, this.m_cUseChar.m_iLevel).m_iAtk + this.m_cUseChar.m_iAddAtk;
                            this.SetAddValue(3, tempItemDataNode.m_iAtk, 0f, iOldValue, 0f, "attr_atk");
                        }
                        if (tempItemDataNode.m_iMAtk != 0)
                        {
                            iOldValue = Game.LevelData.GetCharacterDataNode(this.m_strSelectCharID, this.m_cUseChar.m_iLevel).m_iMAtk + this.m_cUseChar.m_iAddMAtk;
                            this.SetAddValue(4, tempItemDataNode.m_iMAtk, 0f, iOldValue, 0f, "attr_matk");
                        }
                        if (tempItemDataNode.m_iDef != 0)
                        {
                            iOldValue = Game.LevelData.GetCharacterDataNode(this.m_strSelectCharID, this.m_cUseChar.m_iLevel).m_iDef + this.m_cUseChar.m_iAddDef;
                            this.SetAddValue(5, tempItemDataNode.m_iDef, 0f, iOldValue, 0f, "attr_def");
                        }
                        if (tempItemDataNode.m_iMDef != 0)
                        {
                            iOldValue = Game.LevelData.GetCharacterDataNode(this.m_strSelectCharID, this.m_cUseChar.m_iLevel).m_iMDef + this.m_cUseChar.m_iAddMDef;
                            this.SetAddValue(6, tempItemDataNode.m_iMDef, 0f, iOldValue, 0f, "attr_mdef");
                        }
                        if (tempItemDataNode.m_fCrit != 0f)
                        {
                            fOldValue = Game.LevelData.GetCharacterDataNode(this.m_strSelectCharID, this.m_cUseChar.m_iLevel).m_fCritRate + this.m_cUseChar.m_fAddCritRate;
                            this.SetAddValue(7, 0, tempItemDataNode.m_fCrit, 0, fOldValue, "attr_crit");
                        }
                        // Same ordering as in BtnYesOnPress: the remaining count is taken before
                        // the item is reduced. When it reaches 0, the filtered index list is
                        // rebuilt instead of just relabelling the cell.
                        int iRemainAmount = PlayerStatus.m_Instance.m_BackpackList[this.m_iBackpackIndex].m_iAmount - 1;
                        PlayerStatus.m_Instance.LessItemByID(PlayerStatus.m_Instance.m_BackpackList[this.m_iBackpackIndex].m_ItemDataNode.m_iID, 1);
                        Debug.LogError("Point1 " + this.m_BackpackIndexList.Count);
                        if (iRemainAmount == 0)
                        {
                            this.SetBackpackIndex();
                            this.ReSetSelectBoxVisible();
                            this.ReSetWearingImageVisible();
                            this.ReSetItemExplanation();
                        }
                        else
                        {
                            // When some of the item is left, only the count label of the tapped
                            // cell is updated, found by the row and grid indices saved on the last
                            // single tap.
                            for (int i = 0; i < this.m_BackPackRowNodeList.Count; i++)
                            {
                                if (this.m_BackPackRowNodeList[i].m_iIndex == this.m_iRowIndex)
                                {
                                    for (int j = 0; j < this.m_BackPackRowNodeList[i].m_LabelCountList.Count; j++)
                                    {
                                        if (this.m_BackPackRowNodeList[i].m_LabelCountList[j].GetComponent<RowData>().m_iIndex == this.m_iGridIndex)
                                        {
                                            this.m_BackPackRowNodeList[i].m_LabelCountList[j].Text = iRemainAmount.ToString();
                                            break;
                                        }
                                    }
                                    break;
                                }
                            }
                        }
                        this.ShowUseItemMessage(0);
                    }
                    else if (tempItemDataNode.m_iUseTime == 2)
                    {
                        if (this.m_iSelectIndex == 0)
                        {
                            this.m_cUseChar.m_iBattleItem1 = this.m_iBackpackIndex;
                            this.m_iSelectIndex = 1;
                        }
                        else if (this.m_iSelectIndex == 1)
                        {
                            this.m_cUseChar.m_iBattleItem2 = this.m_iBackpackIndex;
                            this.m_iSelectIndex = 0;
                        }
                        this.BoxLockVisible();
                        this.SetItemEquipData();
                        this.ReSetWearingImageVisible();
                    }
                }
                else
                {
                    // Items whose type is not 0 cannot be used from here. The message is shown in
                    // its single-line tip form.
                    this.ShowUseItemMessage(1);
                }
            }
        }

        private void ItemEquip1OnClick(GameObject go)
        {
            if (Input.touchCount <= 1)
            {
                ItemDataNode tempItemDataNode = null;
                this.m_iSelectIndex = 0;
                if (this.m_cUseChar.m_iBattleItem1 != -1)
                {
                    tempItemDataNode = PlayerStatus.m_Instance.m_BackpackList[this.m_cUseChar.m_iBattleItem1].m_ItemDataNode;
                }
                this.EquipItemCheck(tempItemDataNode);
                this.BoxLockVisible();
                this.m_EquipSelectImage1.GameObject.SetActive(true);
                this.m_EquipSelectImage2.GameObject.SetActive(false);
            }
        }

        private void ItemEquip1OnDoubleClick(GameObject go)
        {
            if (Input.touchCount <= 1)
            {
                // The first double-tap on a slot that is not selected just selects it. Only a
                // double-tap on the selected slot unequips its item.
                if (this.m_iSelectIndex != 0)
                {
                    this.m_iSelectIndex = 0;
                }
                else if (this.m_cUseChar.m_iBattleItem1 != -1)
                {
                    this.m_Group.GetComponent<AudioSource>().Play();
                    // -1 means the slot is empty. Every reader of m_iBattleItem1 and
                    // m_iBattleItem2 checks for it before indexing the backpack.
                    this.m_cUseChar.m_iBattleItem1 = -1;
                    this.ReSetWearingImageVisible();
                    this.m_EquipIcon1.GetComponent<UITexture>().mainTexture = null;
                    this.m_LabelAmount1.Text = string.Empty;
                    this.m_WordX1.GameObject.SetActive(false);
                    this.ReSetItemExplanation();
                }
            }
        }

        private void ItemEquip2OnClick(GameObject go)
        {
            if (Input.touchCount <= 1)
            {
                ItemDataNode tempItemDataNode = null;
                this.m_iSelectIndex = 1;
                if (this.m_cUseChar.m_iBattleItem2 != -1)
                {
                    tempItemDataNode = PlayerStatus.m_Instance.m_BackpackList[this.m_cUseChar.m_iBattleItem2].m_ItemDataNode;
                }
                this.EquipItemCheck(tempItemDataNode);
                this.BoxLockVisible();
                this.m_EquipSelectImage1.GameObject.SetActive(false);
                this.m_EquipSelectImage2.GameObject.SetActive(true);
            }
        }

        private void ItemEquip2OnDoubleClick(GameObject go)
        {
            if (Input.touchCount <= 1)
            {
                if (this.m_iSelectIndex != 1)
                {
                    this.m_iSelectIndex = 1;
                }
                else if (this.m_cUseChar.m_iBattleItem2 != -1)
                {
                    this.m_Group.GetComponent<AudioSource>().Play();
                    this.m_cUseChar.m_iBattleItem2 = -1;
                    this.ReSetWearingImageVisible();
                    this.m_EquipIcon2.GetComponent<UITexture>().mainTexture = null;
                    this.m_LabelAmount2.Text = string.Empty;
                    this.m_WordX2.GameObject.SetActive(false);
                    this.ReSetItemExplanation();
                }
            }
        }

        /// <summary>
        /// Type 0 means all items. Types 1 and 2 split item type 0 by use-time (2 = battle item, 1
        /// = consumable). Types 3 to 5 match item types 1 to 3.
        /// </summary>
        private void ItemTypeFilter(ItemDataNode _ItemDataNode, int iBackpackIndex)
        {
            if (this.m_iItemType == 0)
            {
                this.m_BackpackIndexList.Add(iBackpackIndex);
            }
            else if (this.m_iItemType == 1)
            {
                if ((_ItemDataNode.m_iItemType == 0) && (_ItemDataNode.m_iUseTime == 2))
                {
                    this.m_BackpackIndexList.Add(iBackpackIndex);
                }
            }
            else if (this.m_iItemType == 2)
            {
                if ((_ItemDataNode.m_iItemType == 0) && (_ItemDataNode.m_iUseTime == 1))
                {
                    this.m_BackpackIndexList.Add(iBackpackIndex);
                }
            }
            else if (this.m_iItemType == 3)
            {
                if (_ItemDataNode.m_iItemType == 1)
                {
                    this.m_BackpackIndexList.Add(iBackpackIndex);
                }
            }
            else if (this.m_iItemType == 4)
            {
                if (_ItemDataNode.m_iItemType == 2)
                {
                    this.m_BackpackIndexList.Add(iBackpackIndex);
                }
            }
            else if ((this.m_iItemType == 5) && (_ItemDataNode.m_iItemType == 3))
            {
                this.m_BackpackIndexList.Add(iBackpackIndex);
            }
        }

        /// <summary>
        /// Leaving for another screen follows the same save-and-reset path as closing.
        /// </summary>
        private void OnClickBtnCharacter(GameObject go)
        {
            PlayerStatus.m_Instance.m_strOpenUIName = string.Empty;
            this.ReSetScrollView();
            base.StartCoroutine(this.SaveData());
            Game.UI.Get<UIStatus>().Show();
        }

        private void OnClickBtnEquip(GameObject go)
        {
            PlayerStatus.m_Instance.m_strOpenUIName = string.Empty;
            this.ReSetScrollView();
            base.StartCoroutine(this.SaveData());
            Game.UI.Get<UIEquip>().Show();
        }

        private void OnInitScrollItem(GameObject go, int wrapIndex, int realIndex)
        {
            // This is set only while ReSetScrollView repositions the panel. Any wrap callbacks
            // fired during that reset are ignored, so rows are not refilled from a half-reset
            // scroll state.
            if (this.m_bOut)
            {
                return;
            }
            // UIWrapContent passes realIndex as 0 or negative for rows further down the list, so
            // negating it gives a 1-based line number. For example, realIndex -3 gives line 4, and
            // the first backpack slot on that line is (4 - 1) * 5 = 15.
            int iRowIndex = -realIndex + 1;
            for (int i = 0; i < this.m_BackPackRowNodeList.Count; i++)
            {
                if (this.m_BackPackRowNodeList[i].m_iIndex == go.GetComponent<BackpackRowData>().m_iIndex)
                {
                    int j;
                    int iStartIndex = (iRowIndex - 1) * this.m_iItemCount;
                    j = 0;
                    while (j < this.m_BackPackRowNodeList[i].m_SelectBoxList.Count)
                    {
                        this.m_BackPackRowNodeList[i].m_SelectBoxList[j].GameObject.SetActive(false);
                        if (((iStartIndex + j) < this.m_BackpackIndexList.Count) && (this.m_BackpackIndexList[iStartIndex + j] == this.m_iBackpackIndex))
                        {
                            this.m_BackPackRowNodeList[i].m_SelectBoxList[j].GameObject.SetActive(true);
                        }
                        j++;
                    }
                    for (j = 0; j < this.m_BackPackRowNodeList[i].m_ItemBackgroudList.Count; j++)
                    {
                        this.m_BackPackRowNodeList[i].m_ItemBackgroudList[j].GameObject.SetActive(false);
                    }
                }
            }
            this.SetRowData(go, iRowIndex - 1);
        }

        private void OnPressBtnCancel(GameObject go, bool state)
        {
            if (state)
            {
                this.m_BtnCancelDown.GameObject.SetActive(true);
            }
            else
            {
                this.m_BtnCancelDown.GameObject.SetActive(false);
                this.m_FilterGroup.GameObject.SetActive(false);
            }
        }

        private void OnPressBtnOK(GameObject go, bool state)
        {
            if (state)
            {
                this.m_BtnOKDown.GameObject.SetActive(true);
            }
            else
            {
                // The filter applies only on release of OK. Grid cells are cleared before the
                // index list is rebuilt, so cells from the old list are not left showing.
                this.m_bFilter = true;
                this.ReSetItemBackgroud();
                this.SetBackpackIndex();
                this.ReSetSelectBoxVisible();
                this.ReSetWearingImageVisible();
                this.ReSetItemExplanation();
                this.m_BtnOKDown.GameObject.SetActive(false);
                this.m_FilterGroup.GameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Icon textures are cleared on destroy so the UI no longer holds references to the loaded
        /// asset textures.
        /// </summary>
        private void OnDestroy()
        {
            if (this.m_EquipIcon2 != null)
            {
                this.m_EquipIcon2.Texture = null;
            }
            if (this.m_EquipIcon1 != null)
            {
                this.m_EquipIcon1.Texture = null;
            }
            if (this.m_BackPackRowNodeList != null)
            {
                for (int i = 0; i < this.m_BackPackRowNodeList.Count; i++)
                {
                    if (this.m_BackPackRowNodeList[i].m_ItemIconList != null)
                    {
                        for (int j = 0; j < this.m_BackPackRowNodeList[i].m_ItemIconList.Count; j++)
                        {
                            this.m_BackPackRowNodeList[i].m_ItemIconList[j].Texture = null;
                        }
                    }
                }
            }
        }

        private void ReSetFilter()
        {
            // All three filter groups highlight option 0, which matches the values that
            // BtnFilterOnClick resets to.
            for (int i = 0; i < 3; i++)
            {
                this.SetLabelColor(i, 0);
            }
            for (int i = 0; i < this.m_BtnCheckTypeList.Count; i++)
            {
                if (this.m_BtnCheckTypeList[i].GetComponent<BtnIndex>().m_iIndex == 0)
                {
                    this.m_BtnCheckTypeList[i].GameObject.SetActive(false);
                }
                else
                {
                    this.m_BtnCheckTypeList[i].GameObject.SetActive(true);
                }
                if (this.m_BtnCheckTypeSelectList[i].GetComponent<BtnIndex>().m_iIndex == 0)
                {
                    this.m_BtnCheckTypeSelectList[i].GameObject.SetActive(true);
                }
                else
                {
                    this.m_BtnCheckTypeSelectList[i].GameObject.SetActive(false);
                }
            }
            // This loop is sized by the effect list but also indexes the sequence lists, so those
            // lists are expected to have the same length.
            for (int i = 0; i < this.m_BtnEffectList.Count; i++)
            {
                if (this.m_BtnSequenceList[i].GetComponent<BtnIndex>().m_iIndex == 0)
                {
                    this.m_BtnSequenceList[i].GameObject.SetActive(false);
                }
                else
                {
                    this.m_BtnSequenceList[i].GameObject.SetActive(true);
                }
                if (this.m_BtnSequenceSelectList[i].GetComponent<BtnIndex>().m_iIndex == 1)
                {
                    this.m_BtnSequenceSelectList[i].GameObject.SetActive(false);
                }
                else
                {
                    this.m_BtnSequenceSelectList[i].GameObject.SetActive(true);
                }
                if (this.m_BtnEffectList[i].GetComponent<BtnIndex>().m_iIndex == 0)
                {
                    this.m_BtnEffectList[i].GameObject.SetActive(false);
                }
                else
                {
                    this.m_BtnEffectList[i].GameObject.SetActive(true);
                }
                if (this.m_BtnEffectSelectList[i].GetComponent<BtnIndex>().m_iIndex == 1)
                {
                    this.m_BtnEffectSelectList[i].GameObject.SetActive(false);
                }
                else
                {
                    this.m_BtnEffectSelectList[i].GameObject.SetActive(true);
                }
            }
        }

        private void ReSetItemBackgroud()
        {
            for (int i = 0; i < this.m_BackPackRowNodeList.Count; i++)
            {
                for (int j = 0; j < this.m_BackPackRowNodeList[i].m_ItemBackgroudList.Count; j++)
                {
                    this.m_BackPackRowNodeList[i].m_ItemBackgroudList[j].GetComponent<RowData>().m_iBackpack = 0;
                    this.m_BackPackRowNodeList[i].m_ItemBackgroudList[j].GameObject.SetActive(false);
                }
            }
        }

        private void ReSetItemExplanation()
        {
            this.m_LabelName.Text = string.Empty;
            this.m_LabelComment.Text = string.Empty;
            this.m_LabelItemType.Text = string.Empty;
            this.m_LabelFunc.Text = string.Empty;
        }

        private void ReSetScrollView()
        {
            // m_bOut stays true only for the length of this method. This keeps OnInitScrollItem
            // from rebinding rows while the position, clip offset and wrap component are being
            // reset.
            this.m_bOut = true;
            Vector3 vPos = this.m_ScrollView.GameObject.transform.localPosition;
            // This puts the scroll view back at its resting local Y of -41 and zeroes the clip
            // offset, so the next Show starts at the top row.
            this.m_ScrollView.GameObject.transform.localPosition = new Vector3(vPos.x, -41f, vPos.z);
            this.m_ScrollView.GetComponent<UIPanel>().clipOffset = Vector2.zero;
            // The wrap is switched off and the plain grid switched back on. The next
            // SetBackpackData decides again whether wrapping is needed for the new item count.
            this.m_UIWrapContent.GetComponent<UIGrid>().enabled = true;
            this.m_UIWrapContent.GetComponent<UIWrapContent>().enabled = false;
            this.m_Group.GameObject.SetActive(false);
            this.m_bOut = false;
        }

        private void ReSetSelectBoxVisible()
        {
            for (int i = 0; i < this.m_BackPackRowNodeList.Count; i++)
            {
                for (int j = 0; j < this.m_BackPackRowNodeList[i].m_SelectBoxList.Count; j++)
                {
                    this.m_BackPackRowNodeList[i].m_SelectBoxList[j].GameObject.SetActive(false);
                }
            }
        }

        private void ReSetWearingImageVisible()
        {
            for (int i = 0; i < this.m_BackPackRowNodeList.Count; i++)
            {
                for (int j = 0; j < this.m_BackPackRowNodeList[i].m_WearingImageList.Count; j++)
                {
                    this.m_BackPackRowNodeList[i].m_WearingImageList[j].GameObject.SetActive(false);
                    if (this.m_BackPackRowNodeList[i].m_WearingImageList[j].GetComponent<RowData>().m_iBackpack == this.m_cUseChar.m_iBattleItem1)
                    {
                        this.m_BackPackRowNodeList[i].m_WearingImageList[j].GameObject.SetActive(true);
                    }
                    if (this.m_BackPackRowNodeList[i].m_WearingImageList[j].GetComponent<RowData>().m_iBackpack == this.m_cUseChar.m_iBattleItem2)
                    {
                        this.m_BackPackRowNodeList[i].m_WearingImageList[j].GameObject.SetActive(true);
                    }
                }
            }
        }

        private void SetAddValue(int iType, int iValue, float fValue, int iOldValue, float fOldValue, string strID)
        {
            // m_bOne marks that the first result row is taken. A second stat goes to row 2 and
            // sets m_bTwo, which ShowUseItemMessage reads to enlarge the panel. A third stat would
            // overwrite row 2.
            if (!this.m_bOne)
            {
                // Type 7 is crit rate, which is held as a float. All other types use the integer
                // arguments.
                if (iType != 7)
                {
                    this.m_LabelOld1.Text = iOldValue.ToString();
                }
                else
                {
                    this.m_LabelOld1.Text = fOldValue.ToString();
                }
                this.m_AttributesImage1.SpriteName = strID;
            }
            else
            {
                if (iType != 7)
                {
                    this.m_LabelOld2.Text = iOldValue.ToString();
                }
                else
                {
                    this.m_LabelOld2.Text = fOldValue.ToString();
                }
                this.m_AttributesImage2.SpriteName = strID;
            }
            // The stat change is committed between writing the old label and the new label. The
            // new label is worked out locally and is not read back from the character.
            PlayerStatus.m_Instance.AddPlayerStatus(this.m_strSelectCharID, iType, iValue, fValue);
            if (!this.m_bOne)
            {
                if (iType != 7)
                {
                    this.m_LabelNew1.Text = (iOldValue + iValue).ToString();
                }
                else
                {
                    this.m_LabelNew1.Text = (fOldValue + fValue).ToString();
                }
                this.m_bOne = true;
            }
            else
            {
                if (iType != 7)
                {
                    this.m_LabelNew2.Text = (iOldValue + iValue).ToString();
                }
                else
                {
                    this.m_LabelNew2.Text = (fOldValue + fValue).ToString();
                }
                this.m_bTwo = true;
            }
        }

        private void SetBackpackData()
        {
            int iBackpackCount = this.m_BackpackIndexList.Count;
            // This is the number of rows needed at five items per row, rounded up. For example, 23
            // items gives 23 / 5 = 4 with remainder 3, so 5 lines.
            this.m_iLineCount = iBackpackCount / this.m_iItemCount;
            int iMod = iBackpackCount % this.m_iItemCount;
            if (iMod != 0)
            {
                this.m_iLineCount++;
            }
            this.m_ScrollBar.GetComponent<UIScrollBar>().value = 0f;
            // Up to five lines fit without scrolling. The count is raised to at least 5 and
            // dragging is switched off. The sixth pooled row (index 5) is hidden, because it
            // exists only to be recycled while scrolling.
            if (this.m_iLineCount <= 5)
            {
                this.m_iLineCount = 5;
                int i = 0;
                while (i < this.m_BackPackRowNodeList.Count)
                {
                    this.m_BackPackRowNodeList[i].m_Row.GetComponent<UIDragScrollView>().enabled = false;
                    if (this.m_BackPackRowNodeList[i].m_iIndex == 5)
                    {
                        this.m_BackPackRowNodeList[i].m_Row.GameObject.SetActive(false);
                    }
                    i++;
                }
            }
            else
            {
                for (int i = 0; i < this.m_BackPackRowNodeList.Count; i++)
                {
                    this.m_BackPackRowNodeList[i].m_Row.GameObject.SetActive(true);
                    this.m_BackPackRowNodeList[i].m_Row.GetComponent<UIDragScrollView>().enabled = true;
                }
            }
            // minIndex is negative because the wrap indexes rows downward from 0. For example, 8
            // lines gives minIndex -7, which allows realIndex 0 to -7.
            this.m_UIWrapContent.GetComponent<UIWrapContent>().minIndex = -(this.m_iLineCount - 1);
            if (this.m_iLineCount <= 5)
            {
                this.m_UIWrapContent.GetComponent<UIWrapContent>().enabled = false;
            }
            else
            {
                this.m_UIWrapContent.GetComponent<UIWrapContent>().enabled = true;
            }
            this.m_UIWrapContent.GetComponent<UIScrollWrapBounds>().Resize();
            for (int i = 0; i < this.m_BackPackRowNodeList.Count; i++)
            {
                // When only five lines show, binding stops at the hidden sixth row. The early
                // return skips it, so it is never filled with data.
                if ((this.m_iLineCount != 5) || (i != 5))
                {
                    this.SetRowData(this.m_BackPackRowNodeList[i].m_Row.GameObject, i);
                }
                else
                {
                    return;
                }
            }
        }

        private void SetBtnTabStatus(string strID)
        {
            this.m_strSelectCharID = strID;
            this.m_cUseChar = PlayerStatus.m_Instance.GetChar(this.m_strSelectCharID);
            string strCharID = string.Empty;
            for (int i = 0; i < this.m_BtnTabOnList.Count; i++)
            {
                strCharID = this.m_BtnTabOnList[i].GetComponent<BtnIndex>().m_strMsg;
                if (strCharID.Equals(strID))
                {
                    this.m_BtnTabOnList[i].GameObject.SetActive(true);
                }
                else
                {
                    this.m_BtnTabOnList[i].GameObject.SetActive(false);
                }
            }
            this.m_iSelectIndex = 0;
            this.BoxLockVisible();
            // -1 means an equip slot, not a backpack cell, holds the selection. Both slot
            // highlights are cleared and the description is blanked for the new character.
            if (this.m_iBackpackIndex == -1)
            {
                this.m_EquipSelectImage1.GameObject.SetActive(false);
                this.m_EquipSelectImage2.GameObject.SetActive(false);
                this.ReSetItemExplanation();
            }
            this.SetItemEquipData();
        }

        private void SetItemEquipData()
        {
            ItemDataNode tempItemDataNode = null;
            if (this.m_cUseChar.m_iBattleItem1 != -1)
            {
                this.m_WordX1.GameObject.SetActive(true);
                tempItemDataNode = PlayerStatus.m_Instance.m_BackpackList[this.m_cUseChar.m_iBattleItem1].m_ItemDataNode;
                if (tempItemDataNode == null)
                {
                    Debug.LogError("抓不到背包道具資料第 " + this.m_cUseChar.m_iBattleItem1);
                }
                else
                {
                    this.m_LabelAmount1.Text = PlayerStatus.m_Instance.m_BackpackList[this.m_cUseChar.m_iBattleItem1].m_iAmount.ToString();
                    Texture targetImage = Game.AssetBundle.Load("Item", tempItemDataNode.m_strIConID) as Texture;
                    if (targetImage != null)
                    {
                        this.m_EquipIcon1.GetComponent<UITexture>().mainTexture = targetImage;
                    }
                    else
                    {
                        Debug.LogError("抓不到道具圖 " + tempItemDataNode.m_strIConID);
                    }
                }
            }
            else
            {
                this.m_EquipIcon1.GetComponent<UITexture>().mainTexture = null;
                this.m_LabelAmount1.Text = string.Empty;
                this.m_WordX1.GameObject.SetActive(false);
            }
            if (this.m_cUseChar.m_iBattleItem2 != -1)
            {
                this.m_WordX2.GameObject.SetActive(true);
                tempItemDataNode = PlayerStatus.m_Instance.m_BackpackList[this.m_cUseChar.m_iBattleItem2].m_ItemDataNode;
                if (tempItemDataNode == null)
                {
                    Debug.LogError("抓不到背包道具資料第 " + this.m_cUseChar.m_iBattleItem2);
                }
                else
                {
                    this.m_LabelAmount2.Text = PlayerStatus.m_Instance.m_BackpackList[this.m_cUseChar.m_iBattleItem2].m_iAmount.ToString();
                    Texture targetImage = Game.AssetBundle.Load("Item", tempItemDataNode.m_strIConID) as Texture;
                    if (targetImage != null)
                    {
                        this.m_EquipIcon2.GetComponent<UITexture>().mainTexture = targetImage;
                    }
                    else
                    {
                        Debug.LogError("抓不到道具圖 " + tempItemDataNode.m_strIConID);
                    }
                }
            }
            else
            {
                this.m_EquipIcon2.GetComponent<UITexture>().mainTexture = null;
                this.m_LabelAmount2.Text = string.Empty;
                this.m_WordX2.GameObject.SetActive(false);
            }
        }

        private void SetItemExplanation(ItemDataNode _ItemDataNode)
        {
            this.m_LabelCommentScrollView.GameObject.transform.localPosition = Vector3.zero;
            this.m_LabelCommentScrollView.GetComponent<UIPanel>().clipOffset = Vector2.zero;
            ItemDataNode tempItemDataNode = Game.ItemData.GetItemDataNode(_ItemDataNode.m_iID);
            this.m_LabelName.Text = tempItemDataNode.m_strName;
            this.m_LabelComment.Text = tempItemDataNode.m_strTip;
            int iID = 0;
            SkillDataNode _SkillDataNode = null;
            string strExplanation = string.Empty;
            if (_ItemDataNode.m_iItemType == 0)
            {
                if (_ItemDataNode.m_iUseTime == 1)
                {
                    iID = 28;
                    if (_ItemDataNode.m_iUseType == 0)
                    {
                        strExplanation = Game.StringData.GetString(15, 29);
                        // The tags around the stat list are NGUI colour codes: [00FFFF] opens cyan
                        // and [-] restores the previous colour.
                        strExplanation = strExplanation + "[00FFFF] " + this.CheckAddType(_ItemDataNode) + "[-]";
                        this.m_LabelFunc.Text = strExplanation;
                    }
                }
                else if (_ItemDataNode.m_iUseTime == 2)
                {
                    iID = 30;
                    _SkillDataNode = Game.SkillData.GetSkillDataNode(_ItemDataNode.m_iSkillID);
                    if (_SkillDataNode == null)
                    {
                        Debug.LogError("抓不到技能資料 " + _ItemDataNode.m_iSkillID);
                        return;
                    }
                    string strContent = string.Empty;
                    if (_ItemDataNode.m_iUseType == 1)
                    {
                        strExplanation = Game.StringData.GetString(15, 31);
                        strContent = "[00FFFF]" + this.CheckAddType(_SkillDataNode) + "[-]";
                        // The format string takes the stat text as {0} and the cooldown as {1}.
                        // For use-type 2, the effect time and cooldown are passed as {1} and {2}.
                        strExplanation = string.Format(strExplanation, strContent, _SkillDataNode.m_fCDTime);
                    }
                    else if (_ItemDataNode.m_iUseType == 2)
                    {
                        strContent = "[00FFFF]" + this.CheckAddType(_SkillDataNode) + "[-]";
                        // A skill with an HP or MP component uses one description string and any
                        // other skill uses another. Both take the same three arguments.
                        if ((_SkillDataNode.m_iHP != 0) || (_SkillDataNode.m_iMP != 0))
                        {
                            strExplanation = Game.StringData.GetString(15, 61);
                        }
                        else
                        {
                            strExplanation = Game.StringData.GetString(15, 105);
                        }
                        strExplanation = string.Format(strExplanation, strContent, _SkillDataNode.m_fEffectTime, _SkillDataNode.m_fCDTime);
                    }
                    this.m_LabelFunc.Text = strExplanation;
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
            this.m_LabelItemType.Text = Game.StringData.GetString(15, iID);
            // Non-usable item types show the string that follows their type-name string. For
            // example, the type string at 32 is followed by its function text at 33.
            if (_ItemDataNode.m_iItemType != 0)
            {
                this.m_LabelFunc.Text = Game.StringData.GetString(15, iID + 1);
            }
        }

        private void SetLabelColor(int iGroup, int iIndex)
        {
            // iGroup must be 0, 1 or 2. Any other value leaves LabelList null.
            List<Control> LabelList = null;
            if (iGroup == 0)
            {
                LabelList = this.m_LabelTypeList;
            }
            else if (iGroup == 1)
            {
                LabelList = this.m_LabelSequenceList;
            }
            else if (iGroup == 2)
            {
                LabelList = this.m_LabelEffectList;
            }
            for (int i = 0; i < LabelList.Count; i++)
            {
                if (LabelList[i].GetComponent<LabelData>().m_iIndex == iIndex)
                {
                    // The selected option turns red with a dark red outline, and the others revert
                    // to the cream colour, in each of the three filter groups.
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

        private void SetMsg(string strMsg)
        {
            this.m_TipMessage.GameObject.SetActive(true);
            this.m_LabelTip.Text = strMsg;
        }

        private void SetRowData(GameObject go, int iLineIndex)
        {
            int iWrapContentIndex = go.GetComponent<BackpackRowData>().m_iIndex;
            int iBackpackCount = this.m_BackpackIndexList.Count;
            for (int i = 0; i < this.m_BackPackRowNodeList.Count; i++)
            {
                if (this.m_BackPackRowNodeList[i].m_iIndex != iWrapContentIndex)
                {
                    continue;
                }
                for (int j = 0; j < this.m_iItemCount; j++)
                {
                    // This is the position in the filtered list for slot j of the given line.
                    // For example, line 2, slot 3 gives 2 * 5 + 3 = 13. Positions at or past Count
                    // hide the slot instead.
                    int iIndex = (iLineIndex * this.m_iItemCount) + j;
                    if (iIndex < iBackpackCount)
                    {
                        BackpackNode tempBackpackNode = PlayerStatus.m_Instance.m_BackpackList[this.m_BackpackIndexList[iIndex]];
                        if (tempBackpackNode == null)
                        {
                            Debug.LogError("抓不到背包資料" + this.m_BackpackIndexList[iIndex]);
                            continue;
                        }
                        int k = 0;
                        while (k < this.m_BackPackRowNodeList[i].m_ItemBackgroudList.Count)
                        {
                            if (this.m_BackPackRowNodeList[i].m_ItemBackgroudList[k].GetComponent<RowData>().m_iIndex == j)
                            {
                                this.m_BackPackRowNodeList[i].m_ItemBackgroudList[k].GameObject.SetActive(true);
                                this.m_BackPackRowNodeList[i].m_ItemBackgroudList[k].GetComponent<RowData>().m_iBackpack = this.m_BackpackIndexList[iIndex];
                                // Items do not drag the scroll view when the list fits on screen
                                // (exactly five lines after the clamp above).
                                if (this.m_iLineCount == 5)
                                {
                                    this.m_BackPackRowNodeList[i].m_ItemBackgroudList[k].GetComponent<UIDragScrollView>().enabled = false;
                                }
                                else
                                {
                                    this.m_BackPackRowNodeList[i].m_ItemBackgroudList[k].GetComponent<UIDragScrollView>().enabled = true;
                                }
                                break;
                            }
                            k++;
                        }
                        k = 0;
                        while (k < this.m_BackPackRowNodeList[i].m_ItemIconList.Count)
                        {
                            if (this.m_BackPackRowNodeList[i].m_ItemIconList[k].GetComponent<RowData>().m_iIndex == j)
                            {
                                this.m_BackPackRowNodeList[i].m_ItemIconList[k].GetComponent<RowData>().m_iBackpack = this.m_BackpackIndexList[iIndex];
                                Texture targetImage = Game.AssetBundle.Load("Item", tempBackpackNode.m_ItemDataNode.m_strIConID) as Texture;
                                if (targetImage != null)
                                {
                                    this.m_BackPackRowNodeList[i].m_ItemIconList[k].GetComponent<UITexture>().mainTexture = targetImage;
                                }
                                break;
                            }
                            k++;
                        }
                        k = 0;
                        while (k < this.m_BackPackRowNodeList[i].m_WearingImageList.Count)
                        {
                            if (this.m_BackPackRowNodeList[i].m_WearingImageList[k].GetComponent<RowData>().m_iIndex == j)
                            {
                                this.m_BackPackRowNodeList[i].m_WearingImageList[k].GetComponent<RowData>().m_iBackpack = this.m_BackpackIndexList[iIndex];
                                // The "wearing" mark shows when this backpack slot is either of
                                // the current character's two battle items. It is compared by
                                // backpack index, not by item ID.
                                if ((this.m_cUseChar.m_iBattleItem1 != this.m_BackpackIndexList[iIndex]) && (this.m_cUseChar.m_iBattleItem2 != this.m_BackpackIndexList[iIndex]))
                                {
                                    this.m_BackPackRowNodeList[i].m_WearingImageList[k].GameObject.SetActive(false);
                                }
                                else
                                {
                                    this.m_BackPackRowNodeList[i].m_WearingImageList[k].GameObject.SetActive(true);
                                }
                            }
                            k++;
                        }
                        k = 0;
                        while (k < this.m_BackPackRowNodeList[i].m_LabelCountList.Count)
                        {
                            if (this.m_BackPackRowNodeList[i].m_LabelCountList[k].GetComponent<RowData>().m_iIndex == j)
                            {
                                this.m_BackPackRowNodeList[i].m_LabelCountList[k].GetComponent<RowData>().m_iBackpack = this.m_BackpackIndexList[iIndex];
                                this.m_BackPackRowNodeList[i].m_LabelCountList[k].Text = tempBackpackNode.m_iAmount.ToString();
                                break;
                            }
                            k++;
                        }
                    }
                    else
                    {
                        for (int k = 0; k < this.m_BackPackRowNodeList[i].m_ItemBackgroudList.Count; k++)
                        {
                            if (this.m_BackPackRowNodeList[i].m_ItemBackgroudList[k].GetComponent<RowData>().m_iIndex == j)
                            {
                                this.m_BackPackRowNodeList[i].m_ItemBackgroudList[k].GameObject.SetActive(false);
                                break;
                            }
                        }
                    }
                }
            }
        }

        public void SetBackpackIndex()
        {
            this.m_BackpackIndexList.Clear();
            for (int i = 0; i < PlayerStatus.m_Instance.m_BackpackList.Count; i++)
            {
                // With no filter, every backpack slot is listed in its stored order. Sorting is
                // applied only when a filter has been confirmed.
                if (!this.m_bFilter)
                {
                    this.m_BackpackIndexList.Add(i);
                }
                else
                {
                    ItemDataNode tempItemDataNode = PlayerStatus.m_Instance.m_BackpackList[i].m_ItemDataNode;
                    if (this.m_iEffect == 0)
                    {
                        this.ItemTypeFilter(tempItemDataNode, i);
                    }
                    else if ((this.m_iEffect == 1) && (tempItemDataNode.m_iSkillID != 0))
                    {
                        this.ItemTypeFilter(tempItemDataNode, i);
                    }
                }
            }
            if (this.m_bFilter)
            {
                this.BackpackSequence();
            }
            this.SetBackpackData();
        }

        /// <summary>
        /// All three saves run synchronously before the first yield. The coroutine only defers
        /// completion by one frame.
        /// </summary>
        private IEnumerator SaveData()
        {
            CSaveLoadData.SaveBasisData();
            CSaveLoadData.SaveBackpackData();
            CSaveLoadData.SaveCharacterData();
            yield return null;
        }

        private void SetSelectData()
        {
            bool bWearing = false;
            for (int i = 0; i < this.m_BackPackRowNodeList.Count; i++)
            {
                if (this.m_iRowIndex == this.m_BackPackRowNodeList[i].m_iIndex)
                {
                    for (int j = 0; j < this.m_BackPackRowNodeList[i].m_SelectBoxList.Count; j++)
                    {
                        if (this.m_BackPackRowNodeList[i].m_SelectBoxList[j].GetComponent<RowData>().m_iIndex == this.m_iGridIndex)
                        {
                            this.m_BackPackRowNodeList[i].m_SelectBoxList[j].GameObject.SetActive(true);
                            break;
                        }
                    }
                    for (int j = 0; j < this.m_BackPackRowNodeList[i].m_WearingImageList.Count; j++)
                    {
                        if (this.m_BackPackRowNodeList[i].m_WearingImageList[j].GetComponent<RowData>().m_iIndex == this.m_iGridIndex)
                        {
                            bWearing = this.m_BackPackRowNodeList[i].m_WearingImageList[j].GameObject.activeSelf;
                        }
                    }
                }
            }
            ItemDataNode tempItemDataNode = PlayerStatus.m_Instance.m_BackpackList[this.m_iBackpackIndex].m_ItemDataNode;
            this.SetItemExplanation(tempItemDataNode);
        }

        public void Show()
        {
            PlayerStatus.m_Instance.m_strOpenUIName = base.gameObject.name;
            this.m_Group.GameObject.SetActive(true);
            this.m_FilterGroup.GameObject.SetActive(false);
            this.ReSetSelectBoxVisible();
            this.CheckTabVisible();
            this.m_bFilter = false;
            this.m_bOne = false;
            this.m_bTwo = false;
            // The selection is reset to the first backpack slot, row 0, grid 0, so SetSelectData
            // describes the first item.
            this.m_iBackpackIndex = 0;
            this.m_iRowIndex = 0;
            this.m_iGridIndex = 0;
            this.m_iSelectIndex = 0;
            this.ReSetItemBackgroud();
            this.SetBtnTabStatus(PlayerStatus.m_Instance.m_strUseCharID);
            this.SetBackpackIndex();
            // SetSelectData indexes BackpackList directly, so it is skipped when the backpack is
            // empty. m_iBackpackIndex 0 would not be valid in that case.
            if (PlayerStatus.m_Instance.m_BackpackList.Count > 0)
            {
                this.SetSelectData();
            }
            else
            {
                this.ReSetItemExplanation();
            }
            // Under this status combination the second tab is greyed out, and m_bCantUse blocks
            // switching to it in BtnTabOnClick.
            if ((PlayerStatus.m_Instance.m_iNothingnessStatus == 1) && (PlayerStatus.m_Instance.m_iShuttle == 0))
            {
                this.m_bCantUse = true;
                for (int i = 0; i < this.m_BtnTabList.Count; i++)
                {
                    if (this.m_BtnTabList[i].GetComponent<BtnIndex>().m_iIndex == 1)
                    {
                        this.m_BtnTabList[i].GetComponent<UISprite>().color = new Color(0.39f, 0.39f, 0.39f);
                        break;
                    }
                }
            }
            else
            {
                this.m_bCantUse = false;
                for (int i = 0; i < this.m_BtnTabList.Count; i++)
                {
                    if (this.m_BtnTabList[i].GetComponent<BtnIndex>().m_iIndex == 1)
                    {
                        this.m_BtnTabList[i].GetComponent<UISprite>().color = Color.white;
                        break;
                    }
                }
            }
            // Until the tutorial key is stored, one of item 101 is granted if none is held and
            // there is room. If the item then exists, the view switches to the battle-item filter
            // and the tutorial starts.
            if (!PlayerPrefs.HasKey("Teaching1000"))
            {
                int iItemID = 101;
                int iItemAmount = PlayerStatus.m_Instance.GetItemAmount(iItemID);
                if ((iItemAmount < 1) && PlayerStatus.m_Instance.CheckBackpackSpace(1))
                {
                    PlayerStatus.m_Instance.AddItem(iItemID, 1, false);
                    this.SetBackpackIndex();
                    base.StartCoroutine(this.SaveData());
                }
                int iBackpackIndex = PlayerStatus.m_Instance.CheckBackpackIndex(iItemID);
                if ((iBackpackIndex >= 0) && !PlayerStatus.m_Instance.CheckItem(iBackpackIndex))
                {
                    this.m_iItemType = 1;
                    this.m_bFilter = true;
                    this.ReSetItemBackgroud();
                    this.SetBackpackIndex();
                    this.ReSetSelectBoxVisible();
                    this.ReSetWearingImageVisible();
                    this.ReSetItemExplanation();
                    Game.NewbieCommand.StartNewbie("Teaching1000", true);
                }
            }
        }

        private void Sprite2OnClick(GameObject go)
        {
            this.Show();
        }

        protected override void AssignControl(Transform sender)
        {
            switch (sender.name)
            {
                case "Group":
                {
                    this.m_Group = (Control) sender;
                    break;
                }
                case "BlackBase":
                {
                    this.m_BlackBase = (Control) sender;
                    this.m_BlackBase.OnPress += new UIEventListener.BoolDelegate(this.BlackBaseOnPress);
                    break;
                }
                case "TouchEffectGroup":
                {
                    this.m_TouchEffectGroup = (Control) sender;
                    break;
                }
                case "TouchEffect1":
                {
                    this.m_TouchEffect1 = (Control) sender;
                    break;
                }
                case "TouchEffect2":
                {
                    this.m_TouchEffect2 = (Control) sender;
                    break;
                }
                case "BtnTab":
                {
                    Control tempControl = (Control) sender;
                    tempControl.OnClick += new UIEventListener.VoidDelegate(this.BtnTabOnClick);
                    this.m_BtnTabList.Add(tempControl);
                    break;
                }
                case "BtnTabOn":
                {
                    Control tempControl = (Control) sender;
                    this.m_BtnTabOnList.Add(tempControl);
                    break;
                }
                case "BtnTabClose":
                {
                    Control tempControl = (Control) sender;
                    this.m_BtnTabClose.Add(tempControl);
                    break;
                }
                case "ItemEquip1":
                {
                    this.m_ItemEquip1 = (Control) sender;
                    this.m_ItemEquip1.OnClick += new UIEventListener.VoidDelegate(this.ItemEquip1OnClick);
                    this.m_ItemEquip1.OnDoubleClick += new UIEventListener.VoidDelegate(this.ItemEquip1OnDoubleClick);
                    break;
                }
                case "EquipSelectImage1":
                {
                    this.m_EquipSelectImage1 = (Control) sender;
                    break;
                }
                case "EquipIcon1":
                {
                    this.m_EquipIcon1 = (Control) sender;
                    break;
                }
                case "BoxLock1":
                {
                    this.m_BoxLock1 = (Control) sender;
                    break;
                }
                case "LabelAmount1":
                {
                    this.m_LabelAmount1 = (Control) sender;
                    break;
                }
                case "WordX1":
                {
                    this.m_WordX1 = (Control) sender;
                    break;
                }
                case "ItemEquip2":
                {
                    this.m_ItemEquip2 = (Control) sender;
                    this.m_ItemEquip2.OnClick += new UIEventListener.VoidDelegate(this.ItemEquip2OnClick);
                    this.m_ItemEquip2.OnDoubleClick += new UIEventListener.VoidDelegate(this.ItemEquip2OnDoubleClick);
                    break;
                }
                case "EquipSelectImage2":
                {
                    this.m_EquipSelectImage2 = (Control) sender;
                    break;
                }
                case "EquipIcon2":
                {
                    this.m_EquipIcon2 = (Control) sender;
                    break;
                }
                case "BoxLock2":
                {
                    this.m_BoxLock2 = (Control) sender;
                    break;
                }
                case "LabelAmount2":
                {
                    this.m_LabelAmount2 = (Control) sender;
                    break;
                }
                case "WordX2":
                {
                    this.m_WordX2 = (Control) sender;
                    break;
                }
                case "ScrollView":
                {
                    this.m_ScrollView = (Control) sender;
                    break;
                }
                case "UIWrapContent":
                {
                    this.m_UIWrapContent = (Control) sender;
                    this.m_UIWrapContent.GetComponent<UIWrapContent>().onInitializeItem = new UIWrapContent.OnInitializeItem(this.OnInitScrollItem);
                    break;
                }
                case "ScrollBar":
                {
                    this.m_ScrollBar = (Control) sender;
                    break;
                }
                case "Row":
                {
                    Control tempControl = (Control) sender;
                    // Row and grid controls register themselves by their stored row index, so
                    // those indices must lie in 0..m_iMaxRowCount-1. Awake creates the nodes
                    // before base.Awake assigns the controls.
                    this.m_BackPackRowNodeList[tempControl.GetComponent<BackpackRowData>().m_iIndex].m_Row = tempControl;
                    break;
                }
                case "ItemBackgroud":
                {
                    Control tempControl = (Control) sender;
                    tempControl.OnClick += new UIEventListener.VoidDelegate(this.ItemBackgroudOnClick);
                    tempControl.OnDoubleClick += new UIEventListener.VoidDelegate(this.ItemBackgroudOnDoubleClick);
                    this.m_BackPackRowNodeList[tempControl.GetComponent<RowData>().m_iRow].m_ItemBackgroudList.Add(tempControl);
                    break;
                }
                case "SelectBox":
                {
                    Control tempControl = (Control) sender;
                    this.m_BackPackRowNodeList[tempControl.GetComponent<RowData>().m_iRow].m_SelectBoxList.Add(tempControl);
                    break;
                }
                case "ItemIcon":
                {
                    Control tempControl = (Control) sender;
                    this.m_BackPackRowNodeList[tempControl.GetComponent<RowData>().m_iRow].m_ItemIconList.Add(tempControl);
                    break;
                }
                case "WearingImage":
                {
                    Control tempControl = (Control) sender;
                    this.m_BackPackRowNodeList[tempControl.GetComponent<RowData>().m_iRow].m_WearingImageList.Add(tempControl);
                    break;
                }
                case "LabelCount":
                {
                    Control tempControl = (Control) sender;
                    this.m_BackPackRowNodeList[tempControl.GetComponent<RowData>().m_iRow].m_LabelCountList.Add(tempControl);
                    break;
                }
                case "BtnReturn":
                {
                    this.m_BtnReturn = (Control) sender;
                    this.m_BtnReturn.OnClick += new UIEventListener.VoidDelegate(this.BtnReturnOnClick);
                    break;
                }
                case "BtnEquip":
                {
                    this.m_BtnEquip = (Control) sender;
                    this.m_BtnEquip.OnClick += new UIEventListener.VoidDelegate(this.OnClickBtnEquip);
                    break;
                }
                case "BtnCharacter":
                {
                    this.m_BtnCharacter = (Control) sender;
                    this.m_BtnCharacter.OnClick += new UIEventListener.VoidDelegate(this.OnClickBtnCharacter);
                    break;
                }
                case "BtnFilter":
                {
                    this.m_BtnFilter = (Control) sender;
                    this.m_BtnFilter.OnClick += new UIEventListener.VoidDelegate(this.BtnFilterOnClick);
                    break;
                }
                case "LabelName":
                {
                    this.m_LabelName = (Control) sender;
                    break;
                }
                case "LabelComment":
                {
                    this.m_LabelComment = (Control) sender;
                    break;
                }
                case "LabelItemType":
                {
                    this.m_LabelItemType = (Control) sender;
                    break;
                }
                case "LabelFunc":
                {
                    this.m_LabelFunc = (Control) sender;
                    break;
                }
                case "LabelCommentScrollView":
                {
                    this.m_LabelCommentScrollView = (Control) sender;
                    break;
                }
                case "FilterGroup":
                {
                    this.m_FilterGroup = (Control) sender;
                    break;
                }
                case "BtnCancel":
                {
                    this.m_BtnCancel = (Control) sender;
                    this.m_BtnCancel.OnPress += new UIEventListener.BoolDelegate(this.OnPressBtnCancel);
                    break;
                }
                case "BtnOK":
                {
                    this.m_BtnOK = (Control) sender;
                    this.m_BtnOK.OnPress += new UIEventListener.BoolDelegate(this.OnPressBtnOK);
                    break;
                }
                case "BtnCancelDown":
                {
                    this.m_BtnCancelDown = (Control) sender;
                    break;
                }
                case "BtnOKDown":
                {
                    this.m_BtnOKDown = (Control) sender;
                    break;
                }
                case "BtnCheckType":
                {
                    Control tempControl = (Control) sender;
                    tempControl.OnClick += new UIEventListener.VoidDelegate(this.BtnCheckTypeOnClick);
                    this.m_BtnCheckTypeList.Add(tempControl);
                    break;
                }
                case "BtnCheckTypeSelect":
                {
                    Control tempControl = (Control) sender;
                    this.m_BtnCheckTypeSelectList.Add(tempControl);
                    break;
                }
                case "LabelType":
                {
                    Control tempControl = (Control) sender;
                    this.m_LabelTypeList.Add(tempControl);
                    break;
                }
                case "BtnSequence":
                {
                    Control tempControl = (Control) sender;
                    tempControl.OnClick += new UIEventListener.VoidDelegate(this.BtnSequenceOnClick);
                    this.m_BtnSequenceList.Add(tempControl);
                    break;
                }
                case "BtnSequenceSelect":
                {
                    Control tempControl = (Control) sender;
                    this.m_BtnSequenceSelectList.Add(tempControl);
                    break;
                }
                case "LabelSequence":
                {
                    Control tempControl = (Control) sender;
                    this.m_LabelSequenceList.Add(tempControl);
                    break;
                }
                case "BtnEffect":
                {
                    Control tempControl = (Control) sender;
                    tempControl.OnClick += new UIEventListener.VoidDelegate(this.BtnEffectOnClick);
                    this.m_BtnEffectList.Add(tempControl);
                    break;
                }
                case "BtnEffectSelect":
                {
                    Control tempControl = (Control) sender;
                    this.m_BtnEffectSelectList.Add(tempControl);
                    break;
                }
                case "LabelEffect":
                {
                    Control tempControl = (Control) sender;
                    this.m_LabelEffectList.Add(tempControl);
                    break;
                }
                case "UseItemMessage":
                {
                    this.m_UseItemMessage = (Control) sender;
                    break;
                }
                case "MessageBackground":
                {
                    this.m_MessageBackground = (Control) sender;
                    break;
                }
                case "AttributesBackground":
                {
                    this.m_AttributesBackground = (Control) sender;
                    break;
                }
                case "LabelUseTip":
                {
                    this.m_LabelUseTip = (Control) sender;
                    break;
                }
                case "AttributesBase1":
                {
                    this.m_AttributesBase1 = (Control) sender;
                    break;
                }
                case "AttributesImage1":
                {
                    this.m_AttributesImage1 = (Control) sender;
                    break;
                }
                case "LabelOld1":
                {
                    this.m_LabelOld1 = (Control) sender;
                    break;
                }
                case "LabelNew1":
                {
                    this.m_LabelNew1 = (Control) sender;
                    break;
                }
                case "AttributesBase2":
                {
                    this.m_AttributesBase2 = (Control) sender;
                    break;
                }
                case "AttributesImage2":
                {
                    this.m_AttributesImage2 = (Control) sender;
                    break;
                }
                case "LabelOld2":
                {
                    this.m_LabelOld2 = (Control) sender;
                    break;
                }
                case "LabelNew2":
                {
                    this.m_LabelNew2 = (Control) sender;
                    break;
                }
                case "TipMessage":
                {
                    this.m_TipMessage = (Control) sender;
                    break;
                }
                case "BtnNo":
                {
                    this.m_BtnNo = (Control) sender;
                    this.m_BtnNo.OnPress += new UIEventListener.BoolDelegate(this.BtnNoOnPress);
                    break;
                }
                case "BtnYes":
                {
                    this.m_BtnYes = (Control) sender;
                    this.m_BtnYes.OnPress += new UIEventListener.BoolDelegate(this.BtnYesOnPress);
                    break;
                }
                case "BtnNoDown":
                {
                    this.m_BtnNoDown = (Control) sender;
                    break;
                }
                case "BtnYesDown":
                {
                    this.m_BtnYesDown = (Control) sender;
                    break;
                }
                case "LabelTip":
                {
                    this.m_LabelTip = (Control) sender;
                    break;
                }
                case "Sprite2":
                {
                    this.m_Sprite2 = (Control) sender;
                    this.m_Sprite2.OnClick += new UIEventListener.VoidDelegate(this.Sprite2OnClick);
                    break;
                }
            }
        }

        private void BlackBaseOnPress(GameObject go, bool bState)
        {
            if (bState)
            {
                // The touch effect is placed at the touch point, converted into the pressed
                // object's local space. Its tweens are rewound before playing so that repeated
                // taps restart the animation.
                Vector3 mTouchPosition = UICamera.currentCamera.ScreenToWorldPoint(UICamera.currentTouch.pos);
                Vector3 localPosition = go.transform.InverseTransformPoint(mTouchPosition);
                this.m_TouchEffectGroup.GameObject.transform.localPosition = localPosition;
                this.m_TouchEffectGroup.GameObject.SetActive(true);
                TweenAlpha tweenAlphaTemp1 = this.m_TouchEffect1.GetComponent<TweenAlpha>();
                TweenAlpha tweenAlphaTemp2 = this.m_TouchEffect2.GetComponent<TweenAlpha>();
                TweenScale tweenScaleTemp2 = this.m_TouchEffect2.GetComponent<TweenScale>();
                tweenAlphaTemp1.ResetToBeginning();
                tweenAlphaTemp2.ResetToBeginning();
                tweenScaleTemp2.ResetToBeginning();
                tweenAlphaTemp1.Play();
                tweenAlphaTemp2.Play();
                tweenScaleTemp2.Play();
            }
        }

        public void TouchEffectEnd()
        {
            this.m_TouchEffectGroup.GameObject.SetActive(false);
        }

        private void BoxLockVisible()
        {
            if (this.m_iSelectIndex == 0)
            {
                this.m_BoxLock1.GameObject.SetActive(true);
                this.m_BoxLock2.GameObject.SetActive(false);
            }
            else if (this.m_iSelectIndex == 1)
            {
                this.m_BoxLock1.GameObject.SetActive(false);
                this.m_BoxLock2.GameObject.SetActive(true);
            }
        }

        private void BtnCheckTypeOnClick(GameObject go)
        {
            int iIndex = go.GetComponent<BtnIndex>().m_iIndex;
            int i = 0;
            while (i < this.m_BtnCheckTypeList.Count)
            {
                this.m_BtnCheckTypeList[i].GameObject.SetActive(true);
                i++;
            }
            i = 0;
            while (i < this.m_BtnCheckTypeSelectList.Count)
            {
                if (this.m_BtnCheckTypeSelectList[i].GetComponent<BtnIndex>().m_iIndex == iIndex)
                {
                    this.m_BtnCheckTypeSelectList[i].GameObject.SetActive(true);
                }
                else
                {
                    this.m_BtnCheckTypeSelectList[i].GameObject.SetActive(false);
                }
                i++;
            }
            // The plain button of the chosen option is hidden so that only its "select" version
            // shows. All other plain buttons were re-shown above.
            go.SetActive(false);
            this.SetLabelColor(0, iIndex);
            this.m_iItemType = iIndex;
        }

        private void BtnEffectOnClick(GameObject go)
        {
            int iIndex = go.GetComponent<BtnIndex>().m_iIndex;
            int i = 0;
            while (i < this.m_BtnEffectList.Count)
            {
                this.m_BtnEffectList[i].GameObject.SetActive(true);
                i++;
            }
            i = 0;
            while (i < this.m_BtnEffectSelectList.Count)
            {
                if (this.m_BtnEffectSelectList[i].GetComponent<BtnIndex>().m_iIndex == iIndex)
                {
                    this.m_BtnEffectSelectList[i].GameObject.SetActive(true);
                }
                else
                {
                    this.m_BtnEffectSelectList[i].GameObject.SetActive(false);
                }
                i++;
            }
            go.SetActive(false);
            this.SetLabelColor(2, iIndex);
            this.m_iEffect = iIndex;
        }

        private void BtnFilterOnClick(GameObject go)
        {
            if (Input.touchCount <= 1)
            {
                this.m_iItemType = 0;
                this.m_iOrder = 0;
                this.m_iEffect = 0;
                this.ReSetFilter();
                this.m_FilterGroup.GameObject.SetActive(true);
            }
        }

        private void BtnNoOnPress(GameObject go, bool state)
        {
            if (state)
            {
                this.m_BtnNoDown.GameObject.SetActive(true);
            }
            else
            {
                this.m_BtnNoDown.GameObject.SetActive(false);
                this.m_TipMessage.GameObject.SetActive(false);
            }
        }

        private void BtnReturnOnClick(GameObject go)
        {
            if (Input.touchCount <= 1)
            {
                this.AndroidBreak();
            }
        }

        private void BtnSequenceOnClick(GameObject go)
        {
            int iIndex = go.GetComponent<BtnIndex>().m_iIndex;
            int i = 0;
            while (i < this.m_BtnSequenceList.Count)
            {
                this.m_BtnSequenceList[i].GameObject.SetActive(true);
                i++;
            }
            i = 0;
            while (i < this.m_BtnSequenceSelectList.Count)
            {
                if (this.m_BtnSequenceSelectList[i].GetComponent<BtnIndex>().m_iIndex == iIndex)
                {
                    this.m_BtnSequenceSelectList[i].GameObject.SetActive(true);
                }
                else
                {
                    this.m_BtnSequenceSelectList[i].GameObject.SetActive(false);
                }
                i++;
            }
            go.SetActive(false);
            this.SetLabelColor(1, iIndex);
            this.m_iOrder = iIndex;
        }

        private void BtnTabOnClick(GameObject go)
        {
            if (Input.touchCount <= 1)
            {
                string strCharID = go.GetComponent<BtnIndex>().m_strMsg;
                // Tapping the active tab does nothing. While m_bCantUse is set, the tab for
                // character "C002" is refused.
                if (!this.m_strSelectCharID.Equals(strCharID) && (!this.m_bCantUse || !strCharID.Equals("C002")))
                {
                    this.SetBtnTabStatus(strCharID);
                    this.ReSetWearingImageVisible();
                    // The item description is refreshed for the new character only when a backpack
                    // cell, not an equip slot, is selected.
                    if (!this.m_bCheckLeft && (this.m_iBackpackIndex >= 0) && (this.m_iBackpackIndex < PlayerStatus.m_Instance.m_BackpackList.Count))
                    {
                        this.SetSelectData();
                    }
                }
            }
        }

        private void BtnYesOnPress(GameObject go, bool state)
        {
            if (state)
            {
                this.m_BtnYesDown.GameObject.SetActive(true);
            }
            else
            {
                int i;
                int j;
                this.m_TipMessage.GameObject.SetActive(false);
                this.m_BtnYesDown.GameObject.SetActive(false);
                int iOldValue = 0;
                float fOldValue = 0f;
                ItemDataNode tempItemDataNode = PlayerStatus.m_Instance.m_BackpackList[this.m_iBackpackIndex].m_ItemDataNode;
                if (tempItemDataNode.m_iHp != 0)
                {
                    iOldValue = Game.LevelData.GetCharacterDataNode(this.m_strSelectCharID, this.m_cUseChar.m_iLevel).m_iHP + this.m_cUseChar.m_iAddHp;
                    this.SetAddValue(1, tempItemDataNode.m_iHp, 0f, iOldValue, 0f, "attr_hp");
                }
                if (tempItemDataNode.m_iMp != 0)
                {
                    iOldValue = Game.LevelData.GetCharacterDataNode(this.m_strSelectCharID, this.m_cUseChar.m_iLevel).m_iMP + this.m_cUseChar.m_iAddMp;
                    this.SetAddValue(2, tempItemDataNode.m_iMp, 0f, iOldValue, 0f, "attr_mp");
                }
                if (tempItemDataNode.m_iAtk != 0)
                {
                    iOldValue = Game.LevelData.GetCharacterDataNode(this.m_strSelectCharID, this.m_cUseChar.m_iLevel).m_iAtk + this.m_cUseChar.m_iAddAtk;
                    this.SetAddValue(3, tempItemDataNode.m_iAtk, 0f, iOldValue, 0f, "attr_atk");
                }
                if (tempItemDataNode.m_iMAtk != 0)
                {
                    iOldValue = Game.LevelData.GetCharacterDataNode(this.m_strSelectCharID, this.m_cUseChar.m_iLevel).m_iMAtk + this.m_cUseChar.m_iAddMAtk;
                    this.SetAddValue(4, tempItemDataNode.m_iMAtk, 0f, iOldValue, 0f, "attr_matk");
                }
                if (tempItemDataNode.m_iDef != 0)
                {
                    iOldValue = Game.LevelData.GetCharacterDataNode(this.m_strSelectCharID, this.m_cUseChar.m_iLevel).m_iDef + this.m_cUseChar.m_iAddDef;
                    this.SetAddValue(5, tempItemDataNode.m_iDef, 0f, iOldValue, 0f, "attr_def");
                }
                if (tempItemDataNode.m_iMDef != 0)
                {
                    iOldValue = Game.LevelData.GetCharacterDataNode(this.m_strSelectCharID, this.m_cUseChar.m_iLevel).m_iMDef + this.m_cUseChar.m_iAddMDef;
                    this.SetAddValue(6, tempItemDataNode.m_iMDef, 0f, iOldValue, 0f, "attr_mdef");
                }
                if (tempItemDataNode.m_fCrit != 0f)
                {
                    fOldValue = Game.LevelData.GetCharacterDataNode(this.m_strSelectCharID, this.m_cUseChar.m_iLevel).m_fCritRate + this.m_cUseChar.m_fAddCritRate;
                    this.SetAddValue(7, 0, tempItemDataNode.m_fCrit, 0, fOldValue, "attr_crit");
                }
                // The remaining amount is worked out before LessItemByID is called. Afterwards the
                // entry at m_iBackpackIndex may have been removed, so the amount could no longer
                // be read from it.
                int iRemainAmount = PlayerStatus.m_Instance.m_BackpackList[this.m_iBackpackIndex].m_iAmount - 1;
                PlayerStatus.m_Instance.LessItemByID(PlayerStatus.m_Instance.m_BackpackList[this.m_iBackpackIndex].m_ItemDataNode.m_iID, 1);
                if (iRemainAmount == 0)
                {
                    this.SetBackpackIndex();
                    i = 0;
                    while (i < this.m_BackPackRowNodeList.Count)
                    {
                        j = 0;
                        while (j < this.m_BackPackRowNodeList[i].m_ItemBackgroudList.Count)
                        {
                            // The used-up item was removed from the backpack list, so any grid
                            // cell still pointing at an index past the new end is cleared and
                            // hidden. This guards against a later tap reading beyond the list.
                            if (this.m_BackPackRowNodeList[i].m_ItemBackgroudList[j].GetComponent<RowData>().m_iBackpack >= PlayerStatus.m_Instance.m_BackpackList.Count)
                            {
                                this.m_BackPackRowNodeList[i].m_ItemBackgroudList[j].GetComponent<RowData>().m_iBackpack = 0;
                                this.m_BackPackRowNodeList[i].m_ItemBackgroudList[j].GameObject.SetActive(false);
                            }
                            j++;
                        }
                        i++;
                    }
                    this.ReSetSelectBoxVisible();
                    this.ReSetWearingImageVisible();
                    this.ReSetItemExplanation();
                }
                else
                {
                    for (i = 0; i < this.m_BackPackRowNodeList.Count; i++)
                    {
                        if (this.m_BackPackRowNodeList[i].m_iIndex == this.m_iRowIndex)
                        {
                            for (j = 0; j < this.m_BackPackRowNodeList[i].m_LabelCountList.Count; j++)
                            {
                                if (this.m_BackPackRowNodeList[i].m_LabelCountList[j].GetComponent<RowData>().m_iIndex == this.m_iGridIndex)
                                {
                                    this.m_BackPackRowNodeList[i].m_LabelCountList[j].Text = iRemainAmount.ToString();
                                    break;
                                }
                            }
                            break;
                        }
                    }
                }
                this.ShowUseItemMessage(0);
            }
        }

        private void ShowUseItemMessage(int iType)
        {
            this.m_UseItemMessage.GameObject.SetActive(true);
            if (iType == 0)
            {
                this.m_LabelUseTip.GameObject.SetActive(false);
                this.m_AttributesBase1.GameObject.SetActive(true);
                Vector3 vPos = this.m_AttributesBase1.GameObject.transform.localPosition;
                // With two stat rows, the first row moves up to Y 33 and both backgrounds grow.
                // With one row, it is centred at Y 0 and the smaller heights are used.
                if (this.m_bTwo)
                {
                    this.m_AttributesBase1.GameObject.transform.localPosition = new Vector3(vPos.x, 33f, vPos.z);
                    this.m_MessageBackground.GetComponent<UISprite>().height = 256;
                    this.m_AttributesBackground.GetComponent<UISprite>().height = 158;
                    this.m_AttributesBase2.GameObject.SetActive(true);
                }
                else
                {
                    this.m_AttributesBase1.GameObject.transform.localPosition = new Vector3(vPos.x, 0f, vPos.z);
                    this.m_MessageBackground.GetComponent<UISprite>().height = 189;
                    this.m_AttributesBackground.GetComponent<UISprite>().height = 92;
                    this.m_AttributesBase2.GameObject.SetActive(false);
                }
            }
            else
            {
                this.m_AttributesBase1.GameObject.SetActive(false);
                this.m_AttributesBase2.GameObject.SetActive(false);
                this.m_LabelUseTip.GameObject.SetActive(true);
                this.m_MessageBackground.GetComponent<UISprite>().height = 189;
                this.m_AttributesBackground.GetComponent<UISprite>().height = 92;
            }
            this.m_UseItemMessage.GetComponent<TweenAlpha>().Play();
        }

        public void UseItemMessageEnd()
        {
            this.m_UseItemMessage.GameObject.SetActive(false);
            this.m_UseItemMessage.GetComponent<TweenAlpha>().ResetToBeginning();
            // The row flags are cleared only when the fade-out ends. Every use must therefore
            // reach this callback before the next one, or the rows will be placed wrongly.
            this.m_bOne = false;
            this.m_bTwo = false;
        }

        private void Update()
        {
        }
    }
}
