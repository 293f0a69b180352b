/*
 * City hub overlay: in scene ST000 Show lays out the Skill, Weapon, Player, Achievement and
 * Monster buttons, and it hides them in other scenes. Each button opens one form found among the
 * objects tagged cForm and hides the cFormSystem form. Start caches those forms once and refreshes
 * the achievement prompt from PlayerStatus's achievement lists. Skill and Weapon appear only when
 * PlayerStatus.m_iUISkillType or m_iUIWeaponType is 1, and Show moves Achievement and Monster into
 * their slots when they don't. While a form is open, BtnVisible(false) swaps the menu for the
 * money panel, and BtnVisible(true) reverses that.
 */
using UnityEngine;
using Acme.CW.UI;

namespace OBRERIX.CW.UI
{
	public class UICity : UILayer
	{
		//群組
		private Control m_Group;

		//宣告按鈕
		private Control m_LabelMoney;
		private Control m_BtnSkill;
		private Control m_BtnPlayer;
		private Control m_BtnWeapon;
		private Control m_BtnAchievement;
		private Control m_AchievementPrompt;
		private Control m_BtnMonster;
		private Control m_MonsterPrompt;
		private Control m_MoneyBase;
		private Control m_BtnGroup;
		private Control m_LabelMallMoney;
		private Control m_IceCicadaBase;
		private Control m_LabelIceCicada;
		private Control m_BtnContinue;
		private Control m_ContinueWord;
		private Control m_SwordImage;

		//實體化表單
        private GameObject[] m_gosForm;

        //成就提示開關
        private bool m_bAchievementPrompt;

        //成就與怪物按鈕原始位置
        private Vector3 m_vAchievementPos;
        /// <summary>
        /// Positions of the Achievement and Monster buttons captured on the first ST000 Show;
        /// m_bBtnPosSaved guards that capture.
        /// </summary>
        private Vector3 m_vMonsterPos;
        private bool m_bBtnPosSaved;

        #region Awake
        protected override void Awake()
        {
            base.Awake();
        }
        #endregion

        private void Start()
        {
            // Unity's FindGameObjectsWithTag returns only active objects, so only the cForm
            // objects active at Start are cached. The click handlers scan this array by name.
            m_gosForm = GameObject.FindGameObjectsWithTag("cForm");

            CheckAchievementPage();
        }

        #region 配置圖片與觸發事件    
        /// <summary>
        /// Binds children by object name; only the five menu buttons get click handlers here.
        /// </summary>
        protected override void AssignControl(Transform sender)
		{
			switch (sender.name)
			{
			//群組
			case "Group":
				m_Group = sender;
				break;

			case "LabelMoney" :
				m_LabelMoney = sender;
				break;

			case "LabelMallMoney" :
				m_LabelMallMoney = sender;
				break;

			case "BtnSkill" :
				m_BtnSkill = sender;
				m_BtnSkill.OnClick += BtnSkillOnClick;
				break;
			
			case "BtnPlayer" :
				m_BtnPlayer = sender;
				m_BtnPlayer.OnClick += BtnPlayerOnClick;
				break;

			case "BtnWeapon" :
				m_BtnWeapon = sender;
				m_BtnWeapon.OnClick += BtnWeaponOnClick;
				break;

			case "BtnAchievement" :
				m_BtnAchievement = sender;
				m_BtnAchievement.OnClick += BtnAchievementOnClick;
				break;

			case "AchievementPrompt" :
				m_AchievementPrompt = sender;
				break;

			case "BtnMonster" :
				m_BtnMonster = sender;
				m_BtnMonster.OnClick += BtnMonsterOnClick;
				break;
			
			case "MonsterPrompt" :
				m_MonsterPrompt = sender;
				break;

			case "MoneyBase" :
				m_MoneyBase = sender;
				break;
				
			case "IceCicadaBase" :
				m_IceCicadaBase = sender;
				break;
				
			case "LabelIceCicada" :
				m_LabelIceCicada = sender;
				break;

			case "BtnGroup" :
				m_BtnGroup = sender;
				break;

			}
		}
		#endregion

