/*
 * Runs the start screen. Start prepares scene globals, then enables or greys out the continue and
 * load buttons from PlayerPrefs and the upload state. The start button leads to an account-binding
 * prompt, a third-party login followed by AccountLogin, or the patch screen. Continue, load and
 * restart share BtnStartOnClick, which stores the pressed button's ImageData index in m_iType;
 * load and restart raise a two-button confirmation first, and LoadPlayerData carries out m_iType
 * once it is confirmed. One error panel serves every message, and m_ErrorType records what its
 * buttons do next.
 */
using OBRERIX.CW.SharedLibrary;
using static OBRERIX.CW.SharedLibrary.Result;
using System;
using UnityEngine;

namespace OBRERIX.CW.UI
{
    public class UIStart : UILayer
    {
        #region ※Enum
        /// <summary>
        /// Set by ShowErrorMessage and read back by the two error-panel button handlers to decide
        /// what a click does; None means no follow-up is pending.
        /// </summary>
        public enum ErrorType
        {
            None = 0,
            Message = 1,
            NoInternet = 2,
            OldVersion = 3,
            BindAccount = 4,
            DownLoad = 5,
            ReStart = 6
        }
        #endregion

        #region ※Const
        //第三方登入時間限制
        const int LoginThirdPartyTimeLimit = 10;
        #endregion

        #region ※Member
        /// <summary>
        /// Which follow-up the currently open error panel stands for.
        /// </summary>
        ErrorType m_ErrorType = ErrorType.None;
        /// <summary>
        /// These controls are filled in by AssignControl as children with matching names are found;
        /// a control whose named child is absent stays null.
        /// </summary>
        private Control m_BtnStart = null;
        private Control m_LabelPuid = null;
        private Control m_LabelVersion = null;
        private Control m_StartGruop = null;
        private Control m_BtnContinuation = null;
        private Control m_BtnLoad = null;
        private Control m_BtnReStart = null;
        private Control m_BtnDecoration1 = null;
        private Control m_BtnDecoration2 = null;
        private Control m_ErrorMessageGroup = null;
        private Control m_LabelErrorMessage = null;
        private Control m_BtnErrorMessage = null;
        private Control m_BtnErrorMessage2 = null;

        /// <summary>
        /// Optional; when set, Start points its replacement at the current localisation font.
        /// </summary>
        public UIFont m_goTextFont;

        /// <summary>
        /// Index taken from the pressed button's ImageData: 0 continues, 1 loads from the server, 2
        /// restarts, matching the branches in BtnStartOnClick and LoadPlayerData.
        /// </summary>
        private int m_iType = 0;
        /// <summary>
        /// Latch set by StartOnClick so repeated taps run the start logic only once; only
        /// acknowledging a Message-type error clears it again, which lets the player retry.
        /// </summary>
        private bool m_bFirst = false;
        #endregion

        #region ※FunctionList
        protected override void Awake()
        {
            base.Awake();
        }

