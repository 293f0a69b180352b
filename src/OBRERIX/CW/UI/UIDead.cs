/*
 * Runs the player death screen. Show either sends a tower run to the clearing screen, or opens the
 * death panel with the current character, a death voice and a 9-second countdown. Update counts
 * that label down once per second with a sound and tween, and at zero plays a sprite animation,
 * then leaves the stage through BreakMap. The revive button opens a tooltip whose cost grows with
 * the death count. Yes pays the cost and revives the player, while No and Ok close the tooltip.
 * The countdown pauses while the tooltip is open, because Update skips that state, and it resumes
 * from the number still shown on the label. m_LabelNum.Text holds the countdown state, together
 * with m_fNextTime and m_bFrist.
 */
using System.Collections.Generic;
using UnityEngine;

namespace OBRERIX.CW.UI
{
    public class UIDead : UILayer
    {
        private Control m_Group = null;
        private Control m_BlackBase = null;
        private Control m_TouchEffectGroup = null;
        private Control m_TouchEffect1 = null;
        private Control m_TouchEffect2 = null;
        private Control m_BtnLive = null;
        private Control m_BtnBrack = null;
        private Control m_LabelLive = null;
        private Control m_LabelBreak = null;
        private Control m_LabelNum = null;
        private Control m_TooltipGroup = null;
        private Control m_BtnNo = null;
        private Control m_BtnYes = null;
        private Control m_BtnOk = null;
        private Control m_BtnOkDown = null;
        private Control m_BtnNoDown = null;
        private Control m_BtnYesDown = null;
        private Control m_LabelTip = null;
        private Control m_ZeorImage = null;
        /// <summary>
        /// Filled with the C001 to C004 portraits in the order AssignControl meets them. Show
        /// activates only the one whose object name equals the used character ID.
        /// </summary>
        private List<Control> m_CharacterList = null;

        /// <summary>
        /// Cached once in AssignControl and replayed from the start each time the countdown number
        /// changes.
        /// </summary>
        private TweenScale m_LabelNum_TweenScale = null;
        private TweenAlpha m_LabelNum_TweenAlpha = null;
        private TweenPosition m_LabelNum_TweenPosition = null;

        /// <summary>
        /// The revive cost set by ReSetTooltipWord. BtnYesOnPress compares money against it and
        /// charges it, so the tooltip text must be built before Yes is pressed.
        /// </summary>
        private int m_iMoney = 0;
        /// <summary>
        /// The Time.time at which the countdown reaches zero. Show sets it 9 seconds ahead, and No
        /// and Ok rebuild it from the label to resume a paused count.
        /// </summary>
        private float m_fNextTime = 0f;
        /// <summary>
        /// Starts true. Update sets it false when the zero animation starts, so that animation
        /// starts once, and sets it back to true after BreakMap.
        /// </summary>
        private bool m_bFrist = false;

        private HeroControl m_HeroControl = null;

        protected override void Awake()
        {
            // The list must exist before AssignControl runs, because AssignControl adds the
            // character portraits to it.
            m_CharacterList = new List<Control>();

            base.Awake();
        }

        void Start()
        {
            m_iMoney = 0;
            m_bFrist = true;
        }

