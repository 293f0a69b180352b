using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Acme.CW.UI;

namespace OBRERIX.CW.UI
{
	public class UINewbie : UILayer
	{
		private Control m_Group;					

		private Control m_TipGroup;					
		private Control m_LabelNewbieTipBack;		
		private Control m_LabelNewbieTip;			
		private Control m_SpriteCover;				

		private Control m_LabelGroup;				
		private Control m_LabelNewbieTitle;			
		private Control m_LabelNewbieTitleLine;		

		private Control m_ScreenBackground;			

		private Control m_TalkGroup;				
		private Control m_NextPage;					
		private Control m_LabelTalk;				
		private Control m_LabelNameLeft;			
		private Control m_NameBaseLeft;				
		private Control m_TalkBackground;			
		private Control m_TalkBackgroundCover;		

		private Control m_PromptGroup;				
		private Control m_PromptFocus;				
		private Control m_PromptArrow;				
		private Control m_LabelDoubleClick;			

		private Control m_BtnSkip;					

		private TalkGroupNode m_TalkGroupNode;		
		private int m_iIndex;						
		private int m_iWordIndex;					
		private int m_iCount;						
		private string m_strMsg;					
		private float m_fOverTime;					
		private float m_fStartTime;					
		private bool m_bShowWord;					
		private int m_iBaseWidth;					
		private float m_fShowWordTick;				

		private AudioSource m_LabelTalkAudioSource;	

		private bool m_bCheckUIEffect;				

		private string m_strSkip;					

		private int m_iDollyCount;					
		private float m_fDollySizePerFrame;			

		private Camera m_Camera;					

		private NBCommand m_NBCommand;				

		private Transform m_FocusTransform = null;	

		public void SetNewbieCommand(NBCommand nbCommand)
		{
			#if _DebugMode
			Debug.Log("Set NBCommand:" + nbCommand.ToString());
			#endif
			m_NBCommand = nbCommand;
		}

		protected override void Awake()
		{
			base.Awake();
		}

		private void Start ()
		{
			m_iIndex = 0;
			m_iWordIndex = 0;
			m_iCount = 0;
			m_strMsg = string.Empty;
			m_fOverTime = 0;
			m_fStartTime = 0;
			m_bShowWord = false;
			m_iBaseWidth = 155;
			m_fShowWordTick = 0.1f;

			m_bCheckUIEffect = false;

			m_iDollyCount = 0;
			m_fDollySizePerFrame = 0;
		}
		