        // Use this for initialization
        void Start()
        {
            //是否是第一次觸發
            m_bFirst = false;

            // Time scale is forced back to 1 so tweens and Time-based logic on this screen run at
            // normal speed.
            if (Time.timeScale != 1f)
            {
                Time.timeScale = 1f;
            }

            // When GameGlobal.m_bGamePassReturnToStart is set, only the load button is disabled
            // and Start returns here. It then skips GameSetting creation, platform initialisation,
            // font and music setup, the version label, the LoadServerFinish subscription and the
            // continue-button update below.
            if (GameGlobal.m_bGamePassReturnToStart)
            {
                m_BtnLoad.GetComponent<UISprite>().color = Color.gray;
                m_BtnLoad.GetComponent<BoxCollider>().enabled = false;
                return;
            }
            else
            {
                //避免過場時重複產生GameSetting
                GameObject GameSetting = GameObject.Find("GameSetting");

                if (GameSetting == null)
                {
                    GameSetting = new GameObject();
                    GameSetting.name = "GameSetting";
                    GameSetting.tag = "GameSetting";
                    GameSetting.AddComponent<Game>();
                    //加入新角色狀態設定
                    GameSetting.AddComponent<PlayerStatus>();
                }

                // Play Games and Facebook login are initialised here, before any start-button
                // click can call LoginThirdPartyAccount.
                DataSingleton<LoginManager>.Inst.InitialPlayGamesPlatform();
                FBManager.Instance.Initial();
            }

            if (m_goTextFont != null)
            {
                m_goTextFont.replacement = LocalizationControl.g_currentFont;
            }

            if (PlayerPrefs.GetInt("MusicStatus") == (int)OffOnState.On)
            {
                AudioSource Sound = Camera.main.GetComponent<AudioSource>();

                if (Sound != null)
                {
                    Sound.mute = true;
                }
            }

            m_LabelVersion.Text = string.Format("v{0}", Application.version);
            // Subscribed here and removed in OnDestroy; OnLoadServerDataFinish completes the
            // server-load path that OnAccountLoginResult starts.
            SSaveLoadData.LoadServerFinish += OnLoadServerDataFinish;

            // Load is usable only once UploadSaveDataManager reports an earlier upload;
            // AccountLogin can also enable it later when the server reports save data.
            if (!DataSingleton<UploadSaveDataManager>.Inst.IsAlreadyUpload)
            {
                m_BtnLoad.GetComponent<UISprite>().color = Color.gray;
                m_BtnLoad.GetComponent<BoxCollider>().enabled = false;
            }
            else
            {
                m_BtnLoad.GetComponent<UISprite>().color = Color.white;
                m_BtnLoad.GetComponent<BoxCollider>().enabled = true;
            }

            // Continue is usable only when the local "Save" key exists.
            if (!PlayerPrefs.HasKey("Save"))
            {
                m_BtnContinuation.GetComponent<UISprite>().color = Color.gray;
                m_BtnContinuation.GetComponent<BoxCollider>().enabled = false;
            }
            else
            {
                m_BtnContinuation.GetComponent<UISprite>().color = Color.white;
                m_BtnContinuation.GetComponent<BoxCollider>().enabled = true;
            }
        }

        /// <summary>
        /// 指派控制項
        /// </summary>
        /// <param name="sender"></param>
        protected override void AssignControl(Transform sender)
        {
            // Children are matched by exact name. Continue, load and restart all share
            // BtnStartOnClick and are told apart by their ImageData index, not by name.
            switch (sender.name)
            {
                case "BtnStart":                //開始
                    m_BtnStart = (Control)sender;
                    m_BtnStart.OnClick += StartOnClick;
                    break;
                case "Group-ErrorMessage":      //錯誤視窗群組
                    m_ErrorMessageGroup = (Control)sender;
                    break;
                case "Label-ErrorMessage":      //錯誤視窗-錯誤訊息
                    m_LabelErrorMessage = (Control)sender;
                    break;
                case "Button-ErrorMessage":     //錯誤視窗-按鈕
                    m_BtnErrorMessage = (Control)sender;
                    m_BtnErrorMessage.OnClick += OnErrorMessageClick;
                    break;
                case "Button-ErrorMessage2":     //錯誤視窗-按鈕
                    m_BtnErrorMessage2 = (Control)sender;
                    m_BtnErrorMessage2.OnClick += OnErrorMessage2Click;
                    break;
                case "Label-Puid":              //遊戲Puid
                    m_LabelPuid = (Control)sender;
                    break;
                case "Label-Version":           //版本號
                    m_LabelVersion = (Control)sender;
                    break;
                case "StartGruop":              //開始群組
                    m_StartGruop = (Control)sender;
                    break;
                case "BtnContinuation":         //開始遊戲
                    m_BtnContinuation = (Control)sender;
                    m_BtnContinuation.OnClick += BtnStartOnClick;
                    break;
                case "BtnLoad":                 //裝置讀取
                    m_BtnLoad = (Control)sender;
                    m_BtnLoad.OnClick += BtnStartOnClick;
                    break;
                case "BtnDecoration1":
                    m_BtnDecoration1 = (Control)sender;
                    break;
                case "BtnDecoration2":
                    m_BtnDecoration2 = (Control)sender;
                    break;
                case "BtnReStart":              //重新開始
                    m_BtnReStart = (Control)sender;
                    m_BtnReStart.OnClick += BtnStartOnClick;
                    break;
            }
        }

