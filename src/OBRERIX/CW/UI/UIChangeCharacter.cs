/*
 * Modal character-switch panel: Show nearly freezes game time, previews the active character and
 * fills the level labels, and releasing the Yes button runs AndroidBreak, which commits the
 * previewed choice and restores time. Awake gives the four control lists four slots, AssignControl
 * fills them by each child's index component, and IDs C001 to C004 map to slots 0 to 3 throughout.
 * Character buttons change only the preview in m_strSelectID. ChangePlayer compares it with
 * PlayerStatus.m_strUseCharID and, when they differ, saves the outgoing character's HP, MP, exp,
 * buffs and debuff before switching. Time stays near-frozen after Show until AndroidBreak runs.
 */
using UnityEngine;
using System.Collections.Generic;

namespace OBRERIX.CW.UI
{
	public class UIChangeCharacter : UILayer
	{

#region 宣告物件	
		//群組
		private Control m_Group;
		private Control m_BlackBase;

		private Control m_HeadImage;

		private Control m_TouchEffectGroup;
		private Control m_TouchEffect1;
		private Control m_TouchEffect2;

		private Control m_NameImage;
		private Control m_CharacterImage;

		private Control m_BtnYes;
		private Control m_BtnYesDown;

		private List<Control> m_BtnEffectList;
		private List<Control> m_BtnCharacter;
		private List<Control> m_LabelLVList;
		private List<Control> m_BtnCharacterCloseList;

		/// <summary>
		/// ID of the previewed character; it becomes the active character only when ChangePlayer
		/// runs.
		/// </summary>
		private string m_strSelectID;

		/// <summary>
		/// When true, presses on the slot-1 (C002) button are ignored and the head image is greyed.
		/// </summary>
		private bool m_bCantUse;
#endregion

#region Awake
	protected override void Awake()
	{
		// Each list gets four null slots because AssignControl writes into them by index instead
		// of adding. An index outside 0 to 3 on a child's component would throw
		// ArgumentOutOfRangeException. The slots are prepared ahead of base.Awake.
		m_BtnEffectList = new List<Control>();
		m_BtnCharacter = new List<Control>();
		m_BtnCharacterCloseList = new List<Control>();
		m_LabelLVList = new List<Control>();

		for(int i=0;i<4;i++)
		{
			Control control = null;
			m_BtnEffectList.Add(control);
			m_BtnCharacter.Add(control);
			m_BtnCharacterCloseList.Add(control);
			m_LabelLVList.Add(control);
		}

		base.Awake();
	}
#endregion

