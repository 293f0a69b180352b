/*
 * Runs the logo scene: it plays a logo movie, checks the app version against a server, shows an
 * error panel when needed, then plays a series of animated preface pages with timed captions
 * before loading the Start scene. Start launches the movie coroutine, which hands off to
 * LogoEndSequence for the version check. That check ends in ShowErrorMessage, whose OK and No
 * buttons branch on m_ErrorType, or in PlayPrefaceEnd. After that, SetPrefaceData and PlayMove
 * build and animate each page, PlayEnd and ChangePrefaceEnd step through pages behind a fade, and
 * Update with PlayWordEnd paces the caption text against m_aCheckTime.
 */
using UnityEngine;
using System.Collections;
using System.Xml;
using System.Collections.Generic;

//==============================
// * Prefix:
// m_	*Member(isntance)
// ap_	@param
// an_	@Animation
// b_bool
// e_E
// i_int
// f_float
// g_static
// s_string
// t_时间 
// u_UI脚本
// r_取数据的名字加R,依照各种不同类型
// p_图型类型,如an_pModel,代表动画名称是图型的Model
//==============================

namespace OBRERIX.CW.UI
{
    public class UILogo : UILayer
    {
        /// <summary>
        /// Tells the shared OK and No handlers what the error panel is showing; None means no
        /// pending action.
        /// </summary>
        public enum ErrorType
        {
            None,
            Message,
            NoInternet,
            OldVersion,
            BindAccount
        }

        /// <summary>
        /// Caption checkpoints in seconds after PlayPrefaceEnd. Update compares Time.time -
        /// m_fStartTime against entry m_iCheckPoint, so the first caption fade fires 0.8 s in and
        /// the last of the 21 fires 133 s in.
        /// </summary>
        private readonly float[] m_aCheckTime = new float[21] { 0.8f, 7.5f, 15, 22, 27, 33.5f, 37.5f, 43.5f, 50, 55, 60, 66, 73, 79, 86.3f, 96.3f, 102.5f, 108, 115, 122.5f, 133 };

        // private instace
        private ErrorType m_ErrorType;
        private Control m_ErrorMessageGroup;
        private Control m_LabelErrorMessage;
        private Control m_BtnOk;
        private Control m_BtnNo;
        private Control m_StartMoveGroup;
        private Control m_MoveImageBase;
        private Control m_ChangeBlack;
        private Control m_LabelTip;
        private Control m_BtnSkip;
        private Control m_BlackBase;
        private List<Control> m_MoveImageList;
        /// <summary>
        /// Number of preface pages; ChangePrefaceEnd loads the Start scene once m_iPrefaceIndex
        /// reaches it.
        /// </summary>
        private int m_iPrefaceCount;
        private int m_iPrefaceIndex;
        /// <summary>
        /// String index of the current caption in group 1 of the pre-strings; it starts at 5 and
        /// goes up by one per PlayWordEnd.
        /// </summary>
        private int m_iWordIndex;
        /// <summary>
        /// Next entry of m_aCheckTime to wait for. PlayWordEnd stops re-arming once this reaches
        /// the array length, so Update never reads past the end.
        /// </summary>
        private int m_iCheckPoint;
        private bool m_bChangePreface;
        /// <summary>
        /// Armed while Update should wait for the next checkpoint; it is cleared as soon as that
        /// checkpoint fires.
        /// </summary>
        private bool m_bCheckWord;
        /// <summary>
        /// Set when a pause hid the preface group, so that resume or focus restores it and the time
        /// scale only once.
        /// </summary>
        private bool m_bOut;
        private float m_fStartTime;
        /// <summary>
        /// Wall-clock deadline for the current version request, set three seconds after each
        /// request starts.
        /// </summary>
        private System.DateTime m_WWWTimeout;

        /// <summary>
        /// Easing curves picked by index from the preface data, so every curve index in that data
        /// must be below this list's count.
        /// </summary>
        public List<AnimationCurve> m_CurveList;

        //--------------------
        // OVERRIDE
        //--------------------

