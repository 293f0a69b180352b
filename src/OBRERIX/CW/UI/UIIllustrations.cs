/*
 * Drives a monster picture-book screen: a scrollable grid of monster heads, a detail panel for the
 * selected entry, and a slide-in explanation panel. Awake builds a pool of five rows of four
 * cells, and AssignControl fills that pool as the base layer walks the hierarchy.
 * SetIllustrationsData and SetRowData then map entry indices onto the pooled cells, and the
 * wrap-content callback remaps them as rows scroll. The selected entry index is shared by the grid
 * highlight and the detail panel, and m_bOpen tells the explanation tween's end handler which
 * direction just finished. Show opens the screen; AndroidBreak closes it, saves player data and
 * restores the city and system forms.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace OBRERIX.CW.UI
{
    /// <summary>
    /// One pooled grid row: the row object and, per cell, its background, selection box, head icon
    /// and unknown-image overlay, each list indexed by cell column.
    /// </summary>
    internal class IllustrationsItem
    {
        public int m_iIndex;
        public Control m_Row;

        /// <summary>
        /// All four lists start filled with nulls in UIIllustrations.Awake so AssignControl can
        /// write each cell by column index instead of appending in hierarchy order.
        /// </summary>
        public List<Control> m_HeadBackgroudList;
        public List<Control> m_SelectBoxList;
        public List<Control> m_HeadIconList;
        public List<Control> m_UnknownImageList;

        public IllustrationsItem()
        {
            m_HeadBackgroudList = new List<Control>();
            m_SelectBoxList = new List<Control>();
            m_HeadIconList = new List<Control>();
            m_UnknownImageList = new List<Control>();
        }
    }

    /// <summary>
    /// Derives from UILayer, so base.Awake walks the prefab and routes every named child through
    /// AssignControl below.
    /// </summary>
    public class UIIllustrations : UILayer
    {
        private Control m_Group;
        private Control m_BlackBase;

        private Control m_TouchEffectGroup;
        private Control m_TouchEffect1;
        private Control m_TouchEffect2;

        private Control m_BtnReturn;

        private Control m_UIWrapContent;
        private Control m_ScrollBar;

        private Control m_ExplanationGroup;
        private Control m_BtnClose;

        private Control m_LabelStageName;
        private Control m_LabelTip;
        private Control m_LabelName;

        private Control m_BtnExplantion;
        private Control m_BossPainted;

        private Control m_LabelTipScrollView;

        /// <summary>
        /// Pool of m_iMaxRow rows; its size stays fixed while the row objects are reused for
        /// different data lines as the grid scrolls.
        /// </summary>
        private List<IllustrationsItem> m_IllustrationsItemList;
        /// <summary>
        /// Number of data lines, that is entries divided by four rounded up, raised to m_iMaxRow
        /// when fewer; a value of exactly 5 is read elsewhere as "grid does not scroll".
        /// </summary>
        private int m_iLineCount;
        /// <summary>
        /// Index of the selected entry in PlayerStatus.m_Instance.m_IllustrationsList; also
        /// compared with the m_iBackpack stamped on each cell's RowData.
        /// </summary>
        private int m_iIllustrationsIndex;
        private int m_iTotalCount;
        /// <summary>
        /// True while the explanation panel is opening or open, false once closing starts;
        /// PlayExplanationGroupEnd branches on it.
        /// </summary>
        private bool m_bOpen;

        /// <summary>
        /// Five pooled rows of four cells each; the row count is also the visible height, so up to
        /// 20 entries fit without scrolling.
        /// </summary>
        private int m_iMaxRow = 5;
        private int m_iMaxGrid = 4;

        #region 開場按鈕
        private Control m_Sprite2;
        #endregion

        #region Override
        protected override void Awake()
        {
            // The pool and its null slots must exist before base.Awake, because the hierarchy walk
            // it starts indexes these lists by RowData row and column and would fail on empty
            // lists.
            m_IllustrationsItemList = new List<IllustrationsItem>();
            for (int i = 0; i < m_iMaxRow; i++)
            {
                IllustrationsItem info = new IllustrationsItem();
                info.m_iIndex = i;

                for(int j = 0 ; j < m_iMaxGrid ; j++)
                {
                    Control temp = null;
                    info.m_HeadBackgroudList.Add(temp);
                    info.m_HeadIconList.Add(temp);
                    info.m_SelectBoxList.Add(temp);
                    info.m_UnknownImageList.Add(temp);
                }

                m_IllustrationsItemList.Add(info);
            }

            // Runs the hierarchy walk last, once the pool is ready to receive the cells.
            base.Awake();
        }

        void Start()
        {

        }

        protected override void AssignControl(Transform sender)
        {
            switch(sender.name)
            {
                #region 背景群組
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
                case "BtnReturn":
                    m_BtnReturn = sender;
                    m_BtnReturn.OnClick += BtnReturnOnClick;
                    break;
                case "UIWrapContent":
                    {
                        m_UIWrapContent = sender;
                        // Hooks the scroll callback so every row that UIWrapContent recycles gets
                        // refilled through OnInitScrollItem.
                        m_UIWrapContent.GetComponent<UIWrapContent>().onInitializeItem = OnInitScrollItem;
                        break;
                    }
                case "ScrollBar":
                    {
                        m_ScrollBar = sender;
                        break;
                    }
                case "LabelTipScrollView":
                    {
                        m_LabelTipScrollView = sender;
                        break;
                    }
                case "ExplanationGroup":
                    m_ExplanationGroup = sender;
                    break;
                case "BtnClose":
                    m_BtnClose = sender;
                    m_BtnClose.OnPress += BtnCloseOnPress;
                    break;
                case "LabelStageName":
                    {
                        m_LabelStageName = sender;
                        break;
                    }
                case "LabelTip":
                    {
                        m_LabelTip = sender;
                        break;
                    }
                case "LabelName":
                    m_LabelName = sender;
                    break;
                case "BtnExplantion":
                    m_BtnExplantion = sender;
                    m_BtnExplantion.OnClick += BtnExplantionOnClick;
                    break;
                case "BossPainted":
                    m_BossPainted = sender;
                    break;
                case "Row":
                    {
                        Control row = sender;
                        // Rows are placed by the ImageData index on the row object, so each row
                        // prefab must carry a distinct index from 0 to 4.
                        m_IllustrationsItemList[row.GetComponent<ImageData>().m_iIndex].m_Row = row;
                        break;
                    }
                case "HeadBackgroud":
                    {
                        Control row = sender;
                        row.OnClick += HeadBackgroudOnClick;
                        RowData tempRowData = row.GetComponent<RowData>();
                        // Each cell object carries a RowData naming its row and column; that pair
                        // picks the pool slot, so a duplicate pair leaves only the last-walked
                        // object in the slot.
                        m_IllustrationsItemList[tempRowData.m_iRow].m_HeadBackgroudList[tempRowData.m_iIndex] = row;
                        break;
                    }
                case "SelectBox":
                    {
                        Control row = sender;
                        RowData tempRowData = row.GetComponent<RowData>();
                        m_IllustrationsItemList[tempRowData.m_iRow].m_SelectBoxList[tempRowData.m_iIndex] = row;
                        break;
                    }
                case "HeadIcon":
                    {
                        Control row = sender;
                        RowData tempRowData = row.GetComponent<RowData>();
                        m_IllustrationsItemList[tempRowData.m_iRow].m_HeadIconList[tempRowData.m_iIndex] = row;
                        break;
                    }
                case "UnknownImage":
                    {
                        Control row = sender;
                        RowData tempRowData = row.GetComponent<RowData>();
                        m_IllustrationsItemList[tempRowData.m_iRow].m_UnknownImageList[tempRowData.m_iIndex] = row;
                        break;
                    }
                #endregion

                #region 開場按鈕
                case "Sprite2":
                    m_Sprite2 = sender;
                    m_Sprite2.OnClick += Sprite2OnClick;
                    break;
                #endregion
            }
        }

        private void Sprite2OnClick(GameObject go)
        {
            Show();
        }
        
        /// <summary>
        /// Opening resets the selection to the first entry, so the list must hold at least one
        /// entry or SetSelectData fails on index 0.
        /// </summary>
        public void Show()
        {
            // Records this form as the open UI; AndroidBreak clears it again on close.
            PlayerStatus.m_Instance.m_strOpenUIName = gameObject.name;

            m_iIllustrationsIndex = 0;
            m_bOpen = false;

            // The group is activated before filling so the components the fill steps touch belong
            // to active objects.
            m_Group.GameObject.SetActive(true);
            // Order matters: the grid must stamp entry indices onto the select boxes before
            // SelectBoxVisible compares them with the selection.
            SetIllustrationsData();
            SetSelectData();
            SelectBoxVisible();
        }

        private void SetIllustrationsData()
        {
            m_iTotalCount = PlayerStatus.m_Instance.m_IllustrationsList.Count;
            // Rounds up to whole lines: 22 entries give 22 / 4 = 5 with remainder 2, so 6 lines;
            // 20 entries give exactly 5.
            m_iLineCount = m_iTotalCount / m_iMaxGrid;

            int iRemainder= m_iTotalCount % m_iMaxGrid;
            if(iRemainder != 0)
            {
                m_iLineCount++;
            }

            // Scrolls back to the top each time the screen opens.
            m_ScrollBar.GetComponent<UIScrollBar>().value = 0f;

            // With five lines or fewer everything fits in the pool, so the count is raised to 5
            // and row dragging is turned off.
            if(m_iLineCount <= m_iMaxRow)
            {
                m_iLineCount = m_iMaxRow;
                for(int i = 0 ; i < m_IllustrationsItemList.Count ; i++)
                {
                    m_IllustrationsItemList[i].m_Row.GetComponent<UIDragScrollView>().enabled = false;

                    if(m_IllustrationsItemList[i].m_iIndex == 5)
                    {
                        m_IllustrationsItemList[i].m_Row.GameObject.SetActive(false);
                    }
                }
            }

            // UIWrapContent counts rows downward from 0, so the last line's real index is -(lines
            // - 1); with 6 lines minIndex is -5 and scrolling stops at the sixth line.
            m_UIWrapContent.GetComponent<UIWrapContent>().minIndex = -(m_iLineCount - 1);
            
            // Wrapping is turned on only when there are more lines than pooled rows; otherwise the
            // five rows stay in place.
            if(m_iLineCount <= m_iMaxRow)
            {
                m_UIWrapContent.GetComponent<UIWrapContent>().enabled = false;
            }
            else
            {
                m_UIWrapContent.GetComponent<UIWrapContent>().enabled = true;
            }
            
            // Bounds are resized after minIndex is set so the scroll range matches the new line
            // count.
            m_UIWrapContent.GetComponent<UIScrollWrapBounds>().Resize();

            for (int i = 0; i < m_IllustrationsItemList.Count; i++)
            {
                if(m_iLineCount == 5 && i == 5)
                {
                    break;
                }
                SetRowData(m_IllustrationsItemList[i].m_Row.GameObject, i);
            }
        }

        /// <summary>
        /// Plays a tap ripple where the background is pressed; release events are ignored so each
        /// tap plays once.
        /// </summary>
        private void BlackBaseOnPress(GameObject go, bool bState)
        {
            if (bState == false)
            {
                return;
            }
            
            // Converts the touch position from screen space through the UI camera into world
            // space, then into the pressed object's local space, and places the effect group at
            // that local point.
            Vector3 temp = UICamera.currentCamera.ScreenToWorldPoint(UICamera.currentTouch.pos);
            Vector3 point = go.transform.InverseTransformPoint(temp);

            m_TouchEffectGroup.GameObject.transform.localPosition = point;
            m_TouchEffectGroup.GameObject.SetActive(true);

            TweenAlpha tempTweenAlpha1 = m_TouchEffect1.GetComponent<TweenAlpha>();
            TweenAlpha tempTweenAlpha2 = m_TouchEffect2.GetComponent<TweenAlpha>();
            TweenScale tempTweenScale = m_TouchEffect2.GetComponent<TweenScale>();

            // Rewinding before playing lets a new tap restart the ripple from its first frame even
            // if the previous one has not finished.
            tempTweenAlpha1.ResetToBeginning();
            tempTweenAlpha2.ResetToBeginning();
            tempTweenScale.ResetToBeginning();

            tempTweenAlpha1.Play();
            tempTweenAlpha2.Play();
            tempTweenScale.Play();
        }

        /// <summary>
        /// Hides the ripple group; being public, it can be called from outside this class once the
        /// effect is done.
        /// </summary>
        public void TouchEffectEnd()
        {
            m_TouchEffectGroup.GameObject.SetActive(false);
        }

        /// <summary>
        /// Refills a pooled row that UIWrapContent has moved to a new line while scrolling.
        /// </summary>
        private void OnInitScrollItem(GameObject go, int wrapIndex, int realIndex)
        {
            int iRealLindex = (-realIndex) + 1;

            for(int i = 0 ; i < m_IllustrationsItemList.Count ; i++)
            {
                if(m_IllustrationsItemList[i].m_iIndex == go.GetComponent<ImageData>().m_iIndex)
                {
                    int iBackpack = (iRealLindex - 1) * m_iMaxGrid;

                    // Shows the selection box only on the cell whose entry index equals the
                    // selection, because a recycled row may still show the box from its previous
                    // line.
                    for (int j = 0 ; j < m_IllustrationsItemList[i].m_SelectBoxList.Count ; j ++)
                    {
                        m_IllustrationsItemList[i].m_SelectBoxList[j].GameObject.SetActive(false);

                        if (m_iIllustrationsIndex == iBackpack + j)
                        {
                            m_IllustrationsItemList[i].m_SelectBoxList[j].GameObject.SetActive(true);
                        }
                    }

                    // All backgrounds are hidden first; SetRowData turns back on only those whose
                    // cell has an entry, so cells past the last entry on the final line stay
                    // blank.
                    for (int j = 0; j < m_IllustrationsItemList[i].m_HeadBackgroudList.Count; j++)
                    {
                        m_IllustrationsItemList[i].m_HeadBackgroudList[j].GameObject.SetActive(false);
                    }
                }
            }

            SetRowData(go, iRealLindex - 1);
        }

        /// <summary>
        /// Fills the four cells of the pooled row found through the ImageData index on go with the
        /// entries of data line iLineIndex (line * 4 + column).
        /// </summary>
        private void SetRowData(GameObject go, int iLineIndex)
        {
            int iRow = go.GetComponent<ImageData>().m_iIndex;
            for (int i = 0 ; i < m_IllustrationsItemList.Count ; i++)
            {
                if(m_IllustrationsItemList[i].m_iIndex != iRow)
                {
                    continue;
                }

                int iBackpack;
                for (int j = 0 ; j < m_iMaxGrid ; j++)
                {
                    iBackpack = iLineIndex * m_iMaxGrid + j;

                    // Cells past the last entry are skipped and keep whatever state they already
                    // had; callers hide them beforehand where that matters.
                    if(iBackpack >= m_iTotalCount)
                    {
                        continue;
                    }

                    #region 設定怪物圖片
                    // The model id comes from Game.IllustrationsData at the same index that
                    // PlayerStatus.m_Instance.m_IllustrationsList is read at below, so both lists
                    // must share one order.
                    string strModel = Game.MonsterData.GetModelId(Game.IllustrationsData.m_IllustrationsDataNodeList[iBackpack].m_iID);
                                        
                    // A missing or shorter-than-five-character model id is logged and replaced by
                    // a fixed fallback id, so the cell still gets a texture name to load.
                    if (strModel == string.Empty)
                    {
						UnityEngine.Debug.LogError("怪物 " + Game.IllustrationsData.m_IllustrationsDataNodeList[iBackpack].m_iID + "沒有模型編號");
                        strModel = "BB003";
                    }

                    if (strModel.Length < 5)
                    {
						UnityEngine.Debug.LogError("怪物 " + Game.IllustrationsData.m_IllustrationsDataNodeList[iBackpack].m_iID + "模型編號錯誤");
                        strModel = "BB003";
                    }
                    #endregion

                    m_IllustrationsItemList[i].m_HeadBackgroudList[j].GameObject.SetActive(true);
                    // The entry index is stamped onto the background, icon and selection box so
                    // click handling and SelectBoxVisible can map a cell back to its entry.
                    m_IllustrationsItemList[i].m_HeadBackgroudList[j].GetComponent<RowData>().m_iBackpack = iBackpack;
                    // A line count of exactly 5 means the grid does not scroll, so heads are made
                    // draggable only when the grid scrolls.
                    if(m_iLineCount == 5)
                    {
                        m_IllustrationsItemList[i].m_HeadBackgroudList[j].GetComponent<UIDragScrollView>().enabled = false;
                    }
                    else
                    {
                        m_IllustrationsItemList[i].m_HeadBackgroudList[j].GetComponent<UIDragScrollView>().enabled = true;
                    }

                    m_IllustrationsItemList[i].m_HeadIconList[j].GetComponent<RowData>().m_iBackpack = iBackpack;
                    // When the load returns null, the icon keeps its previous texture, which on a
                    // recycled row belongs to an earlier entry.
                    Texture texture = Game.AssetBundle.Load("MonsterHead", strModel) as Texture;
                    if (texture != null)
                    {
                        m_IllustrationsItemList[i].m_HeadIconList[j].GetComponent<UITexture>().mainTexture = texture;
                    }

                    m_IllustrationsItemList[i].m_SelectBoxList[j].GetComponent<RowData>().m_iBackpack = iBackpack;

                    // Encountered monsters show in full colour; unseen ones are tinted black as a
                    // silhouette and covered by the unknown image.
                    if (PlayerStatus.m_Instance.m_IllustrationsList[iBackpack].m_bEncounter)
                    {
                        m_IllustrationsItemList[i].m_HeadIconList[j].GetComponent<UITexture>().color = Color.white;
                        m_IllustrationsItemList[i].m_UnknownImageList[j].GameObject.SetActive(false);
                    }
                    else
                    {
                        m_IllustrationsItemList[i].m_HeadIconList[j].GetComponent<UITexture>().color = Color.black;
                        m_IllustrationsItemList[i].m_UnknownImageList[j].GameObject.SetActive(true);
                    }
                }
            }
        }

        /// <summary>
        /// Moves the selection to the clicked cell's entry and refreshes the highlight and detail
        /// panel; clicking the selected cell again does nothing.
        /// </summary>
        private void HeadBackgroudOnClick(GameObject go)
        {
            RowData tempRowData = go.GetComponent<RowData>();
            if (tempRowData.m_iBackpack == m_iIllustrationsIndex)
            {
                return;
            }

            m_iIllustrationsIndex = tempRowData.m_iBackpack;
            SelectBoxVisible();
            SetSelectData();
        }

        /// <summary>
        /// Scans every pooled cell and shows the selection box only where the stamped entry index
        /// equals the selection, so at most one visible cell per entry is highlighted.
        /// </summary>
        private void SelectBoxVisible()
        {
            for (int i = 0; i < m_IllustrationsItemList.Count; i++)
            {
                for (int j = 0; j < m_IllustrationsItemList[i].m_SelectBoxList.Count; j++)
                {
                    RowData tempRowData = m_IllustrationsItemList[i].m_SelectBoxList[j].GetComponent<RowData>();
                    
                    if (tempRowData.m_iBackpack == m_iIllustrationsIndex)
                    {
                        m_IllustrationsItemList[i].m_SelectBoxList[j].GameObject.SetActive(true);
                    }
                    else
                    {
                        m_IllustrationsItemList[i].m_SelectBoxList[j].GameObject.SetActive(false);
                    }
                }
            }
        }

        /// <summary>
        /// Fills the detail panel from the selected entry: large portrait, stage name, monster name
        /// and tip text, depending on how far the entry is unlocked.
        /// </summary>
        private void SetSelectData()
        {
            IllustrationsDataNode tempIllustrationsDataNode = PlayerStatus.m_Instance.m_IllustrationsList[m_iIllustrationsIndex];
            MonsterDataNode tempMonsterDataNode = Game.MonsterData.GetMonsterDataNode(tempIllustrationsDataNode.m_iID);

            string strTemp = string.Empty;

            #region 設定圖片
            string strModel = Game.MonsterData.GetModelId(tempIllustrationsDataNode.m_iID);
            if (strModel == string.Empty)
            {
                UnityEngine.Debug.LogError("怪物 " + tempIllustrationsDataNode.m_iID + "沒有模型編號");
                strModel = "BB003";
            }

            if(strModel.Length < 5)
            {
                UnityEngine.Debug.LogError("怪物 " + tempIllustrationsDataNode.m_iID + "模型編號錯誤");
                strModel = "BB003";
            }
            // The large portrait uses the same model id plus the "_Big" suffix, after the same
            // fallback, so the fallback id needs a "_Big" texture as well.
            strModel += "_Big";
            Texture texture = Game.AssetBundle.Load("MonsterHead", strModel) as Texture;
            if(texture != null)
            {
                m_BossPainted.GetComponent<UITexture>().mainTexture = texture;
            }
            #endregion
            
            // Three states: not encountered hides everything behind the UIWord string 100;
            // encountered but not open shows stage and name with string 100 as the tip; open shows
            // the full tip.
            if (tempIllustrationsDataNode.m_bEncounter)
            {
                m_BossPainted.GetComponent<UITexture>().color = Color.white;
                m_LabelStageName.Text = Game.IllustrationsData.GetLevelName(tempIllustrationsDataNode.m_iID);
                if (tempIllustrationsDataNode.m_bOpen)
                {
                    m_LabelName.Text = tempMonsterDataNode.m_strName;

                    m_LabelTip.Text = tempMonsterDataNode.m_strImageTip;

                    // The tip is draggable only when it holds real text, so the placeholder cannot
                    // be scrolled.
                    m_LabelTip.GetComponent<UIDragScrollView>().enabled = true;
                }
                else
                {
                    strTemp = Game.StringData.GetString((int)eTextFile.UIWord, 100);
                    m_LabelName.Text = tempMonsterDataNode.m_strName; ;

                    m_LabelTip.Text = strTemp;

                    m_LabelTip.GetComponent<UIDragScrollView>().enabled = false;
                }
            }
            else
            {
                m_BossPainted.GetComponent<UITexture>().color = Color.black;
                strTemp = Game.StringData.GetString((int)eTextFile.UIWord, 100);
                m_LabelStageName.Text = strTemp;
                m_LabelName.Text = strTemp;

                m_LabelTip.Text = strTemp;
            }
        }

        /// <summary>
        /// Slides the explanation panel in; a press while the panel is already active is ignored.
        /// </summary>
        private void BtnExplantionOnClick(GameObject go)
        {
            if (m_ExplanationGroup.GameObject.activeSelf == true)
            {
                return;
            }

            m_bOpen = true;

            // The button's collider is off until the panel has fully closed again, which keeps
            // repeated taps from restarting the tween mid-way.
            m_BtnExplantion.GetComponent<SphereCollider>().enabled = false;
            m_ExplanationGroup.GameObject.SetActive(true);
            m_ExplanationGroup.GetComponent<TweenPosition>().Play();
        }

        /// <summary>
        /// Meant to run when the panel's TweenPosition finishes in either direction; m_bOpen tells
        /// which direction it was.
        /// </summary>
        public void PlayExplanationGroupEnd()
        {
            // After opening, only the close button appears; after closing, the panel is hidden and
            // its scroll view reset.
            if(m_bOpen)
            {
                m_BtnClose.GameObject.SetActive(true);
            }
            else
            {
                m_BtnExplantion.GetComponent<SphereCollider>().enabled = true;

                m_ExplanationGroup.GameObject.SetActive(false);
                m_BtnClose.GameObject.SetActive(false);
                // The tip scroll view is put back at a fixed resting position with zero clip
                // offset so the next opening shows the tip from its start.
                m_LabelTipScrollView.GameObject.transform.localPosition = new Vector3(74f, -47f, 0f);
                m_LabelTipScrollView.GetComponent<UIPanel>().clipOffset = Vector2.zero;
            }   
        }

        /// <summary>
        /// Clears m_bOpen first and then plays the slide in reverse, so the end handler takes the
        /// closing branch.
        /// </summary>
        private void BtnCloseOnPress(GameObject go, bool bState)
        {
            m_bOpen = false;
            m_ExplanationGroup.GetComponent<TweenPosition>().Play(false);
        }

        private void BtnReturnOnClick(GameObject go)
        {
            AndroidBreak();
        }

        /// <summary>
        /// Closes the screen from the return button or from outside: clears the open-UI name,
        /// saves, hides the grid and resets the explanation panel without animation.
        /// </summary>
        public void AndroidBreak()
        {
            PlayerStatus.m_Instance.m_strOpenUIName = string.Empty;
            // The save runs during this call, because a coroutine runs up to its first yield as
            // soon as it starts.
            StartCoroutine(SaveData());
            m_Group.GameObject.SetActive(false);

            // Undoes every step of opening the panel at once, including rewinding its tween, so
            // the next Show starts with the panel closed.
            if (m_ExplanationGroup.GameObject.activeSelf)
            {
                m_bOpen = false;
                m_ExplanationGroup.GameObject.SetActive(false);
                m_ExplanationGroup.GetComponent<TweenPosition>().ResetToBeginning();
                m_BtnExplantion.GetComponent<SphereCollider>().enabled = true;
                m_BtnClose.GameObject.SetActive(false);
            }

            // Finds the forms by tag and name and restores the city buttons and the system UI;
            // forms that are absent are simply skipped.
            GameObject[] tempGoList = GameObject.FindGameObjectsWithTag("cForm");
            for (int i = 0; i < tempGoList.Length; i++)
            {
                if (tempGoList[i].name.Equals("cFormCity"))
                {
                    tempGoList[i].GetComponent<UICity>().BtnVisible(true);
                }

                if (tempGoList[i].name.Equals("cFormSystem"))
                {
                    tempGoList[i].GetComponent<UISystem>().Show();
                }
            }
        }

        /// <summary>
        /// Saves the basic player data in the first step, then waits one frame before finishing.
        /// </summary>
        private IEnumerator SaveData()
        {
            CSaveLoadData.SaveBasisData();

            yield return null;
        }
        #endregion

        #region OnDestroy
        /// <summary>
        /// Drops texture references from the portrait and every head icon when the screen is
        /// destroyed.
        /// </summary>
        void OnDestroy()
        {
            if (m_BossPainted != null)
            {
                m_BossPainted.Texture = null;
            }

            if (m_IllustrationsItemList != null)
            {
                for (int i = 0; i < m_IllustrationsItemList.Count; i++)
                {
                    for (int j = 0; j < m_IllustrationsItemList[i].m_HeadIconList.Count; j++)
                    {
                        m_IllustrationsItemList[i].m_HeadIconList[j].Texture = null;
                    }
                }
            }
        }
        #endregion

        void Update()
        {

        }
    }
}