	/// <summary>
	/// Shows the button of each owned character. For C002 to C004 it also hides the matching close
	/// overlay; slot 0's overlay is not touched here, and buttons for unowned IDs keep their
	/// current state.
	/// </summary>
	private void Start()
	{
		m_bCantUse = false;

		for(int i=0;i<PlayerStatus.m_Instance.m_CharList.Count;i++)
		{
			if(PlayerStatus.m_Instance.m_CharList[i].m_strCharID.Equals("C001"))
			{
				m_BtnCharacter[0].GameObject.SetActive(true);
			}
			else if(PlayerStatus.m_Instance.m_CharList[i].m_strCharID.Equals("C002"))
			{
				m_BtnCharacter[1].GameObject.SetActive(true);
				m_BtnCharacterCloseList[1].GameObject.SetActive(false);
			}
			else if(PlayerStatus.m_Instance.m_CharList[i].m_strCharID.Equals("C003"))
			{
				m_BtnCharacter[2].GameObject.SetActive(true);
				m_BtnCharacterCloseList[2].GameObject.SetActive(false);
			}
			else if(PlayerStatus.m_Instance.m_CharList[i].m_strCharID.Equals("C004"))
			{
				m_BtnCharacter[3].GameObject.SetActive(true);
				m_BtnCharacterCloseList[3].GameObject.SetActive(false);
			}
		}
	}
    #region 圖片與觸發事件　
    /// <summary>
    /// Binds children by object name. For the four repeated kinds the slot comes from an ImageData,
    /// BtnIndex or LabelData component on the child, so those children must carry one.
    /// </summary>
    protected override void AssignControl(Transform sender)
	{
		switch(sender.name)
		{
		//群組
		case "Group" :
			m_Group = sender;
			break;

		case "BlackBase" :
			m_BlackBase = sender;
			m_BlackBase.OnPress += BlackBaseOnPress;
			break;

		case "HeadImage" :
			m_HeadImage = sender;
			break;

		case "TouchEffectGroup" :
			m_TouchEffectGroup = sender;
			break;

		case "TouchEffect1" :
			m_TouchEffect1 = sender;
			break;

		case "TouchEffect2" :
			m_TouchEffect2 = sender;
			break;

		case "BtnEffect" :
			Control control = sender;
			m_BtnEffectList[control.GetComponent<ImageData>().m_iIndex] = control;
			break;

		case "BtnCharacter" :
			control = sender;
			control.OnPress += BtnCharacterOnPress;
			m_BtnCharacter[control.GetComponent<BtnIndex>().m_iIndex] = control;
			break;

		case "LabelLV" :
			control = sender;
			m_LabelLVList[control.GetComponent<LabelData>().m_iIndex] = control;
			break;

		case "BtnCharacterClose" :
			control = sender;
			m_BtnCharacterCloseList[control.GetComponent<BtnIndex>().m_iIndex] = control;
			break;

		case "NameImage" :
			m_NameImage = sender;
			break;

		case "CharacterImage" :
			m_CharacterImage = sender;
			break;

		case "BtnYes" :
			m_BtnYes = sender;
			m_BtnYes.OnPress += BtnYesOnPress;
			break;

		case "BtnYesDown" :
			m_BtnYesDown = sender;
			break;
			
		}
	}
    #endregion
    #region 顯示與隱藏
    public void Show()
	{	
		// Marks this panel as the open UI; AndroidBreak clears it again.
		PlayerStatus.m_Instance.m_strOpenUIName = gameObject.name;
		GameGlobal.m_bTimeOut = true;
		// The time scale is a tiny positive value rather than zero, and AndroidBreak sets it back
		// to 1.
		Time.timeScale = 0.000001f; 
		m_Group.GameObject.SetActive(true);
	
		// Cleared first so that SetSelectData's Equals call has a non-null string and never skips
		// loading the active character's picture.
		m_strSelectID = string.Empty;
		SetSelectData(PlayerStatus.m_Instance.m_strUseCharID);

		// When m_iNothingnessStatus is 1 and m_iShuttle is 0, slot 1 is locked and the head image
		// is tinted to grey (0.31 per channel); otherwise both reset.
		if(PlayerStatus.m_Instance.m_iNothingnessStatus == 1 && PlayerStatus.m_Instance.m_iShuttle == 0)
		{
			m_bCantUse = true;
			m_HeadImage.GetComponent<UISprite>().color = new Color(0.31f,0.31f,0.31f);
		}
		else
		{
			m_bCantUse = false;
			m_HeadImage.GetComponent<UISprite>().color = Color.white;
		}

		// Only owned characters get their level written; labels for other IDs keep their previous
		// text.
		for(int i=0;i<PlayerStatus.m_Instance.m_CharList.Count;i++)
		{
			CharacterBaseNode charNode = PlayerStatus.m_Instance.m_CharList[i];
			if(charNode.m_strCharID.Equals("C001"))
			{
				m_LabelLVList[0].Text = charNode.m_iLevel.ToString();
			}
			else if(charNode.m_strCharID.Equals("C002"))
			{
				m_LabelLVList[1].Text = charNode.m_iLevel.ToString();
			}
			else if(charNode.m_strCharID.Equals("C003"))
			{
				m_LabelLVList[2].Text = charNode.m_iLevel.ToString();
			}
			else if(charNode.m_strCharID.Equals("C004"))
			{
				m_LabelLVList[3].Text = charNode.m_iLevel.ToString();
			}
		}
	}