        #region 教學關傳送門Callback
        public void ChangeSceneShow()
		{
			// Unsubscribes itself from Game.LoadLevelOnFinish, so each subscription fires it once.
			Game.LoadLevelOnFinish -= ChangeSceneShow;
		}
		#endregion

		#region 顯示與隱藏
		public void Show()
		{
			m_Group.GameObject.SetActive(true);
			
			ReSetMoney();
			
			m_BtnGroup.GetComponent<TweenAlpha>().Play();
			
			if(Application.loadedLevelName.Equals("ST000"))
			{
				m_BtnAchievement.GameObject.SetActive(true);
				m_BtnMonster.GameObject.SetActive(true);
				
				// The original positions are captured on the first ST000 Show only and then
				// restored on every Show, so moves from an earlier call don't pile up.
				if(!m_bBtnPosSaved)
				{
					m_vAchievementPos = m_BtnAchievement.GameObject.transform.localPosition;
					m_vMonsterPos = m_BtnMonster.GameObject.transform.localPosition;
					m_bBtnPosSaved = true;
				}
				m_BtnAchievement.GameObject.transform.localPosition = m_vAchievementPos;
				m_BtnMonster.GameObject.transform.localPosition = m_vMonsterPos;
				
				if(PlayerStatus.m_Instance.m_iUISkillType==1)
				{
					m_BtnSkill.GameObject.SetActive(true);
				}
				else
				{
					// With Skill locked, Achievement takes Skill's slot and Monster takes Weapon's
					// slot.
					m_BtnAchievement.GameObject.transform.localPosition = m_BtnSkill.GameObject.transform.localPosition;
					m_BtnMonster.GameObject.transform.localPosition = m_BtnWeapon.GameObject.transform.localPosition;
					m_BtnSkill.GameObject.SetActive(false);
				}
				if(PlayerStatus.m_Instance.m_iUIWeaponType==1)
				{
					m_BtnWeapon.GameObject.SetActive(true);
				}
				else
				{
					if(PlayerStatus.m_Instance.m_iUISkillType==1)
					{
						// With Skill unlocked and Weapon locked, Monster first takes Achievement's
						// original slot, then Achievement moves to Weapon's slot. Swapping these
						// two lines would put both buttons on Weapon's slot.
						m_BtnMonster.GameObject.transform.localPosition = m_BtnAchievement.GameObject.transform.localPosition;
						m_BtnAchievement.GameObject.transform.localPosition = m_BtnWeapon.GameObject.transform.localPosition;
					}
					m_BtnWeapon.GameObject.SetActive(false);
				}
				
				m_BtnPlayer.GameObject.SetActive(true);
				
				//怪物圖鑑提示圖開關
 				if(PlayerStatus.m_Instance.m_iNewIllustrations == 1)
				{
					m_MonsterPrompt.GameObject.SetActive(true);
				}else{
					m_MonsterPrompt.GameObject.SetActive(false);
				}
				
				// Both currency panels start hidden; BtnVisible or IceCicadaOrMoney shows them
				// later.
				m_MoneyBase.GameObject.SetActive(false);
				m_IceCicadaBase.GameObject.SetActive(false);
			}
			else
			{
				//關閉按鈕群
				m_BtnAchievement.GameObject.SetActive(false);
				// Outside ST000 every menu button and both currency panels are hidden.
				m_BtnSkill.GameObject.SetActive(false);
				m_BtnWeapon.GameObject.SetActive(false);
				m_BtnPlayer.GameObject.SetActive(false);
				m_BtnMonster.GameObject.SetActive(false);
				
				m_MoneyBase.GameObject.SetActive(false);
				m_IceCicadaBase.GameObject.SetActive(false);
			}
		}
		
