/*
 * Drives the story screen shown around a stage. Show hands the stage's opening text or a pending
 * boss-kill event to the movie-event interface. MovieEventShowEnd then either moves straight to
 * the clearing screen or shows the closing story with a chapter illustration. In the closing-story
 * case, clicks on the base image first let the scroll run, then skip it, then leave for the
 * clearing screen. The controls are bound by child name in AssignControl, which must run before
 * Show or the group fields are still null.
 */
using UnityEngine;
using System.Collections.Generic;
using OBRERIX.CW.UI;
using OBRERIX;

namespace OBRERIX.CW.UI
{
    public class UIAside : UILayer
    {
        Control m_Group;
        Control m_EndGruop;
        Control m_LabelEnd;
        Control m_LabelStory;
        Control m_BaseImage;
        Control m_CharacterImage;

        List<string> m_strMsgList;
        int m_iIndex = 0;
        int m_iWordIndex = 0;
        string m_strMsg;
        float m_fStartTime;
        bool m_bShowWord = false;
        bool m_bEnd = false;

        protected override void Awake()
        {
            m_strMsgList = new List<string>();
            base.Awake();
        }

        void Start()
        {
            Show(0);
        }
        
        /// <summary>
        /// Children whose names match none of these cases are ignored; the base image is the only
        /// control that gets a click handler.
        /// </summary>
        protected override void AssignControl(Transform sender)
        {
            switch (sender.name)
            {
                case "Group":
                    m_Group = sender;
                    break;
                case "EndGruop":
                    m_EndGruop = sender;
                    break;
                case "BaseImage":
                    m_BaseImage = sender;
                    m_BaseImage.OnClick += OnClickBaseImage;
                    break;
                case "LabelEnd":
                    m_LabelEnd = sender;
                    break;
                case "LabelStory":
                    m_LabelStory = sender;
                    break;
                case "CharacterImage":
                    m_CharacterImage = sender;
                    break;
            }
        }

        /// <summary>
        /// Counts clicks on the base image while the closing story scrolls; it is reset only when
        /// that story starts.
        /// </summary>
        int m_iTouchCount;
        public void Show(int iType)
        {
            // The group is made visible before the movie interface lookup, so it stays active even
            // when that lookup fails and the method returns early.
            m_Group.GameObject.SetActive(true);
            // In test mode the test stage ID overwrites the global stage ID, and the later stage
            // lookups in this class read that global value.
            if (PlayerStatus.m_Instance.m_bTest) // 測試chapter
            {
                GameGlobal.m_iStageID = PlayerStatus.m_Instance.m_iTestStageID;
            }
            StageDataNode tStageData = Game.StageData.GetStageDataNode(GameGlobal.m_iStageID);
            UIMovieEvent ui = Game.UI.Get<UIMovieEvent>();
            if (ui == null)
            {
                Debug.LogError("缺少劇情演出介面cFormMovieElement");
                return;
            }

            // Type 0 plays the stage's opening message in mode 0; any other type plays the stored
            // boss-kill event in mode 2 and clears it so it cannot play twice.
            if (iType == 0)
            {
                ui.show(tStageData.m_strBeforeMsg, 0);
            }
            else
            {
                ui.show(GameGlobal.m_sKillBossMovieEventID, 2);
                GameGlobal.m_sKillBossMovieEventID = string.Empty;
            }
        }

        public void MovieEventShowEnd()
        {
            StageDataNode tStageData = Game.StageData.GetStageDataNode(GameGlobal.m_iStageID);
            // With no closing text, the clearing screen opens right away; if no clearing interface
            // is found, nothing changes and the group stays visible.
            if (tStageData.m_strAfterMsg.Equals(string.Empty))
            {
                if (Game.UI.Get<UIClearing>() != null)
                {
                    GameGlobal.m_bBoss = false;
                    GameGlobal.m_bBossWaitTalk = false;
                    m_Group.GameObject.SetActive(false);
                    Game.UI.Get<UIClearing>().Show();
                }

            }
            else
            {
                GameGlobal.m_bWin = true;
                m_EndGruop.GameObject.SetActive(true);
                m_LabelStory.Text = tStageData.m_strAfterMsg;
                m_LabelStory.GetComponent<TweenPosition>().Play();
                m_iTouchCount = 0;
                // The chapter ID divided by 100 picks the illustration; for example chapter 305
                // gives 3 and "IC003", while any result other than 2, 3 or 4 falls back to
                // "IC001".
                int iTempChapterID = GameGlobal.m_iChapterID / 100;
                string sTexName = "IC001";
                if (iTempChapterID == 2)
                {
                    sTexName = "IC002";
                }
                else if (iTempChapterID == 3)
                {
                    sTexName = "IC003";
                }
                else if (iTempChapterID == 4)
                {
                    sTexName = "IC004";
                }
                else
                {
                    sTexName = "IC001";
                }
                
                Texture obj = Game.AssetBundle.Load("Illusion", sTexName) as Texture;
                // If the texture cannot be loaded, the character image keeps whatever texture it
                // had; otherwise it is resized to the texture's own pixel size.
                if (obj != null)
                {
                    UITexture bg = m_CharacterImage.GetComponent<UITexture>();
                    bg.mainTexture = obj;
                    bg.width = obj.width;
                    bg.height = obj.height;
                }
            }
        }

        public void PlayAniEnd()
        {
            
        }

        public void PlayLabelEnd()
        {
            m_LabelEnd.GameObject.SetActive(true);
            m_bEnd = true;
        }

        private void OnClickBaseImage(GameObject go)
        {
            // Before the end state, the first two clicks only count; the third stops the tween,
            // snaps the label to the tween's end position and enters the end state.
            if (m_bEnd == false)
            {
                if (m_iTouchCount < 2)
                {
                    ++m_iTouchCount;
                }
                else
                {
                    m_LabelStory.GetComponent<TweenPosition>().enabled = false;
                    m_LabelStory.GameObject.transform.localPosition = m_LabelStory.GetComponent<TweenPosition>().to;
                    m_LabelEnd.GameObject.SetActive(true);
                    m_bEnd = true;
                }
            }
            else
            {
                // Once ended, a click closes this group and opens the clearing screen.
                if (Game.UI.Get<UIClearing>() != null)
                {
                    GameGlobal.m_bBoss = false;
                    m_Group.GameObject.SetActive(false);
                    Game.UI.Get<UIClearing>().Show();
                }
            }
        }

        void OnDestroy()
        {
            m_CharacterImage.Texture = null;
        }
    }
}
