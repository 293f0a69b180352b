/*
 * Runs the system layer for battle and town scenes. It provides a slide-out menu that nearly
 * freezes game time and counts collected treasure boxes, a shared message box, the combo counter,
 * reward and touch effects, and a settings panel for music, sound, quality, account binding and
 * save upload. Awake sizes the indexed settings lists before base.Awake, and AssignControl binds
 * each named child into a field and hooks its handlers, so later methods assume those fields are
 * set. Whoever opens the message box through SetMsg leaves a code in m_iCloseType, and
 * BtnOkOnPress, BtnCloseOnPress and BtnBreakOnPress read that code to choose what the released
 * button does. Update drives the combo fill, the 1.5 second combo timeout and a one-time aside
 * once a boss has died and this layer's boss cleanup has run.
 */
using OBRERIX.CW.SharedLibrary;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

namespace OBRERIX.CW.UI
{
    /// <summary>
    /// Every Control field below is filled only by a name match in AssignControl. A child whose
    /// name matches no case is ignored, and a field whose child is absent stays null for every
    /// method that uses it.
    /// </summary>
    public class UISystem : UILayer
    {
        /// <summary>
        /// Message box types of SetMsg; Info is MSGType.MTYPE_Msg
        /// </summary>
        public enum MsgBoardType
        {
            /// <summary>
            /// SetMsg compares its int argument against MSGType values, so this enum's single
            /// member does not choose a layout there.
            /// </summary>
            Info = 0
        }

        /// <summary>
        /// Probe address for FBClick and WeiboClick; when LoginManager reports IsForceUseHttp it
        /// goes through ConvertHttpsToHttp before the request is made.
        /// </summary>
        private const string m_strCheckConnectUrl = "https://google.com";
        /// <summary>
        /// Limit in seconds for checkInternetConnection, which sums Time.deltaTime, so it measures
        /// scaled game time rather than wall-clock time.
        /// </summary>
        private const float m_fCheckVerTimeOut = 5f;
        private const string m_strDownloadUrl = "https://play.google.com/store/apps/details?id=com.obrerix.velreren.wga";
        /// <summary>
        /// Slide-out menu panel. Its TweenPosition plays forward on open and backward in
        /// AndroidBreak, its TweenAlpha plays on Show, and its AudioSource plays on every toggle.
        /// </summary>
        private Control m_SystemBackground;

        /// <summary>
        /// Overlay shown only while the menu is open; presses on it place and replay the touch
        /// effect at the touch point.
        /// </summary>
        private Control m_BlackBase;
        private Control m_TouchEffectGroup;
        private Control m_TouchEffect1;
        private Control m_TouchEffect2;
        /// <summary>
        /// Menu toggle; its sprite is "BtnSystemGroup1" while open and "BtnSystemGroup2" after
        /// CloseSystemBackground.
        /// </summary>
        private Control m_BtnSystemGruup;
        /// <summary>
        /// Start shows exactly one of Leave and Return: Leave in the city scenes, Return everywhere
        /// else.
        /// </summary>
        private Control m_BtnLeave;
        private Control m_BtnSystem;
        private Control m_BtnReturn;
        /// <summary>
        /// Shown by PlayOnFinish only while the menu is open outside a city, and hidden again on
        /// close outside a city. The three labels below hold the copper, silver and gold counts
        /// written by SetTreasureBoxValue.
        /// </summary>
        private Control m_TreasureBoxGroup;
        private Control m_LabelCopper;
        private Control m_LabelSilver;
        private Control m_LabelGold;

        private Control m_Group;
        //箭頭所在
        private Control m_DirImageBase;
        private Control m_DirImage;

        /// <summary>
        /// Shown by GetReward and hidden with its tweens rewound in WinAniEnd.
        /// </summary>
        private Control m_WinGroup;
        private Control m_BoxImage;
        private Control m_WinBase;
        private Control m_LabelGet;

        //COMBO GROUP
        private Control m_ComboGroup;
        /// <summary>
        /// Its UISprite fillAmount is raised by Update after ShowCombo and zeroed in
        /// ReSetComboGroup.
        /// </summary>
        private Control m_ComboBackground;
        private Control m_WordImage2;
        private Control m_WordImage1;
        /// <summary>
        /// Ones and tens digits of GameGlobal.m_iCombo; both start as empty text.
        /// </summary>
        private Control m_LabelOnes;
        private Control m_LabelTens;

        //MSG GROUP

        private Control m_MsgGroup;
        private Control m_MsgBlackBase;
        private Control m_MsgBase;
        /// <summary>
        /// Shown only by the Thank layout of SetMsg and hidden again by ShowThankEnd.
        /// </summary>
        private Control m_LabelFree;
        private Control m_BtnOk;
        private Control m_BtnClose;
        private Control m_BtnBreak;
        /// <summary>
        /// Each Down control is a pressed-state image shown while its button is held and hidden on
        /// release.
        /// </summary>
        private Control m_BtnBreakDown;
        private Control m_BtnOkDown;
        private Control m_BtnCloseDown;
        private Control m_LabelMsg;

        private Control m_BtnTool;

        //連擊告知群體
        private Control m_ComboAddGroup;
        /// <summary>
        /// Shows the percentage passed to ShowComboHurt.
        /// </summary>
        private Control m_LabelAddValue;

        //SETTING GROUP
        private Control m_SettingGroup;
        private Control m_BtnCloseSetting;
        private Control m_BtnBindAccount;
        private Control m_SpriteBindAccount;
        private Control m_LabelBindAccount;
        private Control m_BtnUpload;
        private Control m_SpriteUpload;
        private Control m_LabelUpload;
        /// <summary>
        /// Covers the panel while CheckVersionAndUpload waits for the version request.
        /// </summary>
        private Control m_UploadMask;
        private Control m_EmailLabel;
        private Control m_BtnFB;
        private Control m_BtnWeibo;

        /// <summary>
        /// The nine lists are indexed by the BtnIndex or LabelData m_iIndex of each bound control:
        /// indices 0 and 1 for music and sound, and 0 to 2 for quality. A Check button is the
        /// clickable form of an unselected option, and a Select button is the highlighted form of
        /// the selected one.
        /// </summary>
        private List<Control> m_BtnCheckMusicVolumeList;
        private List<Control> m_BtnCheckSoundVolumeList;
        private List<Control> m_BtnCheckQualityList;
        private List<Control> m_BtnSelectMusicVolumeList;
        private List<Control> m_BtnSelectSoundVolumeList;
        private List<Control> m_BtnSelectQualityList;
        private List<Control> m_LabelSelectMusicVolumeList;
        private List<Control> m_LabelSelectSoundVolumeList;
        private List<Control> m_LabelSelectQualityList;

        /// <summary>
        /// Holds 0 while the menu is closed and 1 while it is open; BtnSystemGruupOnClick uses it
        /// to choose between opening and closing.
        /// </summary>
        private int m_iBtnSystemType;
        //關閉類型    0---->回大廳選單     1---->關閉遊戲
        private int m_iCloseType;

        /// <summary>
        /// Combo counts at which HP and MP regeneration last fired. SetComboValue fires again once
        /// the current combo is exactly the configured step past them, and the combo timeout in
        /// Update puts both back to 0.
        /// </summary>
        private int m_iOldHpCombo;
        private int m_iOldMpCombo;

        private int m_iOpenLog;

        /// <summary>
        /// Set to 1 by AndroidBreakOnNewBie and to 0 by Show; BtnCloseOnPress reads it to restore
        /// the menu background that was hidden.
        /// </summary>
        private int m_iBreakType;

        /// <summary>
        /// Remembers that m_Group was already active when AndroidBreakOnNewBie ran, so closing the
        /// prompt leaves the group active instead of hiding it.
        /// </summary>
        private bool m_bUIOpen;

        //是否為城市
        private bool m_bCity;

        /// <summary>
        /// True between opening and closing the menu; PlayOnFinish reads it.
        /// </summary>
        private bool m_bOpen;

        //連擊顯示
        private bool m_bCombo;
        /// <summary>
        /// Set by HideCombo and cleared by ReSetComboGroup, so a reset happens only after a hide.
        /// </summary>
        private bool m_bClose;

        //重置計數
        private bool m_bTimeReSet;

        //Boss是否死亡且落地
        private bool m_bBossDeadOnGound;

        //主介面UI關閉
        private bool m_bUIClose;

        //是否為城鎮購買
        private bool m_bCityBuy;

        /// <summary>
        /// m_fStartTime is when the current combo fill began. m_fReSetTime is the time of the last
        /// combo hit, and 0 means no timeout is pending.
        /// </summary>
        private float m_fStartTime;
        private float m_fReSetTime;

        /// <summary>
        /// Object reactivated by FightingEnd after a non-boss win, together with the monster points
        /// under it.
        /// </summary>
        private GameObject m_goFightingHide;

        /// <summary>
        /// Target scene for close type 2; set by MapGotoScene and cleared by Show.
        /// </summary>
        private string m_MoveSceneID;

        /// <summary>
        /// These are instance fields, so every running checkInternetConnection coroutine resets and
        /// advances this same pair.
        /// </summary>
        private bool m_bTimeOut = false;
        private float m_fTimeOut = 0f;

        /// <summary>
        /// Indices of the options picked in the settings panel. Show copies them from PlayerStatus,
        /// and only BtnCloseSettingOnClick writes them back.
        /// </summary>
        private int m_iMusicVolumeSelect = 0;
        private int m_iSoundVolumeSelect = 0;
        private int m_iQualitySelect = 0;

        /// <summary>
        /// True while the settings panel is open; when it is set, AndroidBreak(int) closes the
        /// panel instead of prompting.
        /// </summary>
        private bool m_bOpenSetting = false;

        /// <summary>
        /// Each entry is told to ChangeSetting when closing the settings changes music or sound;
        /// this class only creates the list.
        /// </summary>
        [HideInInspector]
        public List<AudioSourceData> m_AudioSourceDataList;

        /// <summary>
        /// Its replacement is set to LocalizationControl.g_currentFont by UpdateCurrentFont in
        /// Start; a null font is skipped.
        /// </summary>
        public UIFont m_goTextFont;
        //==========================================================================================

        public Control Group 
        { 
            get { return m_Group; } 
        }

