/*
 * Plays a five-scene intro on the start screen. Each scene is a panning base image plus overlay
 * images whose position, rotation, scale and alpha tweens SetPrefaceData configures from
 * Game.PrefaceBaseData and Game.PreImageData, and PlayMove starts them. Scene changes run through
 * a fade: PlayEnd advances m_iPrefaceIndex and starts the fade, and ChangePrefaceEnd reverses it,
 * then loads the next scene or hides the sequence after the last. Captions run on their own clock:
 * Update fades in the next caption once elapsed time passes the next m_aCheckTime entry, and
 * PlayWordEnd swaps in the following string. PlayEnd, ChangePrefaceEnd and PlayWordEnd are public
 * and not called within this class.
 */
using System.Collections.Generic;
using UnityEngine;

namespace OBRERIX.CW.UI
{
    public class UIStart2 : UILayer
    {
        #region ※Member
        /// <summary>
        /// 移動Preface群組
        /// </summary>
        private Control m_StartMoveGroup = null;
        /// <summary>
        /// 移動Preface Base
        /// </summary>
        private Control m_MoveImageBase = null;
        /// <summary>
        /// 轉換道黑色
        /// </summary>
        private Control m_ChangeBlack = null;
        /// <summary>
        /// 顯示提示文字
        /// </summary>
        private Control m_LabelTip = null;
        /// <summary>
        /// Preface移動物件列表
        /// </summary>
        private List<Control> m_MoveImageList = null;
        /// <summary>
        /// 開始群組
        /// </summary>
        private Control m_StartGroup = null;
        /// <summary>
        /// Preface總數量
        /// </summary>
        private int m_iPrefaceCount = 0;
        /// <summary>
        /// 目前第幾個Preface
        /// </summary>
        private int m_iPrefaceIndex = 0;
        /// <summary>
        /// 字串顯示ID
        /// </summary>
        private int m_iWordIndex = 0;
        /// <summary>
        /// 判斷目前顯示狀態
        /// </summary>
        private int m_iCheckPoint = 0;
        /// <summary>
        /// 是否換Preface中
        /// </summary>
        private bool m_bChangePreface = false;
        /// <summary>
        /// 是否判斷文字顯示
        /// </summary>
        private bool m_bCheckWord = false;
        /// <summary>
        /// 起始時間
        /// </summary>
        private float m_fStartTime = 0f;

        /// <summary>
        /// 動畫曲線列表
        /// </summary>
        public List<AnimationCurve> m_CurveList = null;

        /// <summary>
        /// Seconds since Show at which each caption fades in, in ascending order. Entry n belongs
        /// to the caption with string index 5+n; for example, 7.5 s shows string 6. Its 21 entries
        /// bound how far PlayWordEnd advances, so the last caption shown is string 25.
        /// </summary>
        private float[] m_aCheckTime = new float[] { 0.8f, 7.5f, 15.0f, 22.0f, 27.0f, 33.5f, 37.5f, 43.5f, 50.0f, 55.0f, 60.0f, 66.0f, 73.0f, 79.0f, 86.3f, 96.3f, 102.5f, 108.0f, 115.0f, 122.5f, 133.0f };

        /// <summary>
        /// Button whose click plays the sequence through Show.
        /// </summary>
        Control m_TextBtn = null;
        #endregion

        #region ※FunctionList
        protected override void Awake()
        {
            // The list must exist before any AssignControl call appends a MoveImage to it.
            m_MoveImageList = new List<Control>();
            base.Awake();
        }

        // Use this for initialization
        void Start()
        {
            // Five scenes, with captions starting at string index 5, the same values Show resets
            // to; the first scene is configured now but does not play until Show.
            m_iPrefaceCount = 5;
            m_iPrefaceIndex = 0;
            m_iWordIndex = 5;
            m_iCheckPoint = 0;
            //設定Preface
            SetPrefaceData();
            //設定文字
            m_LabelTip.Text = Game.StringData.GetPreString(1, m_iWordIndex);
        }