		private void Update ()
		{
			if (m_bShowWord)
			{
				if (Time.time >= m_fOverTime && m_fOverTime != 0)
				{
					m_LabelTalk.Text = m_strMsg;
					m_bShowWord = false;
					m_iWordIndex = 0;
					m_fOverTime = 0;
					UpdateNextPageCheck();
				}
				else if (Time.time - m_fStartTime >= m_fShowWordTick)
				{
					m_fStartTime = Time.time;
					m_iWordIndex ++;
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

			if (m_iDollyCount > 0)
			{
				m_Camera.orthographicSize = m_Camera.orthographicSize + m_fDollySizePerFrame;
				m_iDollyCount --;

				if (m_iDollyCount == 0)
				{
					Game.NewbieCommand.Next();
				}
			}

			if (m_bCheckUIEffect && !GameGlobal.m_bUIEffect)
			{
				m_bCheckUIEffect = false;
				Game.NewbieCommand.Next();
			}
		}
		
		void FixedUpdate()
		{

		}

		protected override void AssignControl(Transform sender)
		{
			switch(sender.name)
			{
				case "Group":
					m_Group	= (Control)sender;
					break;
				case "TipGroup":
					m_TipGroup = (Control)sender;
					break;
				case "LabelNewbieTipBack":
					m_LabelNewbieTipBack = (Control)sender;
					break;
				case "LabelNewbieTip":
					m_LabelNewbieTip = (Control)sender;
					break;
				case "SpriteCover":
					m_SpriteCover = (Control)sender;
					break;
				case "LabelGroup":
					m_LabelGroup = (Control)sender;
					break;
				case "LabelNewbieTitle":
					m_LabelNewbieTitle = (Control)sender;
					break;
				case "LabelNewbieTitleLine":
					m_LabelNewbieTitleLine = (Control)sender;
					break;
				case "ScreenBackground":
					m_ScreenBackground = (Control)sender;
					break;
				case "TalkGroup":
					m_TalkGroup = (Control)sender;
					break;
				case "LabelTalk":
					m_LabelTalk = (Control)sender;
					m_LabelTalkAudioSource = m_LabelTalk.GameObject.GetComponent<AudioSource>();
					break;
				case "NextPage":
					m_NextPage = (Control)sender;
					break;
				case "LabelNameLeft":
					m_LabelNameLeft = (Control)sender;
					break;
				case "NameBaseLeft":
					m_NameBaseLeft = (Control)sender;
					break;
				case "TalkBackground":
					m_TalkBackground = (Control)sender;
					break;
				case "TalkBackgroundCover":
					m_TalkBackgroundCover = (Control)sender;
					m_TalkBackgroundCover.OnClick += this.TalkBackgroundCoverOnClick;
					break;
				case "PromptGroup":
					m_PromptGroup = (Control)sender;
					break;
				case "PromptFocus":
					m_PromptFocus = (Control)sender;
					break;
				case "PromptArrow":
					m_PromptArrow = (Control)sender;
					break;
				case "LabelDoubleClick":
					m_LabelDoubleClick = (Control)sender;
					break;
				case "BtnSkip":
					m_BtnSkip = (Control)sender;
					m_BtnSkip.OnClick += this.BtnSkipOnClick;
					break;
			}
		}

		public void Show()
		{
			m_Group.GameObject.SetActive(true);
		}

		public void Hide()
		{
			m_Group.GameObject.SetActive(false);
		}

		public void SwitchNewbieTip(bool bNext, bool bOpen, int iType = 0, int iID = 0)
		{
			m_TipGroup.GameObject.SetActive (bOpen);

			if (bOpen)
			{
				string strMsg = Game.StringData.GetString(iType, iID);
				m_LabelNewbieTip.Text = strMsg;
			}

			if (bNext)
			{
				Game.NewbieCommand.Next();
			}
		}

		public void ShowTitle(bool bOpen, int iType, int iID)
		{
			m_LabelNewbieTitle.GameObject.SetActive(bOpen);
			m_LabelNewbieTitleLine.GameObject.SetActive(bOpen);

			if (bOpen)
			{
				TweenAlpha tweenAlpha = m_LabelNewbieTitle.GameObject.GetComponent<TweenAlpha>();
				
				if (tweenAlpha != null)
				{
					tweenAlpha.Play();
				}
				
				TweenScale tweenScale = m_LabelNewbieTitleLine.GetComponent<TweenScale>();
				
				if (tweenScale != null)
				{
					tweenScale.Play();
				}
			}
		}

		public void ShowTitleEnd()
		{
			m_LabelNewbieTitle.GameObject.SetActive(false);
			m_LabelNewbieTitleLine.GameObject.SetActive(false);

			m_LabelNewbieTitle.GameObject.GetComponent<TweenAlpha>().ResetToBeginning();
			m_LabelNewbieTitleLine.GetComponent<TweenScale>().ResetToBeginning();

			Game.NewbieCommand.Next();
		}

		public void ShowScreenBackground(bool bOpen)
		{
			m_ScreenBackground.GameObject.SetActive(bOpen);

			Game.NewbieCommand.Next();
		}

		public void SwitchSpriteCover(bool bOpen)
		{
			m_SpriteCover.GameObject.SetActive(bOpen);
		}

		public void SwitchBtnFlicker(bool bOnFlicker, Transform trs)
		{
			if (bOnFlicker)
			{
				TweenAlpha tweenAlpha = trs.GetComponent<TweenAlpha>();
				
				if (tweenAlpha != null)
				{
					tweenAlpha.style = UITweener.Style.Loop;
					tweenAlpha.enabled = true;
					tweenAlpha.duration = 0.5f;
					tweenAlpha.ResetToBeginning();
					tweenAlpha.Play();
				}
			}
			else
			{
				TweenAlpha tweenAlpha = trs.GetComponent<TweenAlpha>();
				
				if (tweenAlpha != null)
				{
					tweenAlpha.style = UITweener.Style.Once;
					tweenAlpha.duration = 0.2f;
					tweenAlpha.enabled = false;
				}
				
				UITexture uiTexture = trs.GetComponent<UITexture>();
				if (uiTexture != null)
				{
					uiTexture.alpha = 1f;
				}
			}
		}

		public void SwitchDialogue(bool bNext, bool bOpen, bool bOpenBG, int iMsgID)
		{
			m_TalkGroup.GameObject.SetActive(bOpen);
			SwitchDialogueBackGround(false, bOpenBG);

			if (!bOpen)
			{
				if (bNext)
				{
					Game.NewbieCommand.Next();
				}

				return;
			}
			
			m_TalkGroupNode = Game.TalkData.GetTalkGroupNode(iMsgID);

			if (m_TalkGroupNode != null)
			{
				m_iIndex = 0;
				SetTalkMsg();
			}

			if (bNext)
			{
				Game.NewbieCommand.Next();
			}
		}

		public void SwitchDialogueBackGround(bool bNext, bool bOpen)
		{
			m_TalkBackground.GameObject.SetActive(bOpen);

			if (bNext)
			{
				Game.NewbieCommand.Next();
			}
		}

		public void SwitchPromptArrow(bool bNext, bool bOpen, Transform trsTarget, int iClass, Vector3 vPosOffset, Vector3 vRotation, float fTweenValue)
		{
			if (bOpen)
			{
				Vector3 vPos = trsTarget.localPosition;
				Transform trsArrow = m_PromptArrow.GameObject.transform;
				trsArrow.localPosition = new Vector3 (vPos.x + vPosOffset.x, vPos.y + vPosOffset.y, vPos.z + vPosOffset.z);
				trsArrow.localEulerAngles = vRotation;

				float fX = trsArrow.localPosition.x;
				float fY = trsArrow.localPosition.y;
				
				TweenPosition tweenPosition = trsArrow.GetComponent<TweenPosition>();
				
				switch(iClass)
				{
				case 0:
					tweenPosition.from.x = fX;
					tweenPosition.to.x = fX;
					tweenPosition.from.y = fY;
					tweenPosition.to.y = fY + fTweenValue;
					break;
				case 1:
					tweenPosition.from.x = fX;
					tweenPosition.to.x = fX + fTweenValue;
					tweenPosition.from.y = fY;
					tweenPosition.to.y = fY;
					break;
				case 2:
					tweenPosition.from.x = fX;
					tweenPosition.to.x = fX;
					tweenPosition.from.y = fY;
					tweenPosition.to.y = fY - fTweenValue;
					break;
				case 3:
					tweenPosition.from.x = fX;
					tweenPosition.to.x = fX - fTweenValue;
					tweenPosition.from.y = fY;
					tweenPosition.to.y = fY;
					break;
				default:
					break;
				}
			}

			m_PromptArrow.GameObject.SetActive(bOpen);

			if (bNext)
			{
				Game.NewbieCommand.Next();
			}
		}

		public void SwitchPromptFocus(bool bNext, int iEventListenType, bool bOpen, Transform trsTarget, Vector3 vPosTarget, float fOffsetLeft, float fOffsetRight, float fOffsetTop, float fOffsetDown)
		{
			if (bOpen)
			{
				trsTarget.gameObject.SetActive(true);
				m_PromptFocus.GameObject.transform.localPosition = vPosTarget;

				PromptBackgroundController promptBackgroundController = m_PromptFocus.GetComponent<PromptBackgroundController>();
				if (promptBackgroundController != null)
				{
					promptBackgroundController.SetOffsetPosition(fOffsetLeft, fOffsetRight, fOffsetTop, fOffsetDown);
				}

				if (iEventListenType == 1)
				{
					UIEventListener.Get(trsTarget.gameObject).onClick += OnClickNewbieNextStep;
					m_FocusTransform = trsTarget;
				}
				else if (iEventListenType == 2)
				{
					UIEventListener.Get(trsTarget.gameObject).onPress += OnPressNewbieNextStep;
					m_FocusTransform = trsTarget;
				}
				else if (iEventListenType == 3)
				{
					UIEventListener.Get(trsTarget.gameObject).onDoubleClick += OnDoubleClickNewbieNextStep;
					m_FocusTransform = trsTarget;
				}
			}
			else
			{
				UIEventListener.Get(trsTarget.gameObject).onClick -= OnClickNewbieNextStep;
				UIEventListener.Get(trsTarget.gameObject).onPress -= OnPressNewbieNextStep;
				UIEventListener.Get(trsTarget.gameObject).onDoubleClick -= OnDoubleClickNewbieNextStep;

				if (m_FocusTransform == trsTarget)
				{
					m_FocusTransform = null;
				}
			}
			
			m_PromptFocus.GameObject.SetActive(bOpen);
			
			if (bNext)
			{
				Game.NewbieCommand.Next();
			}
		}

		public void SwitchPromptFocus2(bool bNext, int iEventListenType, bool bOpen, Transform trsTarget, int iClass)
		{
			if (trsTarget == null)
			{
				if (bNext)
				{
					Game.NewbieCommand.Next();
				}

				return;
			}

			if (bOpen)
			{
				m_PromptGroup.GameObject.transform.parent = trsTarget;

				int iWitdh = 0;
				int iHeight = 0;
				Vector2 vAnchor = Vector2.zero;
				UISprite uiSprite = trsTarget.GetComponent<UISprite>();

				if (uiSprite != null)
				{
					iWitdh = uiSprite.width / 2;
					iHeight = uiSprite.height / 2;
					vAnchor = uiSprite.pivotOffset;
					
				}
				else
				{
					UITexture uiTexture = trsTarget.GetComponent<UITexture>();

					if (uiTexture != null)
					{
						iWitdh = uiTexture.width / 2;
						iHeight = uiTexture.height / 2;
						vAnchor = uiTexture.pivotOffset;
					}
					else
					{
						iWitdh = iHeight = 100;
						vAnchor = Vector2.zero;
					}
				}

				int iX = 0;
				int iY = 0;

				if (vAnchor.x == 0)
				{
					iX = iWitdh;
				}
				else if (vAnchor.x == 1)
				{
					iX = -iWitdh;
				}

				if (vAnchor.y == 0)
				{
					iY = iHeight;
				}
				else if (vAnchor.y == 1)
				{
					iY = -iHeight;
				}
					
				m_PromptGroup.GameObject.transform.localPosition = new Vector3(iX, iY, 0);
				m_PromptFocus.GameObject.transform.localPosition = Vector3.zero;

				PromptBackgroundController promptBackgroundController = m_PromptFocus.GetComponent<PromptBackgroundController>();
				if (promptBackgroundController != null)
				{
					promptBackgroundController.SetOffsetPosition(-iWitdh * 0.7f, iWitdh * 0.7f, iHeight * 0.7f, -iHeight * 0.7f);
				}

				Vector3 vPosArrow;
				Vector3 vRoArrow;
				Vector3 vPromptArrow = m_PromptArrow.GameObject.transform.localPosition;
				Vector3 vPromptArrowRo = m_PromptArrow.GameObject.transform.localEulerAngles;

				switch(iClass)
				{
				case 0:
					vPosArrow = new Vector3(0, iHeight + 10, vPromptArrow.z);
					vRoArrow = new Vector3(vPromptArrowRo.x, vPromptArrowRo.y, 0);
					break;
				case 1:
					vPosArrow = new Vector3(iWitdh + 10, 0, vPromptArrow.z);
					vRoArrow = new Vector3(vPromptArrowRo.x, vPromptArrowRo.y, -90);
					break;
				case 2:
					vPosArrow = new Vector3(0, -iHeight - 10, vPromptArrow.z);
					vRoArrow = new Vector3(vPromptArrowRo.x, vPromptArrowRo.y, 180);
					break;
				case 3:
					vPosArrow = new Vector3(-iWitdh - 10, 0, vPromptArrow.z);
					vRoArrow = new Vector3(vPromptArrowRo.x, vPromptArrowRo.y, 90);
					break;
				default:
					vPosArrow = Vector3.zero;
					vRoArrow = Vector3.zero;
					break;
				}
					
				SwitchPromptArrow(false, true, m_PromptFocus.GameObject.transform, iClass, vPosArrow, vRoArrow, 10f);

				if (iEventListenType != 0)
				{
					if (iEventListenType == 1)
					{
						UIEventListener.Get(trsTarget.gameObject).onClick += OnClickNewbieNextStep;
						m_LabelDoubleClick.GameObject.SetActive(false);
					}
					else if (iEventListenType == 2)
					{
						UIEventListener.Get(trsTarget.gameObject).onPress += OnPressNewbieNextStep;
						m_LabelDoubleClick.GameObject.SetActive(false);
					}
					else if (iEventListenType == 3)
					{
						UIEventListener.Get(trsTarget.gameObject).onDoubleClick += OnDoubleClickNewbieNextStep;
						m_LabelDoubleClick.GameObject.SetActive(true);
					}

					m_FocusTransform = trsTarget;
				}
			}
			else
			{
				m_PromptGroup.GameObject.transform.parent = m_Group.GameObject.transform;

				UIEventListener.Get(trsTarget.gameObject).onClick -= OnClickNewbieNextStep;
				UIEventListener.Get(trsTarget.gameObject).onPress -= OnPressNewbieNextStep;
				UIEventListener.Get(trsTarget.gameObject).onDoubleClick -= OnDoubleClickNewbieNextStep;
				m_LabelDoubleClick.GameObject.SetActive(false);

				if (m_FocusTransform == trsTarget)
				{
					m_FocusTransform = null;
				}
			}
			
			m_PromptFocus.GameObject.SetActive(bOpen);
			m_PromptArrow.GameObject.SetActive(bOpen);

			if (bNext)
			{
				Game.NewbieCommand.Next();
			}
		}

		public void SwitchBtnSkip(bool bNext, bool bOpen = false, string strSkip = "")
		{
			m_BtnSkip.GameObject.SetActive(bOpen);
			m_strSkip = strSkip;

			if (bNext)
			{
				Game.NewbieCommand.Next();
			}
		}

		public void SetScrollView(Transform trsTarget, float fDelta)
		{
			UIScrollView uiScrollView = trsTarget.GetComponent<UIScrollView>();

			if (uiScrollView != null)
			{
				uiScrollView.Scroll(fDelta);
			}

			Game.NewbieCommand.Next();
		}

		public void DragScrollView (Transform trsTarget, Vector3 vTargetPos, float fTime)
		{
			Vector3 vResult = vTargetPos - trsTarget.localPosition;

			if ((vTargetPos.x == 0 && vTargetPos.y == 0) || fTime == 0)
			{
				trsTarget.localPosition = vTargetPos;
				Game.NewbieCommand.Next();
				return;
			}

			TweenPosition tweenPosition = trsTarget.GetComponent<TweenPosition>();
			tweenPosition.from = trsTarget.localPosition;
			tweenPosition.to = new Vector3(vTargetPos.x, vTargetPos.y, 0);
			Vector2 vOffset = new Vector2(-vTargetPos.x, -vTargetPos.y);
			trsTarget.GetComponent<UIPanel>().clipOffset = vOffset;
			tweenPosition.Play();
			tweenPosition.AddOnFinished(DragScrollViewOnFinished);
		}

		private void DragScrollViewOnFinished()
		{
			Game.NewbieCommand.Next();
		}

		public void SetActiveGObj(bool bNext, bool bActive, Transform trsTarget)
		{
			trsTarget.gameObject.SetActive(bActive);

			if (bNext)
			{
				Game.NewbieCommand.Next();
			}
		}

		public void SetEnableBoxCollider(bool bNext, bool bActive, Transform trsTarget)
		{
			BoxCollider[] objBoxColliders = trsTarget.GetComponents<BoxCollider>();
			for (int i = 0; i < objBoxColliders.Length; i ++)
			{
				objBoxColliders[i].enabled = bActive;
			}
			
			if (bNext)
			{
				Game.NewbieCommand.Next();
			}
		}

		public void RunCameraMovement_Dolly(float fFrom, float fTo, float fTime)
		{
			m_Camera = NGUITools.FindCameraForLayer(gameObject.layer);
			if (m_Camera != null)
			{
				float fResult = fTo - fFrom;
				
				if (fResult == 0 || fTime == 0)
				{
					m_Camera.orthographicSize = fTo;
					Game.NewbieCommand.Next();
					return;
				}
				
				int iFrames = (int)(1.0f / Time.deltaTime);
				m_iDollyCount = (int)(iFrames * fTime);
				m_fDollySizePerFrame = fResult / m_iDollyCount;

				#if _DebugMode
				Debug.LogWarning("iFrames:" + iFrames + " m_iDollyCount:" + m_iDollyCount + " m_fDollySizePerFrame:" + m_fDollySizePerFrame);
				#endif
			}
			else
			{
				#if _DebugMode
				Debug.LogError("Camera is null.");
				#endif
				Game.NewbieCommand.Next();
				return;
			}
		}

		private void OnClickNewbieNextStep(GameObject go)
		{
			#if _DebugMode
			Debug.Log("OnClickNewbieNextStep.");
			#endif

			if (m_FocusTransform == null || m_FocusTransform.gameObject != go)
			{
				return;
			}
			
			m_FocusTransform = null;
			UIEventListener.Get(go).onClick -= OnClickNewbieNextStep;
			Game.NewbieCommand.Next();
		}

		private void OnPressNewbieNextStep(GameObject go, bool bState)
		{
			#if _DebugMode
			Debug.Log("OnPressNewbieNextStep." + bState);
			#endif

			if (!bState)
			{
				#if _DebugMode
				Debug.Log("OnPressNewbieNextStep!!");
				#endif
				if (m_FocusTransform == null || m_FocusTransform.gameObject != go)
				{
					return;
				}
				
				m_FocusTransform = null;
				UIEventListener.Get(go).onPress -= OnPressNewbieNextStep;
				Game.NewbieCommand.Next();
			}
		}

		private void OnDoubleClickNewbieNextStep(GameObject go)
		{
			if (Input.touchCount > 1)
			{
				return;
			}

			#if _DebugMode
			Debug.Log("OnDoubleClickNewbieNextStep.");
			#endif

			if (m_FocusTransform == null || m_FocusTransform.gameObject != go)
			{
				return;
			}

			m_FocusTransform = null;
			UIEventListener.Get(go).onDoubleClick -= OnDoubleClickNewbieNextStep;
			Game.NewbieCommand.Next();
		}
		
		private void BtnSkipOnClick(GameObject go)
		{
			SwitchDialogue(false, false, false, 0);
			SwitchPromptFocus2(false, 0, false, m_FocusTransform, 0);
			m_FocusTransform = null;

			UIClearing uiClearing;

			switch(m_strSkip)
			{
				case "Teaching1":
					GameGlobal.m_bCantHurt = true;
					GameGlobal.m_bUncontrollable = true;
					string strNewbie = "Teaching1";
					
					if (!PlayerPrefs.HasKey(strNewbie))
					{
						PlayerPrefs.SetInt(strNewbie, 1);

						//Tracking
						Game.TrackManager.UpdateNewbieEvent(strNewbie);
					}
					
					PlayerStatus.m_Instance.m_strPlayNewbie = Game.NewbieCommand.GetNextNewbieID();
					PlayerPrefs.SetString("Newbie", PlayerStatus.m_Instance.m_strPlayNewbie);
					
					//Gift start
					if (PlayerStatus.m_Instance.CheckBackpackSpace(3))
					{
						PlayerStatus.m_Instance.AddItem(451, 6, false);
						PlayerStatus.m_Instance.AddItem(461, 6, false);
						PlayerStatus.m_Instance.AddItem(471, 6, false);
					}

					PlayerStatus.m_Instance.AddMoney(8000);
					
					CharacterBaseNode objCharBaseNode = PlayerStatus.m_Instance.GetChar("C001");
					
					if (objCharBaseNode != null)
					{
						PlayerStatus.m_Instance.AddExp(objCharBaseNode, 175);
					}
					
					PlayerStatus.m_Instance.SaveStageSchedule();
					//Gift end

					uiClearing = Game.UI.Get<UIClearing>();
					if (uiClearing != null)
					{
						uiClearing.BreakHome();
						GameGlobal.OnEndBattle(false);
					}
					break;
				case "Teaching3":
					strNewbie = "Teaching3";
					
					if (!PlayerPrefs.HasKey(strNewbie))
					{
						PlayerPrefs.SetInt(strNewbie, 1);

						//Tracking
						Game.TrackManager.UpdateNewbieEvent(strNewbie);
					}
					
					PlayerStatus.m_Instance.m_strPlayNewbie = "Teaching4";
					PlayerPrefs.SetString("Newbie", "Teaching4");
					
					UISkill uiSkill = Game.UI.Get<UISkill>();
					if (uiSkill != null)
					{
						uiSkill.AndroidBreak();
					}
					
					Game.NewbieCommand.StartNewbie("Teaching4", false);
					break;
				case "Teaching6":
					UIBuilding uiBuilding = Game.UI.Get<UIBuilding>();
					if (uiBuilding != null)
					{
						uiBuilding.AndroidBreak();
					}
					break;
				case "Teaching8":
					strNewbie = "Teaching8";

					if (!PlayerPrefs.HasKey(strNewbie))
					{
						PlayerPrefs.SetInt(strNewbie, 1);

						//Tracking
						Game.TrackManager.UpdateNewbieEvent(strNewbie);
					}

					PlayerStatus.m_Instance.m_strPlayNewbie = "Teaching9";
					PlayerPrefs.SetString("Newbie", PlayerStatus.m_Instance.m_strPlayNewbie);

					UIWeapon uiWeapon = null;
					GameObject[] gzForms = GameObject.FindGameObjectsWithTag("cForm");
					for (int i = 0; i < gzForms.Length; i ++)
					{
						if (gzForms[i].name.Equals("cFormWeapon"))
						{
							uiWeapon = gzForms[i].GetComponent<UIWeapon>();
							break;
						}
					}

					if (uiWeapon != null)
					{
						uiWeapon.AndroidBreak();
					}

					Game.NewbieCommand.StartNewbie("Teaching9", false);
					break;
				case "Teaching1000":
					UIBackpack uiBackpack = Game.UI.Get<UIBackpack>();
					if (uiBackpack != null)
					{
						uiBackpack.AndroidBreak();
					}
					break;
				case "Teaching1001":
					UIEquip uiEquip = Game.UI.Get<UIEquip>();
					if (uiEquip != null)
					{
						uiEquip.AndroidBreak();
					}
					break;
				case "Teaching1002":
					UIChangeCharacter uiChangeCharacter = Game.UI.Get<UIChangeCharacter>();
					if (uiChangeCharacter != null)
					{
						uiChangeCharacter.AndroidBreak();
					}
					break;
				case "Teaching1003":
					UIStore uiStore = Game.UI.Get<UIStore>();
					if (uiStore != null)
					{
						uiStore.AndroidBreak();
					}
				break;
				case "Teaching1004":
					UISell uiSell = Game.UI.Get<UISell>();
					if (uiSell != null)
					{
						uiSell.AndroidBreak();
					}
					break;
				case "Teaching1005":
					GameGlobal.m_bCantHurt = true;
					GameGlobal.m_bUncontrollable = true;
					strNewbie = "Teaching1005";	
					
					if (!PlayerPrefs.HasKey(strNewbie))
					{
						PlayerPrefs.SetInt(strNewbie, 1);

						//Tracking
						Game.TrackManager.UpdateNewbieEvent(strNewbie);
					}
					
					PlayerStatus.m_Instance.m_strPlayNewbie = Game.NewbieCommand.GetNextNewbieID();
					PlayerPrefs.SetString("Newbie", PlayerStatus.m_Instance.m_strPlayNewbie);
					
					//Gift start
					if (PlayerStatus.m_Instance.CheckBackpackSpace(1))
					{
						PlayerStatus.m_Instance.AddItem(452, 6, false);
					}
					
					objCharBaseNode = PlayerStatus.m_Instance.GetChar("C003");
					
					if (objCharBaseNode != null)
					{
						PlayerStatus.m_Instance.AddExp(objCharBaseNode, 100);
					}
					
					PlayerStatus.m_Instance.SaveStageSchedule();
					//Gift end
					
					uiClearing = Game.UI.Get<UIClearing>();
					if (uiClearing != null)
					{
						uiClearing.BreakHome();
						GameGlobal.OnEndBattle(false);
					}
					break;
				case "Teaching1006":
					GameGlobal.m_bCantHurt = true;
					GameGlobal.m_bUncontrollable = true;
					strNewbie = "Teaching1006";	
					
					if (!PlayerPrefs.HasKey(strNewbie))
					{
						PlayerPrefs.SetInt(strNewbie, 1);

						//Tracking
						Game.TrackManager.UpdateNewbieEvent(strNewbie);
					}
					
					PlayerStatus.m_Instance.m_strPlayNewbie = Game.NewbieCommand.GetNextNewbieID();
					PlayerPrefs.SetString("Newbie", PlayerStatus.m_Instance.m_strPlayNewbie);
					
					//Gift start
					if (PlayerStatus.m_Instance.CheckBackpackSpace(1))
					{
						PlayerStatus.m_Instance.AddItem(473, 6, false);
					}
					
					objCharBaseNode = PlayerStatus.m_Instance.GetChar("C004");
					
					if (objCharBaseNode != null)
					{
						PlayerStatus.m_Instance.AddExp(objCharBaseNode, 100);
					}
					
					PlayerStatus.m_Instance.SaveStageSchedule();
					//Gift end
					
					uiClearing = Game.UI.Get<UIClearing>();
					if (uiClearing != null)
					{
						uiClearing.BreakHome();
						GameGlobal.OnEndBattle(false);
					}
					break;
				default:
					break;
			}

			SwitchBtnSkip(false, false, string.Empty);
		}

		private void SetTalkMsg()
		{
			TalkNode talkNode = m_TalkGroupNode.m_TalkNodeList[m_iIndex];
			
			string strName = talkNode.m_strName;
			if (strName.Equals(string.Empty))
			{
				int iKey = 0;
				if (PlayerStatus.m_Instance.m_strUseCharID.Equals("C001"))
				{
					iKey = (int)CommonStringKey.PLAYERCHARNAME_CHLOIE;
				}
				else if (PlayerStatus.m_Instance.m_strUseCharID.Equals("C002"))
				{
					iKey = (int)CommonStringKey.PLAYERCHARNAME_CAROL;
				}
				else if (PlayerStatus.m_Instance.m_strUseCharID.Equals("C003"))
				{
					iKey = (int)CommonStringKey.PLAYERCHARNAME_MARK;
				}
				else if (PlayerStatus.m_Instance.m_strUseCharID.Equals("C004"))
				{
					iKey = (int)CommonStringKey.PLAYERCHARNAME_MASS;
				}
				
				strName = Game.StringData.GetString((int)StringType.IDList, iKey);
			}

			m_LabelNameLeft.Text = strName;
			m_LabelNameLeft.GameObject.SetActive(true);
			m_NameBaseLeft.GameObject.SetActive(true);

			m_strMsg = talkNode.m_strMsg;

			#if _DebugMode
			Debug.Log("m_strMsg:" + m_strMsg);
			#endif
			
			m_iWordIndex ++;
			
			if (m_iWordIndex <= m_strMsg.Length)
			{
				m_LabelTalk.Text = m_strMsg.Substring(0, m_iWordIndex);
			}

			m_LabelTalk.GetComponent<AudioSource>().Play();

			m_fStartTime = Time.time;
			m_bShowWord = true;
		}

		private void TalkBackgroundCoverOnClick(GameObject go)
		{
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
				if (m_iIndex < m_TalkGroupNode.m_TalkNodeList.Count - 1)
				{
					m_iIndex ++;
					SetTalkMsg();
				}
				else if(m_NBCommand.GetType() == typeof(NBCommandDialogue))
				{
					m_bShowWord = false;
					Game.NewbieCommand.Next();
				}
			}
		}

		private void UpdateNextPageCheck()
		{
			if (m_iIndex < m_TalkGroupNode.m_TalkNodeList.Count - 1)
			{
				m_NextPage.GameObject.SetActive(true);
			}
			else
			{
				m_NextPage.GameObject.SetActive(false);
			}
		}

		public void RunTimeDelay(float iTimeDelay)
		{
			#if _DebugMode
			Debug.Log("delay:" + iTimeDelay);
			#endif
			StartCoroutine(TimeDelay(iTimeDelay));
		}

		private IEnumerator TimeDelay(float iTimeDelay)
		{
			yield return new WaitForSeconds(iTimeDelay);
			Game.NewbieCommand.Next();
		}

		public void RunUIEffectDelay()
		{
			m_bCheckUIEffect = true;
		}

		public void SwitchDebugStatus(bool bDebug)
		{
			UISprite[] uiSprites = m_PromptFocus.GameObject.GetComponentsInChildren<UISprite>(true);

			for (int i = 0; i < uiSprites.Length; i ++)
			{
				uiSprites[i].gameObject.SetActive(bDebug);
			}
		}
	}
}