        /// <summary>
        /// The cursor setting, the list creation and the event subscription all happen before
        /// base.Awake runs.
        /// </summary>
        protected override void Awake()
        {
            // Turns off autoHideCursor on every UICamera present when this layer wakes; cameras
            // created later keep their own setting.
            UICamera[] UICameraObjeArray = FindObjectsOfType<UICamera>();
            for (int i = 0; i < UICameraObjeArray.Length; ++i)
            {
                UICameraObjeArray[i].autoHideCursor = false;
            }

            m_BtnCheckMusicVolumeList = new List<Control>();
            m_BtnSelectMusicVolumeList = new List<Control>();
            m_LabelSelectMusicVolumeList = new List<Control>();
            m_BtnCheckSoundVolumeList = new List<Control>();
            m_BtnSelectSoundVolumeList = new List<Control>();
            m_LabelSelectSoundVolumeList = new List<Control>();
            // Each list gets placeholder null entries so AssignControl can store controls by
            // index. A control whose m_iIndex is 2 or more here, or 3 or more in the quality lists
            // below, raises ArgumentOutOfRangeException. A slot that no control fills stays null
            // and throws when the panel refreshes.
            for (int i = 0; i < 2; i++)
            {
                Control BastControlClass1 = null;
                m_BtnCheckMusicVolumeList.Add(BastControlClass1);
                m_BtnSelectMusicVolumeList.Add(BastControlClass1);
                m_LabelSelectMusicVolumeList.Add(BastControlClass1);
                m_BtnCheckSoundVolumeList.Add(BastControlClass1);
                m_BtnSelectSoundVolumeList.Add(BastControlClass1);
                m_LabelSelectSoundVolumeList.Add(BastControlClass1);
            }
            m_BtnCheckQualityList = new List<Control>();
            m_BtnSelectQualityList = new List<Control>();
            m_LabelSelectQualityList = new List<Control>();
            for (int i = 0; i < 3; i++)
            {
                Control BastControlClass1 = null;
                m_BtnCheckQualityList.Add(BastControlClass1);
                m_BtnSelectQualityList.Add(BastControlClass1);
                m_LabelSelectQualityList.Add(BastControlClass1);
            }

            m_AudioSourceDataList = new List<AudioSourceData>();

            // This is a static event. The handler removes itself after the first call, and
            // OnDestroy removes it again, so a destroyed layer is not reached through it.
            NewMonsterControl.OnBossDeadAndPlayedGroundAnim += OnBossDeadAndPlayedGroundAnim;

            // Called last so the lists above exist when the base class runs.
            base.Awake();
        }

        /// <summary>
        /// One-shot handler: it unsubscribes itself and raises the flag that Update pairs with
        /// m_bUIClose.
        /// </summary>
        private void OnBossDeadAndPlayedGroundAnim()
        {
            NewMonsterControl.OnBossDeadAndPlayedGroundAnim -= OnBossDeadAndPlayedGroundAnim;
            m_bBossDeadOnGound = true;
        }

        /// <summary>
        /// Removes the handlers added in AssignControl and Start, so the static monster event and
        /// the upload manager singleton no longer call back into this destroyed layer.
        /// </summary>
        void OnDestroy()
        {
            NewMonsterControl.OnBossDeadAndPlayedGroundAnim -= OnBossDeadAndPlayedGroundAnim;
            m_BtnBindAccount.OnClick -= BindAccountClick;
            m_BtnUpload.OnClick -= UploadClick;
            m_BtnFB.OnClick -= FBClick;
            m_BtnWeibo.OnClick -= WeiboClick;
            DataSingleton<UploadSaveDataManager>.Inst.UploadFinish -= OnUploadSaveFinish;
        }

        /// <summary>
        /// Sets per-scene state once: the close and combo counters, which exit button shows, the
        /// treasure labels, the account and upload buttons, and the font.
        /// </summary>
        void Start()
        {
            m_iBtnSystemType = 0;
            m_iCloseType = 0;

            m_iOldHpCombo = 0;
            m_iOldMpCombo = 0;

            m_iOpenLog = 0;
            //判斷結構是否為城市(暫時範例)
            //城鎮鎖定Button
            if (Application.loadedLevelName.Equals("ST000"))
            {
                // ST000 here, and ST0001 to ST0004 below, count as city scenes. In them Leave
                // shows, and the menu never shows or hides the treasure box group.
                m_bCity = true;
                m_BtnLeave.GameObject.SetActive(true);
                m_BtnReturn.GameObject.SetActive(false);
            }
            else if (Application.loadedLevelName.Equals("ST0001") || Application.loadedLevelName.Equals("ST0002") || Application.loadedLevelName.Equals("ST0003") || Application.loadedLevelName.Equals("ST0004"))
            {
                m_BtnLeave.GameObject.SetActive(true);
                m_BtnReturn.GameObject.SetActive(false);
                m_bCity = true;
            }
            else
            {
                // Every other scene counts as a battle map: Return shows and m_bCity is false.
                m_BtnLeave.GameObject.SetActive(false);
                m_BtnReturn.GameObject.SetActive(true);
                m_bCity = false;
            }

            //判斷箭頭是否出現------Tilemap可以出現  城鎮 Boss關卡不會出現
            m_bOpen = false;

            // Counts start at zero and are filled only when the menu opens.
            m_LabelCopper.Text = "0";
            m_LabelSilver.Text = "0";
            m_LabelGold.Text = "0";

            m_bBossDeadOnGound = false;
            m_bUIClose = false;

            UpdateBindAccountUI();

            UpdateCurrentFont();
            // Read only here, so if the layer starts during a battle the upload button stays grey
            // with its collider off for this layer's whole life; otherwise it stays enabled.
            if (GameGlobal.m_bIsBattling)
            {
                m_SpriteUpload.GetComponent<UISprite>().color = Color.gray;
                m_LabelUpload.GetComponent<UILabel>().color = Color.gray;
                m_BtnUpload.GameObject.GetComponent<BoxCollider>().enabled = false; //戰鬥中無法上傳
            }
            else
            {
                m_SpriteUpload.GetComponent<UISprite>().color = Color.white;
                m_LabelUpload.GetComponent<UILabel>().color = Color.white;
                m_BtnUpload.GameObject.GetComponent<BoxCollider>().enabled = true;
            }
            m_UploadMask.GameObject.SetActive(false);

            // Paired with the removal in OnDestroy; the result of UploadSaveData arrives in
            // OnUploadSaveFinish.
            DataSingleton<UploadSaveDataManager>.Inst.UploadFinish += OnUploadSaveFinish;
        }