        protected override void AssignControl(Transform sender)
        {
            switch (sender.name)
            {
                case "Group":
                    m_Group = sender;
                    break;
                case "BlackBase":
                    m_BlackBase = sender;
                    // A press on the dark background shows a touch effect at the finger position.
                    m_BlackBase.OnPress += BlackBaseOnPress;
                    break;
                case "TouchEffectGroup":
                    m_TouchEffectGroup = sender;
                    break;
                case "TouchEffect1":
                    m_TouchEffect1 = sender;
                    break;
                case "TouchEffect2":
                    m_TouchEffect2 = sender;
                    break;
                case "BtnLive":
                    m_BtnLive = sender;
                    // BtnLive opens the revive tooltip, and BtnBrack leaves the stage at once
                    // through BreakMap.
                    m_BtnLive.OnClick += m_BtnLiveOnClick;
                    break;
                case "BtnBrack":
                    m_BtnBrack = sender;
                    m_BtnBrack.OnClick += BtnBrackOnClick;
                    break;
                case "LabelLive":
                    m_LabelLive = sender;
                    break;
                case "LabelBreak":
                    m_LabelBreak = sender;
                    break;
                case "LabelNum":
                    m_LabelNum = sender;
                    m_LabelNum_TweenScale = m_LabelNum.GetComponent<TweenScale>();
                    m_LabelNum_TweenAlpha = m_LabelNum.GetComponent<TweenAlpha>();
                    m_LabelNum_TweenPosition = m_LabelNum.GetComponent<TweenPosition>();
                    break;
                case "TooltipGroup":
                    m_TooltipGroup = sender;
                    break;
                case "BtnNo":
                    m_BtnNo = sender;
                    m_BtnNo.OnPress += BtnNoOnPress;
                    break;
                case "BtnYes":
                    m_BtnYes = sender;
                    m_BtnYes.OnPress += BtnYesOnPress;
                    break;
                case "BtnNoDown":
                    m_BtnNoDown = sender;
                    break;
                case "BtnYesDown":
                    m_BtnYesDown = sender;
                    break;
                case "BtnOk":
                    m_BtnOk = sender;
                    m_BtnOk.OnPress += BtnOkOnPress;
                    break;
                case "BtnOkDown":
                    m_BtnOkDown = sender;
                    break;
                case "LabelTip":
                    m_LabelTip = sender;
                    break;
                case "ZeorImage":
                    m_ZeorImage = sender;
                    break;
                case "C001":
                    // Each portrait is stored only in the list; Show later picks one by comparing
                    // object names.
                    Control C001 = sender;
                    m_CharacterList.Add(C001);
                    break;
                case "C002":
                    Control C002 = sender;
                    m_CharacterList.Add(C002);
                    break;
                case "C003":
                    Control C003 = sender;
                    m_CharacterList.Add(C003);
                    break;
                case "C004":
                    Control C004 = sender;
                    m_CharacterList.Add(C004);
                    break;
            }
        }

        public void Show()
        {
            // Inside a tower, the normal death panel is replaced by the clearing screen when
            // UIClearing exists.
            if (GameGlobal.m_bInTower)
            {
                UIClearing _UIClearing = Game.UI.Get<UIClearing>();
                if (_UIClearing != null)
                {
                    //回報0128 怪物尚未死亡，就有機率死亡觸發結算，導致殺怪數計算WRONG
                    //為求保險 設定轉為死亡旗標 待結算SHOW後 再手動結算一次
                    PlayerStatus.m_Instance.m_iDeath += 1; //死亡次數+1
                    TowerStatus.m_bDead = true; //旗標  修在PLAYER死亡時 詳見欄位備註

                    // Control and system UI are hidden first. The early return then skips the
                    // panel, the countdown and the death increment further down.
                    UIControl _UIControl = Game.UI.Get<UIControl>();
                    if (_UIControl != null)
                    {
                        _UIControl.Hide();
                    }
                    UISystem _UISystem = Game.UI.Get<UISystem>();
                    if (_UISystem != null)
                    {
                        _UISystem.Hide();
                    }

                    _UIClearing.Show();  //總結算表
                    return;
                }
            }


            // BreakMap clears this name again.
            PlayerStatus.m_Instance.m_strOpenUIName = gameObject.name;
            m_Group.GameObject.SetActive(true);

            // Cached only when a player object exists; revive and BreakMap both use it.
            if (PlayerStatus.m_Instance.m_goPlayer != null)
            {
                m_HeroControl = PlayerStatus.m_Instance.m_goPlayer.GetComponent<HeroControl>();
            }

            // Mid-fight, the warning UI gets source 0, which revive later sets to 1; otherwise the
            // camera's music is muted and revive restores it to volume 1.
            if (GameGlobal.m_bFighting)
            {
                Game.UI.Get<UIWarning>().SetSource(0);
            }
            else if (Camera.main.GetComponent<AudioSource>() != null)
            {
                Camera.main.GetComponent<AudioSource>().volume = 0f;
            }

            SetDeadBarking();

            // Each non-tower death raises the count that ReSetTooltipWord uses to grow the revive
            // cost.
            PlayerStatus.m_Instance.m_iDeath += 1;
            for (int index = 0; index < m_CharacterList.Count; index++)
            {
                if (m_CharacterList[index].GameObject.name.Equals(PlayerStatus.m_Instance.m_strUseCharID))
                {
                    m_CharacterList[index].GameObject.SetActive(true);
                    // The portrait's horizontal flip is copied from GameGlobal.m_bFace.
                    m_CharacterList[index].GameObject.GetComponent<SkeletonAnimation>().skeleton.FlipX = GameGlobal.m_bFace;
                }
                else
                {
                    m_CharacterList[index].GameObject.SetActive(false);
                }
            }

            m_LabelNum.GameObject.SetActive(true);
            // The zero animation stays disabled until Update reaches zero.
            m_ZeorImage.GameObject.GetComponent<UISpriteAnimation>().enabled = false;
            // Example: at Time.time 100.0 the target is 109.0, so the label shows CeilToInt(9.0) =
            // "9".
            m_fNextTime = Time.time + 9f;
            m_LabelNum.Text = Mathf.CeilToInt(m_fNextTime - Time.time).ToString("0");
            m_LabelNum_TweenScale.ResetToBeginning();
            m_LabelNum_TweenAlpha.ResetToBeginning();
            m_LabelNum_TweenPosition.ResetToBeginning();
            // 9 is 7 or more, so the first countdown sound is UI_OT01-4.
            SetSound(9);
            m_LabelNum_TweenScale.Play();
            m_LabelNum_TweenAlpha.Play();
            m_LabelNum_TweenPosition.Play();
        }