		//關閉表單
		public void Hide()
		{
			m_Group.GameObject.SetActive(false);
		}

		/// <summary>
		/// Rebuilds PlayerStatus.m_AchievementPageList from scratch. Each item that is reached but
		/// not yet rewarded passes its achievement's page to AddAchievementPage, once per such
		/// item. The prompt shows if at least one such item exists, and an empty achievement list
		/// leaves it hidden.
		/// </summary>
		public void CheckAchievementPage()
		{
			//成就提示圖
			m_bAchievementPrompt = false;
			PlayerStatus.m_Instance.m_AchievementPageList.Clear();
			for(int i=0;i<PlayerStatus.m_Instance.m_AchievementList.Count;i++)
			{
				AchievementNode node = PlayerStatus.m_Instance.m_AchievementList[i];
				for(int j=0;j<node.m_AchievementItemList.Count;j++)
				{
					if(node.m_AchievementItemList[j].m_bReached && !node.m_AchievementItemList[j].m_bReward)
					{
						m_bAchievementPrompt = true;
						PlayerStatus.m_Instance.AddAchievementPage(node.m_iPage);
					}
				}
			}

			m_AchievementPrompt.GameObject.SetActive(m_bAchievementPrompt);
		}

		//暫時隱藏按鈕群，只留金幣
		public void BtnVisible(bool bVisible)
		{
			// Skill and Weapon follow bVisible only while unlocked (type 1) and otherwise stay
			// hidden. The money panel is the inverse of bVisible: its fade is rewound when the
			// menu returns and played when it leaves. IceCicada is always hidden, and no button is
			// moved.
			m_BtnAchievement.GameObject.SetActive(bVisible);
			if(PlayerStatus.m_Instance.m_iUISkillType == 1)
			{
				m_BtnSkill.GameObject.SetActive(bVisible);
			}
			else
			{
				m_BtnSkill.GameObject.SetActive(false);
			}
			if(PlayerStatus.m_Instance.m_iUIWeaponType == 1)
			{
				m_BtnWeapon.GameObject.SetActive(bVisible);
			}
			else
			{
				m_BtnWeapon.GameObject.SetActive(false);
			}
			m_BtnMonster.GameObject.SetActive(bVisible);
			m_BtnPlayer.GameObject.SetActive(bVisible);
			if(bVisible)
			{
				m_MoneyBase.GetComponent<TweenAlpha>().ResetToBeginning();
			}
			else
			{
				m_MoneyBase.GetComponent<TweenAlpha>().Play();
			}
			m_MoneyBase.GameObject.SetActive(!bVisible);
			m_IceCicadaBase.GameObject.SetActive(false);
		}
		
		//幽蟬or金幣 顯示隱藏
		public void IceCicadaOrMoney(bool bVisible)
		{
			// Exactly one panel shows: IceCicada when bVisible is true, money otherwise.
			m_MoneyBase.GameObject.SetActive(!bVisible);
			m_IceCicadaBase.GameObject.SetActive(bVisible);
		}
		#endregion
		
		#region 觸發事件
        //技能
		private void BtnSkillOnClick(GameObject go)
		{	
			// Ignored during multi-touch. The click hides the menu, then one pass over the cached
			// forms shows cFormSkill and hides cFormSystem.
			if(Input.touchCount > 1)
				return;
			
			BtnVisible(false);
			for(int i=0;i<m_gosForm.Length;i++)
			{
				if(m_gosForm[i].name.Equals("cFormSkill"))
				{
					m_gosForm[i].GetComponent<UISkill>().Show();
				}
				
				if(m_gosForm[i].name.Equals("cFormSystem"))
				{
					m_gosForm[i].GetComponent<UISystem>().Hide();
				}
			}
		}