	/// <summary>
	/// Returns early when strName is already previewed. Otherwise it loads texture "I"+ID from the
	/// Illusion bundle and sizes the UITexture to the texture's own pixels: C003 loads IC003 and
	/// sets sprite C003Word. If the texture is missing, the old picture stays but the name sprite
	/// still changes.
	/// </summary>
	private void SetSelectData(string strName)
	{
		if(m_strSelectID.Equals(strName))
			return;
		
		m_strSelectID = strName;
 
		Texture texture = Game.AssetBundle.Load("Illusion","I" + strName) as Texture;
		if(texture != null)
		{
			UITexture uiTexture = m_CharacterImage.GetComponent<UITexture>();
			uiTexture.mainTexture = texture;
			uiTexture.width = texture.width;
			uiTexture.height = texture.height;
		}
		
		m_NameImage.SpriteName = strName + "Word";
	}
	#endregion

	#region 觸發事件
	/// <summary>
	/// A press enlarges the button to 1.1 and shows its effect. A release restores both and, unless
	/// PlayerStatus.m_bChange is set, previews the ID in BtnIndex.m_strMsg. Nothing is committed
	/// here.
	/// </summary>
	private void BtnCharacterOnPress(GameObject go, bool bState)
	{
		// Ignored while more than one finger is on the screen.
		if(Input.touchCount > 1)
			return;
		
		BtnIndex btnIndex = go.GetComponent<BtnIndex>();
		// Slot 1 stays locked for both press and release while m_bCantUse holds.
		if(m_bCantUse && btnIndex.m_iIndex == 1)
			return;
		
        if (bState)
        {
			m_BtnEffectList[btnIndex.m_iIndex].GameObject.SetActive(true);
			go.transform.localScale = new Vector3(1.1f,1.1f,1.1f);
		}
        else
        {
			m_BtnEffectList[btnIndex.m_iIndex].GameObject.SetActive(false);
			go.transform.localScale = Vector3.one;

			if(!PlayerStatus.m_Instance.m_bChange)
				SetSelectData(btnIndex.m_strMsg);
        }
	}

    /// <summary>
    /// On press only, the UI camera turns the screen touch into a world point, and that point is
    /// converted into BlackBase's local space to place the effect. All three tweens are rewound
    /// before playing so that repeated taps restart them.
    /// </summary>
    private void BlackBaseOnPress(GameObject go, bool bState)
    {
        if (bState)
        {
            Vector3 worldPos = UICamera.currentCamera.ScreenToWorldPoint(UICamera.currentTouch.pos);
            Vector3 lp = go.transform.InverseTransformPoint(worldPos);
			m_TouchEffectGroup.GameObject.transform.localPosition = lp;
			m_TouchEffectGroup.GameObject.SetActive(true);
			
			TweenAlpha tweenAlpha1 = m_TouchEffect1.GetComponent<TweenAlpha>();
			TweenAlpha tweenAlpha2 = m_TouchEffect2.GetComponent<TweenAlpha>();
			TweenScale tweenScale = m_TouchEffect2.GetComponent<TweenScale>();
			tweenAlpha1.ResetToBeginning();
			tweenAlpha2.ResetToBeginning();
			tweenScale.ResetToBeginning();
			tweenAlpha1.Play();
			tweenAlpha2.Play();
			tweenScale.Play();
		}
	}

	public void TouchEffectEnd()
	{
		m_TouchEffectGroup.GameObject.SetActive(false);
	}

    /// <summary>
    /// A press only shows the pressed image; the panel closes and commits on release.
    /// </summary>
    private void BtnYesOnPress(GameObject go, bool bState)
	{
		if(Input.touchCount > 1)
			return;
		
        if (bState)
		{
			m_BtnYesDown.GameObject.SetActive(true);
		}
        else
        {
			m_BtnYesDown.GameObject.SetActive(false);

			AndroidBreak();
        }
	}
	#endregion