        protected override void Awake()
        {
            // Created before base.Awake so the list already exists before the base setup runs;
            // AssignControl adds every control named MoveImage to it.
            m_MoveImageList = new List<Control>();
            base.Awake();
        }

        void Start()
        {
            // The coroutine runs up to its first yield at once, so the movie starts before the
            // fields below are set; PlayLogoEnd runs at least one second later, after Start has
            // returned.
            StartCoroutine(PlayLogoVideo());
            m_iPrefaceCount = 5;
            m_iPrefaceIndex = 0;
            m_iWordIndex = 5;
            m_iCheckPoint = 0;
            // Builds page 0 straight away, so m_MoveImageBase and the move images must already be
            // captured by AssignControl.
            SetPrefaceData();
            m_LabelTip.Text = Game.StringData.GetPreString(1, m_iWordIndex);
        }

        IEnumerator PlayLogoVideo()
        {
            Handheld.PlayFullScreenMovie( @"Video/Start/Logo.mp4", Color.black, FullScreenMovieControlMode.Hidden, FullScreenMovieScalingMode.AspectFit );
            yield return new WaitForSeconds(1.0f);
            PlayLogoEnd();
        }

        //--------------------
        // function
        //--------------------

        protected override void AssignControl(Transform sender)
        {
            // Binds child controls by exact object name; a renamed object leaves its field null
            // and its button unwired.
            switch (sender.name)
            {
                case "ErrorMessageGroup":
                    m_ErrorMessageGroup = (Control)sender;
                    break;
                case "LabelErrorMessage":
                    m_LabelErrorMessage = (Control)sender;
                    break;
                case "BtnOk":
                    m_BtnOk = (Control)sender;
                    m_BtnOk.OnClick += BtnOkOnClick;
                    break;
                case "BtnNo":
                    m_BtnNo = (Control)sender;
                    m_BtnNo.OnClick += BtnNoOnClick;
                    break;
                case "StartMoveGroup":
                    m_StartMoveGroup = (Control)sender;
                    break;
                case "MoveImageBase":
                    m_MoveImageBase = (Control)sender;
                    break;
                // Each object with this name is added in the order it arrives; SetPrefaceData
                // pairs list entry i with preface node i.
                case "MoveImage":
                    Control tmpImage = (Control)sender;
                    m_MoveImageList.Add(tmpImage);
                    break;
                case "ChangeBlack":
                    m_ChangeBlack = (Control)sender;
                    break;
                case "LabelTip":
                    m_LabelTip = (Control)sender;
                    break;
                case "BtnSkip":
                    m_BtnSkip = (Control)sender;
                    // OnPress also reports the release; BtnSkipOnPress acts only on the press.
                    m_BtnSkip.OnPress += BtnSkipOnPress;
                    break;
                case "BlackBase":
                    m_BlackBase = (Control)sender;
                    break;
            }
        }

        // 说完故事
        void PlayLogoEnd()
        {
            // When the flag is set, the version check and the preface are both skipped and the
            // Start scene loads directly.
            if(!GameGlobal.m_bGamePassReturnToStart ) 
            {
                StartCoroutine( LogoEndSequence() );
            }
            else
            {
                Application.LoadLevel("Start");
            }
        }

