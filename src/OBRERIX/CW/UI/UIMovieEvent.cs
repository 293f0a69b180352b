/*
 * Plays scripted story events as a UI layer. A command runner, reached through
 * Game.MovieEventCommand, calls the public Run* methods one at a time. Each one sets up fade
 * overlays, a typewriter dialogue box, actors and effects spawned under a MovieActors root, a
 * cutscene camera or music. Most Run* methods hand control back at once by calling
 * Game.MovieEventCommand.Next(); fades, slides, timed waits and dialogue call it later from a
 * tween finish handler, a coroutine or a click. RunSceneSwitch opens a scene by hiding gameplay
 * and the HUD, and closes it by restoring them and calling EndShow. m_iTriggerType, set in show,
 * decides which objects are hidden and restored and what cleanup EndShow does.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using OBRERIX.CW;
using Spine;
using System.Linq;

namespace OBRERIX.CW.UI
{
    /// <summary>
    /// 劇情事件系統解說：先由UIMove的 CheckMovieEvent 檢查題言中是否有要解劇情事件，若有的話就顯示出此UIMovieEvent Form，
    /// 透過Game.cs的AfterInit走到 Game.MovieEventCommand.Init() ，而Game.cs中的Update不餵Command指令，
    /// Movie->Start，去讀取劇情事件指令檔，Movie->Awake，週期去餵下一項命令直編劇情事件指令檔讀完。
    /// </summary>
    public class UIMovieEvent : UILayer
    {
        /// <summary>
        /// Raised as the last step of EndShow, after the trigger-specific cleanup and after
        /// GameGlobal.m_bPlayMovie is cleared, so subscribers see the event as already finished.
        /// </summary>
        public event Action onEndMovie;

        #region 控件宣告
        private Control m_TalkGroup; //對話弭窗
        private Control m_NextPage; //下頁按鍵
        private Control m_LabelTalk; //對話內容
        private Control m_Background; //背景
        private Control m_LabelNameLeft; //左邊角色真實姓名
        private Control m_NameBaseLeft; //左邊角色名稱底圖
        private Control m_LabelNameRight; //右邊角色真實姓名
        private Control m_NameBaseRight;//右邊角色名稱底圖
        private Control m_BtnSkip; //略過按鈕
        private Control m_BackgroundAudio; //劇情背景音樂
        private Control m_BlackGroup; //黑幕控件群組
        private Control m_LabelBlackWord; //黑幕的字
        private Control m_TextureBlack; //黑幕背景圖
        private Control m_TextureBlackEnter; //黑幕淡入圖
        private Control m_TextureBlackExit; //黑幕淡出圖
        private Control m_FadeInOutTextureGroup;//淡入出的圖片群組(全螢幕)
        private Control m_TextureLoad; //淡入出的材質圖
        private Control m_MovieTextureGroup;//開出入圖片群組
        private Control m_MovieTexture;//開出入的材質圖(Home框框內的圖)
        private Control m_MovieSpriteBlackScreen;//開出入的黑幕背景圖(Home框框外的圖)
        private Control m_MovieTextureLoad;//開出入的材質圖只能放在此(力量3的符號)
        private Control m_PointLeft; //大監獄在開時，左邊的視角框框
        private Control m_PointRight; //大監獄在開時，右邊的視角框框
        private Control m_PointTop; //大監獄在開時，上面的視角框框
        private Control m_PointDown; //大監獄在開時，下面的視角框框
        private Control m_TextureLeft; //左邊頭像
        private Control m_TextureRight; //右邊頭像
        #endregion
        #region OneShot Tween事件紀錄
        /// <summary>
        /// Created once in Awake and kept as fields so the same delegate instances can be added to
        /// and removed from a tweener's finish list. Each fade registers one of the pair and
        /// removes the other, so a tween calls only the handler chosen by its latest run.
        /// </summary>
        private EventDelegate m_TweenOnFinishEventNotClose;
        private EventDelegate m_TweenOnFinishEventClose;
        #endregion

        /// <summary>
        /// Loaded by RunStartDialogue and null until then. BackgroundOnClick and
        /// UpdateNextPageCheck read its line list, so they rely on a dialogue having been started
        /// first.
        /// </summary>
        private TalkGroupNode m_TalkGroupNode; //檔講群組節點

        /// <summary>
        /// Index into m_TalkGroupNode.m_TalkNodeList. RunStartDialogue resets it to 0, and each
        /// click after a finished line raises it by one until it reaches Count - 1.
        /// </summary>
        private int m_iIndex; //目前對話在群組內的位置
        /// <summary>
        /// Number of characters of m_strMsg shown so far by the typewriter. SetTalkMsg increments
        /// it without resetting it, so it relies on Update or a click having put it back to 0 when
        /// the previous line finished.
        /// </summary>
        private int m_iWordIndex; //目前對話文字的位置
        /// <summary>
        /// Set by a click that cuts a line short, to the count of characters that had not yet
        /// appeared; for a 10-character line clicked while 4 are showing it becomes 6.
        /// </summary>
        private int m_iCount; //打字機的字
        private string m_strMsg; //對話訊息
        /// <summary>
        /// Time at which the typewriter is forced to finish. 0 means not yet set, which is why
        /// Update checks it against 0 before comparing it with Time.time.
        /// </summary>
        private float m_fOverTime; //對話打字機結束時間
        private float m_fStartTime; //對話打字機起始時間
        /// <summary>
        /// True while Update is still revealing m_strMsg; cleared once the whole line is on screen,
        /// either by Update or by a click.
        /// </summary>
        private bool m_bShowWord; //是否顯示文字中
        public int m_iTalkType;//對話樣式，-1為預設，0為一般長方形版，1為米娜精力計算器
        /// <summary>
        /// EndShow branches on this value and also handles 4, logging any other value as an error.
        /// A value of 0 also changes which gameplay objects are hidden and restored; see
        /// GetHideGameObjects and HideGameObjects.
        /// </summary>
        public int m_iTriggerType; //劇情啟動的類別，0：進場，1：節奏點，2邊走邊救難頁，3：序章
        private int m_iBaseWidth; //兩邊底圖的基本大小
        private int m_iID; //目前的對話ID
        /// <summary>
        /// Seconds between typewriter characters. With the 0.1 set in Start, a 20-character line
        /// takes about 2 seconds to appear.
        /// </summary>
        private float m_fShowWordTick;

        private AudioSource m_LabelTalkAudioSource;
        private GameObject m_MainCamera;

        private MECommand m_MECommand;
        private List<GameObject> m_MovieEventSceneList;
        /// <summary>
        /// Gameplay objects that HideGameObjects deactivated, kept so ShowGameObjects can turn the
        /// same objects back on; emptied after each restore.
        /// </summary>
        private List<GameObject> m_GameMainObjList = new List<GameObject>();

        /// <summary>
        /// Local position of the sky plane under the main camera. RunSceneSwitch saves it when it
        /// moves the sky under the cutscene camera and reuses it when it moves the sky back.
        /// </summary>
        private Vector3 m_MainCameraSkyPos = Vector3.zero;

        private GameObject m_MovieActors;
        /// <summary>
        /// ID of the scene opened by RunSceneSwitch. It is empty while no scene is open, and then
        /// the skip button does nothing.
        /// </summary>
        private string m_PlaySceneID = string.Empty;

        /// <summary>
        /// Original layer of every sky object moved to FormLayer22 when a scene opens, so the close
        /// branch of RunSceneSwitch can put each one back.
        /// </summary>
        private Dictionary<GameObject, int> m_TempSkyLayer = new Dictionary<GameObject, int>();

        /// <summary>
        /// Where ShowGameObjectsMovePos places objects tagged Player. Vector3.zero is read as "no
        /// position given", so this path can never place a player exactly at the origin.
        /// </summary>
        public Vector3 m_PlayerPos = Vector3.zero;

        private AudioSource m_BossPointAudioSource;
        /// <summary>
        /// RunSceneSwitch reads this value: 0 keeps the main camera object active and only turns
        /// off its Camera and AudioListener, while any other value deactivates the whole object.
        /// </summary>
        private int m_iAudioType; //-1:沒有, 0:Avatar, 1:AB音效

        /*********************************** 導出 ***********************************/
        public void SetMovieEventCommand(MECommand meCommand)
        {
            // Stored for BackgroundOnClick, which advances the script after the last dialogue line
            // only when this command's runtime type is exactly MECommandDialogue.
            Debug.Log("Set MECommand:" + meCommand.ToString());
            m_MECommand = meCommand;
        }

        private static Dictionary<string, int> mt;

        /*********************************** 繼承 ***********************************/
        protected override void Awake()
        {
            // Camera.main returns the first enabled camera tagged MainCamera. It is cached here
            // because RunSceneSwitch later disables that camera, and Camera.main would then no
            // longer find it.
            m_MainCamera = Camera.main.gameObject;
            m_TweenOnFinishEventNotClose = new EventDelegate(OnExitBlackModeNotClose);
            m_TweenOnFinishEventClose = new EventDelegate(OnExitBlackMode);
            // FindGameObjectsWithTag returns only active objects, so only scenes active at load
            // are gathered here. Each is hidden together with any child named BossPoint, so
            // nothing shows until RunSceneSwitch opens it; GetScene adds scenes loaded later.
            GameObject[] gameObjects = GameObject.FindGameObjectsWithTag(GameTagEnum.MovieEventScene.ToString());
            if (gameObjects.Length > 0)
            {
                for (int i = 0; i < gameObjects.Length; i++)
                {
                    Transform trs = gameObjects[i].transform.FindChild("BossPoint");
                    if (null != trs)
                    {
                        trs.gameObject.SetActive(false);
                    }
                    gameObjects[i].SetActive(false);
                }
                m_MovieEventSceneList = gameObjects.ToList();
            }
            else
                m_MovieEventSceneList = new List<GameObject>();
            // A MovieActors root that already exists in the scene is reused and hidden. If none
            // exists, GetMovieActors instantiates one on first use.
            m_MovieActors = GameObject.Find("MovieActors");
            if (null != m_MovieActors)
            {
                m_MovieActors.SetActive(false);
            }
            // Every transform under the active object named Background is moved to FormLayer22,
            // the same layer given to spawned actors, effects and scenes.
            GameObject go = GameObject.Find("Background");
            if (go != null)
            {
                Transform[] transs = go.transform.GetComponentsInChildren<Transform>();
                foreach (Transform trs in transs)
                {
                    trs.gameObject.layer = (int)FormLayerEnum.FormLayer22;
                }
            }

            m_TalkGroupNode = null;
            base.Awake();
        }
        /// <summary>
        /// Puts the typewriter and dialogue state into an idle starting point, and sets the
        /// per-character tick and the base width of the name plate that SetTalkMsg uses.
        /// </summary>
        void Start()
        {
            m_iIndex = 0;
            m_iWordIndex = 0;
            m_iCount = 0;
            m_strMsg = string.Empty;
            m_fOverTime = 0;
            m_fStartTime = 0;
            m_bShowWord = false;
            // 對話樣式，-1為預設，0為一般長方形版，1為米娜精力計算器
            m_iTalkType = -1;
            //兩邊底圖的基本大小
            m_iBaseWidth = 155;
            //目前的對話ID
            m_iID = 0;
            m_fShowWordTick = 0.1f;
        }
        /// <summary>
        /// Runs the typewriter. While m_bShowWord is set, it shows one more character of m_strMsg
        /// every m_fShowWordTick seconds and plays the label's audio for each one. For "Hello",
        /// SetTalkMsg shows "H" at time t, then "He" appears at t+0.1 and "Hello" at t+0.4. At
        /// t+0.5 the index becomes 6, past the length, so m_fOverTime is set; on the next frame the
        /// full text is written, the state is reset and the next-page arrow is updated.
        /// </summary>
        void Update()
        {
            if (m_bShowWord)
            {
                // This is the branch that finishes the line. The m_fOverTime != 0 test keeps a
                // cleared timer from finishing a new line at once.
                if ((Time.time >= m_fOverTime) && (m_fOverTime != 0))
                {
                    m_LabelTalk.Text = m_strMsg;
                    m_bShowWord = false;
                    m_iWordIndex = 0;
                    m_fOverTime = 0;
                    //沒看完就跳過，檢查是否仍需顯示下頁按鍵
                    UpdateNextPageCheck();
                }
                else
                {
                    // Time is measured from the last character, not from the start of the line, so
                    // a long frame adds just one character instead of catching up on several.
                    if (Time.time - m_fStartTime >= m_fShowWordTick)
                    {
                        m_fStartTime = Time.time;
                        m_iWordIndex++;
                        if (m_iWordIndex > m_strMsg.Length)
                        {
                            m_fOverTime = Time.time;
                        }
                        else
                        {
                            m_LabelTalk.Text = m_strMsg.Substring(0, m_iWordIndex);
                            if (null != m_LabelTalkAudioSource)
                            {
                                m_LabelTalkAudioSource.Play();
                            }
                        }
                    }
                }
            }
        }
        void FixedUpdate()
        {
        }
        /// <summary>
        /// Receives a child control and keeps a reference to it when its GameObject name is one of
        /// those listed, and hooks clicks on Background and BtnSkip. The Run* methods assume every
        /// one of these fields has been assigned.
        /// </summary>
        protected override void AssignControl(Transform sender)
        {
            switch (sender.name)
            {
                case "TalkGroup":
                    m_TalkGroup = (Control)sender;
                    break;
                case "LabelTalk":
                    m_LabelTalk = (Control)sender;
                    // The typewriter plays this AudioSource for each revealed character; Update
                    // checks it for null before playing.
                    m_LabelTalkAudioSource = m_LabelTalk.GameObject.GetComponent<AudioSource>();
                    break;
                case "NextPage":
                    m_NextPage = (Control)sender;
                    break;
                case "Background":
                    m_Background = (Control)sender;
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
                    m_BtnSkip.OnClick += BtnSkipOnClick;
                    break;
                case "BackgroundAudio":
                    m_BackgroundAudio = (Control)sender;
                    break;
                case "BlackGroup":
                    m_BlackGroup = (Control)sender;
                    break;
                case "LabelBlackWord":
                    m_LabelBlackWord = (Control)sender;
                    break;
                case "TextureBlack":
                    m_TextureBlack = (Control)sender;
                    break;
                case "TextureBlackEnter":
                    m_TextureBlackEnter = (Control)sender;
                    break;
                case "TextureBlackExit":
                    m_TextureBlackExit = (Control)sender;
                    break;
                case "FadeInOutTextureGroup":
                    m_FadeInOutTextureGroup = (Control)sender;
                    break;
                case "TextureLoad":
                    m_TextureLoad = (Control)sender;
                    break;

                case "MovieTextureGroup":
                    m_MovieTextureGroup = (Control)sender;
                    break;
                case "MovieTexture":
                    m_MovieTexture = (Control)sender;
                    break;
                case "MovieSpriteBlackScreen":
                    m_MovieSpriteBlackScreen = (Control)sender;
                    break;
                case "PointLeft":
                    m_PointLeft = (Control)sender;
                    break;
                case "PointRight":
                    m_PointRight = (Control)sender;
                    break;
                case "PointTop":
                    m_PointTop = (Control)sender;
                    break;
                case "PointDown":
                    m_PointDown = (Control)sender;
                    break;
                case "MovieTextureLoad":
                    m_MovieTextureLoad = (Control)sender;
                    break;

                // The portrait controls are looked up by the names TalkHead1 and TalkHead2 and
                // stored as the left and right textures.
                case "TalkHead1":
                    m_TextureLeft = (Control)sender;
                    break;
                case "TalkHead2":
                    m_TextureRight = (Control)sender;
                    break;
            }
        }
        /*********************************** 自定義 ***********************************/
        public void show(string sMovieEventID, int iTriggerType) //延用之前未加音樂類型
        {
            // Starts an event. It stores the trigger type and sets GameGlobal.m_bPlayMovie before
            // asking the command runner to show the event. An empty ID, "0", or a false return
            // from Game.MovieEventCommand.Show ends the event straight away; for trigger 0 the
            // objects from GetHideGameObjects are first turned back on. This overload keeps
            // whatever audio source and audio type an earlier call left behind.
            m_iTriggerType = iTriggerType;
            GameGlobal.m_bPlayMovie = true;
            if (string.IsNullOrEmpty(sMovieEventID) || "0" == sMovieEventID || !Game.MovieEventCommand.Show(sMovieEventID))
            {
                if (m_iTriggerType == 0)
                {
                    ShowGameObjects();
                }
                EndShow();
            }
        }

        /// <summary>
        /// 邊走邊救人呼叫的show
        /// </summary>
        /// <param name="sMovieEventID"></param>
        /// <param name="iTriggerType"></param>
        /// <param name="_AudioSource"></param>
        /// <param name="iAudioType"></param>
        public void show(string sMovieEventID, int iTriggerType, AudioSource _AudioSource, int iAudioType)
        {
            // Stores the audio source and audio type that EndShow and RunSceneSwitch use, then
            // starts the event. Both values stay in place for later calls of the two-argument
            // show.
            m_iAudioType = iAudioType;
            m_BossPointAudioSource = _AudioSource;
            show(sMovieEventID, iTriggerType);
        }

        /// <summary>
        /// Ends an event. It runs the cleanup for the current m_iTriggerType, hides the skip
        /// button, clears GameGlobal.m_bPlayMovie, runs one extra check for one particular event ID
        /// and finally raises onEndMovie. RunSceneSwitch calls it when a scene closes, and show
        /// calls it when an event cannot start.
        /// </summary>
        public void EndShow()
        {
            if (m_iTriggerType == 0)
            {
                // Trigger 0: when a player object exists it runs the city check on its
                // HeroControl, then asks UIMove to show its first scene.
                if (PlayerStatus.m_Instance.m_goPlayer != null)
                {
                    PlayerStatus.m_Instance.m_goPlayer.GetComponent<HeroControl>().CheckInOutCity();
                }
                else
                {
                    Debug.LogError("m_goPlayer==null,m_strUseCharID:" + PlayerStatus.m_Instance.m_strUseCharID);
                }
                Game.UI.Get<UIMove>().ShowFristScene();
            }
            else if (m_iTriggerType == 1)
            {
                // Trigger 1: clears GameGlobal.m_bUncontrollable and turns the stored audio source
                // back on. It silences the main camera's AudioSource, which RunSceneSwitch sets to
                // 1 when m_iAudioType is 0, then calls BossPoint.OnEndTalk.
                GameGlobal.m_bUncontrollable = false;
                if (null != m_BossPointAudioSource)
                {
                    m_BossPointAudioSource.enabled = true;
                }
                if (null != m_MainCamera)
                {
                    m_MainCamera.GetComponent<AudioSource>().volume = 0;
                }
                BossPoint.OnEndTalk();
            }
            else if (m_iTriggerType == 2)
            {
                // Trigger 2: tells UIAside the event ended when that form exists, and turns the
                // stored audio source off rather than on.
                if (null != Game.UI.Get<UIAside>())
                {
                    Game.UI.Get<UIAside>().MovieEventShowEnd();
                }
                if (null != m_BossPointAudioSource)
                {
                    m_BossPointAudioSource.enabled = false;
                }
            }
            else if (m_iTriggerType == 3)
            {
                GameGlobal.m_bUncontrollable = false;
            }

            else if (m_iTriggerType == 4)
            {
                // Trigger 4 repeats trigger 1 apart from the BossPoint call. For one specific
                // event ID it also loads BGM012 from SoundPack onto the stored source, restarting
                // playback only when a different clip was set.
                GameGlobal.m_bUncontrollable = false;

                if (null != m_BossPointAudioSource)
                {
                    m_BossPointAudioSource.enabled = true;
                }

                if (null != m_MainCamera)
                {
                    m_MainCamera.GetComponent<AudioSource>().volume = 0;
                }
                string ss = Game.MovieEventCommand.GetMovieEventID();
                if (ss == "711190")
                {
                    AudioClip audioClip = Game.AssetBundle.Load("SoundPack", "BGM012") as AudioClip;
                    if (null != audioClip)
                    {
                        AudioSource audioSource = m_BossPointAudioSource.GetComponent<AudioSource>();
                        if (null != audioSource && audioSource.clip != audioClip)
                        {
                            audioSource.clip = audioClip;
                            audioSource.Play();
                        }
                    }
                }
            }
            else
            {
                Debug.LogError("錯誤的 m_iTriggerType:" + m_iTriggerType);
            }
            // These final steps run for every trigger type, including an unrecognised one.
            m_BtnSkip.GameObject.SetActive(false);
            GameGlobal.m_bPlayMovie = false;

            //開倉庫
            string sID1 = Game.MovieEventCommand.GetMovieEventID();
            if (sID1 == "100002")
            {
                PlayerStatus.m_Instance.BuildingOpenCheck();
            }
            if (onEndMovie != null)
                onEndMovie();
        }
        /// <summary>
        /// Chooses which objects count as hidden gameplay objects. For trigger 0 it builds a fresh
        /// list on each call from the UIMove objects named Scene_01 plus the player and
        /// hidden-player objects. For any other trigger it returns m_GameMainObjList itself, the
        /// live list HideGameObjects filled, so the caller's Clear also empties that list.
        /// </summary>
        public List<GameObject> GetHideGameObjects()
        {
            if (m_iTriggerType == 0)
            {
                List<GameObject> hList = new List<GameObject>();
                UIMove uiMove = Game.UI.Get<UIMove>();
                if (null != uiMove)
                {
                    GameObject[] gos = uiMove.m_gos;
                    if (null != gos && gos.Length > 0)
                    {
                        for (int i = 0; i < gos.Length; i++)
                        {
                            if (gos[i].name.Equals("Scene_01"))
                            {
                                hList.Add(gos[i]);
                            }
                        }
                    }
                }
                if (null != PlayerStatus.m_Instance.m_goPlayer)
                {
                    hList.Add(PlayerStatus.m_Instance.m_goPlayer);
                }
                if (null != PlayerStatus.m_Instance.m_goHidePlayer)
                {
                    hList.Add(PlayerStatus.m_Instance.m_goHidePlayer);
                }
                return hList;
            }
            else
            {
                return m_GameMainObjList;
            }
        }
        /// <summary>
        /// Reactivates the hidden objects, first moving any object tagged Player to m_PlayerPos
        /// when that value is non-zero. It then empties m_GameMainObjList, so a second call has
        /// nothing to restore for triggers other than 0.
        /// </summary>
        public void ShowGameObjectsMovePos()
        {
            List<GameObject> hList = GetHideGameObjects();
            if (hList.Count <= 0)
            {
                return;
            }
            for (int i = 0; i < hList.Count; i++)
            {
                if (hList[i].CompareTag("Player"))
                {
                    if (m_PlayerPos != Vector3.zero)
                    {
                        hList[i].transform.localPosition = m_PlayerPos;
                    }
                }
                hList[i].SetActive(true);
            }
            m_GameMainObjList.Clear();
        }
        /// <summary>
        /// Works like ShowGameObjectsMovePos without moving the player. show uses it for trigger 0,
        /// and RunSceneSwitch uses it when a scene closes.
        /// </summary>
        public void ShowGameObjects()
        {
            List<GameObject> hList = GetHideGameObjects();
            if (hList.Count <= 0)
            {
                return;
            }
            for (int i = 0; i < hList.Count; i++)
            {
                hList[i].SetActive(true);
            }
            m_GameMainObjList.Clear();
        }
        /// <summary>
        /// Trigger 0 returns at once; restoring for that type relies on the list GetHideGameObjects
        /// rebuilds. For other triggers, every active object tagged Player, HidePlayer, Scene or
        /// MonsterGroup is turned off and recorded. FindGameObjectsWithTag does not return objects
        /// that were already inactive, so they are not recorded and are not turned on by the
        /// restore.
        /// </summary>
        public void HideGameObjects()
        {
            if (m_iTriggerType == 0)
            {
                return;
            }
            // Cleared first so that only the objects hidden by this call are restored later.
            m_GameMainObjList.Clear();
            string[] removes = new string[] { "Player", "HidePlayer", "Scene", "MonsterGroup" };
            for (int i = 0; i < removes.Length; i++)
            {
                GameObject[] hObj = GameObject.FindGameObjectsWithTag(removes[i]);
                for (int j = 0; j < hObj.Length; j++)
                {
                    hObj[j].SetActive(false);
                    m_GameMainObjList.Add(hObj[j]);
                }
            }
        }
        /*********************************** 觸發式 ***********************************/
        private void BackgroundOnClick(GameObject go)
        {
            // Handles a click on the dialogue background. While the typewriter is running, the
            // click completes the line at once and records in m_iCount how many characters were
            // skipped. Once the line is complete, a click shows the next line of the group. On the
            // last line it calls Game.MovieEventCommand.Next() if the current command is an
            // MECommandDialogue. That branch reads m_TalkGroupNode, so it relies on
            // RunStartDialogue having loaded a group.
            if (!string.IsNullOrEmpty(m_strMsg) && !m_LabelTalk.Text.Equals(m_strMsg))
            {
                m_iCount = m_strMsg.Length - m_LabelTalk.Text.Length;
                m_LabelTalk.Text = m_strMsg;
                m_bShowWord = false;
                m_iWordIndex = 0;
                m_fOverTime = 0;
                UpdateNextPageCheck();
            }
            else
            {
                // With 3 lines, clicks at indices 0 and 1 each show the next line. At index 2,
                // which equals Count - 1, the click goes to the command runner instead.
                if (m_iIndex < (m_TalkGroupNode.m_TalkNodeList.Count - 1))
                {
                    m_iIndex++;
                    SetTalkMsg();
                }
                else if (m_MECommand.GetType() == typeof(MECommandDialogue))
                {
                    m_bShowWord = false;
                    Game.MovieEventCommand.Next();
                }
            }
        }

        /// <summary>
        /// Handles the skip button that RunReplaySkip shows; clicks are ignored while no scene is
        /// open. Otherwise it hides itself, tells the event data node to skip and starts a
        /// two-second black fade-out whose finish hides the black group. It also closes the
        /// dialogue box, hides the slide and fade layers and closes the scene through
        /// RunSceneSwitch, which restores gameplay and calls EndShow. RunExitDialogueMode,
        /// RunSceneSwitch and the fade's finish handler each call Game.MovieEventCommand.Next().
        /// </summary>
        private void BtnSkipOnClick(GameObject go)
        {
            if (string.Empty == m_PlaySceneID)
            {
                return;
            }
            m_BtnSkip.GameObject.SetActive(false);
            MovieEventDataNode meDataNode = Game.MovieEventCommand.GetMovieEventDataNode();
            if (null != meDataNode)
            {
                meDataNode.Skip();
            }
            //黑幕漸変
            RunExitBlackMode(2, new Color(0, 0, 0), false);
            //運行對話模式
            RunExitDialogueMode();
            //Close入滑動視窗
            if (m_MovieTextureGroup.GameObject.activeInHierarchy)
            {
                m_MovieTextureGroup.GameObject.SetActive(false);
            }
            //Close淡入出圖層
            m_FadeInOutTextureGroup.GameObject.SetActive(false);

            RunSceneSwitch(m_PlaySceneID, false);
        }
        /*********************************** 命令式 ***********************************/
        public void RunEnterBlackMode(float fTime, Color color, bool bOnFinishNotClose)
        {
            #region 黑幕
            // Runs the fade-in overlay. It shows the black group with only the enter texture
            // visible and tints that texture with the RGB of color while keeping the sprite's
            // current alpha. It restarts the tween with a length of fTime seconds and registers
            // one finish handler. When bOnFinishNotClose is true the handler only advances the
            // script; otherwise it also hides the black group. The script does not advance until
            // the tween finishes.
            m_BlackGroup.GameObject.SetActive(true);
            m_TextureBlackEnter.GameObject.SetActive(true);
            UISprite uiSprite = m_TextureBlackEnter.GameObject.GetComponent<UISprite>();
            if (null != uiSprite)
            {
                uiSprite.color = new Color(color.r, color.g, color.b, uiSprite.color.a);
            }
            UITweener uiTweener = m_TextureBlackEnter.GameObject.GetComponent<UITweener>();
            uiTweener.duration = fTime;
            uiTweener.ResetToBeginning();
            uiTweener.enabled = true;
            if (bOnFinishNotClose)
            {
                uiTweener.AddOnFinished(m_TweenOnFinishEventNotClose);
                uiTweener.RemoveOnFinished(m_TweenOnFinishEventClose);
            }
            else
            {
                uiTweener.AddOnFinished(m_TweenOnFinishEventClose);
                uiTweener.RemoveOnFinished(m_TweenOnFinishEventNotClose);
            }
            m_TextureBlackExit.GameObject.SetActive(false);
            m_TextureBlack.GameObject.SetActive(false);
            m_LabelBlackWord.GameObject.SetActive(false);
            #endregion
        }
        /// <summary>
        /// Mirrors RunEnterBlackMode using the exit texture. It reuses the same pair of finish
        /// handlers, so entering and exiting follow one rule for whether the black group stays
        /// open.
        /// </summary>
        public void RunExitBlackMode(float fTime, Color color, bool bOnFinishNotClose)
        {
            #region 黑幕
            m_BlackGroup.GameObject.SetActive(true);
            m_TextureBlackExit.GameObject.SetActive(true);
            UISprite uiSprite = m_TextureBlackExit.GameObject.GetComponent<UISprite>();
            if (null != uiSprite)
            {
                uiSprite.color = new Color(color.r, color.g, color.b, uiSprite.color.a);
            }
            UITweener uiTweener = m_TextureBlackExit.GameObject.GetComponent<UITweener>();
            uiTweener.duration = fTime;
            uiTweener.ResetToBeginning();
            uiTweener.enabled = true;
            if (bOnFinishNotClose)
            {
                uiTweener.AddOnFinished(m_TweenOnFinishEventNotClose);
                uiTweener.RemoveOnFinished(m_TweenOnFinishEventClose);
            }
            else
            {
                uiTweener.AddOnFinished(m_TweenOnFinishEventClose);
                uiTweener.RemoveOnFinished(m_TweenOnFinishEventNotClose);
            }
            m_TextureBlackEnter.GameObject.SetActive(false);
            m_TextureBlack.GameObject.SetActive(false);
            m_LabelBlackWord.GameObject.SetActive(false);
            #endregion
        }
        /// <summary>
        /// Shows a black screen with a line of text. When both iMsgType and iMsgID are non-zero,
        /// the text comes from Game.StringData, aligned left for 1, right for 2 and centred for
        /// anything else; if either is zero a single space is shown. The background tween restarts
        /// only when fTime is above 0, but its finish handler is registered either way. The text's
        /// own tween always restarts with fTime.
        /// </summary>
        public void RunBlackModeWord(int iMsgType, int iMsgID, float fTime, bool bOnFinishNotClose, Color color, int iLabelWordAlignment)
        {
            #region 黑幕
            m_BlackGroup.GameObject.SetActive(true);
            m_TextureBlack.GameObject.SetActive(true);
            m_LabelBlackWord.GameObject.SetActive(true);
            UISprite uiSprite = m_TextureBlack.GameObject.GetComponent<UISprite>();
            if (null != uiSprite)
            {
                uiSprite.color = new Color(color.r, color.g, color.b, uiSprite.color.a);
            }
            if (iMsgType != 0 && iMsgID != 0)
            {
                m_LabelBlackWord.Text = Game.StringData.GetString(iMsgType, iMsgID);
                if (iLabelWordAlignment == 1) { m_LabelBlackWord.GetComponent<UILabel>().alignment = NGUIText.Alignment.Left; }
                else if (iLabelWordAlignment == 2)  { m_LabelBlackWord.GetComponent<UILabel>().alignment = NGUIText.Alignment.Right; }
                else { m_LabelBlackWord.GetComponent<UILabel>().alignment = NGUIText.Alignment.Center; }
            }
            else
            {
                m_LabelBlackWord.Text = " ";
            }
            UITweener uiTweener = m_TextureBlack.GameObject.GetComponent<UITweener>();
            if (fTime > 0)
            {
                uiTweener.duration = fTime;
                uiTweener.ResetToBeginning();
                uiTweener.enabled = true;
            }
            if (bOnFinishNotClose)
            {
                uiTweener.AddOnFinished(m_TweenOnFinishEventNotClose);
                uiTweener.RemoveOnFinished(m_TweenOnFinishEventClose);
            }
            else
            {
                uiTweener.AddOnFinished(m_TweenOnFinishEventClose);
                uiTweener.RemoveOnFinished(m_TweenOnFinishEventNotClose);
            }
            uiTweener = m_LabelBlackWord.GameObject.GetComponent<UITweener>();
            uiTweener.duration = fTime;
            uiTweener.ResetToBeginning();
            uiTweener.enabled = true;
            m_TextureBlackEnter.GameObject.SetActive(false);
            m_TextureBlackExit.GameObject.SetActive(false);
            #endregion
        }
        /// <summary>
        /// Fades in a full-screen picture. It loads sFile from sBundleFolder, sizes the texture to
        /// its pixel size, tints it while keeping its alpha and restarts its tween with fTime
        /// seconds. OnTextureLoadEnd hides this group and advances. If the asset cannot be loaded,
        /// Next is called at once with the group still active.
        /// </summary>
        public void RunTextureEnter(string sBundleFolder, string sFile, float fTime, Color color)
        {
            #region 淡入出圖層
            m_FadeInOutTextureGroup.GameObject.SetActive(true);
            Texture2D texture = Game.AssetBundle.Load(sBundleFolder, sFile) as Texture2D;
            if (null != texture)
            {
                m_TextureLoad.GameObject.SetActive(true);
                UITexture uiTexture = m_TextureLoad.GameObject.GetComponent<UITexture>();
                uiTexture.mainTexture = texture;
                uiTexture.width = texture.width;
                uiTexture.height = texture.height;
                #region debug code
                Debug.Log("uvRect.height:" + uiTexture.uvRect.height + " uvRect.width:" + uiTexture.uvRect.width);

                Debug.Log("Screen.width:" + Screen.width + " Screen.height:" + Screen.height);
                // Debug-only figures that convert the screen to the root's virtual units. With a
                // 1920x1080 screen and an activeHeight of 720, f_ppu is 720 / 1080 ≈ 0.667, so iw
                // = ceil(1280) = 1280 and ih = 720. The results are only logged.
                UIRoot uiRoot = GameObject.FindObjectOfType<UIRoot>();
                if (null != uiRoot)
                {
                    Debug.Log("root.activeHeight:" + uiRoot.activeHeight);
                    float f_ppu = (float)(uiRoot.activeHeight) / Screen.height;
                    int iw = Mathf.CeilToInt(Screen.width * f_ppu);
                    int ih = Mathf.CeilToInt(Screen.height * f_ppu);
                    Debug.Log("iw:" + iw + " ih:" + ih);

                }
                Debug.Log("uiTexture.width:" + uiTexture.width + " uiTexture.height:" + uiTexture.height);
                Debug.Log("uiTexture.mainTexture.width:" + uiTexture.mainTexture.width + " uiTexture.mainTexture.height:" + uiTexture.mainTexture.height);
                Debug.Log("texture.width:" + texture.width + " texture.height:" + texture.height);
                #endregion
                uiTexture.color = new Color(color.r, color.g, color.b, uiTexture.color.a);
                UITweener uiTweener = m_TextureLoad.GameObject.GetComponent<UITweener>();
                uiTweener.duration = fTime;
                uiTweener.ResetToBeginning();
                uiTweener.enabled = true;
            }
            else
            {
                Game.MovieEventCommand.Next();
                return;
            }
            #endregion
        }
        /// <summary>
        /// Slides a picture into the letterbox group, or a black screen when either asset name is
        /// empty. With a picture, the tween starts just past the chosen screen edge (0 left, 1
        /// right, 2 top, 3 bottom). It ends at the centre (0) or flush against an edge (1 left, 2
        /// right, 3 top, 4 bottom). Any other value leaves that end of the tween as it was set by
        /// an earlier run. Next is not called here.
        /// </summary>
        public void RunTextureMoveIn(string sBundleFolder, string sFile, int iMoveMethod, int iMoveAlign, float fTime, float fDelayTime)
        {
            Debug.LogWarning("sBundleFolder:" + sBundleFolder + " sFile:" + sFile + " iMoveMethod:" + iMoveMethod + " iMoveAlign:" + iMoveAlign + " fTime:" + fTime + " fDelayTime:" + fDelayTime);
            Debug.LogWarning("(float)Screen.width:" + (float)Screen.width + " (float)Screen.Height:" + (float)Screen.height);
            #region 淡入出滑動圖層
            //open入滑動圖層
            m_MovieTextureGroup.GameObject.SetActive(true);
            TweenPosition tp;
            float texWidth = 0, texHeight = 0;
            if (sBundleFolder != string.Empty && sFile != string.Empty)
            {
                #region 有原圖資料
                Texture2D texture = Game.AssetBundle.Load(sBundleFolder, sFile) as Texture2D;
                if (null != texture)
                {
                    //init tex
                    UITexture uiTexture = m_MovieTextureLoad.GameObject.GetComponent<UITexture>();
                    uiTexture.mainTexture = texture;
                    uiTexture.width = texture.width;
                    uiTexture.height = texture.height;
                    // The half sizes use integer division before becoming float, so a
                    // 401-pixel-wide picture gives 200. If the texture fails to load, both stay 0
                    // while the previous texture stays on screen.
                    texWidth = uiTexture.width / 2;
                    texHeight = uiTexture.height / 2;
                }
                //show tex
                m_MovieTexture.GameObject.SetActive(true);
                m_MovieTextureLoad.GameObject.SetActive(true);
                m_MovieSpriteBlackScreen.GameObject.SetActive(false);
                //move
                float w = Screen.width / 2f;
                float h = Screen.height / 2f;
                tp = m_MovieTexture.GameObject.GetComponent<TweenPosition>();
                switch (iMoveMethod)
                {
                    case 0://左
                        tp.from.x = -(w + texWidth);
                        tp.from.y = 0;
                        break;
                    case 1://右
                        tp.from.x = (w + texWidth);
                        tp.from.y = 0;
                        break;
                    case 2://上
                        tp.from.y = (h + texHeight);
                        tp.from.x = 0;
                        break;
                    case 3://下
                        tp.from.y = -(h + texHeight);
                        tp.from.x = 0;
                        break;
                    default:
                        break;
                }
                switch (iMoveAlign)
                {
                    case 0://置中
                        tp.to.x = 0;
                        tp.to.y = 0;
                        break;
                    case 1://左矯正
                        tp.to.x = -(w - texWidth);
                        tp.to.y = 0;
                        break;
                    case 2://右矯正
                        tp.to.x = (w - texWidth);
                        tp.to.y = 0;
                        break;
                    case 3://上矯正
                        tp.to.x = 0;
                        tp.to.y = (h - texHeight);
                        break;
                    case 4://下矯正
                        tp.to.x = 0;
                        tp.to.y = -(h - texHeight);
                        break;
                    default:
                        break;
                }
                #endregion
            }
            else
            {
                #region 無原圖資料(黑後或原圖)
                //show tex
                m_MovieTexture.GameObject.SetActive(false);
                m_MovieTextureLoad.GameObject.SetActive(false);
                m_MovieSpriteBlackScreen.GameObject.SetActive(true);
                // Without a picture, the black screen starts at the position of the matching
                // PointLeft, PointRight, PointTop or PointDown marker and always ends at the
                // centre.
                tp = m_MovieSpriteBlackScreen.GameObject.GetComponent<TweenPosition>();
                switch (iMoveMethod)
                {
                    case 0://左
                        tp.from.x = (m_PointLeft.GameObject.transform.localPosition.x);
                        tp.from.y = 0;
                        break;
                    case 1://右
                        tp.from.x = (m_PointRight.GameObject.transform.localPosition.x);
                        tp.from.y = 0;
                        break;
                    case 2://上
                        tp.from.y = (m_PointTop.GameObject.transform.localPosition.y);
                        tp.from.x = 0;
                        break;
                    case 3://下
                        tp.from.y = (m_PointDown.GameObject.transform.localPosition.y);
                        tp.from.x = 0;
                        break;
                    default:
                        break;
                }
                tp.to.x = 0;
                tp.to.y = 0;
                #endregion
            }
            // A duration of 0 or less is replaced with 1 second, so the slide always takes some
            // visible time.
            if (fTime <= 0)
            {
                fTime = 1;
            }
            tp.duration = fTime;
            tp.delay = fDelayTime;
            tp.ResetToBeginning();
            tp.enabled = true;
            #endregion
        }
        /// <summary>
        /// Slides the current picture out past the chosen edge, keeping its other coordinate and
        /// using the same half-size offsets as RunTextureMoveIn. If the picture is not showing, the
        /// black screen moves to the matching marker instead. Both branches start from
        /// m_MovieTexture's current local position. An unknown method keeps the previous run's
        /// target, and a non-positive time becomes 1 second.
        /// </summary>
        public void RunTextureMoveOut(int iMoveMethod, float fTime, float fDelayTime)
        {
            Debug.LogWarning("iMoveMethod:" + iMoveMethod + " fTime:" + fTime);
            TweenPosition tp;
            if (m_MovieTextureLoad.GameObject.activeInHierarchy)
            {
                float texWidth, texHeight;
                UITexture uiTexture = m_MovieTextureLoad.GameObject.GetComponent<UITexture>();
                texWidth = uiTexture.width / 2;
                texHeight = uiTexture.height / 2;
                float w = Screen.width / 2f;
                float h = Screen.height / 2f;
                tp = m_MovieTexture.GameObject.GetComponent<TweenPosition>();
                Vector3 pos = m_MovieTexture.GameObject.transform.localPosition;
                tp.from.x = (pos.x);
                tp.from.y = (pos.y);
                switch (iMoveMethod)
                {
                    case 0://左
                        tp.to.x = -(w + texWidth);
                        tp.to.y = (pos.y);
                        break;
                    case 1://右
                        tp.to.x = (w + texWidth);
                        tp.to.y = (pos.y);
                        break;
                    case 2://上
                        tp.to.x = (pos.x);
                        tp.to.y = (h + texHeight);
                        break;
                    case 3://下
                        tp.to.x = (pos.x);
                        tp.to.y = -(h + texHeight);
                        break;
                    default:
                        break;
                }
            }
            else
            {
                tp = m_MovieSpriteBlackScreen.GameObject.GetComponent<TweenPosition>();
                Vector3 pos = m_MovieTexture.GameObject.transform.localPosition;
                tp.from.x = (pos.x);
                tp.from.y = (pos.y);
                switch (iMoveMethod)
                {
                    case 0://左
                        tp.to.x = (m_PointLeft.GameObject.transform.localPosition.x);
                        tp.to.y = 0;
                        break;
                    case 1://右
                        tp.to.x = (m_PointRight.GameObject.transform.localPosition.x);
                        tp.to.y = 0;
                        break;
                    case 2://上
                        tp.to.x = 0;
                        tp.to.y = (m_PointTop.GameObject.transform.localPosition.y);
                        break;
                    case 3://下
                        tp.to.x = 0;
                        tp.to.y = (m_PointDown.GameObject.transform.localPosition.y);
                        break;
                    default:
                        break;
                }
            }
            if (fTime <= 0)
            {
                fTime = 1;
            }
            tp.duration = fTime;
            tp.delay = fDelayTime;
            tp.ResetToBeginning();
            tp.enabled = true;
        }
        /// <summary>
        /// Finish handler for a fade that closes: it hides the whole black group, then advances the
        /// script.
        /// </summary>
        public void OnExitBlackMode()
        {
            m_BlackGroup.GameObject.SetActive(false);
            Debug.LogWarning("OnExitBlackMode");
            Game.MovieEventCommand.Next();
        }
        /// <summary>
        /// Finish handler for a fade that stays open: the black group stays visible into the next
        /// command while the script moves on.
        /// </summary>
        public void OnExitBlackModeNotClose()
        {
            Debug.LogWarning("OnExitBlackModeNotClose");
            Game.MovieEventCommand.Next();
        }
        /// <summary>
        /// Hides the full-screen picture group that RunTextureEnter showed, then advances the
        /// script.
        /// </summary>
        public void OnTextureLoadEnd()
        {
            m_FadeInOutTextureGroup.GameObject.SetActive(false);
            Debug.LogWarning("OnTextureLoadEnd");
            Game.MovieEventCommand.Next();
        }
        /// <summary>
        /// Advances the script after a slide; it leaves the letterbox group visible.
        /// </summary>
        public void OnFinishMove()
        {
            Debug.LogWarning("OnFinishMove");
            Game.MovieEventCommand.Next();
        }

        /// <summary>
        /// Records the talk style, shows the dialogue box and advances at once; RunStartDialogue
        /// starts the lines themselves.
        /// </summary>
        public void RunEnterDialogueMode(int iType)
        {
            m_iTalkType = iType;
            m_TalkGroup.GameObject.SetActive(true);
            Game.MovieEventCommand.Next();
        }
        /// <summary>
        /// Hides the dialogue box and advances. BtnSkipOnClick also uses it to close the box during
        /// a skip.
        /// </summary>
        public void RunExitDialogueMode()
        {
            m_TalkGroup.GameObject.SetActive(false);
            Game.MovieEventCommand.Next();
        }
        /// <summary>
        /// Loads the talk group for iMsgID and shows its first line. An unknown ID advances the
        /// script at once. Otherwise the script waits until the player clicks past the last line,
        /// which BackgroundOnClick handles.
        /// </summary>
        public void RunStartDialogue(int iMsgID)
        {
            m_TalkGroupNode = Game.TalkData.GetTalkGroupNode(iMsgID);
            if (m_TalkGroupNode == null)
            {
                Game.MovieEventCommand.Next();
                return;
            }
            m_iIndex = 0;
            SetTalkMsg();
        }
        /// <summary>
        /// Shows line m_iIndex: the speaker name and its plate, both portraits, and the first
        /// character of the typewriter. An empty speaker name is replaced with an entry from string
        /// table 11. Character IDs C001 to C004 pick entries 4 to 7, and any other ID picks entry
        /// 0. An empty message only logs an error, so the typewriter does not start and the
        /// next-page arrow is not updated for that line.
        /// </summary>
        private void SetTalkMsg()
        {
            TalkNode talkNode = m_TalkGroupNode.m_TalkNodeList[m_iIndex];
            //設定講話內容的名稱
            string talker = talkNode.m_strName;
            if (talker.Equals(string.Empty))
            {
                int stringIndex = 0;
                if (PlayerStatus.m_Instance.m_strUseCharID.Equals("C001"))
                {
                    stringIndex = 4;
                }
                else if (PlayerStatus.m_Instance.m_strUseCharID.Equals("C002"))
                {
                    stringIndex = 5;
                }
                else if (PlayerStatus.m_Instance.m_strUseCharID.Equals("C003"))
                {
                    stringIndex = 6;
                }
                else if (PlayerStatus.m_Instance.m_strUseCharID.Equals("C004"))
                {
                    stringIndex = 7;
                }
                talker = Game.StringData.GetString(11, stringIndex);
            }
            if (talkNode.m_iNameAlignMent == 0)
            {
                m_LabelNameLeft.Text = talker;
                // The name plate grows by 29 for each character beyond two. Two characters give
                // 155, four give 155 + 58 = 213, and a one-character name gives 126.
                m_NameBaseLeft.GetComponent<UISprite>().width = m_iBaseWidth + 29 * (m_LabelNameLeft.Text.Length - 2);
                m_LabelNameLeft.GameObject.SetActive(true);
                m_NameBaseLeft.GameObject.SetActive(true);
                m_LabelNameRight.GameObject.SetActive(false);
                m_NameBaseRight.GameObject.SetActive(false);
            }
            else
            {
                m_LabelNameRight.Text = talker;
                m_NameBaseRight.GetComponent<UISprite>().width = m_iBaseWidth + 29 * (m_LabelNameRight.Text.Length - 2);
                m_LabelNameLeft.GameObject.SetActive(false);
                m_NameBaseLeft.GameObject.SetActive(false);
                m_LabelNameRight.GameObject.SetActive(true);
                m_NameBaseRight.GameObject.SetActive(true);
            }

            //設定左右傳說對象的頭像
            SetTalkTexture(m_TextureLeft.GameObject.transform, "TalkPic", talkNode.m_strTexture1_ID, talkNode.m_iTexture1_Black);
            SetTalkTexture(m_TextureRight.GameObject.transform, "TalkPic", talkNode.m_strTexture2_ID, talkNode.m_iTexture2_Black);

            //設定對話內容
            m_strMsg = talkNode.m_strMsg;
            // m_iWordIndex is expected to be 0 here. The first character then shows at once, and
            // Update continues from the second after m_fShowWordTick.
            if (m_strMsg.Length > 0)
            {
                m_iWordIndex++;
                if (m_iWordIndex <= m_strMsg.Length)
                {
                    m_LabelTalk.Text = m_strMsg.Substring(0, m_iWordIndex);
                }
                m_LabelTalk.GetComponent<AudioSource>().Play();
                m_fStartTime = Time.time;
                m_bShowWord = true;
            }
            else
            {
                Debug.LogError("對話 " + m_TalkGroupNode.m_iTalkID + " 的對話內容為空值");
            }
        }
        /// <summary>
        /// Shows a portrait, or hides it when strTextureID is "0". The texture is loaded again only
        /// when the current one is missing or has a different name, so repeating a speaker skips
        /// the load. A failed load logs an error and hides the portrait. iBlack 0 draws the
        /// portrait at 35% grey; any other value draws it at full brightness.
        /// </summary>
        private void SetTalkTexture(Transform trsTarget, string strBundleFolder, string strTextureID, int iBlack)
        {
            if (strTextureID.Equals("0"))
            {
                trsTarget.gameObject.SetActive(false);
                return;
            }
            trsTarget.gameObject.SetActive(true);
            UITexture uiTexture = trsTarget.GetComponent<UITexture>();

            if (null == uiTexture.mainTexture || !uiTexture.mainTexture.name.Equals(strTextureID))
            {
                //設定頭像
                Texture2D texture = Game.AssetBundle.Load(strBundleFolder, strTextureID) as Texture2D;
                if (null != texture)
                {
                    uiTexture.mainTexture = texture;
                    uiTexture.width = texture.width;
                    uiTexture.height = texture.height;
                }
                else
                {
                    Debug.LogError("抓不到頭像圖");
                    trsTarget.gameObject.SetActive(false);
                }
            }
            //設定亮度
            if (iBlack == 0)
            {
                uiTexture.color = new Color(0.35f, 0.35f, 0.35f);
            }
            else
            {
                uiTexture.color = Color.white;
            }
        }
        /// <summary>
        /// Shows the next-page arrow only while lines remain after m_iIndex and hides it on the
        /// last line. It is called whenever a line finishes, by timer or by click.
        /// </summary>
        private void UpdateNextPageCheck()
        {
            if (m_iIndex < (m_TalkGroupNode.m_TalkNodeList.Count - 1))
            {
                m_NextPage.GameObject.SetActive(true);
            }
            else
            {
                m_NextPage.GameObject.SetActive(false);
            }
        }
        /// <summary>
        /// iType:0=城鎮系統商店,1=鑑定,2=酒店
        /// </summary>
        /// <param name="iType"></param>
        /// <param name="iID"></param>
        public void RunOpenUI(int iType, int iID)
        {
            // Opens a city form chosen by iType: 0 shows the store tied to NPC iID, 1 the sell
            // form and 2 the building form. Every call also shows the city form with its buttons
            // hidden and hides the system and control forms. Only active objects tagged cForm are
            // searched. If iID has no store, it advances and returns at once, so forms later in
            // the array are left as they were.
            GameObject[] goUIs = GameObject.FindGameObjectsWithTag("cForm");
            for (int i = 0; i < goUIs.Length; i++)
            {
                if (iType == 0 && goUIs[i].name.Equals("cFormStore"))
                {
                    int storeID = Game.NpcData.GetNpcStoreByID(iID);
                    if (storeID == 0)
                    {
                        Debug.LogError("抓不到商店資料");
                        Game.MovieEventCommand.Next();
                        return;
                    }
                    goUIs[i].GetComponent<UIStore>().Show(storeID);
                } 
                else if (iType == 1 && goUIs[i].name.Equals("cFormSell"))
                {
                    goUIs[i].GetComponent<UISell>().Show();
                } 
                else if (iType == 2 && goUIs[i].name.Equals("cFormBuild"))
                {
                    goUIs[i].GetComponent<UIBuilding>().Show();
                }
                if (goUIs[i].name.Equals("cFormCity"))
                {
                    goUIs[i].GetComponent<UICity>().Show();
                    goUIs[i].GetComponent<UICity>().BtnVisible(false);
                }
                if (goUIs[i].name.Equals("cFormSystem"))
                {
                    goUIs[i].GetComponent<UISystem>().Hide();
                }
                if (goUIs[i].name.Equals("cFormControl"))
                {
                    goUIs[i].GetComponent<UIControl>().Hide();
                }
            }
            Game.MovieEventCommand.Next();
        }

        /// <summary>
        /// Opens or closes a cutscene scene by ID; an unknown or empty ID changes nothing but still
        /// advances the script. Opening records the ID for the skip button, stops slow motion,
        /// resets the hero's animation and hides the HUD forms. It then sets
        /// GameGlobal.m_bUncontrollable, hides gameplay objects, shows the scene and the
        /// MovieActors root, and hands the sky and rendering to the cutscene camera. Closing
        /// reverses these steps and ends the event through EndShow.
        /// </summary>
        public void RunSceneSwitch(string sSceneID, bool bOpen)
        {
            GameObject goScene = GetScene(sSceneID);
            if (null != goScene)
            {
                if (bOpen)
                {
                    m_PlaySceneID = sSceneID;
                    if (GameCameraFollow.Inst != null)
                        GameCameraFollow.Inst.stopSlowMotionFx();
                    GameObject goPlayer = GameObject.FindWithTag(GameTagEnum.Player.ToString());
                    if (null != goPlayer)
                    {
                        HeroControl heroControl = goPlayer.GetComponent<HeroControl>();
                        if (null != heroControl)
                        {
                            heroControl.ReSetAni();
                        }
                    }
                    UIVisible(false);
                    GameGlobal.m_bUncontrollable = true;
                    HideGameObjects();
                    //生成場景
                    goScene.SetActive(true);
                    GameObject movieActors = GetMovieActors(true);
                    if (null != m_MainCamera)
                    {
                        //(中城 紅彈) 先輪詢Tag==FlatGround 的天空(之前中城的紅彈問題，應該SLG引擎那邊影響晚)
                        GameObject skyPlane = GameObject.FindGameObjectWithTag("FlatGround");
                        if (skyPlane != null && skyPlane.transform.parent == m_MainCamera.transform)
                        {
                            GameObject goCamera = GetActor("Camera");
                            if (null != goCamera)
                            {
                                Vector3 tempLocalPos = skyPlane.transform.localPosition;
                                m_MainCameraSkyPos = new Vector3(tempLocalPos.x, tempLocalPos.y, tempLocalPos.z);
                                skyPlane.transform.parent = goCamera.transform;
                                skyPlane.transform.localPosition = m_MainCameraSkyPos;

                                //(全部星空) 天空要蓋住對話框框
                                m_TempSkyLayer.Clear();
                                Transform[] skyChildren = skyPlane.transform.GetComponentsInChildren<Transform>();
                                foreach (var skyTransform in skyChildren)
                                {
                                    m_TempSkyLayer.Add(skyTransform.gameObject, skyTransform.gameObject.layer);
                                    skyTransform.gameObject.layer = (int)FormLayerEnum.FormLayer22;
                                }
                            }
                        }
                        // With m_iAudioType 0, the main camera object stays active, only its
                        // Camera and AudioListener stop, and its AudioSource is set to full
                        // volume. Any other value deactivates the whole object, including its
                        // audio.
                        if (m_iAudioType != 0)
                            m_MainCamera.SetActive(false);
                        else
                        {
                            m_MainCamera.GetComponent<Camera>().enabled = false;
                            m_MainCamera.GetComponent<AudioListener>().enabled = false;
                            m_MainCamera.GetComponent<AudioSource>().volume = 1;
                        }
                    }
                }
                else
                {
                    // Order matters when closing. The sky is moved back to the main camera before
                    // ClearMovieActors runs, because that method destroys every descendant of
                    // MovieActors not named MovieActors or Camera. That would include sky objects
                    // still under the Camera actor.
                    m_PlaySceneID = string.Empty;
                    goScene.SetActive(false);
                    if (null != m_MainCamera)
                    {
                        if (m_iAudioType != 0)
                            m_MainCamera.SetActive(true);
                        else
                        {
                            m_MainCamera.GetComponent<Camera>().enabled = true;
                            m_MainCamera.GetComponent<AudioListener>().enabled = true;
                        }

                        // GetActor also reactivates the MovieActors root; GetMovieActors(false)
                        // further down hides it again.
                        GameObject goCamera = GetActor("Camera");
                        if (null != goCamera)
                        {
                            //(中城 紅彈) 先輪詢Tag==FlatGround 的天空(之前中城的紅彈問題，應該SLG引擎那邊影響晚)
                            GameObject skyPlane = GameObject.FindGameObjectWithTag("FlatGround");
                            if (skyPlane != null && skyPlane.transform.parent == goCamera.transform)
                            {
                                skyPlane.transform.parent = m_MainCamera.transform;
                                skyPlane.transform.localPosition = m_MainCameraSkyPos;

                                //(全部星空) 背對天空要蓋住對話框框
                                foreach (var itemKeyValue in m_TempSkyLayer)
                                {
                                    itemKeyValue.Key.layer = itemKeyValue.Value;
                                }
                            }
                        }
                    }
                    //清除剛剛使用過相關暫時性物件
                    GetMovieActors(false);
                    ClearMovieActors();
                    ClearTalkTexture();
                    ShowGameObjects();
                    // The HUD forms come back here only for triggers other than 0 and 2; for those
                    // two they stay hidden at this point.
                    if (m_iTriggerType != 0 && m_iTriggerType != 2)
                    {
                        UIVisible(true);
                    }
                    EndShow();
                    // The spawned actors and effects have just been destroyed, so a full garbage
                    // collection is forced before the script continues.
                    GC.Collect();
                }
            }
            Game.MovieEventCommand.Next();
        }

        /// <summary>
        /// 敘述：對有加入 UIMove 或 UIControl 中復輝掌管的UI，作 隱藏/顯示 的動作。
        /// <para />思考：需調整為 自行管理顯示隱藏控管 新式的UI目前無法控管 且亦無法被設定
        /// </summary>
        /// <param name="bOpen"></param>
        public void UIVisible(bool bOpen)
        {
            // Shows or hides the control, city and system forms among active objects tagged cForm,
            // matched by exact GameObject name.
            GameObject[] goUIs = GameObject.FindGameObjectsWithTag("cForm");
            for (int i = 0; i < goUIs.Length; i++)
            {
                if (goUIs[i].name.Equals("cFormControl"))
                {
                    if (bOpen)
                        goUIs[i].GetComponent<UIControl>().Show();
                    else
                        goUIs[i].GetComponent<UIControl>().Hide();
                }
                if (goUIs[i].name.Equals("cFormCity"))
                {
                    if (bOpen)
                        goUIs[i].GetComponent<UICity>().Show();
                    else
                        goUIs[i].GetComponent<UICity>().Hide();
                }
                if (goUIs[i].name.Equals("cFormSystem"))
                {
                    if (bOpen)
                        goUIs[i].GetComponent<UISystem>().Show();
                    else
                        goUIs[i].GetComponent<UISystem>().Hide();
                }
            }
        }

        /// <summary>
        /// Points the cutscene camera. Type 0 follows a fixed position, and type 1 follows the
        /// named actor when it can be found or spawned; other types do nothing. Like the other
        /// camera commands, it advances at once, even when MovieActors or the Camera actor is
        /// missing.
        /// </summary>
        public void RunCameraSwitch(int iCameraType, string sCharacterID, Vector3 vPosition)
        {
            GameObject goMovieActors = GetMovieActors(true);
            GameObject goCamera = GetActor("Camera");
            if (null == goMovieActors || null == goCamera)
            {
                Game.MovieEventCommand.Next();
                return;
            }
            MovieEventCamera movieEventCamera = goCamera.GetComponent<MovieEventCamera>();
            if (iCameraType == 0)
            {
                movieEventCamera.StartFollowPosition(vPosition);
            }
            else if (iCameraType == 1)
            {
                GameObject goCharacter = GetActor(sCharacterID);
                if (null != goCharacter)
                {
                    movieEventCamera.StartFollowTarget(goCharacter.transform);
                }
            }
            Game.MovieEventCommand.Next();
        }
        /// <summary>
        /// Starts a shake on the cutscene camera with the given length, frequency and vertical and
        /// horizontal strength. It advances without waiting for the shake to end.
        /// </summary>
        public void RunCameraShake(float fTime, int iFrequency, float fPowerY, float fPowerX)
        {
            GameObject goMovieActors = GetMovieActors(true);
            GameObject goCamera = GetActor("Camera");
            if (null == goMovieActors || null == goCamera)
            {
                Game.MovieEventCommand.Next();
                return;
            }
            MovieEventCamera movieEventCamera = goCamera.GetComponent<MovieEventCamera>();
            movieEventCamera.PlayShakeFx(fTime, iFrequency, fPowerY, fPowerX);
            Game.MovieEventCommand.Next();
        }
        /// <summary>
        /// Passes the margin mode to the cutscene camera and advances, with the same early advance
        /// as RunCameraSwitch when the camera is missing.
        /// </summary>
        public void RunCameraMarginMode(int iCameraMarginMode)
        {
            GameObject goMovieActors = GetMovieActors(true);
            GameObject goCamera = GetActor("Camera");
            if (null == goMovieActors || null == goCamera)
            {
                Game.MovieEventCommand.Next();
                return;
            }
            MovieEventCamera movieEventCamera = goCamera.GetComponent<MovieEventCamera>();
            movieEventCamera.setMarginRectMode(iCameraMarginMode);
            Game.MovieEventCommand.Next();
        }

        /// <summary>
        /// Sets the cutscene camera's maximum follow speed per axis from vCameraFollowSpeed and
        /// advances.
        /// </summary>
        public void RunCommandCameraFollowSpeed(Vector3 vCameraFollowSpeed)
        {
            GameObject goMovieActors = GetMovieActors(true);
            GameObject goCamera = GetActor("Camera");
            if (null == goMovieActors || null == goCamera)
            {
                Game.MovieEventCommand.Next();
                return;
            }
            MovieEventCamera movieEventCamera = goCamera.GetComponent<MovieEventCamera>();
            movieEventCamera.setMaxFollowSpeed(vCameraFollowSpeed);
            Game.MovieEventCommand.Next();
        }
        /// <summary>
        /// Starts changing the camera's take-area height over fTime seconds and advances without
        /// waiting.
        /// </summary>
        public void RunCameraTakeHeight(float fTime, int iTakeHeight)
        {
            GameObject goMovieActors = GetMovieActors(true);
            GameObject goCamera = GetActor("Camera");
            if (null == goMovieActors || null == goCamera)
            {
                Game.MovieEventCommand.Next();
                return;
            }
            MovieEventCamera movieEventCamera = goCamera.GetComponent<MovieEventCamera>();
            movieEventCamera.setTakeAreaHeight(iTakeHeight, fTime);
            Game.MovieEventCommand.Next();
        }

        /// <summary>
        /// Starts moving the camera to vPos over fTime seconds and advances at once, so later
        /// commands run during the move.
        /// </summary>
        public void RunCameraZoomIn(float fTime, Vector3 vPos)
        {
            GameObject goMovieActors = GetMovieActors(true);
            GameObject goCamera = GetActor("Camera");
            if (null == goMovieActors || null == goCamera)
            {
                Game.MovieEventCommand.Next();
                return;
            }
            MovieEventCamera movieEventCamera = goCamera.GetComponent<MovieEventCamera>();
            movieEventCamera.StartTweenPosition(vPos, fTime);
            Game.MovieEventCommand.Next();
        }

        /// <summary>
        /// Sets the main camera's AudioSource volume clamped to 0..1 (1.5 becomes 1, -0.2 becomes
        /// 0), then handles the event's own music. An empty ID or "0" stops and hides the
        /// background audio. Otherwise the clip is loaded from SoundPack. The loop flag is always
        /// applied, but playback restarts only when the clip differs, so repeating an ID keeps the
        /// music going. A missing clip advances without changing the current track.
        /// </summary>
        public void RunMusic(string sMusicID, bool bLoop, float fMainCameraVolume)
        {
            if (null != m_MainCamera)
            {
                AudioSource audioSource_Main = m_MainCamera.GetComponent<AudioSource>();
                if (null != audioSource_Main)
                {
                    if (fMainCameraVolume < 0) fMainCameraVolume = 0;
                    else if (fMainCameraVolume > 1) fMainCameraVolume = 1;
                    audioSource_Main.volume = fMainCameraVolume;
                }
            }
            if (string.Empty == sMusicID || "0" == sMusicID)
            {
                m_BackgroundAudio.GetComponent<AudioSource>().Stop();
                m_BackgroundAudio.GameObject.SetActive(false);
            }
            else
            {
                AudioClip audioClip = Game.AssetBundle.Load("SoundPack", sMusicID) as AudioClip;
                if (null == audioClip)
                {
                    Debug.Log("抓不到音樂資料");
                    Game.MovieEventCommand.Next();
                    return;
                }
                m_BackgroundAudio.GameObject.SetActive(true);
                AudioSource audioSource = m_BackgroundAudio.GetComponent<AudioSource>();
                if (null != audioSource)
                {
                    audioSource.loop = bLoop;
                    if (audioSource.clip != audioClip)
                    {
                        audioSource.clip = audioClip;
                        audioSource.Play();
                    }
                }
            }
            Game.MovieEventCommand.Next();
        }

        /// <summary>
        /// Plays a Spine animation on every SkeletonAnimation under an actor. If the actor is
        /// moving, the step is stored in m_AnimStepAfterStop instead and the script advances.
        /// Otherwise, tracks are cleared when bCloseAll is set and the time scale changes only for
        /// values above 0. iDir 0 keeps the default facing, and any other value flips X. The
        /// animation is queued on track 0, falling back to AP101_attidle when the name is empty or
        /// not found.
        /// </summary>
        public void RunAnim(string sCharacterID, string sAnimName, float fTimeScale, bool bLoop, bool bCloseAll, bool bNextOnEndTime, int iDir)
        {
            GameObject goActor = GetActor(sCharacterID);
            if (null == goActor)
            {
                Game.MovieEventCommand.Next();
                return;
            }
            MoveElement me = goActor.GetComponent<MoveElement>();
            if (null != me && me.m_IsMove)
            {
                MoveElement.AnimStep animstep = new MoveElement.AnimStep(sAnimName, fTimeScale, iDir, bLoop);
                me.m_AnimStepAfterStop = animstep;
                Game.MovieEventCommand.Next();
                return;
            }
            SkeletonAnimation[] skeletonAnimation = goActor.GetComponentsInChildren<SkeletonAnimation>();
            for (int i = 0; i < skeletonAnimation.Length; i++)
            {
                if (null != skeletonAnimation[i])
                {
                    if (bCloseAll)
                    {
                        skeletonAnimation[i].state.ClearTracks();
                    }
                    if (fTimeScale > 0) { skeletonAnimation[i].timeScale = fTimeScale; }
                    if (iDir == 0) { skeletonAnimation[i].skeleton.FlipX = false; }
                    else { skeletonAnimation[i].skeleton.FlipX = true; }
                    if (!string.IsNullOrEmpty(sAnimName) && null != skeletonAnimation[i].skeleton.Data.FindAnimation(sAnimName))
                    {
                        skeletonAnimation[i].state.AddAnimation(0, sAnimName, bLoop, 0);
                    }
                    else if (null != skeletonAnimation[i].skeleton.Data.FindAnimation("AP101_attidle"))
                    {
                        skeletonAnimation[i].state.AddAnimation(0, "AP101_attidle", bLoop, 0);
                    }
                }
            }
            // With bNextOnEndTime, the script waits for the EndTime of the current track-0 entry
            // on the actor's own SkeletonAnimation. If that component or entry is missing, or the
            // time is not positive, it advances at once; child skeletons are not checked.
            if (bNextOnEndTime)
            {
                SkeletonAnimation skeletonAnimation_One = goActor.GetComponent<SkeletonAnimation>();
                if (null != skeletonAnimation_One && skeletonAnimation_One.state != null && skeletonAnimation_One.state.GetCurrent(0) != null)
                {
                    float endDelay = skeletonAnimation_One.state.GetCurrent(0).EndTime;

                    if (endDelay > 0)
                    {
                        StartCoroutine(TimeDelay(endDelay));
                    }
                    else
                    {
                        Game.MovieEventCommand.Next();
                    }
                }
                else
                {
                    Game.MovieEventCommand.Next();
                }
            }
            else
            {
                Game.MovieEventCommand.Next();
            }
        }

        /// <summary>
        /// Finds or spawns the actor and places it at vPosition in world space. If the player owns
        /// that character and the skin exists, it puts on the skin named by the character's weapon
        /// icon. The script advances even when the actor could not be found.
        /// </summary>
        public void RunActorJoin(string sCharacterID, Vector3 vPosition)
        {
            #region 角色生成
            GameObject goActor = GetActor(sCharacterID);
            if (null != goActor)
            {
                #region 先設定武器貼圖
                CharacterBaseNode node = PlayerStatus.m_Instance.GetChar(sCharacterID);
                if (node != null)
                {
                    WeaponDataNode wdNode = WeaponDataManager.Singleton.GetWeaponDataNode(sCharacterID, node.m_iWeaponGrade, node.m_iWeaponLevel);
                    if (wdNode != null)
                    {
                        SkeletonAnimation skeletonAnimation = goActor.GetComponent<SkeletonAnimation>();
                        if (null != skeletonAnimation && null != skeletonAnimation.skeleton.Data.FindSkin(wdNode.WeaponIcon))
                        {
                            skeletonAnimation.skeleton.SetSkin(wdNode.WeaponIcon);
                        }
                    }
                }
                #endregion
                goActor.transform.position = vPosition;
            }
            Game.MovieEventCommand.Next();
            #endregion
        }
        /// <summary>
        /// Removes a named actor from under MovieActors; an empty ID only advances.
        /// </summary>
        public void RunActorLeave(string sCharacterID)
        {
            #region 角色刪除
            if (string.IsNullOrEmpty(sCharacterID) || string.Empty == sCharacterID)
            {
                Game.MovieEventCommand.Next();
                return;
            }
            // GameObject.Find with a rooted path only sees active objects, so the root is
            // activated first. The actor is deactivated before Destroy because Destroy takes
            // effect only at the end of the frame.
            GameObject go = GetMovieActors(true);
            GameObject goActor = GameObject.Find("/MovieActors/" + sCharacterID);
            if (null != goActor)
            {
                goActor.SetActive(false);
                GameObject.Destroy(goActor);
            }
            Game.MovieEventCommand.Next();
            #endregion
        }
        /// <summary>
        /// Hands one move step, with the animation to play during it, to MoveElement and advances
        /// at once; the script does not wait for the move to finish.
        /// </summary>
        public void RunActorMove(string sCharacterID, Vector3 vPosition, float fTime, float fDelayTime, bool bIsDestroyFinally, string sAnimName, float fTimeScale, bool bLoop, int iDir)
        {
            GameObject goActor = GetActor(sCharacterID);
            if (null != goActor)
            {
                Vector3 vec3 = vPosition;
                MoveElement.AnimStep animstep = new MoveElement.AnimStep(sAnimName, fTimeScale, iDir, bLoop);
                MoveElement.addMoveToSomething(goActor, new MoveElement.MoveStep[]{
                        new MoveElement.MoveStep(vec3, fTime, fDelayTime, animstep)
                    }, bIsDestroyFinally, true);
            }
            Game.MovieEventCommand.Next();
        }
        /// <summary>
        /// Applies the skin to every child skeleton that has it; skeletons without that skin are
        /// left unchanged.
        /// </summary>
        public void RunActorSetSkin(string sCharacterID, string sSkinID)
        {
            GameObject goActor = GetActor(sCharacterID);
            if (null != goActor)
            {
                SkeletonAnimation[] skeletonAnimation = goActor.GetComponentsInChildren<SkeletonAnimation>();
                for (int i = 0; i < skeletonAnimation.Length; i++)
                {
                    if (null != skeletonAnimation[i] && null != skeletonAnimation[i].skeleton.Data.FindSkin(sSkinID))
                    {
                        skeletonAnimation[i].skeleton.SetSkin(sSkinID);
                    }
                }
            }
            Game.MovieEventCommand.Next();
        }
        /// <summary>
        /// Sets the sorting order on the actor's own MeshRenderer only; child renderers keep
        /// theirs.
        /// </summary>
        public void RunActorSetLayer(string sCharacterID, int iOrderInLayer)
        {
            GameObject goActor = GetActor(sCharacterID);
            if (null != goActor)
            {
                goActor.GetComponent<MeshRenderer>().sortingOrder = iOrderInLayer;
            }
            Game.MovieEventCommand.Next();
        }
        /// <summary>
        /// Spawns a new copy of the effect on every call and renames it to sFxIDChange, the name
        /// RunFxChange and RunFxParticleChange search for. When the actor exists, vPosition is
        /// local to it; otherwise it is a world position. A zero scale keeps the prefab's scale. A
        /// positive fTime destroys the copy after that many seconds.
        /// </summary>
        public void RunFxJoin(string sFxID, string sCharacterID, Vector3 vPosition, Vector3 vScale, float fTime, string sFxIDChange)
        {
            #region 特效生成
            GameObject goFx = GetFx(sFxID);
            GameObject goActor = GetActor(sCharacterID);
            if (null != goFx)
            {
                goFx.name = sFxIDChange;
                if (null != goActor)//角色或物件存在
                {
                    goFx.transform.parent = goActor.transform;
                    goFx.transform.localPosition = vPosition;
                }
                else//角色或是物件不存在
                {
                    goFx.transform.position = vPosition;
                }

                if (vScale != Vector3.zero)
                {
                    goFx.transform.localScale = vScale;
                }
                if (fTime > 0)
                {
                    GameObject.Destroy(goFx, (fTime));
                }
            }
            Game.MovieEventCommand.Next();
            #endregion
        }

        /// <summary>
        /// Recolours every SpriteRenderer under MovieActors, inactive ones included, whose
        /// GameObject name is exactly sFxID; all duplicates change.
        /// </summary>
        public void RunFxChange(string sFxID, Color color)
        {
            GameObject goMovieActors = GetMovieActors(true);
            if (goMovieActors != null && !string.IsNullOrEmpty(sFxID) && string.Empty != sFxID)
            {
                SpriteRenderer[] spriteRenderers = goMovieActors.transform.GetComponentsInChildren<SpriteRenderer>(true);
                foreach (var item in spriteRenderers)
                {
                    if (item.gameObject.name.Equals(sFxID))
                    {
                        item.color = color;
                    }
                }
            }
            Game.MovieEventCommand.Next();
        }
        /// <summary>
        /// Uses the same search as RunFxChange for particle systems and switches their looping on
        /// or off.
        /// </summary>
        public void RunFxParticleChange(string sFxID, bool bLooping)
        {
            GameObject goMovieActors = GetMovieActors(true);
            if (goMovieActors != null && !string.IsNullOrEmpty(sFxID) && string.Empty != sFxID)
            {
                ParticleSystem[] particleSystems = goMovieActors.transform.GetComponentsInChildren<ParticleSystem>(true);
                foreach (var item in particleSystems)
                {
                    if (item.gameObject.name.Equals(sFxID))
                    {
                        item.loop = bLooping;
                    }
                }
            }
            Game.MovieEventCommand.Next();
        }
        /// <summary>
        /// Sets the shadow's active flag and ground height on the actor when it has a
        /// ShadowController.
        /// </summary>
        public void RunShadowChange(string sCharacterID, bool bOpen, float fGroundY)
        {
            GameObject goActor = GetActor(sCharacterID);
            if (null != goActor)
            {
                ShadowController shadowController = goActor.GetComponent<ShadowController>();
                if (null != shadowController)
                {
                    shadowController.m_bActive = bOpen;
                    shadowController.m_fGround = fGroundY;
                }
            }
            Game.MovieEventCommand.Next();
        }
        /// <summary>
        /// Acts only while the sky plane is on FormLayer22, the layer RunSceneSwitch gives it when
        /// a scene opens. Sprites named sCharacterID are shown or hidden according to bOpen. With
        /// bCloseOthers, every other sprite under the sky is hidden.
        /// </summary>
        public void RunSkyChange(string sCharacterID, bool bOpen, bool bCloseOthers)
        {
            GameObject skyPlane = GameObject.FindGameObjectWithTag("FlatGround");
            if (skyPlane != null && skyPlane.layer == (int)FormLayerEnum.FormLayer22)
            {
                SpriteRenderer[] spriteRenderers = skyPlane.GetComponentsInChildren<SpriteRenderer>(true);
                foreach (var item in spriteRenderers)
                {
                    if (item.gameObject.name == sCharacterID)
                    {
                        item.gameObject.SetActive(bOpen);
                    }
                    else if (bCloseOthers)
                    {
                        item.gameObject.SetActive(false);
                    }
                }
            }
            Game.MovieEventCommand.Next();
        }
        /// <summary>
        /// Reuses or adds a HitFlyElement and starts a 2D impulse from the X and Y of vForce; the Z
        /// value is ignored.
        /// </summary>
        public void RunHitFly(string sCharacterID, Vector3 vForce, float fY, float fMass, float fDrag, float fGravity)
        {
            GameObject goActor = GetActor(sCharacterID);
            if (null != goActor)
            {
                HitFlyElement hitFlyElement = goActor.GetComponent<HitFlyElement>() ? goActor.GetComponent<HitFlyElement>() : goActor.AddComponent<HitFlyElement>();
                hitFlyElement.RunHitFly2D(new Vector2(vForce.x, vForce.y), ForceMode2D.Impulse, fY, fMass, fDrag, fGravity);
            }
            Game.MovieEventCommand.Next();
        }
        /// <summary>
        /// 骨架模型接模型
        /// 
        /// sBoneID是空字串會看本來有沒有該號碼的子物件，有的話會把他放回MovieActors下並移除OnBodySpineBone
        /// 若沒有模型會直接跳過
        /// </summary>
        /// <param name="sCharacterID"></param>
        /// <param name="sParentID"></param>
        /// <param name="sBoneID"></param>
        /// <param name="vOffsetPosition"></param>
        public void RunBindBone(string sCharacterID, string sParentID, string sBoneID, Vector3 vOffsetPosition)
        {
            // When unbinding, GetActor may spawn the parent even if it was absent, and a missing
            // child leads straight to the final Next. Each path calls Next exactly once.
            GameObject goParent = GetActor(sParentID);
            //解除綁定的狀態
            if (sBoneID == string.Empty)
            {
                Transform trs = null != goParent ? goParent.transform.FindChild(sCharacterID) : null;
                if (trs != null)
                {
                    GameObject go = trs.gameObject;
                    go.transform.parent = GetMovieActors(true).transform;
                    if (go.GetComponent<OnBodySpineBone>())
                    {
                        GameObject.Destroy(go.GetComponent<OnBodySpineBone>());
                    }
                    Game.MovieEventCommand.Next();
                    return;
                }
            }
            else
            {
                GameObject go1 = GetActor(sCharacterID);
                if (null == go1 || null == goParent)
                {
                    Game.MovieEventCommand.Next();
                    return;
                }
                go1.transform.parent = goParent.transform;
                OnBodySpineBone onBodySpineBone = go1.GetComponent<OnBodySpineBone>() ? go1.GetComponent<OnBodySpineBone>() : go1.AddComponent<OnBodySpineBone>();
                onBodySpineBone.ChangeAttachBone(sBoneID, vOffsetPosition);
            }
            Game.MovieEventCommand.Next();
        }
        /// <summary>
        /// Shows the skip button when PlayerStatus.CheckMovieEvent returns true for the current
        /// event's ID, then advances. Without event data it only advances.
        /// </summary>
        public void RunReplaySkip()
        {
            MovieEventDataNode meDataNode = Game.MovieEventCommand.GetMovieEventDataNode();
            if (null == meDataNode)
            {
                Game.MovieEventCommand.Next();
                return;
            }
            if (PlayerStatus.m_Instance.CheckMovieEvent(meDataNode.m_sID))
            {
                m_BtnSkip.GameObject.SetActive(true);
            }
            Game.MovieEventCommand.Next();
        }
        /// <summary>
        /// Waits iTimeDelay seconds before advancing. The coroutine runs on this component, so if
        /// its GameObject is deactivated or destroyed first, Unity stops it and Next is never
        /// called.
        /// </summary>
        public void RunTimeDelay(float iTimeDelay)
        {
            #region 等待指令
            Debug.Log("delay:" + iTimeDelay);
            StartCoroutine(TimeDelay(iTimeDelay));
            #endregion
        }
        private System.Collections.IEnumerator TimeDelay(float iTimeDelay)
        {
            // WaitForSeconds uses scaled time, so a changed Time.timeScale lengthens or shortens
            // the wait.
            yield return new WaitForSeconds(iTimeDelay);
            Game.MovieEventCommand.Next();
        }
        /// <summary>
        /// Returns the actor named sName, a direct child of the MovieActors root. If it is missing,
        /// sName.prefab is loaded from the MovieActor bundle, instantiated, named and parented
        /// under the root, so later calls find it. Only the new root object is moved to
        /// FormLayer22; its children keep their layers. Returns null for an empty name or a missing
        /// asset.
        /// </summary>
        private GameObject GetActor(string sName)
        {
            if (string.IsNullOrEmpty(sName) || string.Empty == sName)
            {
                return null;
            }
            GameObject go = GetMovieActors(true);
            // GameObject.Find only finds active objects, so an actor that was deactivated is not
            // found here and a new copy is instantiated.
            GameObject goReturn = GameObject.Find("/MovieActors/" + sName);
            Debug.Log("path:" + "/MovieActors/" + sName);
            if (null == goReturn)
            {
                GameObject goFind = Game.AssetBundle.Load("MovieActor", sName + ".prefab") as GameObject;
                if (null == goFind)
                {
                    return null;
                }
                goReturn = GameObject.Instantiate(goFind) as GameObject;
                if (null == goReturn)
                {
                    return null;
                }
                goReturn.layer = (int)FormLayerEnum.FormLayer22;
                goReturn.name = sName;
                goReturn.transform.parent = go.transform;
            }
            return goReturn;
        }
        /// <summary>
        /// Instantiates a new copy of sName.prefab from the Fx bundle under MovieActors on every
        /// call, moving the copy and all its descendants to FormLayer22.
        /// </summary>
        private GameObject GetFx(string sName)
        {
            if (string.IsNullOrEmpty(sName) || string.Empty == sName)
            {
                return null;
            }
            GameObject go = GetMovieActors(true);
            GameObject goFind = Game.AssetBundle.Load("Fx", sName + ".prefab") as GameObject;
            if (null == goFind)
            {
                return null;
            }
            GameObject goReturn = GameObject.Instantiate(goFind) as GameObject;
            if (null == goReturn)
            {
                return null;
            }
            Transform[] transforms = goReturn.GetComponentsInChildren<Transform>();
            Debug.Log("size:" + transforms.Length);
            for (int i = 0; i < transforms.Length; i++)
            {
                Debug.Log("node:" + transforms[i].name);
                transforms[i].gameObject.layer = (int)FormLayerEnum.FormLayer22;
            }
            goReturn.name = sName;
            goReturn.transform.parent = go.transform;
            return goReturn;
        }
        /// <summary>
        /// Returns a cutscene scene by name, searching first the list gathered in Awake. Otherwise
        /// it instantiates sName.prefab from the MovieActor bundle, tags it MovieEventScene,
        /// deactivates it and adds it to the list. RunSceneSwitch then decides when it becomes
        /// visible, and later calls reuse it.
        /// </summary>
        private GameObject GetScene(string sName)
        {
            if (string.IsNullOrEmpty(sName) || string.Empty == sName)
            {
                return null;
            }
            for (int i = 0; i < m_MovieEventSceneList.Count; i++)
            {
                if (m_MovieEventSceneList[i].name.Equals(sName))
                {
                    return m_MovieEventSceneList[i];
                }
            }
            GameObject goFind = Game.AssetBundle.Load("MovieActor", sName + ".prefab") as GameObject;
            if (null == goFind)
            {
                return null;
            }
            GameObject goReturn = GameObject.Instantiate(goFind) as GameObject;
            if (null == goReturn)
            {
                return null;
            }
            goReturn.layer = (int)FormLayerEnum.FormLayer22;
            goReturn.tag = GameTagEnum.MovieEventScene.ToString();
            goReturn.name = sName;
            goReturn.SetActive(false);
            m_MovieEventSceneList.Add(goReturn);
            return goReturn;
        }
        /// <summary>
        /// Instantiates the MovieActors root on first use and sets its active state to bActive on
        /// every call, so a lookup with true also makes the root visible. Returns null when no root
        /// exists and the prefab cannot be loaded.
        /// </summary>
        private GameObject GetMovieActors(bool bActive)
        {
            if (null == m_MovieActors)
            {
                string sName = "MovieActors";
                GameObject goFind = Game.AssetBundle.Load("MovieActor", sName + ".prefab") as GameObject;
                if (null == goFind)
                {
                    return null;
                }
                m_MovieActors = GameObject.Instantiate(goFind) as GameObject;
                m_MovieActors.layer = (int)FormLayerEnum.FormLayer22;
                m_MovieActors.name = sName;
            }
            m_MovieActors.SetActive(bActive);
            return m_MovieActors;
        }
        /// <summary>
        /// Returns the first active object with the given tag whose name matches exactly, or null.
        /// </summary>
        private GameObject GetGameObjectByTagAndName(GameTagEnum eTag, string sName)
        {
            GameObject[] gameObjects = GameObject.FindGameObjectsWithTag(eTag.ToString());
            for (int i = 0; i < gameObjects.Length; i++)
            {
                if (gameObjects[i].name.Equals(sName))
                {
                    return gameObjects[i];
                }
            }
            return null;
        }
        /// <summary>
        /// Destroys every descendant of the MovieActors root, inactive ones included, except
        /// objects named MovieActors or Camera, so the root and the cutscene camera survive between
        /// scenes. Objects under Camera with other names are destroyed as well.
        /// </summary>
        private void ClearMovieActors()
        {
            if (m_MovieActors == null)
                return;

            string name;
            Transform[] transforms = m_MovieActors.transform.GetComponentsInChildren<Transform>(true);
            for (int i = 0; i < transforms.Length; i++)
            {
                name = transforms[i].gameObject.name;
                if (name.Equals("MovieActors") || name.Equals("Camera"))
                {
                    continue;
                }

                Destroy(transforms[i].gameObject);
            }
        }
        /// <summary>
        /// Drops the texture references held by the two portraits and the two picture controls when
        /// this form is destroyed.
        /// </summary>
        void OnDestroy()
        {
            m_TextureLeft.Texture = null;
            m_TextureRight.Texture = null;
            m_MovieTextureLoad.Texture = null;
            m_TextureLoad.Texture = null;
        }
        /// <summary>
        /// Clears only the mainTexture of both portraits. The next SetTalkTexture call then loads
        /// them again, because it loads whenever the current texture is null.
        /// </summary>
        private void ClearTalkTexture()
        {
            UITexture leftTex = m_TextureLeft.GetComponent<UITexture>();
            UITexture rightTex = m_TextureRight.GetComponent<UITexture>();
            if (leftTex != null)
                leftTex.mainTexture = null;

            if (rightTex != null)
                rightTex.mainTexture = null;
        }
    }
}