        /// <summary>
        /// 自動產生的函式
        /// </summary>
        protected override void AssignControl(Transform sender)
        {
            // Matches on the child's object name. Handlers are added with +=, so binding the same
            // child twice would call its handler twice.
            switch (sender.name)
            {
                case "Group":
                    m_Group = (Control)sender;
                    break;
                case "SystemBackground":
                    m_SystemBackground = (Control)sender;
                    break;
                case "BtnSystemGruup":
                    m_BtnSystemGruup = (Control)sender;
                    m_BtnSystemGruup.OnClick += BtnSystemGruupOnClick;
                    break;
                case "BlackBase":
                    m_BlackBase = (Control)sender;
                    m_BlackBase.OnPress += BlackBaseOnPress;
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
                case "TreasureBoxGroup":
                    m_TreasureBoxGroup = (Control)sender;
                    break;
                case "LabelCopper":
                    m_LabelCopper = (Control)sender;
                    break;
                case "LabelSilver":
                    m_LabelSilver = (Control)sender;
                    break;
                case "LabelGold":
                    m_LabelGold = (Control)sender;
                    break;
                case "BtnLeave":
                    m_BtnLeave = (Control)sender;
                    m_BtnLeave.OnClick += BtnLeaveOnClick;
                    break;
                case "BtnSystem":
                    m_BtnSystem = (Control)sender;
                    m_BtnSystem.OnClick += BtnSystemOnClick;
                    break;
                case "BtnReturn":
                    m_BtnReturn = (Control)sender;
                    m_BtnReturn.OnClick += BtnReturnOnClick;
                    break;
                case "DirImageBase":
                    m_DirImageBase = (Control)sender;
                    break;
                case "DirImage":
                    m_DirImage = (Control)sender;
                    break;
                case "WinGroup":
                    m_WinGroup = (Control)sender;
                    break;
                case "WinBase":
                    m_WinBase = (Control)sender;
                    break;
                case "BoxImage":
                    m_BoxImage = (Control)sender;
                    break;
                case "LabelGet":
                    m_LabelGet = (Control)sender;
                    break;
                case "ComboGroup":
                    m_ComboGroup = (Control)sender;
                    break;
                case "ComboBackground":
                    m_ComboBackground = (Control)sender;
                    break;
                case "WordImage2":
                    m_WordImage2 = (Control)sender;
                    break;
                case "WordImage1":
                    m_WordImage1 = (Control)sender;
                    break;
                case "LabelOnes":
                    m_LabelOnes = (Control)sender;
                    // Cleared so the counter shows nothing until the first SetComboValue.
                    m_LabelOnes.Text = string.Empty;
                    break;
                case "LabelTens":
                    m_LabelTens = (Control)sender;
                    m_LabelTens.Text = string.Empty;
                    break;
                case "MsgGroup":
                    m_MsgGroup = (Control)sender;
                    break;
                case "MsgBase":
                    m_MsgBase = (Control)sender;
                    break;
                case "LabelFree":
                    m_LabelFree = (Control)sender;
                    break;
                case "MsgBlackBase":
                    m_MsgBlackBase = (Control)sender;
                    break;
                case "BtnBreak":
                    m_BtnBreak = (Control)sender;
                    m_BtnBreak.OnPress += BtnBreakOnPress;
                    break;
                case "BtnBreakDown":
                    m_BtnBreakDown = (Control)sender;
                    break;
                case "BtnOk":
                    m_BtnOk = (Control)sender;
                    m_BtnOk.OnPress += BtnOkOnPress;
                    break;
                case "BtnClose":
                    m_BtnClose = (Control)sender;
                    m_BtnClose.OnPress += BtnCloseOnPress;
                    break;
                case "BtnOkDown":
                    m_BtnOkDown = (Control)sender;
                    break;
                case "BtnCloseDown":
                    m_BtnCloseDown = (Control)sender;
                    break;
                case "LabelMsg":
                    m_LabelMsg = (Control)sender;

                    break;
                case "BtnTool":
                    m_BtnTool = (Control)sender;
                    m_BtnTool.OnClick += BtnToolOnClick;
                    break;
                case "ComboAddGroup":
                    m_ComboAddGroup = (Control)sender;
                    break;
                case "LabelAddValue":
                    m_LabelAddValue = (Control)sender;
                    break;
                case "SettingGroup":
                    m_SettingGroup = (Control)sender;
                    break;
                // Filled once here from the login Puid; no field keeps this control, so it is
                // never refreshed.
                case "UIDValueLabel":
                    ((Control)sender).Text = DataSingleton<LoginManager>.Inst.Puid;
                    break;
                case "EmailLabel":
                    m_EmailLabel = (Control)sender;
                    break;
                case "BtnCloseSetting":
                    m_BtnCloseSetting = (Control)sender;
                    m_BtnCloseSetting.OnClick += BtnCloseSettingOnClick;
                    break;
                case "BtnCheckMusicVolume":
                    Control CtrlBtnCheckMusicVolume = (Control)sender;
                    CtrlBtnCheckMusicVolume.OnClick += BtnCheckMusicVolumeOnClick;
                    // The slot comes from the control's BtnIndex component, and the null
                    // placeholder from Awake is overwritten. A child without that component throws
                    // here.
                    m_BtnCheckMusicVolumeList[CtrlBtnCheckMusicVolume.GetComponent<BtnIndex>().m_iIndex] = CtrlBtnCheckMusicVolume;
                    break;
                case "BtnSelectMusicVolume":
                    Control CtrlBtnSelectMusicVolume = (Control)sender;
                    m_BtnSelectMusicVolumeList[CtrlBtnSelectMusicVolume.GetComponent<BtnIndex>().m_iIndex] = CtrlBtnSelectMusicVolume;
                    break;
                case "LabelSelectMusicVolume":
                    Control CtrlabelSelectMusicVolume = (Control)sender;
                    // Labels take their slot from LabelData instead of BtnIndex.
                    m_LabelSelectMusicVolumeList[CtrlabelSelectMusicVolume.GetComponent<LabelData>().m_iIndex] = CtrlabelSelectMusicVolume;
                    break;
                case "BtnCheckSoundVolume":
                    Control CtrlBtnCheckSoundVolume = (Control)sender;
                    CtrlBtnCheckSoundVolume.OnClick += BtnCheckSoundVolumeOnClick;
                    m_BtnCheckSoundVolumeList[CtrlBtnCheckSoundVolume.GetComponent<BtnIndex>().m_iIndex] = CtrlBtnCheckSoundVolume;
                    break;
                case "BtnSelectSoundVolume":
                    Control CtrlBtnSelectSoundVolume = (Control)sender;
                    m_BtnSelectSoundVolumeList[CtrlBtnSelectSoundVolume.GetComponent<BtnIndex>().m_iIndex] = CtrlBtnSelectSoundVolume;
                    break;
                case "LabelSelectSoundVolume":
                    Control CtrlabelSelectSoundVolume = (Control)sender;
                    m_LabelSelectSoundVolumeList[CtrlabelSelectSoundVolume.GetComponent<LabelData>().m_iIndex] = CtrlabelSelectSoundVolume;
                    break;
                case "BtnCheckQuality":
                    Control CtrlBtnCheckQuality = (Control)sender;
                    CtrlBtnCheckQuality.OnClick += BtnCheckQualityOnClick;
                    m_BtnCheckQualityList[CtrlBtnCheckQuality.GetComponent<BtnIndex>().m_iIndex] = CtrlBtnCheckQuality;
                    break;
                case "BtnSelectQuality":
                    Control CtrlBtnSelectQuality = (Control)sender;
                    m_BtnSelectQualityList[CtrlBtnSelectQuality.GetComponent<BtnIndex>().m_iIndex] = CtrlBtnSelectQuality;
                    break;
                case "LabelSelectQuality":
                    Control CtrlabelSelectQuality = (Control)sender;
                    m_LabelSelectQualityList[CtrlabelSelectQuality.GetComponent<LabelData>().m_iIndex] = CtrlabelSelectQuality;
                    break;
                case "BindAccountGroup":
                    // The whole group acts as the bind button; its collider is what
                    // UpdateBindAccountUI turns on and off.
                    m_BtnBindAccount = (Control)sender;
                    m_BtnBindAccount.OnClick += BindAccountClick;
                    break;
                case "BindAccountSprite":
                    m_SpriteBindAccount = (Control)sender;
                    break;
                case "BindAccountLabel":
                    m_LabelBindAccount = (Control)sender;
                    break;
                case "UploadGroup":
                    m_BtnUpload = (Control)sender;
                    m_BtnUpload.OnClick += UploadClick;
                    break;
                case "UploadSprite":
                    m_SpriteUpload = (Control)sender;
                    break;
                case "UploadLabel":
                    m_LabelUpload = (Control)sender;
                    break;
                case "UploadMask":
                    m_UploadMask = (Control)sender;
                    break;
                case "BtnFB":
                    m_BtnFB = (Control)sender;
                    m_BtnFB.OnClick += FBClick;
                    break;
                case "BtnWeibo":
                    m_BtnWeibo = (Control)sender;
                    m_BtnWeibo.OnClick += WeiboClick;
                    break;
            }
        }

        /// <summary>
        /// Resets per-opening state and loads the stored music, sound and quality into the
        /// selection fields. It then activates the group and plays the background's alpha tween.
        /// </summary>
        public void Show()
        {
            m_iBreakType = 0;
            m_MoveSceneID = string.Empty;
            m_bOpenSetting = false;

            // Because the selections load from PlayerStatus here, picks made in an earlier opening
            // but never confirmed by closing the settings are dropped.
            m_iMusicVolumeSelect = PlayerStatus.m_Instance.m_iMusicStatus;
            m_iSoundVolumeSelect = PlayerStatus.m_Instance.m_iSoundStatus;
            SetQualitySelectByStatus();

            m_Group.GameObject.SetActive(true);
            m_SystemBackground.GetComponent<TweenAlpha>().Play();
        }

        public void Hide()
        {
            // Only deactivates the group; flags such as m_bOpen and Time.timeScale keep their
            // values.
            m_Group.GameObject.SetActive(false);
        }

        #region 按鈕事件
        /// <summary>
        /// Toggles the system menu; the click is ignored with more than one touch or after a win.
        /// </summary>
        private void BtnSystemGruupOnClick(GameObject go)
        {
            //防多點
            if (Input.touchCount > 1)
                return;
            //勝利時不能按
            if (GameGlobal.m_bWin)
                return;

            if (m_iBtnSystemType == 0)
            {
                // If another UI already holds control, the menu does not open. Otherwise this
                // layer takes control and records its own name as the open UI.
                if (GameGlobal.m_bUncontrollable)
                    return;
                GameGlobal.m_bUncontrollable = true;
                //開啟中的UI為System介面
                PlayerStatus.m_Instance.m_strOpenUIName = name;
                GameGlobal.m_bCantTouchOpenUI = true;
                m_iBtnSystemType = 1;
                m_SystemBackground.GetComponent<TweenPosition>().Play(true);
                go.GetComponent<UISprite>().spriteName = "BtnSystemGroup1";
                GameGlobal.m_bTimeOut = true;
                // Near zero rather than 0, so scaled time still advances, but very slowly: at 60
                // frames per second one frame adds about 0.0000000167 seconds.
                Time.timeScale = 0.000001f;

                m_BlackBase.GameObject.SetActive(true);
                m_bOpen = true;
                // Counts are taken only at opening and are not updated while the menu stays open.
                SetTreasureBoxValue();
            }
            else if (m_iBtnSystemType == 1)
            {
                // Closing path: AndroidBreak plays the slide backwards and restores time and
                // flags.
                AndroidBreak();
                GameGlobal.m_bUncontrollable = false;
            }

            //播音效
            m_SystemBackground.GetComponent<AudioSource>().Play(); //ClipWindows11划入
        }

        /// <summary>
        /// Undoes each flag the open path set, restores normal time, hides the overlay and resets
        /// the counts to zero. Outside a city it also hides the treasure box group.
        /// </summary>
        private void CloseSystemBackground()
        {
            GameGlobal.m_bUncontrollable = false;
            GameGlobal.m_bCantTouchOpenUI = false;
            PlayerStatus.m_Instance.m_strOpenUIName = string.Empty;
            m_iBtnSystemType = 0;
            m_BtnSystemGruup.GetComponent<UISprite>().spriteName = "BtnSystemGroup2";
            Time.timeScale = 1.0f;
            GameGlobal.m_bTimeOut = false;

            m_BlackBase.GameObject.SetActive(false);
            m_bOpen = false;

            if (!m_bCity)
                m_TreasureBoxGroup.GameObject.SetActive(false);
            m_LabelCopper.Text = "0";
            m_LabelSilver.Text = "0";
            m_LabelGold.Text = "0";
        }

        /// <summary>
        /// Plays the menu slide backwards and then restores state. This overload takes no close
        /// type and does not touch the message box.
        /// </summary>
        public void AndroidBreak()
        {
            m_SystemBackground.GetComponent<TweenPosition>().Play(false);
            CloseSystemBackground();
        }

        /// <summary>
        /// Shows the treasure box group only while m_bOpen is true and the scene is not a city, so
        /// a call after closing does nothing.
        /// </summary>
        public void PlayOnFinish()
        {
            if (m_bOpen && !m_bCity)
                m_TreasureBoxGroup.GameObject.SetActive(true);
        }

        /// <summary>
        /// Fills the three labels from the player's two treasure box lists.
        /// </summary>
        private void SetTreasureBoxValue()
        {
            //抓GameSetting Tag物件
            GameObject go = GameObject.FindWithTag("GameSetting");
            // Without an object tagged GameSetting it logs an error, and the labels keep their
            // current text.
            if (go == null)
            {
                Debug.LogError("抓不到主結構");
                return;
            }

            //SystemGroup.cs內GetTreasureBox使用的是Static List且會清除 故只存在一個 故抓值為不正確
            int iCopper = 0;
            int iSilver = 0;
            int iGold = 0;
            for (int i = 0; i < PlayerStatus.m_Instance.m_MonsterTreasureBoxList.Count; ++i)
            {
                if (PlayerStatus.m_Instance.m_MonsterTreasureBoxList[i].m_iType == 3)
                    iCopper += 1;

                if (PlayerStatus.m_Instance.m_MonsterTreasureBoxList[i].m_iType == 2)
                {
                    iSilver += 1;
                }
                else if (PlayerStatus.m_Instance.m_MonsterTreasureBoxList[i].m_iType == 1)
                {
                    iGold += 1;
                }
            }

            // The special list follows the same rule and adds to the same totals.
            for (int i = 0; i < PlayerStatus.m_Instance.m_SpecialTreasureBoxList.Count; ++i)
            {
                if (PlayerStatus.m_Instance.m_SpecialTreasureBoxList[i].m_iType == 3)
                    iCopper += 1;

                if (PlayerStatus.m_Instance.m_SpecialTreasureBoxList[i].m_iType == 2)
                {
                    iSilver += 1;
                }
                else if (PlayerStatus.m_Instance.m_SpecialTreasureBoxList[i].m_iType == 1)
                {
                    iGold += 1;
                }
            }

            m_LabelCopper.Text = iCopper.ToString();
            m_LabelSilver.Text = iSilver.ToString();
            m_LabelGold.Text = iGold.ToString();
        }

