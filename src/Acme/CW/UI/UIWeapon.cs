/*
 * Runs a weapon screen where the player picks a character tab, then enhances (levels up) or
 * transforms (evolves) that character's weapon. Show clears the busy flags, hides the cover
 * buttons of owned characters and selects the player's current character. SelectCharacter loads
 * that character's data from PlayerStatus, and UpdateWeaponUI rebuilds every label, group, arrow
 * and button state from WeaponDataManager. Enhance and transform clicks spend through PlayerStatus
 * and set m_bLvUp or m_bChangeImage plus GameGlobal.m_bUIEffect; while either flag is set, input
 * is ignored until ShowEffectEnd clears it. Tab indices are zero-based, while weapon and character
 * IDs passed onward are the index plus one.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Acme.CW;
using OBRERIX;
using OBRERIX.CW;
using OBRERIX.CW.UI;
using UnityEngine;

namespace Acme.CW.UI
{
    /// <summary>
    /// 武器
    /// </summary>
    public class UIWeapon : MonoBehaviour
    {
        // root
        [SerializeField]
        private GameObject _root                            = null;

        // 升級需要金錢
        [SerializeField]
        private GameObject _groupEnhanceCost                = null;
        // 等級(右)
        [SerializeField]
        private GameObject _groupLevelRight                 = null;
        // 等級(滿等，沒有右邊)
        [SerializeField]
        private GameObject _groupLevelMax                   = null;

        // 攻擊(右)
        [SerializeField]
        private GameObject _groupAtkRight                   = null;
        // 魔攻(右)
        [SerializeField]
        private GameObject _groupMAtkRight                  = null;
        // 暴擊(右)
        [SerializeField]
        private GameObject _groupCriticalRight              = null;

        // 進化(素材)
        [SerializeField]
        private GameObject _groupTransformLock              = null;
        // 進化(真正的顯示群組)
        [SerializeField]
        private GameObject _groupTransform                  = null;

        // 錯誤訊息
        [SerializeField]
        private GameObject _groupErrorMessage               = null;

        // 武器名稱標籤
        [SerializeField]
        private UILabel _weaponName                         = null;

        // 武器描述標籤
        [SerializeField]
        private UILabel _weaponDescription                  = null;

        // 等級標籤
        [SerializeField]
        private UILabel _currentLevelLabel                  = null;

        // 等級標籤
        [SerializeField]
        private UILabel _currentMaxLevelLabel               = null;

        // 等級標籤(右)
        [SerializeField]
        private UILabel _nextLevelLabel                     = null;
        // 等級標籤(右)
        [SerializeField]
        private UILabel _nextMaxLevelLabel                  = null;

        // 攻擊標籤
        [SerializeField]
        private UILabel _currentAtkLabel                    = null;

        // 攻擊標籤(右)
        [SerializeField]
        private UILabel _nextAtkLabel                       = null;

        // 魔攻標籤
        [SerializeField]
        private UILabel _currentMAtkLabel                   = null;

        // 魔攻標籤(右)
        [SerializeField]
        private UILabel _nextMAtkLabel                      = null;

        // 暴擊標籤
        [SerializeField]
        private UILabel _currentCriticalLabel               = null;

        // 暴擊標籤(右)
        [SerializeField]
        private UILabel _nextCriticalLabel                  = null;

        // 升級需要金錢標籤
        [SerializeField]
        private UILabel _enhanceCostLabel                   = null;

        // 進化等級需求
        [SerializeField]
        private UILabel _transformLockLabel                 = null;

        // 進化素材資訊
        [SerializeField]
        private UILabel _itemInfoLabel                      = null;

        // 進化需要的金錢
        [SerializeField]
        private UILabel _transformCostLabel                 = null;

        // 錯誤訊息標籤
        [SerializeField]
        private UILabel _errorMessageLabel                  = null;

        // 升級箭頭圖片
        [SerializeField]
        private UISprite _levelArrowSprite                  = null;

        // 攻擊箭頭圖片
        [SerializeField]
        private UISprite _atkArrowSprite                    = null;

        // 魔攻箭頭圖片
        [SerializeField]
        private UISprite _matkArrowSprite                   = null;

        // 暴擊箭頭圖片
        [SerializeField]
        private UISprite _criticalArrowSprite               = null;

        // 武器圖片
        [SerializeField]
        private GameObject _weaponImage                     = null;

        /// <summary>
        /// Per-character objects indexed like the tabs; UpdateWeaponUI turns them all off and then
        /// turns on the one at _currentSelectedIndex, so the list needs an entry for every
        /// selectable index.
        /// </summary>
        [SerializeField]
        private List<GameObject> _weaponights               = null;

        /// <summary>
        /// Its TweenPosition plays when the weapon image is pressed and is rewound in OnShockEnd.
        /// </summary>
        [SerializeField]
        private GameObject _weaponmove                      = null;

        // 武器圖片碰撞用
        [SerializeField]
        private BoxCollider _weaponImageBoxCollider         = null;

        // 角色切換按鈕，在unity上設置
        [SerializeField]
        private List<BoxCollider> _characterTabButtons      = null;

        // 錯誤訊息按鈕
        [SerializeField]
        private GameObject _errorMessageButton              = null;

        // 角色切換按鈕（未擁有該角色時顯示）
        [SerializeField]
        private List<GameObject> _characterTabCButtons      = null;

        // 進化道具資料
        [SerializeField]
        private List<TransformItem> _itemList               = null;

        // 道具掉落關卡
        [SerializeField]
        private GameObject _groupOneLineDropStages          = null;
        /// <summary>
        /// Closes the drop-stage panel opened by clicking a transform material.
        /// </summary>
        [SerializeField]
        private BoxCollider _closeOneLineDropStagesButton   = null;
        /// <summary>
        /// Receives the stage list from ShowDropStages, one stage per line.
        /// </summary>
        [SerializeField]
        private UILabel _oneLineDropStagesLabel             = null;
        [SerializeField]
        private UILabel _twoLineDropStagesLabel1            = null;
        [SerializeField]
        private UILabel _twoLineDropStagesLabel2            = null;

        // 升級
        [SerializeField]
        private UIButton _enhanceButton                     = null;

        // 進化
        [SerializeField]
        private UIButton _transformButton                   = null;

        // 返回
        [SerializeField]
        private UIButton _returnButton                      = null;

        private readonly string IdleAnimationName           = "WP000_idle";
        private readonly string PressedAnimationName        = "WP000_touch";

        // 當前選擇的角色索引
        private int _currentSelectedIndex;

        // 角色資料
        private CharacterBaseNode _characterData            = null;

        /// <summary>
        /// Turned on by OnEnhanceClick and off by ShowEffectEnd(0).
        /// </summary>
        [SerializeField]
        private GameObject _WeaponLvEffect                  = null;
        /// <summary>
        /// Turned on by OnTransformClick and off by ShowEffectEnd(1).
        /// </summary>
        [SerializeField]
        private GameObject _WeaponEvolutionEffect           = null;
        /// <summary>
        /// Pressing this object spawns the touch effect at the finger position.
        /// </summary>
        [SerializeField]
        private GameObject _blackbase                       = null;
        /// <summary>
        /// Moved to the touch point and shown on each press, then hidden by TouchEffectEnd.
        /// </summary>
        [SerializeField]
        private GameObject _touchEffectGroup                = null;
        [SerializeField]
        private GameObject _touchEffect1                    = null;
        [SerializeField]
        private GameObject _touchEffect2                    = null;
        /// <summary>
        /// Scrolled back to its origin every time a different character is selected.
        /// </summary>
        [SerializeField]
        private UIPanel _WeaponExplanationBox               = null;
        /// <summary>
        /// True from a transform click until ShowEffectEnd(1); it blocks input, and while it is set
        /// FX redraws the weapon.
        /// </summary>
        private bool m_bChangeImage                         = false;

        /// <summary>
        /// True while the press shake tween runs, so further presses do nothing until OnShockEnd
        /// clears it.
        /// </summary>
        private bool m_bShock                               = false;
        /// <summary>
        /// True from an enhance click until ShowEffectEnd(0); it blocks tab, material, return and
        /// further enhance and transform clicks.
        /// </summary>
        private bool m_bLvUp                               = false;

        /// <summary>
        /// 回傳武器升級按鈕
        /// </summary>
        public Transform GetEnhanceButton()
        {
            // Exposes the enhance button's transform to callers outside this class.
            return _enhanceButton.transform;
        }

        /// <summary>
        /// 返回
        /// </summary>
        public Transform GetReturnButton()
        {
            // Exposes the return button's transform to callers outside this class.
            return _returnButton.transform;
        }

        /// <summary>
        /// Hooks every button and collider to its handler through NGUI's UIEventListener; all
        /// serialized references used here must be assigned, or Start throws.
        /// </summary>
        private void Start()
        {
            foreach (var btn in _characterTabButtons)
            {
                UIEventListener.Get(btn.gameObject).onClick    += OnCharacterTabClick;
            }

            foreach (var item in _itemList)
            {
                UIEventListener.Get(item.gameObject).onClick        += OnTransformItemClick;
            }

            // Press rather than click, so the shake starts on touch-down.
            UIEventListener.Get(_weaponImageBoxCollider.gameObject).onPress        += OnWeaponImagePress;

            // 道具掉落
            UIEventListener.Get(_closeOneLineDropStagesButton.gameObject).onClick  += OnCloseDropStages;

            // 武器升級
            UIEventListener.Get(_enhanceButton.gameObject).onClick          += OnEnhanceClick;

            // 武器進化
            UIEventListener.Get(_transformButton.gameObject).onClick        += OnTransformClick;

            // 返回
            UIEventListener.Get(_returnButton.gameObject).onClick           += OnReturnClick;

            // 錯誤訊息
            UIEventListener.Get(_errorMessageButton).onClick                += OnErrorMessageClick;
            // Press handler for the background, which places and replays the touch effect.
            UIEventListener.Get(_blackbase).onPress                         += OnBlackBasePress;
            
        }

        /// <summary>
        /// Detaches the handlers of the tabs and the enhance, transform and return buttons from
        /// their listeners.
        /// </summary>
        void OnDestroy()
        {
            foreach (var btn in _characterTabButtons)
            {
                UIEventListener.Get(btn.gameObject).onClick    -= OnCharacterTabClick;
            }
            
            // 武器升級
            UIEventListener.Get(_enhanceButton.gameObject).onClick          -= OnEnhanceClick;

            // 武器進化
            UIEventListener.Get(_transformButton.gameObject).onClick        -= OnTransformClick;

            // 返回
            UIEventListener.Get(_returnButton.gameObject).onClick           -= OnReturnClick;

            _groupErrorMessage = null;
        }

        /// <summary>
        /// Opens the screen: it records this object's name as the open UI, shows the root, clears
        /// both effect flags and the global effect flag, and then selects a character.
        /// </summary>
        public void Show()
        {
            PlayerStatus.m_Instance.m_strOpenUIName = this.gameObject.name;
            _root.SetActive(true);
            m_bLvUp = false;
            m_bChangeImage = false;
            GameGlobal.m_bUIEffect = false;
            CheckTabVisible();
            // Resetting to -1 keeps SelectCharacter's same-index check from skipping the refresh
            // when the screen is reopened on the same character.
            _currentSelectedIndex = -1;
            // UserCharID is one-based; for example, UserCharID 2 selects index 1, tab 1 and
            // character "C002".
            SelectCharacter(PlayerStatus.m_Instance.UserCharID - 1);
        }

        /// <summary>
        /// 檢查武器Tab是否要顯示
        /// </summary>
        private void CheckTabVisible()
        {
            // Each cover button is first shown, then hidden if its character is owned.
            for (int i = 0; i < _characterTabCButtons.Count; ++i)
            {
                _characterTabCButtons[i].SetActive(true);
                
                var characterName = _characterTabCButtons[i].GetComponent<BtnIndex>().m_strMsg;
                // With four characters in the list, every cover is hidden without comparing names.
                if (PlayerStatus.m_Instance.m_CharList.Count == 4)
                {
                    _characterTabCButtons[i].SetActive(false);
                }
                else
                {
                    // The button's BtnIndex.m_strMsg is matched against each owned m_strCharID;
                    // the first match hides the cover and stops the search.
                    for (int j = 0; j < PlayerStatus.m_Instance.m_CharList.Count; ++j)
                    {
                        if (PlayerStatus.m_Instance.m_CharList[j].m_strCharID.Equals(characterName))
                        {
                            _characterTabCButtons[i].SetActive(false);
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 更新武器UI
        /// </summary>
        /// <param name="grade">現在階級</param>
        /// <param name="level">現在等級</param>
        private void UpdateWeaponUI(int grade, int level)
        {
            // Weapon data is keyed by one-based character number, grade and level.
            var weaponDataNode = WeaponDataManager.Singleton.GetWeaponDataNode(_currentSelectedIndex + 1, grade, level);
            // Logs and returns on missing data, leaving the previous display in place.
            if (weaponDataNode == null)
            {
                Debug.LogError(string.Format("找不到角色的武器資料(_currentSelectedIndex={0}, grade={1}, level={2}", _currentSelectedIndex, grade, level));
                return;
            }
            var weaponMaxLevel = WeaponDataManager.Singleton.GetWeaponMaxLevel(weaponDataNode);

            // A null next node means the current level is the top of this grade, which leads
            // either to evolution or to the final-level state.
            var nextLevelDataNode = WeaponDataManager.Singleton.GetNextLevelWeaponDataNode(weaponDataNode);

            if (nextLevelDataNode == null)
            {
                // Probes level 1 of the next grade using the grade stored in _characterData; every
                // caller passes that same grade.
                var nextGradeDataNode = WeaponDataManager.Singleton.GetWeaponDataNode(_currentSelectedIndex + 1, _characterData.m_iWeaponGrade + 1, 1);
                // 是最終等級
                if (nextGradeDataNode == null)
                {
                    // No next grade exists, so the lock group shows the final-level text and
                    // transforming is disabled.
                    NGUITools.SetActive(_groupTransform.gameObject, false);
                    NGUITools.SetActive(_groupTransformLock.gameObject, true);
                    _transformLockLabel.text            = StringDataManager.Singleton.GetString(15, 49);
                    _transformButton.isEnabled          = false;
                }
                // 可以進化
                else
                {
                    NGUITools.SetActive(_groupTransform.gameObject, true);
                    NGUITools.SetActive(_groupTransformLock.gameObject, false);
                    // The three material slots come from the current node's item IDs and counts,
                    // and the first slot starts focused.
                    _itemList[0].Initial(weaponDataNode.TransformItem1, weaponDataNode.TransformItemNumber1);
                    _itemList[1].Initial(weaponDataNode.TransformItem2, weaponDataNode.TransformItemNumber2);
                    _itemList[2].Initial(weaponDataNode.TransformItem3, weaponDataNode.TransformItemNumber3);

                    UpdateFocusTransformItem(_itemList[0].gameObject);

                    var transformCost                   = PlayerStatus.m_Instance.GetTransformCost(_characterData);
                    _transformCostLabel.text            = transformCost.ToString();

                    // Each material is checked only when both its ID and its count are positive;
                    // for example, TransformItem2 = 0 skips slot 2. After one check fails, the
                    // later ones are skipped by the canTransform condition.
                    bool canTransform = true;
                    if (weaponDataNode.TransformItem1 > 0 && weaponDataNode.TransformItemNumber1 > 0 && !PlayerStatus.m_Instance.CheckItemAmount(weaponDataNode.TransformItem1, weaponDataNode.TransformItemNumber1))
                    {
                        canTransform = false;
                    }
                    if (weaponDataNode.TransformItem2 > 0 && weaponDataNode.TransformItemNumber2 > 0 && canTransform && !PlayerStatus.m_Instance.CheckItemAmount(weaponDataNode.TransformItem2, weaponDataNode.TransformItemNumber2))
                    {
                        canTransform = false;
                    }
                    if (weaponDataNode.TransformItem3 > 0 && weaponDataNode.TransformItemNumber3 > 0 && canTransform && !PlayerStatus.m_Instance.CheckItemAmount(weaponDataNode.TransformItem3, weaponDataNode.TransformItemNumber3))
                    {
                        canTransform = false;
                    }

                    _transformButton.isEnabled          = canTransform;
                }
                // At the top level of a grade, all next-level columns, arrows and the enhance cost
                // are hidden, and enhancing is disabled.
                NGUITools.SetActive(_groupLevelRight, false);
                NGUITools.SetActive(_groupLevelMax, true);
                NGUITools.SetActive(_groupAtkRight, false);
                NGUITools.SetActive(_groupMAtkRight, false);
                NGUITools.SetActive(_groupCriticalRight, false);
                NGUITools.SetActive(_levelArrowSprite.gameObject, false);
                NGUITools.SetActive(_atkArrowSprite.gameObject, false);
                NGUITools.SetActive(_matkArrowSprite.gameObject, false);
                NGUITools.SetActive(_criticalArrowSprite.gameObject, false);
                NGUITools.SetActive(_groupEnhanceCost.gameObject, false);
                _enhanceButton.isEnabled                = false;
            }
            else
            {
                // Below the top level, the right-hand column previews the next level's values
                // beside the current ones.
                NGUITools.SetActive(_groupLevelRight, true);
                NGUITools.SetActive(_groupLevelMax, false);

                _nextLevelLabel.text                    = nextLevelDataNode.Level.ToString();
                _nextMaxLevelLabel.text                 = weaponMaxLevel.ToString();

                NGUITools.SetActive(_groupAtkRight, true);
                _nextAtkLabel.text                      = nextLevelDataNode.Atk.ToString();
                NGUITools.SetActive(_groupMAtkRight, true);
                _nextMAtkLabel.text                     = nextLevelDataNode.MAtk.ToString();
                NGUITools.SetActive(_groupCriticalRight, true);
                _nextCriticalLabel.text                 = nextLevelDataNode.Crit.ToString() + "%";

                NGUITools.SetActive(_levelArrowSprite.gameObject, true);
                NGUITools.SetActive(_atkArrowSprite.gameObject, true);
                NGUITools.SetActive(_matkArrowSprite.gameObject, true);
                NGUITools.SetActive(_criticalArrowSprite.gameObject, true);

                // Enhance cost comes from PlayerStatus for the selected character.
                NGUITools.SetActive(_groupEnhanceCost.gameObject, true);
                var enhanceCost                         = PlayerStatus.m_Instance.GetEnhanceCost(_characterData);
                _enhanceCostLabel.text                  = enhanceCost.ToString();
                
                // Transform stays locked with its requirement text until the grade's top level is
                // reached.
                NGUITools.SetActive(_groupTransform.gameObject, false);
                NGUITools.SetActive(_groupTransformLock.gameObject, true);
                _transformLockLabel.text                = StringDataManager.Singleton.GetString(15, 12);
                _enhanceButton.isEnabled                = true;
                _transformButton.isEnabled              = false;
            }

            // The weapon's icon is loaded from the "Weapon" bundle, and the UITexture takes the
            // texture's own pixel size; if loading fails, the texture is cleared and an error is
            // logged.
            var tex2d = Game.AssetBundle.Load("Weapon",weaponDataNode.WeaponIcon) as Texture;
            UITexture tex = _weaponImage.GetComponent<UITexture>();
            if(tex2d != null){
                tex.mainTexture = tex2d;
                tex.height = tex2d.height;
                tex.width = tex2d.width;
            }else{
                tex.mainTexture = null;
                Debug.LogError("沒有武器圖");
            }
            // Hides every per-character object, then shows only the selected one.
            for(int i=0;i<_weaponights.Count;++i)
                _weaponights[i].SetActive(false);
            _weaponights[_currentSelectedIndex].SetActive(true);


            // Current-level labels are filled in both branches; critical is shown with a percent
            // sign.
            _weaponName.text                            = weaponDataNode.WeaponName;
            _weaponDescription.text                     = weaponDataNode.WeaponDescription;
            _currentLevelLabel.text                     = weaponDataNode.Level.ToString();
            _currentMaxLevelLabel.text                  = weaponMaxLevel.ToString();
            _currentAtkLabel.text                       = weaponDataNode.Atk.ToString();
            _currentMAtkLabel.text                      = weaponDataNode.MAtk.ToString();
            _currentCriticalLabel.text                  = weaponDataNode.Crit.ToString() + "%";
            
        }

        /// <summary>
        /// 角色切換按鈕被點擊
        /// </summary>
        private void OnCharacterTabClick(GameObject go)
        {
            // Tab switching is ignored during an enhance or transform effect.
            if(m_bLvUp || m_bChangeImage)
                return;
            
            // Multi-finger touches are ignored.
            if(Input.touchCount > 1)
                return;

            if (_characterTabButtons == null)
                return;

            // The tab's BtnIndex.m_iIndex is the zero-based character index.
            var btnIndex = go.GetComponent<BtnIndex>();
            if (btnIndex == null)
            {
                return;
            }

            SelectCharacter(btnIndex.m_iIndex);
        }

        /// <summary>
        /// 選擇角色
        /// </summary>
        private void SelectCharacter(int index)
        {
            // Reselecting the current index returns early, so the panel scroll is not reset.
            if (_currentSelectedIndex == index)
                return;
            // Moves the description panel and its clip offset back to zero so the new text starts
            // unscrolled.
            _WeaponExplanationBox.gameObject.transform.localPosition    = Vector3.zero;

            _WeaponExplanationBox.clipOffset                                                = Vector2.zero;
            _currentSelectedIndex                                                           = index;
            // Character data is looked up by a name built from the index.
            _characterData                                                                  = PlayerStatus.m_Instance.GetChar(GetSelectedCharacterName(index));
            UpdateCharacterTab(_characterTabButtons[index].gameObject);
            UpdateWeaponUI(_characterData.m_iWeaponGrade, _characterData.m_iWeaponLevel);
        }

        /// <summary>
        /// 回傳指定索引的角色名稱
        /// 武器這邊的索引是從0開始
        /// </summary>
        private string GetSelectedCharacterName(int index)
        {
            // Index 0 gives "C001", and index 3 gives "C004".
            return string.Format("C00{0}", index + 1);
        }

        /// <summary>
        /// 更新角色切換
        /// </summary>
        private void UpdateCharacterTab(GameObject selectedObject)
        {
            // Null entries are skipped; the selected tab gets the focus sprite and every other tab
            // gets the plain one.
            for (int i = 0; i < _characterTabButtons.Count; ++i)
            {
                var go = _characterTabButtons[i];
                if (go == null)
                    continue;

                if (go.gameObject == selectedObject)
                {
                    go.GetComponent<UISprite>().spriteName = GetCharacterTabSpriteName(i, true);
                }
                else
                {
                    go.GetComponent<UISprite>().spriteName = GetCharacterTabSpriteName(i, false);
                }
            }
        }

        /// <summary>
        /// 取得角色切換按鈕的圖片名稱
        /// 武器這邊的索引是從0開始
        /// </summary>
        private string GetCharacterTabSpriteName(int index, bool isFocus)
        {
            // The increment changes only the local copy; for example, index 0 gives
            // "Character1Focus" when focused and "Character1" otherwise.
            return string.Format("Character{0}{1}", index += 1, isFocus ? "Focus" : string.Empty);
        }

        /// <summary>
        /// 顯示錯誤訊息
        /// </summary>
        private void ShowErrorMessage(string message)
        {
            // The error group stays visible until its button is clicked.
            NGUITools.SetActive(_groupErrorMessage, true);
            _errorMessageLabel.text = message;
        }

        /// <summary>
        /// 更新進化素材聚焦
        /// </summary>
        private void UpdateFocusTransformItem(GameObject go)
        {
            // The matching item is focused and its name shown; all other items are unfocused.
            foreach (var item in _itemList)
            {
                if (item.gameObject == go)
                {
                    item.SetFocus(true);
                    _itemInfoLabel.text = item.GetItemName();
                }
                else
                {
                    item.SetFocus(false);
                }
            }
        }

        /// <summary>
        /// 顯示素材的掉落關卡
        /// </summary>
        private void ShowDropStages(List<string> stages)
        {
            // With no stage list, it logs an error and leaves the panel closed.
            if (stages == null)
            {
                Debug.LogError("沒有掉落關卡資訊");
                return;
            }

            // Every stage is followed by a newline, and Trim drops the last one; for example,
            // ["A", "B"] becomes "A\nB".
            NGUITools.SetActive(_groupOneLineDropStages, true);
            var builder = new StringBuilder();
            foreach (var stage in stages)
            {
                builder.Append(stage + System.Environment.NewLine);
            }
            _oneLineDropStagesLabel.text =  builder.ToString().Trim();
                
        }
        /// <summary>
        /// 點擊武器大圖
        /// </summary>
        private void OnWeaponImagePress(GameObject go, bool isPressed)
        {
            // Ignored during an enhance or transform effect.
            if(m_bLvUp || m_bChangeImage)
                return;
            
            // Only touch-down starts the shake; release does nothing.
            if (isPressed)
            {
                if(m_bShock)
                    return;
                m_bShock = true;
                TweenPosition tp = _weaponmove.GetComponent<TweenPosition>();
                tp.Play();
            }
        }

        /// <summary>
        /// Public end hook for the shake; it clears the flag and rewinds the tween so the next
        /// press replays it from the start.
        /// </summary>
        public void OnShockEnd()
        {
            m_bShock = false;
            TweenPosition tp = _weaponmove.GetComponent<TweenPosition>();
            tp.ResetToBeginning();
        }

        /// <summary>
        /// Focuses the clicked material and opens its drop-stage list.
        /// </summary>
        private void OnTransformItemClick(GameObject go)
        {
            if(m_bLvUp || m_bChangeImage)
                return;
            
            UpdateFocusTransformItem(go);
            ShowDropStages(go.GetComponent<TransformItem>().GetDropStages());
        }

        /// <summary>
        /// 武器升級
        /// </summary>
        private void OnEnhanceClick(GameObject go)
        {
            if(m_bLvUp || m_bChangeImage)
                return;
            
            // 如果現在是兩隻手指就不讓按
            if(Input.touchCount > 1)
                return;

            // A cost of zero or less always passes; for example, a cost of 500 with 300 money
            // shows the shortage message and stops.
            var enhanceCost = PlayerStatus.m_Instance.GetEnhanceCost(_characterData);
            if (enhanceCost > 0 && enhanceCost > PlayerStatus.m_Instance.Money)
            {
                ShowErrorMessage(StringDataManager.Singleton.GetString(15, 47));
                return;
            }
            // Flags are raised before the level-up so all other input stays blocked until
            // ShowEffectEnd(0).
            m_bLvUp = true;
            GameGlobal.m_bUIEffect = true;
            PlayerStatus.m_Instance.LevelUpWeapon(_currentSelectedIndex + 1);
            // Redraws using the grade and level now held in _characterData.
            UpdateWeaponUI(_characterData.m_iWeaponGrade, _characterData.m_iWeaponLevel);

            // The cost label pulses red; CostLabelAniEnd turns it white again and rewinds the
            // tween.
            TweenScale tp = _enhanceCostLabel.gameObject.GetComponent<TweenScale>();
            tp.Play();
            _enhanceCostLabel.color                                = new Color(1, 0, 0, 1);
            _WeaponLvEffect.SetActive(true);
            _enhanceButton.gameObject.GetComponent<AudioSource>().Play();
        }

        /// <summary>
        /// Public end hook for the cost label pulse.
        /// </summary>
        public void CostLabelAniEnd()
        {
            TweenScale tp = _enhanceCostLabel.gameObject.GetComponent<TweenScale>();
            tp.ResetToBeginning();
            _enhanceCostLabel.color                                = new Color(1, 1, 1, 1);
        }

        /// <summary>
        /// 武器進化，更換武器圖片
        /// </summary>
        private void OnTransformClick(GameObject go)
        {
            if(m_bLvUp || m_bChangeImage)
                return;
            
            // 如果現在是兩隻手指就不讓按
            if(Input.touchCount > 1)
                return;

            // The same money check as enhance.
            var transformCost = PlayerStatus.m_Instance.GetTransformCost(_characterData);
            if (transformCost > 0 && transformCost > PlayerStatus.m_Instance.Money)
            {
                ShowErrorMessage(StringDataManager.Singleton.GetString(15, 47));
                return;
            }

            // Materials are checked again here before spending, regardless of whether the button
            // is enabled.
            var weaponDataNode = WeaponDataManager.Singleton.GetWeaponDataNode(_currentSelectedIndex + 1, _characterData.m_iWeaponGrade, _characterData.m_iWeaponLevel);
            if (weaponDataNode == null)
            {
                Debug.LogError("找不到武器資料");
                return;
            }

            // The first missing material shows the shared shortage message and stops the
            // transform.
            if (weaponDataNode.TransformItem1 > 0 && weaponDataNode.TransformItemNumber1 > 0 && !PlayerStatus.m_Instance.CheckItemAmount(weaponDataNode.TransformItem1, weaponDataNode.TransformItemNumber1))
            {
                ShowErrorMessage(StringDataManager.Singleton.GetString(15, 48));
                return;
            }
            if (weaponDataNode.TransformItem2 > 0 && weaponDataNode.TransformItemNumber2 > 0 && !PlayerStatus.m_Instance.CheckItemAmount(weaponDataNode.TransformItem2, weaponDataNode.TransformItemNumber2))
            {
                ShowErrorMessage(StringDataManager.Singleton.GetString(15, 48));
                return;
            }
            if (weaponDataNode.TransformItem3 > 0 && weaponDataNode.TransformItemNumber3 > 0 && !PlayerStatus.m_Instance.CheckItemAmount(weaponDataNode.TransformItem3, weaponDataNode.TransformItemNumber3))
            {
                ShowErrorMessage(StringDataManager.Singleton.GetString(15, 48));
                return;
            }
            // The UI is not redrawn here; FX redraws it while m_bChangeImage is set, so the new
            // weapon appears during the effect.
            m_bChangeImage = true;
            GameGlobal.m_bUIEffect = true;
            PlayerStatus.m_Instance.TransformWeapon(_currentSelectedIndex + 1);
            // Scale tween on the weapon image during evolution.
            TweenScale tp = _weaponImage.GetComponent<TweenScale>();
            tp.Play();
            _WeaponEvolutionEffect.SetActive(true);
            _transformButton.gameObject.GetComponent<AudioSource>().Play();
        }

        /// <summary>
        /// On touch-down, the touch position is converted to world space through NGUI's current UI
        /// camera and then into the pressed object's local space, which places the effect under the
        /// finger.
        /// </summary>
        private void OnBlackBasePress(GameObject go, bool bState)
        {
            if(bState)
            {
                Vector3 vFingerPos = UICamera.currentCamera.ScreenToWorldPoint(UICamera.currentTouch.pos);
                Vector3 vPos = go.transform.InverseTransformPoint(vFingerPos);

                _touchEffectGroup.transform.localPosition = vPos;
                _touchEffectGroup.SetActive(true);

                TweenAlpha t1 = _touchEffect1.GetComponent<TweenAlpha>();
                TweenAlpha t2 = _touchEffect2.GetComponent<TweenAlpha>();
                TweenScale t3 = _touchEffect2.GetComponent<TweenScale>();
                
                // Every tween is rewound before playing, so repeated taps restart the effect.
                t1.ResetToBeginning();
                t2.ResetToBeginning();
                t3.ResetToBeginning();

                t1.Play();
                t2.Play();
                t3.Play();
            }
        } 

        /// <summary>
        /// Public end hook that hides the touch effect.
        /// </summary>
        public void TouchEffectEnd()
        {
            _touchEffectGroup.SetActive(false);
        }

        /// <summary>
        /// Redraws the weapon only while a transform effect is running; at any other time it does
        /// nothing.
        /// </summary>
        public void FX()
        {
            if(m_bChangeImage)
            {
                UpdateWeaponUI(_characterData.m_iWeaponGrade, _characterData.m_iWeaponLevel);
            }
        }

        /// <summary>
        /// 返回
        /// </summary>
        private void OnReturnClick(GameObject go)
        {
            // Returning is blocked during effects and by multi-finger touches.
            if(m_bLvUp || m_bChangeImage)
                return;
            
            if(Input.touchCount > 1)
                return;

            AndroidBreak();
        }

        /// <summary>
        /// All three saves run as soon as StartCoroutine is called, because they come before the
        /// first yield.
        /// </summary>
        private IEnumerator SaveData()
        {
            CSaveLoadData.SaveBasisData();
            CSaveLoadData.SaveBackpackData();
            CSaveLoadData.SaveCharacterData();
            yield return null;
        }

        /// <summary>
        /// Type 0 ends the enhance effect and type 1 ends the transform effect; the global effect
        /// flag is cleared for any value.
        /// </summary>
        public void ShowEffectEnd(int iType)
        {
            GameGlobal.m_bUIEffect = false;
            if(iType == 0)
            {
                m_bLvUp        = false;
                _WeaponLvEffect.SetActive(false);
            }
            else if(iType == 1)
            {
                m_bChangeImage = false;
                _WeaponEvolutionEffect.SetActive(false);
            }
        }

        /// <summary>
        /// Public close path: it clears the open UI name, hides the root, saves, and asks UIMap
        /// whether to show an achievement.
        /// </summary>
        public void AndroidBreak()
        {
            PlayerStatus.m_Instance.m_strOpenUIName = string.Empty;

            _root.SetActive(false);

            StartCoroutine(SaveData());


            Game.UI.Get<UIMap>().CheckShowGetAchievement();
        }

        /// <summary>
        /// 錯誤訊息按鈕
        /// </summary>
        void OnErrorMessageClick(GameObject gameObject)
        {
            // Hides the error message group.
            NGUITools.SetActive(_groupErrorMessage, false);
        }

        /// <summary>
        /// 關閉一行掉落關卡
        /// </summary>
        void OnCloseDropStages(GameObject gameObject)
        {
            // Hides the drop-stage panel.
            NGUITools.SetActive(_groupOneLineDropStages, false);
        }
    }
}