        IEnumerator LogoEndSequence()
        {
            Debug.Log("LoginServerIP=" + DataSingleton<LoginManager>.Inst.LoginServerIP);
            Debug.Log("LoginServerName=" + DataSingleton<LoginManager>.Inst.LoginServerName);
            WWW www;
            // The deadline is checked only once per second in the loop below, so a slow reply is
            // dropped after roughly three to four seconds.
            m_WWWTimeout = System.DateTime.Now.AddSeconds(3);
            bool timeout = false;
            // The timestamp query makes each request URL unique, for example "?t=" followed by 17
            // digits down to milliseconds, so a cached reply is not reused.
            www = new WWW(DataSingleton<LoginManager>.Inst.AppLatestVersionUrl + "?t=" + System.DateTime.Now.ToString("yyyyMMddHHmmssfff"));
            Debug.Log("AppVersoin Url=" + DataSingleton<LoginManager>.Inst.AppLatestVersionUrl);
            // Stops on a reported error, on the deadline, or when the download completes; the flag
            // records only the deadline case.
            while (!www.isDone)
            {
                if (!string.IsNullOrEmpty(www.error))
                {
                    break;
                }
                else if (System.DateTime.Now >= m_WWWTimeout)
                {
                    timeout = true;
                    break;
                }
                else
                {
                    yield return new WaitForSeconds(1.0f);
                }
            }

            bool errorGetLatestVersion = false;
            if (!timeout && string.IsNullOrEmpty(www.error))
            {
                try
                {
                    var xml = new XmlDocument();
                    // With no resolver set, LoadXml does not fetch external resources the markup
                    // refers to.
                    xml.XmlResolver = null;
                    xml.LoadXml(www.text);

                    // Only "version" children of the first node are scanned; a node matches when
                    // its IP, ServerName and Platform attributes equal the current login server
                    // and "Android".
                    var versionList = xml.FirstChild.SelectNodes("version");
                    for (int i = 0; i < versionList.Count; ++i)
                    {
                        var node = versionList[i];
                        if (node.Attributes["IP"].Value == DataSingleton<LoginManager>.Inst.LoginServerIP && node.Attributes["ServerName"].Value == DataSingleton<LoginManager>.Inst.LoginServerName
                             && node.Attributes["Platform"].Value == "Android")
                        {
                            // Each match overwrites the last, so the last matching node wins; with
                            // no match, LatestAppVersion keeps its previous value.
                            DataSingleton<LoginManager>.Inst.LatestAppVersion = node.InnerXml;
                        }
                    }
                }
                catch (XmlException)
                {
                    // A body that is not markup, such as a network's sign-in page, counts as a failed fetch.
                    errorGetLatestVersion = true;
                }
            }
            else
            {
                errorGetLatestVersion = true;
            }

            // The one retry happens only when PlayerPrefs has no "Save" key. With that key, a
            // failed fetch is ignored and the preface goes ahead.
            if (errorGetLatestVersion && !PlayerPrefs.HasKey("Save"))
            {
                UnityEngine.Debug.Log("再抓一次");
                errorGetLatestVersion = false;
                m_WWWTimeout = System.DateTime.Now.AddSeconds(3);
                timeout = false;
                string url = DataSingleton<LoginManager>.Inst.AppLatestVersionUrl;
                Debug.Log("AppVersion Url=" + url );
                www = new WWW(url + "?t=" + System.DateTime.Now.ToString("yyyyMMddHHmmssfff"));
                while (!www.isDone)
                {
                    if (!string.IsNullOrEmpty(www.error))
                    {
                        break;
                    }
                    else if (System.DateTime.Now >= m_WWWTimeout)
                    {
                        timeout = true;
                        break;
                    }
                    else
                    {
                        yield return new WaitForSeconds(1.0f);
                    }
                }

                if (!timeout && string.IsNullOrEmpty(www.error))
                {
                    try
                    {
                        var xml = new XmlDocument();
                        xml.XmlResolver = null;
                        xml.LoadXml(www.text);

                        var versionList = xml.FirstChild.SelectNodes("version");
                        for (int i = 0; i < versionList.Count; ++i)
                        {
                            var node = versionList[i];
                            if (node.Attributes["IP"].Value == DataSingleton<LoginManager>.Inst.LoginServerIP && node.Attributes["ServerName"].Value == DataSingleton<LoginManager>.Inst.LoginServerName
                                 && node.Attributes["Platform"].Value == "Android")
                            {
                                DataSingleton<LoginManager>.Inst.LatestAppVersion = node.InnerXml;
                            }
                        }
                    }
                    catch (XmlException)
                    {
                        // A body that is not markup, such as a network's sign-in page, counts as a failed fetch.
                        errorGetLatestVersion = true;
                    }
                }
                else
                {
                    errorGetLatestVersion = true;
                }
            }

            // With a failure and no "Save" key, this shows the no-internet panel. Otherwise a
            // known latest version that differs from Application.version as plain text, for
            // example "1.2" against "1.2.0", shows the update prompt with two buttons.
            if (errorGetLatestVersion)
            {
                if (!PlayerPrefs.HasKey("Save"))
                {
                    ShowErrorMessage( Game.StringData.GetPreString( 1, 3 ), ErrorType.NoInternet );
                    yield break;
                }
            }
            else if (!string.IsNullOrEmpty(DataSingleton<LoginManager>.Inst.LatestAppVersion)
                && Application.version != DataSingleton<LoginManager>.Inst.LatestAppVersion)
            {
                Debug.Log("CurrentVersion = " + UnityEngine.Application.version);
                ShowErrorMessage( string.Format( Game.StringData.GetPreString( 1, 4 ), DataSingleton<LoginManager>.Inst.LatestAppVersion), ErrorType.OldVersion, true);
                yield break;
            }

            // The preface starts only if no error panel is open; the OK and No handlers take over
            // from there.
            if (!m_ErrorMessageGroup.GameObject.activeSelf)
            {
                PlayPrefaceEnd();
            }
        }