        /// <summary>
        /// Shows or hides the direction arrow, but does nothing during a fight or a boss stage.
        /// </summary>
        public void GuideVisible(bool bVisible)
        {
            //可能要控制燈馬號，新手引導不開啟時不能開
            if (GameGlobal.m_bFighting || GameGlobal.m_bBoss)
                return;

            m_DirImageBase.GameObject.SetActive(bVisible);
        }

        /// <summary>
        /// Sets the arrow to bVisible without the fight and boss checks of GuideVisible.
        /// </summary>
        public void GuideVisibleFalse(bool bVisible) 
        {
            m_DirImageBase.GameObject.SetActive(bVisible);
        }
        
        /// <summary>
        /// Shows the win panel. For a non-zero iType it also shows a treasure box that tweens
        /// toward a point above the player. goFightingHide is kept for FightingEnd.
        /// </summary>
        public void GetReward(int iType, GameObject goFightingHide)
        {
            m_goFightingHide = goFightingHide;
            m_WinGroup.GameObject.SetActive(true);
            m_WinBase.GetComponent<TweenAlpha>().Play();
            m_WinBase.GetComponent<TweenScale>().Play();
            if (iType != 0)
            {
                // The sprite name is built from the type, so type 2 uses "TreasureBox2".
                string strGetType = "TreasureBox" + iType.ToString();
                m_BoxImage.GetComponent<UISprite>().spriteName = strGetType;
                m_BoxImage.GameObject.SetActive(true);
				m_LabelGet.GameObject.SetActive(true);
                //計算位置
                GameObject goPlayer = GameObject.FindGameObjectWithTag("Player");
                if (goPlayer != null)
                {
                    // A point one unit above the player becomes a screen point and is then shifted
                    // to screen-centre coordinates: y minus height plus half height, and x minus
                    // half width. On a 1280 by 720 screen, a point at (800, 500) becomes (160,
                    // 140) before pixelSizeAdjustment scales it.
                    Vector3 vec3 = new Vector3(goPlayer.transform.position.x, (goPlayer.transform.position.y + 1.0f), goPlayer.transform.position.z);
                    Vector3 vec3View = Camera.main.WorldToScreenPoint(vec3);
                    vec3View.y = vec3View.y - Screen.height;
                    vec3View.z = 0.0f;
                    vec3View.y += (Screen.height >> 1);
                    vec3View.x -= (Screen.width >> 1);
                    vec3View *= Game.UI.Root.pixelSizeAdjustment;
                    m_BoxImage.GetComponent<TweenPosition>().to = vec3View;
                    m_BoxImage.GetComponent<TweenPosition>().Play();
                }
					
                // Without an object tagged Player, the box still scales, but its TweenPosition
                // target is left unchanged.
                m_BoxImage.GetComponent<TweenScale>().Play();
            }
				else
				{
					// Type 0 shows the panel with neither the box nor the label.
					m_BoxImage.GameObject.SetActive(false);
					m_LabelGet.GameObject.SetActive(false);
				}
        }

        /// <summary>
        /// Hides the box and rewinds both tweens so the next GetReward starts them from the
        /// beginning.
        /// </summary>
        public void GetBoxPlayEnd()
        {
            m_BoxImage.GameObject.SetActive(false);
            m_BoxImage.GetComponent<TweenPosition>().ResetToBeginning();
            m_BoxImage.GetComponent<TweenScale>().ResetToBeginning();
        }

        /// <summary>
        /// Acts on press down only. The touch position goes through the UI camera into world space
        /// and then into the overlay's local space, where the effect group is placed.
        /// </summary>
        private void BlackBaseOnPress(GameObject go, bool bState)
        {
            if (bState)
            {
                Vector3 vec3 = UICamera.currentCamera.ScreenToWorldPoint(UICamera.currentTouch.pos);
                //座標轉換到物件內
                vec3 = go.transform.InverseTransformPoint(vec3);

                m_TouchEffectGroup.GameObject.transform.localPosition = vec3;

                m_TouchEffectGroup.GameObject.SetActive(true);

                TweenAlpha TA1 = m_TouchEffect1.GetComponent<TweenAlpha>();
                TweenAlpha TA2 = m_TouchEffect2.GetComponent<TweenAlpha>();
                TweenScale TS2 = m_TouchEffect2.GetComponent<TweenScale>();

                // Rewinding before playing restarts the effect on every tap, even one made while
                // the previous effect is still running.
                TA1.ResetToBeginning();
                TA2.ResetToBeginning();
                TS2.ResetToBeginning();

                TA1.Play();
                TA2.Play();
                TS2.Play();
            }
        }

        /// <summary>
        /// Hides the effect group; the next press rewinds the tweens.
        /// </summary>
        public void TouchEffectEnd()
        {
            m_TouchEffectGroup.GameObject.SetActive(false);
        }

        /// <summary>
        /// Hides and rewinds the win panel, then ends the fight. On a boss stage, control stays
        /// locked here.
        /// </summary>
        public void WinAniEnd()
        {
            m_WinGroup.GameObject.SetActive(false);
            m_WinBase.GetComponent<TweenAlpha>().ResetToBeginning();
            m_WinBase.GetComponent<TweenScale>().ResetToBeginning();
            if (!GameGlobal.m_bBoss)
                GameGlobal.m_bUncontrollable = false;   //BOSS則改由 XX接說話結束時解除
            FightingEnd();
        }

        /// <summary>
        /// Starts the combo display: the fill timing begins at m_fStartTime, the timeout is armed,
        /// and the first value is shown.
        /// </summary>
        public void ShowCombo()
        {
            m_ComboGroup.GameObject.SetActive(true);
            m_bCombo = true;
            m_fStartTime = Time.time;
            m_WordImage2.GetComponent<TweenAlpha>().Play();
            m_WordImage2.GetComponent<TweenPosition>().Play();
            m_WordImage1.GetComponent<TweenAlpha>().Play();
            m_WordImage1.GetComponent<TweenPosition>().Play();
            m_LabelOnes.GameObject.SetActive(true);
            m_bTimeReSet = true;
            SetComboValue();
        }

        /// <summary>
        /// Runs for each combo hit: it updates the best combo, handles regeneration, refreshes the
        /// digits and restarts the ones animation.
        /// </summary>
        public void SetComboValue()
        {
            if (PlayerStatus.m_Instance.m_iMaxCombo < GameGlobal.m_iCombo)
            {
                PlayerStatus.m_Instance.m_iMaxCombo = GameGlobal.m_iCombo;
            }

            // Reports the stored best combo, not the current one, on every hit.
            PlayerStatus.m_Instance.CheckAchievement(1, 6, string.Empty, 0, PlayerStatus.m_Instance.m_iMaxCombo);

            #region 連擊回血
            // Uses an equality test on each call. With m_iComboHp 10, m_iReplyHp 5 and max HP
            // 1200, a combo of 10 adds 60 HP and moves the baseline to 10, so the next grant comes
            // at 20.
            if (GameGlobal.m_iCombo - m_iOldHpCombo == PlayerStatus.m_Instance.m_iComboHp)
            {
                m_iOldHpCombo = GameGlobal.m_iCombo;
                //回復數值
                int iAddhp = (int)(PlayerStatus.m_Instance.m_iMaxHp * (PlayerStatus.m_Instance.m_iReplyHp / 100.0f));
                // The grant is the reply percentage divided by 100.0f, times max HP, truncated
                // toward zero, so 5 percent of 30 HP gives 1.
                PlayerStatus.m_Instance.AddHp(iAddhp);
            }

            // MP follows the same rule with m_iComboMp and m_iReplyMp.
            if (GameGlobal.m_iCombo - m_iOldMpCombo == PlayerStatus.m_Instance.m_iComboMp)
            {
                m_iOldMpCombo = GameGlobal.m_iCombo;
                //回復數值
                int iAddMp = (int)(PlayerStatus.m_Instance.m_iMaxMp * (PlayerStatus.m_Instance.m_iReplyMp / 100.0f));
                PlayerStatus.m_Instance.AddMp(iAddMp);
            }
            #endregion

            // Restarts the 1.5 second window that Update checks.
            m_fReSetTime = Time.time;
            // Tens are written only when non-zero. Combo 37 shows 3 and 7, and combo 123 shows 12
            // and 3. Combo 5 leaves the tens label as it was, which is empty after a reset.
            int iTens = GameGlobal.m_iCombo / 10;
            if (iTens != 0)
                m_LabelTens.Text = iTens.ToString();

            int iOnes = GameGlobal.m_iCombo % 10;
            m_LabelOnes.Text = iOnes.ToString();

            // Stopping first makes the animation restart from its beginning on every hit.
            Animation AN = m_LabelOnes.GetComponent<Animation>();
            if (AN.isPlaying)
                AN.Stop();
            AN.Play();
        }
        