        private void SetSound(int iTime)
        {
            string _strSound = string.Empty;
            // The three ranges cover every integer (7 or more, 4 to 6, 3 or less), so each
            // countdown value selects a clip. Example: 5 selects UI_OT01-3.
            if (iTime >= 7)
            {
                _strSound = "UI_OT01-4";
            }
            else if (iTime >= 4 && iTime <= 6)
            {
                _strSound = "UI_OT01-3";
            }
            else if (iTime <= 3)
            {
                _strSound = "UI_OT01-2";
            }

            AudioClip _AdClip = Game.AssetBundle.Load("SoundPack", _strSound) as AudioClip;
            // This is the same AudioSource that SetDeadBarking uses. Each call sets the clip,
            // turns looping off and starts playback.
            AudioSource _Audio = m_LabelNum.GetComponent<AudioSource>();
            _Audio.pitch = 1;
            _Audio.clip = _AdClip;
            _Audio.loop = false;
            _Audio.Play();
        }

        private void SetDeadBarking()
        {
            string _strSound = string.Empty;
            // Characters C001 and C004 get the UI_OT02-M voice, and every other ID gets UI_OT02-F.
            if (PlayerStatus.m_Instance.m_strUseCharID.Equals("C001") || PlayerStatus.m_Instance.m_strUseCharID.Equals("C004"))
            {
                _strSound = "UI_OT02-M";
            }
            else
            {
                _strSound = "UI_OT02-F";
            }

            AudioClip _AdClip = Game.AssetBundle.Load("SoundPack", _strSound) as AudioClip;
            AudioSource _Audio = m_LabelNum.GetComponent<AudioSource>();
            _Audio.pitch = 1;
            _Audio.clip = _AdClip;
            _Audio.loop = false;
            _Audio.Play();
        }

