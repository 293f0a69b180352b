/*
 * Drives a test scroll list and a centring strip. Awake finds the wrap content, scroll view and
 * the second wrap content by object name, then sets the item count to 2. SetNum decides whether
 * UIWrapContent recycles children or simply hides the surplus. The test button adds one item and
 * starts a coroutine that scrolls the view until its y position reaches a target derived from
 * itemNum. The left and right buttons centre the strip on one of five fixed children, wrapping
 * around at either end.
 */
using UnityEngine;
using System.Collections;

namespace OBRERIX.CW.UI
{
    public class UITestScrollView : UILayer
    {
        GameObject goUIWrapContent;
        UIWrapContent UIwc;
        UIScrollView UIsv;
        UICenterOnChild UIsc;

        private Control m_Button;
        private Control m_BtnTest;

        private Control m_BtnRight;
        private Control m_BtnLeft;

        GameObject goScrollView;
        GameObject goNextTemp;

        /// <summary>
        /// Fixed children "01" to "05" of UIWrapContent2 that the left and right buttons cycle
        /// through.
        /// </summary>
        Transform[] tfNext = new Transform[5];

        /// <summary>
        /// Index into tfNext, kept within 0 to 4 by MoveGridOnClick.
        /// </summary>
        int nCurIdx = 0;

        int itemNum = 0;
        /// <summary>
        /// Number of child rows under UIWrapContent, read once in Awake.
        /// </summary>
        int childCount;

        bool bMove = false;

        protected override void Awake()
        {
            // The objects are found by global name, so these names must exist and be unique in the
            // scene before Awake runs.
            goUIWrapContent = GameObject.Find("UIWrapContent");
            childCount = goUIWrapContent.transform.childCount;

            UIwc = goUIWrapContent.GetComponent<UIWrapContent>();
            UIwc.onInitializeItem = OnInitScrollItem;

            // With maxIndex 0 and a negative minIndex from SetNum, real indices run from 0
            // downward.
            UIwc.maxIndex = 0;

            goScrollView = GameObject.Find("ScrollView");
            UIsv = goScrollView.GetComponent<UIScrollView>();
            UIsv.disableDragIfFits = true;
            UIsv.restrictWithinPanel = true;
            


            GameObject goUIWrapContent2 = GameObject.Find("UIWrapContent2");
            UIsc = goUIWrapContent2.GetComponent<UICenterOnChild>();
            tfNext[0] = goUIWrapContent2.transform.FindChild("01");
            tfNext[1] = goUIWrapContent2.transform.FindChild("02");
            tfNext[2] = goUIWrapContent2.transform.FindChild("03");
            tfNext[3] = goUIWrapContent2.transform.FindChild("04");
            tfNext[4] = goUIWrapContent2.transform.FindChild("05");


            // Runs before base.Awake, so the list is sized before the controls are bound.
            SetNum(2);

            base.Awake();
        }

        // Use this for initialization
        void Start()
        {
        }

        void Update()
        {
        }

        /// <summary>
        /// Binds the four buttons by object name and attaches their click handlers.
        /// </summary>
        protected override void AssignControl(Transform sender)
        {
            switch (sender.name)
            {
                case "sButton":
                    m_Button = (Control)sender;
                    m_Button.OnClick += OnClickButton;
                    break;
                case "BtnTest":
                    m_BtnTest = (Control)sender;
                    m_BtnTest.OnClick += OnClickTestButton;
                    break;

                case "BtnRight":
                    m_BtnRight = (Control)sender;
                    m_BtnRight.OnClick += OnClickRightButton;
                    break;
                case "BtnLeft":
                    m_BtnLeft = (Control)sender;
                    m_BtnLeft.OnClick += OnClickLeftButton;
                    break;
            }
        }

        void OnInitScrollItem(GameObject go, int wrapIndex, int realIndex)
        {
            // Real indices are 0 or negative, so the label counts up from 1, e.g. realIndex 0
            // shows 1 and realIndex -1 shows 2.
            int nShowIndex = -realIndex + 1;
            UILabel uiLabel = go.transform.FindChild("Label").GetComponent<UILabel>();
            uiLabel.text = nShowIndex.ToString();
        }

        void OnClickButton(GameObject go)
        {
            // The label is a sibling of the clicked button, so it is looked up through the parent.
            GameObject goBtnItem = go.transform.parent.gameObject;
            UILabel uiLabel = goBtnItem.transform.FindChild("Label").GetComponent<UILabel>();
            Debug.Log(uiLabel.text);
        }

