/*
 * Runs the screen shown after a won stage as a chain of animation steps: an optional illusion
 * reveal, the money and experience panel, special treasure boxes, one level-up panel per
 * character, then the reward boxes and the exit buttons. Show resets the per-clearing state and
 * picks the first step. Most later steps are public ...End methods that this class never calls
 * itself; each does its work and starts the next tween, while Update turns the m_bWait flags into
 * fixed delays between steps. Rewards are paid to PlayerStatus when they are computed, before
 * their reveal, so a double-tap skip only shortens the display. Tower runs take their own branch,
 * banking experience in m_iTowerExp and offering continue-or-return through the message group
 * instead of reward boxes.
 */
using System.Text;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace OBRERIX.CW.UI
{
    /// <summary>
    /// AssignControl fills the fields below from child transforms matched by name. The m_b and m_f
    /// pairs hold the step chain's state and persist between calls, so only what Show resets is
    /// fresh for each clearing.
    /// </summary>
    public class UIClearing : UILayer
    {
        private Control m_Group;
        private Control m_BlackBase;
        private Control m_TouchEffectGroup;
        private Control m_TouchEffect1;
        private Control m_TouchEffect2;
        private Control m_ClearingBase;
        private Control m_ClearingGroup;
        private Control m_CharacterImage;
        /// <summary>
        /// Cursor into m_SpecialTreasureBoxList used in two passes. PlaySpecialReward advances it
        /// while boxes pop in, and PlaySpecialRewardEnd puts it back to 0 after the last one.
        /// SetSpecialReward then advances it again while each box flies to its label.
        /// </summary>
        private int m_iBoxIndex;
        /// <summary>
        /// Money and experience of the special box now in flight; SetSpecialReward sets them and
        /// PlaySpecialBoxPosEnd adds them to the money label and the matching character when the
        /// box lands.
        /// </summary>
        private int m_iSpecialMoney;
        private int m_iSpecialExp;
        /// <summary>
        /// Whether CheckLvUp found any level-up; PlayLvUpOrRewardBox uses it to choose the level-up
        /// panels over the tower or reward branch. Show clears it, so a tower stage with a next
        /// stage keeps it false until the player decides to return.
        /// </summary>
        private bool m_bHaveLvUp;
        /// <summary>
        /// Each m_bWaitN flag pairs with m_fWaitTimeN: a step stores Time.time and raises the flag,
        /// and Update runs the follow-up once that flag's fixed delay has passed, lowering the flag
        /// first.
        /// </summary>
        private bool m_bWait3;
        private bool m_bWait6;
        private float m_fWaitTime3;
        private float m_fWaitTime6;
        /// <summary>
        /// Characters that levelled up, in the order their panels are shown: the player's own
        /// character first, then the others sorted by the digit that ends their ID.
        /// </summary>
        private List<LvUpNode> m_LvUpNodeList;

        /// <summary>
        /// Set when the character image slides out for the reward screen, so PlayCharacterImageEnd
        /// deactivates it after that slide-out rather than after a slide-in.
        /// </summary>
        private bool m_bHideCharImage;

        /// <summary>
        /// Raised by Update once the reward boxes start opening; a double tap on the black base
        /// skips only while it is true, and clears it.
        /// </summary>
        private  bool m_bCanEnd;
        /// <summary>
        /// Once set, PlayReward and PlayMapReward return at once, so no further box tweens start
        /// after a skip.
        /// </summary>
        private bool m_bSkip;

        private Control m_VictoryImage;
        private Control m_VictoryImageEffect;
        private Control m_LoseImage;

        private Control m_ExpGroup;
        private Control m_ExpGroupOutUse;
        private Control m_SpecialBoxGroup;
        private Control m_SpecialBoxOutUse;
        private Control m_MoneyBase;
        private Control m_MoneyBaseOutUse;

        private Control m_LabelMoney;

        /// <summary>
        /// Four slots each, one per character C001 to C004 in that order, filled by the ImageData
        /// or LabelData index of each control.
        /// </summary>
        private List<Control> m_ExpBaseList;
        private List<Control> m_LabelExpList;

        /// <summary>
        /// Four slots for special treasure boxes, indexed by m_iBoxIndex; a fifth special box would
        /// index past the end and throw ArgumentOutOfRangeException.
        /// </summary>
        private List<Control> m_SpecialBoxBseaList;
        private List<Control> m_SpecialBoxList;
        /// <summary>
        /// Markers shown only in a tower run ended by death, where the banked experience is halved.
        /// </summary>
        private List<Control> m_SpriteHalvedList;

        /// <summary>
        /// Tweens collected in the order AssignControl meets them; Update plays all of them to
        /// slide the experience panels out.
        /// </summary>
        private List<TweenPosition> m_ExpBaseOutUseList;

        /// <summary>
        /// False until SaveData has saved the schedule and waited a frame; the three stage buttons
        /// ignore presses until then. Only SaveData assigns it.
        /// </summary>
        private bool m_bCanChange;

        /// <summary>
        /// Position in m_LvUpNodeList of the level-up panel being shown; PlayLevelUotEnd advances
        /// it.
        /// </summary>
        private int m_iLvIndex;
        /// <summary>
        /// Character ID of the experience box now in flight; empty for any other box, so no
        /// character matches in PlaySpecialBoxPosEnd.
        /// </summary>
        private string m_strID;

        private Control m_LevelImage;
        private Control m_LevelGroupBase;

        private Control m_LevelBase;
        private Control m_HpBase;
        private Control m_MpBase;
        private Control m_AtkBase;
        private Control m_MAtkBase;
        private Control m_DefBase;
        private Control m_MDefBase;
        private Control m_CritRateBase;

        /// <summary>
        /// Old and new value labels of the level-up panel; each carries a LabelData index naming
        /// its stat: 0 level, 1 HP, 2 MP, 3 Atk, 4 MAtk, 5 Def, 6 MDef, 7 crit rate.
        /// </summary>
        private List<Control> m_LabelOldList;
        private List<Control> m_LabelNewList;

        private List<TweenPosition> m_LabelOutUseList;

        /// <summary>
        /// Hold of the level-up values before they slide out; Update uses 1.5 s.
        /// </summary>
        private bool m_bWait;
        private float m_fWaitTime;

        private Control m_RewardImage;
        private Control m_RewardBase1;
        private Control m_RewardBase2;

        private Control m_BtnGroup;
        private Control m_BtnReturn;
        private Control m_BtnReturnDown;
        private Control m_BtnNext;
        private Control m_BtnNextDown;
        private Control m_BtnReturn2;
        private Control m_BtnReturnDown2;

        /// <summary>
        /// Ten slots for the stage item rewards from m_RewardItemNode, shown as clickable icons.
        /// </summary>
        private List<Control> m_ItemInteractiveImageList;
        private List<Control> m_LabelInteractiveCountList;

        /// <summary>
        /// Seven slots for monster treasure boxes, of which the first m_iAmount are used.
        /// </summary>
        private List<Control> m_BoxImageList;
        private List<Control> m_LightEffectList;
        private List<Control> m_ItemImageList;
        private List<Control> m_LabelCountList;
        /// <summary>
        /// Three slots, one per stage treasure box, matching m_iTreasureBoxID1 to
        /// m_iTreasureBoxID3.
        /// </summary>
        private List<Control> m_MapBoxImageList;
        private List<Control> m_MapItemImageList;
        private List<Control> m_MapLightEffectList;
        private List<Control> m_LabelMapCountList;
        private List<Control> m_GetImageList;
        /// <summary>
        /// Slots among the three map boxes that are new this clearing and still need their opening
        /// animation, in ascending slot order.
        /// </summary>
        private List<int> m_MapRewardIndexList;
        /// <summary>
        /// Backpack nodes that ShowTooltip reads for monster rewards by the clicked icon's index;
        /// SetRewardBox empties it.
        /// </summary>
        private List<BackpackNode> m_GetMonsterRewardList;
        /// <summary>
        /// Number of monster boxes shown; PlayReward runs m_iRewardIndex up to it.
        /// </summary>
        private int m_iAmount;
        private int m_iRewardIndex;
        private int m_iMapRewardIndex;

        /// <summary>
        /// True from SetRewardBox until SetBtnStatus; while it is set, clicks on reward icons open
        /// no tooltip.
        /// </summary>
        private bool m_bOpenEnd;
        private bool m_bWait4;
        private float m_fWaitTime4;
        private bool m_bWait5;
        private float m_fWaitTime5;

        private Control m_MsgGroup;
        private Control m_BtnMsgReturn;
        private Control m_BtnMsgReturnDown;
        private Control m_BtnMsgNext;
        private Control m_BtnMsgNextDown;

        /// <summary>
        /// True only while special boxes are popping in; it keeps PlaySpecialRewardEnd from acting
        /// outside that pass.
        /// </summary>
        private bool m_bOpen;

        //幻化
        private Control m_IllusionGroup;
        private Control m_IllusionBase;
        private Control m_IllusionName;
        private Control m_IllusionImage;

        private bool m_bWait2;
        /// <summary>
        /// True while the illusion panel is entering; PlayIllusionEnd reads it to tell the end of
        /// the entry from the end of the exit.
        /// </summary>
        private bool m_bFrist;
        private float m_fWaitTime2;

        //Tip
        private Control m_TooltipGroup;
        private Control m_EquipTip;
        private Control m_ItemTipBase;
        private Control m_LabelSkill;
        private Control m_LabelEquipName;
        private Control m_ItemTip;
        private Control m_LabelItemName;
        private Control m_LabelItemTip;
        /// <summary>
        /// Equipment attribute labels; LabelData index 0 is HP, 1 MP, 2 Def, 3 MDef.
        /// </summary>
        private List<Control> m_LblAttributesList;

        private AudioClip m_AudioClip_Illusion;
        private AudioClip m_AudioClip_Victory;
        private AudioClip m_AudioClip_Level;
        private AudioClip m_AudioClip_Reward;

        /// <summary>
        /// Decided once in Awake from the stage ID; they steer where BtnReturn2 leads and whether
        /// SetReward grants its achievement.
        /// </summary>
        private bool m_bLastStage;
        private bool m_bShuttleStage;

        private Control m_Sprite;

        /// <summary>
        /// Pre-fills the indexed lists with nulls so AssignControl can store controls at their
        /// LabelData or ImageData index; each loop count is the number of slots a list accepts, and
        /// a larger index throws ArgumentOutOfRangeException. The lists must exist before
        /// AssignControl runs.
        /// </summary>
        protected override void Awake()
        {
            m_ExpBaseList = new List<Control>();
            m_ExpBaseOutUseList = new List<TweenPosition>();
            m_LabelExpList = new List<Control>();

            m_SpecialBoxBseaList = new List<Control>();
            m_SpecialBoxList = new List<Control>();

            m_SpriteHalvedList = new List<Control>();

            m_LabelOldList = new List<Control>();
            m_LabelNewList = new List<Control>();
            m_LvUpNodeList = new List<LvUpNode>();
            m_LabelOutUseList = new List<TweenPosition>();

            m_ItemInteractiveImageList = new List<Control>();
            m_LabelInteractiveCountList = new List<Control>();

            m_BoxImageList = new List<Control>();
            m_ItemImageList = new List<Control>();
            m_LabelCountList = new List<Control>();
            m_LightEffectList = new List<Control>();
            m_MapBoxImageList = new List<Control>();
            m_MapItemImageList = new List<Control>();
            m_MapLightEffectList = new List<Control>();
            m_LabelMapCountList = new List<Control>();
            m_GetImageList = new List<Control>();
            m_MapRewardIndexList = new List<int>();
            m_GetMonsterRewardList = new List<BackpackNode>();

            m_LblAttributesList = new List<Control>();

            for (int i = 0; i < 4; i++)
            {
                m_ExpBaseList.Add(null);
                m_LabelExpList.Add(null);
                m_SpecialBoxBseaList.Add(null);
                m_SpecialBoxList.Add(null);
            }

            for (int i = 0; i < 7; i++)
            {
                m_BoxImageList.Add(null);
                m_ItemImageList.Add(null);
                m_LabelCountList.Add(null);
                m_LightEffectList.Add(null);
            }

            for (int i = 0; i < 3; i++)
            {
                m_MapBoxImageList.Add(null);
                m_MapItemImageList.Add(null);
                m_LabelMapCountList.Add(null);
                m_GetImageList.Add(null);
                m_MapLightEffectList.Add(null);
            }

            for (int i = 0; i < 10; i++)
            {
                m_ItemInteractiveImageList.Add(null);
                m_LabelInteractiveCountList.Add(null);
            }

            // Taken from the stage ID current when Awake runs and not read again on later
            // clearings handled by the same instance; at most one of the two flags is set.
            if (GameGlobal.m_iStageID.Equals(70003) || GameGlobal.m_iStageID.Equals(70006))
            {
                m_bLastStage = true;
            }
            else if (GameGlobal.m_iStageID.Equals(50003) || GameGlobal.m_iStageID.Equals(50006))
            {
                m_bShuttleStage = true;
            }

            // A clip that fails to load leaves its field null, and the sound steps still assign it
            // to the AudioSource.
            AudioClip temp = Game.AssetBundle.Load("SoundPack", "UI_FX03") as AudioClip;
            if (temp != null)
            {
                m_AudioClip_Illusion = temp;
            }

            temp = Game.AssetBundle.Load("SoundPack", "UI_OT06") as AudioClip;
            if (temp != null)
            {
                m_AudioClip_Victory = temp;
            }

            // The level and reward sounds load the same asset name, so both steps play the same
            // clip.
            temp = Game.AssetBundle.Load("SoundPack", "UI_OT03") as AudioClip;
            if (temp != null)
            {
                m_AudioClip_Level = temp;
            }

            
            temp = Game.AssetBundle.Load("SoundPack", "UI_OT03") as AudioClip;
            if (temp != null)
            {
                m_AudioClip_Reward = temp;
            }

            base.Awake();
        }

        private void Start()
        {
        }

        /// <summary>
        /// 重新分配控制項
        /// </summary>
        /// <param name="sender"></param>
        protected override void AssignControl(Transform sender)
        {
            // Matches each child by its GameObject name. Single controls overwrite their field, so
            // a duplicate name keeps the last one met; indexed kinds go to the slot given by their
            // ImageData or LabelData index; OutUse, SpriteHalved, LabelOld, LabelNew and
            // LabelAttributes are appended in the order met. Names not listed are ignored.
            switch (sender.name)
            {
                case "Group":
                    m_Group = (Control)sender;
                    break;
                case "BlackBase":
                    m_BlackBase = (Control)sender;
                    // Press places the touch ripple; double click skips the reward animation.
                    m_BlackBase.OnPress += BlackBaseOnPress;
                    m_BlackBase.OnDoubleClick += BlackBaseOnDoubleClick;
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
                case "ClearingBase":
                    m_ClearingBase = (Control)sender;
                    break;
                case "ClearingGroup":
                    m_ClearingGroup = (Control)sender;
                    break;
                case "CharacterImage":
                    m_CharacterImage = (Control)sender;
                    break;
                case "VictoryImage":
                    m_VictoryImage = (Control)sender;
                    break;
                case "VictoryImageEffect":
                    m_VictoryImageEffect = (Control)sender;
                    break;
                case "LoseImage":
                    m_LoseImage = (Control)sender;
                    break;
                case "ExpGroup":
                    m_ExpGroup = (Control)sender;
                    break;
                case "ExpGroupOutUse":
                    m_ExpGroupOutUse = (Control)sender;
                    break;
                case "LabelMoney":
                    m_LabelMoney = (Control)sender;
                    break;
                case "MoneyBase":
                    m_MoneyBase = (Control)sender;
                    break;
                case "MoneyBaseOutUse":
                    m_MoneyBaseOutUse = (Control)sender;
                    break;
                case "ExpBase":
                    // A control without ImageData throws NullReferenceException here, and an index
                    // outside the four prefilled slots throws ArgumentOutOfRangeException.
                    m_ExpBaseList[sender.GetComponent<ImageData>().m_iIndex] = (Control)sender;
                    break;
                case "ExpBaseOutUse":
                    TweenPosition tempPosition = sender.GetComponent<TweenPosition>();
                    m_ExpBaseOutUseList.Add(tempPosition);
                    break;
                case "SpecialBoxGroup":
                    m_SpecialBoxGroup = (Control)sender;
                    break;
                case "SpecialBoxOutUse":
                    m_SpecialBoxOutUse = (Control)sender;
                    break;
                case "LabelExp":
                    m_LabelExpList[sender.GetComponent<LabelData>().m_iIndex] = (Control)sender;
                    break;
                case "SpecialBoxBsea":
                    m_SpecialBoxBseaList[sender.GetComponent<ImageData>().m_iIndex] = (Control)sender;
                    break;
                case "SpecialBox":
                    m_SpecialBoxList[sender.GetComponent<ImageData>().m_iIndex] = (Control)sender;
                    break;
                case "SpriteHalved":
                    m_SpriteHalvedList.Add((Control)sender);
                    break;
                case "LevelImage":
                    m_LevelImage = (Control)sender;
                    break;
                case "LevelGroupBase":
                    m_LevelGroupBase = (Control)sender;
                    break;
                case "LevelBase":
                    m_LevelBase = (Control)sender;
                    break;
                case "HpBase":
                    m_HpBase = (Control)sender;
                    break;
                case "MpBase":
                    m_MpBase = (Control)sender;
                    break;
                case "AtkBase":
                    m_AtkBase = (Control)sender;
                    break;
                case "MAtkBase":
                    m_MAtkBase = (Control)sender;
                    break;
                case "DefBase":
                    m_DefBase = (Control)sender;
                    break;
                case "MDefBase":
                    m_MDefBase = (Control)sender;
                    break;
                case "CritRateBase":
                    m_CritRateBase = (Control)sender;
                    break;
                case "LabelOld":
                    m_LabelOldList.Add((Control)sender);
                    break;
                case "LabelNew":
                    m_LabelNewList.Add((Control)sender);
                    break;
                case "LabelOutUse":
                    m_LabelOutUseList.Add(sender.GetComponent<TweenPosition>());
                    break;
                case "RewardImage":
                    m_RewardImage = (Control)sender;
                    break;
                case "RewardBase1":
                    m_RewardBase1 = (Control)sender;
                    break;
                // The click handler is attached once per control; the ImageData on the clicked
                // object later tells ShowTooltip which slot was hit.
                case "ItemInteractiveImage":
                    ((Control)sender).OnClick += ItemInteractiveImageOnClick;
                    m_ItemInteractiveImageList[sender.GetComponent<ImageData>().m_iIndex] = (Control)sender;
                    break;
                case "LabelInteractiveCount":
                    m_LabelInteractiveCountList[sender.GetComponent<LabelData>().m_iIndex] = (Control)sender;
                    break;
                case "RewardBase2":
                    m_RewardBase2 = (Control)sender;
                    break;
                case "BoxImage":
                    m_BoxImageList[sender.GetComponent<ImageData>().m_iIndex] = (Control)sender;
                    break;
                case "LightEffect":
                    m_LightEffectList[sender.GetComponent<ImageData>().m_iIndex] = (Control)sender;
                    break;
                case "ItemImage":
                    ((Control)sender).OnClick += ItemImageOnClick;
                    m_ItemImageList[sender.GetComponent<ImageData>().m_iIndex] = (Control)sender;
                    break;
                case "LabelCount":
                    m_LabelCountList[sender.GetComponent<LabelData>().m_iIndex] = (Control)sender;
                    break;
                case "MapBoxImage":
                    m_MapBoxImageList[sender.GetComponent<ImageData>().m_iIndex] = (Control)sender;
                    break;
                case "MapItemImage":
                    ((Control)sender).OnClick += MapItemImageOnClick;
                    m_MapItemImageList[sender.GetComponent<ImageData>().m_iIndex] = (Control)sender;
                    break;
                case "MapLightEffect":
                    m_MapLightEffectList[sender.GetComponent<ImageData>().m_iIndex] = (Control)sender;
                    break;
                case "GetImage":
                    m_GetImageList[sender.GetComponent<ImageData>().m_iIndex] = (Control)sender;
                    break;
                case "LabelMapCount":
                    m_LabelMapCountList[sender.GetComponent<LabelData>().m_iIndex] = (Control)sender;
                    break;
                case "BtnGroup":
                    m_BtnGroup = (Control)sender;
                    break;
                case "BtnReturn":
                    m_BtnReturn = (Control)sender;
                    m_BtnReturn.OnPress += BtnReturnOnPress;
                    break;
                case "BtnReturnDown":
                    m_BtnReturnDown = (Control)sender;
                    break;
                case "BtnNext":
                    m_BtnNext = (Control)sender;
                    m_BtnNext.OnPress += BtnNextOnPress;
                    break;
                case "BtnNextDown":
                    m_BtnNextDown = (Control)sender;
                    break;
                case "BtnReturn2":
                    m_BtnReturn2 = (Control)sender;
                    m_BtnReturn2.OnPress += m_BtnReturn2OnPress;
                    break;
                case "BtnReturnDown2":
                    m_BtnReturnDown2 = (Control)sender;
                    break;
                case "MsgGroup":
                    m_MsgGroup = (Control)sender;
                    break;
                case "BtnMsgReturn":
                    m_BtnMsgReturn = (Control)sender;
                    m_BtnMsgReturn.OnPress += BtnMsgReturnOnPress;
                    break;
                case "BtnMsgReturnDown":
                    m_BtnMsgReturnDown = (Control)sender;
                    break;
                case "BtnMsgNext":
                    m_BtnMsgNext = (Control)sender;
                    m_BtnMsgNext.OnPress += BtnMsgNextOnPress;
                    break;
                case "BtnMsgNextDown":
                    m_BtnMsgNextDown = (Control)sender;
                    break;
                case "IllusionGroup":
                    m_IllusionGroup = (Control)sender;
                    break;
                case "IllusionBase":
                    m_IllusionBase = (Control)sender;
                    break;
                case "IllusionName":
                    m_IllusionName = (Control)sender;
                    break;
                case "IllusionImage":
                    m_IllusionImage = (Control)sender;
                    break;
                case "TooltipGroup":
                    m_TooltipGroup = (Control)sender;
                    break;
                case "EquipTip":
                    m_EquipTip = (Control)sender;
                    break;
                case "LabelAttributes":
                    m_LblAttributesList.Add((Control)sender);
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
                // Tapping this sprite replays the reveal of the first monster reward.
                case "Sprite1":
                    m_Sprite = (Control)sender;
                    m_Sprite.OnClick += SpriteOnClick;
                    break;
            }
        }

        /// <summary>
        /// Picks the victory or lose image from TowerStatus.m_bDead and deactivates the other one
        /// as a side effect, so each call also settles which image can stay visible.
        /// </summary>
        private Control GetVictoryImage()
        {
            if (!TowerStatus.m_bDead)
            {
                m_LoseImage.GameObject.SetActive(false);
                return m_VictoryImage;
            }

            m_VictoryImage.GameObject.SetActive(false);
            return m_LoseImage;
        }

        /// <summary>
        /// Re-runs slot 0's item pop and light burst from the beginning, whatever the number of
        /// boxes.
        /// </summary>
        private void SpriteOnClick(GameObject go)
        {
            m_LightEffectList[0].GameObject.SetActive(true);
            m_ItemImageList[0].GameObject.SetActive(true);
            m_ItemImageList[0].GetComponent<TweenScale>().ResetToBeginning();
            m_ItemImageList[0].GetComponent<TweenScale>().Play();
            m_LightEffectList[0].GetComponent<TweenScale>().ResetToBeginning();
            m_LightEffectList[0].GetComponent<TweenAlpha>().ResetToBeginning();
            m_LightEffectList[0].GetComponent<TweenRotation>().ResetToBeginning();

            m_LightEffectList[0].GetComponent<TweenScale>().Play();
            m_LightEffectList[0].GetComponent<TweenAlpha>().Play();
            m_LightEffectList[0].GetComponent<TweenRotation>().Play();
        }
        

        /// <summary>
        /// Entry point for a won stage. It resets the per-clearing counters and flags, but of the
        /// delay flags only m_bWait6, then picks the illusion reveal or the experience panel.
        /// Formula 10's parameters at indices 2, 4, 6 and 8 are compared with the stage ID and map
        /// to C001, C002, C003 and C004; a stage equal to m_ParamList[4], for example, looks up
        /// C002.
        /// </summary>
        public void Show()
        {
            Game.UI.Get<UIWarning>().SetSource(0);

            // Ends the battle as a win before any reward work; m_strOpenUIName records this layer
            // as open until BreakHome clears it.
            GameGlobal.OnEndBattle(true);
            GameGlobal.m_bWin = true;

            PlayerStatus.m_Instance.m_strOpenUIName = this.gameObject.name;

            m_iBoxIndex = 0;
            m_iSpecialMoney = 0;
            m_iSpecialExp = 0;

            m_iLvIndex = 0;

            m_iAmount = 0;
            m_iRewardIndex = 0;
            m_iMapRewardIndex = 0;

            m_bHaveLvUp = false;

            m_bHideCharImage = false;

            m_bOpenEnd = false;

            m_bOpen = false;

            m_bSkip = false;

            m_bWait6 = false;
            m_fWaitTime6 = 0;

            m_strID = string.Empty;

            FormulaDataNode formula = Game.FormulaData.GetFormulaDataNode(10);
            bool bIllusion = false;
            CharacterBaseNode charNode = null;
            m_Group.GameObject.SetActive(true);
            if (GameGlobal.m_iStageID == formula.m_ParamList[2])
            {
                charNode = PlayerStatus.m_Instance.GetChar("C001");

                bIllusion = true;
            }
            else if (GameGlobal.m_iStageID == formula.m_ParamList[4])
            {
                charNode = PlayerStatus.m_Instance.GetChar("C002");
                bIllusion = true;
            }
            else if (GameGlobal.m_iStageID == formula.m_ParamList[6])
            {
                charNode = PlayerStatus.m_Instance.GetChar("C003");
                bIllusion = true;
            }
            else if (GameGlobal.m_iStageID == formula.m_ParamList[8])
            {
                charNode = PlayerStatus.m_Instance.GetChar("C004");
                bIllusion = true;
            }

            // The illusion screen plays only when the matched character's m_bCanUnreal is still
            // false; when it is true, or the character is missing, the screen goes straight to the
            // experience panel.
            if (bIllusion)
            {
                bool bEnhance = false;
                if (charNode != null)
                {
                    bEnhance = charNode.m_bCanUnreal;
                    if (bEnhance)
                    {
                        ShowExpBase();
                    }
                    else
                    {
                        //幻化
                        ShowGetIllusion(charNode.m_strCharID);
                    }
                }
                else
                {
                    Debug.LogError("獲得幻化卻沒獲得角色");
                    ShowExpBase();
                }
            }
            else
            {
                ShowExpBase();
            }
        }

        /// <summary>
        /// On press down, converts the touch from screen to world space with the active UI camera,
        /// then into the pressed object's local space, and places the ripple group there. The three
        /// tweens are rewound before playing so rapid taps each replay in full. Release does
        /// nothing.
        /// </summary>
        private void BlackBaseOnPress(GameObject go, bool bState)
        {
            if (bState)
            {
                Vector3 v = UICamera.currentCamera.ScreenToWorldPoint(UICamera.currentTouch.pos);
                Vector3 v2 = go.transform.InverseTransformPoint(v);
                m_TouchEffectGroup.GameObject.transform.localPosition = v2;

                m_TouchEffectGroup.GameObject.SetActive(true);
                TweenAlpha tweenAlpha1 = m_TouchEffect1.GetComponent<TweenAlpha>();
                TweenAlpha tweenAlpha2 = m_TouchEffect2.GetComponent<TweenAlpha>();
                TweenScale tweenScale2 = m_TouchEffect2.GetComponent<TweenScale>();

                tweenAlpha1.ResetToBeginning();
                tweenAlpha2.ResetToBeginning();
                tweenScale2.ResetToBeginning();

                tweenAlpha1.Play();
                tweenAlpha2.Play();
                tweenScale2.Play();
            }
        }

        /// <summary>
        /// Skip, usable once per reward screen and only after Update has raised m_bCanEnd. It snaps
        /// every monster reward and every newly opened map box to its open state at full scale and
        /// sets m_bSkip so PlayReward and PlayMapReward stop starting tweens. The rewards were
        /// already paid in SetRewardBox, so nothing is lost.
        /// </summary>
        private void BlackBaseOnDoubleClick(GameObject go)
        {
            if (m_bCanEnd)
            {
                m_bCanEnd = false;
                m_bSkip = true;

                //獎勵
                for (int i = 0; i < m_iAmount; i++)
                {
                    m_BoxImageList[i].GameObject.SetActive(false);
                    m_ItemImageList[i].GameObject.SetActive(true);
                    m_LightEffectList[i].GameObject.SetActive(false);
                    m_ItemImageList[i].GameObject.transform.localScale = Vector3.one;
                }

                //寶箱
                for (int i = 0; i < m_MapRewardIndexList.Count; i++)
                {
                    int index = m_MapRewardIndexList[i];
                    m_MapBoxImageList[index].GameObject.SetActive(false);
                    m_MapItemImageList[index].GameObject.SetActive(true);
                    m_MapLightEffectList[index].GameObject.SetActive(false);
                    m_MapItemImageList[index].GameObject.transform.localScale = Vector3.one;
                }

                // Shows the buttons now, because the interrupted chain returns early and would not
                // reach its own SetBtnStatus.
                SetBtnStatus();
            }
        }

        /// <summary>
        /// Hides the touch ripple group again after its effect.
        /// </summary>
        public void TouchEffectEnd()
        {
            m_TouchEffectGroup.GameObject.SetActive(false);
        }

        /// <summary>
        /// 顯示獲得幻化
        /// </summary>
        private void ShowGetIllusion(string strID)
        {
            // Fills the illusion textures from the Illusion bundle: the picture under the ID
            // itself, and the name art under the ID plus "Word" and a language suffix, e.g.
            // "C002WordEN" in English, "C002WordCN" in simplified Chinese and "C002Word" in any
            // other language. A missing texture leaves the previous one in place.
            m_IllusionGroup.GameObject.SetActive(true);

            // Marks the panel as entering, so the next PlayIllusionEnd starts the hold timer
            // instead of closing.
            m_bFrist = true;

            Texture tex = Game.AssetBundle.Load("Illusion", strID) as Texture;
            if (tex != null)
            {
                m_IllusionImage.GetComponent<UITexture>().mainTexture = tex;
            }

            string filename = "Word";
            if (LocalizationControl.g_language == LanguageEnum.ChineseSimplified)
            {
                filename += "CN";
            }
            else if (LocalizationControl.g_language == LanguageEnum.English)
            {
                filename += "EN";
            }

            tex = Game.AssetBundle.Load("Illusion", strID + filename) as Texture;
            if (tex != null)
            {
                m_IllusionName.GetComponent<UITexture>().mainTexture = tex;
            }

            m_IllusionBase.GetComponent<TweenPosition>().Play();
            m_IllusionImage.GetComponent<TweenPosition>().Play();
            AudioSource audioSource = m_Group.GetComponent<AudioSource>();
            if (audioSource != null)
            {
                audioSource.clip = m_AudioClip_Illusion;
                audioSource.Play();
            }
        }

        /// <summary>
        /// Called twice per reveal. The first time m_bFrist is set, and Update waits 2.5 s before
        /// reversing both tweens and clearing the flag; the second time, after the reversal, it
        /// hides the panel and slides in the clearing base, after which PlayClearingBaseEnd starts
        /// the experience panel.
        /// </summary>
        public void PlayIllusionEnd()
        {
            if (m_bFrist)
            {
                m_fWaitTime2 = Time.time;
                m_bWait2 = true;
            }
            else
            {
                m_IllusionGroup.GameObject.SetActive(false);
                m_ClearingBase.GameObject.SetActive(true);
                m_ClearingBase.GetComponent<TweenPosition>().Play();
            }
        }

        /// <summary>
        /// Reached after the illusion reveal; ShowExpBase places ClearingBase at its tween target
        /// itself, which is why the direct path from Show needs no slide-in.
        /// </summary>
        public void PlayClearingBaseEnd()
        {
            m_ClearingGroup.GameObject.SetActive(true);
            ShowExpBase();
        }

        /// <summary>
        /// Runs after each character image tween; it hides the image only after a slide-out that
        /// the reward screen requested, and clears the request so later slide-ins leave it visible.
        /// </summary>
        public void PlayCharacterImageEnd()
        {
            if (m_bHideCharImage)
            {
                m_CharacterImage.GameObject.SetActive(false);
                m_bHideCharImage = false;
            }
        }

        /// <summary>
        /// 顯示經驗值板
        /// </summary>
        private void ShowExpBase()
        {
            // Snaps the clearing base to its tween target so the panel is in place without
            // animation, then computes and pays this stage's money and fills each character's
            // experience label.
            Vector3 vectorTo = m_ClearingBase.GetComponent<TweenPosition>().to;

            m_ClearingBase.GameObject.transform.localPosition = vectorTo;
            m_ClearingBase.GameObject.SetActive(true);

            m_ClearingGroup.GameObject.SetActive(true);

            StageDataNode stageDataNode = Game.StageData.GetStageDataNode(GameGlobal.m_iStageID);
            
            // UnityEngine.Random.Range with ints excludes the maximum, so min 100 and max 200 give
            // 100 to 199. With a roll of 150, m_iGetMoney 50 and m_iAdditionalMoney 10, money is
            // 200 and then 200 + (int)(200 × 0.10) = 220.
            int iMoney = UnityEngine.Random.Range(stageDataNode.m_iNimMoney, stageDataNode.m_iMaxMoney);
            
            iMoney += PlayerStatus.m_Instance.m_iGetMoney;
            
            // The bonus percentage applies to the sum that already includes m_iGetMoney, and the
            // cast truncates toward zero.
            iMoney += (int)(iMoney * (PlayerStatus.m_Instance.m_iAdditionalMoney / 100.0f));

            // Money is paid here, before anything is animated.
            PlayerStatus.m_Instance.AddMoney(iMoney);

            m_LabelMoney.Text = iMoney.ToString();

            StageCharDataNode charData;

            for (int i = 0; i < PlayerStatus.m_Instance.m_CharStatusList.Count; i++)
            {
                charData = PlayerStatus.m_Instance.m_CharStatusList[i];
                // The character in use has its stage experience replaced, not increased, by
                // m_iGetExp; the other characters keep whatever m_iExp they already hold.
                if (PlayerStatus.m_Instance.m_strUseCharID.Equals(charData.m_strID))
                {
                    charData.m_iExp = PlayerStatus.m_Instance.m_iGetExp;
                }

                int iExp;
                // Tower runs bank experience: m_iExp moves into m_iTowerExp and is zeroed, so
                // experience accumulates across tower stages and the label shows the running
                // total. No bonus percentage is applied in this branch.
                if ( GameGlobal.m_bInTower )
                {
                        charData.m_iTowerExp += charData.m_iExp;
                        charData.m_iExp = 0;
                        iExp = charData.m_iTowerExp;
                    
                    // A death halves the banked total with truncation, e.g. 75 becomes 37, and the
                    // halved amount replaces m_iTowerExp.
                    if ( TowerStatus.m_bDead )
                    {
                        iExp = (int)( iExp * 0.5f );
                        charData.m_iTowerExp = iExp;
                        for ( int i2 = 0; i2 < m_SpriteHalvedList.Count; i2++ )
                        {
                            m_SpriteHalvedList[i2].GameObject.SetActive( true );
                        }
                    }
                }
                else
                {
                    // Outside a tower only the character in use gets the m_iAdditionalExp bonus,
                    // e.g. 200 at 15 becomes 200 + 30 = 230; it is written back into m_iExp so
                    // CheckLvUp sees it.
                    if ( charData.m_strID.Equals (PlayerStatus.m_Instance.m_strUseCharID) )
                    {
                        charData.m_iExp += (int)( charData.m_iExp * (PlayerStatus.m_Instance.m_iAdditionalExp / 100f ));
                    }

                    iExp = charData.m_iExp;
                }

                // Only IDs C001 to C004 have a label slot; a character with any other ID gets no
                // display here.
                if ( charData.m_strID.Equals( "C001" ) )
                {
                    m_LabelExpList[0].Text = iExp.ToString();
                    m_ExpBaseList[0].GameObject.SetActive(true);
                }
                else if (charData.m_strID.Equals("C002"))
                {
                    m_LabelExpList[1].Text = iExp.ToString();
                    m_ExpBaseList[1].GameObject.SetActive(true);
                }
                else if (charData.m_strID.Equals("C003"))
                {
                    m_LabelExpList[2].Text = iExp.ToString();
                    m_ExpBaseList[2].GameObject.SetActive(true);
                }
                else if (charData.m_strID.Equals("C004"))
                {
                    m_LabelExpList[3].Text = iExp.ToString();
                    m_ExpBaseList[3].GameObject.SetActive(true);
                }
            }

            SetExpData();
        }

        /// <summary>
        /// 設定顯示經驗值相關內容
        /// </summary>
        private void SetExpData()
        {
            // Loads the picture named "I" plus the active character ID, e.g. "IC001", and sizes
            // the UITexture to its pixel size; then starts the character slide-in, the victory or
            // lose image scale and the experience group slide.
            Texture tex = Game.AssetBundle.Load("Illusion", "I" + PlayerStatus.m_Instance.m_strUseCharID) as Texture;
            if (tex != null)
            {
                UITexture uiTex = m_CharacterImage.GetComponent<UITexture>();
                uiTex.mainTexture = tex;
                uiTex.width = tex.width;
                uiTex.height = tex.height;
            }

            m_CharacterImage.GetComponent<TweenPosition>().Play();

            GetVictoryImage().GetComponent<TweenScale>().Play();

            m_ExpGroup.GetComponent<TweenPosition>().Play();
            AudioSource audioSource = m_Group.GetComponent<AudioSource>();
            if (audioSource != null)
            {
                audioSource.clip = m_AudioClip_Victory;
                audioSource.Play();
            }
        }

        /// <summary>
        /// Starts the money, per-character experience and special box group slides together. All
        /// four ExpBase slots must be assigned, since each gets its tween played even when its
        /// character was not shown.
        /// </summary>
        public void PlayExpGroupEnd()
        {
            m_MoneyBase.GameObject.SetActive(true);

            m_MoneyBase.GetComponent<TweenPosition>().Play();

            for (int i = 0; i < m_ExpBaseList.Count; i++)
            {
                m_ExpBaseList[i].GetComponent<TweenPosition>().Play();
            }

            m_SpecialBoxGroup.GetComponent<TweenPosition>().Play();
        }

        /// <summary>
        /// Chooses how the experience panel continues. Tower runs skip special boxes and level
        /// checks and go straight to the 1.7 s hold; with special boxes the reveal pass starts and
        /// CheckLvUp waits until the last box has landed; otherwise levels are checked now, before
        /// the hold, so m_bHaveLvUp is ready for PlayLvUpOrRewardBox.
        /// </summary>
        public void PlaySpecialBoxGroupEnd()
        {
            if ( GameGlobal.m_bInTower )
            {
                m_bWait3 = true;
                m_fWaitTime3 = Time.time;
            }
            else if (PlayerStatus.m_Instance.m_SpecialTreasureBoxList.Count > 0)
            {
                m_bOpen = true;

                PlaySpecialReward();
            }
            else
            {
                // 檢查是否升等
                m_bHaveLvUp = CheckLvUp();

                m_bWait3 = true;
                m_fWaitTime3 = Time.time;
            }
        }

        /// <summary>
        /// 播放特殊獎勵
        /// </summary>
        private void PlaySpecialReward()
        {
            // Reveals one box; the sprite name is "TreasureBox" plus the box type, e.g. type 3
            // gives "TreasureBox3". The index moves on after use, so PlaySpecialRewardEnd can
            // compare it with the count to know whether another box remains.
            string _strIconId = "TreasureBox" + PlayerStatus.m_Instance.m_SpecialTreasureBoxList[m_iBoxIndex].m_iType.ToString();
            m_SpecialBoxList[m_iBoxIndex].SpriteName = _strIconId ;

            m_SpecialBoxBseaList[m_iBoxIndex].GameObject.SetActive(true);

            m_SpecialBoxBseaList[m_iBoxIndex].GetComponent<TweenScale>().Play();

            m_iBoxIndex++;
        }

        /// <summary>
        /// 播放特殊獎勵結束
        /// </summary>
        public void PlaySpecialRewardEnd()
        {
            // Once every box has popped in, the index goes back to 0 for the collection pass,
            // which Update starts 0.5 s later through SetSpecialReward; clearing m_bOpen stops
            // later calls from restarting the reveal.
            if (m_bOpen)
            {
                if (m_iBoxIndex >= PlayerStatus.m_Instance.m_SpecialTreasureBoxList.Count)
                {
                    m_iBoxIndex = 0;

                    m_bWait5 = true;
                    m_fWaitTime5 = Time.time;

                    m_bOpen = false;
                }
                else
                {
                    PlaySpecialReward();
                }
            }
            
        }

        /// <summary>
        /// 設置特殊獎勵
        /// </summary>
        private void SetSpecialReward()
        {
            // Collects the box at m_iBoxIndex and flies it to the label it feeds. Reward ID 2 is
            // money, paid at once with the money bonus (100 at 20% gives 120). Reward ID 4 is
            // experience for the box's character, only stored in m_iSpecialExp with the exp bonus
            // and added when the box lands. Other reward IDs pay nothing here and fly to the
            // origin.
            int iboxID = PlayerStatus.m_Instance.m_SpecialTreasureBoxList[m_iBoxIndex].m_iBoxID;

            DropDataRateNode dropDataRateNode = Game.DropData.GetDropRateData(iboxID);

            Vector3 vec = Vector3.zero;

            // Reset per box so a money box credits no character and an experience box adds no
            // money; m_iSpecialExp is not reset, but it is used only when m_strID names a
            // character, which only the experience branch sets.
            m_strID = string.Empty;
            m_iSpecialMoney = 0;
            /////給予道具///////////

            //金錢
            if (dropDataRateNode.m_iRewardID.Equals(2))
            {
                m_iSpecialMoney = dropDataRateNode.m_iAmount;
                m_iSpecialMoney += (int)(m_iSpecialMoney * (PlayerStatus.m_Instance.m_iAdditionalMoney / 100.0f));
                PlayerStatus.m_Instance.AddMoney(m_iSpecialMoney);
                // Fixed local targets: the money label for money boxes, and below, one experience
                // label position per character ID.
                vec = new Vector3(-173, 282, 0);
            }
            else if (dropDataRateNode.m_iRewardID.Equals(4))
            {
                m_strID = PlayerStatus.m_Instance.m_SpecialTreasureBoxList[m_iBoxIndex].m_strCharID;
                if (m_strID.Equals("C001"))
                {
                    vec = new Vector3(-207f, 190f, 0f);
                }
                else if (m_strID.Equals("C002"))
                {
                    vec = new Vector3( -241f, 101f, 0f );
                }
                else if (m_strID.Equals("C003"))
                {
                    vec = new Vector3(238f, 190f, 0f);
                }
                else if (m_strID.Equals("C004"))
                {
                    vec = new Vector3(206f, 101f, 0f);
                }

                m_iSpecialExp = dropDataRateNode.m_iAmount;
                m_iSpecialExp += (int)(m_iSpecialExp * (PlayerStatus.m_Instance.m_iAdditionalExp / 100.0f));
            }
            /////給予道具結束///////////

            m_SpecialBoxBseaList[m_iBoxIndex].GetComponent<TweenScale>().Play(false);
            // Reverses the pop-in scale and retargets the position tween to the chosen label
            // before playing it.
            TweenPosition tempPosition = m_SpecialBoxBseaList[m_iBoxIndex].GetComponent<TweenPosition>();
            tempPosition.to = vec;
            m_SpecialBoxBseaList[m_iBoxIndex].GetComponent<TweenPosition>().Play();

            // Advanced after the box is launched, so PlaySpecialBoxPosEnd can tell whether another
            // box is left.
            m_iBoxIndex ++;
        }

        public void PlaySpecialBoxPosEnd()
        {
            // Parses the text ShowExpBase wrote, so the label must still hold a plain integer or
            // int.Parse throws FormatException.
            int iOldMoney = int.Parse(m_LabelMoney.Text);
            // m_iSpecialMoney is reset for each box in SetSpecialReward, so only this box's money
            // is added to the label.
            m_LabelMoney.Text = (iOldMoney + m_iSpecialMoney).ToString();

            for (int i = 0; i < PlayerStatus.m_Instance.m_CharStatusList.Count; i++)
            {
                StageCharDataNode charData = PlayerStatus.m_Instance.m_CharStatusList[i];
                if (charData.m_strID.Equals(m_strID))
                {
                    // Experience is added to m_iExp here, before CheckLvUp runs, so special
                    // experience counts toward this clearing's level-ups. Tower runs never get
                    // here, since they skip special boxes.
                    charData.m_iExp += m_iSpecialExp;
                    int index = -1;

                    if (m_strID.Equals("C001"))
                    {
                        index = 0;
                    }
                    else if (m_strID.Equals("C002"))
                    {
                        index = 1;
                    }
                    else if (m_strID.Equals("C003"))
                    {
                        index = 2;
                    }
                    else if (m_strID.Equals("C004"))
                    {
                        index = 3;
                    }
                    // An ID outside C001 to C004 leaves index at -1 and no label is updated.
                    if (index != -1)
                    {
                        m_LabelExpList[index].Text = charData.m_iExp.ToString();
                    }
                }
            }

            // After the last box lands, levels are checked and the 1.7 s hold begins; otherwise
            // the next box launches straight away with no delay.
            if ( m_iBoxIndex >= PlayerStatus.m_Instance.m_SpecialTreasureBoxList.Count )
            {
                // 檢查是否升等
                m_bHaveLvUp = CheckLvUp();

                m_bWait3 = true;
                m_fWaitTime3 = Time.time;
            }
            else
            {

                SetSpecialReward();
            }
        }

        /// <summary>
        /// Runs after the experience panel has slid out. Outside a tower it goes straight on with
        /// the level-up result already computed. In a tower with a next stage it only shows the
        /// two-button message and updates the tower record, leaving level checks to the player's
        /// choice; after a death or at the tower's end it first commits the banked experience
        /// through CheckLvUp.
        /// </summary>
        public void ExpGroupPlayEnd()
        {
            m_SpecialBoxGroup.GameObject.SetActive(false);
            m_ExpGroup.GameObject.SetActive(false);

            if ( GameGlobal.m_bInTower )
            {
                if ( !TowerStatus.m_bDead )
                {
                    if ( TowerStatus.HasNextTowerStage() )
                    {
                        // 保留有下一關的選項
                        ShowMsgGroup( true, 0 );
                        // Keeps m_iTowerLv as the highest tower level reached; it only ever rises.
                        // The same record and achievement check also sits in PlayLvUpOrRewardBox
                        // and PlayLevelUotEnd, so a change has to be made in all three.
                        if ( PlayerStatus.m_Instance.m_iTowerLevel > PlayerStatus.m_Instance.m_iTowerLv )
                        {
                            PlayerStatus.m_Instance.m_iTowerLv = PlayerStatus.m_Instance.m_iTowerLevel;
                        }
                        // 此次通關最高樓層歷程成就
                        if ( PlayerStatus.m_Instance.m_iTowerLevel == 108 )
                        {
                            PlayerStatus.m_Instance.GetAchievement(1, 51);
                        }


                    }
                    else
                    {
                        // 無下一關的選項 , 要給箱子
                        GameGlobal.m_iStageIndex = 2;

                        m_bHaveLvUp = CheckLvUp();

                        PlayLvUpOrRewardBox();
                    }
                }
                else
                {
                    GameGlobal.m_iStageIndex = 2;

                    m_bHaveLvUp = CheckLvUp();

                    PlayLvUpOrRewardBox();
                }
            }
            else
            {
                PlayLvUpOrRewardBox();
            }
        }

        /// <summary>
        /// With a level-up it starts the victory flash, which leads on to the level-up panels, and
        /// fills the labels for the first node; if that node is another character, the current
        /// character image slides out first. Without one, tower runs save and either show the
        /// return message or go home, and normal stages open the reward screen.
        /// </summary>
        public void PlayLvUpOrRewardBox()
        {
            if (m_bHaveLvUp)
            {
                m_VictoryImageEffect.GameObject.SetActive(true);
                m_VictoryImageEffect.GetComponent<TweenAlpha>().Play();
                if (!PlayerStatus.m_Instance.m_strUseCharID.Equals(m_LvUpNodeList[m_iLvIndex].m_strID))
                {
                    m_CharacterImage.GetComponent<TweenPosition>().Play(false);
                }
                SetLabelValue();
            }
            else if (GameGlobal.m_bInTower)
            {
                // Saves the stage schedule before deciding where the tower run goes.
                PlayerStatus.m_Instance.SaveStageSchedule();
                if (TowerStatus.m_bDead)
                {   

                    // Message type 1 shows only the centred return button.
                    ShowMsgGroup( true, 1 );
                }
                else if (!TowerStatus.HasNextTowerStage())
                {
                    ShowMsgGroup(true, 1);
                    if (PlayerStatus.m_Instance.m_iTowerLevel > PlayerStatus.m_Instance.m_iTowerLv)
                    {
                        PlayerStatus.m_Instance.m_iTowerLv = PlayerStatus.m_Instance.m_iTowerLevel;
                    }
                    // 此次通關最高樓層成就
                    if (PlayerStatus.m_Instance.m_iTowerLevel == 108)
                    {
                        PlayerStatus.m_Instance.GetAchievement(1, 51);
                    }
                  
                }
                else
                {
                    // Within this class this case comes from BtnMsgReturnOnPress, after the player
                    // chose to stop mid-tower, so it goes home.
                    BreakHome();
                }

            }
            else
            {
                // Normal stage with no level-up: opens the reward screen, hiding the character
                // image after its slide-out and fading the victory or lose image while the reward
                // title fades in.
                m_RewardImage.GameObject.SetActive(true);
                m_RewardBase1.GameObject.SetActive(true);
                m_RewardBase2.GameObject.SetActive(true);
                SetRewardBox();

                m_bHideCharImage = true;

                m_CharacterImage.GetComponent<TweenPosition>().Play(false);

                m_RewardImage.GetComponent<TweenAlpha>().Play();
                GetVictoryImage().GetComponent<TweenAlpha>().Play();
                m_RewardBase1.GetComponent<TweenPosition>().Play();
                m_RewardBase2.GetComponent<TweenPosition>().Play();

                AudioSource audioSource = m_Group.GetComponent<AudioSource>();
                if (audioSource != null)
                {
                    audioSource.clip = m_AudioClip_Reward;
                    audioSource.Play();
                }
            }
        }

        /// <summary>
        /// 檢查是否升等
        /// </summary>
        private bool CheckLvUp()
        {
            // Feeds each character's stage experience (the banked tower experience in a tower) to
            // AddExp, which reports whether the level rose, and records each level-up as a node.
            // Each call hands the full amount to AddExp again. Characters missing from
            // PlayerStatus are logged and skipped.
            m_LvUpNodeList.Clear();
            List<LvUpNode> tmpLvUpNodeList = new List<LvUpNode>();
            bool bHasLvUp = false;

            for (int i = 0; i < PlayerStatus.m_Instance.m_CharStatusList.Count; i++)
            {
                string strCharID = PlayerStatus.m_Instance.m_CharStatusList[i].m_strID;
                int iExp;
                if ( GameGlobal.m_bInTower )
                    iExp = PlayerStatus.m_Instance.m_CharStatusList[i].m_iTowerExp;
                else
                    iExp = PlayerStatus.m_Instance.m_CharStatusList[i].m_iExp;

                CharacterBaseNode charDataNode = PlayerStatus.m_Instance.GetChar(strCharID);

                if (charDataNode == null)
                {
                    Debug.LogError("抓不到角色資料");
                    continue;
                }
                int iOldLevel = charDataNode.m_iLevel;
                if ( PlayerStatus.m_Instance.AddExp( charDataNode, iExp ) )
                {
                    bHasLvUp = true;

                    LvUpNode lvUpNode = new LvUpNode();

                    // The sort key is the last character of the ID read as a number, e.g. "C003"
                    // gives 3; an ID that does not end in a digit throws FormatException.
                    lvUpNode.m_iIndex = int.Parse(strCharID.Substring(strCharID.Length - 1, 1));
                    lvUpNode.m_strID = strCharID;
                    lvUpNode.m_iOldLV = iOldLevel;
                    lvUpNode.m_iNowLV = charDataNode.m_iLevel;
                    tmpLvUpNodeList.Add(lvUpNode);

                    // The character in use goes into m_LvUpNodeList immediately, so it ends up
                    // first.
                    if (strCharID.Equals(PlayerStatus.m_Instance.m_strUseCharID))
                    {
                        m_LvUpNodeList.Add(lvUpNode);
                    }
                    Game.TrackManager.UpdateCharacterLevel(strCharID, charDataNode.m_iLevel);
                }
            }

            // Builds the final order: the player's node, if any, stays first and the rest follow
            // by index, skipping the one already first. Using C002 with C004, C002 and C001
            // levelling up gives C002, C001, C004; if C002 did not level, the list is C001, C004.
            if (bHasLvUp)
            {
                tmpLvUpNodeList.Sort(
                    delegate(LvUpNode x, LvUpNode y)
                    {
                        return x.m_iIndex.CompareTo(y.m_iIndex);
                    });

                for (int i = 0; i < tmpLvUpNodeList.Count; i++)
                {
                    if (m_LvUpNodeList.Count == 0 ||
                        !m_LvUpNodeList[0].m_strID.Equals(tmpLvUpNodeList[i].m_strID))
                    {
                        m_LvUpNodeList.Add(tmpLvUpNodeList[i]);
                    }
                }
            }

            return bHasLvUp;
        }

        /// <summary>
        /// 設置屬性標籤文字資訊
        /// </summary>
        private void SetLabelValue()
        {
            // Fills both label columns for node m_iLvIndex from the level data at its old and new
            // level. Each label's LabelData index picks the stat, and an index outside 0 to 7
            // shows 0. Values pass through float, so whole stats print without decimals, e.g. 300,
            // while crit rate keeps its fraction, e.g. 12.5.
            CharacterDataNode charDataNodeOld = Game.LevelData.GetCharacterDataNode(
                m_LvUpNodeList[m_iLvIndex].m_strID, m_LvUpNodeList[m_iLvIndex].m_iOldLV);
            CharacterDataNode charDataNodeNew = Game.LevelData.GetCharacterDataNode(
                m_LvUpNodeList[m_iLvIndex].m_strID, m_LvUpNodeList[m_iLvIndex].m_iNowLV);

            for (int i = 0; i < m_LabelOldList.Count; i++)
            {
                int iOrder = m_LabelOldList[i].GetComponent<LabelData>().m_iIndex;
                float fValue = 0;
                
                switch (iOrder)
                {
                    case 0:
                        fValue = m_LvUpNodeList[m_iLvIndex].m_iOldLV;
                        break;

                    case 1:
                        fValue = charDataNodeOld.m_iHP;
                        break;

                    case 2:
                        fValue = charDataNodeOld.m_iMP;
                        break;

                    case 3:
                        fValue = charDataNodeOld.m_iAtk;
                        break;

                    case 4:
                        fValue = charDataNodeOld.m_iMAtk;
                        break;

                    case 5:
                        fValue = charDataNodeOld.m_iDef;
                        break;

                    case 6:
                        fValue = charDataNodeOld.m_iMDef;
                        break;

                    case 7:
                        fValue = charDataNodeOld.m_fCritRate;
                        break;
                }

                m_LabelOldList[i].Text = fValue.ToString();
            }

            for (int i = 0; i < m_LabelNewList.Count; i++)
            {
                int iOrder = m_LabelNewList[i].GetComponent<LabelData>().m_iIndex;
                float fValue = 0;

                switch (iOrder)
                {
                    case 0:
                        fValue = m_LvUpNodeList[m_iLvIndex].m_iNowLV;
                        break;

                    case 1:
                        fValue = charDataNodeNew.m_iHP;
                        break;

                    case 2:
                        fValue = charDataNodeNew.m_iMP;
                        break;

                    case 3:
                        fValue = charDataNodeNew.m_iAtk;
                        break;

                    case 4:
                        fValue = charDataNodeNew.m_iMAtk;
                        break;

                    case 5:
                        fValue = charDataNodeNew.m_iDef;
                        break;

                    case 6:
                        fValue = charDataNodeNew.m_iMDef;
                        break;

                    case 7:
                        fValue = charDataNodeNew.m_fCritRate;
                        break;
                }

                m_LabelNewList[i].Text = fValue.ToString();
            }
        }

        /// <summary>
        /// After the victory flash: swaps in the levelled character's image if needed, hides the
        /// victory, flash and lose images, and slides in the level-up panel with the level sound.
        /// </summary>
        public void PlayVictoryEffectEnd()
        {
            PlayCharacterImage();
            m_VictoryImageEffect.GameObject.SetActive(false);
            m_VictoryImage.GameObject.SetActive(false);
            m_LoseImage.GameObject.SetActive(false);
            
            m_LevelImage.GameObject.SetActive(true);
            m_LevelGroupBase.GameObject.SetActive(true);

            m_LevelGroupBase.GetComponent<TweenPosition>().Play();
            AudioSource audioSource = m_Group.GetComponent<AudioSource>();
            if (audioSource != null)
            {
                audioSource.clip = m_AudioClip_Level;
                audioSource.Play();
            }
        }

        /// <summary>
        /// 升等介面停止後
        /// </summary>
        public void PlayLevelGroupBaseEnd()
        {
            // Shows all eight stat rows and slides them in together; they stay visible through the
            // later characters' panels until PlayLevelUotEnd finishes the last node.
            AttrLabelVisible(true);

            AttrLabelTweenPlay();
        }

        private void AttrLabelVisible(bool bVisible)
        {
            m_LevelBase.GameObject.SetActive(bVisible);
            m_HpBase.GameObject.SetActive(bVisible);
            m_MpBase.GameObject.SetActive(bVisible);
            m_AtkBase.GameObject.SetActive(bVisible);
            m_MAtkBase.GameObject.SetActive(bVisible);
            m_DefBase.GameObject.SetActive(bVisible);
            m_MDefBase.GameObject.SetActive(bVisible);
            m_CritRateBase.GameObject.SetActive(bVisible);
        }

        private void AttrLabelTweenPlay()
        {
            m_LevelBase.GetComponent<TweenPosition>().Play();
            m_HpBase.GetComponent<TweenPosition>().Play();
            m_MpBase.GetComponent<TweenPosition>().Play();
            m_AtkBase.GetComponent<TweenPosition>().Play();
            m_MAtkBase.GetComponent<TweenPosition>().Play();
            m_DefBase.GetComponent<TweenPosition>().Play();
            m_MDefBase.GetComponent<TweenPosition>().Play();
            m_CritRateBase.GetComponent<TweenPosition>().Play();
        }

        /// <summary>
        /// Only when the node belongs to another character: loads that character's image at its
        /// pixel size and replays the slide-in from the start. For the character in use the current
        /// image stays.
        /// </summary>
        private void PlayCharacterImage()
        {
            if (!PlayerStatus.m_Instance.m_strUseCharID.Equals(m_LvUpNodeList[m_iLvIndex].m_strID))
            {
                Texture tex = Game.AssetBundle.Load("Illusion", "I" + m_LvUpNodeList[m_iLvIndex].m_strID) as Texture;
                if (tex != null)
                {
                    UITexture uiTex = m_CharacterImage.GetComponent<UITexture>();
                    uiTex.mainTexture = tex;
                    uiTex.width = tex.width;
                    uiTex.height = tex.height;
                }

                m_CharacterImage.GetComponent<TweenPosition>().ResetToBeginning();
                m_CharacterImage.GetComponent<TweenPosition>().Play();
            }
        }

        /// <summary>
        /// 等值出現後
        /// </summary>
        public void PlayLevelValueEnd()
        {
            // Holds the values for 1.5 s; Update then plays every LabelOutUse tween to move them
            // out.
            m_bWait = true;
            m_fWaitTime = Time.time;
        }

        /// <summary>
        /// Slides the character image back out by playing its tween in reverse.
        /// </summary>
        public void CharacterImageUot()
        {
            m_CharacterImage.GetComponent<TweenPosition>().Play(false);
        }

        /// <summary>
        /// Moves to the next level-up node, rewinding every stat row and out tween first so the
        /// same tweens can play again. With nodes C002, C001, the first call sets the index to 1
        /// and replays the panel for C001; the second sets it to 2, past the end, and leaves the
        /// level-up screens.
        /// </summary>
        public void PlayLevelUotEnd()
        {
            m_iLvIndex ++;
            m_LevelBase.GetComponent<TweenPosition>().ResetToBeginning();
            m_HpBase.GetComponent<TweenPosition>().ResetToBeginning();
            m_MpBase.GetComponent<TweenPosition>().ResetToBeginning();
            m_AtkBase.GetComponent<TweenPosition>().ResetToBeginning();
            m_MAtkBase.GetComponent<TweenPosition>().ResetToBeginning();
            m_DefBase.GetComponent<TweenPosition>().ResetToBeginning();
            m_MDefBase.GetComponent<TweenPosition>().ResetToBeginning();
            m_CritRateBase.GetComponent<TweenPosition>().ResetToBeginning();

            for (int i = 0; i < m_LabelOutUseList.Count; i++)
            {
                m_LabelOutUseList[i].ResetToBeginning();
            }

            if (m_iLvIndex >= m_LvUpNodeList.Count)
            {
                if ( GameGlobal.m_bInTower )
                {
                    PlayerStatus.m_Instance.SaveStageSchedule();
                    if ( TowerStatus.m_bDead )
                    {
                        ShowMsgGroup( true, 1 );
                    }
                    else if ( !TowerStatus.HasNextTowerStage() )
                    {
                        ShowMsgGroup( true, 1 );
                        if ( PlayerStatus.m_Instance.m_iTowerLevel > PlayerStatus.m_Instance.m_iTowerLv )
                        {
                            PlayerStatus.m_Instance.m_iTowerLv = PlayerStatus.m_Instance.m_iTowerLevel;
                        }
                        // 此次通關最高樓層歷程成就
                        if ( PlayerStatus.m_Instance.m_iTowerLevel == 108 )
                        {
                            PlayerStatus.m_Instance.GetAchievement( 1, 51 );
                        }
                    }
                    else
                    {
                        BreakHome();
                    }
                }
                else
                {
                    // Leaving level-ups on a normal stage: hides the stat rows, fades out the
                    // level title and opens the reward screen, as PlayLvUpOrRewardBox does when
                    // there was no level-up.
                    AttrLabelVisible(false);
                    m_RewardImage.GameObject.SetActive(true);
                    m_RewardBase1.GameObject.SetActive(true);
                    m_RewardBase2.GameObject.SetActive(true);
                    SetRewardBox();

                    m_bHideCharImage = true;
                    m_RewardImage.GetComponent<TweenAlpha>().Play();
                    m_LevelImage.GetComponent<TweenAlpha>().Play();
                    m_RewardBase1.GetComponent<TweenPosition>().Play();
                    m_RewardBase2.GetComponent<TweenPosition>().Play();

                    AudioSource audioSource = m_Group.GetComponent<AudioSource>();
                    if (audioSource != null)
                    {
                        audioSource.clip = m_AudioClip_Reward;
                        audioSource.Play();
                    }
                }
            }
            else
            {
                SetLabelValue();
                AttrLabelTweenPlay();
                PlayCharacterImage();
            }
        }

        /// <summary>
        /// Reward icons open tooltips only after SetBtnStatus clears m_bOpenEnd; type 0 is a stage
        /// item reward.
        /// </summary>
        private void ItemInteractiveImageOnClick(GameObject go)
        {
            if (m_bOpenEnd)
            {
                return;
            }

            ShowTooltip(go.GetComponent<ImageData>().m_iIndex, 0);
        }

        private void ItemImageOnClick(GameObject go)
        {
            if (m_bOpenEnd)
            {
                return;
            }

            ShowTooltip(go.GetComponent<ImageData>().m_iIndex, 1);
        }

        private void MapItemImageOnClick(GameObject go)
        {
            if (m_bOpenEnd)
            {
                return;
            }

            ShowTooltip(go.GetComponent<ImageData>().m_iIndex, 2);
        }

        /// <summary>
        /// 顯示道具Tip
        /// </summary>
        private void ShowTooltip(int iIndex, int iType)
        {
            // Resolves the item for a tooltip. Type 0 reads the stage item rewards, type 1 the
            // monster reward backpack nodes, keeping the node for its stat increases, and type 2
            // one of the three stage boxes, whose drop reward ID is used as an item ID. For type 2
            // an index other than 0 to 2 looks up box ID 0. Item type 4 gets the equipment
            // tooltip, anything else the item tooltip.
            ItemDataNode itemDataNode = null;
            BackpackNode backpackNode = null;

            if (iType == 0)
            {
                itemDataNode = Game.ItemData.GetItemDataNode(PlayerStatus.m_Instance.m_RewardItemNode[iIndex].m_iID);
            }
            else if (iType == 1)
            {
                itemDataNode = m_GetMonsterRewardList[iIndex].m_ItemDataNode;
                backpackNode = m_GetMonsterRewardList[iIndex];
            }
            else if (iType == 2)
            {
                int iBoxID = 0;
                if (iIndex == 0)
                {
                    iBoxID = PlayerStatus.m_Instance.m_StageScheduleNode.m_iTreasureBoxID1;
                }
                else if (iIndex == 1)
                {
                    iBoxID = PlayerStatus.m_Instance.m_StageScheduleNode.m_iTreasureBoxID2;
                }
                else if (iIndex == 2)
                {
                    iBoxID = PlayerStatus.m_Instance.m_StageScheduleNode.m_iTreasureBoxID3;
                }

                DropDataRateNode dropDataRateNode = Game.DropData.GetDropRateData(iBoxID);

                itemDataNode = Game.ItemData.GetItemDataNode(dropDataRateNode.m_iRewardID);
            }

            m_TooltipGroup.GameObject.SetActive(true);
            if (itemDataNode.m_iItemType == 4)
            {
                SetEquipData(iType, itemDataNode, backpackNode);
                m_EquipTip.GameObject.SetActive(true);
            }
            else
            {
                SetItemData(itemDataNode);
                m_ItemTip.GameObject.SetActive(true);
            }
        }

        /// <summary>
        /// 顯示道具資料
        /// </summary>
        private void SetItemData(ItemDataNode _ItemDataNode)
        {
            // Builds the tip by item type. Type 0 with use time 1 and use type 0 lists the item's
            // own stat values. Use time 2 reads the linked skill: use type 1 formats string
            // (15,31) with the values and cooldown; use type 2 picks (15,61) when the skill
            // changes HP or MP, else (15,105), with values, effect time and cooldown. Types 1 to 3
            // use fixed strings, and other combinations leave the tip empty.
            string itemTip = string.Empty;

            if (_ItemDataNode.m_iItemType == 0)
            {
                if (_ItemDataNode.m_iUseTime == 1)
                {
                    if (_ItemDataNode.m_iUseType == 0)
                    {
                        itemTip = Game.StringData.GetString(15, 29);
                        // The values are wrapped in colour markup that "[-]" closes.
                        itemTip += "[00FFFF] " + CheckAddValue(_ItemDataNode) + "[-]";
                    }
                }
                else if (_ItemDataNode.m_iUseTime == 2)
                {
                    SkillDataNode skillData = Game.SkillData.GetSkillDataNode(_ItemDataNode.m_iSkillID);
                    if (skillData == null)
                    {
                        // A missing skill returns before the name and tip labels are written, so
                        // they keep the previous tooltip's text.
                        Debug.LogError("抓不到技能資料 " + _ItemDataNode.m_iSkillID);
                        return;
                    }

                    string strAdd = string.Empty;
                    if (_ItemDataNode.m_iUseType == 1)
                    {
                        itemTip = Game.StringData.GetString(15, 31);

                        strAdd = "[00FFFF]" + CheckAddValue(skillData) + "[-]";

                        itemTip = string.Format(itemTip, strAdd, skillData.m_fCDTime);
                    }
                    else if (_ItemDataNode.m_iUseType == 2)
                    {
                        strAdd = "[00FFFF]" + CheckAddValue(skillData) + "[-]";
                        if (skillData.m_iHP != 0 || skillData.m_iMP != 0)
                        {
                            itemTip = Game.StringData.GetString(15, 61);
                        }
                        else
                        {
                            itemTip = Game.StringData.GetString(15, 105);
                        }
                        itemTip = string.Format(itemTip, strAdd, skillData.m_fEffectTime, skillData.m_fCDTime);
                    }

                }
            }
            else if (_ItemDataNode.m_iItemType == 1)
            {
                itemTip = Game.StringData.GetString(15, 33);
            }
            else if (_ItemDataNode.m_iItemType == 2)
            {
                itemTip = Game.StringData.GetString(15, 35);
            }
            else if (_ItemDataNode.m_iItemType == 3)
            {
                itemTip = Game.StringData.GetString(15, 37);
            }

            m_LabelItemName.Text = Game.ItemData.GetItemName(_ItemDataNode.m_iID);
            m_LabelItemTip.Text = itemTip;
        }

        /// <summary>
        /// 檢查是否有數值添加
        /// </summary>
        private string CheckAddValue(ItemDataNode _ItemDataNode)
        {
            // Concatenates a label string and a value for each non-zero stat, with no separators.
            // HP 50 and Def 10 give string (15,38) + "50" + string (15,40) + "10". Only crit gets
            // "%", and all-zero stats give an empty string.
            string strAdd = string.Empty;

            if (_ItemDataNode.m_iHp != 0)
            {
                strAdd += Game.StringData.GetString(15, 38) + _ItemDataNode.m_iHp.ToString();
            }
            if (_ItemDataNode.m_iMp != 0)
            {
                strAdd += Game.StringData.GetString(15, 41) + _ItemDataNode.m_iMp.ToString();
            }
            if (_ItemDataNode.m_iAtk != 0)
            {
                strAdd += Game.StringData.GetString(15, 39) + _ItemDataNode.m_iAtk.ToString();
            }
            if (_ItemDataNode.m_iMAtk != 0)
            {
                strAdd += Game.StringData.GetString(15, 42) + _ItemDataNode.m_iMAtk.ToString();
            }
            if (_ItemDataNode.m_iDef != 0)
            {
                strAdd += Game.StringData.GetString(15, 40) + _ItemDataNode.m_iDef.ToString();
            }
            if (_ItemDataNode.m_iMDef != 0)
            {
                strAdd += Game.StringData.GetString(15, 43) + _ItemDataNode.m_iMDef.ToString();
            }
            if (_ItemDataNode.m_fCrit != 0)
            {
                strAdd += Game.StringData.GetString(15, 44) + _ItemDataNode.m_fCrit.ToString() + "%";
            }
            //防禦    15,40
            //魔法防禦15,43
            //暴擊15,44
            return strAdd;
        }

        /// <summary>
        /// 檢查是否有數值添加
        /// </summary>
        private string CheckAddValue(SkillDataNode _SkillDataNode)
        {
            // Same scheme for a skill, except every stat after MP is a percentage followed by "%
            // ", so HP 50 and Atk 10 give (15,38) + "50" + (15,39) + "10% ".
            string strAdd = string.Empty;

            if (_SkillDataNode.m_iHP != 0)
            {
                strAdd += Game.StringData.GetString(15, 38) + _SkillDataNode.m_iHP.ToString();
            }
            if (_SkillDataNode.m_iMP != 0)
            {
                strAdd += Game.StringData.GetString(15, 41) + _SkillDataNode.m_iMP.ToString();
            }
            if (_SkillDataNode.m_iAtk != 0)
            {
                strAdd += Game.StringData.GetString(15, 39) + _SkillDataNode.m_iAtk.ToString() + "% ";
            }
            if (_SkillDataNode.m_iMAtk != 0)
            {
                strAdd += Game.StringData.GetString(15, 42) + _SkillDataNode.m_iMAtk.ToString() + "% ";
            }
            if (_SkillDataNode.m_iDef != 0)
            {
                strAdd += Game.StringData.GetString(15, 40) + _SkillDataNode.m_iDef.ToString() + "% ";
            }
            if (_SkillDataNode.m_iMDef != 0)
            {
                strAdd += Game.StringData.GetString(15, 43) + _SkillDataNode.m_iMDef.ToString() + "% ";
            }
            if (_SkillDataNode.m_fCritRate != 0)
            {
                strAdd += Game.StringData.GetString(15, 44) + _SkillDataNode.m_fCritRate.ToString() + "% ";
            }
            //防禦    15,40
            //魔法防禦15,43
            //暴擊15,44
            return strAdd;
        }

        /// <summary>
        /// 顯示裝備資料
        /// </summary>
        private void SetEquipData(int iType, ItemDataNode _ItemDataNode, BackpackNode _BackpackNode)
        {
            // Types 0 and 2 show the plain item data; type 1 uses the backpack node's own item
            // data plus its HP, MP, Def and MDef increases. A base Def of 10 with an increase of 5
            // shows "+15"; a zero value prints "0" and any other value gets a "+" prefix.
            int iIncreaseHP = 0;
            int iIncreaseMP = 0;
            int iIncreaseDef = 0;
            int iIncreaseMDef = 0;

            ItemDataNode selectItemData;

            if (iType == 0 || iType == 2)
            {
                iIncreaseHP = 0;
                iIncreaseMP = 0;
                iIncreaseDef = 0;
                iIncreaseMDef = 0;
                selectItemData = _ItemDataNode;
            }
            else
            {
                iIncreaseHP = _BackpackNode.m_iIncreaseHP;
                iIncreaseMP = _BackpackNode.m_iIncreaseMP;
                iIncreaseDef = _BackpackNode.m_iIncreaseDef;
                iIncreaseMDef = _BackpackNode.m_iIncreaseMDef;
                selectItemData = _BackpackNode.m_ItemDataNode;
            }

            string strSkill = string.Empty;

            m_LabelEquipName.Text = selectItemData.m_strName;

            for (int i = 0; i < m_LblAttributesList.Count; i++)
            {
                int iValue = 0;
                int iOrder = m_LblAttributesList[i].GetComponent<LabelData>().m_iIndex;

                if (iOrder == 0)
                {
                    iValue = selectItemData.m_iHp + iIncreaseHP;
                }
                else if (iOrder == 1)
                {
                    iValue = selectItemData.m_iMp + iIncreaseMP;
                }
                else if (iOrder == 2)
                {
                    iValue = selectItemData.m_iDef + iIncreaseDef;
                }
                else if (iOrder == 3)
                {
                    iValue = selectItemData.m_iMDef + iIncreaseMDef;
                }

                if (iValue == 0)
                {
                    m_LblAttributesList[i].Text = iValue.ToString();
                }
                else
                {
                    m_LblAttributesList[i].Text = "+" + iValue.ToString();
                }
            }
            // A non-zero special reads string 128 plus the special, e.g. special 4 reads (15,132).
            // Specials 1, 4 and 5 format one value from m_SpecialValueList, 7 and 8 two, and any
            // other code is shown unformatted. Without a special, string (15,70) is shown and the
            // label's active state is left as it was.
            int iSpecial = selectItemData.m_iSpecial;

             
            if (iSpecial != 0)
            {
                
                switch (iSpecial)
                {
                    
                    case 1:
                        strSkill = Game.StringData.GetString(15, 128 + iSpecial);
                        strSkill = string.Format(strSkill, selectItemData.m_SpecialValueList[0]);
                        break;

                   
                    case 4:
                        strSkill = Game.StringData.GetString(15, 128 + iSpecial);
                        strSkill = string.Format(strSkill, selectItemData.m_SpecialValueList[0]);
                        break;
                    case 5:
                        strSkill = Game.StringData.GetString(15, 128 + iSpecial);
                        strSkill = string.Format(strSkill, selectItemData.m_SpecialValueList[0]);

                        break;
                    case 7:
                        strSkill = Game.StringData.GetString(15, 128 + iSpecial);
                        strSkill = string.Format(strSkill, selectItemData.m_SpecialValueList[0], selectItemData.m_SpecialValueList[1]);
                        break;
                    case 8:
                        strSkill = Game.StringData.GetString(15, 128 + iSpecial);
                        strSkill = string.Format(strSkill, selectItemData.m_SpecialValueList[0], selectItemData.m_SpecialValueList[1]);
                        break;
                    default:
                        strSkill = Game.StringData.GetString(15, 128 + iSpecial);
                        break;
                }
                m_LabelSkill.Text = strSkill;
                m_LabelSkill.GameObject.SetActive(true);
            }
            else
            {
                strSkill = Game.StringData.GetString(15, 70);
            }
            m_LabelSkill.Text = strSkill;
        }

        /// <summary>
        /// 增加戰利品
        /// </summary>
        public void AddRewardBackpackNode(BackpackNode _BackpackNode)
        {
            // Appends in call order; ShowTooltip type 1 reads the node at the clicked icon's
            // index. SetRewardBox clears the list before setting up the monster boxes, so only
            // nodes added after that clear remain.
            m_GetMonsterRewardList.Add(_BackpackNode);
        }

        private void ItemTipBaseOnClick(GameObject go)
        {
            // Ignores multi-touch taps; otherwise closes both tooltip kinds together with their
            // group.
            if (Input.touchCount > 1)
            {
                return;
            }
            m_TooltipGroup.GameObject.SetActive(false);
            m_EquipTip.GameObject.SetActive(false);
            m_ItemTip.GameObject.SetActive(false);
        }

        /// <summary>
        /// 教設定獎勵寶箱
        /// </summary>
        private void SetRewardBox()
        {
            // Lays out the reward screen and pays what is new, all before any box opens. It blocks
            // tooltips, shows the stage item rewards (up to ten), sets up and pays each monster
            // box (up to seven), then handles the three stage boxes, queuing the new ones for
            // PlayMapReward.
            m_bOpenEnd = true;
            for (int i = 0; i < PlayerStatus.m_Instance.m_RewardItemNode.Count; i++)
            {
                m_ItemInteractiveImageList[i].GameObject.SetActive(true);
                
                ItemDataNode itemDataNode = Game.ItemData.GetItemDataNode(PlayerStatus.m_Instance.m_RewardItemNode[i].m_iID);
                
                Texture tex = Game.AssetBundle.Load("Item", itemDataNode.m_strIConID) as Texture;
                if (tex != null)
                {
                    m_ItemInteractiveImageList[i].GetComponent<UITexture>().mainTexture = tex;
                }
                m_LabelInteractiveCountList[i].Text = PlayerStatus.m_Instance.m_RewardItemNode[i].m_iAmount.ToString();
            }

            m_GetMonsterRewardList.Clear();
            // The monster box count sets how many slots PlayReward opens; more than seven would
            // index past the prefilled slots.
            m_iAmount = PlayerStatus.m_Instance.m_MonsterTreasureBoxList.Count;
            for (int i = 0; i < m_iAmount; i++)
            {
                m_BoxImageList[i].GameObject.SetActive(true);
                string _strIconId = "TreasureBox" +PlayerStatus.m_Instance.m_MonsterTreasureBoxList[i].m_iType.ToString();
                m_BoxImageList[i].SpriteName = _strIconId;
                SetMonsterReward(i);
            }

            m_MapRewardIndexList.Clear();
            //（關卡資料）
            StageScheduleNode stageScheduleNode = PlayerStatus.m_Instance.GetStageData(PlayerStatus.m_Instance.m_StageScheduleNode.m_iStageID);
            for (int i = 0; i < 3; i++)
            {
                int iBoxIDTemp = 0;
                int iBoxID = 0;
                int iAmountTemp = 0;
                if (i == 0)
                {
                    iBoxIDTemp = PlayerStatus.m_Instance.m_StageScheduleNode.m_iTreasureBoxID1;
                    iBoxID = stageScheduleNode.m_iTreasureBoxID1;
                    iAmountTemp = stageScheduleNode.m_iAmount1;
                }
                else if (i == 1)
                {
                    iBoxIDTemp = PlayerStatus.m_Instance.m_StageScheduleNode.m_iTreasureBoxID2;
                    iBoxID = stageScheduleNode.m_iTreasureBoxID2;
                    iAmountTemp = stageScheduleNode.m_iAmount2;
                }
                else if (i == 2)
                {
                    iBoxIDTemp = PlayerStatus.m_Instance.m_StageScheduleNode.m_iTreasureBoxID3;
                    iBoxID = stageScheduleNode.m_iTreasureBoxID3;
                    iAmountTemp = stageScheduleNode.m_iAmount3;
                }

                if (iBoxIDTemp == 0)
                {
                    continue;
                }

                DropDataRateNode dropDataRateNode = Game.DropData.GetDropRateData(iBoxIDTemp);
                ItemDataNode itemDataNode = null;
                string strIconId = string.Empty;

                // Reward IDs 1 to 4 use fixed icon names; any other ID is an item ID whose own
                // icon is used.
                if (dropDataRateNode.m_iRewardID == 1)
                {
                    strIconId = "item100";
                }
                else if (dropDataRateNode.m_iRewardID == 2)
                {
                    strIconId = "item020";
                }
                else if (dropDataRateNode.m_iRewardID == 3)
                {
                    strIconId = "item030";
                }
                else if (dropDataRateNode.m_iRewardID == 4)
                {
                    strIconId = "item030";
                }
                else
                {
                    itemDataNode = Game.ItemData.GetItemDataNode(dropDataRateNode.m_iRewardID);
                    if (itemDataNode == null)
                    {
                        Debug.LogError("抓不到道具資料 " + dropDataRateNode.m_iRewardID);
                    }
                    else
                    {
                        strIconId = itemDataNode.m_strIConID;
                    }
                }

                Texture tex = Game.AssetBundle.Load("Item", strIconId) as Texture;
                if (tex != null)
                {
                    m_MapItemImageList[i].GetComponent<UITexture>().mainTexture = tex;
                }
                else
                {
                    Debug.LogError("抓不到道具圖 " + strIconId);
                }

                // A zero in the saved record marks the box as new: it is shown closed and queued
                // for opening, the item is paid, and the record takes this run's box ID and amount
                // so a later clearing shows the slot as held. Only item rewards are paid and
                // recorded; for reward IDs 1 to 4 itemDataNode stays null and neither happens.
                if (iBoxID == 0)
                {
                    m_MapItemImageList[i].GameObject.SetActive(false);
                    m_MapBoxImageList[i].GameObject.SetActive(true);
                    m_MapRewardIndexList.Add(i);

                    if (itemDataNode != null)
                    {
                        if (itemDataNode.m_iItemType == 4)
                        {
                            PlayerStatus.m_Instance.AddEquip(0, itemDataNode.m_iID, false);
                        }
                        else
                        {
                            PlayerStatus.m_Instance.AddItem(itemDataNode.m_iID, dropDataRateNode.m_iAmount, false);
                        }
                        if (i == 0)
                        {
                            stageScheduleNode.m_iTreasureBoxID1 = PlayerStatus.m_Instance.m_StageScheduleNode.m_iTreasureBoxID1;
                            stageScheduleNode.m_iAmount1 = dropDataRateNode.m_iAmount;
                        }
                        else if (i == 1)
                        {
                            stageScheduleNode.m_iTreasureBoxID2 = PlayerStatus.m_Instance.m_StageScheduleNode.m_iTreasureBoxID2;
                            stageScheduleNode.m_iAmount2 = dropDataRateNode.m_iAmount;
                        }
                        else if (i == 2)
                        {
                            stageScheduleNode.m_iTreasureBoxID3 = PlayerStatus.m_Instance.m_StageScheduleNode.m_iTreasureBoxID3;
                            stageScheduleNode.m_iAmount3 = dropDataRateNode.m_iAmount;
                        }

                    }
                    m_LabelMapCountList[i].Text = dropDataRateNode.m_iAmount.ToString();
                }
                else
                {
                    // Already held: shown open at full scale with its GetImage marker and the
                    // amount from the saved record; nothing is paid.
                    m_MapItemImageList[i].GameObject.SetActive(true);
                    m_MapBoxImageList[i].GameObject.SetActive(false);
                    m_GetImageList[i].GameObject.SetActive(true);
                    m_MapItemImageList[i].GameObject.transform.localScale = Vector3.one;

                    m_LabelMapCountList[i].Text = iAmountTemp.ToString();
                }
            }

        }

        public void PlayRewardBase2End()
        {
            // Gives the reward panels 0.5 s before Update enables skipping and opens the first
            // box.
            m_bWait4 = true;
            m_fWaitTime4 = Time.time;
        }

        /// <summary>
        /// Steps through the opening sequence: monster boxes one per call until m_iRewardIndex
        /// reaches m_iAmount, then the queued map boxes, then the buttons. Two monster boxes and
        /// queued map slots 0 and 2 open monster 0, monster 1, map 0, map 2, then SetBtnStatus
        /// runs; with no boxes at all the buttons appear at once.
        /// </summary>
        public void PlayReward()
        {
            if (m_bSkip)
            {
                return;
            }

            if (m_iRewardIndex >= m_iAmount)
            {
                if (m_MapRewardIndexList.Count == 0)
                {
                    SetBtnStatus();
                }
                else
                {
                    m_iMapRewardIndex = 0;

                    PlayMapReward();
                }
            }
            else
            {
                m_BoxImageList[m_iRewardIndex].GetComponent<TweenScale>().Play();
            }
        }

        /// <summary>
        /// 設置戰利品
        /// </summary>
        private void SetMonsterReward(int iIndex)
        {
            // Pays one monster box and fills its icon and count. Money (reward ID 2) is added
            // without the money bonus; IDs 1, 3 and 4 only pick an icon here; other IDs are items,
            // equipment counted as 1 and added through AddEquip, anything else added with the drop
            // amount. A missing item is logged and leaves the icon name empty.
            DropDataRateNode dropDataRateNode = Game.DropData.GetDropRateData(
                PlayerStatus.m_Instance.m_MonsterTreasureBoxList[iIndex].m_iBoxID);

            int iAmount = dropDataRateNode.m_iAmount;

            string strIconId = string.Empty;

            if (dropDataRateNode.m_iRewardID == 1)
            {
                strIconId = "item100";
            }
            else if (dropDataRateNode.m_iRewardID == 2)
            {
                strIconId = "item020";
                PlayerStatus.m_Instance.AddMoney(dropDataRateNode.m_iAmount);
            }
            else if (dropDataRateNode.m_iRewardID == 3)
            {
                strIconId = "item030";
            }
            else if (dropDataRateNode.m_iRewardID == 4)
            {
                strIconId = "item030";
            }
            else
            {
                ItemDataNode itemDataNode = Game.ItemData.GetItemDataNode(dropDataRateNode.m_iRewardID);
                if (itemDataNode == null)
                {
                    Debug.LogError("抓不到道具資料 " + dropDataRateNode.m_iRewardID);
                }
                else
                {
                    strIconId = itemDataNode.m_strIConID;

                    if (itemDataNode.m_iItemType == 4)
                    {
                        iAmount = 1;
                        PlayerStatus.m_Instance.AddEquip(1, itemDataNode.m_iID, true);
                    }
                    else
                    {
                        PlayerStatus.m_Instance.AddItem(itemDataNode.m_iID, dropDataRateNode.m_iAmount, true);
                    }
                }
            }

            Texture tex = Game.AssetBundle.Load("Item", strIconId) as Texture;
            if (tex != null)
            {
                m_ItemImageList[iIndex].GetComponent<UITexture>().mainTexture = tex;
            }
            else
            {
                Debug.LogError("抓不到道具圖 " + strIconId);
            }

            m_LabelCountList[iIndex].Text = iAmount.ToString();
        }

        /// <summary>
        /// 一般獎勵播完
        /// </summary>
        public void PlayRewardEnd()
        {
            // Swaps the box at m_iRewardIndex for its item and starts the item pop and light
            // burst; PlayLightEffectEnd then advances the index.
            m_BoxImageList[m_iRewardIndex].GameObject.SetActive(false);
            m_ItemImageList[m_iRewardIndex].GameObject.SetActive(true);
            m_LightEffectList[m_iRewardIndex].GameObject.SetActive(true);

            m_ItemImageList[m_iRewardIndex].GetComponent<TweenScale>().Play();
            m_LightEffectList[m_iRewardIndex].GetComponent<TweenScale>().Play();
            m_LightEffectList[m_iRewardIndex].GetComponent<TweenAlpha>().Play();
            m_LightEffectList[m_iRewardIndex].GetComponent<TweenRotation>().Play();
        }

        public void PlayLightEffectEnd()
        {
            // Advances only after the burst, so boxes open strictly one after another.
            m_iRewardIndex ++;
            PlayReward();
        }

        /// <summary>
        /// 播放關卡寶箱
        /// </summary>
        private void PlayMapReward()
        {
            // Works like PlayReward for the queued map boxes; m_iMapRewardIndex points into
            // m_MapRewardIndexList rather than at a slot.
            if (m_bSkip)
            {
                return;
            }

            if (m_iMapRewardIndex >= m_MapRewardIndexList.Count)
            {
                SetBtnStatus();
            }
            else
            {
                m_MapBoxImageList[m_MapRewardIndexList[m_iMapRewardIndex]].GetComponent<TweenScale>().Play();
            }
        }

        public void PlayMapRewardEnd()
        {
            // Turns the queue position into the slot, e.g. position 1 in the queue [0, 2] is slot
            // 2.
            int index = m_MapRewardIndexList[m_iMapRewardIndex];

            m_MapBoxImageList[index].GameObject.SetActive(false);
            m_MapItemImageList[index].GameObject.SetActive(true);
            m_MapLightEffectList[index].GameObject.SetActive(true);

            m_MapItemImageList[index].GetComponent<TweenScale>().Play();
            m_MapLightEffectList[index].GetComponent<TweenScale>().Play();
            m_MapLightEffectList[index].GetComponent<TweenRotation>().Play();
            m_MapLightEffectList[index].GetComponent<TweenAlpha>().Play();
        }

        public void PlayMapLightEffectEnd()
        {
            m_iMapRewardIndex ++;
            PlayMapReward();
        }

        private void SetBtnStatus()
        {
            // Ends the reward sequence: tooltips become available, then the buttons are chosen and
            // slid in. With a newbie ID pending only BtnReturn2 shows, that ID is marked done in
            // PlayerPrefs and tracked, and the next one is stored under "Newbie". Otherwise
            // m_iStageIndex 2 also shows only BtnReturn2; in other cases Return and Next show
            // unless the next stage is of type 1 and CheckFrontStage rejects its prerequisite.
            m_bOpenEnd = false;
            if (PlayerStatus.m_Instance.m_strPlayNewbie != string.Empty)
            {
                m_BtnReturn.GameObject.SetActive(false);
                m_BtnReturn2.GameObject.SetActive(true);
                m_BtnNext.GameObject.SetActive(false);

                PlayerPrefs.SetInt(PlayerStatus.m_Instance.m_strPlayNewbie, 1);
                Game.TrackManager.UpdateNewbieEvent(PlayerStatus.m_Instance.m_strPlayNewbie);
                PlayerStatus.m_Instance.m_strPlayNewbie = Game.NewbieCommand.GetNextNewbieID();
                PlayerPrefs.SetString("Newbie", PlayerStatus.m_Instance.m_strPlayNewbie);
            }
            else
            {
                if (GameGlobal.m_iStageIndex == 2)
                {
                    SetBtnVisible(false);
                }
                else
                {
                    // Reads the stage with the next ID, the one BtnNext would load.
                    StageDataNode stageDataNode = Game.StageData.GetStageDataNode(GameGlobal.m_iStageID + 1);
                    if (stageDataNode.m_iStageType == 1)
                    {
                        if (PlayerStatus.m_Instance.CheckFrontStage(stageDataNode.m_iStageFront))
                        {
                            SetBtnVisible(true);
                        }
                        else
                        {
                            SetBtnVisible(false);
                        }
                    }
                    else
                    {
                        SetBtnVisible(true);
                    }
                }

            }

            m_BtnGroup.GameObject.SetActive(true);
            m_BtnGroup.GetComponent<TweenPosition>().Play();
        }

        /// <summary>
        /// Return and Next appear together, and BtnReturn2 takes their place whenever they are
        /// hidden.
        /// </summary>
        private void SetBtnVisible(bool bVisible)
        {
            m_BtnReturn.GameObject.SetActive(bVisible);
            m_BtnReturn2.GameObject.SetActive(!bVisible);
            m_BtnNext.GameObject.SetActive(bVisible);
        }

        /// <summary>
        /// Ignores multi-touch and any press before m_bCanChange. Press down shows the pressed
        /// sprite; release clears stage state, refills HP and MP, loads the data of the following
        /// stage and starts its battle and the loading screen.
        /// </summary>
        private void BtnNextOnPress( GameObject go, bool bState )
        {
            if ( Input.touchCount > 1 )
                return;
            if (!m_bCanChange)
            {
                return;
            }

            if (bState)
            {
                m_BtnNextDown.GameObject.SetActive(true);
            }
            else
            {
                m_BtnNextDown.GameObject.SetActive(false);
                // Index and ID both step by one, so the stage loaded is the one whose ID follows
                // the current one.
                GameGlobal.m_iStageIndex++;
                GameGlobal.m_iStageID++;
                PlayerStatus.m_Instance.ClearInStage();
                GameGlobal.m_bUncontrollable = false;
                PlayerStatus.m_Instance.SetMaxHp(true);
                PlayerStatus.m_Instance.SetMaxMp(true);
                GameGlobal.m_bBoss = false;
                GameGlobal.m_bWin = false;
                PlayerStatus.m_Instance.GetPlayStageData(GameGlobal.m_iStageID);
                PlayerStatus.m_Instance.CheckEquipAbility();
                StageDataNode stageDataNode = Game.StageData.GetStageDataNode(GameGlobal.m_iStageID);
                PlayerStatus.m_Instance.SetStageMilieu();
                
                GameGlobal.OnStartBattle();
                // 在此新增 此次換場 到達關卡 成就
                PlayerStatus.m_Instance.OpenAchievementByStage();

                Game.UI.Get<UILoading>().show(stageDataNode.m_strSceneID);
            }
        }

        /// <summary>
        /// Same guards as BtnNext; release goes home through BreakHome.
        /// </summary>
        private void BtnReturnOnPress(GameObject go, bool bState)
        {
            if (Input.touchCount > 1)
                return;
            if (!m_bCanChange)
            {
                return;
            }

            if (bState)
            {
                m_BtnReturnDown.GameObject.SetActive(true);
            }
            else
            {
                m_BtnReturnDown.GameObject.SetActive(false);
                BreakHome();
            }
        }

        /// <summary>
        /// Same guards as the other stage buttons. On release m_bShuttleStage is cleared and leads
        /// to stage 300, since GotoNextStage(299) adds one; m_bLastStage leads to stage 8888;
        /// otherwise the player goes home.
        /// </summary>
        private void m_BtnReturn2OnPress(GameObject go, bool bState)
        {
            if (Input.touchCount > 1)
                return;
            if (!m_bCanChange)
            {
                return;
            }

            if (bState)
            {
                m_BtnReturnDown2.GameObject.SetActive(true);
            }
            else
            {
                m_BtnReturnDown2.GameObject.SetActive(false);
                if (m_bShuttleStage)
                {
                    m_bShuttleStage = false;
                    GotoNextStage(299);
                }
                else if (!m_bLastStage)
                {
                    BreakHome();
                }
                else
                {
                    GotoNextStage(8887);
                }
            }
        }

        /// <summary>
        /// Type 0 shows Return and Next with Return moved to x = -156; type 1 shows only Return,
        /// centred at x = 0. The pressed sprite moves with its button so the highlight lines up,
        /// and the repositioning happens even when the group is hidden.
        /// </summary>
        private void ShowMsgGroup(bool bActive, int iType)
        {
            m_MsgGroup.GameObject.SetActive(bActive);
            if (iType == 0)
            {
                m_BtnMsgReturn.GameObject.SetActive(true);
                m_BtnMsgNext.GameObject.SetActive(true);

                
                Vector3 pos = m_BtnMsgReturn.GameObject.transform.localPosition;

                Vector3 newPos = new Vector3(-156, pos.y, pos.z);

                m_BtnMsgReturn.GameObject.transform.localPosition = newPos;
                m_BtnMsgReturnDown.GameObject.transform.localPosition = newPos;

                
            }
            else if (iType == 1)
            {
                m_BtnMsgReturn.GameObject.SetActive(true);
                m_BtnMsgNext.GameObject.SetActive(false);

                Vector3 pos = m_BtnMsgReturn.GameObject.transform.localPosition;

                Vector3 newPos = new Vector3(0, pos.y, pos.z);

                m_BtnMsgReturn.GameObject.transform.localPosition = newPos;
                m_BtnMsgReturnDown.GameObject.transform.localPosition = newPos;
            }
        }

        /// <summary>
        /// Closes the message and continues the tower: alive with a next stage, it loads the
        /// following stage ID through GotoNextStage. Dead or at the end, a non-zero first stage ID
        /// restarts the tower there, clearing the hero's death flags and resetting stage state and
        /// TowerStatus.
        /// </summary>
        private void BtnMsgNextOnPress(GameObject go, bool bState)
        {
            if (Input.touchCount > 1)
                return;
            if (bState)
            {
                m_BtnMsgNextDown.GameObject.SetActive(true);
            }
            else
            {
                ShowMsgGroup(false, 0);
                m_BtnMsgNextDown.GameObject.SetActive(false);
                if (TowerStatus.m_bDead || !TowerStatus.HasNextTowerStage())
                {
                    // With a zero m_iFirstStageID there is no restart target, and the player goes
                    // home.
                    if (TowerStatus.m_iFirstStageID != 0)
                    {
                        GameGlobal.OnEndBattle(false);
                        GameGlobal.m_iStageID = TowerStatus.m_iFirstStageID;

                        if ( TowerStatus.m_bDead )
                        {
                            if ( PlayerStatus.m_Instance.m_goPlayer != null )
                            {
                                HeroControl heroControl = PlayerStatus.m_Instance.m_goPlayer.GetComponent<HeroControl>();
                                if ( heroControl != null )
                                    heroControl.m_bKoDownAndDead = false;
                            }

                            GameGlobal.m_bPlayerDead = false;
                        }

                        TowerControl.m_Instance.BreakHome();

                        PlayerStatus.m_Instance.ClearInStage();
                        GameGlobal.m_bUncontrollable = false;
                        GameGlobal.m_bBoss = false;
                        GameGlobal.m_bWin = false;

                        PlayerStatus.m_Instance.GetPlayStageData( GameGlobal.m_iStageID );
                        PlayerStatus.m_Instance.CheckEquipAbility();
                        StageDataNode stageDataNode = Game.StageData.GetStageDataNode( GameGlobal.m_iStageID );   
                        PlayerStatus.m_Instance.SetStageMilieu();

                        GameGlobal.OnStartBattle();
                        GameGlobal.m_bInTower = true;
                        TowerStatus.Init();
                        Game.UI.Get<UILoading>().show( stageDataNode.m_strSceneID );
                    }
                    else
                    {
                        BreakHome();
                    }
                }
                else
                {
                    GotoNextStage(GameGlobal.m_iStageID);
                }
            }
        }

        /// <summary>
        /// Ends the battle, then either goes home at once (dead or no next stage) or, when stopping
        /// mid-tower, commits the banked experience through CheckLvUp and lets PlayLvUpOrRewardBox
        /// show any level-ups before going home.
        /// </summary>
        private void BtnMsgReturnOnPress(GameObject go, bool bState)
        {
            if (Input.touchCount > 1)
                return;
            if (bState)
            {
                m_BtnMsgReturnDown.GameObject.SetActive(true);
            }
            else
            {
                ShowMsgGroup(false, 1);
                m_BtnMsgReturnDown.GameObject.SetActive(false);
                GameGlobal.OnEndBattle(false);
                if (TowerStatus.m_bDead || !TowerStatus.HasNextTowerStage())
                {
                    BreakHome();
                }
                else
                {
                    GameGlobal.m_iStageIndex = 2;

                    m_bHaveLvUp = CheckLvUp();

                    PlayLvUpOrRewardBox();
                }
            }
        }

        /// <summary>
        /// Resets the stage globals to 0, refills HP and MP, clears stage state and loads scene
        /// "ST000" with the map flag set, then hides this layer. In a tower it also clears the
        /// hero's death flags after a death and calls TowerControl.BreakHome.
        /// </summary>
        public void BreakHome()
        {
            PlayerStatus.m_Instance.m_strOpenUIName = string.Empty;
            GameGlobal.m_iStageIndex = 0;
            GameGlobal.m_iStageID = 0;
            GameGlobal.m_iChapterID = 0 ;
            PlayerStatus.m_Instance.SetMaxHp(true);
            PlayerStatus.m_Instance.SetMaxMp(true);
            PlayerStatus.m_Instance.m_bCantLsee = true;
            PlayerStatus.m_Instance.ClearInStage();
            m_BtnReturnDown2.GameObject.SetActive(false);
            GameGlobal.m_bMap = true;
            GameGlobal.m_bBoss = false;
            Game.UI.Get<UILoading>().show("ST000");
            m_Group.GameObject.SetActive(false);
            if (GameGlobal.m_bInTower)
            {
                if (TowerStatus.m_bDead)
                {
                    if (PlayerStatus.m_Instance.m_goPlayer != null)
                    {
                        HeroControl heroControl = PlayerStatus.m_Instance.m_goPlayer.GetComponent<HeroControl>();
                        if (heroControl != null)
                        {
                            heroControl.m_bKoDownAndDead = false;
                        }
                        
                        
                    }
                    GameGlobal.OnEndBattle(false);
 
                    GameGlobal.m_bPlayerDead = false;
                }

                TowerControl.m_Instance.BreakHome();
            }
        }

        /// <summary>
        /// Loads the stage whose ID is one above the argument, e.g. GotoNextStage(51) loads 52,
        /// saving tower data first when in a tower. Unlike BtnNext it leaves m_iStageIndex, HP and
        /// MP as they are.
        /// </summary>
        private void GotoNextStage(int iStageID)
        {
            GameGlobal.OnEndBattle(false);
            if (GameGlobal.m_bInTower)
            {
                TowerStatus.SaveData();
            }
            GameGlobal.m_iStageID = iStageID + 1;
            
            PlayerStatus.m_Instance.ClearInStage();
            GameGlobal.m_bUncontrollable = false;

            GameGlobal.m_bBoss = false;
            GameGlobal.m_bWin = false;
            PlayerStatus.m_Instance.GetPlayStageData(GameGlobal.m_iStageID);
            PlayerStatus.m_Instance.CheckEquipAbility();

            StageDataNode stageDataNode = Game.StageData.GetStageDataNode(GameGlobal.m_iStageID);
            PlayerStatus.m_Instance.SetStageMilieu();

            GameGlobal.OnStartBattle();
            Game.UI.Get<UILoading>().show(stageDataNode.m_strSceneID);
        }

        /// <summary>
        /// Starts the save coroutine, which in turn unlocks the stage buttons, and grants
        /// achievement (3, 81) when m_bLastStage is set.
        /// </summary>
        public void SetReward()
        {
            StartCoroutine(SaveData());


            if (m_bLastStage)
            {
                PlayerStatus.m_Instance.GetAchievement(3, 81);
            }
        }

        /// <summary>
        /// Saves the schedule, yields one frame and only then sets m_bCanChange, so the buttons
        /// never act before the save call has returned and a frame has passed.
        /// </summary>
        private IEnumerator SaveData()
        {
            PlayerStatus.m_Instance.SaveStageSchedule();
            yield return null;

            m_bCanChange = true;
        }

        /// <summary>
        /// Clears the Texture of the image controls, including every item icon slot, when the layer
        /// is destroyed; an unassigned control or slot here throws NullReferenceException.
        /// </summary>
        private void OnDestroy()
        {
            m_CharacterImage.Texture = null;
            m_IllusionBase.Texture = null;
            m_IllusionImage.Texture = null;
            m_LevelImage.Texture = null;
            m_VictoryImage.Texture = null;
            m_VictoryImageEffect.Texture = null;

            m_RewardImage.Texture = null;
            for (int i = 0; i < m_ItemInteractiveImageList.Count; i++)
            {
                m_ItemInteractiveImageList[i].Texture = null;
            }

            for (int i = 0; i < m_ItemImageList.Count; i++)
            {
                m_ItemImageList[i].Texture = null;
            }

            for (int i = 0; i < m_MapItemImageList.Count; i++)
            {
                m_MapItemImageList[i].Texture = null;
            }
        }

        /// <summary>
        /// Polls the delay flags every frame against Time.time; several can run at once, and each
        /// fires once, lowering its flag before acting.
        /// </summary>
        private void Update()
        {
            //等値出現
            if (m_bWait)
            {
                // 1.5 s hold of the level-up values before they slide out.
                float fLerpTime = 1.5f;

                if (Time.time - m_fWaitTime >= fLerpTime)
                {
                    m_bWait = false;

                    for (int i = 0; i < m_LabelOutUseList.Count; i++)
                    {
                        m_LabelOutUseList[i].Play();
                    }
                }
            }

            //幻化
            if (m_bWait2)
            {
                // 2.5 s hold of the illusion panel before it reverses; clearing m_bFrist makes the
                // next PlayIllusionEnd close the panel.
                float fLerpTime = 2.5f;

                if (Time.time - m_fWaitTime2 >= fLerpTime)
                {
                    m_bFrist = false;
                    m_bWait2 = false;
                    m_IllusionBase.GetComponent<TweenPosition>().Play(false);
                    m_IllusionImage.GetComponent<TweenPosition>().Play(false);
                }
            }
            //結算通關

            if (m_bWait3)
            {
                // 1.7 s hold of the experience panel before the special boxes, experience bases,
                // money and group slide out.
                float fLerpTime = 1.7f;

                if (Time.time - m_fWaitTime3 >= fLerpTime)
                {
                    m_bWait3 = false;
                    m_SpecialBoxOutUse.GetComponent<TweenPosition>().Play();
                    for (int i = 0; i < m_ExpBaseOutUseList.Count; i++)
                    {
                        m_ExpBaseOutUseList[i].Play();
                    }
                    m_MoneyBaseOutUse.GetComponent<TweenPosition>().Play();
                    m_ExpGroupOutUse.GetComponent<TweenPosition>().Play();
                }
            }

            //展示獎勵結束
            if (m_bWait4)
            {
                // 0.5 s after the reward panels arrive, skipping becomes possible and the first
                // box opens.
                float fLerpTime = 0.5f;

                if (Time.time - m_fWaitTime4 >= fLerpTime)
                {
                    m_bWait4 = false;

                    m_bCanEnd = true;

                    PlayReward();
                }
            }

            //接收獎勵
            if (m_bWait5)
            {
                // 0.5 s after the last special box appears, collection of the boxes starts.
                float fLerpTime = 0.5f;

                if (Time.time - m_fWaitTime5 >= fLerpTime)
                {
                    m_bWait5 = false;

                    SetSpecialReward();
                }
            }

            //展示影片
            if (m_bWait6)
            {
                // Once m_bWait6 is raised, after 0.5 s it plays "Video.mp4" full screen on black
                // with minimal controls and hides this layer.
                float fLerpTime = 0.5f;

                if (Time.time - m_fWaitTime6 >= fLerpTime)
                {
                    m_bWait6 = false;
                    PlayVideoControl.Play("Video.mp4", Color.black, FullScreenMovieControlMode.Minimal);
                    m_Group.GameObject.SetActive(false);
                }
            }

        }
    }
}