        /// <summary>
        /// 指派控制項
        /// </summary>
        /// <param name="sender"></param>
        protected override void AssignControl(Transform sender)
        {
            // Every child named MoveImage is appended in the order found, so overlay i receives
            // entry i of each scene's preface group; other names map to single controls.
            switch (sender.name)
            {
                case "StartMoveGroup":
                    m_StartMoveGroup = (Control)sender;
                    break;
                case "MoveImageBase":
                    m_MoveImageBase = (Control)sender;
                    break;
                case "MoveImage":
                    Control MoveImage = (Control)sender;
                    m_MoveImageList.Add(MoveImage);
                    break;
                case "ChangeBlack":
                    m_ChangeBlack = (Control)sender;
                    break;
                case "LabelTip":
                    m_LabelTip = (Control)sender;
                    break;
                case "StartGroup":
                    m_StartGroup = (Control)sender;
                    break;
                case "TextBtn":
                    m_TextBtn = (Control)sender;
                    m_TextBtn.OnClick += TextBtnOnClick;
                    break;
            }
        }
        private void TextBtnOnClick(GameObject go)
        {
            Show();
        }
        /// <summary>
        /// 播放Preface
        /// </summary>
        private void Show()
        {
            // Each TextBtn click replays from whichever scene m_iPrefaceIndex currently selects,
            // restarting the group's audio and tweens and taking m_fStartTime as the zero point
            // for caption timing.
            m_StartMoveGroup.GameObject.SetActive(true);

            //聲音播放
            m_StartMoveGroup.GetComponent<AudioSource>().Play();

            PlayMove();
            m_fStartTime = Time.time;

            // Captions restart from the first check time on every playback.
            m_iCheckPoint = 0;
            m_iWordIndex = 5;
            m_LabelTip.Text = Game.StringData.GetPreString(1, m_iWordIndex);
            m_LabelTip.GetComponent<TweenAlpha>().ResetToBeginning();

            //判斷文字顯示
            m_bCheckWord = true;
        }

