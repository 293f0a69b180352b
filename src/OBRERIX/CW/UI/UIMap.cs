/*
 * Drives the world-map screen: it lays out up to 16 building buttons from the player's building
 * data, lets the player pan and pinch-zoom the map, and opens a scene, a stage list or a tooltip
 * when a building is tapped. Showing the map plays a scroll-opening animation, then queues any
 * character or achievement popups. When PlayerStatus names a map building to reveal, it centres
 * the map on that building and runs a chain of animations (cloud break, dark base, building fade,
 * effect drop) before restoring the other forms and saving. The flags m_bOpen, m_bFocus and
 * m_bShowBlackBase block touch handling while those animations run. AssignControl must have filled
 * the slot lists before Start reads them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace OBRERIX.CW.UI
{
	public class UIMap : UILayer
	{
		private Control			m_Group = null;
		private Control			m_ScrollLeft = null;
		private Control			m_ScrollRight = null;
		private Control			m_ScrollCover = null;
		private Control			m_TooltipGroup = null;
		private Control			m_BtnClose = null;
		private Control			m_LabelTip = null;
		private Control			m_LabelName = null;
		private Control			m_LabelLevel = null;
		private Control			m_AttributesImage = null;
		private Control			m_LabelAttributes = null;

		private Control 		m_ScaleGroup = null;
		private Control			m_BuildingWarning = null;
		private Control			m_ScrollBottom = null;
		private Control			m_ScrollTop = null;

		private Control			m_BuildingBase = null;
		private Control 		m_BuildingEffect = null;

		private Control 		m_MapGroup = null;

		/// <summary>
		/// Fixed number of building slots; the list is never grown, so every slot index read from a
		/// child in AssignControl must be below this.
		/// </summary>
		private int             m_iMaxBuildingCount = 16;
		private List<BtnBuildingNode> m_BtnBuildingList = null;

		private Control			m_AchievementGroup;
		private Control			m_AchievementOuttUse;
		private Control			m_AchievementBase;
		private Control			m_AchievementImage;
		private Control			m_LabelAchievementName;
		private Control			m_LabelCongratulations;

		private SkeletonAnimation m_SkeletonAnimation;
		/// <summary>
		/// Cloud objects covering buildings, matched to buildings by MapBuildCloud.m_iBuildingID
		/// rather than by their position in this list.
		/// </summary>
		private List<GameObject> m_BuildCloudList;

		private TweenPosition			m_TweenPosition_Drag;
		private TweenAlpha				m_TweenAlpha_BuildingBase = null;
		private TweenPosition			m_TweenPosition_BuildingEffect = null;
		private TweenAlpha				m_TweenAlpha_BuildingEffect = null;

		private AudioSource				m_CloudAudioSource;

		private Transform				m_trDrag;

		/// <summary>
		/// Slot of the building being revealed; only SetOpneBuilding's not-yet-built branch sets
		/// it, otherwise it stays 0.
		/// </summary>
		private int						m_iIndex = 0;

		/// <summary>
		/// Position of the next entry of PlayerStatus.m_GetAchievementList to show;
		/// SetAchievementData advances it after each popup.
		/// </summary>
		private int						m_iAchievementIndex = 0;

		/// <summary>
		/// Drag position and zoom recorded on press and compared on release, to tell a tap from a
		/// drag or pinch.
		/// </summary>
		private float					m_fOldX = 0.0f;
		private float					m_fOldY = 0.0f;

		private float 					m_fOldScale = 0.0f;

		/// <summary>
		/// True while the scroll-opening animation plays; Update and BtnMapOnPress do nothing until
		/// ScrollTweenEnd clears it.
		/// </summary>
		private bool					m_bOpen = false;
		/// <summary>
		/// True while a two-finger pinch is in progress, so the scroll view is disabled once on
		/// entry and re-enabled once on exit.
		/// </summary>
		private bool 					m_bTouch2 = false;

		private bool					m_bDown = false;
		/// <summary>
		/// Set by SetOpneBuilding when any owned building has m_bOpen, which makes ScrollTweenEnd
		/// show the warning marker.
		/// </summary>
		private bool 					m_bShowWarning = false;

		/// <summary>
		/// True between AniComplete starting the dark-base fade-in and PlayBuildingEffectEnd
		/// starting its fade-out; PlayBuildingBaseEnd uses it to tell the two passes apart.
		/// </summary>
		private bool 					m_bShowBlackBase = false;
		/// <summary>
		/// True from the map starting to pan to the revealed building until the cloud animation
		/// completes; blocks building presses.
		/// </summary>
		private bool 					m_bFocus = false;

		/// <summary>
		/// Set by CheckShowGetAchievement so that the end of the popups calls CloseUIOpenBtn
		/// instead of ShowUI.
		/// </summary>
		private bool					m_bShowBtn = false;

		/// <summary>
		/// Set once a character popup was shown, so ShowUI posts the matching system message.
		/// </summary>
		private bool					m_bGetChar = false;

		/// <summary>
		/// Vector between the two touches on the last frame when both moved; the pinch ratio is
		/// measured against it.
		/// </summary>
		private Vector2 				m_vecLastDiff;

		/// <summary>
		/// Local position of the building button to focus on, used to centre the map and to place
		/// the reveal effects.
		/// </summary>
		private Vector3 				m_VecMovePos;

		private Control			m_Sprite2;

		protected override void Awake()
		{
			// AssignControl indexes into this list and adds to m_BuildCloudList, so both must
			// exist before any control is assigned.
			m_BtnBuildingList = new List<BtnBuildingNode>();
			for(int i = 0 ; i < m_iMaxBuildingCount ; i++)
			{
				BtnBuildingNode BtnBuilding = new BtnBuildingNode();
				m_BtnBuildingList.Add(BtnBuilding);
			}

			m_BuildCloudList = new List<GameObject>();

			base.Awake();
		}

		// Use this for initialization
		void Start () 
		{
			m_bTouch2 = false;

			m_VecMovePos = Vector3.zero;

			m_SkeletonAnimation = null;

			// The sound clips go onto controls that AssignControl stored, so those fields must
			// already be set when Start runs.
			AudioClip GetBuildingClip = Game.AssetBundle.Load("SoundPack", "IA_HIT03") as AudioClip;
			AudioSource GetBuildingSource = m_BuildingEffect.GetComponent<AudioSource>();
			GetBuildingSource.clip = GetBuildingClip;

			AudioClip GetCloudClip = Game.AssetBundle.Load("SoundPack", "IA_IDLE10") as AudioClip;
			m_CloudAudioSource.clip = GetCloudClip;

			AudioClip GetAchievementClip = Game.AssetBundle.Load("SoundPack", "UI_OT03") as AudioClip;
			m_AchievementGroup.GetComponent<AudioSource>().clip = GetAchievementClip;

			// Lays out buttons and clouds from PlayerStatus before the tutorial check below reads
			// which buttons are active.
			SetOpneBuilding();

			// Until the second tutorial has been seen, visible name plates are forced white and
			// the scroll decorations are hidden, because Show skips the scroll animation in that
			// case.
			if(!PlayerPrefs.HasKey("Teaching2"))
			{
				for(int i = 0 ; i < m_BtnBuildingList.Count ; i++)
				{
					if(m_BtnBuildingList[i].m_BtnMap.GameObject.activeSelf == false)
						continue;

					m_BtnBuildingList[i].m_NameBase.GetComponent<UISprite>().color = Color.white;
				}

				Game.NewbieCommand.StartNewbie("Teaching2", false);

				m_ScrollLeft.GameObject.SetActive(false);
				m_ScrollRight.GameObject.SetActive(false);
				m_ScrollTop.GameObject.SetActive(false);
				m_ScrollBottom.GameObject.SetActive(false);
				m_ScrollCover.GameObject.SetActive(false);
			}
		}
		
		// Update is called once per frame
		void Update () 
		{
			// No zooming while the scroll opening plays.
			if(m_bOpen)
				return ;

			if(Input.touchCount == 2)
			{
				if(m_bTouch2 == false)
				{
					m_bTouch2 = true;

					// First frame of a pinch: store the baseline finger gap and stop the scroll
					// view from dragging at the same time.
					m_vecLastDiff = (Input.GetTouch(0).position - Input.GetTouch(1).position);

					m_trDrag.GetComponent<UIScrollView>().enabled = false;
				}
				
				if (Input.GetTouch(0).phase == TouchPhase.Moved)
				{
					// Scale changes only when both fingers moved this frame and no tutorial is
					// running; the baseline is updated only then too.
					if(Input.GetTouch(1).phase == TouchPhase.Moved && PlayerStatus.m_Instance.m_strPlayNewbie == string.Empty)
					{
						Vector2 vecDiff = (Input.GetTouch(0).position - Input.GetTouch(1).position);
						// Ratio of the new finger gap to the previous one; e.g. a gap going from
						// 200 to 220 gives 1.1, so scale 0.8 becomes 0.88, while 0.95 would give
						// 1.045 and be clamped to 1.0.
						float fDiff = vecDiff.magnitude / m_vecLastDiff.magnitude;

						Vector3 vecScale = m_ScaleGroup.GameObject.transform.localScale;

						float fScale = vecScale.x * fDiff;

						// Zoom is kept between 0.7 and 1.0, applied equally on all three axes.
						if(fScale >= 1.0f)
						{
							fScale = 1.0f;
						}

						if(fScale <= 0.7f)
						{
							fScale = 0.7f;
						}

						m_ScaleGroup.GameObject.transform.localScale = new Vector3(fScale , fScale , fScale);

						m_vecLastDiff = vecDiff;
					}
				}
			}
			else
			{
				// The pinch ended because the touch count is no longer two: give dragging back to
				// the scroll view.
				if(m_bTouch2 == true)
				{
					m_bTouch2 = false;

					m_trDrag.GetComponent<UIScrollView>().enabled = true;
				}
			}
		}

		/// <summary>
		/// Stores each named child control. Several names occur once per building slot, and for
		/// those the slot comes from an index component on the child, which must hold a value from
		/// 0 to 15.
		/// </summary>
		protected override void AssignControl(Transform sender)
		{
			if (sender.name == "Group")
			{
				m_Group = (Control)sender;
			}
			else if (sender.name == "ScrollLeft")
			{
				m_ScrollLeft = (Control)sender;
			}
			else if (sender.name == "ScrollRight")
			{
				m_ScrollRight = (Control)sender;
			}
			else if (sender.name == "ScrollBottom")
			{
				m_ScrollBottom = (Control)sender;
			}
			else if (sender.name == "ScrollTop")
			{
				m_ScrollTop = (Control)sender;
			}
			else if (sender.name == "ScrollCover")
			{
				m_ScrollCover = (Control)sender;
			}
			else if (sender.name == "Drag")
			{
				m_trDrag = sender; 

				m_TweenPosition_Drag = m_trDrag.GetComponent<TweenPosition>();
			}
			else if (sender.name == "MapGroup")
			{
				m_MapGroup = (Control)sender;
			}
			else if (sender.name == "BtnMap")
			{
				Control l_Control = ((Control)sender);
				// Press and release both arrive here; BtnMapOnPress tells them apart by its bool
				// argument.
				l_Control.OnPress += (UIEventListener.BoolDelegate)this.BtnMapOnPress;
				m_BtnBuildingList[l_Control.GetComponent<BuildIndex>().m_iIndex].m_BtnMap = l_Control;
			}
			else if (sender.name == "BtnEffect")
			{
				Control l_Control = ((Control)sender);
				m_BtnBuildingList[l_Control.GetComponent<BtnIndex>().m_iIndex].m_BtnEffect = l_Control;
			}
			else if (sender.name == "NameBase")
			{
				Control l_Control = ((Control)sender);
				m_BtnBuildingList[l_Control.GetComponent<ImageData>().m_iIndex].m_NameBase = l_Control;
			}
			else if (sender.name == "LabelBuildName")
			{
				Control l_Control = ((Control)sender);
				m_BtnBuildingList[l_Control.GetComponent<LabelData>().m_iIndex].m_LabelBuildName = l_Control;
			}
			else if (sender.name == "BuildingImage")
			{
				Control l_Control = ((Control)sender);
				m_BtnBuildingList[l_Control.GetComponent<ImageData>().m_iIndex].m_BuildingImage = l_Control;
			}
			else if (sender.name == "BuildingWarning")
			{
				m_BuildingWarning = (Control)sender;
			}
			else if (sender.name == "TooltipGroup")
			{
				m_TooltipGroup = (Control)sender;
			}
			else if (sender.name == "BtnClose")
			{
				m_BtnClose = (Control)sender;
				m_BtnClose.OnClick += (UIEventListener.VoidDelegate)this.BtnCloseOnClick;
			}
			else if (sender.name == "LabelTip")
			{
				m_LabelTip = (Control)sender;
			}
			else if (sender.name == "LabelName")
			{
				m_LabelName = (Control)sender;
			}
			else if (sender.name == "LabelLevel")
			{
				m_LabelLevel = (Control)sender;
			}
			else if (sender.name == "AttributesImage")
			{
				m_AttributesImage = (Control)sender;
			}
			else if (sender.name == "LabelAttributes")
			{
				m_LabelAttributes = (Control)sender;
			}
			else if (sender.name == "ScaleGroup")
			{
				m_ScaleGroup = (Control)sender;
			}
			else if (sender.name == "BuildingBase")
			{
				m_BuildingBase = (Control)sender;
				m_TweenAlpha_BuildingBase = m_BuildingBase.GetComponent<TweenAlpha>();
			}
			else if (sender.name == "BuildingEffect")
			{
				m_BuildingEffect = (Control)sender;
				m_TweenPosition_BuildingEffect = m_BuildingEffect.GetComponent<TweenPosition>();
				m_TweenAlpha_BuildingEffect = m_BuildingEffect.GetComponent<TweenAlpha>();
			}
			else if (sender.name == "BuildCloud")
			{
				// Only the audio source of the cloud parent is kept; the clouds themselves are
				// collected under the name Cloud.
				m_CloudAudioSource = sender.GetComponent<AudioSource>();
			}
			else if (sender.name == "Cloud")
			{
				Control Cloud = (Control)sender;
				// Clouds are appended in the order they are assigned; SetBuildCloud looks them up
				// by building ID, so that order does not matter.
				m_BuildCloudList.Add(Cloud.GameObject);
			}
			else if (sender.name == "AchievementGroup")
			{
				m_AchievementGroup = (Control)sender;
			}
			else if (sender.name == "AchievementBase")
			{
				m_AchievementBase = (Control)sender;
			}
			else if (sender.name == "AchievementImage")
			{
				m_AchievementImage = (Control)sender;
			}
			else if (sender.name == "LabelAchievementName")
			{
				m_LabelAchievementName = (Control)sender;
			}
			else if (sender.name == "LabelCongratulations")
			{
				m_LabelCongratulations = (Control)sender;
			}
			else if (sender.name == "AchievementOuttUse")
			{
				m_AchievementOuttUse = (Control)sender;
			}
			else if (sender.name == "Sprite2")
			{
				m_Sprite2 = (Control)sender;
				m_Sprite2.OnClick += (UIEventListener.VoidDelegate)this.Sprite2OnClick;
			}
		}

		void Sprite2OnClick(GameObject go)
		{
			// Reopens the map through the same path as Show.
			Show();
		}

		public void Show()
		{
			m_Group.GameObject.SetActive(true);

			if(GameGlobal.m_bUncontrollable)		//被攻擊中的標籤設為false
			{
				GameGlobal.m_bUncontrollable = false;	
			}

			if(GameGlobal.m_bPlayerDead)
			{
				GameGlobal.m_bPlayerDead = false;	
			}

			if(GameGlobal.m_bWin)
			{
				GameGlobal.m_bWin = false;	
			}

			// With the first tutorial not done, the tutorial starts and the scroll animation does
			// not play. With only the second not done, the code jumps straight to the post-scroll
			// state. Otherwise the scroll animation plays and m_bOpen blocks input until
			// ScrollTweenEnd.
			if(!PlayerPrefs.HasKey("Teaching1"))
			{
				Game.NewbieCommand.StartNewbie("Teaching1", false);
			}
			else if(!PlayerPrefs.HasKey("Teaching2"))
			{
				ScrollTweenEnd();
			}
			else
			{
				m_ScrollLeft.GetComponent<TweenPosition>().Play();
				m_ScrollRight.GetComponent<TweenPosition>().Play();
				m_ScrollRight.GetComponent<AudioSource>().Play();
				m_ScrollCover.GameObject.SetActive(true);

				m_bOpen = true;
			}
		}

		/// <summary>
		/// Each slot is hidden, then matched by its BuildIndex building ID against the owned
		/// buildings. A matched built building shows its button, and a matched unbuilt one shows
		/// only its BuildingImage. The slot whose ID equals m_iMapBuildingID becomes the focus
		/// target: free scrolling stops and its position is stored.
		/// </summary>
		private void SetOpneBuilding()
		{
			// Reset so no slot from an earlier layout is reused when no unbuilt target is found.
			m_iIndex = 0;

			for(int i = 0 ; i < m_BtnBuildingList.Count ; i++)
			{
				m_BtnBuildingList[i].m_BtnMap.GameObject.SetActive(false);

				bool bBuildSet = false;
				BuildingDataNode tempData = null;

				int l_iBuildID = (int)m_BtnBuildingList[i].m_BtnMap.GetComponent<BuildIndex>().m_iBuildingID;

				for(int j = 0 ; j < PlayerStatus.m_Instance.m_BuildingDataList.Count ; j++)
				{
					if(l_iBuildID == PlayerStatus.m_Instance.m_BuildingDataList[j].m_iID)
					{
						bBuildSet = true;
						tempData = PlayerStatus.m_Instance.m_BuildingDataList[j];

						BuildingLevelDataNode l_BuildingLevelDataNode = Game.BuildingData.GetBuildingLevelDataNode(PlayerStatus.m_Instance.m_BuildingDataList[j].m_iID, PlayerStatus.m_Instance.m_BuildingDataList[j].m_iLv);
						Texture l_IconID = Game.AssetBundle.Load("BuildIcon", l_BuildingLevelDataNode.m_strIConID) as Texture;
						// The effect texture uses the same icon ID with an E prefix.
						Texture l_IconID2 = Game.AssetBundle.Load("BuildIcon", "E" + l_BuildingLevelDataNode.m_strIConID) as Texture;

						m_BtnBuildingList[i].m_BtnMap.GetComponent<BuildIndex>().m_iLv = PlayerStatus.m_Instance.m_BuildingDataList[j].m_iLv;
						m_BtnBuildingList[i].m_BtnMap.GetComponent<UITexture>().mainTexture = l_IconID;
						m_BtnBuildingList[i].m_BtnEffect.GetComponent<UITexture>().mainTexture = l_IconID2;

						if(PlayerStatus.m_Instance.m_BuildingDataList[j].m_bOpen)
						{
							m_bShowWarning = true;
						}

						if(PlayerStatus.m_Instance.m_BuildingDataList[j].m_bBuild)
						{
							//月蝕土城鎮、未知幻境要特效
							if(l_iBuildID == 1600 || l_iBuildID == 1700)
							{
								// These two buildings can be built and still be the focus target,
								// because their cloud breaks over an existing button; only the
								// position is stored here, and m_iIndex is not changed.
								if(PlayerStatus.m_Instance.m_iMapBuildingID != 0 && l_iBuildID == PlayerStatus.m_Instance.m_iMapBuildingID)
								{
									m_trDrag.GetComponent<UIScrollView>().enabled = false;

									m_VecMovePos = m_BtnBuildingList[i].m_BtnMap.GameObject.transform.localPosition;
								}
							}

							m_BtnBuildingList[i].m_BtnMap.GameObject.SetActive(true);

							// Only the first matching data entry is used.
							break;
						}
						else 
						{
							// Unbuilt target: the reveal effect is placed over the button in
							// advance and sized to its texture.
							if(PlayerStatus.m_Instance.m_iMapBuildingID != 0 && l_iBuildID == PlayerStatus.m_Instance.m_iMapBuildingID)
							{
								m_trDrag.GetComponent<UIScrollView>().enabled = false;

								m_VecMovePos = m_BtnBuildingList[i].m_BtnMap.GameObject.transform.localPosition;

								m_iIndex = i;
								m_BuildingEffect.GetComponent<UITexture>().mainTexture = l_IconID;

								m_BuildingEffect.GameObject.transform.localPosition = m_VecMovePos;
								m_BuildingEffect.GetComponent<UITexture>().height = m_BtnBuildingList[i].m_BtnMap.GetComponent<UITexture>().height;
								m_BuildingEffect.GetComponent<UITexture>().width = m_BtnBuildingList[i].m_BtnMap.GetComponent<UITexture>().width;
							}

							// Unbuilt buildings show their placeholder image; the button stays
							// hidden until PlayBuildingBaseEnd shows it.
							m_BtnBuildingList[i].m_BuildingImage.GameObject.SetActive(true);

							break;
						}
					}
				}

				// Clouds are processed only for buildings the player has data for; other clouds
				// keep their scene state.
				if(bBuildSet == true)
				{
					SetBuildCloud(tempData);
				}
			}
		}

		/// <summary>
		/// Clouds for the focus target stay, and their SkeletonAnimation is kept for PlayFocusEnd.
		/// Clouds for other built or open buildings are hidden, and those for buildings neither
		/// built nor open are left as they are.
		/// </summary>
		private void SetBuildCloud(BuildingDataNode _BuildingDataNode)
		{
			// While these special buildings are still locked by their status value, their clouds
			// are left untouched.
			if(_BuildingDataNode.m_iID == 1600 && PlayerStatus.m_Instance.m_iTowerStatus == 0)		//月蝕土城鎮
				return ;

			if(_BuildingDataNode.m_iID == 1700 && PlayerStatus.m_Instance.m_iNothingnessStatus == 0)	//未知幻境
				return ;

			for(int i = 0 ; i < m_BuildCloudList.Count ; i++)
			{
				MapBuildCloud l_MapBuildCloud = m_BuildCloudList[i].GetComponent<MapBuildCloud>();
				if(l_MapBuildCloud.m_iBuildingID == _BuildingDataNode.m_iID)
				{
					if(_BuildingDataNode.m_bBuild)
					{
						//月蝕土城鎮、未知幻境要特效
						if(_BuildingDataNode.m_iID == 1600 || _BuildingDataNode.m_iID == 1700)
						{
							if(PlayerStatus.m_Instance.m_iMapBuildingID != 0 && l_MapBuildCloud.m_iBuildingID == PlayerStatus.m_Instance.m_iMapBuildingID)
							{
								m_SkeletonAnimation = m_BuildCloudList[i].GetComponent<SkeletonAnimation>();
							}
							else
							{
								m_BuildCloudList[i].SetActive(false);
							}
						}
						else
						{
							m_BuildCloudList[i].SetActive(false);
						}						
					}
					else if(_BuildingDataNode.m_bOpen)
					{
						if(PlayerStatus.m_Instance.m_iMapBuildingID != 0 && l_MapBuildCloud.m_iBuildingID == PlayerStatus.m_Instance.m_iMapBuildingID)
						{
							// Marks the target as built on the shared data node, which the reveal
							// chain later saves through SaveData; SetOpneBuilding has already
							// treated this entry as unbuilt before this runs.
							_BuildingDataNode.m_bBuild = true;
							m_SkeletonAnimation = m_BuildCloudList[i].GetComponent<SkeletonAnimation>();
						}
						else
						{
							m_BuildCloudList[i].SetActive(false);
						}			
					}
				}
			}
		}

		/// <summary>
		/// Runs after the scroll opens, or directly from Show during the second tutorial. It
		/// finishes the scroll visuals, re-enables input, then starts the first popup. A character
		/// tip comes first; through AchievementOutEnd its popup then continues into pending
		/// achievements while m_iAchievementIndex is below the list count.
		/// </summary>
		public void ScrollTweenEnd()
		{
			m_ScrollLeft.GameObject.SetActive(false);
			m_ScrollRight.GameObject.SetActive(false);

			m_ScrollBottom.GetComponent<TweenAlpha>().Play();
			m_ScrollBottom.GetComponent<TweenPosition>().Play();

			m_ScrollTop.GetComponent<TweenAlpha>().Play();
			m_ScrollTop.GetComponent<TweenPosition>().Play();

			m_bOpen = false;

			if(m_bShowWarning)
			{
				m_BuildingWarning.GameObject.SetActive(true);
			}

			// Name plates fade in only after the second tutorial; during it Start has already made
			// them white.
			if(PlayerPrefs.HasKey("Teaching2"))
			{
				for(int i = 0 ; i < m_BtnBuildingList.Count ; i++)
				{
					if(m_BtnBuildingList[i].m_BtnMap.GameObject.activeSelf == false)
						continue;

					m_BtnBuildingList[i].m_NameBase.GetComponent<TweenAlpha>().Play();
				}
			}

			//check get Achievement than show
			if(!string.IsNullOrEmpty(PlayerStatus.m_Instance.m_strGetCharTip) && !PlayerStatus.m_Instance.m_strGetCharTip.Equals(string.Empty))
			{
				ShowGetChar();
			}
			else if(PlayerStatus.m_Instance.m_GetAchievementList.Count != 0)
			{
				ShowGetAchievement();
			}
			else
			{
				ShowAchievementEnd();
			}

			m_ScrollCover.GameObject.SetActive(false);
		}

		/// <summary>
		/// Fills the shared achievement popup for a newly gained character; a tip other than C002,
		/// C003 or C004 leaves the icon ID and name empty.
		/// </summary>
		private void ShowGetChar()
		{
			string l_strIconID = string.Empty;
			string l_strName = string.Empty;
			if(PlayerStatus.m_Instance.m_strGetCharTip.Equals("C002"))
			{
				l_strIconID = "ach02";
				l_strName = Game.StringData.GetString(11, 2);
			}
			else if(PlayerStatus.m_Instance.m_strGetCharTip.Equals("C003"))
			{
				l_strIconID = "ach03";
				l_strName = Game.StringData.GetString(11, 3);
			}
			else if(PlayerStatus.m_Instance.m_strGetCharTip.Equals("C004"))
			{
				l_strIconID = "ach04";
				l_strName = Game.StringData.GetString(11, 4);
			}

			m_bGetChar = true;

			Texture GetBuildingTexture = Game.AssetBundle.Load("Achievement", l_strIconID) as Texture;
			if (GetBuildingTexture != null)
			{
				m_AchievementImage.GetComponent<UITexture>().mainTexture = GetBuildingTexture;
			}

			m_LabelAchievementName.Text = string.Format(Game.StringData.GetString(15, 169), l_strName);
			m_LabelCongratulations.Text = Game.StringData.GetString(15, 177);

			m_AchievementGroup.GameObject.SetActive(true);
			m_AchievementGroup.GetComponent<AudioSource>().Play();

			m_AchievementOuttUse.GameObject.SetActive(true);
			m_AchievementBase.GetComponent<TweenPosition>().Play();
		}

		/// <summary>
		/// Shows pending achievements and then, instead of ShowUI, restores the city buttons via
		/// CloseUIOpenBtn.
		/// </summary>
		public void CheckShowGetAchievement()
		{
			m_bShowBtn = true;

			//check get Achievement than show
			if(PlayerStatus.m_Instance.m_GetAchievementList.Count != 0)
			{
				ShowGetAchievement();
			}
			else
			{
				CloseUIOpenBtn();
			}

			Game.UI.Get<UICity>().CheckAchievementPage();
		}

		/// <summary>
		/// Starts the achievement popup sequence from the first list entry.
		/// </summary>
		private void ShowGetAchievement()
		{
			m_AchievementGroup.GameObject.SetActive(true);
			m_AchievementGroup.GetComponent<AudioSource>().Play();

			m_iAchievementIndex = 0;
			SetAchievementData();

			m_AchievementOuttUse.GameObject.SetActive(true);
			m_AchievementBase.GetComponent<TweenPosition>().Play();
		}

		/// <summary>
		/// Fills the popup from the entry at m_iAchievementIndex, which must be below the list
		/// count. The index advances even when no data node is found, so that entry is skipped and
		/// the previous text stays in place.
		/// </summary>
		private void SetAchievementData()
		{
			GetAchievementNode l_GetAchievementNode = PlayerStatus.m_Instance.m_GetAchievementList[m_iAchievementIndex];

			AchievementDataNode l_AchievementDataNode = Game.AchievementData.GetAchievementDataNode(l_GetAchievementNode.m_iPage , l_GetAchievementNode.m_iID);

			if(l_AchievementDataNode != null)
			{
				Texture GetBuildingTexture = Game.AssetBundle.Load("Achievement", l_AchievementDataNode.m_strIconID) as Texture;
				if (GetBuildingTexture != null)
				{
					m_AchievementImage.GetComponent<UITexture>().mainTexture = GetBuildingTexture;
				}

				m_LabelAchievementName.Text = string.Format(Game.StringData.GetString(15, 169), l_AchievementDataNode.m_strName);
				m_LabelCongratulations.Text = Game.StringData.GetString(15, 168);
			}

			m_iAchievementIndex ++;
		}

		public void ShowGetAchievementEnd()
		{
			m_AchievementOuttUse.GetComponent<TweenPosition>().Play();
		}

		/// <summary>
		/// Both tweens are rewound so they can play again. Then the next entry is shown, or, once
		/// m_iAchievementIndex reaches the list count, the list is cleared and ShowAchievementEnd
		/// runs.
		/// </summary>
		public void AchievementOutEnd()
		{
			m_AchievementOuttUse.GameObject.SetActive(false);

			m_AchievementBase.GetComponent<TweenPosition>().ResetToBeginning();
			m_AchievementOuttUse.GetComponent<TweenPosition>().ResetToBeginning();

			if(m_iAchievementIndex >= PlayerStatus.m_Instance.m_GetAchievementList.Count)
			{
				m_AchievementGroup.GameObject.SetActive(false);
				PlayerStatus.m_Instance.m_GetAchievementList.Clear();

				ShowAchievementEnd();
			}
			else
			{
				SetAchievementData();

				m_AchievementOuttUse.GameObject.SetActive(true);
				m_AchievementBase.GetComponent<TweenPosition>().Play();
			}
		}

		/// <summary>
		/// Last step after the popups: resumes a queued tutorial other than the second one, then
		/// either starts focusing on the building to reveal or hands control back to the other
		/// forms.
		/// </summary>
		public void ShowAchievementEnd()
		{
			if(PlayerStatus.m_Instance.m_strPlayNewbie != string.Empty && PlayerStatus.m_Instance.m_strPlayNewbie != "Teaching2")
			{
				Game.NewbieCommand.StartNewbie(PlayerStatus.m_Instance.m_strPlayNewbie, false);
			}

			if(PlayerStatus.m_Instance.m_iMapBuildingID != 0)
			{
				m_bFocus = true;

				// Centres the map on the target by moving the drag root opposite to it; e.g. a
				// target at (300, -120) moves the root to (-300, 120), while the panel clip offset
				// becomes (300, -120).
				m_TweenPosition_Drag.from = Vector3.zero;
				m_TweenPosition_Drag.to = new Vector3(-m_VecMovePos.x , -m_VecMovePos.y , 0.0f);

				Vector2 vecPos = new Vector2(m_VecMovePos.x , m_VecMovePos.y);
				m_trDrag.GetComponent<UIPanel>().clipOffset = vecPos;

				m_TweenPosition_Drag.Play();

				// The dark base is activated here and faded in later by AniComplete.
				m_BuildingBase.GameObject.SetActive(true);
			}
			else
			{
				if(m_bShowBtn)
				{
					CloseUIOpenBtn();
				}
				else
				{
					ShowUI();
				}
			}
		}

		/// <summary>
		/// Restores the city and system forms, found by tag and name. When a character popup was
		/// shown, it posts that character's message for C003 or C004, or clears the tip for C002.
		/// </summary>
		private void ShowUI()
		{
			GameGlobal.m_bLeave = false;

			GameObject[] forms = GameObject.FindGameObjectsWithTag("cForm");

			for(int i = 0 ; i < forms.Length ; i++)
			{
				if(forms[i].name.Equals("cFormCity"))
				{
					forms[i].GetComponent<UICity>().Show();
				}

				if(forms[i].name.Equals("cFormSystem"))
				{
					forms[i].GetComponent<UISystem>().Show();

					if(m_bGetChar)
					{
						m_bGetChar = false;

						// For C003 and C004 the tip string stays set; only the C002 path clears it
						// here.
						if(!PlayerStatus.m_Instance.m_strGetCharTip.Equals("C002"))
						{
							string l_strName = string.Empty;
							if(PlayerStatus.m_Instance.m_strGetCharTip.Equals("C003"))
							{
								l_strName = Game.StringData.GetString(11, 3);
							}
							else if(PlayerStatus.m_Instance.m_strGetCharTip.Equals("C004"))
							{
								l_strName = Game.StringData.GetString(11, 4);
							}

							string l_strTip = string.Format(Game.StringData.GetString(15, 178), l_strName);
							forms[i].GetComponent<UISystem>().SetMsg(l_strTip, 2);
						}
						else
						{
							PlayerStatus.m_Instance.m_strGetCharTip = string.Empty;
						}
					}
				}
			}
		}

		/// <summary>
		/// Alternative ending after CheckShowGetAchievement: re-enables the city buttons instead of
		/// showing the city form.
		/// </summary>
		private void CloseUIOpenBtn()
		{
			m_bShowBtn = false;

			GameObject[] forms = GameObject.FindGameObjectsWithTag("cForm");
			for(int i = 0 ; i < forms.Length ; i++)
			{
				if(forms[i].name.Equals("cFormCity"))
				{
					forms[i].GetComponent<UICity>().BtnVisible(true);
				}

				if(forms[i].name.Equals("cFormSystem"))
				{
					forms[i].GetComponent<UISystem>().Show();
				}
			}
		}

		/// <summary>
		/// Breaks the focus target's cloud by playing break01 once, with AniComplete continuing
		/// afterwards; does nothing when SetBuildCloud found no cloud for the target.
		/// </summary>
		public void PlayFocusEnd()
		{
			if(m_SkeletonAnimation != null)
			{
				//設定清除特效
				// The handler from an earlier call is removed first, so it is subscribed once.
				m_SkeletonAnimation.state.Complete -= AniComplete;
				m_SkeletonAnimation.state.Complete += AniComplete;
				m_SkeletonAnimation.state.SetAnimation(0 , "break01" , false);

				m_CloudAudioSource.Play();
			}
		}

		/// <summary>
		/// Continues after the cloud breaks. With m_iOpenCloud at 0 the building reveal begins.
		/// Otherwise the target and cloud state are cleared, the other forms return, scrolling
		/// resumes and data is saved.
		/// </summary>
		void AniComplete(Spine.AnimationState state, int trackIndex, int loopCount) 
		{
			m_bFocus = false; 

			if(PlayerStatus.m_Instance.m_iOpenCloud == 0)	//解鎖動畫
			{
				// Lifts the dark base by half the building image height; e.g. a target at (200,
				// 100) with a 180-high image places it at (200, 190).
				int l_iHeight = (int)(m_BtnBuildingList[m_iIndex].m_BuildingImage.Height / 2);

				m_BuildingBase.GameObject.transform.localPosition = new Vector3(m_VecMovePos.x , m_VecMovePos.y + l_iHeight , m_VecMovePos.z);
				m_bShowBlackBase = true;

				m_TweenAlpha_BuildingBase.Play();
			}
			else
			{
				PlayerStatus.m_Instance.m_iOpenCloud = 0;

				PlayerStatus.m_Instance.m_iMapBuildingID = 0;

				ShowUI();

				m_trDrag.GetComponent<UIScrollView>().enabled = true;

				StartCoroutine(SaveData());
			}
		}

		/// <summary>
		/// Handles both ends of the dark-base fade. On the fade-in pass it fades the placeholder
		/// image and resets the effect drop to start 150 units above the target. On the fade-out
		/// pass it finishes the reveal: clears m_iMapBuildingID, shows the real button, restores
		/// the other forms, resumes scrolling and saves.
		/// </summary>
		public void PlayBuildingBaseEnd()
		{
			if(m_bShowBlackBase)
			{
				m_BtnBuildingList[m_iIndex].m_BuildingImage.GetComponent<TweenAlpha>().Play();

				m_TweenPosition_BuildingEffect.from = new Vector3(m_VecMovePos.x, m_VecMovePos.y + 150, m_VecMovePos.z);
				m_TweenPosition_BuildingEffect.to = m_VecMovePos;
				m_TweenPosition_BuildingEffect.ResetToBeginning();
			}
			else
			{
				// Building 300 also starts its tutorial the first time it is revealed.
				if(PlayerStatus.m_Instance.m_iMapBuildingID == 300 && !PlayerPrefs.HasKey("Teaching1007"))
				{
					Game.NewbieCommand.StartNewbie("Teaching1007", false);
				}

				PlayerStatus.m_Instance.m_iMapBuildingID = 0;

				m_BuildingEffect.GameObject.SetActive(false);
				m_BuildingBase.GameObject.SetActive(false);

				m_BtnBuildingList[m_iIndex].m_BtnMap.GameObject.SetActive(true);
				m_BtnBuildingList[m_iIndex].m_NameBase.GetComponent<TweenAlpha>().Play();

				ShowUI();

				m_trDrag.GetComponent<UIScrollView>().enabled = true;

				StartCoroutine(SaveData());
			}
		}

		/// <summary>
		/// Both saves run on the coroutine's first step; the yield only ends it one frame later.
		/// </summary>
		IEnumerator SaveData()
		{
			CSaveLoadData.SaveBasisData();
			CSaveLoadData.SaveBuildingData();
			yield return null;
		}

		/// <summary>
		/// Shows the building effect and starts its drop and fade from the positions set in
		/// PlayBuildingBaseEnd.
		/// </summary>
		public void PlayBuildingImageEnd()
		{
			m_BuildingEffect.GameObject.SetActive(true);

			m_TweenPosition_BuildingEffect.Play();
			m_TweenAlpha_BuildingEffect.Play();
		}

		/// <summary>
		/// Clearing m_bShowBlackBase before reversing the base fade makes the next
		/// PlayBuildingBaseEnd take its finishing branch.
		/// </summary>
		public void PlayBuildingEffectEnd()
		{
			m_BuildingEffect.GetComponent<AudioSource>().Play();

			m_bShowBlackBase = false;

			m_TweenAlpha_BuildingBase.Play(false);
		}

		/// <summary>
		/// Presses are ignored during the scroll opening and the reveal, for a second finger while
		/// one is held, and on locked special buildings. A release counts as a tap only if zoom and
		/// drag position are unchanged; it then opens a scene, a stage list or a tooltip depending
		/// on the building type.
		/// </summary>
		private void BtnMapOnPress(GameObject go , bool bState)	//點擊建築物
		{
			if(m_bOpen)
				return ;

			if(m_bShowBlackBase)
				return ;

			if(m_bFocus)
				return ;

			int BuildingID = go.GetComponent<BuildIndex>().m_iBuildingID;
			int Index = go.GetComponent<BuildIndex>().m_iIndex;
			int BuildingLevel = go.GetComponent<BuildIndex>().m_iLv;

			if(Input.touchCount == 2 && m_bDown && bState == true)
			{
				return ;
			}

			if(BuildingID == 1600 && PlayerStatus.m_Instance.m_iTowerStatus == 0)		//月蝕土城鎮
				return ;

			if(BuildingID == 1700 && PlayerStatus.m_Instance.m_iNothingnessStatus == 0)	//未知幻境
				return ;
			
			BuildingGroupNode l_BuildingGroupNode = Game.BuildingData.GetBuildingGroupNode(BuildingID);

			if(bState)
			{
				m_bDown = true;

				m_fOldScale = m_ScaleGroup.GameObject.transform.localScale.x;

				m_fOldX = m_trDrag.localPosition.x;
				m_fOldY = m_trDrag.localPosition.y;

				m_BtnBuildingList[Index].m_LabelBuildName.GetComponent<UILabel>().color = new Color(0.99f , 1.0f , 0.0f);
				m_BtnBuildingList[Index].m_LabelBuildName.GetComponent<UILabel>().effectColor = new Color(0.39f , 0.0f , 0.0f);
				m_BtnBuildingList[Index].m_NameBase.SpriteName = "CharSuperSkillBase2";
				m_BtnBuildingList[Index].m_BtnEffect.GameObject.SetActive(true);
			}
			else
			{
				m_bDown = false;

				m_BtnBuildingList[Index].m_LabelBuildName.GetComponent<UILabel>().color = Color.white;
				m_BtnBuildingList[Index].m_LabelBuildName.GetComponent<UILabel>().effectColor = Color.black;
				m_BtnBuildingList[Index].m_NameBase.SpriteName = "CharSuperSkillBase";
				m_BtnBuildingList[Index].m_BtnEffect.GameObject.SetActive(false);

				if(PlayerStatus.m_Instance.m_strPlayNewbie.Equals(string.Empty))
				{
					// Outside tutorials, any zoom change or a drag of more than 1 unit on either
					// axis cancels the tap; e.g. x moving from -40 to -42.5 differs by 2.5, so
					// nothing opens.
					if(m_fOldScale != m_ScaleGroup.GameObject.transform.localScale.x)	//scale不同 不執行
						return ;

					if((Mathf.Abs(m_fOldX - m_trDrag.localPosition.x)) > 1.0f)			//X距離差大於1 不執行
						return ;

					if((Mathf.Abs(m_fOldY - m_trDrag.localPosition.y)) > 1.0f)			//Y距離差大於1 不執行
						return ;
				}

				BuildingLevelDataNode l_BuildingLevelDataNode = Game.BuildingData.GetBuildingLevelDataNode(BuildingID, BuildingLevel);

				if(l_BuildingGroupNode.m_iType == 1)
				{
					Game.UI.Get<UISystem>().MapGotoScene(l_BuildingGroupNode.m_strName , l_BuildingLevelDataNode.m_strSceneID);

					GameGlobal.m_iStageID = l_BuildingGroupNode.m_iID;
				}
				else if(l_BuildingGroupNode.m_iType == 2)
				{
					// The building value counts from 1 and picks the chapter entry in
					// m_LeaveChapterIDList. Building 1700 uses entry 5 when m_iShuttle is 1, while
					// UIStage still gets the unadjusted value minus one.
					int iIndex = l_BuildingLevelDataNode.m_iBuildingValue - 1;

					if(BuildingID == 1700 && PlayerStatus.m_Instance.m_iShuttle == 1)
					{
						iIndex = 5;
					}

					int iLeaveChapterID = PlayerStatus.m_Instance.m_LeaveChapterIDList[iIndex];

					GameObject[] forms = GameObject.FindGameObjectsWithTag("cForm");
					for(int i = 0 ; i < forms.Length ; i++)
					{
						if(forms[i].name.Equals("cFormStage"))
						{
							forms[i].GetComponent<UIStage>().Show(iLeaveChapterID, l_BuildingLevelDataNode.m_iBuildingValue - 1);
						}

						if(forms[i].name.Equals("cFormCity"))
						{
							forms[i].GetComponent<UICity>().Hide();
						}

						if(forms[i].name.Equals("cFormSystem"))
						{
							forms[i].GetComponent<UISystem>().Hide();
						}
					}
				}
				else
				{
					m_LabelTip.Text = l_BuildingGroupNode.m_strTip;
					m_LabelName.Text = l_BuildingGroupNode.m_strName;
					m_LabelLevel.Text = BuildingLevel.ToString();

					m_AttributesImage.SpriteName = "Attributes" + l_BuildingGroupNode.m_iType.ToString();
					// N0 gives a whole number with group separators, e.g. 1500 shows as +1,500 in
					// an English culture.
					m_LabelAttributes.Text = string.Format("+{0:N0}" , l_BuildingLevelDataNode.m_iBuildingValue);

					m_TooltipGroup.GameObject.SetActive(true);
				}
			}
		}

		private void BtnCloseOnClick(GameObject go)
		{
			m_TooltipGroup.GameObject.SetActive(false);
		}

		private	static	Dictionary<string, int>	mr;

		private void OnDestroy()
		{
			// Drops texture and audio clip references on teardown; this loop reads BtnMap and
			// BtnEffect of every slot, so all of them must have been assigned.
			for(int i = 0 ; i < m_BtnBuildingList.Count ; i++)
			{
				m_BtnBuildingList[i].m_BtnMap.Texture = null;
				m_BtnBuildingList[i].m_BtnEffect.Texture = null;
			}

			if(m_BuildingEffect != null)
			{
				m_BuildingEffect.Texture = null;
			}

			if(m_AchievementImage != null)
			{
				m_AchievementImage.Texture = null;
			}

			m_AchievementGroup.GetComponent<AudioSource>().clip = null;
			m_BuildingEffect.GetComponent<AudioSource>().clip = null;
			m_CloudAudioSource.clip = null;

			m_BuildingBase = null;
		}
	}
}
