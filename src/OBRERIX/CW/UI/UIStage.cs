/*
 * Runs a chapter map screen. Show loads one chapter: its three stages, their textures and names,
 * clear stamps, and a progress bar with three reward chests. It then plays an opening scroll, and
 * PlayScrollEnd ends that scroll and opens the screen to input. The arrow buttons step
 * m_iChapterIndex through the character's chapters and reload the same data, while pressing a
 * stage opens an intro panel with a difficulty toggle, a requirement list and a Go button that
 * sets global stage state and opens the loading screen. A chest opens a reward tooltip whose claim
 * button plays a fly-out, and GetRewardAinEnd then grants the items. m_bPlaying, m_bZoomIn and
 * m_bGetReward decide which presses are honoured, and a chapter whose ID equals
 * PlayerStatus.m_iOpenZoneID is hidden under clouds the player drags away.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

namespace OBRERIX.CW.UI
{
    /// <summary>
    /// Controls reach this class by name through AssignControl. PlayScrollEnd, ZoomInPlayEnd,
    /// GetRewardAinEnd, TouchEffectEnd and PlayOpenCloudEnd are public and are not called from this
    /// class. Yet they are the only places that clear m_bPlaying, m_bOpenCloud and, apart from
    /// Show, m_bGetReward. So the screen stays locked until they run.
    /// </summary>
    public class UIStage : UILayer
    {
        /// <summary>
        /// Root of the whole screen. Show activates it, and AndroidBreak deactivates it once no
        /// animation is playing.
        /// </summary>
        Control m_Group;
        Control m_BlackBase;
        Control m_TouchEffectGroup;
        /// <summary>
        /// The two layers of the tap ripple. BlackBaseOnPress rewinds and replays their tweens on
        /// each press.
        /// </summary>
        Control m_TouchEffect1;
        Control m_TouchEffect2;

        /// <summary>
        /// Shown while no stage is zoomed in. BtnLevelOnPress hides it when a stage opens, and
        /// ZoomInPlayEnd restores it after the zoom-out finishes.
        /// </summary>
        Control m_ZoomInGroup;
        Control m_PlaceImage;

        Control m_BtnReturn;

        Control m_ChapterBackground;
        Control m_ChapterWordBase;
        /// <summary>
        /// Scroll group animated by PlayScrollAni. PlayScrollEnd deactivates it again.
        /// </summary>
        Control m_ScrollGropu;

        Control m_BtnRight;
        Control m_BtnRightEffect;
        /// <summary>
        /// The TweenAlpha on the BtnRightEffect object, cached when the control is assigned.
        /// BtnRightOnPress plays it and BtnEffectEnd rewinds it.
        /// </summary>
        TweenAlpha m_TweenAlpha_BtnRight;

        Control m_BtnLeft;
        Control m_BtnLeftEffect;
        TweenAlpha m_TweenAlpha_BtnLeft;

        Control m_ChapterWord;
        /// <summary>
        /// Slot i of this list and of the image, effect and stamp lists below is stage i of the
        /// chapter. AssignControl writes each control into the slot named by the m_iIndex of its
        /// BtnLevelData or ImageData, so the order of the scene does not matter.
        /// </summary>
        List<Control> m_BtnLevelList;
        List<Control> m_StageImaeList;
        List<Control> m_BtnLevelEffectList;
        /// <summary>
        /// Unlike the stage lists above, this list grows in the order AssignControl meets the
        /// labels. BtnLevelOnPress therefore finds a label by its LabelData index rather than by
        /// its position.
        /// </summary>
        List<Control> m_LabelNameList;
        List<Control> m_PassImageList;

        /// <summary>
        /// Progress record of the displayed chapter, reloaded by every SetChapterData. Its
        /// m_bReward1..3 flags drive the chest sprites, the chest glows and the claim check, and
        /// m_bPass picks the right-arrow sprite.
        /// </summary>
        ChapterScheduleNode m_ChapterScheduleNode;
        Control m_ScheduleBar;

        Control m_BtnBox1;
        Control m_BtnBox2;
        Control m_BtnBox3;

        Control m_RewardEffect1;
        Control m_RewardEffect2;
        Control m_RewardEffect3;

        Control m_CloudGroup;
        Control m_TouchCloud;
        Control m_TouchCloudTip;
        Control m_LabelSchedule;
        /// <summary>
        /// Cloud sprites appended as they are found. Their position and alpha tweens are driven
        /// together by CloudGroupOnDrag, TouchMoveCloud and PlayOpenCloudEnd.
        /// </summary>
        List<Control> m_CloudList;

        Control m_IntroGroup;
        Control m_BtnGo;
        Control m_BtnGoDown;
        Control m_LabelStage;
        Control m_LabelBoss;
        Control m_LabelProgress;

        Control m_ProgressGroup;
        Control m_BtnMagnifier;
        /// <summary>
        /// Difficulty buttons, one per difficulty of the stage. SetStageRequirementData and
        /// BtnGoOnPress take the stage ID from whichever entry is active; if several are active,
        /// the last one in the list wins.
        /// </summary>
        List<Control> m_BtnDifficultyList;

        Control m_TooltipChapter;
        Control m_LabelChapter;
        Control m_ChapterTipBlack;

        Control m_TooltipLevel;
        Control m_BtnOK;
        Control m_LabelLevel;
        Control m_BtnOKDown;

        Control m_TooltipReward;
        Control m_BtnClose;
        Control m_BtnGet;
        Control m_BtnGetDown;
        Control m_BtnGetClose;
        Control m_LabelTip;
        /// <summary>
        /// Five reward slots, indexed by ImageData or LabelData m_iIndex. The amount and money
        /// label lists share the same slot numbers, so slot i shows drop entry i.
        /// </summary>
        List<Control> m_ItemIconList;
        List<Control> m_LabelAmountList;
        List<Control> m_LabelMoneyList;
        List<Control> m_GetItemList;

        Control m_TooltipGroup;
        Control m_EquipTip;
        Control m_ItemTipBase;
        Control m_LabelSkill;
        Control m_LabelEquipName;
        Control m_ItemTip;
        Control m_LabelItemName;
        Control m_LabelItemTip;
        List<Control> m_LblAttributesList;

        Control m_TooltipProgress;
        Control m_ProgressBackground;
        /// <summary>
        /// Six requirement rows indexed by their ImageData or LabelData index. Row i pairs with
        /// entry i of a stage's m_CompleteWord and m_strComplete, and the row after the last word
        /// is used for the boss.
        /// </summary>
        List<Control> m_RequirementBaseList;
        List<Control> m_CompleteImageList;
        List<Control> m_LblProgressValueList;
        List<Control> m_LblRequirementList;

        /// <summary>
        /// True while a stage's intro panel is open. Level presses are ignored, and Return zooms
        /// out instead of leaving the screen.
        /// </summary>
        bool m_bZoomIn;
        /// <summary>
        /// True from Show until PlayScrollEnd, and from opening a stage until ZoomInPlayEnd. The
        /// arrow and level buttons ignore presses meanwhile, and AndroidBreak saves but keeps the
        /// screen open.
        /// </summary>
        bool m_bPlaying;
        /// <summary>
        /// Set by the first cloud drag, so later drags return at once and Update starts polling
        /// touches. PlayOpenCloudEnd clears it.
        /// </summary>
        bool m_bOpenCloud;
        /// <summary>
        /// Records whether the cloud tweens are currently enabled, so TouchMoveCloud touches them
        /// only when the finger state changes.
        /// </summary>
        bool m_bTouchMove;
        /// <summary>
        /// True from Show until PlayScrollEnd. In that window ChangeChapterBtnVisible moves a
        /// hidden arrow straight to its tween end position.
        /// </summary>
        bool m_bFrist;
        /// <summary>
        /// Set when the claim button is released and cleared in GetRewardAinEnd. While set, the
        /// claim button, the tooltip close button and AndroidBreak do nothing, so the reward cannot
        /// be claimed twice or left mid-animation.
        /// </summary>
        bool m_bGetReward;

        /// <summary>
        /// Data ID of the shown chapter. The arrows change m_iChapterIndex instead and look the ID
        /// up again through PlayerStatus.GetChapterID.
        /// </summary>
        int m_iChapterID;
        /// <summary>
        /// Chest slot 0, 1 or 2 last clicked. GetBtnCheck, BtnGetOnPress and GetRewardAinEnd all
        /// read it, so it must not change between opening the tooltip and the end of the claim.
        /// </summary>
        int m_iIndex;
        /// <summary>
        /// Stages per chapter. Awake sets it to 3, matching the three level ID fields that
        /// SetChapterData reads.
        /// </summary>
        int m_iMaxStage;
        int m_iCharIndex;
        /// <summary>
        /// Stage slot last pressed. BtnLevelVisible uses it to choose which buttons fade out and
        /// which one slides.
        /// </summary>
        int m_iSelectIndex;
        /// <summary>
        /// Position of the chapter in the character's chapter order. Index 0 hides the left arrow,
        /// 3 hides the right one, and anything above 3 hides both.
        /// </summary>
        int m_iChapterIndex;

        /// <summary>
        /// Drop table of the chest last clicked. It is kept so that ItemIconOnClick and
        /// GetRewardAinEnd index the same entries the tooltip shows.
        /// </summary>
        DropDataNode m_DropDataNode;
        /// <summary>
        /// Stage data of the level button last released. SetIntroData reads it when the intro panel
        /// opens.
        /// </summary>
        StageDataNode m_StageDataNode;

        /// <summary>
        /// Builds every list before base.Awake runs, so any AssignControl call made from there
        /// already finds them.
        /// </summary>
        protected override void Awake()
        {
            m_iMaxStage = 3;

            m_StageImaeList = new List<Control>();
            m_BtnLevelList = new List<Control>();
            m_BtnLevelEffectList = new List<Control>();
            m_LabelNameList = new List<Control>();
            m_CloudList = new List<Control>();
            m_BtnDifficultyList = new List<Control>();
            m_ItemIconList = new List<Control>();
            m_LabelAmountList = new List<Control>();
            m_LabelMoneyList = new List<Control>();
            m_PassImageList = new List<Control>();
            m_GetItemList = new List<Control>();
            m_LblAttributesList = new List<Control>();

            // Fills three null placeholders so AssignControl can write by index. A BtnLevel whose
            // BtnLevelData index is 2 lands in slot 2, while an index of 3 or more would throw
            // ArgumentOutOfRangeException.
            for (int i = 0; i < m_iMaxStage; i++)
            {
                Control _Control = null;
                m_BtnLevelList.Add(_Control);
                m_BtnLevelEffectList.Add(_Control);
                m_StageImaeList.Add(_Control);
                m_PassImageList.Add(_Control);
            }

            // Five placeholders per reward list, which caps the reward tooltip at five drop
            // entries.
            for (int i = 0; i < 5; i++)
            {
                Control _Control = null;
                m_LabelAmountList.Add(_Control);
                m_LabelMoneyList.Add(_Control);
                m_ItemIconList.Add(_Control);
            }

            m_RequirementBaseList = new List<Control>();
            m_CompleteImageList = new List<Control>();
            m_LblProgressValueList = new List<Control>();
            m_LblRequirementList = new List<Control>();

            // Six placeholders per requirement list. SetStageRequirementData shows at most six
            // rows, the boss row included.
            for (int i = 0; i < 6; i++)
            {
                Control _Control = null;
                m_RequirementBaseList.Add(_Control);
                m_CompleteImageList.Add(_Control);
                m_LblProgressValueList.Add(_Control);
                m_LblRequirementList.Add(_Control);
            }

            base.Awake();
           
        }

        /// <summary>
        /// Clears the zoom flag before the first press, so a Return press before any stage is
        /// opened leaves the screen.
        /// </summary>
        private void Start()
        {
            m_bZoomIn = false;
        }

        /// <summary>
        /// Matches each child by its transform name, keeps a reference and hooks its event handler.
        /// Names with no case are ignored. Indexed cases need the BtnLevelData, ImageData or
        /// LabelData component and an index inside the preallocated range.
        /// </summary>
        protected override void AssignControl(Transform sender)
        {
            switch (sender.name)
            {
                case "Group":
                    m_Group = (Control)sender;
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
                case "ZoomInGroup":
                    m_ZoomInGroup = (Control)sender;
                    break;
                case "PlaceImage":
                    m_PlaceImage = (Control)sender;
                    break;
                case "BtnReturn":
                    m_BtnReturn = (Control)sender;
                    m_BtnReturn.OnPress += BtnReturnOnPress;
                    break;
                case "ChapterBackground":
                    m_ChapterBackground = (Control)sender;
                    break;
                case "ChapterWordBase":
                    m_ChapterWordBase = (Control)sender;
                    break;
                case "ScrollGropu":
                    m_ScrollGropu = (Control)sender;
                    break;
                case "BtnRight":
                    m_BtnRight = (Control)sender;
                    m_BtnRight.OnPress += BtnRightOnPress;
                    break;
                case "BtnRightEffect":
                    m_BtnRightEffect = (Control)sender;
                    m_TweenAlpha_BtnRight = sender.GetComponent<TweenAlpha>();
                    break;
                case "BtnLeft":
                    m_BtnLeft = (Control)sender;
                    m_BtnLeft.OnPress += BtnLeftOnPress;
                    break;
                case "BtnLeftEffect":
                    m_TweenAlpha_BtnLeft = sender.GetComponent<TweenAlpha>();
                    m_BtnLeftEffect= (Control)sender;
                    break;
                case "ChapterWord":
                    m_ChapterWord = (Control)sender;
                    break;
                // Each of the three level buttons gets the shared press handler, and its
                // BtnLevelData index picks the slot.
                case "BtnLevel":
                    Control _control1 = (Control)sender;
                    _control1.OnPress += BtnLevelOnPress;
                    m_BtnLevelList[_control1.GetComponent<BtnLevelData>().m_iIndex] = _control1;
                    break;
                case "BtnLevelEffect":
                    _control1 = (Control)sender;
                    m_BtnLevelEffectList[_control1.GetComponent<ImageData>().m_iIndex] = _control1;
                    break;
                case "StageImae":
                    _control1 = (Control)sender;
                    m_StageImaeList[_control1.GetComponent<ImageData>().m_iIndex] = _control1;
                    break;
                case "LabelName":
                    _control1 = (Control)sender;
                    m_LabelNameList.Add(_control1);
                    break;
                case "PassImage":
                    _control1 = (Control)sender;
                    m_PassImageList[_control1.GetComponent<ImageData>().m_iIndex] = _control1;
                    break;
                 case "CloudGroup":
                    m_CloudGroup = (Control)sender;
                    // Dragging the cloud cover starts the opening animation, and only the first
                    // drag counts.
                    m_CloudGroup.OnDrag += CloudGroupOnDrag;
                    break;
                case "Cloud":
                    _control1 = (Control)sender;
                    m_CloudList.Add(_control1);
                    break;
                case "CloudTip":
                    m_TouchCloudTip = (Control)sender;
                    break;
                case "TouchCloud":
                    m_TouchCloud = (Control)sender;
                    break;
                case "ScheduleBar":
                    m_ScheduleBar = (Control)sender;
                    break;
                // All three chests share BtnBoxOnClick, which tells them apart by the m_iIndex on
                // their BtnReward component.
                case "BtnBox1":
                    m_BtnBox1 = (Control)sender;
                    m_BtnBox1.OnClick += BtnBoxOnClick;
                    break;
                case "BtnBox2":
                    m_BtnBox2 = (Control)sender;
                    m_BtnBox2.OnClick += BtnBoxOnClick;
                    break;
                case "BtnBox3":
                    m_BtnBox3 = (Control)sender;
                    m_BtnBox3.OnClick += BtnBoxOnClick;
                    break;
                case "RewardEffect1":
                    m_RewardEffect1 = (Control)sender;
                    break;
                case "RewardEffect2":
                    m_RewardEffect2 = (Control)sender;
                    break;
                case "RewardEffect3":
                      m_RewardEffect3 = (Control)sender;
                    break;
                case "LabelSchedule":
                    m_LabelSchedule = (Control)sender;
                    break;
                case "TooltipGroup":
                    m_TooltipGroup = (Control)sender;
                    break;
                case "EquipTip":
                    m_EquipTip = (Control)sender;
                    break;
                case "LabelAttributes":
                    _control1 = (Control)sender;
                    m_LblAttributesList.Add(_control1);
                    break;
                case "ItemTipBase":
                    m_ItemTipBase = (Control)sender;
                    m_ItemTipBase.OnClick += ItemTipBaseOnClick;
                    break;
                case "LabelSkill":
                    m_LabelSkill = (Control)sender;
                    break;
                case "LabelEquipName":
                    m_LabelEquipName = (Control)sender;
                    break;
                case "ItemTip":
                    m_ItemTip = (Control)sender;
                    break;
                case "LabelItemName":
                    m_LabelItemName = (Control)sender;
                    break;
                case "LabelItemTip":
                    m_LabelItemTip = (Control)sender;
                    break;
                case "IntroGroup":
                    m_IntroGroup = (Control)sender;
                    break;
                // The difficulty buttons share one handler that flips the active state of every
                // button in the list.
                case "BtnDifficulty":
                    _control1 = (Control)sender;
                    _control1.OnClick += BtnDifficultyOnClick;
                    m_BtnDifficultyList.Add(_control1);
                    break;
                case "BtnGo":
                    m_BtnGo = (Control)sender;
                    m_BtnGo.OnPress += BtnGoOnPress;
                    break;
                case "BtnGoDown":
                    m_BtnGoDown = (Control)sender;
                    break;
                case "LabelStage":
                    m_LabelStage = (Control)sender;
                    break;
                case "LabelBoss":
                    m_LabelBoss = (Control)sender;
                    break;
                case "ProgressGroup":
                    m_ProgressGroup = (Control)sender;
                    break;
                case "LabelProgress":
                    m_LabelProgress = (Control)sender;
                    break;
                case "BtnMagnifier":
                    m_BtnMagnifier = (Control)sender;
                    m_BtnMagnifier.OnClick += OnClickBtnMagnifier;
                    break;
                case "TooltipChapter":
                    m_TooltipChapter = (Control)sender;
                    break;
                case "LabelChapter":
                    m_LabelChapter = (Control)sender;
                    break;
                case "ChapterTipBlack":
                    m_ChapterTipBlack = (Control)sender;
                    m_ChapterTipBlack.OnClick += ChapterTipBlackOnClick;
                    break;
                case "TooltipLevel":
                    m_TooltipLevel = (Control)sender;
                    break;
                case "BtnOK":
                    m_BtnOK = (Control)sender;
                    m_BtnOK.OnPress += BtnOKOnPress;
                    break;
                case "LabelLevel":
                    m_LabelLevel = (Control)sender;
                    break;
                case "BtnOKDown":
                    m_BtnOKDown = (Control)sender;
                    break;
                case "TooltipReward":
                    m_TooltipReward = (Control)sender;
                    break;
                case "BtnClose":
                    m_BtnClose = (Control)sender;
                    m_BtnClose.OnClick += BtnCloseOnClick;
                    break;
                case "BtnGet":
                    m_BtnGet = (Control)sender;
                    m_BtnGet.OnPress += BtnGetOnPress;
                    break;
                case "BtnGetDown":
                    m_BtnGetDown = (Control)sender;
                    break;
                case "ItemIcon":
                    _control1 = (Control)sender;
                    _control1.OnClick += ItemIconOnClick;
                    m_ItemIconList[_control1.GetComponent<ImageData>().m_iIndex] = _control1;
                    break;
                // Amount labels start empty so unused slots show nothing before the first reward
                // tooltip.
                case "LabelAmount":
                    _control1 = (Control)sender;
                    _control1.Text = string.Empty;
                    m_LabelAmountList[_control1.GetComponent<LabelData>().m_iIndex] = _control1;
                    break;
                case "BtnGetClose":
                    m_BtnGetClose = (Control)sender;
                    break;
                case "LabelTip":
                    m_LabelTip = (Control)sender;
                    break;
                case "GetItem":
                    _control1 = (Control)sender;
                    m_GetItemList.Add(_control1);
                    break;
                case "LabelMoney":
                    _control1 = (Control)sender;
                    _control1.Text = string.Empty;
                    m_LabelMoneyList[_control1.GetComponent<LabelData>().m_iIndex] = _control1;
                    break;
                case "TooltipProgress":
                    m_TooltipProgress = (Control)sender;
                    break;
                case "ProgressBackground":
                    m_ProgressBackground = (Control)sender;
                    m_ProgressBackground.OnClick += ProgressBackgroundOnClick;
                    break;
                case "RequirementBase":
                    _control1 = (Control)sender;
                    m_RequirementBaseList[_control1.GetComponent<ImageData>().m_iIndex] = _control1;
                    break;
                case "CompleteImage":
                    _control1 = (Control)sender;
                    m_CompleteImageList[_control1.GetComponent<ImageData>().m_iIndex] = _control1;
                    break;
                case "LabelProgressValue":
                    _control1 = (Control)sender;
                    m_LblProgressValueList[_control1.GetComponent<LabelData>().m_iIndex] = _control1;
                    break;
                case "LabelRequirement":
                    _control1 = (Control)sender;
                    m_LblRequirementList[_control1.GetComponent<LabelData>().m_iIndex] = _control1;
                    break;
            }
        }

        /// <summary>
        /// iIndex is the chapter data ID and iCharIndex the character. Records this form as the
        /// open UI, finds the chapter's position, loads its data and starts the opening scroll.
        /// </summary>
        public void Show(int iIndex, int iCharIndex)
        {
            PlayerStatus.m_Instance.m_strOpenUIName = gameObject.name;
            m_iChapterID = iIndex;
            m_iCharIndex = iCharIndex;

            //章節結數
            m_iChapterIndex = PlayerStatus.m_Instance.GetChapterIndex(m_iCharIndex, m_iChapterID);
            // Lets ChangeChapterBtnVisible, called from SetChapterData, move a hidden arrow to its
            // resting spot before the scroll animation plays.
            m_bFrist = true;

            SetChapterData();
            
            m_Group.GameObject.SetActive(true);

            // Locks the arrow and level buttons until PlayScrollEnd clears the flag.
            m_bPlaying = true;

            m_bGetReward = false;

            PlayScrollAni();
        }

        /// <summary>
        /// Reloads everything that depends on m_iChapterID. Show, both arrow handlers and the
        /// chapter switch call it, so it resets state rather than adding to it.
        /// </summary>
        void SetChapterData()
        {

            ChapterDataNode _ChapterDataNode = Game.ChapterData.GetChapterDataNode(m_iChapterID);

            // Each chest keeps its drop table ID on its BtnReward component, where BtnBoxOnClick
            // reads it back.
            m_BtnBox1.GetComponent<BtnReward>().m_iRewardID = _ChapterDataNode.m_iReward1;
            m_BtnBox2.GetComponent<BtnReward>().m_iRewardID = _ChapterDataNode.m_iReward2;
            m_BtnBox3.GetComponent<BtnReward>().m_iRewardID = _ChapterDataNode.m_iReward3;
            // Slot 0, 1 and 2 take level ID, image and schedule from m_iLevelID1..3 and
            // m_strImageID1..3 of the chapter. CheckStageSchedule runs first, so progress read
            // later by the bar and intro panel is up to date.
            for (int i = 0; i < m_iMaxStage; i++)
            {
                if (i == 0)
                {
                    m_BtnLevelList[i].GetComponent<BtnLevelData>().m_iLevelID = _ChapterDataNode.m_iLevelID1;

                    Texture StageTexture = Game.AssetBundle.Load("StageImage", _ChapterDataNode.m_strImageID1) as Texture;
                    m_StageImaeList[i].GetComponent<UITexture>().mainTexture = StageTexture; 
                    CheckStageSchedule(_ChapterDataNode.m_iLevelID1);
                }
                else if(i==1)
                {
                    m_BtnLevelList[i].GetComponent<BtnLevelData>().m_iLevelID = _ChapterDataNode.m_iLevelID2;

                    Texture StageTexture = Game.AssetBundle.Load("StageImage", _ChapterDataNode.m_strImageID2) as Texture;
                    m_StageImaeList[i].GetComponent<UITexture>().mainTexture = StageTexture;
                    CheckStageSchedule(_ChapterDataNode.m_iLevelID2);
                }
                else if (i == 2)
                {
                    m_BtnLevelList[i].GetComponent<BtnLevelData>().m_iLevelID = _ChapterDataNode.m_iLevelID3;

                    Texture StageTexture = Game.AssetBundle.Load("StageImage", _ChapterDataNode.m_strImageID3) as Texture;
                    m_StageImaeList[i].GetComponent<UITexture>().mainTexture = StageTexture;
                    CheckStageSchedule(_ChapterDataNode.m_iLevelID3);
                }
            }
            //章節獎勵
            m_ChapterScheduleNode = PlayerStatus.m_Instance.GetChapterScheduleNode(m_iChapterID);
            
          // A missing schedule node is only logged here, and SetScheduleBar, which reads its
          // reward flags, is then skipped.
          if(m_ChapterScheduleNode == null)
          {
              Debug.LogError("沒有玩家關卡進度資料");
          }
          else
          {
              // Sets each chest to its open or closed sprite from the chapter's three reward
              // flags.
              ReSetBtnBoxImage();

              // A passed chapter gets the "Arrow_n" sprite on the right arrow, and any other
              // chapter gets "Arrow_c".
              if (m_ChapterScheduleNode.m_bPass)
              {
                  m_BtnRight.SpriteName = "Arrow_n";
              }
              else
              {
                  m_BtnRight.SpriteName = "Arrow_c";
              }
          }
            

            if (m_ChapterScheduleNode != null)
                SetScheduleBar();

            //章節底圖
            Texture ChapterBaseTexture = Game.AssetBundle.Load("StageImage", _ChapterDataNode.m_strBaseImageName) as Texture;
            // When the texture is missing, the error is logged and the previous chapter's
            // background stays on screen.
            if (ChapterBaseTexture == null)
            {
                Debug.LogError("沒有大底圖");
            }
            else
            {
 
                m_ChapterBackground.GetComponent<UITexture>().mainTexture = ChapterBaseTexture;
            }

            // Suffix for the language-specific textures. Simplified Chinese adds "CN" and English
            // adds "EN", while any other language adds nothing, so the bare resource name is
            // loaded.
            string _LStage = string.Empty;

            if (LocalizationControl.g_language == LanguageEnum.ChineseSimplified)
            {
                _LStage = "CN";
            }
            else if (LocalizationControl.g_language == LanguageEnum.English)
            {
                _LStage = "EN";
            }


            //章節圖
            Texture ChapterWordTexture = Game.AssetBundle.Load("StageImage", _ChapterDataNode.m_strWordImageName + _LStage) as Texture;
            if (ChapterWordTexture == null)
            {
                Debug.LogError("沒有章節圖");
            }
            else
            {
                m_ChapterWord.GetComponent<UITexture>().mainTexture = ChapterWordTexture;
            }

           
            //區域圖
            Texture ZoneTexture = Game.AssetBundle.Load("StageImage", _ChapterDataNode.m_strZoneName + _LStage) as Texture;
            if (ZoneTexture == null)
            {
                Debug.LogError("沒有區域圖");
            }
            else
            {
                m_PlaceImage.GetComponent<UITexture>().mainTexture = ZoneTexture;
            }

            //地圖名稱
            for (int i = 0; i < m_LabelNameList.Count; i++)
            {
                // Label position 0, 1 or 2 takes the name of that level ID. Any further label gets
                // an empty name.
                string strStageName = string.Empty;

                if (i == 0)
                {
                    strStageName = Game.StageData.GetStageName(_ChapterDataNode.m_iLevelID1);
                }
                else if(i==1)
                {
                    strStageName = Game.StageData.GetStageName(_ChapterDataNode.m_iLevelID2);
                }
                else if (i == 2)
                {
                    strStageName = Game.StageData.GetStageName(_ChapterDataNode.m_iLevelID3);
                }

                m_LabelNameList[i].Text = strStageName;

                // Recolours the name with the default colour; BtnLevelOnPress switches it to the
                // highlight colour while the stage is held.
                m_LabelNameList[i].Text = TextParser.ChangeColor(m_LabelNameList[i].Text, "[F6F2DB]");
            }

            //通關印章
            for (int i = 0; i < m_PassImageList.Count; i++)
            {
                // Shows a stage's stamp when CheckFrontStage is true for the stage's own level ID.
                // BtnLevelOnPress applies the same check to a stage's m_iStageFront before letting
                // it open.
                bool bOpen = false;

                if (i == 0)
                {
                    bOpen = PlayerStatus.m_Instance.CheckFrontStage(_ChapterDataNode.m_iLevelID1);
                }
                else if (i == 1)
                {
                    bOpen = PlayerStatus.m_Instance.CheckFrontStage(_ChapterDataNode.m_iLevelID2);
                }
                else if (i == 2)
                {
                    bOpen = PlayerStatus.m_Instance.CheckFrontStage(_ChapterDataNode.m_iLevelID3);
                }

                if (bOpen)
                {
                    m_PassImageList[i].GameObject.SetActive(true);
                }
                else
                {
                    m_PassImageList[i].GameObject.SetActive(false);
                }
            }

            // Hidden while data loads. SetUIStatus may show it again once the scroll ends.
            m_TooltipChapter.GameObject.SetActive(false);
            
            
            // The chapter marked as the newly opened zone starts under clouds, with its stages,
            // bar, title, return button and both arrows hidden. PlayOpenCloudEnd restores them.
            if (_ChapterDataNode.m_iID == PlayerStatus.m_Instance.m_iOpenZoneID)
            {
                m_CloudGroup.GameObject.SetActive(true);
                m_PlaceImage.GameObject.SetActive(false);
                m_ProgressGroup.GameObject.SetActive(false);
                m_ScheduleBar.GameObject.SetActive(false);
                for (int i = 0; i < m_BtnLevelList.Count;i++)
                {
                    m_BtnLevelList[i].GameObject.SetActive(false);
                }

                m_ChapterWord.GameObject.SetActive(false);
                m_ChapterWordBase.GameObject.SetActive(false);
                m_BtnReturn.GameObject.SetActive(false);



                m_BtnLeft.GameObject.SetActive(false);
                m_BtnRight.GameObject.SetActive(false);
            }
            else
            {
                // Only chapters without clouds set their arrows here; a cloud chapter gets its
                // arrows in PlayOpenCloudEnd.
                ChangeChapterBtnVisible();
            }
        }

        /// <summary>
        /// Recomputes a stage's completion percentage from the saved checkpoint flags and writes it
        /// back into the stage's schedule node. Nothing happens when no node exists yet or when it
        /// already reads 100.
        /// </summary>
        void CheckStageSchedule(int iStageID)
        {

            StageScheduleNode _StageScheduleNode =  PlayerStatus.m_Instance.GetStageData(iStageID);
            StageDataNode _StageDataNode = Game.StageData.GetStageDataNode(iStageID);

            if (_StageScheduleNode != null)
            {
                if (_StageScheduleNode.m_fSchedule != 100)
                {
                    float fTemp = 0;
                    // A defeated boss counts 10 points, but only when the stage data names a boss,
                    // that is m_iBossID is not 0.
                    if (_StageScheduleNode.m_bBoss)
                    {
                        if (_StageDataNode.m_iBossID != 0)
                            fTemp += 10;
                    }

                    for (int i = 0; i < _StageScheduleNode.m_ScheduleNodeList.Count; i++)
                    {
                        if (_StageScheduleNode.m_ScheduleNodeList[i].m_bCheckPoint)
                        {
                            // Checkpoint indices past the end of m_strComplete are skipped rather
                            // than read.
                            if (_StageScheduleNode.m_ScheduleNodeList[i].m_iIndex >= _StageDataNode.m_strComplete.Length)
                                continue;

                            // Each reached checkpoint adds the number stored at its index. With
                            // the boss beaten, checkpoints 0 and 2 reached and m_strComplete of
                            // "30","30","30", the sum is 10 + 30 + 30 = 70. Parsing with the
                            // invariant culture keeps the decimal point independent of the device
                            // locale.
                            fTemp += float.Parse(_StageDataNode.m_strComplete[_StageScheduleNode.m_ScheduleNodeList[i].m_iIndex], CultureInfo.InvariantCulture);
                        }
                    }

                    if (_StageScheduleNode.m_fSchedule != fTemp)
                    {
                        _StageScheduleNode.m_fSchedule = fTemp;
                    }
                }
            }
        }

        /// <summary>
        /// Fills the bar in three segments and lights the chest glow of each reached but unclaimed
        /// reward. Stage slot 0 fills up to 0.47, stage slot 1 fills 0.47 to 0.72, and the chapter
        /// completion fills 0.72 to 1.
        /// </summary>
        void SetScheduleBar()
        {

            bool bReward = false;

            float fTemp = 0;

            int iTemp1 = PlayerStatus.m_Instance.CheckStageStatus(m_iChapterID, 0);
            // Until stage slot 0 reports status 3, the bar fills by thirds of 0.47: status 2 gives
            // 0.47 * 2 / 3 ≈ 0.313.
            if (iTemp1 != 3)
            {
                fTemp = 0.47f * iTemp1 / 3;
            }
            else
            {
                int iTemp2 = PlayerStatus.m_Instance.CheckStageStatus(m_iChapterID, 1);
                if (iTemp2 != 3)
                {
                    // With slot 0 at status 3 and slot 1 at status 1, the fill is 0.25 * (1 / 3) +
                    // 0.47 ≈ 0.553.
                    fTemp = 0.25f * ((float)iTemp2 / 3) + 0.47f;
                }
                else
                {
                    // With both slots at status 3, the chapter completion stretches over the rest
                    // of the bar: a completion of 0.5 gives 0.28 * 0.5 + 0.72 = 0.86.
                    fTemp = 0.28f * PlayerStatus.m_Instance.GetChapterSchedule(m_iChapterID) + 0.72f;
                }
            }

            // Chest 1 glows and pulses once the fill reaches 0.47, which with statuses 0 to 3
            // happens only after slot 0 reaches 3. Once claimed, its effect is hidden and rewound.
            if (!m_ChapterScheduleNode.m_bReward1)
            {
                if (fTemp >= 0.47f)
                {
                    m_RewardEffect1.GameObject.SetActive(true);
                    m_RewardEffect1.GetComponent<TweenAlpha>().Play();
                    m_RewardEffect1.GetComponent<TweenScale>().Play();
                    m_BtnBox1.GetComponent<TweenScale>().Play();
                }
                else
                {
                    HideRewardBoxEffect(0);
                }
            }
            else
            {
                HideRewardBoxEffect(0);
            }

            if (!m_ChapterScheduleNode.m_bReward2)
            {
                // Chest 2 needs a fill of at least 0.72, which the formulas above reach only when
                // both stage slots report status 3.
                if (fTemp >= 0.72f)
                {
                    m_RewardEffect2.GameObject.SetActive(true);
                    m_RewardEffect2.GetComponent<TweenAlpha>().Play();
                    m_RewardEffect2.GetComponent<TweenScale>().Play();
                    m_BtnBox2.GetComponent<TweenScale>().Play();
                }
                else
                {
                    HideRewardBoxEffect(1);
                }
            }
            else
            {
                HideRewardBoxEffect(1);
            }

            if (!m_ChapterScheduleNode.m_bReward3)
            {
                // Chest 3 glows only when the fill equals exactly 1, the full bar.
                if (fTemp == 1)
                {
                    m_RewardEffect3.GameObject.SetActive(true);
                    m_RewardEffect3.GetComponent<TweenAlpha>().Play();
                    m_RewardEffect3.GetComponent<TweenScale>().Play();
                    m_BtnBox3.GetComponent<TweenScale>().Play();
                }
                else
                {
                    HideRewardBoxEffect(2);
                }
            }
            else
            {
                HideRewardBoxEffect(2);
            }
            // The bar is a UISprite whose fillAmount, from 0 to 1, takes the computed value
            // directly.
            m_ScheduleBar.GetComponent<UISprite>().fillAmount = fTemp;
        }

        /// <summary>
        /// Turns off the glow of chest 0, 1 or 2 and rewinds its tweens. iIndex must be 0, 1 or 2,
        /// since any other value leaves both controls null.
        /// </summary>
        void HideRewardBoxEffect(int iIndex)
        {

            Control _Control1 = null;
            Control _Control2 = null;
            if (iIndex == 0)
            {
                _Control1 = m_RewardEffect1;
                _Control2 = m_BtnBox1;
            }
            else if (iIndex == 1)
            {
                _Control1 = m_RewardEffect2;
                _Control2 = m_BtnBox2;
            }
            else if (iIndex == 2)
            {
                _Control1 = m_RewardEffect3;
                _Control2 = m_BtnBox3;
            }

            TweenAlpha _TweenAlpha =_Control1.GetComponent<TweenAlpha>();
            TweenScale _TweenScale1 = _Control1.GetComponent<TweenScale>();
            TweenScale _TweenScale2 = _Control2.GetComponent<TweenScale>();

            _Control1.GameObject.SetActive(false);

            // Disabling the tweens stops them mid-play, and rewinding means the next Play in
            // SetScheduleBar starts from the first frame.
            _TweenAlpha.enabled = false ;
            _TweenScale1.enabled = false;
            _TweenScale2.enabled = false;

            _TweenAlpha.ResetToBeginning();
            _TweenScale1.ResetToBeginning();
            _TweenScale2.ResetToBeginning();
        }

        /// <summary>
        /// Opens the reward tooltip for the clicked chest: it stores the chest slot and drop table,
        /// fills the item slots, then sets the claim button and tip text.
        /// </summary>
        void BtnBoxOnClick(GameObject go)
        {
            // Ignoring presses while two or more fingers touch the screen keeps multi-touch from
            // firing the screen's buttons; most handlers here start with this check.
            if (Input.touchCount > 1)
                return;

            m_iIndex = go.GetComponent<BtnReward>().m_iIndex;
            m_DropDataNode = Game.DropData.GetDropDataNode(go.GetComponent<BtnReward>().m_iRewardID);

            // Without drop data the tooltip stays closed and m_iIndex keeps the clicked slot.
            if (m_DropDataNode == null)
            {
                Debug.LogError("沒有獎勵資料");
                return;
            }

            SetRewardData();
            GetBtnCheck();
        }

        /// <summary>
        /// This fills one icon slot per drop entry. Slots past the drop count are hidden and their
        /// labels cleared.
        /// </summary>
        void SetRewardData()
        {
            m_TooltipReward.GameObject.SetActive(true);

            // Clears slots past the last drop entry first. A drop list of two entries hides slots
            // 2, 3 and 4 and empties their labels.
            for (int i = m_DropDataNode.m_DropList.Count; i < m_ItemIconList.Count; i++)
            {
                m_ItemIconList[i].GameObject.SetActive(false);
                m_LabelAmountList[i].Text = string.Empty;
                m_LabelMoneyList[i].Text = string.Empty;
            }


            for (int i = 0; i < m_DropDataNode.m_DropList.Count; i++)
            {
                string strIconID = string.Empty;
                // Reward IDs 1 and 2 both use the "Money" icon and ID 3 uses "ICON143". Any other
                // ID is an item whose icon comes from its item data, and an unknown item leaves
                // the icon name empty.
                if (m_DropDataNode.m_DropList[i].m_iRewardID == 1)
                {
                    strIconID = "Money";
                }
                else if (m_DropDataNode.m_DropList[i].m_iRewardID == 2)
                {
                    strIconID = "Money";
                }
                else if (m_DropDataNode.m_DropList[i].m_iRewardID == 3)
                {
                    strIconID = "ICON143";
                }
                else
                {
                    ItemDataNode _ItemDataNode = Game.ItemData.GetItemDataNode(m_DropDataNode.m_DropList[i].m_iRewardID);
                    if (_ItemDataNode == null)
                    {
                        Debug.LogError("抓不到道具資料 " + m_DropDataNode.m_DropList[i].m_iRewardID);
                    }
                    else
                    {
                        strIconID = _ItemDataNode.m_strIConID;
                    }

                }

                // A missing icon texture is logged, and the slot keeps whatever texture it showed
                // before.
                Texture _Texture = Game.AssetBundle.Load("Item", strIconID) as Texture;
                if (_Texture != null)
                {
                    m_ItemIconList[i].GetComponent<UITexture>().mainTexture = _Texture;
                }
                else
                {
                    Debug.LogError("抓不到道具圖 " + strIconID);
                }

                m_ItemIconList[i].GameObject.SetActive(true);

                // Reward ID 2 shows its amount in the money label and every other ID in the amount
                // label, so exactly one of the two labels is visible per slot.
                if (m_DropDataNode.m_DropList[i].m_iRewardID == 2)
                {

                    m_LabelMoneyList[i].GameObject.SetActive(true);
                    m_LabelAmountList[i].GameObject.SetActive(false);
                    m_LabelMoneyList[i].Text = m_DropDataNode.m_DropList[i].m_iAmount.ToString();
                }
                else
                {
                    m_LabelMoneyList[i].GameObject.SetActive(false);
                    m_LabelAmountList[i].GameObject.SetActive(true);
                    m_LabelAmountList[i].Text = m_DropDataNode.m_DropList[i].m_iAmount.ToString();
                }
            }
        }

        /// <summary>
        /// Chooses the tip and which of claim or close is shown. Chest 0 can be claimed when stage
        /// slot 0 reports status 3, chest 1 when slot 1 does, and chest 2 when the chapter
        /// completion reaches 1. A chest already claimed shows string 112 and only the close
        /// button.
        /// </summary>
        void GetBtnCheck()
        {
            bool bGetReward = false;

            if (m_iIndex == 0)
            {
                bGetReward = m_ChapterScheduleNode.m_bReward1;
            }
            else if (m_iIndex == 1)
            {
                bGetReward = m_ChapterScheduleNode.m_bReward2;
            }
            else if (m_iIndex == 2)
            {
                bGetReward = m_ChapterScheduleNode.m_bReward3;
            }

            if (!bGetReward)
            {

                bool bCheck = false;

                string strTip =string.Empty;
                int iResult = 0;

                if (m_iIndex == 0)
                {
                    strTip = Game.StringData.GetString(15, 141);
                    iResult = PlayerStatus.m_Instance.CheckStageStatus(m_iChapterID, 0);
                    
                    if(iResult == 3)
                    {
                        bCheck = true;
                    }

                }
                else if (m_iIndex == 1)
                {
                    strTip = Game.StringData.GetString(15, 142);
                    iResult = PlayerStatus.m_Instance.CheckStageStatus(m_iChapterID, 1);

                    if (iResult == 3)
                    {
                        bCheck = true;
                    }
                }
                else if (m_iIndex == 2)
                {
                    // Turns the completion fraction into a whole percent by truncation: 0.456
                    // becomes (int)45.6 = 45, which fills the placeholder in string 111.
                    int iPoint =((int)(PlayerStatus.m_Instance.GetChapterSchedule(m_iChapterID)*100));
                    strTip = string.Format(Game.StringData.GetString(15, 111) , iPoint);

                    float fResult = PlayerStatus.m_Instance.GetChapterSchedule(m_iChapterID);
                    if (fResult >= 1)
                    {
                        bCheck = true;
                    }
                }

                m_LabelTip.Text = strTip;

                // Only one of the claim and close buttons is active at a time.
                if (bCheck)
                {
                    m_BtnGet.GameObject.SetActive(true);
                    m_BtnGetClose.GameObject.SetActive(false);
                }
                else
                {
                    m_BtnGet.GameObject.SetActive(false);
                    m_BtnGetClose.GameObject.SetActive(true);
                }
            }
            else
            {
                m_LabelTip.Text = Game.StringData.GetString(15, 112);
                m_BtnGet.GameObject.SetActive(false);
                m_BtnGetClose.GameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Pressing shows the pressed image. Releasing starts the claim: it sets m_bGetReward,
        /// flies the reward sprites out, swaps to the close button with the claimed tip, and turns
        /// off the chest glow. Granting waits for GetRewardAinEnd.
        /// </summary>
        void BtnGetOnPress(GameObject go, bool bState)
        {
            if (Input.touchCount > 1 || m_bGetReward)
                return;

            if (bState)
            {
                m_BtnGetDown.GameObject.SetActive(true);
            }
            else
            {
                // Setting the flag before the animation starts makes a second release, the close
                // button and AndroidBreak ignore input until GetRewardAinEnd.
                m_bGetReward = true;
                for (int i = 0; i < m_GetItemList.Count; i++)
                {
                   
                    m_GetItemList[i].GameObject.SetActive(true);
                    m_GetItemList[i].GetComponent<TweenPosition>().Play();
                    m_GetItemList[i].GetComponent<TweenScale>().Play();

                }
                m_BtnGet.GameObject.SetActive(false);
                m_BtnGetClose.GameObject.SetActive(true);
                m_BtnGetDown.GameObject.SetActive(false);
                m_LabelTip.Text = Game.StringData.GetString(15, 112);

                // m_iIndex here is the chest opened in BtnBoxOnClick, so the glow turned off
                // matches the reward being claimed.
                HideRewardBoxEffect(m_iIndex);
            }
        }

        /// <summary>
        /// Finishes a claim. It marks chest m_iIndex as taken for this chapter, refreshes the chest
        /// sprites, grants each drop entry, then clears the claim flag and hides and rewinds the
        /// fly-out sprites for the next claim.
        /// </summary>
        public void GetRewardAinEnd()
        {

            PlayerStatus.m_Instance.GetReward(m_iChapterID, m_iIndex);
            ReSetBtnBoxImage();

            for (int i = 0; i < m_DropDataNode.m_DropList.Count; i ++)
            {
                // Reward ID 2 is added as money by its amount. Any other ID is looked up as an
                // item, and an entry with no item data is logged and skipped so the rest are still
                // granted.
                if(m_DropDataNode.m_DropList[i].m_iRewardID ==2)
                {
                    PlayerStatus.m_Instance.AddMoney(m_DropDataNode.m_DropList[i].m_iAmount);
                }
                else
                {
                    ItemDataNode _ItemDataNode = Game.ItemData.GetItemDataNode(m_DropDataNode.m_DropList[i].m_iRewardID);
                    if (_ItemDataNode == null)
                    {
                        Debug.LogError("抓不到道具資料 " + m_DropDataNode.m_DropList[i].m_iRewardID);
                        continue;
                    }

                    // Item type 4 goes through AddEquip once for the entry, whatever its amount.
                    // Other types go through AddItem with the entry's amount.
                    if (_ItemDataNode.m_iItemType == 4)
                    {
                        PlayerStatus.m_Instance.AddEquip(0, _ItemDataNode.m_iID, false);
                    }
                    else
                    {
                        PlayerStatus.m_Instance.AddItem(_ItemDataNode.m_iID, m_DropDataNode.m_DropList[i].m_iAmount, false);
                    }
                }
            }

            m_bGetReward = false;

            for (int i = 0; i < m_GetItemList.Count; i++)
            {

                m_GetItemList[i].GameObject.SetActive(false);
                m_GetItemList[i].GetComponent<TweenPosition>().ResetToBeginning();
                m_GetItemList[i].GetComponent<TweenScale>().ResetToBeginning();

            }
        }

        /// <summary>
        /// Shows the detail tip for a reward slot: the icon's ImageData index selects the drop
        /// entry, and item type 4 uses the equipment tip while other types use the item tip.
        /// ItemTipBaseOnClick hides them again.
        /// </summary>
        void ItemIconOnClick(GameObject go)
        {
 
            int iIndex =  go.GetComponent<ImageData>().m_iIndex;
            ItemDataNode _ItemDataNode = Game.ItemData.GetItemDataNode(m_DropDataNode.m_DropList[iIndex].m_iRewardID);

            if (_ItemDataNode == null)
            {
                Debug.LogError("抓不到獎勵編號");
                return;
            }

            m_TooltipGroup.GameObject.SetActive(true);
            if (_ItemDataNode.m_iItemType == 4)
            {
                SetEquipData(_ItemDataNode);
                m_EquipTip.GameObject.SetActive(true);
            }
            else
            {
                SetItemData(_ItemDataNode);
                m_ItemTip.GameObject.SetActive(true);
            }
        
        }

        /// <summary>
        /// Builds the item tip. A type 0 item with use time 1 and use type 0 gets string 29 plus
        /// its stat list in cyan. With use time 2 the text comes from the linked skill. Types 1, 2
        /// and 3 get fixed strings, and any other case leaves the tip empty.
        /// </summary>
        void SetItemData(ItemDataNode _ItemDataNode)
        {
            string strTip = string.Empty;

            if (_ItemDataNode.m_iItemType == 0)
            {
                if (_ItemDataNode.m_iUseTime == 1)
                {
                    if (_ItemDataNode.m_iUseType == 0) //回復
                    {
                 
                        strTip = Game.StringData.GetString(15, 29);

                        strTip += "[00FFFF] " + CheckAddValue(_ItemDataNode) + "[-]";
                    }
                }
                else if (_ItemDataNode.m_iUseTime == 2)
                {
                    // When the skill is missing, the method returns before writing, so the labels
                    // keep the previous item's text.
                    SkillDataNode _SkillDataNode = Game.SkillData.GetSkillDataNode(_ItemDataNode.m_iSkillID);

                    if (_SkillDataNode == null)
                    {
                        Debug.LogError("抓不到技能資料 " + _ItemDataNode.m_iSkillID);
                        return;
                    }

             

                    string strTemp = string.Empty;
                    if (_ItemDataNode.m_iUseType == 1)
                    {

                        strTip = Game.StringData.GetString(15, 31);

                        strTemp = "[00FFFF]" + CheckAddValue(_SkillDataNode) + "[-]";

                        // String 31 takes the stat list as {0} and the cooldown as {1}.
                        strTip = string.Format(strTip,
                                strTemp, _SkillDataNode.m_fCDTime);

                    }
                    else if (_ItemDataNode.m_iUseType == 2)
                    {
                        strTemp = "[00FFFF]"+CheckAddValue(_SkillDataNode) + "[-]";

                        // String 61 is used when the skill changes HP or MP and string 105
                        // otherwise; both take the stat list, the effect time and the cooldown as
                        // {0}, {1} and {2}.
                        if (_SkillDataNode.m_iHP != 0 || _SkillDataNode.m_iMP != 0)
                        {
                            strTip = Game.StringData.GetString(15, 61);
                        }
                        else
                        {
                            strTip = Game.StringData.GetString(15, 105);
                        }

                        strTip = string.Format(strTip, 
                               strTemp,
                               _SkillDataNode.m_fEffectTime,
                               _SkillDataNode.m_fCDTime);

                    }

                }
            }
            else if (_ItemDataNode.m_iItemType == 1)
            {

                strTip = Game.StringData.GetString(15, 33);
            }
            else if (_ItemDataNode.m_iItemType == 2)
            {

                strTip = Game.StringData.GetString(15, 35);
            }
            else if (_ItemDataNode.m_iItemType == 3)
            {

                strTip = Game.StringData.GetString(15, 37);
            }

             m_LabelItemName.Text =  _ItemDataNode.m_strName;
             m_LabelItemTip.Text = strTip;
        }

        /// <summary>
        /// Joins a caption and value for each non-zero item stat in the order HP, MP, Atk, MAtk,
        /// Def, MDef and Crit, with no separator. HP 50 and Def 5 give string 38 + "50" + string 40
        /// + "5". Only crit gets a "%" suffix, and all-zero stats give an empty string.
        /// </summary>
        string CheckAddValue(ItemDataNode _ItemDataNode)
        {
            string strTip = string.Empty;

            if (_ItemDataNode.m_iHp != 0)
            {
              strTip += Game.StringData.GetString(15, 38) + _ItemDataNode.m_iHp;
            }
            if (_ItemDataNode.m_iMp != 0)
            {
               strTip += Game.StringData.GetString(15, 41) + _ItemDataNode.m_iMp;
            }
            if (_ItemDataNode.m_iAtk != 0)
            {
                strTip +=Game.StringData.GetString(15, 39) +  _ItemDataNode.m_iAtk;
            }

            if (_ItemDataNode.m_iMAtk != 0)
            {
                strTip +=Game.StringData.GetString(15, 42) +  _ItemDataNode.m_iMAtk;
            }

            if (_ItemDataNode.m_iDef != 0)
            {
                strTip += Game.StringData.GetString(15, 40) + _ItemDataNode.m_iDef;
            }

            if (_ItemDataNode.m_iMDef != 0)
            {
                strTip += Game.StringData.GetString(15, 43) + _ItemDataNode.m_iMDef;
            }

            if (_ItemDataNode.m_fCrit != 0)
            {
                strTip += Game.StringData.GetString(15, 44) + _ItemDataNode.m_fCrit+"%";
            }

            return strTip;
        }

        /// <summary>
        /// Same caption order as the item overload, but for a skill. HP and MP are plain numbers,
        /// while Atk through crit rate each get "% " after the value.
        /// </summary>
        string CheckAddValue(SkillDataNode _SkillDataNode)
        {
            string strTip = string.Empty;

            if (_SkillDataNode.m_iHP != 0)
            {
                strTip += Game.StringData.GetString(15, 38) + _SkillDataNode.m_iHP;
            }

            if (_SkillDataNode.m_iMP != 0)
            {
                strTip += Game.StringData.GetString(15, 41) + _SkillDataNode.m_iMP;
            }

            if (_SkillDataNode.m_iAtk != 0)
            {
                strTip += Game.StringData.GetString(15, 39) + _SkillDataNode.m_iAtk+"% ";
            }

            if (_SkillDataNode.m_iMAtk != 0)
            {
                strTip += Game.StringData.GetString(15, 42) + _SkillDataNode.m_iMAtk+ "% ";
            }

            if (_SkillDataNode.m_iDef != 0)
            {
                strTip += Game.StringData.GetString(15, 40) + _SkillDataNode.m_iDef + "% ";
            }

            if (_SkillDataNode.m_iMDef != 0)
            {
                strTip += Game.StringData.GetString(15, 43) + _SkillDataNode.m_iMDef + "% ";
            }

            if (_SkillDataNode.m_fCritRate != 0)
            {
                strTip += Game.StringData.GetString(15, 44) + _SkillDataNode.m_fCritRate + "% ";
            }

            return strTip;
        }

        /// <summary>
        /// Fills the equipment tip. Each attribute label shows the stat chosen by its LabelData
        /// index: 0 for HP, 1 for MP, 2 for Def, 3 for MDef. Any other index shows 0. Non-zero
        /// values get a "+", so 12 reads "+12" and 0 reads "0".
        /// </summary>
        void SetEquipData(ItemDataNode _ItemDataNode)
        {

            m_LabelEquipName.Text = _ItemDataNode.m_strName;

            for (int i = 0; i < m_LblAttributesList.Count; i++)
            {
                int iValue = 0;
                int iIndex = m_LblAttributesList[i].GetComponent<LabelData>().m_iIndex;

                if (iIndex == 0)
                {
                    iValue = _ItemDataNode.m_iHp;
                }
                else if (iIndex == 1)
                {
                    iValue = _ItemDataNode.m_iMp;
                }
                else if (iIndex == 2)
                {
                    iValue = _ItemDataNode.m_iDef;
                }
                else if (iIndex == 3)
                {
                    iValue = _ItemDataNode.m_iMDef;
                }

                if(iValue ==0)
                {
                    m_LblAttributesList[i].Text = iValue.ToString();
                }
                else
                {
                    m_LblAttributesList[i].Text = "+" + iValue.ToString();
                };
            }

            // A non-zero m_iSpecial selects string 128 + m_iSpecial, so special 4 uses string 132.
            // Types 1, 4 and 5 fill one placeholder from m_SpecialValueList[0], types 7 and 8 fill
            // two, and other types show the string unformatted.
            int iSkillType = _ItemDataNode.m_iSpecial;
            string strTip = string.Empty;
            if (iSkillType != 0)
            {
                strTip = Game.StringData.GetString(15, 128 + iSkillType);

                if (iSkillType == 1 || iSkillType == 4 || iSkillType == 5)
                {
                    strTip = string.Format(strTip, _ItemDataNode.m_SpecialValueList[0]);
                }
                else if ( iSkillType == 7 || iSkillType == 8)
                {
                    strTip = string.Format(strTip,
                        _ItemDataNode.m_SpecialValueList[0],
                        _ItemDataNode.m_SpecialValueList[1]);
                }
                
                m_LabelSkill.Text = strTip;
                m_LabelSkill.GameObject.SetActive(true);
            }
            else
            {
                // With no special, the skill label shows string 70; its active state is left as it
                // was.
                strTip = Game.StringData.GetString(15, 70);
            }

            m_LabelSkill.Text = strTip;

        }

        /// <summary>
        /// Closes the whole item tooltip group and both tips, so the next ItemIconOnClick starts
        /// with only the tip it opens.
        /// </summary>
        void ItemTipBaseOnClick(GameObject go)
        {
            if (Input.touchCount > 1)
                return;

            m_TooltipGroup.GameObject.SetActive(false);
            m_EquipTip.GameObject.SetActive(false);
            m_ItemTip.GameObject.SetActive(false);
        }

        /// <summary>
        /// On press-down only, moves the tap ripple to the touch point and restarts its tweens; the
        /// release is ignored.
        /// </summary>
        void BlackBaseOnPress(GameObject go, bool bState)
        {
            if (bState)
            {
                Vector3 v = UICamera.currentCamera.ScreenToWorldPoint(UICamera.currentTouch.pos);// 獲取觸摸座標
                // The world point from the UI camera is turned into coordinates local to the
                // pressed object, and those coordinates become the ripple group's localPosition.
                Vector3 temp = go.transform.InverseTransformPoint(v);
                m_TouchEffectGroup.GameObject.transform.localPosition = temp;
                m_TouchEffectGroup.GameObject.SetActive(true);

                TweenAlpha _TweenAlpha1 = m_TouchEffect1.GetComponent<TweenAlpha>();
                TweenAlpha _TweenAlpha2 = m_TouchEffect2.GetComponent<TweenAlpha>();
                TweenScale _TweenScale1 = m_TouchEffect2.GetComponent<TweenScale>();

                // Rewinding before Play restarts the ripple from its first frame even if a
                // previous tap's ripple is still running.
                _TweenAlpha1.ResetToBeginning();
                _TweenAlpha2.ResetToBeginning();
                _TweenScale1.ResetToBeginning();

                 _TweenAlpha1.Play();
                 _TweenAlpha2.Play();
                 _TweenScale1.Play();
            }
        }

        public void TouchEffectEnd()
        {
            m_TouchEffectGroup.GameObject.SetActive(false);
        }

        /// <summary>
        /// Maps chest 1 to the "TreasureBox3" sprites, chest 2 to "TreasureBox2" and chest 3 to
        /// "TreasureBox1", each with an "Open" variant once its reward flag is set.
        /// </summary>
        void ReSetBtnBoxImage()
        {
            if (m_ChapterScheduleNode.m_bReward1)
            {
                m_BtnBox1.SpriteName = "TreasureBox3Open";
            }
            else
            {
                m_BtnBox1.SpriteName = "TreasureBox3";
            }

            if (m_ChapterScheduleNode.m_bReward2)
            {
                m_BtnBox2.SpriteName = "TreasureBox2Open";
            }
            else
            {
                m_BtnBox2.SpriteName = "TreasureBox2";
            }

            if (m_ChapterScheduleNode.m_bReward3)
            {
                m_BtnBox3.SpriteName = "TreasureBox1Open";
            }
            else
            {
                m_BtnBox3.SpriteName = "TreasureBox1";
            }
        }

        /// <summary>
        /// Closing is refused while a claim is animating, so the tooltip stays up until
        /// GetRewardAinEnd.
        /// </summary>
        void BtnCloseOnClick(GameObject go)
        {
            if (Input.touchCount > 1 || m_bGetReward)
                return;

            m_TooltipReward.GameObject.SetActive(false);
        }

        /// <summary>
        /// On release with a stage open, it plays the intro and progress tweens backwards, resets
        /// the difficulty toggle so only the index 0 button shows, and brings the other stage
        /// buttons back. With no stage open it leaves the screen through AndroidBreak.
        /// </summary>
        void BtnReturnOnPress(GameObject go, bool bState)
        {
            if (Input.touchCount > 1)
                return;

            if(bState)
            {
                m_BtnReturn.SpriteName = "Return_p";
            }
            else
            {
                m_BtnReturn.SpriteName = "Return_n";

                // m_bZoomIn is cleared before the reverse tweens finish, so ZoomInPlayEnd sees
                // false and hides the intro panel when they end.
                if (m_bZoomIn)
                {
                    m_IntroGroup.GetComponent<TweenPosition>().Play(false);
                    m_ProgressGroup.GetComponent<TweenAlpha>().Play(false);

                    m_bZoomIn = false;
                    for (int i = 0; i < m_BtnDifficultyList.Count; i++)
                    {
                        if (m_BtnDifficultyList[i].GetComponent<BtnLevelData>().m_iIndex == 0)
                        {
                            m_BtnDifficultyList[i].GameObject.SetActive(true);
                        }
                        else
                        {
                            m_BtnDifficultyList[i].GameObject.SetActive(false);
                        }
                    }

                    BtnLevelVisible(false);
                }
                else
                {
                    AndroidBreak();
                }
            }
        }

        /// <summary>
        /// Leaves the chapter screen, skipping this while a claim is animating. It clears the
        /// open-UI name and saves. If no animation plays, it also hides the screen, shows the city
        /// and system forms, records the chapter to return to, and rewinds the opening tweens.
        /// </summary>
        public void AndroidBreak()
        {
            if(m_bGetReward)
                return;

            PlayerStatus.m_Instance.m_strOpenUIName = string.Empty;

            // The save runs even when m_bPlaying keeps the screen open below, so the open-UI name
            // is cleared and data saved either way.
            StartCoroutine(SaveData());

            if (!m_bPlaying)
            {
                m_Group.GameObject.SetActive(false);
                // Searches every object tagged "cForm" and shows the ones named "cFormCity" and
                // "cFormSystem" through their UICity and UISystem components.
                GameObject[] GameList = GameObject.FindGameObjectsWithTag("cForm");
                for (int i = 0; i < GameList.Length; i++)
                {
                    if (GameList[i].name.Equals("cFormCity"))
                    {
                        GameList[i].GetComponent<UICity>().Show();
                    }
                    if (GameList[i].name.Equals("cFormSystem"))
                    {
                        GameList[i].GetComponent<UISystem>().Show();
                    }
                }
                // Stores the chapter per character so the map can reopen on it; BtnGoOnPress
                // records the same value before a battle.
                PlayerStatus.m_Instance.m_LeaveChapterIDList[m_iCharIndex] = m_iChapterID;
                ReSetTween();
            }
        }

        /// <summary>
        /// Saves basis, leave-chapter, equipment, backpack and chapter progress data. All five
        /// calls come before the only yield, so they finish inside the StartCoroutine call itself.
        /// </summary>
        IEnumerator SaveData()
        {
            //進度儲存
            CSaveLoadData.SaveBasisData();

            //停留章節儲存
            CSaveLoadData.SaveLeaveChapterIDData();

            //穿戴資訊儲存
            CSaveLoadData.SaveEquippackData();

            //背包道具儲存
            CSaveLoadData.SaveBackpackData();

            //關卡進度儲存
            CSaveLoadData.SaveChapterScheduleData();

            yield return null;
        }

        /// <summary>
        /// Starts the opening animation: fades in the stage buttons, plays the scroll's sound and
        /// slide, and fades or slides in the title, zone image, return button, bar and arrows.
        /// </summary>
        void PlayScrollAni()
        {
            for(int i =0 ; i<m_BtnLevelList.Count;i++)
            {
                m_BtnLevelList[i].GetComponent<TweenAlpha>().Play();
            }

            m_ScrollGropu.GameObject.SetActive(true);
            m_ScrollGropu.GetComponent<AudioSource>().Play();
            m_ScrollGropu.GetComponent<TweenPosition>().Play();

            m_ChapterWord.GetComponent<TweenAlpha>().Play();
            m_ChapterWordBase.GetComponent<TweenPosition>().Play();
            m_PlaceImage.GetComponent<TweenAlpha>().Play();
            m_BtnReturn.GetComponent<TweenAlpha>().Play();
            m_ScheduleBar.GetComponent<TweenAlpha>().Play();

            //箭頭
            if (m_iChapterIndex == 0)
            {
                // Chapter index 0 slides in only the right arrow and index 3 only the left. Any
                // other index slides in both, matching where ChangeChapterBtnVisible hides arrows.
                m_BtnRight.GetComponent<TweenPosition>().Play();
            }
            else if (m_iChapterIndex == 3)
            {
                m_BtnLeft.GetComponent<TweenPosition>().Play();
            }
            else if (m_iChapterIndex != 511 || m_iChapterIndex != 711)
            {
                m_BtnLeft.GetComponent<TweenPosition>().Play();
                m_BtnRight.GetComponent<TweenPosition>().Play();
            }
        }

        /// <summary>
        /// Ends the opening scroll. It unlocks input, hides the scroll, checks whether the
        /// chapter's prerequisite is cleared, and ends the window in which hidden arrows are moved
        /// to their tween end.
        /// </summary>
        public void PlayScrollEnd()
        {
            m_bPlaying = false;
            m_ScrollGropu.GameObject.SetActive(false);

            SetUIStatus();

            m_bFrist = false;
        }

        /// <summary>
        /// If the chapter's prerequisite chapter m_iChapterFront is not cleared, this shows the
        /// chapter tooltip, removes the cloud cover and shows the stage buttons.
        /// </summary>
        void SetUIStatus()
        {
            ChapterDataNode _ChapterDataNode = Game.ChapterData.GetChapterDataNode(m_iChapterID);

            if (!PlayerStatus.m_Instance.CheckChapter(_ChapterDataNode.m_iChapterFront))
            {
                m_TooltipChapter.GameObject.SetActive(true);
                m_CloudGroup.GameObject.SetActive(false);
                for (int i = 0; i < m_BtnLevelList.Count; i++)
                {
                    m_BtnLevelList[i].GameObject.SetActive(true);
                }
            }
        }

        /// <summary>
        /// Rewinds every tween PlayScrollAni plays, so the next Show replays the opening from the
        /// start.
        /// </summary>
        void ReSetTween()
        {
            m_ScrollGropu.GetComponent<TweenPosition>().ResetToBeginning();
            m_ChapterWordBase.GetComponent<TweenPosition>().ResetToBeginning();
            m_ChapterWord.GetComponent<TweenAlpha>().ResetToBeginning();
            m_PlaceImage.GetComponent<TweenAlpha>().ResetToBeginning();
            m_BtnReturn.GetComponent<TweenAlpha>().ResetToBeginning();
            m_ScheduleBar.GetComponent<TweenAlpha>().ResetToBeginning();

            m_BtnLeft.GetComponent<TweenPosition>().ResetToBeginning();
            m_BtnRight.GetComponent<TweenPosition>().ResetToBeginning();

            for (int i = 0; i < m_BtnLevelList.Count; i++)
            {
                m_BtnLevelList[i].GetComponent<TweenAlpha>().ResetToBeginning();
            }
        }

        /// <summary>
        /// Ignored during animations. Pressing shows the arrow's pressed sprite and flash.
        /// Releasing moves to the next chapter when CheckChapter is true for the current one;
        /// otherwise it shows the chapter tooltip built from its m_strTooltip and m_strStageID.
        /// </summary>
        void BtnRightOnPress(GameObject go, bool bState)
        {
            if (Input.touchCount > 1)
                return;

            if (m_bPlaying)
                return;

            if (bState)
            {
                m_BtnRightEffect.GameObject.SetActive(true);
                m_BtnRight.SpriteName = "Arrow_p";

                m_TweenAlpha_BtnRight.Play();
            }
            else
            {
                  if (!PlayerStatus.m_Instance.CheckChapter(m_iChapterID))
                  {
                      m_BtnRight.SpriteName ="Arrow_c";
                      ChapterDataNode _ChapterDataNode = Game.ChapterData.GetChapterDataNode(m_iChapterID);

                      m_LabelChapter.Text = "【" + _ChapterDataNode.m_strTooltip + "－" +_ChapterDataNode.m_strStageID+ "】";
                      m_TooltipChapter.GameObject.SetActive(true);
                   
                  }
                  else
                  {       
                      // Moving from index 2 gives index 3. ChangeChapterBtnVisible then hides the
                      // right arrow, and SetChapterData reloads the data for the new ID.
                      m_iChapterIndex = m_iChapterIndex +1;
                      
                      m_iChapterID = PlayerStatus.m_Instance.GetChapterID(m_iCharIndex , m_iChapterIndex);
                      ChangeChapterBtnVisible();
                      SetChapterData();
                  }
            }
        }

        /// <summary>
        /// Pressing shows the pressed sprite and flash. Releasing steps back one chapter with no
        /// unlock check, and the arrow layout is then redone for the new index.
        /// </summary>
        void BtnLeftOnPress(GameObject go, bool bState)
        {
            if (Input.touchCount > 1)
                return;

            if (m_bPlaying)
                return;


            if (bState)
            {
                m_BtnLeftEffect.GameObject.SetActive(true);
                m_BtnLeft.SpriteName = "Arrow_p";

                m_TweenAlpha_BtnLeft.Play();
            }
            else
            {
                m_BtnLeft.SpriteName = "Arrow_n";
                // At index 3 the right arrow was hidden and may never have slid in, so it is
                // placed at its tween end before it becomes visible again.
                if (m_iChapterIndex ==3)
                {
                    m_BtnRight.GameObject.transform.localPosition = m_BtnRight.GetComponent<TweenPosition>().to;
                }
                
                m_iChapterIndex--;

                m_iChapterID = PlayerStatus.m_Instance.GetChapterID(m_iCharIndex, m_iChapterIndex);
                ChangeChapterBtnVisible();
                SetChapterData();
            }
        }

        /// <summary>
        /// Stops both arrow flashes, then shows both arrows and hides the ones that lead nowhere:
        /// the left at index 0, the right at index 3, and both above 3.
        /// </summary>
        void ChangeChapterBtnVisible()
        {

            BtnEffectEnd();
            m_BtnLeft.GameObject.SetActive(true);
            m_BtnRight.GameObject.SetActive(true);
              
            if (m_iChapterIndex==0)
            {
                m_BtnLeft.GameObject.SetActive(false);

                // During the opening scroll, the hidden arrow is placed at its slide end, since
                // PlayScrollAni does not play the tween of an arrow hidden at that index.
                if (m_bFrist)
                {
                    m_BtnLeft.GameObject.transform.localPosition = m_BtnLeft.GetComponent<TweenPosition>().to;
                }
            }
            else if (m_iChapterIndex == 3)
            {
                m_BtnRight.GameObject.SetActive(false);

                if (m_bFrist)
                {
                    m_BtnRight.GameObject.transform.localPosition = m_BtnRight.GetComponent<TweenPosition>().to;
                }
            }
            else if (m_iChapterIndex >3)
            {
                m_BtnLeft.GameObject.SetActive(false);
                m_BtnRight.GameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Hides both arrow flashes and rewinds their alpha tweens, so the next press flashes from
        /// the start.
        /// </summary>
        public void BtnEffectEnd()
        {

            m_BtnRightEffect.GameObject.SetActive(false);
            m_BtnLeftEffect.GameObject.SetActive(false);

            m_TweenAlpha_BtnRight.ResetToBeginning();
            m_TweenAlpha_BtnLeft.ResetToBeginning();
        }

        /// <summary>
        /// Ignored during animations or with a stage already open. The pressed stage's index is
        /// published to GameGlobal. Pressing highlights the name and shows the glow. Releasing
        /// removes them and, when the stage's prerequisite is cleared, opens its intro panel;
        /// otherwise it shows the stage's lock tooltip.
        /// </summary>
        public void BtnLevelOnPress(GameObject go, bool bState)
        {
            if (Input.touchCount > 1)
                return;

            if (m_bPlaying || m_bZoomIn)
                return;

            m_iSelectIndex = go.GetComponent<BtnLevelData>().m_iIndex;

            //用於 AN系統
            GameGlobal.m_iStageIndex = m_iSelectIndex;

            if (bState)
            {
                // The loop runs over the label list but also indexes m_BtnLevelEffectList, so it
                // needs no more than three name labels. Both lists are matched by component index,
                // not by position.
                for(int i = 0 ; i< m_LabelNameList.Count ; i++)
                {
                    if (m_LabelNameList[i].GetComponent<LabelData>().m_iIndex == m_iSelectIndex)
                    {
                        m_LabelNameList[i].Text = TextParser.ChangeColor(m_LabelNameList[i].Text,"[FBFF00]");
                    }

                    if (m_BtnLevelEffectList[i].GetComponent<ImageData>().m_iIndex == m_iSelectIndex)
                    {
                        m_BtnLevelEffectList[i].GameObject.SetActive(true);
                    }
                }

            }
            else
            {

                for (int i = 0; i < m_LabelNameList.Count; i++)
                {
                    if (m_LabelNameList[i].GetComponent<LabelData>().m_iIndex == m_iSelectIndex)
                    {
                        m_LabelNameList[i].Text = TextParser.ChangeColor(m_LabelNameList[i].Text, "[F6F2DB]");
                    }

                    if (m_BtnLevelEffectList[i].GetComponent<ImageData>().m_iIndex == m_iSelectIndex)
                    {
                        m_BtnLevelEffectList[i].GameObject.SetActive(false);
                    }
                }

                // The global stage ID is set from the released button before the unlock check, so
                // it changes even when the stage turns out locked.
                GameGlobal.m_iStageID = go.GetComponent<BtnLevelData>().m_iLevelID;
                m_StageDataNode = Game.StageData.GetStageDataNode(GameGlobal.m_iStageID);

                // Sets both flags before the zoom tweens start, which blocks further level and
                // arrow presses until ZoomInPlayEnd.
                if (PlayerStatus.m_Instance.CheckFrontStage(m_StageDataNode.m_iStageFront))
                {
                    m_bZoomIn = true;
                    m_bPlaying = true;

                    SetIntroData();

                    BtnLevelVisible(true);

                    m_IntroGroup.GameObject.SetActive(true);
                    m_IntroGroup.GetComponent<TweenPosition>().Play();
                    m_ProgressGroup.GameObject.SetActive(true);
                    m_ProgressGroup.GetComponent<TweenAlpha>().Play();

                    m_ZoomInGroup.GameObject.SetActive(false);
                }
                else
                {
                    m_TooltipLevel.GameObject.SetActive(true);
                    m_LabelLevel.Text = m_StageDataNode.m_strToolTip;
                }
            }
        }

        /// <summary>
        /// With bFocus true, fades out the two other stage buttons and slides the chosen one,
        /// except slot 0, which stays in place. With false, the same tweens play backwards.
        /// </summary>
        void BtnLevelVisible(bool bFocus)
        {
            if (bFocus)
            {
                if (m_iSelectIndex == 0)
                {
                    m_BtnLevelList[1].GetComponent<TweenAlpha>().Play(false);
                    m_BtnLevelList[2].GetComponent<TweenAlpha>().Play(false);
                }
                else if (m_iSelectIndex == 1)
                {
                    m_BtnLevelList[0].GetComponent<TweenAlpha>().Play(false);
                    m_BtnLevelList[1].GetComponent<TweenPosition>().Play();
                    m_BtnLevelList[2].GetComponent<TweenAlpha>().Play(false);
                }
                else if (m_iSelectIndex == 2)
                {
                    m_BtnLevelList[0].GetComponent<TweenAlpha>().Play(false);
                    m_BtnLevelList[1].GetComponent<TweenAlpha>().Play(false);
                    m_BtnLevelList[2].GetComponent<TweenPosition>().Play();
                }
            }
            else
            {
                if (m_iSelectIndex == 0)
                {
                    m_BtnLevelList[1].GetComponent<TweenAlpha>().Play();
                    m_BtnLevelList[2].GetComponent<TweenAlpha>().Play();
                }
                else if (m_iSelectIndex == 1)
                {
                    m_BtnLevelList[0].GetComponent<TweenAlpha>().Play();
                    m_BtnLevelList[1].GetComponent<TweenPosition>().Play(false);
                    m_BtnLevelList[2].GetComponent<TweenAlpha>().Play();
                }
                else if (m_iSelectIndex == 2)
                {
                    m_BtnLevelList[0].GetComponent<TweenAlpha>().Play();
                    m_BtnLevelList[1].GetComponent<TweenAlpha>().Play();
                    m_BtnLevelList[2].GetComponent<TweenPosition>().Play(false);
                }
            }

        }

        /// <summary>
        /// Pressing shows the pressed image; releasing closes the level lock tooltip.
        /// </summary>
        void BtnOKOnPress(GameObject go, bool bState)
        {
            if (Input.touchCount > 1)
                return;

            if (bState)
            {
                m_BtnOKDown.GameObject.SetActive(true);
            }
            else
            {
                m_BtnOKDown.GameObject.SetActive(false);
                m_TooltipLevel.GameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Acts only after a zoom-out, that is once Return has cleared m_bZoomIn. It hides the
        /// intro panel, shows the zoom group again and unlocks input.
        /// </summary>
        public void ZoomInPlayEnd()
        {
            if (!m_bZoomIn)
            {
                m_IntroGroup.GameObject.SetActive(false);
                m_ZoomInGroup.GameObject.SetActive(true);
                m_bPlaying = false;
            }
        }

        /// <summary>
        /// Fills the intro panel for m_StageDataNode: its tip text, its completion percent and the
        /// boss line. It also gives each difficulty button its stage ID.
        /// </summary>
        void SetIntroData()
        {
            m_LabelStage.Text = m_StageDataNode.m_strStageTip;
            m_LabelProgress.Text = PlayerStatus.m_Instance.GetStageSchedule(m_iChapterID, m_StageDataNode.m_iStageID).ToString()+"%";

            if (m_StageDataNode.m_iBossID == 0)
            {
                m_LabelBoss.Text = string.Empty;
            }
            else
            {
                // Only the last six digits of the boss ID are kept for the illustration lookup, so
                // 1622399 becomes 622399. The two listed IDs are then replaced by 422399.
                int iBossID = m_StageDataNode.m_iBossID % 1000000;
                if (m_StageDataNode.m_iBossID == 622399 || m_StageDataNode.m_iBossID == 1622399)
                {
                    iBossID = 422399;
                }
                // A fully opened illustration shows the monster tip. A boss only met shows its
                // name, a colon and string 100, and an unseen boss shows string 100 alone.
                IllustrationsDataNode _IllustrationsDataNode = PlayerStatus.m_Instance.CheckBossExplanation(iBossID);

                if (_IllustrationsDataNode.m_bOpen)
                {
                    m_LabelBoss.Text = Game.MonsterData.GetMonsterTip(m_StageDataNode.m_iBossID);
                }
                else if (_IllustrationsDataNode.m_bEncounter)
                {
                    m_LabelBoss.Text = Game.MonsterData.GetMonsterName(m_StageDataNode.m_iBossID) + ":";
                    m_LabelBoss.Text += Game.StringData.GetString(15,100);
                }
                else
                {
                    m_LabelBoss.Text = Game.StringData.GetString(15,100);
                }
            }

            // The index 0 difficulty button plays the stage itself and every other one the ID
            // three higher: stage 1201 gives 1204.
            for (int i = 0; i < m_BtnDifficultyList.Count; i++)
            {
                if (m_BtnDifficultyList[i].GetComponent<BtnLevelData>().m_iIndex == 0)
                {
                    m_BtnDifficultyList[i].GetComponent<BtnLevelData>().m_iLevelID = m_StageDataNode.m_iStageID;
                }
                else
                {
                    m_BtnDifficultyList[i].GetComponent<BtnLevelData>().m_iLevelID = m_StageDataNode.m_iStageID + 3;
                }
            }
        }

        /// <summary>
        /// Fills the requirement rows for the selected difficulty before showing the progress
        /// tooltip.
        /// </summary>
        void OnClickBtnMagnifier(GameObject go)
        {

            SetStageRequirementData();
            m_TooltipProgress.GameObject.SetActive(true);
        }

        /// <summary>
        /// Lists the completion requirements of the stage behind the active difficulty button.
        /// Unmet rows show their point value, and met rows show the complete image instead. A boss
        /// adds one more row worth 10. The rows need m_strComplete to have at least as many entries
        /// as m_CompleteWord.
        /// </summary>
        void SetStageRequirementData()
        { 

            StageDataNode _StageDataNode = null;
            int iStageID = 0;
            for (int i = 0; i < m_BtnDifficultyList.Count; i++)
            {
                if (m_BtnDifficultyList[i].GameObject.activeSelf)
                {
                    iStageID = m_BtnDifficultyList[i].GetComponent<BtnLevelData>().m_iLevelID;
                    _StageDataNode = Game.StageData.GetStageDataNode(iStageID);
                }        
            }

            StageScheduleNode _StageScheduleNode = PlayerStatus.m_Instance.GetStageData(iStageID);

            // Each row is hidden first. A stage with three words and a boss shows rows 0 to 3, and
            // rows 4 and 5 stay hidden.
            for (int i = 0; i < m_RequirementBaseList.Count; i++)
            {
                m_RequirementBaseList[i].GameObject.SetActive(false);
                if (i < _StageDataNode.m_CompleteWord.Count)
                {
                    m_RequirementBaseList[i].GameObject.SetActive(true);
                    m_LblRequirementList[i].Text = _StageDataNode.m_CompleteWord[i];
                    m_LblProgressValueList[i].Text = _StageDataNode.m_strComplete[i];
                    m_LblProgressValueList[i].GameObject.SetActive(true);
                    m_CompleteImageList[i].GameObject.SetActive(false);
                }
                else if (i == _StageDataNode.m_CompleteWord.Count && _StageDataNode.m_iBossID != 0)
                {
                    // The boss row names the character from string table 11 and shows 10 points,
                    // the same 10 that CheckStageSchedule adds for a beaten boss.
                    m_RequirementBaseList[i].GameObject.SetActive(true);
                    string strCharacterName = Game.StringData.GetString(11, _StageDataNode.m_iCharID);
                    m_LblRequirementList[i].Text = string.Format(Game.StringData.GetString(15, 149), strCharacterName);
                    m_LblProgressValueList[i].Text = "10";

                    if (_StageScheduleNode == null || !_StageScheduleNode.m_bBoss)
                    {
                        m_LblProgressValueList[i].GameObject.SetActive(true);
                        m_CompleteImageList[i].GameObject.SetActive(false);
                    }
                    else
                    {
                        m_LblProgressValueList[i].GameObject.SetActive(false);
                        m_CompleteImageList[i].GameObject.SetActive(true);
                    }
              
                }
               
            }

            // Reached checkpoints then swap their value for the complete image. The bounds check
            // on m_strComplete skips indices that have no row.
            for (int i = 0; _StageScheduleNode != null && i < _StageScheduleNode.m_ScheduleNodeList.Count; i ++)
            {
                int iIndex = _StageScheduleNode.m_ScheduleNodeList[i].m_iIndex;
                if (_StageScheduleNode.m_ScheduleNodeList[i].m_bCheckPoint && iIndex < _StageDataNode.m_strComplete.Length)
                {
                    m_LblProgressValueList[iIndex].GameObject.SetActive(false);
                    m_CompleteImageList[iIndex].GameObject.SetActive(true);
                }
            }
        }

        /// <summary>
        /// Tapping the tooltip background closes the requirement tooltip.
        /// </summary>
        void ProgressBackgroundOnClick(GameObject go)
        {
            m_TooltipProgress.GameObject.SetActive(false);
        }

        /// <summary>
        /// Flips every difficulty button's active state and takes the stage ID of the one just
        /// turned on. With two buttons this swaps difficulties; the displayed percent is then
        /// recomputed for that stage.
        /// </summary>
        void BtnDifficultyOnClick(GameObject go)
        {
            if (Input.touchCount > 1)
                return;

            int iStageID = 0;

            for (int i = 0; i < m_BtnDifficultyList.Count; i++)
            {
                if (m_BtnDifficultyList[i].GameObject.activeSelf)
                {
                    m_BtnDifficultyList[i].GameObject.SetActive(false);
                }
                else
                {
                    m_BtnDifficultyList[i].GameObject.SetActive(true);
                    iStageID = m_BtnDifficultyList[i].GetComponent<BtnLevelData>().m_iLevelID;
                }
            }

            // Recomputes the progress of the newly chosen difficulty before reading it, so the
            // label reflects its saved checkpoints.
            CheckStageSchedule(iStageID);

            m_LabelProgress.Text = PlayerStatus.m_Instance.GetStageSchedule(m_iChapterID, iStageID).ToString()+"%";
        }

        /// <summary>
        /// Pressing shows the pressed image. Releasing starts the stage behind the active
        /// difficulty button, or shows its lock tooltip when the prerequisite is not cleared.
        /// </summary>
        void BtnGoOnPress(GameObject go, bool bState)
        {
            if (Input.touchCount > 1)
                return;

            if (bState)
            {
                m_BtnGoDown.GameObject.SetActive(true);
            }
            else
            {
                m_BtnGoDown.GameObject.SetActive(false);

                StageDataNode _StageDataNode = null;
                for (int i = 0; i < m_BtnDifficultyList.Count; i++)
                {
                    if (m_BtnDifficultyList[i].GameObject.activeSelf)
                    {
                        _StageDataNode = Game.StageData.GetStageDataNode(m_BtnDifficultyList[i].GetComponent<BtnLevelData>().m_iLevelID);
                    }
                }

                // Before the battle starts, it clears the open-UI name, resets in-stage state, and
                // records and saves the chapter to return to. It then prepares the stage
                // environment, play data and equipment abilities, sets the global stage and
                // chapter IDs with an empty kill-boss movie ID, and calls OnStartBattle.
                if (PlayerStatus.m_Instance.CheckFrontStage(_StageDataNode.m_iStageFront))
                {
                    PlayerStatus.m_Instance.m_strOpenUIName = string.Empty;
                    PlayerStatus.m_Instance.ClearInStage();
                    PlayerStatus.m_Instance.m_LeaveChapterIDList[m_iCharIndex] = m_iChapterID;
                    CSaveLoadData.SaveLeaveChapterIDData();
                    PlayerStatus.m_Instance.SetStageMilieu();
                    PlayerStatus.m_Instance.GetPlayStageData(_StageDataNode.m_iStageID);
                    PlayerStatus.m_Instance.CheckEquipAbility();

                    GameGlobal.m_iStageID = _StageDataNode.m_iStageID;
                    GameGlobal.m_iChapterID = m_iChapterID;
                    GameGlobal.m_sKillBossMovieEventID = string.Empty;
                    GameGlobal.OnStartBattle();

                    PlayerStatus.m_Instance.OpenAchievementByStage();

                    // The loading screen receives the stage's scene ID, the last step after all
                    // the global state above is set.
                    Game.UI.Get<UILoading>().show(_StageDataNode.m_strSceneID);


                }
                else
                {
                    m_TooltipLevel.GameObject.SetActive(true);
                    m_LabelLevel.Text = _StageDataNode.m_strToolTip;
                }
            }
        }

        /// <summary>
        /// Tapping the dark backdrop closes the chapter tooltip.
        /// </summary>
        void ChapterTipBlackOnClick(GameObject go)
        {

            m_TooltipChapter.GameObject.SetActive(false);
        }

        /// <summary>
        /// Only the first drag of the cloud cover counts. It starts every cloud's slide and fade
        /// and the tip's fade, and sets m_bOpenCloud so Update begins polling touches.
        /// </summary>
        void CloudGroupOnDrag(GameObject go, Vector2 Position)
        {

            if (!m_bOpenCloud)
            {
                m_bOpenCloud = true;
            }
            else
            {
                return;
            }

            for (int i = 0; i < m_CloudList.Count; i++)
            {
                m_CloudList[i].GetComponent<TweenPosition>().Play();
                m_CloudList[i].GetComponent<TweenAlpha>().Play();
            }

            m_TouchCloudTip.GetComponent<TweenAlpha>().Play();
            // The cloud tweens are playing at this point, so TouchMoveCloud starts from the
            // enabled state.
            m_bTouchMove = true;
        }

        /// <summary>
        /// Runs once the clouds are gone. It sets the open zone ID to 0 so SetChapterData stops
        /// covering this chapter, restores the hidden interface, and resets and disables the cloud
        /// tweens. It then saves the basis data.
        /// </summary>
        public void PlayOpenCloudEnd()
        {
            PlayerStatus.m_Instance.m_iOpenZoneID = 0;
            m_CloudGroup.GameObject.SetActive(false);
            m_ProgressGroup.GameObject.SetActive(true);
            m_ScheduleBar.GameObject.SetActive(true);
            for (int i = 0; i < m_BtnLevelList.Count; i++)
            {
               m_BtnLevelList[i].GameObject.SetActive(true);
            }

            m_ChapterWord.GameObject.SetActive(true);
            m_ChapterWordBase.GameObject.SetActive(true);
            m_BtnReturn.GameObject.SetActive(true);
            m_PlaceImage.GameObject.SetActive(true);

            ChangeChapterBtnVisible();

            m_bOpenCloud = false;
            // Clearing the flag stops Update from polling, and the rewound, disabled tweens leave
            // the clouds ready for the next covered chapter.
            for (int i = 0; i < m_CloudList.Count; i++)
            {
                m_CloudList[i].GetComponent<TweenPosition>().ResetToBeginning();
                m_CloudList[i].GetComponent<TweenAlpha>().ResetToBeginning();

                m_CloudList[i].GetComponent<TweenPosition>().enabled = false;
                m_CloudList[i].GetComponent<TweenAlpha>().enabled = false;
            }

            CSaveLoadData.SaveBasisData();
        }

        /// <summary>
        /// Enables the cloud tweens while the first touch is moving and disables them otherwise, so
        /// the clouds advance only while the finger drags. m_bTouchMove limits the work to frames
        /// where that state changes.
        /// </summary>
        void TouchMoveCloud()
        {
            if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Moved)
            {
                if (!m_bTouchMove)
                {
                    m_bTouchMove = true;
                    for (int i = 0; i < m_CloudList.Count; i++)
                    {
                        m_CloudList[i].GetComponent<TweenPosition>().enabled = true;
                        m_CloudList[i].GetComponent<TweenAlpha>().enabled = true;
                    }
                }
            }
            else
            {
                if (m_bTouchMove)
                {
                    m_bTouchMove = false;
                    for (int i = 0; i < m_CloudList.Count; i++)
                    {
                        m_CloudList[i].GetComponent<TweenPosition>().enabled = false;
                        m_CloudList[i].GetComponent<TweenAlpha>().enabled = false;
                    }
                }
            }
        }

        /// <summary>
        /// Clears the textures on the stage images, reward icons, background, title and zone image,
        /// then sets the references to null. The null checks cover a destroy that happens before
        /// the lists exist.
        /// </summary>
        void OnDestroy()
        {
            if (m_StageImaeList != null)
            {
                for (int i = 0; i < m_StageImaeList.Count; i++)
                {
                    m_StageImaeList[i].Texture = null;
                }
            }

            if (m_ItemIconList != null)
            {
                for (int i = 0; i < m_ItemIconList.Count; i++)
                {
                    m_ItemIconList[i].Texture = null;
                }
            }

            if (m_ChapterBackground != null)
            {
                m_ChapterBackground.Texture = null;
            }

            if (m_ChapterWord != null)
            {
                m_ChapterWord.Texture = null;
            }

            if (m_PlaceImage != null)
            {
                m_PlaceImage.Texture = null;
            }

            if (m_CloudList != null)
            {
                for (int i = 0; i < m_CloudList.Count; i++)
                {
                    m_CloudList[i] = null;
                }
            }

            m_TweenAlpha_BtnRight = null;
            m_TweenAlpha_BtnLeft = null;
            m_ChapterScheduleNode = null;
            
            m_Group = null;
            m_BlackBase = null;
            m_TouchEffectGroup = null;
            m_TouchEffect1 = null;
            m_TouchEffect2 = null;
            m_ZoomInGroup= null ;

            
            m_PlaceImage = null; 

            m_BtnReturn = null ;

            m_ChapterBackground = null ; 


            m_ChapterWordBase= null ;

            m_ScrollGropu = null ;
            m_BtnRight = null ; 
            m_BtnRightEffect = null ;


            m_BtnLeft = null ;
            m_BtnLeftEffect = null ;

            m_ChapterWord = null ;
            if (m_BtnLevelList != null)
            {
                for(int i =0 ; i< m_BtnLevelList.Count; i++)
                {
                    m_BtnLevelList[i] = null;
                }
            }
            if (m_BtnLevelEffectList != null)
            {
                for (int i = 0; i < m_BtnLevelEffectList.Count; i++)
                {
                    m_BtnLevelEffectList[i] = null;
                }
            }
            if (m_PassImageList != null)
            {
                for (int i = 0; i < m_PassImageList.Count; i++)
                {
                    m_PassImageList[i] = null;
                }
            }
          
            m_ScheduleBar = null;

            m_BtnBox1 = null;
            m_BtnBox2= null;
            m_BtnBox3= null;

             m_RewardEffect1= null;
             m_RewardEffect2= null;
             m_RewardEffect3=null ;

            m_CloudGroup = null ;
             m_TouchCloud= null;
             m_TouchCloudTip= null ;

             
           
             m_IntroGroup= null ;
            m_BtnGo = null;
            m_BtnGoDown = null;

     

             m_ProgressGroup= null ;
             m_BtnMagnifier = null ;
            if (m_BtnDifficultyList != null)
            {
                for (int i = 0; i < m_BtnDifficultyList.Count; i++)
                {
                    m_BtnDifficultyList[i] = null;
                }
            }
   
             m_TooltipChapter =null;
             m_ChapterTipBlack = null ;

             m_TooltipLevel = null;
             m_BtnOK = null;
             m_BtnOKDown = null;
           
             m_TooltipReward = null ;
             m_BtnClose = null;
             m_BtnGet = null;
             m_BtnGetDown = null;
             m_BtnGetClose = null;
            if (m_GetItemList != null)
            {
                for (int i = 0; i < m_GetItemList.Count; i++)
                {
                    m_GetItemList[i] = null;
                }
            }
            m_TooltipGroup = null;
            m_EquipTip = null;
            m_ItemTipBase = null;
            m_ItemTip = null;

          
            m_TooltipProgress = null;
            m_ProgressBackground = null;

            if (m_RequirementBaseList != null)
            {
                for (int i = 0; i < m_RequirementBaseList.Count; i++)
                {
                    m_RequirementBaseList[i] = null;
                }
            }

            if (m_CompleteImageList != null)
            {
                for (int i = 0; i < m_CompleteImageList.Count; i++)
                {
                    m_CompleteImageList[i] = null;
                }
            }
        }
        /// <summary>
        /// Polls touches only while the cloud cover is opening.
        /// </summary>
        void Update()
        {
            if (m_bOpenCloud)
            {
                TouchMoveCloud();
            }
        }
    }
}