        /// <summary>
        /// 設置Preface設定
        /// </summary>
        private void SetPrefaceData()
        {
            // 獲得指定的Preface設定
            PrefaceBaseDataNode prefaceBaseDataNode = Game.PrefaceBaseData.GetPrefaceBaseDataNode(m_iPrefaceIndex);
            // 初始化PrefaceBase的移動功能
            m_MoveImageBase.GetComponent<TweenPosition>().ResetToBeginning();

            // 獲得Preface圖片ID
            Texture2D Tex = Resources.Load("Preface/" + prefaceBaseDataNode.m_strImageID) as Texture2D;

            // 如有圖片
            if (Tex != null)
            {
                // 移動群的圖片設置
                UITexture MoveImageBase = m_MoveImageBase.GetComponent<UITexture>();
                // The texture's size is copied so the widget shows the image at its native pixel
                // size; if the image fails to load, the previous texture stays.
                MoveImageBase.mainTexture = Tex;
                MoveImageBase.height = Tex.height;
                MoveImageBase.width = Tex.width;
            }

            // PrefaceBase的起始位置
            m_MoveImageBase.GameObject.transform.localPosition = prefaceBaseDataNode.m_vecStartPos;

            // 獲得PrefaceBase的移動功能
            TweenPosition MoveImageBaseTween = m_MoveImageBase.GetComponent<TweenPosition>();
            // 設置移動起霧位置
            MoveImageBaseTween.from = prefaceBaseDataNode.m_vecStartPos;
            // 設置移動結束位置
            MoveImageBaseTween.to = prefaceBaseDataNode.m_vecEndPos;
            // 設置持續播放時間
            MoveImageBaseTween.duration = prefaceBaseDataNode.m_fDuration;

            // 獲取Preface群組設置
            PrefaceGroupNode prefaceGroupNode = Game.PreImageData.GetPrefaceGroupNode(m_iPrefaceIndex);

            // (迴圈)移動物件列表
            for (int i = 0; i < m_MoveImageList.Count; i++)
            {
                //預設物件關閉
                m_MoveImageList[i].GameObject.SetActive(false);

                // 獲得移動物件控制項
                PreImageUse PreImage = m_MoveImageList[i].GetComponent<PreImageUse>();
                // 設置位置
                m_MoveImageList[i].GameObject.transform.localPosition = Vector3.zero;
                // 設置旋轉
                m_MoveImageList[i].GameObject.transform.localRotation = Quaternion.Euler(0, 0, 0);
                // 設置縮放
                m_MoveImageList[i].GameObject.transform.localScale = Vector3.one;
                // 設置透明度
                m_MoveImageList[i].GetComponent<UITexture>().color = Color.white;

                // 初始化移動功能判斷
                PreImage.m_bTweenPosition = false;
                PreImage.m_bTweenRotation = false;
                PreImage.m_bTweenScale = false;
                PreImage.m_bTweenAlpha = false;

                // 初始化移動功能
                m_MoveImageList[i].GetComponent<TweenPosition>().enabled = false;
                // Tweens are disabled and their PreImageUse flags cleared, so PlayMove starts only
                // those the current scene turns on; overlays beyond the scene's entry count stay
                // hidden.
                m_MoveImageList[i].GetComponent<TweenRotation>().enabled = false;
                m_MoveImageList[i].GetComponent<TweenScale>().enabled = false;
                m_MoveImageList[i].GetComponent<TweenAlpha>().enabled = false;
            }

            // (迴圈)Preface群組設置設定
            for (int i = 0; i < prefaceGroupNode.m_PrefaceDataNodeList.Count; i++)
            {
                // 獲得Preface設定
                PrefaceDataNode PrefaceDataNode = prefaceGroupNode.m_PrefaceDataNodeList[i];

                // 獲得移動物件控制項
                PreImageUse PreImage = m_MoveImageList[i].GetComponent<PreImageUse>();

                //獲得Preface圖片ID
                Tex = Resources.Load("Preface/" + PrefaceDataNode.m_strTextureID) as Texture2D;

                // 如有圖片
                if (Tex != null)
                {
                    // 移動群的圖片設置
                    UITexture MoveImage = m_MoveImageList[i].GetComponent<UITexture>();
                    // Depth from the data sets draw order among overlays. An overlay is shown only
                    // when its texture loads, though its position and tweens are still set up.
                    MoveImage.mainTexture = Tex;
                    MoveImage.height = Tex.height;
                    MoveImage.width = Tex.width;
                    MoveImage.depth = PrefaceDataNode.m_iDepth;

                    //啟用Preface圖片
                    m_MoveImageList[i].GameObject.SetActive(true);
                }

                // 設置位置
                m_MoveImageList[i].GameObject.transform.localPosition = PrefaceDataNode.m_vecPos;

                // 使用移動功能
                if (PrefaceDataNode.m_iUsePos == (int)OffOnState.On)
                {
                    // Each of the four tween blocks follows the same pattern. It runs only when
                    // its data switch equals OffOnState.On and sets the PreImageUse flag that
                    // PlayMove checks. It then copies from, to, the curve picked by index from
                    // m_CurveList, duration and delay, and rewinds the tween to its start.
                    PreImage.m_bTweenPosition = true;

                    // 獲得移動功能
                    TweenPosition TweenPos = m_MoveImageList[i].GetComponent<TweenPosition>();
                    // 設置起始移動位置
                    TweenPos.from = PrefaceDataNode.m_vecStartPos;
                    // 設置移動結束位置
                    TweenPos.to = PrefaceDataNode.m_vecEndPos;
                    // 設置使用曲線
                    TweenPos.animationCurve = m_CurveList[PrefaceDataNode.m_iPosAniCurve];
                    // 設置持續播放時間
                    TweenPos.duration = PrefaceDataNode.m_fPosTime;
                    // 設置延遲播放時間
                    TweenPos.delay = PrefaceDataNode.m_fPosDelayTime;
                    // 初始化移動功能
                    TweenPos.ResetToBeginning();
                }

                // 使用移動功能
                if (PrefaceDataNode.m_iUseRot == (int)OffOnState.On)
                {
                    PreImage.m_bTweenRotation = true;

                    // 獲得移動功能
                    TweenRotation TweenRot = m_MoveImageList[i].GetComponent<TweenRotation>();
                    // 設置起始旋轉位置
                    TweenRot.from = PrefaceDataNode.m_vecStartRat;
                    // 設置旋轉結束位置
                    TweenRot.to = PrefaceDataNode.m_vecEndRat;
                    // 設置使用曲線
                    TweenRot.animationCurve = m_CurveList[PrefaceDataNode.m_iRatAniCurve];
                    // 設置持續播放時間
                    TweenRot.duration = PrefaceDataNode.m_fRatTime;
                    // 設置延遲播放時間
                    TweenRot.delay = PrefaceDataNode.m_fRatDelayTime;
                    // 初始化移動功能
                    TweenRot.ResetToBeginning();
                }

                // 使用移動功能
                if (PrefaceDataNode.m_iUseScale == (int)OffOnState.On)
                {
                    PreImage.m_bTweenScale = true;

                    // 獲得移動功能
                    TweenScale TweenScal = m_MoveImageList[i].GetComponent<TweenScale>();
                    // 設置起始縮放
                    TweenScal.from = PrefaceDataNode.m_vecStartScale;
                    // 設置縮放結束
                    TweenScal.to = PrefaceDataNode.m_vecEndScale;
                    // 設置使用曲線
                    TweenScal.animationCurve = m_CurveList[PrefaceDataNode.m_iScaleAniCurve];
                    // 設置持續播放時間
                    TweenScal.duration = PrefaceDataNode.m_fScaleTime;
                    // 設置延遲播放時間
                    TweenScal.delay = PrefaceDataNode.m_fScaleDelayTime;
                    // 初始化移動功能
                    TweenScal.ResetToBeginning();
                }

                // 使用移動功能
                if (PrefaceDataNode.m_iUseAlpha == (int)OffOnState.On)
                {
                    PreImage.m_bTweenAlpha = true;

                    // 獲得移動功能
                    TweenAlpha TweenAlp = m_MoveImageList[i].GetComponent<TweenAlpha>();
                    // 設置起始透明度
                    TweenAlp.from = PrefaceDataNode.m_fStartAlpha;
                    // 設置透明度結束
                    TweenAlp.to = PrefaceDataNode.m_fEndAlpha;
                    // 設置使用曲線
                    TweenAlp.animationCurve = m_CurveList[PrefaceDataNode.m_iAlphaAniCurve];
                    // 設置持續播放時間
                    TweenAlp.duration = PrefaceDataNode.m_fAlphaTime;
                    // 設置延遲播放時間
                    TweenAlp.delay = PrefaceDataNode.m_fAlphaDelayTime;
                    // 初始化移動功能
                    TweenAlp.ResetToBeginning();
                }
            }
        }