        /// <summary>
        /// Opens the error panel and records errorType so the OK and No handlers know which action
        /// to take.
        /// </summary>
        void ShowErrorMessage(string message, ErrorType errorType, bool withTwoButton = false)
        {
            Camera.main.orthographicSize = 1f;
            m_ErrorMessageGroup.GameObject.SetActive(true);

            if (withTwoButton)
            {
                m_BtnNo.GameObject.SetActive(true);
                // With two buttons, OK moves right to x 156 to make room for No; alone, it is
                // centred at x 0.
                m_BtnOk.GameObject.transform.localPosition = new Vector3(156, -90, 0);
            }
            else
            {
                m_BtnNo.GameObject.SetActive(false);
                m_BtnOk.GameObject.transform.localPosition = new Vector3(0, -90, 0);
            }

            m_ErrorType = errorType;
            m_LabelErrorMessage.Text = message;
        }

        void BtnOkOnClick(GameObject go)
        {
            var errorType = m_ErrorType;
            // The type is cleared before acting, so the NoInternet retry below can record a fresh
            // error; None and BindAccount leave the panel open and only clear the type.
            m_ErrorType = ErrorType.None;

            switch (errorType)
            {
                case ErrorType.Message:
                    m_ErrorMessageGroup.GameObject.SetActive(false);
                    break;
                case ErrorType.NoInternet:
                    m_ErrorMessageGroup.GameObject.SetActive(false);
                    StartCoroutine(LogoEndSequence());
                    break;
                case ErrorType.OldVersion:
                    m_ErrorMessageGroup.GameObject.SetActive(false);
                    // OK on an outdated version closes the panel and opens the store page,
                    // optionally downgraded to http, but does not start the preface.
                    string url = DataSingleton<LoginManager>.Inst.StoreUrl;
                    if (DataSingleton<LoginManager>.Inst.IsForceUseHttp)
                    {
                        url = DataSingleton<LoginManager>.Inst.ConvertHttpsToHttp(url);
                    }
                    Application.OpenURL(url);
                    break;
            }
        }

        void BtnNoOnClick(GameObject go)
        {
            // Only the outdated-version and bind-account prompts let No continue into the preface;
            // any other type leaves the panel as it is.
            switch (m_ErrorType)
            {
                case ErrorType.OldVersion:
                case ErrorType.BindAccount:
                    m_ErrorMessageGroup.GameObject.SetActive(false);
                    PlayPrefaceEnd();
                    break;
            }

            m_ErrorType = ErrorType.None;
        }

        // 音效+数值
        void PlayPrefaceEnd() 
        {
            m_BlackBase.GetComponent<AudioSource>().Play();
            // Keeps the screen from dimming while the preface plays without input.
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            Camera.main.orthographicSize = 0.5f;
            m_StartMoveGroup.GameObject.SetActive(true);
            // 把物件数据移过去 
            PlayMove();
            // Start of the caption timeline that Update measures against m_aCheckTime; arming
            // m_bCheckWord starts the wait for the first checkpoint.
            m_fStartTime = Time.time;
            m_bCheckWord = true;
        }