        /// <summary>
        /// 開始按鈕按下執行
        /// </summary>
        /// <param name="go"></param>
        private void StartOnClick(GameObject go)
        {
            if (m_bFirst)
            {
                return;
            }
            m_bFirst = true;

            // With a local save, the start button either checks binding and patches, or shows the
            // start group at once when m_bGamePassReturnToStart is set.
            if (PlayerPrefs.HasKey("Save"))
            {
                if (!GameGlobal.m_bGamePassReturnToStart)
                {
                    // Binding is offered only when the device is online and the account is
                    // unbound, as a two-button prompt; offline or already bound players go
                    // straight to the patch screen.
                    if (!DataSingleton<LoginManager>.Inst.IsAccountBinded && Application.internetReachability != NetworkReachability.NotReachable)
                    {
                        ShowErrorMessage(StringDataManager.Singleton.GetPreString(1, 27), ErrorType.BindAccount, true);
                    }
                    else
                    {
                        //等待資料(遠端檔案，語系檔等……)
                        Game.UI.Get<UIPatch>().Show();
                    }
                }
                else
                {
                    m_StartGruop.GameObject.SetActive(true);
                }
            }
            else
            {
                // With no local save and no network, the message gets the suffix (ErrorCode=1).
                // Because its type is Message, acknowledging it clears m_bFirst so the player can
                // tap start again.
                if (Application.internetReachability == NetworkReachability.NotReachable)
                {
                    string message = string.Format("{0}(ErrorCode=1)", StringDataManager.Singleton.GetPreString(1, 3));
                    ShowErrorMessage(message, ErrorType.Message);
                }
                else
                {
                    // The login result is handed to OnLoginThirdPartyAccount.
                    DataSingleton<LoginManager>.Inst.LoginThirdPartyAccount(OnLoginThirdPartyAccount);
                }
            }
        }

        /// <summary>
        /// Goes on to AccountLogin when third-party login succeeded, or when there is no local save
        /// even if it failed; only a failure with a local save shows the error. The BindAccount
        /// confirm button also reaches this handler.
        /// </summary>
        private void OnLoginThirdPartyAccount(bool success)
        {
            if (success || !PlayerPrefs.HasKey("Save"))
            {
                AccountLogin();
            }
            else
            {
                ShowErrorMessage(StringDataManager.Singleton.GetPreString(1, 30), ErrorType.Message);
            }
        }

        private void AccountLogin()
        {
            // On success, server-side save data enables the load button and stores FirstTimeKey as
            // On, then the patch screen opens in either case. Any other result shows the generic
            // message with the numeric result code; a code whose value is 3, for example, appears
            // as (ErrorCode=3).
            DataSingleton<LoginManager>.Inst.AccountLogin((res) =>
            {
                if (res.ResultValue == ReaultCode.Success)
                {
                    if (res.HaveSaveData)
                    {
                        m_BtnLoad.GetComponent<UISprite>().color = Color.white;
                        m_BtnLoad.GetComponent<BoxCollider>().enabled = true;
                        PlayerPrefs.SetInt(DataSingleton<UploadSaveDataManager>.Inst.FirstTimeKey, (int)OffOnState.On);
                    }

                    //等待資料(遠端檔案，語系檔等……)
                    Game.UI.Get<UIPatch>().Show();
                }
                else
                {
                    string message = string.Format("{0}(ErrorCode={1})", StringDataManager.Singleton.GetPreString(1, 3), (int)res.ResultValue);
                    ShowErrorMessage(message, ErrorType.Message);
                }
            });
        }