        /// <summary>
        /// 播放移動群物件
        /// </summary>
        private void PlayMove()
        {
            // 獲得PrefaceBase的移動功能
            m_MoveImageBase.GetComponent<TweenPosition>().Play();

            // (迴圈)移動物件列表
            for (int i = 0; i < m_MoveImageList.Count; i++)
            {
                // 如有啟動圖片
                if (m_MoveImageList[i].GameObject.activeSelf)
                {
                    // 獲得移動物件控制項
                    PreImageUse PreImage = m_MoveImageList[i].GetComponent<PreImageUse>();

                    // Only active overlays play, and only the tweens SetPrefaceData flagged, so
                    // hidden or unconfigured overlays keep their reset state.
                    if (PreImage.m_bTweenPosition)
                    {
                        // 播放移動功能
                        m_MoveImageList[i].GetComponent<TweenPosition>().Play();
                    }

                    if (PreImage.m_bTweenRotation)
                    {
                        // 播放移動功能
                        m_MoveImageList[i].GetComponent<TweenRotation>().Play();
                    }

                    if (PreImage.m_bTweenScale)
                    {
                        // 播放移動功能
                        m_MoveImageList[i].GetComponent<TweenScale>().Play();
                    }

                    if (PreImage.m_bTweenAlpha)
                    {
                        // 播放移動功能
                        m_MoveImageList[i].GetComponent<TweenAlpha>().Play();
                    }
                }
            }
        }