        void SetPrefaceData()
        {
            // Loads the page for m_iPrefaceIndex: the base image and its pan tween first, then up
            // to one overlay per data node.
            PrefaceBaseDataNode data1 = Game.PrefaceBaseData.GetPrefaceBaseDataNode(m_iPrefaceIndex);
            // 把动画归零 
            m_MoveImageBase.GetComponent<TweenPosition>().ResetToBeginning();
            // 载入贴图
            Texture2D tempTexture = Resources.Load("Preface/" + data1.m_strImageID) as Texture2D;
            // If the texture is not found, the base keeps its previous texture and size.
            if (tempTexture != null)
            {
                UITexture tempUITexture = m_MoveImageBase.GetComponent<UITexture>();
                tempUITexture.mainTexture = tempTexture;
                tempUITexture.height = tempTexture.height;
                tempUITexture.width = tempTexture.width;
            }
            // 设定位置
            m_MoveImageBase.GameObject.transform.localPosition = data1.m_vecStartPos;
            // 动画设定
            TweenPosition tempUITweenPosition = m_MoveImageBase.GetComponent<TweenPosition>();
            tempUITweenPosition.from = data1.m_vecStartPos;
            tempUITweenPosition.to = data1.m_vecEndPos;
            tempUITweenPosition.duration = data1.m_fDuration;
            PrefaceGroupNode data2 = Game.PreImageData.GetPrefaceGroupNode(m_iPrefaceIndex);
            // Every move image is hidden and reset to the default transform, white colour, and
            // disabled tweens, so nothing from the last page carries over.
            for( int i = 0; i < m_MoveImageList.Count; i++)
            {
                m_MoveImageList[i].GameObject.SetActive(false);        
                PreImageUse tempUse = m_MoveImageList[i].GetComponent<PreImageUse>();
                m_MoveImageList[i].GameObject.transform.localPosition = Vector3.zero;
                m_MoveImageList[i].GameObject.transform.localRotation = Quaternion.Euler(0,0,0);
                m_MoveImageList[i].GameObject.transform.localScale = Vector3.one;
                m_MoveImageList[i].GetComponent<UITexture>().color = Color.white;
                tempUse.m_bTweenPosition = false;
                tempUse.m_bTweenRotation = false;
                tempUse.m_bTweenScale = false;
                tempUse.m_bTweenAlpha = false;
                m_MoveImageList[i].GetComponent<TweenPosition>().enabled = false;
                m_MoveImageList[i].GetComponent<TweenRotation>().enabled = false;
                m_MoveImageList[i].GetComponent<TweenScale>().enabled = false;
                m_MoveImageList[i].GetComponent<TweenAlpha>().enabled = false;
            }
            // 依照数据显示 
            for (int i = 0; i < data2.m_PrefaceDataNodeList.Count; i++)
            {
                // There must be at least as many MoveImage controls as data nodes, since node i
                // uses list entry i.
                PrefaceDataNode tempNode = data2.m_PrefaceDataNodeList[i];
                PreImageUse tempUse = m_MoveImageList[i].GetComponent<PreImageUse>();
                // 贴图
                Texture2D tempTexture2 = Resources.Load( "Preface/" + tempNode.m_strTextureID ) as Texture2D;
                if( tempTexture2 != null)
                {
                    UITexture tempUITexture = m_MoveImageList[i].GetComponent<UITexture>();
                    tempUITexture.mainTexture = tempTexture2;
                    tempUITexture.height = tempTexture2.height;
                    tempUITexture.width = tempTexture2.width;
                    tempUITexture.depth = tempNode.m_iDepth;
                    // An overlay is shown only when its texture loads; its tweens may still be
                    // configured but PlayMove skips hidden images.
                    m_MoveImageList[i].GameObject.SetActive(true);
                }
                // 位置
                m_MoveImageList[i].GameObject.transform.localPosition = tempNode.m_vecPos;
                // 动画用NoTween可以不用设定
                if (tempNode.m_iUsePos == 1)
                {
                    // A use flag equal to 1 turns the tween on; any other value leaves it off for
                    // this page, and the same holds for rotation, scale and alpha below.
                    tempUse.m_bTweenPosition = true;
                    TweenPosition tempTween = m_MoveImageList[i].GetComponent<TweenPosition>();
                    tempTween.from = tempNode.m_vecStartPos;
                    tempTween.to = tempNode.m_vecEndPos;
                    // The curve index comes from the data and selects from m_CurveList.
                    tempTween.animationCurve = m_CurveList[tempNode.m_iPosAniCurve];
                    tempTween.duration = tempNode.m_fPosTime;
                    tempTween.delay = tempNode.m_fPosDelayTime;
                    tempTween.ResetToBeginning();
                }

                if (tempNode.m_iUseRot == 1)
                {
                    tempUse.m_bTweenRotation = true;
                    TweenRotation tempTween = m_MoveImageList[i].GetComponent<TweenRotation>();
                    tempTween.from = tempNode.m_vecStartRat;
                    tempTween.to = tempNode.m_vecEndRat;
                    tempTween.animationCurve = m_CurveList[tempNode.m_iRatAniCurve];
                    tempTween.duration = tempNode.m_fRatTime;
                    tempTween.delay = tempNode.m_fRatDelayTime;
                    tempTween.ResetToBeginning();
                }

                if (tempNode.m_iUseScale == 1) 
                {
                    tempUse.m_bTweenScale = true;
                    TweenScale tempTween = m_MoveImageList[i].GetComponent<TweenScale>();
                    tempTween.from = tempNode.m_vecStartScale;
                    tempTween.to = tempNode.m_vecEndScale;
                    tempTween.animationCurve = m_CurveList[tempNode.m_iScaleAniCurve];
                    tempTween.duration = tempNode.m_fScaleTime;
                    tempTween.delay = tempNode.m_fScaleDelayTime;
                    tempTween.ResetToBeginning();
                }

                if (tempNode.m_iUseAlpha == 1)
                {
                    tempUse.m_bTweenAlpha = true;
                    TweenAlpha tempTween = m_MoveImageList[i].GetComponent<TweenAlpha>();
                    tempTween.from = tempNode.m_fStartAlpha;
                    tempTween.to = tempNode.m_fEndAlpha;
                    tempTween.animationCurve = m_CurveList[tempNode.m_iAlphaAniCurve];
                    tempTween.duration = tempNode.m_fAlphaTime;
                    tempTween.delay = tempNode.m_fAlphaDelayTime;
                    tempTween.ResetToBeginning();
                }
            }
        }

