/*
 * Shows a loading screen, then loads a scene half a second later. show sets the target scene,
 * random tip text and start times. Update animates a 0 to 3 dot label every half second, calls
 * Game.LoadScene once after the delay and draws the bar from the shared GameGlobal.m_iPos
 * percentage. OnLevelWasLoaded stops the updates.
 */
using UnityEngine;

namespace OBRERIX.CW.UI
{
    public class UILoading : UILayer
    {
        private Control m_LoadBar;
        private Control m_LabelWord;
        private Control m_Group;
        private Control m_LabelMsg;
        private int m_iIndex;
        private float m_fOldTime;
        private float m_fStartTime;
        private bool m_bStart;
        private bool m_bDelay;
        private string m_strMsg;

        private string m_strName;

        public SkeletonAnimation m_aniScarecrow;

        private bool m_bShow;

        protected override void Awake()
        {
            base.Awake();
            // Set after base.Awake so Update stays idle until show is called.
            m_bShow = false;
        }

        void Start()
        {
            // The dot animation takes substrings of length 0 to 3 from this, so it must hold at
            // least three characters and be set before the first show.
            m_strMsg = "‧‧‧";
        }

        protected override void AssignControl(Transform sender)
        {
            switch (sender.name)
            {
                #region 背景群組
                case "Group":
                    m_Group = sender;
                    break;
                case "LoadBar":
                    {
                        m_LoadBar = sender;
                        break;
                    }
                case "LabelWord":
                    {
                        m_LabelWord = sender;
                        break;
                    }
                case "LabelMsg":
                    m_LabelMsg = sender;
                    break;
                #endregion
            }
        }

        public void show(string strName)
        {
            // The upper bound is exclusive for integer Random.Range, so one of the UIWord strings
            // 3000 to 3011 is picked.
            int iIndex = UnityEngine.Random.Range(3000, 3012);
            m_LabelMsg.Text = Game.StringData.GetString((int)eTextFile.UIWord, iIndex);
            m_LoadBar.GetComponent<UISprite>().fillAmount = 0f;
            // Shared progress value read as a percentage by Update; it is reset here so the bar
            // starts empty.
            GameGlobal.m_iPos = 0;
            m_Group.GameObject.SetActive(true);
            m_bStart = true;
            m_bDelay = true;
            m_fOldTime = Time.time;
            m_fStartTime = Time.time;
            m_iIndex = 0;
            string str = m_strMsg.Substring(0, m_iIndex);
            m_LabelWord.Text = str;
            m_strName = strName;
            m_bShow = true;
        }

        void Update()
        {
            if (!m_bShow)
            {
                return;
            }

            if (m_bStart)
            {
                if ((Time.time - m_fOldTime) > 0.5f)
                {
                    m_fOldTime = Time.time;
                    // Counts 0, 1, 2, 3 and back to 0, giving a label of zero to three dots that
                    // changes every half second.
                    m_iIndex = (m_iIndex + 1) > 3 ? 0 : (m_iIndex + 1);
                    string str = m_strMsg.Substring(0, m_iIndex);
                    m_LabelWord.Text = str;
                }
            }

            if (m_bDelay)
            {
                // Clearing m_bDelay before the load call means the scene load starts only once per
                // show.
                if ((Time.time - m_fStartTime) > 0.5f)
                {
                    m_bDelay = false;
                    Game.LoadScene(m_strName);
                }
            }

            // m_iPos is treated as 0 to 100, so 45 fills the bar to 0.45.
            m_LoadBar.GetComponent<UISprite>().fillAmount = GameGlobal.m_iPos / 100f;
        }

        void OnLevelWasLoaded()
        {
            m_bShow = false;
        }

        void OnDestroy()
        {
            // Hands the scarecrow animation to GameGlobal as this loader is destroyed.
            GameGlobal.m_aniScarecrow = this.m_aniScarecrow;
        }
    }
}