        /// <summary>
        /// 設定遊戲進度
        /// </summary>
        private void SetPlayerData()
        {
            // Only the continue branch of LoadPlayerData reaches this; the client loaders below
            // restore each part of progress from local storage in a fixed sequence.
            if (PlayerPrefs.HasKey("Save"))
            {
                Debug.LogWarning("<color=Green>讀取Client資料</color>");

                //Server/Client 交接
                CSaveLoadData.LoadBasisData();
                CSaveLoadData.LoadBackpackData();
                CSaveLoadData.LoadEquippackData();
                CSaveLoadData.LoadLeaveChapterIDData();
                CSaveLoadData.LoadChapterScheduleData();
                CSaveLoadData.LoadStageScheduleData();
                CSaveLoadData.LoadBuildingData();
                CSaveLoadData.LoadCharacterData();
                CSaveLoadData.LoadIllustrationsData();
                CSaveLoadData.LoadInteractiveData();
                CSaveLoadData.LoadMovieEventData();
                CSaveLoadData.LoadAchievementData();
                CSaveLoadData.LoadMapBuildCloudData();
                CSaveLoadData.LoadCatData();
                CSaveLoadData.LoadNPCTalkData();

                // When online, the account login runs with no callback, so its outcome does not
                // hold up or change this local start.
                if (Application.internetReachability != NetworkReachability.NotReachable)
                {
                    DataSingleton<LoginManager>.Inst.AccountLogin(null);
                }
            }
            else
            {
                // Without a local save, continue begins from fresh first-play data instead.
                PlayerStatus.m_Instance.SetFirstPlayData();
            }
        }

        /// <summary>
        /// 開始按鈕按下執行
        /// </summary>
        /// <param name="go"></param>
        private void BtnStartOnClick(GameObject go)
        {
            // Continue, load and restart are ignored while the error panel is open, so a pending
            // confirmation cannot be bypassed.
            if (m_ErrorMessageGroup.GameObject.activeSelf)
            {
                return;
            }

            // The pressed button must carry an ImageData component; its m_iIndex picks the branch
            // below and is kept for LoadPlayerData after confirmation.
            m_iType = go.GetComponent<ImageData>().m_iIndex;
            string message = string.Empty;

            //繼續遊戲
            if (m_iType == 0)
            {
                //有玩過
                if (GameGlobal.m_bGamePassReturnToStart)
                {
                    // Clearing the flag here means a later run of Start takes the full
                    // initialisation path instead of returning early; unused assets are released
                    // and a collection is forced before gameplay starts.
                    GameGlobal.m_bGamePassReturnToStart = false;
                    //UnloadUnusedAssets
                    Resources.UnloadUnusedAssets();

                    //強制垃圾回收
                    System.GC.Collect();

                    StartGame();
                }
                else
                {
                    // Without the flag, continue loads local save data through LoadPlayerData with
                    // m_iType 0.
                    LoadPlayerData();
                }
            }
            //讀取-認證
            else if (m_iType == 1)
            {
                // Load and restart do nothing until confirmed: the first error button then calls
                // LoadPlayerData, and the second only closes the panel.
                message = Game.StringData.GetString(15, 312);
                ShowErrorMessage(message, ErrorType.DownLoad, true);
            }
            //重新開始
            else if (m_iType == 2)
            {
                message = Game.StringData.GetString(15, 314);
                ShowErrorMessage(message, ErrorType.ReStart, true);
            }
        }