	#region 換玩家
	/// <summary>
	/// Does nothing when the previewed ID already equals the active one.
	/// </summary>
	private void ChangePlayer()
	{
		if(!m_strSelectID.Equals(PlayerStatus.m_Instance.m_strUseCharID))
		{
			//保存換人前的目前角色狀態
			StageCharDataNode stageCharDataNode = PlayerStatus.m_Instance.GetStageCharData(PlayerStatus.m_Instance.m_strUseCharID);
			// The stage data was fetched under the still-active ID, so this save must run before
			// m_strUseCharID is replaced below.
			stageCharDataNode.m_iHp = PlayerStatus.m_Instance.m_iNowHp;
			stageCharDataNode.m_iMp = PlayerStatus.m_Instance.m_iNowMp;
			stageCharDataNode.m_iExp = PlayerStatus.m_Instance.m_iGetExp;
			// Buffs are rebuilt, not shared. Each copy keeps its remaining time as end minus now
			// (end 30 and now 12 store 18), and its own timers are zeroed.
			stageCharDataNode.m_BuffNodeList.Clear();
			for(int i=0;i<PlayerStatus.m_Instance.m_BuffList.Count;i++)
			{
				BuffNode buffNode = new BuffNode();
				buffNode.m_fAddValue = PlayerStatus.m_Instance.m_BuffList[i].m_fAddValue;
				buffNode.m_fEndTime = 0.0f;
				buffNode.m_fNowTime = 0.0f;
				buffNode.m_fSurplusTime = PlayerStatus.m_Instance.m_BuffList[i].m_fEndTime - 
					PlayerStatus.m_Instance.m_BuffList[i].m_fNowTime;
				buffNode.m_iAddType = PlayerStatus.m_Instance.m_BuffList[i].m_iAddType;
				buffNode.m_iAddValue = PlayerStatus.m_Instance.m_BuffList[i].m_iAddValue;
				buffNode.m_iEffectType = PlayerStatus.m_Instance.m_BuffList[i].m_iEffectType;
				stageCharDataNode.m_BuffNodeList.Add(buffNode);
			}
			// The debuff is stored by reference instead of being rebuilt, so its remaining time is
			// written onto that same object.
			stageCharDataNode.m_DeBuffNode = PlayerStatus.m_Instance.m_DeBuffNode;
			if(stageCharDataNode.m_DeBuffNode != null)
			{
				stageCharDataNode.m_DeBuffNode.m_fSurplusTime = PlayerStatus.m_Instance.m_DeBuffNode.m_fEndTime - 
					PlayerStatus.m_Instance.m_DeBuffNode.m_fNowTime;
			}
			
			PlayerStatus.m_Instance.m_strUseCharID = m_strSelectID;
			//設定換玩家參數
			HeroControl heroControl = PlayerStatus.m_Instance.m_goPlayer.GetComponent<HeroControl>();
			// The jump state is read from the current player object before SetCharacterData runs.
			GameGlobal.m_bChangeModelJump = PlayerStatus.m_Instance.m_goPlayer.GetComponent<HeroControl>().CheckJump();
			PlayerStatus.m_Instance.SetCharacterData();
			PlayerStatus.m_Instance.CheckEquipAbility();
			
			//重設UI
			Game.UI.Get<UIControl>().ChangePlayer();
			
			//設定換玩家後的武器資訊
			CharacterBaseNode charBaseNode = PlayerStatus.m_Instance.GetChar();
			// Weapon data is looked up by the new character's ID, weapon grade and weapon level.
			WeaponDataNode node = WeaponDataManager.Singleton.GetWeaponDataNode(charBaseNode.m_strCharID,charBaseNode.m_iWeaponGrade,
				charBaseNode.m_iWeaponLevel);
			PlayerStatus.m_Instance.m_WeaponData = node;
		}
	}

	/// <summary>
	/// Commits the preview unless PlayerStatus.m_bChange is set, then hides the group. It undoes
	/// each global setting Show made: the open-UI name, the time-out flag and the time scale.
	/// </summary>
	public void AndroidBreak()
	{
		PlayerStatus.m_Instance.m_strOpenUIName = string.Empty;
		if(!PlayerStatus.m_Instance.m_bChange)
			ChangePlayer();
		
		m_Group.GameObject.SetActive(false);
		GameGlobal.m_bTimeOut = false;
		Time.timeScale = 1.0f; 
	}
	#endregion

	private void OnDestroy()
	{
		// Drops the preview texture reference when the panel is destroyed.
		m_CharacterImage.Texture = null;
	}

	private void Update()
	{

	}

	}
}