        /// <summary>
        /// 因為復活幣會跟著死亡次數一起漲 所以要算一下顯示要多少幣
        /// </summary>
        public void ReSetTooltipWord()
        {
            // The text has three lines: current money from string 89, the cost from string 90, and
            // the closing prompt from string 91.
            string _strWord = string.Format(Game.StringData.GetString(15, 89), PlayerStatus.m_Instance.Money) + "\n";

            FormulaDataNode _FormulaDataNode = Game.FormulaData.GetFormulaDataNode(4);
            // The cost is param0 × param1^d, where d is the death count. The loop starts from one
            // factor of param1 and multiplies in d−1 more, and d of 1 or less leaves a single
            // factor. Example: param0 100, param1 1.5 and d 3 give 3.375 and a cost of 337,
            // because the int cast truncates.
            float _fResult = _FormulaDataNode.m_ParamList[1];
            for (int index = 0; index < PlayerStatus.m_Instance.m_iDeath - 1; index++)
            {
                _fResult *= _FormulaDataNode.m_ParamList[1];
            }
            m_iMoney = (int)(_FormulaDataNode.m_ParamList[0] * _fResult);
            _strWord += string.Format(Game.StringData.GetString(15, 90), m_iMoney) + "\n";
            _strWord += Game.StringData.GetString(15, 91);
            m_LabelTip.Text = _strWord;
        }

        private void BlackBaseOnPress(GameObject go, bool bState)
        {
            // Only the press-down edge reacts; a release does nothing.
            if (bState)
            {
                // The touch point goes from screen space through the UI camera into the
                // background's local space, so the effect appears under the finger.
                Vector3 _Vec3 = UICamera.currentCamera.ScreenToWorldPoint(UICamera.currentTouch.pos);
                Vector3 _fPos = go.transform.InverseTransformPoint(_Vec3);
                m_TouchEffectGroup.GameObject.transform.localPosition = _fPos;
                m_TouchEffectGroup.GameObject.SetActive(true);

                TweenAlpha _TweenAlpha = m_TouchEffect1.GetComponent<TweenAlpha>();
                TweenAlpha _TweenAlpha2 = m_TouchEffect2.GetComponent<TweenAlpha>();
                TweenScale _TweenScale = m_TouchEffect2.GetComponent<TweenScale>();
                // All three tweens are reset before playing, so rapid taps restart the effect
                // instead of continuing it.
                _TweenAlpha.ResetToBeginning();
                _TweenAlpha2.ResetToBeginning();
                _TweenScale.ResetToBeginning();
                _TweenAlpha.Play();
                _TweenAlpha2.Play();
                _TweenScale.Play();
            }
        }

        public void TouchEffectEnd()
        {
            // Hides the effect group; the next background press turns it back on.
            m_TouchEffectGroup.GameObject.SetActive(false);
        }

        private void m_BtnLiveOnClick(GameObject go)
        {
            // Input is ignored while more than one finger is touching.
            if (Input.touchCount > 1) return;

            // The cost is recalculated first, so the Yes button compares against the current death
            // count. The tooltip opens with Yes and No showing and Ok hidden.
            ReSetTooltipWord();
            m_BtnNo.GameObject.SetActive(true);
            m_BtnYes.GameObject.SetActive(true);
            m_BtnOk.GameObject.SetActive(false);
            m_TooltipGroup.GameObject.SetActive(true);
        }

        private void BtnBrackOnClick(GameObject go)
        {
            if (Input.touchCount > 1) return;

            BreakMap();
        }

        private void BtnNoOnPress(GameObject go, bool bState)
        {
            if (Input.touchCount > 1) return;

            if (bState)
            {
                m_BtnNoDown.GameObject.SetActive(true);
            }
            else
            {
                m_BtnNoDown.GameObject.SetActive(false);
                m_TooltipGroup.GameObject.SetActive(false);
                // Update does not run the countdown while the tooltip is open, so this resumes
                // from the shown number. Example: label "5" at Time.time 200 gives a new target of
                // 205.
                m_fNextTime = Time.time + int.Parse(m_LabelNum.Text);
            }
        }

        private void BtnOkOnPress(GameObject go, bool bState)
        {
            if (Input.touchCount > 1) return;

            if (bState)
            {
                m_BtnOkDown.GameObject.SetActive(true);
            }
            else
            {
                m_BtnOkDown.GameObject.SetActive(false);
                m_TooltipGroup.GameObject.SetActive(false);
                // Ok is shown only after a failed payment and resumes the countdown in the same
                // way as No.
                m_fNextTime = Time.time + int.Parse(m_LabelNum.Text);
            }
        }