        // 开始播放动画 
        void PlayMove()
        {
            // Plays the base pan, then only the tweens SetPrefaceData flagged on shown overlays.
            m_MoveImageBase.GetComponent<TweenPosition>().Play();
            for( int i = 0; i < m_MoveImageList.Count; i++)
            {
                if( m_MoveImageList[i].GameObject.activeSelf)
                {
                    PreImageUse tempUse = m_MoveImageList[i].GetComponent<PreImageUse>();
                    if( tempUse.m_bTweenPosition )
                        m_MoveImageList[i].GetComponent<TweenPosition>().Play();
                    if( tempUse.m_bTweenRotation ) 
                        m_MoveImageList[i].GetComponent<TweenRotation>().Play();
                    if( tempUse.m_bTweenScale ) 
                        m_MoveImageList[i].GetComponent<TweenScale>().Play();
                    if( tempUse.m_bTweenAlpha ) 
                        m_MoveImageList[i].GetComponent<TweenAlpha>().Play();
                }
            }
        }

        public void PlayEnd()
        {
            // Checked before the increment, so the fade that leaves page 2 uses a white sprite;
            // nothing here sets the colour back, so later fades stay white.
            if (m_iPrefaceIndex == 2)
            {
                m_ChangeBlack.GetComponent<UISprite>().color = Color.white;
            }

            // The index moves on now, and ChangePrefaceEnd builds the new page once the fade to
            // cover finishes.
            m_iPrefaceIndex++;
            m_bChangePreface = true;
            m_ChangeBlack.GetComponent<TweenAlpha>().Play();
        }

