/*
 * Runs a dialogue panel that shows one TalkGroupNode page at a time with a typewriter effect. Show
 * hides the other cForm panels, picks the talk group and calls SetTalkMsg for its first node.
 * SetTalkMsg fills the name plate and the two head textures and starts the reveal, which Update
 * advances one character every 0.30 s. Clicks on Background either complete the current line or
 * move to the next node. After the last node a click saves NPC talk data and then either restores
 * panels according to m_TalkType or opens a store, sell or build panel from the node's event
 * fields.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace OBRERIX.CW.UI
{
    public class UITalk : UILayer
    {
        //----------------------------------------------
        private Control m_Group;
        private Control m_NextPage;
                
        /// <summary>
        /// Shows the growing substring of m_strMsg; its AudioSource is played once per revealed
        /// character.
        /// </summary>
        private Control m_LabelTalk;

        private Control m_Background;
        
        private Control m_LabelNameLeft;
        private Control m_NameBaseLeft;

        private Control m_LabelNameRight;
        private Control m_NameBaseRight;

        private Control m_BtnSkip;

        private Control m_TalkHead1;
        private Control m_TalkHead2;
        //----------------------------------------------
        private TalkGroupNode m_TalkGroupNode = null;

        /// <summary>
        /// Index of the current node in m_TalkGroupNode.m_TalkNodeList; it is reset to 0 by Show
        /// and again after the last node is closed.
        /// </summary>
        private int m_iIndex      = 0;
        /// <summary>
        /// Number of characters of m_strMsg currently shown; it is used as the Substring length, so
        /// 1 means the first character only.
        /// </summary>
        private int m_iWordIndex  = 0;
        private int m_iCount      = 0;
        private string m_strMsg;
        /// <summary>
        /// Time at which the reveal is forced to finish; 0 means no finish is scheduled, and Update
        /// tests for that explicitly.
        /// </summary>
        private float m_fOverTime = 0f;
        /// <summary>
        /// Time of the last revealed character, used to pace the next one 0.30 s later.
        /// </summary>
        private float m_fStartTime = 0f;
        /// <summary>
        /// True while Update should keep revealing characters; it is cleared when the full line is
        /// shown, either by timing or by a click.
        /// </summary>
        private bool m_bShowWord  = false;
        //----------------------------------------------
        private int m_TalkType = -1;
        /// <summary>
        /// Name plate width before the per-character term is added; see the width formula in
        /// SetTalkMsg.
        /// </summary>
        private int m_iBaseWidth = 155;
        //----------------------------------------------
        private int m_iID = 0;
        //---------------------------------------------
        protected override void Awake()
        {
            // Clears the group before the base Awake runs, so a stale node never drives
            // SetTalkMsg.
            m_TalkGroupNode = null;
            base.Awake();
            //----------------------------------------------
        }
        //----------------------------------------------
        void Start()
        {
            // Resets every reveal field, so the first Show starts from node 0 with no reveal
            // pending.
            m_iIndex      = 0;
            m_iWordIndex  = 0;
            m_fOverTime   = 0;
            m_fStartTime  = 0;
            m_iCount      = 0;
            m_TalkType    = -1;
            m_bShowWord   = false;
            m_iBaseWidth  = 155;
        }
        //---------------------------------------------
        protected override void AssignControl(Transform sender)
        {
            // Binds child controls by their object name; names that match no case are ignored.
            switch (sender.name)
            {
                case "Group":
                    m_Group = (Control)sender;
                    break;

                case "NextPage":
                    m_NextPage = (Control)sender;
                    break;

                case "LabelTalk":
                    m_LabelTalk = ((Control)sender);
                    break;

                //---------------------------------------------
                case "Background":
                    m_Background = (Control)sender;
                    // Only the Background is clickable, so all paging and line completion goes
                    // through BackgroundOnClick.
                    m_Background.OnClick += BackgroundOnClick;
                    break;

                case "LabelNameLeft":
                    m_LabelNameLeft = (Control)sender;
                    break;

                case "NameBaseLeft":
                    m_NameBaseLeft = (Control)sender;
                    break;

                case "LabelNameRight":
                    m_LabelNameRight = (Control)sender;
                    break;

                case "NameBaseRight":
                    m_NameBaseRight = (Control)sender;
                    break;

                case "BtnSkip":
                    m_BtnSkip = (Control)sender;
                    break;

                case "TalkHead1":
                    m_TalkHead1 = (Control)sender;
                    break;

                case "TalkHead2":
                    m_TalkHead2 = (Control)sender;
                    break;
            }
        }
        //---------------------------------------------
        public void Show(int iMsgID, int iType, int iID, int iFristID)
        {
            // Kept for OpenUI, which looks up the NPC's store by this ID.
            m_iID = iID;
            m_TalkType = iType;

            // Any type other than 0 marks a drama; type 2 clears this flag again when its last
            // node closes.
            if (m_TalkType != 0)
            { GameGlobal.m_bDrama = true; }
            //-----------------------------------------
            GameObject goPlayer = GameObject.FindWithTag("Player");
            if (goPlayer != null)
            { goPlayer.GetComponent<HeroControl>().StopAllAnimation(); }
            else
            { Debug.LogError("抓不到主角"); }

            // Hides the control and system panels for every talk type, and the city panel only for
            // type 0; SetUIVisible later shows them again by the same type.
            GameObject[] goCForms = GameObject.FindGameObjectsWithTag("cForm");

            for (int i = 0; i < goCForms.Length; i++)
            {
                if (goCForms[i].name.Equals("cFormControl"))
                { goCForms[i].GetComponent<UIControl>().Hide(); }

                if (goCForms[i].name.Equals("cFormCity") && m_TalkType == 0)
                { goCForms[i].GetComponent<UICity>().Hide(); }

                if (goCForms[i].name.Equals("cFormSystem"))
                { goCForms[i].GetComponent<UISystem>().Hide(); }
            }
            //-----------------------------------------
            m_Group.GameObject.SetActive(true);
            m_iIndex = 0;
            // With no first-talk ID, iMsgID is used directly; otherwise the first-talk group
            // replaces it only while CheckFristTalk returns true for the current NPC name.
            if (iFristID == 0)
            { m_TalkGroupNode = Game.TalkData.GetTalkGroupNode(iMsgID); }
            else
            {
                if (PlayerStatus.m_Instance.CheckFristTalk(GameGlobal.m_strNpcName))
                { m_TalkGroupNode = Game.TalkData.GetTalkGroupNode(iFristID); }
                else
                { m_TalkGroupNode = Game.TalkData.GetTalkGroupNode(iMsgID); }
            }
            //-----------------------------------------
            if (m_TalkGroupNode == null)
            {
                // With no group, the panel is hidden again and SetTalkMsg is skipped, but the
                // panels hidden above stay hidden.
                Debug.LogError("沒對話資料 " + iMsgID + " OR " + iFristID);
                m_Group.GameObject.SetActive(false);
                return;            
            }
            //-----------------------------------------
            SetTalkMsg();
            //-----------------------------------------
        }
        //---------------------------------------------
        public void SetTalkMsg()
        {
            // The next-page marker stays hidden until the line is fully shown, when NextPageCheck
            // decides it.
            m_NextPage.GameObject.SetActive(false);
            //-----------------------------------------
            string strName = m_TalkGroupNode.m_TalkNodeList[m_iIndex].m_strName;
            
            // An empty name means the player speaks: the current character ID picks a key from 4
            // to 7 in string table 11, and any other ID keeps key 0.
            if (strName.Equals(string.Empty))
            {
                int iNameKey = 0;
                if (PlayerStatus.m_Instance.m_strUseCharID.Equals("C001"))
                { iNameKey = 4; }
                else if (PlayerStatus.m_Instance.m_strUseCharID.Equals("C002"))
                { iNameKey = 5; }
                else if (PlayerStatus.m_Instance.m_strUseCharID.Equals("C003"))
                { iNameKey = 6; }
                else if (PlayerStatus.m_Instance.m_strUseCharID.Equals("C004"))
                { iNameKey = 7; }
                
                strName = Game.StringData.GetString(11, iNameKey);
            }
            
            if (m_TalkGroupNode.m_TalkNodeList[m_iIndex].m_iNameAlignMent == 0)
            {
                m_LabelNameLeft.Text = strName;
                // The plate widens by 29 per character beyond two, e.g. a 4-character name gives
                // 155 + 29 * 2 = 213, and a 1-character name gives 126.
                m_NameBaseLeft.GetComponent<UISprite>().width = m_iBaseWidth + 29 * (m_LabelNameLeft.Text.Length - 2);
                m_LabelNameLeft.GameObject.SetActive(true);
                m_NameBaseLeft.GameObject.SetActive(true);
                m_LabelNameRight.GameObject.SetActive(false);
                m_NameBaseRight.GameObject.SetActive(false);
            }
            else
            {
                m_LabelNameRight.Text = strName;
                m_NameBaseRight.GetComponent<UISprite>().width = m_iBaseWidth + 29 * (m_LabelNameRight.Text.Length - 2);
                m_LabelNameLeft.GameObject.SetActive(false);
                m_NameBaseLeft.GameObject.SetActive(false);
                m_LabelNameRight.GameObject.SetActive(true);
                m_NameBaseRight.GameObject.SetActive(true);
            }
            //-----------------------------------------
            if (!m_TalkGroupNode.m_TalkNodeList[m_iIndex].m_strCharacterID.Equals("0"))
            {

            }
            //-----------------------------------------
            if (!m_TalkGroupNode.m_TalkNodeList[m_iIndex].m_strVoiceID.Equals("0"))
            {

            }
            //-----------------------------------------
            if (!m_TalkGroupNode.m_TalkNodeList[m_iIndex].m_strAudioID.Equals("0"))
            {

            }
            //-----------------------------------------
            if (m_TalkGroupNode.m_TalkNodeList[m_iIndex].m_strTexture1_ID.Equals("0"))
            { m_TalkHead1.GameObject.SetActive(false); }
            else
            {
                // Head pictures load from the TalkPic bundle by ID; "0" means no head, and a
                // failed load hides the head as well.
                Texture texture = Game.AssetBundle.Load("TalkPic", 
                    m_TalkGroupNode.m_TalkNodeList[m_iIndex].m_strTexture1_ID) as Texture;

                if (texture == null)
                {
                    Debug.LogError("抓不到頭像圖");
                    m_TalkHead1.GameObject.SetActive(false);
                }
                else
                {
                    m_TalkHead1.GameObject.SetActive(true);

                    UITexture uitexture = m_TalkHead1.GetComponent<UITexture>();
                    uitexture.mainTexture = texture;
                    uitexture.height = texture.height;
                    uitexture.width = texture.width;
                    // A Black value of 0 tints the head to 35% grey, e.g. for the speaker who is
                    // not talking; any other value shows it untinted.
                    if (m_TalkGroupNode.m_TalkNodeList[m_iIndex].m_iTexture1_Black == 0)
                    { uitexture.color = new Color(0.35f, 0.35f, 0.35f); }
                    else
                    { uitexture.color = Color.white; }
                }
            }
            //-----------------------------------------
            if (m_TalkGroupNode.m_TalkNodeList[m_iIndex].m_strTexture2_ID.Equals("0"))
            { m_TalkHead2.GameObject.SetActive(false); }
            else
            {
                Texture texture = Game.AssetBundle.Load("TalkPic",
                    m_TalkGroupNode.m_TalkNodeList[m_iIndex].m_strTexture2_ID) as Texture;


                if (texture == null)
                {
                    Debug.LogError("抓不到頭像圖");
                    m_TalkHead2.GameObject.SetActive(false);
                }
                else
                {
                    m_TalkHead2.GameObject.SetActive(true);

                    UITexture uitexture = m_TalkHead2.GetComponent<UITexture>();
                    uitexture.mainTexture = texture;
                    uitexture.height = texture.height;
                    uitexture.width = texture.width;

                    if (m_TalkGroupNode.m_TalkNodeList[m_iIndex].m_iTexture2_Black == 0)
                    { uitexture.color = new Color(0.35f, 0.35f, 0.35f); }
                    else
                    { uitexture.color = Color.white; }
                }
            }
            //-----------------------------------------
            m_strMsg = m_TalkGroupNode.m_TalkNodeList[m_iIndex].m_strMsg;
            //-----------------------------------------
            m_iWordIndex = 0;
            // The reveal starts at one character, so m_strMsg needs at least one character for the
            // Substring below.
            m_fOverTime  = 0.0f;
            m_iWordIndex++;
            m_LabelTalk.Text = m_strMsg.Substring(0, m_iWordIndex);                       // 印出第一個字
            m_LabelTalk.GetComponent<AudioSource>().Play();
            // Starts the 0.30 s pacing clock that Update compares against.
            m_fStartTime = Time.time;
            m_bShowWord = true;
            //-----------------------------------------
        }
        //---------------------------------------------
        private void NextPageCheck()
        {
            // The marker shows only when more pages follow, e.g. with 3 nodes index 1 shows it and
            // index 2 hides it; a single node never shows it.
            if (m_TalkGroupNode.m_TalkNodeList.Count > 1 &&
                m_iIndex != m_TalkGroupNode.m_TalkNodeList.Count - 1)
            {
                m_NextPage.GameObject.SetActive(true);
            }
            else
            {
                m_NextPage.GameObject.SetActive(false);
            }
        }
        //---------------------------------------------
        private void BackgroundOnClick(GameObject go)
        {
            // First click on a line still being typed completes it instead of paging.
            if (!string.IsNullOrEmpty(m_strMsg))       // 文字待打出
            {
                if (!m_LabelTalk.Text.Equals(m_strMsg))
                {
                    m_iCount = m_strMsg.Length - m_LabelTalk.Text.Length;
                    // Showing the whole string stops Update's reveal and clears its timers, the
                    // same end state that Update reaches by timing.
                    m_LabelTalk.Text = m_strMsg;
                    m_bShowWord = false;         // 判斷一次打一個字
                    //---------------------------------
                    m_iWordIndex = 0;
                    m_fOverTime  = 0.0f;
                    //---------------------------------
                    NextPageCheck();
                    return;
                }
            }
            //-----------------------------------------
            if (m_iIndex < m_TalkGroupNode.m_TalkNodeList.Count - 1)
            {
                // Advances to the next node and restarts the reveal for it.
                m_iIndex++;
                SetTalkMsg();
            }
            else
            {
                //------------------
                PlayerStatus.m_Instance.m_bNpcTalk = false;
                //------------------
                m_Group.GameObject.SetActive(false);
                //---------------
                StartCoroutine(SaveData());
                //---------------  
                if (m_TalkGroupNode.m_TalkNodeList[m_iIndex].m_iEventType == 0)
                {
                    // Event type 0 returns to play: panels are restored by talk type, and types 0
                    // and 2 hand control back to the player.
                    SetUIVisible();
                    if (m_TalkType == 0)
                    { GameGlobal.m_bUncontrollable = false; }
                    else if (m_TalkType == 1) { }

                    else if (m_TalkType == 2)
                    {
                        // Type 2 also ends the drama flag set in Show and refreshes boss data on
                        // the control panel.
                        GameGlobal.m_bDrama = false;
                        GameGlobal.m_bUncontrollable = false;
                        Game.UI.Get<UIControl>().SetBossData();
                    }
                }
                else if (m_TalkGroupNode.m_TalkNodeList[m_iIndex].m_iEventType == 1)
                { OpenUI(m_TalkGroupNode.m_TalkNodeList[m_iIndex].m_iEventValue); }

                // Resetting here means the next Show or click starts again at the first node.
                m_iIndex = 0;
            }
                      
        }
        //----------------------------
        IEnumerator SaveData()
        {
            // The save runs inside a coroutine and then yields a single frame; the coroutine ends
            // after that frame.
            CSaveLoadData.SaveNPCTalkData();
            yield return null;
        }
        //---------------------------------------------
        private void OpenUI(int iType)
        {   //進入商店頁面
            // Scans every cForm panel and opens the one matching iType: 1 is the store, 2 is sell
            // and 3 is build.
            GameObject[] goCForms = GameObject.FindGameObjectsWithTag("cForm");
            for (int i = 0; i < goCForms.Length; i++)
            {
                //-----------------------------------------
                if (iType == 1 && goCForms[i].name.Equals("cFormStore"))
                {
                    // A store ID of 0 logs an error and returns at once, which also skips showing
                    // the city panel for any later forms in the scan.
                    int iStoreID = Game.NpcData.GetNpcStoreByID(m_iID);
                    if (iStoreID == 0) { Debug.LogError("抓不到商店資料"); return; }

                    goCForms[i].GetComponent<UIStore>().Show(iStoreID);
                }
                //-----------------------------------------
                if (iType == 2 && goCForms[i].name.Equals("cFormSell"))
                { goCForms[i].GetComponent<UISell>().Show(); }
                if (iType == 3 && goCForms[i].name.Equals("cFormBuild"))
                { goCForms[i].GetComponent<UIBuilding>().Show(); }

                // The city panel is shown for every iType, with its buttons hidden.
                if (goCForms[i].name.Equals("cFormCity"))
                {
                    goCForms[i].GetComponent<UICity>().Show();
                    goCForms[i].GetComponent<UICity>().BtnVisible(false);
                }
                //-----------------------------------------
            }
            //---------------------------------------------
        }
        //---------------------------
        private void SetUIVisible()
        {   // 所有UI可見
            // Reverses the hiding done in Show for the same m_TalkType; type 1 has no panels to
            // restore and resumes the drama base instead.
            GameObject[] goCForms = GameObject.FindGameObjectsWithTag("cForm");
            for (int i = 0; i < goCForms.Length; i++)
            {
                if (m_TalkType == 0)
                {
                    if (goCForms[i].name.Equals("cFormControl"))
                    { goCForms[i].GetComponent<UIControl>().Show(); }

                    if (goCForms[i].name.Equals("cFormCity"))
                    { goCForms[i].GetComponent<UICity>().Show(); }

                    if (goCForms[i].name.Equals("cFormSystem"))
                    { goCForms[i].GetComponent<UISystem>().Show(); }
                }
                else if (m_TalkType == 1)
                {
                    if (goCForms[i].name.Equals("cFormDrama"))
                    { goCForms[i].GetComponent<UIDrama>().PlayBase(); }
                }
                else if (m_TalkType == 2)
                {
                    if (goCForms[i].name.Equals("cFormControl"))
                    { goCForms[i].GetComponent<UIControl>().Show(); }

                    if (goCForms[i].name.Equals("cFormSystem"))
                    { goCForms[i].GetComponent<UISystem>().Show(); }
                }
            }
            //---------------------------
        }
        //---------------------------
        void OnDestroy()
        {
            // Drops the head textures when the panel is destroyed.
            m_TalkHead1.Texture = null;
            m_TalkHead2.Texture = null;
        }
        //---------------------------
        void Update()
        {
            // Reveal loop, e.g. for "Hi!": "H" is shown by SetTalkMsg, then "Hi" at +0.3 s and
            // "Hi!" at +0.6 s; at +0.9 s the index reaches 4, which is past length 3, so a finish
            // time is set and the next frame shows the full text and runs NextPageCheck.
            if (m_bShowWord)
            {
                // The nonzero test matters because 0 means no finish is scheduled; without it
                // every frame would end the reveal at once.
                if (Time.time >= m_fOverTime && m_fOverTime != 0)
                {
                    m_LabelTalk.Text = m_strMsg;
                    m_bShowWord = false;         // 判斷一次打一個字
                    //---------------------------------
                    m_iWordIndex = 0;
                    m_fOverTime  = 0.0f;
                    //---------------------------------
                    NextPageCheck();
                }
                else if (Time.time - m_fStartTime >= 0.30)
                {
                    // Pacing uses the time of the last step, so a long frame still reveals only
                    // one character per step.
                    m_fStartTime = Time.time;               // 印字時間
                    m_iWordIndex++;                         // 用算的找下一個字
                    // Passing the end schedules the finish for the current time instead of calling
                    // Substring with too large a length.
                    if (m_iWordIndex > m_strMsg.Length)
                    { m_fOverTime = Time.time; }
                    else
                    {
                        m_LabelTalk.Text = m_strMsg.Substring(0, m_iWordIndex);
                        m_LabelTalk.GetComponent<AudioSource>().Play();
                    }
                }
            }
        }
    }
}