        /// <summary>
        /// Starts the hide: it hides the ones digit, plays the background's position tween,
        /// reverses the word tweens and drops the hurt display. m_ComboGroup itself is deactivated
        /// later, in ReSetComboGroup.
        /// </summary>
        void HideCombo()
        {
            m_bClose = true;
            m_LabelOnes.GameObject.SetActive(false);
            m_ComboBackground.GetComponent<TweenPosition>().Play();
            m_WordImage2.GetComponent<TweenAlpha>().Play(false);
            m_WordImage2.GetComponent<TweenPosition>().Play(false);
            m_WordImage1.GetComponent<TweenAlpha>().Play(false);
            m_WordImage1.GetComponent<TweenPosition>().Play(false);
            m_ComboAddGroup.GameObject.SetActive(false);
            m_ComboAddGroup.GetComponent<TweenPosition>().ResetToBeginning();
        }
        //HideCombo 完 刷新
        public void ReSetComboGroup()
        {
            // Acts only after HideCombo and clears the flag, so a second call does nothing.
            // Everything is rewound so the next ShowCombo starts fresh.
            if(m_bClose)
            {
                m_bClose = false;
                // An empty fill lets Update raise it from zero on the next combo.
                m_ComboBackground.GetComponent<UISprite>().fillAmount = 0.0f;
                m_ComboBackground.GetComponent<TweenPosition>().ResetToBeginning();
                m_WordImage2.GetComponent<TweenAlpha>().ResetToBeginning();
                m_WordImage2.GetComponent<TweenPosition>().ResetToBeginning();
                m_WordImage1.GetComponent<TweenAlpha>().ResetToBeginning();
                m_WordImage1.GetComponent<TweenPosition>().ResetToBeginning();
                m_LabelTens.Text = string.Empty;
                m_LabelOnes.Text = string.Empty;
                m_ComboGroup.GameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Closes out a fight: it clears the combo, banks the experience gained, and either hides
        /// the boss UI or reopens the hidden area.
        /// </summary>
        private void FightingEnd()
        {
            m_fReSetTime = 0.0f;
            m_bTimeReSet = false;
            HideCombo();
            GameGlobal.m_iCombo = 0;

            // Adds this fight's experience to the running total and zeroes it, so it is not added
            // twice.
            PlayerStatus.m_Instance.m_iGetExp += PlayerStatus.m_Instance.m_iNowGetExp;
            PlayerStatus.m_Instance.m_iNowGetExp = 0;
            if (GameGlobal.m_bBoss)
            {
                // Boss path, over objects tagged cForm: the aside ends its movie event only when
                // no kill-boss movie event is set, and the control and system layers are hidden.
                // m_bUIClose lets Update show the aside once the boss has also landed.
                GameObject[] Objects = GameObject.FindGameObjectsWithTag("cForm");
                for (int i = 0; i < Objects.Length; ++i)
                {
                    if (GameGlobal.m_sKillBossMovieEventID == string.Empty && Objects[i].name.Equals("cFormAside"))
                        Objects[i].GetComponent<UIAside>().MovieEventShowEnd();
                    if (Objects[i].name.Equals("cFormControl"))
                        Objects[i].GetComponent<UIControl>().Hide();
                    if (Objects[i].name.Equals("cFormSystem"))
                        Objects[i].GetComponent<UISystem>().Hide();
                }
                m_bUIClose = true;
            }
            else if (m_goFightingHide != null)
            {
                // Non-boss path: the hidden object comes back and each MonsterPoint under it gets
                // NextOpen. Inside a tower, the portal item opens too.
                m_goFightingHide.SetActive(true);
                MonsterPoint[] MonsterPoints = m_goFightingHide.GetComponentsInChildren<MonsterPoint>();
                for (int i = 0; i < MonsterPoints.Length; ++i)
                {
                    MonsterPoints[i].NextOpen();
                }
                if (GameGlobal.m_bInTower)
                    TowerControl.m_Instance.OpenInteractiveItem_Portal();
            }

            GameGlobal.m_bFighting = false;
        }

        /// <summary>
        /// Close type 1 makes OK quit the application.
        /// </summary>
        private void BtnLeaveOnClick(GameObject go)
        {
            AndroidBreak(1);
        }

        private void BtnSystemOnClick(GameObject go) 
        {
            ShowSetting();
        }

        /// <summary>
        /// With the settings panel open, this only closes that panel. Otherwise it returns early
        /// while a tutorial is playing; if not, it stores the close type and shows a confirmation
        /// whose text depends on whether iType is 1.
        /// </summary>
        public void AndroidBreak(int iType)
        {
            if(m_bOpenSetting)
            {
                BtnCloseSettingOnClick(m_BtnCloseSetting.GameObject);
            }
            else
            {
                GameGlobal.m_bCantTouchOpenUI = false;
                // m_bCantTouchOpenUI is cleared before this check, so it stays cleared even when
                // the tutorial blocks the prompt.
                if(!PlayerStatus.m_Instance.m_strPlayNewbie.Equals(string.Empty))
                {
                    //播放中，第一次教學無法退出
                    return;
                }
                // SetMsg with the Msg layout leaves m_iCloseType alone, so the value stored here
                // is what OK acts on.
                m_iCloseType = iType;
                string strMsg = string.Empty;
                if (iType == 1)
                {
                    strMsg = Game.StringData.GetString(15, 121);
                }
                else
                {
                    strMsg = Game.StringData.GetString(15, 120);
                }
                SetMsg(strMsg, (int)MSGType.MTYPE_Msg);
            }
        }

        private void BtnReturnOnClick(GameObject go)
        {
            // Close type 0 makes OK return to ST000.
            AndroidBreak(0);
        }

        /// <summary>
        /// Opens the leave prompt from outside the menu. It marks break type 1, makes sure the
        /// group is showing while remembering whether it already was, hides the menu background,
        /// then prompts as Leave does.
        /// </summary>
        public void AndroidBreakOnNewBie()
        {
            m_iBreakType = 1;

            if (m_Group.GameObject.activeSelf)
            {

                m_bUIOpen = true;
            }
            else
                m_Group.GameObject.SetActive(true);

            Debug.LogError(Time.timeScale);
            //點後先關閉按鈕背景
            m_SystemBackground.GameObject.SetActive(false);
            //執行離開選單
            AndroidBreak(1);
        }
        
        /// <summary>
        /// The building name fills the format string's placeholder; close type 2 makes OK load
        /// strSceneID.
        /// </summary>
        public void MapGotoScene(string strBuildName, string strSceneID)
        {
            m_MoveSceneID = strSceneID;
            string strMsg = string.Format(Game.StringData.GetString(15, 139), strBuildName);
            m_iCloseType = 2;
            SetMsg(strMsg, (int)MSGType.MTYPE_Msg);
        }

        /// <summary>
        /// Close type 0, so OK leaves the stage for ST000.
        /// </summary>
        public void GoBreakMap()
        {
            m_iCloseType = 0;
            string strMsg = Game.StringData.GetString(15, 140);
            SetMsg(strMsg, (int)MSGType.MTYPE_Msg);
        }

        /// <summary>
        /// Close type 3 plus the purchase flag: OK changes nothing, and Close dismisses the prompt
        /// and clears the flag.
        /// </summary>
        public void CityCallBuy()
        {
            m_iCloseType = 3;
            m_bCityBuy = true;
            string strMsg = Game.StringData.GetString(15, 305);
            SetMsg(strMsg, (int)MSGType.MTYPE_Msg);
        }

        /// <summary>
        /// Activates the box and lays it out by iType. Msg keeps the caller's m_iCloseType, while
        /// Thank sets 3, Alert 1, YesNo 4 and UpdateApp 5. A caller that needs a different code,
        /// like the account handlers that set 4, must assign it after this call.
        /// </summary>
        public void SetMsg(string strMsg, int iType)
        {
            m_MsgGroup.GameObject.SetActive(true);

            if (iType == (int)MSGType.MTYPE_Msg)
            {
                // Msg and Alert use a half-transparent backdrop and Thank an opaque one. YesNo and
                // UpdateApp leave the backdrop colour as the last layout set it.
                m_MsgBlackBase.GetComponent<UISprite>().color = new Color(1f, 1f, 1f, 0.5f);
                m_MsgBase.GameObject.SetActive(true);
                m_LabelMsg.Text = strMsg;
                m_BtnOk.GameObject.SetActive(true);
                m_BtnClose.GameObject.SetActive(true);
                m_BtnBreak.GameObject.SetActive(false);
            }
            else if (iType == (int)MSGType.MTYPE_Thank)
            {
                // Thank also forces m_Group on and shows the free label, with its alpha tween, in
                // place of the box body.
                m_Group.GameObject.SetActive(true);
                m_MsgBlackBase.GetComponent<UISprite>().color = new Color(1f, 1f, 1f, 1f);
                m_MsgBase.GameObject.SetActive(false);
                m_LabelFree.GameObject.SetActive(true);
                m_LabelFree.GetComponent<TweenAlpha>().Play();
                m_LabelMsg.Text = strMsg;
                m_iCloseType = 3;
            }
            else if (iType == (int)MSGType.MTYPE_Alert)
            {
                m_MsgBlackBase.GetComponent<UISprite>().color = new Color(1f, 1f, 1f, 0.5f);
                m_MsgBase.GameObject.SetActive(true);
                m_LabelMsg.Text = strMsg;
                m_BtnOk.GameObject.SetActive(false);
                m_BtnClose.GameObject.SetActive(false);
                // Alert offers only Break.
                m_BtnBreak.GameObject.SetActive(true);
                m_iCloseType = 1;
            }
            else if (iType == (int)MSGType.MTYPE_YesNo)
            {
                m_MsgBase.GameObject.SetActive(true);
                m_LabelMsg.Text = strMsg;
                m_BtnOk.GameObject.SetActive(true);
                m_BtnClose.GameObject.SetActive(true);
                m_BtnBreak.GameObject.SetActive(false);
                m_iCloseType = 4;
            }
            else if (iType == (int)MSGType.MTYPE_UpdateApp)
            {
                m_MsgBase.GameObject.SetActive(true);
                m_LabelMsg.Text = strMsg;
                m_BtnOk.GameObject.SetActive(true);
                m_BtnClose.GameObject.SetActive(true);
                m_BtnBreak.GameObject.SetActive(false);
                m_iCloseType = 5;
            }
        }

        /// <summary>
        /// Ends the thank display: it hides and rewinds the free label and shows the box body
        /// again.
        /// </summary>
        public void ShowThankEnd()
        {
            m_LabelFree.GameObject.SetActive(false);
            m_LabelFree.GetComponent<TweenAlpha>().ResetToBeginning();
            m_MsgBase.GameObject.SetActive(true);
        }

        /// <summary>
        /// Press down shows the pressed image; release acts on m_iCloseType.
        /// </summary>
        private void BtnOkOnPress(GameObject go, bool bState)
        {
            if (bState)
            {
                m_BtnOkDown.GameObject.SetActive(true);
            }
            else
            {
                m_BtnOkDown.GameObject.SetActive(false);
                // Type 3 does nothing on OK, so the prompt stays open.
                if (m_iCloseType == 3)
                {
                    //購買返回城鎮 不儲存
                }
                else if (m_iCloseType == 4)
                {
                    // Type 4 is reached from the YesNo upload prompt. It swaps in a waiting text,
                    // hides both buttons and starts the upload; OnUploadSaveFinish later replaces
                    // the message.
                    m_LabelMsg.Text = StringDataManager.Singleton.GetString(15, 318);
                    m_BtnOk.GameObject.SetActive(false);
                    m_BtnClose.GameObject.SetActive(false);
                    DataSingleton<UploadSaveDataManager>.Inst.UploadSaveData();
                }
                else if (m_iCloseType == 5)
                {
                    // Type 5 hides the box body and opens the store address from LoginManager,
                    // while m_MsgGroup stays active.
                    m_MsgBase.GameObject.SetActive(false);
                    Application.OpenURL(DataSingleton<LoginManager>.Inst.StoreUrl);
                }
                else
                {
                    // Types 0, 1 and 2 save movie event data, close the box and free the open-UI
                    // slot before acting.
                    StartCoroutine(SaveData());
                    m_BtnCloseDown.GameObject.SetActive(false);
                    m_MsgGroup.GameObject.SetActive(false);
                    PlayerStatus.m_Instance.m_strOpenUIName = string.Empty;

                    // The multi-touch check comes after the box is already closed, so a release
                    // with two touches closes the prompt without leaving.
                    if (m_iCloseType == 0)
                    {
                        //防多點
                        if (Input.touchCount > 1)
                            return;
                        //清除在戰鬥結構部分資料
                        Gobreakclear();
                        if (GameGlobal.m_bInTower) //為塔中則直接歸0
                            TowerControl.m_Instance.GiveUp();

                        // Time and the timeout flag are restored because the menu may have nearly
                        // frozen time; the battle is ended before ST000 loads.
                        Time.timeScale = 1f;
                        GameGlobal.m_bTimeOut = false;
                        GameGlobal.OnEndBattle(false);
                        Game.UI.Get<UILoading>().show("ST000");
                    }
                    else if (m_iCloseType == 1)
                    {
                        //防多點
                        if (Input.touchCount > 1)
                            return;
                        Application.Quit();
                    }
                    else if (m_iCloseType == 2)
                    {
                        // ST1001 enters the tower. It sets the tower flag, re-creates TowerStatus
                        // and a stage schedule for 1001, clears stage state, rechecks equipment,
                        // loads stage data and starts a battle before loading the scene.
                        if (m_MoveSceneID == "ST1001")
                        {
                            int iChapterID = 1001;
                            int iStageID = 0;
                            string strSceneID = m_MoveSceneID;
                            GameGlobal.m_bInTower = true;
                            TowerStatus.Init();
                            PlayerStatus.m_Instance.m_StageScheduleNode = new StageScheduleNode();
                            PlayerStatus.m_Instance.m_StageScheduleNode.m_iStageID = iChapterID;

                            GameGlobal.m_iChapterID = iStageID;  //Ch
                            GameGlobal.m_iStageID = iChapterID;  //sc
                            PlayerStatus.m_Instance.ClearInStage();
                            PlayerStatus.m_Instance.CheckEquipAbility();
                            PlayerStatus.m_Instance.GetPlayStageData(iChapterID);  //m_StageScheduleNode
                            GameGlobal.m_iStageIndex = 0;
                            GameGlobal.OnStartBattle();

                            //大廳送入特定關卡場景ID
                            Game.UI.Get<UILoading>().show(strSceneID);
                        }
                        else
                        {
                            //點     ----> 個人房屋
                            //個人房屋 -----> 走到地圖通道
                            Game.UI.Get<UILoading>().show(m_MoveSceneID);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The save runs inside StartCoroutine before the first yield, so it completes during the
        /// button release; the coroutine ends a frame later.
        /// </summary>
        IEnumerator SaveData()
        {
            CSaveLoadData.SaveMovieEventData();
            yield return null;
        }

        /// <summary>
        /// Polls a GET request each frame and calls callback exactly once: false on timeout or on
        /// any error, true otherwise.
        /// </summary>
        private IEnumerator checkInternetConnection(string url, Action<bool> callback)
        {
            WWW www = new WWW(url);

            m_bTimeOut = false;
            m_fTimeOut = 0f;
            while (!www.isDone)
            {
                m_fTimeOut += Time.deltaTime;
                if (m_fTimeOut > m_fCheckVerTimeOut)
                {
                    m_bTimeOut = true;
                    break;
                }

                yield return null;
            }

            // The timeout is checked first because breaking out of the loop leaves the request
            // unfinished.
            if (m_bTimeOut)
            {
                callback(false);
            }
            else
            {
                if (www.error != null)
                    callback(false);
                else
                {
                    callback(true);
                }
            }
        }

        /// <summary>
        /// Multi-touch is rejected for both press and release. Release hides the box, frees the
        /// open-UI slot and sets m_bLeave before acting on m_iCloseType.
        /// </summary>
        private void BtnBreakOnPress(GameObject go, bool bState)
        {
            //防多點
            if (Input.touchCount > 1)
                return;
            if (bState)
            {
                m_BtnBreakDown.GameObject.SetActive(true);
            }
            else
            {
                m_BtnBreakDown.GameObject.SetActive(false);
                PlayerStatus.m_Instance.m_strOpenUIName = string.Empty;
                m_MsgGroup.GameObject.SetActive(false);
                GameGlobal.m_bLeave = true;
                if (m_iCloseType == 0)
                {
                    // Unless the city purchase flag is set, leaving clears stage state and loads
                    // ST000; m_bLeave stays true on that path.
                    if (!m_bCityBuy)
                    {

                        Gobreakclear();

                        Game.UI.Get<UILoading>().show("ST000");
                    }
                    else
                    {
                        m_bCityBuy = false;
                        //購買返回城鎮 不儲存
                    }
                }
                else if (m_iCloseType ==  4)    
                {
                    // Type 4 only dismisses the message.
                    GameGlobal.m_bLeave = false;
                }
                else
                {
                    // Every other code, including the 1 that Alert sets, dismisses the box, clears
                    // m_bLeave and may start a follow-up tutorial chosen by m_strGetCharTip.
                    GameGlobal.m_bLeave = false;
                    string strNextTip = string.Empty;
                    if (PlayerStatus.m_Instance.m_strGetCharTip.Equals("C003"))
                    {
                        //獸王
                        strNextTip = "Teaching1005";
                    }
                    else if (PlayerStatus.m_Instance.m_strGetCharTip.Equals("C004"))
                    {
                        //妖靈
                        strNextTip = "Teaching1006";
                    }
                    // The tip is cleared and basic data saved whether or not a tutorial is chosen.
                    PlayerStatus.m_Instance.m_strGetCharTip = string.Empty;
                    CSaveLoadData.SaveBasisData();
                    //播放關卡結束劇情教學
                    if (!string.IsNullOrEmpty(strNextTip) && !PlayerPrefs.HasKey(strNextTip))
                    {
                        // Runs only when a key was chosen and PlayerPrefs has nothing stored under
                        // it.
                        Game.NewbieCommand.StartNewbie(strNextTip, false);
                    }
                }
            }

        }

        private void BtnToolOnClick(GameObject go)
        {
        }

        public void ReSetBtnTool()
        {
            m_iOpenLog = 0;
        }

        /// <summary>
        /// Press down shows the pressed image; release acts on m_iCloseType.
        /// </summary>
        private void BtnCloseOnPress(GameObject go, bool bState)
        {
            if (bState)
            {
                m_BtnCloseDown.GameObject.SetActive(true);
            }
            else
            {
                m_BtnCloseDown.GameObject.SetActive(false);
                if (m_iCloseType == 3)
                {
                    // For the city purchase prompt, Close just dismisses. Otherwise, as after the
                    // thank prompt, it clears stage state and loads ST000.
                    if (m_bCityBuy)
                    {
                        m_bCityBuy = false;
                        m_MsgGroup.GameObject.SetActive(false);
                    }
                    else
                    {
                        PlayerStatus.m_Instance.m_strOpenUIName = string.Empty;
                        m_MsgGroup.GameObject.SetActive(false);
                        Gobreakclear();
                        Game.UI.Get<UILoading>().show("ST000");
                    }
                }
                else
                {
                    // Every other code only dismisses the box. After AndroidBreakOnNewBie, the
                    // group's earlier visibility and the menu background are also restored;
                    // m_iBreakType stays 1 until the next Show.
                    m_MsgGroup.GameObject.SetActive(false);

                    if (m_iBreakType == 1)
                    {
                        if (!m_bUIOpen)
                        {
                            m_Group.GameObject.SetActive(false);
                        }
                        else
                        {
                            m_bUIOpen = false;
                        }
                        //回復離開選單
                        m_SystemBackground.GameObject.SetActive(true);
                    }
                }
            }
        }

        /// <summary>
        /// The first call shows the group and plays its position tween; later calls only update the
        /// text, so 15 shows "15%". HideCombo hides it again.
        /// </summary>
        public void ShowComboHurt(int iValue)
        {
            if(!m_ComboAddGroup.GameObject.activeSelf)
            {
                m_ComboAddGroup.GameObject.SetActive(true);
                m_ComboAddGroup.GetComponent<TweenPosition>().Play();
            }
            m_LabelAddValue.Text = iValue.ToString() + "%";
        }

        /// <summary>
        /// Resets stage index, stage and chapter to zero, calls SetMaxHp and SetMaxMp with true,
        /// clears in-stage data and switches to map mode. Every path here that loads ST000 calls it
        /// first.
        /// </summary>
        public void Gobreakclear()
        {
            GameGlobal.m_iStageIndex = 0;
            GameGlobal.m_iStageID = 0;
            GameGlobal.m_iChapterID = 0;    //同一次闖關過程中  歸0表關卡外
            PlayerStatus.m_Instance.SetMaxHp(true);
            PlayerStatus.m_Instance.SetMaxMp(true);
            PlayerStatus.m_Instance.m_bCantLsee = true;
            PlayerStatus.m_Instance.ClearInStage();
            GameGlobal.m_bMap = true;
            GameGlobal.m_bBoss = false;
            GameGlobal.m_bChanging = false;
        }

        /// <summary>
        /// Opens the panel and refreshes all three option rows from the current selection fields.
        /// </summary>
        public void ShowSetting()
        {
            m_bOpenSetting = true;
            m_SettingGroup.GameObject.SetActive(true);

            m_EmailLabel.Text = Game.StringData.GetString(15, 188);

            SetMusicBtnStatus();
            SetSoundBtnStatus();
            SetQualityBtnStatus();
        }

        /// <summary>
        /// Shows the Select form with the type 0 label colour at m_iMusicVolumeSelect, and the
        /// Check form everywhere else. With selection 1, index 0 shows Check and index 1 shows
        /// Select.
        /// </summary>
        void SetMusicBtnStatus()
        {
            for (int i = 0; i < m_BtnCheckMusicVolumeList.Count; ++i)
            {
                if (i == m_iMusicVolumeSelect)
                {
                    m_BtnCheckMusicVolumeList[i].GameObject.SetActive(false);
                    m_BtnSelectMusicVolumeList[i].GameObject.SetActive(true);
                    SetLabelColor(m_LabelSelectMusicVolumeList[i], 0);
                }
                else
                {
                    m_BtnCheckMusicVolumeList[i].GameObject.SetActive(true);
                    m_BtnSelectMusicVolumeList[i].GameObject.SetActive(false);
                    SetLabelColor(m_LabelSelectMusicVolumeList[i], 1);
                }
            }
        }

        /// <summary>
        /// Applies the same layout rule to the sound row.
        /// </summary>
        void SetSoundBtnStatus()
        {
            for (int i = 0; i < m_BtnCheckSoundVolumeList.Count; ++i)
            {
                if (i == m_iSoundVolumeSelect)
                {
                    m_BtnCheckSoundVolumeList[i].GameObject.SetActive(false);
                    m_BtnSelectSoundVolumeList[i].GameObject.SetActive(true);
                    SetLabelColor(m_LabelSelectSoundVolumeList[i], 0);
                }
                else
                {
                    m_BtnCheckSoundVolumeList[i].GameObject.SetActive(true);
                    m_BtnSelectSoundVolumeList[i].GameObject.SetActive(false);
                    SetLabelColor(m_LabelSelectSoundVolumeList[i], 1);
                }
            }
        }

        /// <summary>
        /// Applies the same layout rule to the three quality options.
        /// </summary>
        void SetQualityBtnStatus()
        {
            for (int i = 0; i < m_BtnCheckQualityList.Count; ++i)
            {
                if (m_iQualitySelect == i)
                {
                    m_BtnCheckQualityList[i].GameObject.SetActive(false);
                    m_BtnSelectQualityList[i].GameObject.SetActive(true);
                    SetLabelColor(m_LabelSelectQualityList[i], 0);
                }
                else
                {
                    m_BtnCheckQualityList[i].GameObject.SetActive(true);
                    m_BtnSelectQualityList[i].GameObject.SetActive(false);
                    SetLabelColor(m_LabelSelectQualityList[i], 1);
                }
            }
        }

        /// <summary>
        /// Type 0 styles a selected label and type 1 an unselected one; any other value leaves the
        /// label unchanged.
        /// </summary>
        void SetLabelColor(Control _Control, int iType)
        {
            if (iType == 0)
            {
                _Control.Text = TextParser.ChangeColor(_Control.Text, "[FF0000]");
                _Control.GetComponent<UILabel>().effectColor = new Color(0.230f, 0.027f, 0.027f);
            }
            else if (iType == 1)
            {
                _Control.Text = TextParser.ChangeColor(_Control.Text, "[FEFBCD]");
                _Control.GetComponent<UILabel>().effectColor = new Color(0.156f, 0.125f, 0.007f);
            }
        }

        /// <summary>
        /// The clicked control's index becomes the selection. Clicking the current option does
        /// nothing, and nothing is applied until the panel closes.
        /// </summary>
        private void BtnCheckMusicVolumeOnClick(GameObject go)
        {
            int iSelectType = go.GetComponent<BtnIndex>().m_iIndex;
            if (iSelectType == m_iMusicVolumeSelect)
            {
                return;
            }

            m_iMusicVolumeSelect = iSelectType;
            SetMusicBtnStatus();
        }

        private void BtnCheckSoundVolumeOnClick(GameObject go)
        {
            int iSelectType = go.GetComponent<BtnIndex>().m_iIndex;
            if (iSelectType == m_iSoundVolumeSelect)
            {
                return;
            }

            m_iSoundVolumeSelect = iSelectType;
            SetSoundBtnStatus();
        }

        private void BtnCheckQualityOnClick(GameObject go)
        {
            int iSelectType = go.GetComponent<BtnIndex>().m_iIndex;
            if (iSelectType == m_iQualitySelect)
            {
                return;
            }

            m_iQualitySelect = iSelectType;
            SetQualityBtnStatus();
        }

        /// <summary>
        /// Maps the stored status to an option: below 3 selects 2, 3 or 4 selects 1, and 5 or more
        /// selects 0.
        /// </summary>
        public void SetQualitySelectByStatus()
        {
            if (PlayerStatus.m_Instance.m_iQualityStatus < 3)
            {
                m_iQualitySelect = 2;
            }
            else if (PlayerStatus.m_Instance.m_iQualityStatus < 5)
            {
                m_iQualitySelect = 1;
            }
            else
            {
                m_iQualitySelect = 0;
            }
        }

        /// <summary>
        /// Reverses SetQualitySelectByStatus: option 2 gives 0, 1 gives 3, 0 gives 5, and anything
        /// else gives 3. A stored 4 maps to option 1 and back to 3, so it changes and triggers a
        /// save on the next close.
        /// </summary>
        public int GetQualityStatusBySelect()
        {
            switch (m_iQualitySelect)
            {
                case 2: return 0;
                case 1: return 3;
                case 0: return 5;
            }
            return 3;
        }

        /// <summary>
        /// Closes the panel and applies the selections. Only values that differ from PlayerStatus
        /// are applied, with a single save at the end.
        /// </summary>
        private void BtnCloseSettingOnClick(GameObject go)
        {
            m_SettingGroup.GameObject.SetActive(false);
            m_bOpenSetting = false;
            bool bCallSaveData = false;
            if (PlayerStatus.m_Instance.m_iMusicStatus != m_iMusicVolumeSelect || PlayerStatus.m_Instance.m_iSoundStatus != m_iSoundVolumeSelect)
            {
                bCallSaveData = true;
                PlayerStatus.m_Instance.m_iMusicStatus = m_iMusicVolumeSelect;
                PlayerStatus.m_Instance.m_iSoundStatus = m_iSoundVolumeSelect;

                // Sound option 0 sets the interface volume to 1, and any other option sets it to
                // 0.
                NGUITools.soundVolume = m_iSoundVolumeSelect == 0 ? 1 : 0;
                for (int i = 0; i < m_AudioSourceDataList.Count; ++i)
                {
                    m_AudioSourceDataList[i].ChangeSetting();
                }
            }

            int iQualityStatus = GetQualityStatusBySelect();
            if (PlayerStatus.m_Instance.m_iQualityStatus != iQualityStatus)
            {
                bCallSaveData = true;
                PlayerStatus.m_Instance.m_iQualityStatus = iQualityStatus;
                // The second argument makes Unity also apply the changes it treats as expensive,
                // such as anti-aliasing.
                QualitySettings.SetQualityLevel(PlayerStatus.m_Instance.m_iQualityStatus, true);
                Debug.Log("QualityLevel:" + QualitySettings.GetQualityLevel());
            }

            if (bCallSaveData)
            {
                CSaveLoadData.SaveBasisData();
            }
        }

        #endregion

        #region 綁帳號、上傳存檔相關功能

        /// <summary>
        /// When the account is already bound, the button is greyed out, relabelled and its collider
        /// turned off; otherwise all three are restored. Called from Start and after a successful
        /// bind.
        /// </summary>
        private void UpdateBindAccountUI()
        {
            //判斷遊戲帳號是否已跟Facebook綁定，綁定的話則把圖示及文字換成灰色
            if (DataSingleton<LoginManager>.Inst.IsAccountBinded)
            {
                UISprite tempSprite = m_SpriteBindAccount.GameObject.GetComponent<UISprite>();
                if (tempSprite != null)
                {
                    tempSprite.color = Color.gray;
                }
                UILabel tempLabel = m_LabelBindAccount.GetComponent<UILabel>();
                if (tempLabel != null)
                {
                    tempLabel.color = Color.gray;
                    tempLabel.text = StringDataManager.Singleton.GetString(15,  322);
                }

                m_BtnBindAccount.GetComponent<BoxCollider>().enabled = false;
            }
            else //反之則把圖示及文字換回白色
            {
                UISprite tempSprite = m_SpriteBindAccount.GameObject.GetComponent<UISprite>();
                if (tempSprite != null)
                {
                    tempSprite.color = Color.white;
                }
                UILabel tempLabel = m_LabelBindAccount.GetComponent<UILabel>();
                if (tempLabel != null)
                {
                    tempLabel.color = Color.white;
                    tempLabel.text = StringDataManager.Singleton.GetString(15, 174);
                }

                m_BtnBindAccount.GetComponent<BoxCollider>().enabled = true;
            }
        }

        /// <summary>
        /// With no network it shows an alert. Otherwise, with no token AccountLogin runs first,
        /// then LoginThirdPartyAccount, then BindAccount, each continuing in the handler below. Any
        /// failure shows an alert with close type 4.
        /// </summary>
        private void BindAccountClick(GameObject go)
        {
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                SetMsg(StringDataManager.Singleton.GetString(15, 311), (int)MSGType.MTYPE_Alert);
                // Assigned after SetMsg, overriding the 1 that Alert sets, so Break only
                // dismisses.
                m_iCloseType = 4;
                return;
            }

            if (string.IsNullOrEmpty(DataSingleton<LoginManager>.Inst.Token))
            {
                DataSingleton<LoginManager>.Inst.AccountLogin(OnAccountLogin);
            }
            else
            {
                DataSingleton<LoginManager>.Inst.LoginThirdPartyAccount(OnLoginThirdPartyResult);
            }
        }

        private void OnAccountLogin(AccountLoginResult result)
        {
            if (result.ResultValue == Result.ReaultCode.Success)
            {
                DataSingleton<LoginManager>.Inst.LoginThirdPartyAccount(OnLoginThirdPartyResult);
            }
            else
            {
                SetMsg(StringDataManager.Singleton.GetString(15, 180), (int)MSGType.MTYPE_Alert);
                m_iCloseType = 4;
            }
        }

        private void OnLoginThirdPartyResult(bool success)
        {
            if (success)
            {
                DataSingleton<LoginManager>.Inst.BindAccount(OnBindAccountResult);
            }
            else
            {
                SetMsg(StringDataManager.Singleton.GetPreString(1, 30), (int)MSGType.MTYPE_Alert);
                m_iCloseType = 4;
            }
        }

        private void OnBindAccountResult(BindAccountResult result)
        {
            if (result.ResultValue == Result.ReaultCode.Success)
            {
                UpdateBindAccountUI();
            }
            else
            {
                SetMsg(StringDataManager.Singleton.GetString(15, 181), (int)MSGType.MTYPE_Alert);
                m_iCloseType = 4;
            }
        }

        /// <summary>
        /// Without a network it shows an alert. With an unbound account it starts binding instead,
        /// so the upload needs another tap after the bind.
        /// </summary>
        private void UploadClick(GameObject go)
        {
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                SetMsg(StringDataManager.Singleton.GetString(15, 311), (int)MSGType.MTYPE_Alert);
                m_iCloseType = 4;
                return;
            }

            if (!DataSingleton<LoginManager>.Inst.IsAccountBinded)
            {
                BindAccountClick(go);
                return;
            }

            //連到Dev server取得最新App版號
            m_UploadMask.GameObject.SetActive(true);
            StartCoroutine(CheckVersionAndUpload());
        }

        /// <summary>
        /// Fetches the version list and compares the matching entry with Application.version. A
        /// mismatch offers an update, a match offers the upload confirmation, and failures show an
        /// alert with close type 4.
        /// </summary>
        private IEnumerator CheckVersionAndUpload()
        {
            // The version request uses a timestamp query down to milliseconds so each request URL
            // differs. The loop yields each frame until the request is done, fails, or 15
            // wall-clock seconds pass.
            DateTime timeOutTime = DateTime.Now.AddSeconds(15);
            bool bTimeOut = false;
            WWW requestVersion = new WWW(DataSingleton<LoginManager>.Inst.AppLatestVersionUrl + "?t="+ DateTime.Now.ToString("yyyyMMddHHmmssfff"));
            // The loop also exits as soon as the request reports an error.
            while (!requestVersion.isDone)
            {
                if (!string.IsNullOrEmpty(requestVersion.error))
                {
                    break;
                }
                else if (DateTime.Now >= timeOutTime)
                {
                    bTimeOut = true;
                    break;
                }
                yield return null;
            }
            bool requestResultError = false;
            if (!bTimeOut && string.IsNullOrEmpty(requestVersion.error))
            {
                try
                {
                    XmlDocument xmlDocument = new XmlDocument();
                    // With no resolver, the parser does not fetch external resources such as a
                    // DTD.
                    xmlDocument.XmlResolver = null;
                    xmlDocument.LoadXml(requestVersion.text);
                    XmlNodeList xmlNodeList = xmlDocument.FirstChild.SelectNodes("version");
                    // Each version element whose IP, ServerName and Platform match the login
                    // server and Android sets LatestAppVersion. With several matches the last one
                    // is kept; with none, the previous value stays.
                    for (int i = 0; i < xmlNodeList.Count; i++)
                    {
                        XmlNode thisNode = xmlNodeList[i];
                        if (thisNode.Attributes["IP"].Value == DataSingleton<LoginManager>.Inst.LoginServerIP &&
                            thisNode.Attributes["ServerName"].Value == DataSingleton<LoginManager>.Inst.LoginServerName &&
                            thisNode.Attributes["Platform"].Value == "Android")
                        {
                            DataSingleton<LoginManager>.Inst.LatestAppVersion = thisNode.InnerXml;
                        }
                    }
                }
                catch (XmlException)
                {
                    // A body that is not markup, such as a network's sign-in page, counts as a failed request.
                    requestResultError = true;
                }
            }
            else
            {
                requestResultError = true;
            }
            // Hidden on every path, before any message.
            m_UploadMask.GameObject.SetActive(false);

            // An empty version also counts as a failure.
            if (requestResultError || string.IsNullOrEmpty(DataSingleton<LoginManager>.Inst.LatestAppVersion))
            {
                SetMsg(StringDataManager.Singleton.GetString(15, 306), (int)MSGType.MTYPE_Alert);
                m_iCloseType = 4;
                yield break;
            }

            // A plain string comparison, so "1.2" against "1.2.0" counts as outdated.
            if (Application.version != DataSingleton<LoginManager>.Inst.LatestAppVersion)
            {
                Debug.Log("CurrentVersion = " + Application.version);
                SetMsg(string.Format(StringDataManager.Singleton.GetString(15, 409), Application.version), (int)MSGType.MTYPE_UpdateApp);
            }
            else
            {
                SetMsg(StringDataManager.Singleton.GetString(15, 310), (int)MSGType.MTYPE_YesNo);
            }
        }

        /// <summary>
        /// Success re-enables the OK and Close colliders before the alert; either result uses close
        /// type 4.
        /// </summary>
        private void OnUploadSaveFinish(bool success)
        {
            if (success)
            {
                m_BtnOk.GameObject.GetComponent<BoxCollider>().enabled = true;
                m_BtnClose.GameObject.GetComponent<BoxCollider>().enabled = true;
                SetMsg(StringDataManager.Singleton.GetString(15, 319), (int)MSGType.MTYPE_Alert);
                m_iCloseType = 4;
            }
            else
            {
                SetMsg(StringDataManager.Singleton.GetString(15, 320), (int)MSGType.MTYPE_Alert);
                m_iCloseType = 4;
            }
        }

        /// <summary>
        /// Probes connectivity, then either opens the address in string 187, converted when
        /// IsForceUseHttp is set, or shows an offline message.
        /// </summary>
        private void FBClick(GameObject go)
        {
            string checkConnectUrl;
            if (DataSingleton<LoginManager>.Inst.IsForceUseHttp)
            {
                checkConnectUrl = DataSingleton<LoginManager>.Inst.ConvertHttpsToHttp(m_strCheckConnectUrl);
            }
            else
            {
                checkConnectUrl = m_strCheckConnectUrl;
            }

            StartCoroutine(checkInternetConnection(checkConnectUrl, (isConnected) =>
            {
                if (isConnected)
                {
                    string strUrl = Game.StringData.GetString(15, 187);
                    if (DataSingleton<LoginManager>.Inst.IsForceUseHttp)
                    {
                        strUrl = DataSingleton<LoginManager>.Inst.ConvertHttpsToHttp(strUrl);
                    }
                    Application.OpenURL(strUrl);
                    Debug.Log("OpenURL:" + strUrl);
                }
                else
                {
                    string strMsg = Game.StringData.GetString(15, 306);
                    // The Msg layout keeps m_iCloseType, so the Break shown here acts on whatever
                    // code was last stored.
                    SetMsg(strMsg, (int)MSGType.MTYPE_Msg);
                    m_BtnOk.GameObject.SetActive(false);
                    m_BtnClose.GameObject.SetActive(false);
                    m_BtnBreak.GameObject.SetActive(true);
                }
            }));
        }

        /// <summary>
        /// Same flow as FBClick, using the address in string 410.
        /// </summary>
        private void WeiboClick(GameObject go)
        {
            string checkConnectUrl;
            if (DataSingleton<LoginManager>.Inst.IsForceUseHttp)
            {
                checkConnectUrl = DataSingleton<LoginManager>.Inst.ConvertHttpsToHttp(m_strCheckConnectUrl);
            }
            else
            {
                checkConnectUrl = m_strCheckConnectUrl;
            }

            StartCoroutine(checkInternetConnection(checkConnectUrl, (isConnected) =>
            {
                if (isConnected)
                {
                    string strUrl = Game.StringData.GetString(15, 410);
                    if (DataSingleton<LoginManager>.Inst.IsForceUseHttp)
                    {
                        strUrl = DataSingleton<LoginManager>.Inst.ConvertHttpsToHttp(strUrl);
                    }
                    Application.OpenURL(strUrl);
                    Debug.Log("OpenURL:" + strUrl);
                }
                else
                {
                    string strMsg = Game.StringData.GetString(15, 306);
                    SetMsg(strMsg, (int)MSGType.MTYPE_Msg);
                    m_BtnOk.GameObject.SetActive(false);
                    m_BtnClose.GameObject.SetActive(false);
                    m_BtnBreak.GameObject.SetActive(true);
                }
            }));
        }

        #endregion

        /// <summary>
        /// Per-frame work for the combo fill, the combo timeout and the boss aside.
        /// </summary>
        void Update()
        {
            //連擊計數
            if (m_bCombo)
            {
                // The fill grows at 6 per second and is full about 0.167 seconds after ShowCombo;
                // at 0.1 seconds it is 0.6.
                float fTimeValue = (Time.time - m_fStartTime) * 6;
                m_ComboBackground.GetComponent<UISprite>().fillAmount = fTimeValue;
                if (fTimeValue >= 1)
                {
                    m_bCombo = false;
                    m_ComboBackground.GetComponent<UISprite>().fillAmount = 1.0f;
                }
            }

            //超過1.5秒Combo消除
            if (m_bTimeReSet && (Time.time - m_fReSetTime) > 1.5f && m_fReSetTime != 0.0f && !GameGlobal.m_bChangeBigSkill)
            {
                // Reached more than 1.5 seconds after the last SetComboValue, unless a big skill
                // is changing. A hit at 10.0 clears the combo on the first frame after 11.5, and
                // the regeneration baselines return to 0.
                m_fReSetTime = 0.0f;
                m_bTimeReSet = false;
                HideCombo();
                GameGlobal.m_iCombo = 0;

                #region 連擊回血

                m_iOldHpCombo = 0;

                m_iOldMpCombo = 0;

                #endregion


            }

            //Boss死亡且落地會執行一次
            if (m_bBossDeadOnGound && m_bUIClose)
            {
                // Runs once, after both the landed flag and FightingEnd's flag are set, and then
                // clears both.
                m_bBossDeadOnGound = false;
                m_bUIClose = false;
                Game.UI.Get<UIAside>().Show(1);
            }
        }

        /// <summary>
        /// Applies the current localization font to the shared font through its replacement.
        /// </summary>
        void UpdateCurrentFont()
        {
            if (m_goTextFont != null)
            {
                m_goTextFont.replacement = LocalizationControl.g_currentFont;
            }
        }
    }
}