		//武器
		private void BtnWeaponOnClick(GameObject go)
		{
			// Same pattern as the Skill button, opening cFormWeapon.
			if(Input.touchCount > 1)
				return;
			
			BtnVisible(false);
			for(int i=0;i<m_gosForm.Length;i++)
			{
				if(m_gosForm[i].name.Equals("cFormWeapon"))
				{
					m_gosForm[i].GetComponent<UIWeapon>().Show();
				}
				
				if(m_gosForm[i].name.Equals("cFormSystem"))
				{
					m_gosForm[i].GetComponent<UISystem>().Hide();
				}
			}
		}

		//成就
		private void BtnAchievementOnClick(GameObject go)
		{
			// Same pattern, opening cFormAchievement.
			if(Input.touchCount > 1)
				return;
			
			BtnVisible(false);
			for(int i=0;i<m_gosForm.Length;i++)
			{
				if(m_gosForm[i].name.Equals("cFormAchievement"))
				{
					m_gosForm[i].GetComponent<UIAchievement>().Show();
				}
				
				if(m_gosForm[i].name.Equals("cFormSystem"))
				{
					m_gosForm[i].GetComponent<UISystem>().Hide();
				}
			}
		}

		//怪物圖鑑
		private void BtnMonsterOnClick(GameObject go)
		{
			if(Input.touchCount > 1)
				return;
			
			BtnVisible(false);
			
			//怪物圖鑑新項目點開圖片check消失
			PlayerStatus.m_Instance.m_iNewIllustrations = 0;
			
			// m_iNewIllustrations was cleared just above, so later Show calls keep the prompt
			// hidden as well; here it turns off at once.
			if(m_MonsterPrompt.GameObject.activeSelf == true)
			{
				m_MonsterPrompt.GameObject.SetActive(false);
			}
			
			for(int i=0;i<m_gosForm.Length;i++)
			{
				if(m_gosForm[i].name.Equals("cFormIllustrations"))
				{
					m_gosForm[i].GetComponent<UIIllustrations>().Show();
				}
				
				if(m_gosForm[i].name.Equals("cFormSystem"))
				{
					m_gosForm[i].GetComponent<UISystem>().Hide();
				}
			}
		}

		//狀態
		private void BtnPlayerOnClick(GameObject go)
		{	
			// Same pattern, opening cFormStatus.
			if(Input.touchCount > 1)
				return;
			
			BtnVisible(false);
			for(int i=0;i<m_gosForm.Length;i++)
			{
				if(m_gosForm[i].name.Equals("cFormStatus"))
				{
					m_gosForm[i].GetComponent<UIStatus>().Show();
				}
				
				if(m_gosForm[i].name.Equals("cFormSystem"))
				{
					m_gosForm[i].GetComponent<UISystem>().Hide();
				}
			}
		}
		
		//教學-繼續
		private void BtnContinueOnPress(GameObject go,bool bState)
		{
			// A press switches the button, sword and word sprites to their pressed versions. A
			// release restores them and calls UISystem.CityCallBuy.
			if(bState)
			{
				m_BtnContinue.SpriteName = "BtnBase4";
				m_SwordImage.SpriteName = "SwordDown";
				m_ContinueWord.SpriteName = "Word2";
			}
			else
			{
				m_BtnContinue.SpriteName = "BtnBase3";
				m_SwordImage.SpriteName = "SwordUp";
				m_ContinueWord.SpriteName = "Word1";
				
				Game.UI.Get<UISystem>().CityCallBuy();
			}
		}
		#endregion

		#region 重設金錢資料
		public void ReSetMoney()
		{
			// Refreshes both labels from PlayerStatus: Money for the money label, and the amount
			// of item 401 for the IceCicada label.
			m_LabelMoney.Text = PlayerStatus.m_Instance.Money.ToString();
					
			//顯示幽蟬
			m_LabelIceCicada.Text = PlayerStatus.m_Instance.GetItemAmount(401).ToString();
		}
		#endregion

		#region Update
		private void Update()
		{

		}
		#endregion

	}
}