        /// <summary>
        /// Carries out the action m_iType selects, either straight from a continue click or after
        /// the load or restart prompt is confirmed.
        /// </summary>
        private void LoadPlayerData()
        {
            //繼續遊戲
            if (m_iType == 0)
            {
                SetPlayerData();
                StartGame();
            }
            // 讀取-認證
            else if (m_iType == 1)
            {
                // Load is refused with a plain message until UploadSaveDataManager reports that
                // the upload has finished.
                if (!DataSingleton<UploadSaveDataManager>.Inst.IsUploadFinish)
                {
                    ShowErrorMessage(StringDataManager.Singleton.GetString(15, 315), ErrorType.Message, false);
                }
                else
                {
                    // Puid, bind account, account and upload flag are read before
                    // PlayerPrefs.DeleteAll wipes every key, then written back. The player keeps
                    // the same identity while local progress is cleared; empty strings are not
                    // restored.
                    string puid = DataSingleton<LoginManager>.Inst.Puid;
                    string saveBindAccount = PlayerPrefs.GetString(DataSingleton<LoginManager>.Inst.BindAccountKey, string.Empty);
                    string unityAccount = DataSingleton<LoginManager>.Inst.Account;
                    bool alreadyUpload = DataSingleton<UploadSaveDataManager>.Inst.IsAlreadyUpload;

                    PlayerPrefs.DeleteAll();
                    DataSingleton<LoginManager>.Inst.SavePreviousAccount();

                    if (!string.IsNullOrEmpty(puid))
                    {
                        PlayerPrefs.SetString(DataSingleton<LoginManager>.Inst.PuidKey, puid);
                    }

                    if (!string.IsNullOrEmpty(saveBindAccount))
                    {
                        PlayerPrefs.SetString(DataSingleton<LoginManager>.Inst.BindAccountKey, saveBindAccount);
                    }

                    if (!string.IsNullOrEmpty(unityAccount))
                    {
                        PlayerPrefs.SetString(DataSingleton<LoginManager>.Inst.UnityAccountKey, unityAccount);
                    }

                    if (alreadyUpload)
                    {
                        PlayerPrefs.SetInt(DataSingleton<UploadSaveDataManager>.Inst.FirstTimeKey, (int)OffOnState.On);
                    }

                    // With local progress gone, OnAccountLoginResult decides from the server's
                    // answer whether to start fresh or download data.
                    DataSingleton<LoginManager>.Inst.AccountLogin(OnAccountLoginResult);
                }
            }
            // 重新開始
            else if (m_iType == 2)
            {
                // Restart keeps the same identifiers as the load branch, but creates fresh
                // first-play data locally and starts at once with no server call.
                string puid = DataSingleton<LoginManager>.Inst.Puid;
                string saveBindAccount = PlayerPrefs.GetString(DataSingleton<LoginManager>.Inst.BindAccountKey, string.Empty);
                string unityAccount = DataSingleton<LoginManager>.Inst.Account;
                bool alreadyUpload = DataSingleton<UploadSaveDataManager>.Inst.IsAlreadyUpload;

                PlayerPrefs.DeleteAll();
                DataSingleton<LoginManager>.Inst.SavePreviousAccount();

                if (!string.IsNullOrEmpty(puid))
                {
                    PlayerPrefs.SetString(DataSingleton<LoginManager>.Inst.PuidKey, puid);
                }

                if (!string.IsNullOrEmpty(saveBindAccount))
                {
                    PlayerPrefs.SetString(DataSingleton<LoginManager>.Inst.BindAccountKey, saveBindAccount);
                }

                if (!string.IsNullOrEmpty(unityAccount))
                {
                    PlayerPrefs.SetString(DataSingleton<LoginManager>.Inst.UnityAccountKey, unityAccount);
                }

                if (alreadyUpload)
                {
                    PlayerPrefs.SetInt(DataSingleton<UploadSaveDataManager>.Inst.FirstTimeKey, (int)OffOnState.On);
                }

                PlayerStatus.m_Instance.SetFirstPlayData();
                StartGame();
            }
        }

        /// <summary>
        /// A new account gets first-play data and starts immediately. An existing account requests
        /// server data, and the game starts when LoadServerFinish fires OnLoadServerDataFinish. A
        /// failure shows a Message error closed by the first button.
        /// </summary>
        private void OnAccountLoginResult(AccountLoginResult res)
        {
            if (res.ResultValue == ReaultCode.Success)
            {
                if (res.NewAccount)
                {
                    PlayerStatus.m_Instance.SetFirstPlayData();
                    StartGame();
                }
                else
                {
                    Debug.LogWarning("<color=Green>讀取Server資料</color>");
                    SSaveLoadData.LoadServerData();
                }
            }
            else
            {
                ShowErrorMessage(StringDataManager.Singleton.GetString(15, 180), ErrorType.Message);
            }
        }