        /// <summary>
        /// 目前Preface結束(事件)
        /// </summary>
        public void PlayEnd()
        {
            //舊的Preface圖片設定
            if (m_iPrefaceIndex == 2)
            {
                // On leaving scene index 2 the fade sprite is set to white, and nothing here
                // changes it back for later transitions.
                m_ChangeBlack.GetComponent<UISprite>().color = Color.white;
            }

            //播放轉換
            m_iPrefaceIndex++;
            // Marks that the coming fade belongs to a scene change; ChangePrefaceEnd acts only
            // while this is set, so the reverse fade it starts does not trigger another change.
            m_bChangePreface = true;
            m_ChangeBlack.GetComponent<TweenAlpha>().Play();
        }

        /// <summary>
        /// 轉換Preface結束(事件)
        /// </summary>
        public void ChangePrefaceEnd()
        {
            // After the fifth scene, PlayEnd raises m_iPrefaceIndex to 5, which equals
            // m_iPrefaceCount. The sequence then closes, shows the start group and resets the main
            // camera's orthographic size to 1 instead of loading a sixth scene.
            if (m_bChangePreface)
            {
                m_ChangeBlack.GetComponent<TweenAlpha>().Play(false);
                m_bChangePreface = false;

                //小於總Preface數量
                if (m_iPrefaceIndex < m_iPrefaceCount)
                {
                    // 設置Preface設定
                    SetPrefaceData();
                    // 播放移動群物件
                    PlayMove();
                }
                else
                {
                    //關閉Preface
                    m_StartMoveGroup.GameObject.SetActive(false);
                    //啟用開始
                    m_StartGroup.GameObject.SetActive(true);

                    // 恢復照相機大小
                    Camera.main.orthographicSize = 1f;
                }
            }
        }

        /// <summary>
        /// 文字轉換結束
        /// </summary>
        public void PlayWordEnd()
        {
            // Loads the next caption and re-arms Update, which waits for the matching m_aCheckTime
            // entry before fading it in. Once m_iCheckPoint reaches the array length, no further
            // caption is loaded and Update stays idle.
            if (m_iCheckPoint < m_aCheckTime.Length)
            {
                //判斷文字顯示
                m_bCheckWord = true;

                //換文字
                m_iWordIndex++;
                m_LabelTip.Text = Game.StringData.GetPreString(1, m_iWordIndex);

                //初始顯示
                m_LabelTip.GetComponent<TweenAlpha>().ResetToBeginning();
            }
        }

        /// <summary>
        /// 更新物件
        /// </summary>
        private void Update()
        {
            // 判斷顯示文字
            if (m_bCheckWord)
            {
                //檢查到達時間
                if (Time.time - m_fStartTime >= m_aCheckTime[m_iCheckPoint])
                {
                    //判斷文字顯示
                    m_bCheckWord = false;

                    //淡入播放
                    m_LabelTip.GetComponent<TweenAlpha>().Play();

                    //下一個檢查點
                    m_iCheckPoint++;
                }
            }
        }

        #endregion
    }
}