        // 换页动画Event事件 
        public void ChangePrefaceEnd()
        {
            // The flag makes this act once per PlayEnd; a later call, such as at the end of the
            // reverse fade, does nothing.
            if (m_bChangePreface)
            {
                m_ChangeBlack.GetComponent<TweenAlpha>().Play(false);
                m_bChangePreface = false;
                // With 5 pages, the call after the fifth page sees index 5, and 5 < 5 fails, so
                // the Start scene loads.
                if (m_iPrefaceIndex < m_iPrefaceCount)
                {
                    SetPrefaceData();
                    PlayMove();
                }
                else
                {
                    // 如果没有了,就切换场景 
                    Screen.sleepTimeout = SleepTimeout.NeverSleep;
                    Application.LoadLevel("Start");
                }
            }
        }

        void BtnSkipOnPress(GameObject go, bool bState)
        {
            // Skips on the press itself, not on release.
            if (bState)
            {
                Screen.sleepTimeout = SleepTimeout.NeverSleep;
                Application.LoadLevel("Start");
            }
        }

        public void PlayWordEnd()
        {
            // Re-arms Update and shows the next caption string while checkpoints remain; after all
            // 21 have fired, the last caption stays.
            if (m_iCheckPoint < m_aCheckTime.Length)
            {
                m_bCheckWord = true;
                m_iWordIndex++;
                m_LabelTip.Text = Game.StringData.GetPreString(1, m_iWordIndex);
                m_LabelTip.GetComponent<TweenAlpha>().ResetToBeginning();
            }
        }

        // 一直保持更新直到完成工作为止 
        void Update()
        {
            // Time.time is scaled, so the near-zero time scale set on pause also holds back the
            // caption timeline.
            if (m_bCheckWord && (Time.time - m_fStartTime) >= m_aCheckTime[m_iCheckPoint])
            {
                m_bCheckWord = false;
                m_LabelTip.GetComponent<TweenAlpha>().Play();
                m_iCheckPoint++;
            }
        }

        void OnDestroy()
        {
            // Drops the control references once the scene object is destroyed.
            m_BtnOk = null;
            m_BtnNo = null;
            m_MoveImageBase = null;
            m_ChangeBlack = null;
            m_BtnSkip = null;
            for (int i = 0; i < m_MoveImageList.Count; i++)
            {
                m_MoveImageList[i] = null;
            }
        }

        void OnApplicationPause(bool bPause)
        {
            // The pause handling applies only while the Logo scene is loaded and the preface group
            // is visible.
            if (Application.loadedLevelName.Equals("Logo"))
            {
                if (bPause)
                {
                    if (m_StartMoveGroup.GameObject.activeSelf)
                    {
                        m_bOut = true;
                        // 程序按下pasuse 
                        m_StartMoveGroup.GameObject.SetActive(false);
                        // A time scale just above zero almost stops scaled time and the tweens
                        // while the app is paused.
                        Time.timeScale = 0.00001f;
                    }
                }
                else
                {
                    // Resume restores the group and normal time only if the pause hid it.
                    if (m_bOut)
                    {
                        m_bOut = false;
                        m_StartMoveGroup.GameObject.SetActive(true);
                        Time.timeScale = 1;
                    }
                }
            }
        }

        void OnApplicationFocus(bool bFocus)
        {
            if (bFocus)
            {
                if (Application.loadedLevelName.Equals("Logo"))
                {
                    // Regaining focus restores the preface the same way as resuming; whichever
                    // comes first clears m_bOut, so the other does nothing.
                    if (m_bOut)
                    {
                        m_bOut = false;
                        m_StartMoveGroup.GameObject.SetActive(true);
                        Time.timeScale = 1;
                    }
                }
            }
        }
    }
}