        #region ※Server讀取
        /// <summary>
        /// SSaveLoadData LoadServerFinish事件呼叫
        /// </summary>
        /// <param name="resultCode"></param>
        private void OnLoadServerDataFinish(ReaultCode resultCode)
        {
            // Error_PlayerData falls back to fresh first-play data. Any other code keeps what
            // SSaveLoadData loaded and calls PaidAdd when LoginManager reports a first time.
            if (resultCode == ReaultCode.Error_PlayerData)
            {
                Debug.LogWarning("<color=Green>重新創帳號</color>");
                PlayerStatus.m_Instance.SetFirstPlayData();
            }
            else
            {
                if (DataSingleton<LoginManager>.Inst.IsFirstTime)
                {
                    PlayerStatus.m_Instance.PaidAdd();
                }
            }

            // The confirmation panel stays open after the load prompt is accepted; this is where
            // it is finally hidden before the game starts.
            m_ErrorMessageGroup.GameObject.SetActive(false);
            StartGame();
        }
        #endregion

        /// <summary>
        /// 更新結束
        /// </summary>
        public void PatchEnd()
        {
            // Shows the start group holding continue, load and restart; StartOnClick opens
            // UIPatch, and this is the step that reveals the group afterwards.
            m_StartGruop.GameObject.SetActive(true);
        }

        /// <summary>
        /// SaveData設置後處理
        /// </summary>
        private void LoadSaveDataPostProcess()
        {
            // 開啟技能功能
            FormulaDataNode formula = Game.FormulaData.GetFormulaDataNode(LoginThirdPartyTimeLimit);

            // The formula entry whose ID equals LoginThirdPartyTimeLimit supplies two stage IDs.
            // m_ParamList[0] unlocks the skill UI and m_ParamList[1] the weapon UI once
            // CheckFrontStage passes; flags already at 1 are left alone.
            if (
                PlayerStatus.m_Instance.m_iUISkillType != 1 &&
                PlayerStatus.m_Instance.CheckFrontStage((int)formula.m_ParamList[0])
            )
            {
                PlayerStatus.m_Instance.m_iUISkillType = 1;
            }

            // 開啟武器功能
            if (
                PlayerStatus.m_Instance.m_iUIWeaponType != 1 &&
                PlayerStatus.m_Instance.CheckFrontStage((int)formula.m_ParamList[1])
            )
            {
                PlayerStatus.m_Instance.m_iUIWeaponType = 1;
            }

            //檢查QuestStage
            PlayerStatus.m_Instance.AddStageCharacterData();
        }

        /// <summary>
        /// 連線開始遊戲
        /// </summary>
        public void StartGame()
        {
            // Stops the start button's alpha tween, then applies unlock and skill-max checks to
            // the loaded or newly created player data before leaving this screen.
            m_BtnStart.GetComponent<TweenAlpha>().enabled = false;
            LoadSaveDataPostProcess();
            //檢察技能滿等
            PlayerStatus.m_Instance.CheckAllSkillMax();
            //顯示Loading前，先顯示最後關卡
            GameGlobal.m_bLogingGame = true;

            //有第一關存檔
            if (PlayerPrefs.HasKey("Teaching1"))
            {
                // With the Teaching1 key present, the loading screen goes to "ST000" in map mode;
                // otherwise the Teaching1 newbie sequence starts.
                GameGlobal.m_bMap = true;
                Game.UI.Get<UILoading>().show("ST000");
            }
            else
            {
                Game.NewbieCommand.StartNewbie("Teaching1", false);
            }

            // The quality level comes from PlayerStatus, so it is applied only after the data
            // steps above have filled it.
            QualitySettings.SetQualityLevel(PlayerStatus.m_Instance.m_iQualityStatus, true);
        }

        /// <summary>
        /// Reuses one panel. With two buttons the primary sits at x=156 beside the second;
        /// otherwise it is centred at x=0, both at y=-90. Calling this while the panel is open just
        /// replaces the text and the type.
        /// </summary>
        private void ShowErrorMessage(string message, ErrorType errorType, bool withTwoButton = false)
        {
            m_ErrorMessageGroup.GameObject.SetActive(true);

            if (withTwoButton)
            {
                m_BtnErrorMessage2.GameObject.SetActive(true);
                m_BtnErrorMessage.GameObject.transform.localPosition = new Vector3(156f, -90f, 0f);
            }
            else
            {
                m_BtnErrorMessage2.GameObject.SetActive(false);
                m_BtnErrorMessage.GameObject.transform.localPosition = new Vector3(0f, -90f, 0f);
            }

            m_ErrorType = errorType;
            m_LabelErrorMessage.Text = message;
        }