        void OnClickRightButton(GameObject go)
        {
            MoveGridOnClick(1);
        }
        void OnClickLeftButton(GameObject go)
        {
            MoveGridOnClick(-1);
        }

        void MoveGridOnClick(int n)
        {
            // Steps through the five strip children and wraps: stepping right from 4 gives 0 and
            // stepping left from 0 gives 4.
            nCurIdx += n;
            if (nCurIdx >= 5)
                nCurIdx = 0;
            else if (nCurIdx < 0)
                nCurIdx = 4;

            UIsc.CenterOn(tfNext[nCurIdx]);
        }

        void SetNum(int itemNum)
        {
            this.itemNum = itemNum;
            // For n items the index range is -(n-1) to 0, e.g. n = 2 gives -1 to 0, which shows
            // labels 1 and 2.
            UIwc.minIndex = -((this.itemNum)-1);
            // If the rows already present can hold every item, wrapping is turned off and rows
            // beyond itemNum are hidden; otherwise wrapping is turned on and every row is active
            // for recycling.
            if (itemNum <= childCount)
            {
                UIwc.enabled = false;

                for (int i = 0; i < childCount; i++)
                {
                    Transform childTf = goUIWrapContent.transform.GetChild(i);
                    if (i >= itemNum)
                    {
                        childTf.gameObject.SetActive(false);
                    }
                    else
                    {
                        childTf.gameObject.SetActive(true);
                    }
                    
                }
            }
            else
            {
                UIwc.enabled = true;

                for (int i = 0; i < childCount; i++)
                {
                    Transform childTf = goUIWrapContent.transform.GetChild(i);
                    childTf.gameObject.SetActive(true);
                }
            }
        }

        void OnClickTestButton(GameObject go)
        {
            // Adds one item and then scrolls toward the end of the list.
            int nTemp = itemNum + 1;
            SetNum(nTemp);
            ScrollToLast();

        }

        public void ScrollToLast()
        {
            StartCoroutine(coScrollTalkWnd3(-2.5f));
        }

        public IEnumerator coScrollTalkWnd3(float fSpeed)
        {
            // Saves the restrict setting so it can be restored once the scroll finishes.
            bool bOrgRestrictWithinPanel = UIsv.restrictWithinPanel;

            // Drag momentum is off while the view is moved by code and comes back 0.5 s after the
            // target is reached.
            UIsv.dragEffect = UIScrollView.DragEffect.None;

            // Scrolls until y reaches (itemNum - 3) * 100 + 60, e.g. itemNum 5 gives 260; yielding
            // 1 resumes on the next frame, so it scrolls once per frame.
            while (goScrollView.transform.localPosition.y < (itemNum-3) * 100 + 60)
            {
            Vector3 vv = goScrollView.transform.localPosition;
            Debug.Log(vv.y.ToString() + " " + ((itemNum - 3) * 100 + 60).ToString());
                UIsv.restrictWithinPanel = true;
                UIsv.Scroll(fSpeed);
                yield return 1;
            }

            yield return new WaitForSeconds(0.5f);
        
            UIsv.dragEffect = UIScrollView.DragEffect.MomentumAndSpring;

            UIsv.restrictWithinPanel = bOrgRestrictWithinPanel;
        }

        public IEnumerator coScrollTalkWnd2(float fSpeed)
        {
            // Same loop without changing the drag effect or the restrict setting.
            while (goScrollView.transform.localPosition.y < (itemNum - 3) * 100 + 60)
            {
                Vector3 vv = goScrollView.transform.localPosition;
                Debug.Log(vv.y.ToString() + " " + ((itemNum - 3) * 100 + 60).ToString());
                UIsv.Scroll(fSpeed);
                yield return 1;
            }
        }

        public IEnumerator coScrollTalkWnd(float fSpeed)
        {
            // Same loop as the previous coroutine, with the same target y.
            while (goScrollView.transform.localPosition.y < (itemNum - 3) * 100 + 60)
            {
                Vector3 vv = goScrollView.transform.localPosition;
                Debug.Log(vv.y.ToString() + " " + ((itemNum - 3) * 100 + 60).ToString());
                
                UIsv.Scroll(fSpeed);
                yield return 1;
            }
        }
    }
}