        private void BtnYesOnPress(GameObject go, bool bState)
        {
            if (Input.touchCount > 1) return;

            if (bState)
            {
                m_BtnYesDown.GameObject.SetActive(true);
            }
            else
            {
                m_BtnYesDown.GameObject.SetActive(false);
                // If money is short, the tooltip switches to string 47 with only Ok showing, and
                // the panel stays open.
                if (PlayerStatus.m_Instance.Money < m_iMoney)
                {
                    m_LabelTip.Text = Game.StringData.GetString(15, 47);
                    m_BtnNo.GameObject.SetActive(false);
                    m_BtnYes.GameObject.SetActive(false);
                    m_BtnOk.GameObject.SetActive(true);
                }
                else
                {
                    m_TooltipGroup.GameObject.SetActive(false);
                    m_Group.GameObject.SetActive(false);

                    // This pays the cost and refills the current character's HP and MP. Every
                    // other character in the party list is flagged m_bMaxHPMP.
                    PlayerStatus.m_Instance.LessMoney(m_iMoney);
                    PlayerStatus.m_Instance.SetMaxHp(true);
                    PlayerStatus.m_Instance.SetMaxMp(true);

                    for (int index = 0; index < PlayerStatus.m_Instance.m_CharStatusList.Count; index++)
                    {
                        StageCharDataNode _StageCharDataNode = PlayerStatus.m_Instance.m_CharStatusList[index];
                        if (!_StageCharDataNode.m_strID.Equals(PlayerStatus.m_Instance.m_strUseCharID))
                        {
                            _StageCharDataNode.m_bMaxHPMP = true;
                        }
                    }
                    // Uses the HeroControl cached by Show.
                    m_HeroControl.ReSetAni();

                    GameObject _goPlayer = GameObject.FindWithTag("Player");
                    if (_goPlayer == null)
                    {
                        Debug.LogError("抓不到主角");
                    }
                    else
                    {
                        // The revive animation is triggered through the Resurrection parameter on
                        // the Player-tagged Animator.
                        _goPlayer.GetComponent<Animator>().SetBool("Resurrection", true);
                    }

                    if (Game.UI.Get<UISystem>() != null)
                    {
                        Game.UI.Get<UISystem>().Show();
                    }

                    if (GameGlobal.m_bFighting)
                    {
                        Game.UI.Get<UIWarning>().SetSource(1);
                    }
                    else if (Camera.main.GetComponent<AudioSource>() != null)
                    {
                        Camera.main.GetComponent<AudioSource>().volume = 1f;
                    }
                    
                    // Only for these two stage IDs, and only in Scene_07, the first monster whose
                    // row ID matches either listed value is looked up. The player and that monster
                    // are then moved to fixed positions; nothing moves if no match is found.
                    if (GameGlobal.m_iStageID == 31106 || GameGlobal.m_iStageID == 31103)
                    {
                        if (UIManager.Singleton.Get<UIMove>().m_strSceneName == "Scene_07")
                        {
                            NewMonsterControl _NewMonsterControl = null;
                            List<NewMonsterControl> _CheckList = MapUtility.GetAllMonster(true);
                            for (int index = 0; index < _CheckList.Count; index++)
                            {
                                NewMonsterControl _TempControl = _CheckList[index];
                                if (_TempControl.row.ID == 322399 || _TempControl.row.ID == 1322399)
                                {
                                    _NewMonsterControl = _TempControl;
                                    break;
                                }
                            }

                            if (_NewMonsterControl != null)
                            {
                                _goPlayer.transform.position = new Vector3(0f, -3.33f, 0f);
                                _NewMonsterControl.CacheTransform.position = new Vector3(-16.89f, -3.29f, 0f);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// UIManager Android Back 用
        /// </summary>
        public void AndroidBreak()
        {
            // Takes the same exit path as the BtnBrack button.
            BreakMap();
        }

        private void BreakMap()
        {
            // Clears the open-UI name set by Show and resets the stage, chapter and index IDs to
            // 0.
            PlayerStatus.m_Instance.m_strOpenUIName = string.Empty;

            GameGlobal.m_iStageIndex = 0;
            GameGlobal.m_iStageID = 0;
            GameGlobal.m_iChapterID = 0;

            PlayerStatus.m_Instance.SetMaxHp(true);
            PlayerStatus.m_Instance.SetMaxMp(true);

            GameGlobal.m_bBoss = false;
            GameGlobal.m_bMap = true;

            // Relies on m_HeroControl that Show cached.
            m_HeroControl.m_bKoDownAndDead = false;
            PlayerStatus.m_Instance.ClearInStage();
            GameGlobal.OnEndBattle(false);
            m_Group.GameObject.SetActive(false);
            PlayerStatus.m_Instance.m_bCantLsee = true;

            // With no Teaching1 key saved, the player goes into that tutorial instead of loading
            // ST000.
            if (!PlayerPrefs.HasKey("Teaching1"))
            {
                //新手不能回大地圖
                GameGlobal.m_bPlayerDead = false;  //趕路程式中會設此旗標為true 藉由停止旗標來觸發刷新...所以在此手動關掉
                Game.NewbieCommand.StartNewbie("Teaching1", false);
            }
            else
            {
                Game.UI.Get<UILoading>().show("ST000");
            }
        }

        private void Update()
        {
            // The countdown advances only while the panel is open and the tooltip is closed; this
            // is what pauses it during a revive prompt.
            if (m_Group.GameObject.activeSelf && !m_TooltipGroup.GameObject.activeSelf)
            {
                // The label is always written as an integer with ToString("0"), so it parses back
                // as the remaining seconds.
                int iNum = int.Parse(m_LabelNum.Text);
                if (iNum <= 0)
                {
                    if (m_bFrist)
                    {
                        // The zero image replaces the number and starts its sound and animation
                        // once, guarded by m_bFrist.
                        m_bFrist = false;

                        m_LabelNum.GameObject.SetActive(false);
                        m_ZeorImage.GameObject.SetActive(true);
                        m_ZeorImage.GameObject.GetComponent<UISpriteAnimation>().enabled = true;
                        m_ZeorImage.GetComponent<AudioSource>().Play();
                        m_ZeorImage.GameObject.GetComponent<UISpriteAnimation>().Play();
                    }

                    // Checked each frame. When the animation stops, the panel is reset for next
                    // time and the stage is left.
                    if (!m_ZeorImage.GameObject.GetComponent<UISpriteAnimation>().isPlaying)
                    {
                        m_bFrist = true;

                        m_TooltipGroup.GameObject.SetActive(false);
                        m_Group.GameObject.SetActive(false);
                        m_ZeorImage.GameObject.SetActive(false);
                        m_ZeorImage.GameObject.GetComponent<UISpriteAnimation>().ResetToBeginning();

                        BreakMap();
                    }
                }
                else
                {
                    // Example: target 109.0 at Time.time 104.2 gives CeilToInt(4.8) = 5. Against a
                    // label of "6" this updates the label, plays UI_OT01-3 and restarts the
                    // tweens.
                    int iCountDown = Mathf.CeilToInt(m_fNextTime - Time.time);
                    if (iNum != iCountDown)
                    {
                        SetSound(iCountDown);
                        m_LabelNum.Text = iCountDown.ToString("0");
                        m_LabelNum_TweenScale.ResetToBeginning();
                        m_LabelNum_TweenAlpha.ResetToBeginning();
                        m_LabelNum_TweenPosition.ResetToBeginning();
                        m_LabelNum.GetComponent<AudioSource>().Play();
                        m_LabelNum_TweenScale.Play();
                        m_LabelNum_TweenAlpha.Play();
                        m_LabelNum_TweenPosition.Play();
                    }
                }
            }
        }
    }
}