        /// <summary>
        /// 錯誤訊息按鈕按下後執行
        /// </summary>
        private void OnErrorMessageClick(GameObject go)
        {
            // The type is cleared before the switch so that a branch which reopens the panel, as
            // NoInternet does, keeps the new type it sets.
            ErrorType oldType = m_ErrorType;
            m_ErrorType = ErrorType.None;

            switch (oldType)
            {
                case ErrorType.Message:
                    m_ErrorMessageGroup.GameObject.SetActive(false);
                    m_bFirst = false;
                    break;
                case ErrorType.NoInternet:
                    m_ErrorMessageGroup.GameObject.SetActive(false);
                    string message = string.Format("{0}(ErrorCode=2)", Game.StringData.GetPreString(1, 3));
                    ShowErrorMessage(message, ErrorType.NoInternet);
                    break;
                case ErrorType.OldVersion:
                    m_ErrorMessageGroup.GameObject.SetActive(false);
                    Application.OpenURL(DataSingleton<LoginManager>.Inst.StoreUrl);
                    break;
                case ErrorType.BindAccount:
                    // Confirming binding retries third-party login, and its result goes through
                    // OnLoginThirdPartyAccount just as from the start button.
                    DataSingleton<LoginManager>.Inst.LoginThirdPartyAccount(OnLoginThirdPartyAccount);
                    m_ErrorMessageGroup.GameObject.SetActive(false);
                    break;
                // Confirming load or restart runs the stored m_iType action with the panel still
                // shown; a later ShowErrorMessage or OnLoadServerDataFinish changes or hides it.
                case ErrorType.DownLoad:
                    LoadPlayerData();
                    break;
                case ErrorType.ReStart:
                    LoadPlayerData();
                    break;
            }
        }

        /// <summary>
        /// 錯誤訊息按鈕2按下後執行
        /// </summary>
        private void OnErrorMessage2Click(GameObject go)
        {
            // The second button is the decline choice. Declining binding still opens the patch
            // screen, and declining load or restart only closes the panel. Other types leave the
            // panel open, and the type is cleared in every case.
            switch (m_ErrorType)
            {
                case ErrorType.BindAccount:
                    Game.UI.Get<UIPatch>().Show();
                    m_ErrorMessageGroup.GameObject.SetActive(false);
                    break;
                case ErrorType.DownLoad:
                case ErrorType.ReStart:
                    m_ErrorMessageGroup.GameObject.SetActive(false);
                    break;
            }

            m_ErrorType = ErrorType.None;
        }

        // Update is called once per frame
        void Update()
        {
            // The ID label is rewritten only when its text differs from "ID:" plus the current
            // Puid, so it is not reassigned every frame; an empty Puid leaves the label untouched.
            if (!string.IsNullOrEmpty(DataSingleton<LoginManager>.Inst.Puid))
            {
                if (!m_LabelPuid.Text.Equals("ID:" + DataSingleton<LoginManager>.Inst.Puid))
                {
                    m_LabelPuid.Text = "ID:" + DataSingleton<LoginManager>.Inst.Puid;
                }
            }
        }

        /// <summary>
        /// 場景結束時要呼叫
        /// </summary>
        void OnDestroy()
        {
            m_BtnStart = null;
            m_BtnErrorMessage = null;
            m_BtnErrorMessage2 = null;
            m_ErrorMessageGroup = null;
            m_StartGruop = null;
            m_BtnContinuation = null;
            m_BtnLoad = null;
            m_BtnReStart = null;
            m_BtnDecoration1 = null;
            m_BtnDecoration2 = null;
            // Drops the LoadServerFinish subscription so a later server load does not call into
            // this destroyed screen.
            SSaveLoadData.LoadServerFinish -= OnLoadServerDataFinish;
        }
        #endregion
    }
}
