/*
 * Turns 2D trigger overlaps into damage. A spawner first calls SetData to arm the component with a
 * ColliderData row, a skill row and an attacker side. OnTriggerStay2D then sends each overlap down
 * one of two paths: a monster or map-object path for hero attacks and monster-targeting
 * interactive attacks, or a player path for monster attacks and player-targeting interactive
 * attacks. Both paths load attack, defense and crit values into shared fields that ComputeHurt
 * reads, and HitMonster puts the attack values back after each hit. Update enforces the active
 * window and reopens m_bCheck every m_CheckTime seconds. Awake hides unarmed non-bullet objects.
 */
using UnityEngine;
using OBRERIX.CW;
using OBRERIX.CW.UI;


/// <summary>
/// 傷害判定
/// </summary>
[ExecuteInEditMode]
public class HitCollider : MonoBehaviour
{		
	#region 變數		
	/// <summary>
	/// Row that drives this hit; hurt records compare it by reference to tell one attack from
	/// another.
	/// </summary>
	private ColliderData		m_ColliderData;
	private GameObject			m_goCollider; 
	/// <summary>
	/// Absolute Time.time deadline after which Update switches the collider off.
	/// </summary>
	private float				m_fActiveTime;
	private float				m_fDamageAmount;
	private float				m_fBreakAmount;
	private int					m_iFlightSpeedX;
	private int					m_iFlightSpeedY;
	private string				m_strHitEffect;
	private string				m_strWeaponryEffect;
	private bool				m_bShakeWithoutHit;
	private float				m_fShakeCameraSec;
	private float				m_fShakeCameraPower;
	/// <summary>
	/// Set only by a completed SetData; until then Update does nothing at runtime.
	/// </summary>
	private bool				m_bStart;
	/// <summary>
	/// On the player path it allows one hit per re-hit interval. On the monster path it only limits
	/// the weapon effect to once per interval.
	/// </summary>
	private bool				m_bCheck;
	/// <summary>
	/// Stays Err until SetData assigns it, and OnTriggerStay2D has no branch for Err, so an unarmed
	/// collider hurts nothing.
	/// </summary>
	private AttackerEnum		m_iType;
	/// <summary>
	/// Seconds between repeated hits within one activation; 0 means a single hit.
	/// </summary>
	private float				m_CheckTime;				
	/// <summary>
	/// Start of the current re-hit interval, compared against m_CheckTime in Update.
	/// </summary>
	private float				m_fNowTime;				
	/// <summary>
	/// Attack, defense and crit fields are scratch inputs for ComputeHurt, refilled before each
	/// hit.
	/// </summary>
	private int					m_iAtk;		
	private int					m_iMAtk;		
	private int					m_iTargetDef;
	private int					m_iTargetMDef;
	private float				m_fCriticalRate;
	private bool				m_bFace;
	/// <summary>
	/// True until the first player hit of an activation, which plays the skill effect and rolls the
	/// debuff.
	/// </summary>
	private bool				m_bFrist;
	/// <summary>
	/// SetData sets it for Hero and Monster; the Interactive branch leaves it as it was, so
	/// m_fHuntAddition applies only when it is true.
	/// </summary>
	private bool				m_bAddHurt;
	private FormulaDataNode		m_FormulaDataNode;	
	/// <summary>
	/// Per-character formula row; its ParamList supplies the transformed-state multipliers.
	/// </summary>
	private FormulaDataNode		m_FormulaDataNode2;		
	private SkillDataNode		m_SkillDataNode;
    private Collider2D           m_Other;
    private SlowMotionFxData[]   m_aSlowMotionFxDatas;
	// 紀錄此 ColliderData 啟用過幾輪，用來做為 BattleHurtData 的參數，以用來記錄和比對是否是連續攻擊輪次
	private int					m_iExecuteCount;
	/// <summary>
	/// Selects which path OnTriggerStay2D takes for an Interactive attacker.
	/// </summary>
	private bool				m_bInteractiveAttackMonster;
	#endregion
 
 
	#region 事件	
	/// <summary>
	/// Raised around each accepted player hit, including hits absorbed by the defense skill.
	/// </summary>
	public event System.Action OnBeforeHitHeroEvent;
	public event System.Action OnAfterHitHeroEvent;
	
	#endregion
	
	#region 方法
	
	/// <summary>
	/// 一般慢動作效果資料
	/// </summary>
	private static readonly SlowMotionFxData[]	_CriticalSlowMotionFxDatas = new SlowMotionFxData[]
	{
		new SlowMotionFxData(0.2F, 0F),
	};
	
	void Awake( )
	{
		// In edit mode nothing is hidden, so unarmed colliders stay visible for editing.
		if (!Application.isPlaying)
		{
			return;
		}
		
		if (m_ColliderData == null && !gameObject.CompareTag(GameTagEnum.Bullet.ToString()))
		{
			// 編輯模式中，場景元件會在舊的 ColliderData 刪除以前先實例化一個，故先把 ColliderData 是 null 的物件先隱藏起來
			// 另外排除設計此來做彈道判定的物件
			gameObject.SetActive(false);
		}
	}	

	void Start( )
	{
		// SetData also resets this, so each activation gets its own first-hit effect.
		m_bFrist = true;
	}
	
	/// <summary>
	/// 設置近戰攻擊資料
	/// </summary>
	/// <param name='goCollider'>
	/// Go collider.
	/// </param>
	/// <param name='_ColliderData'>
	/// _ collider data.
	/// </param>
	/// <param name='iSkillID'>
	/// 技能ID
	/// </param>
	public void SetData( GameObject goCollider, ColliderData _ColliderData, int iSkillID, AttackerEnum iType, bool bFace )
	{
		// For a Hero the skill row ID is the base ID plus the learned level, and level 0 counts as
		// 1. For example, base 1000 at level 3 reads row 1003.
		SkillDataNode skillNode = null;
		if(iType == AttackerEnum.Hero)
		{
			int skilllevel = PlayerStatus.m_Instance.GetSkillLevel(_ColliderData.m_strAttacker, iSkillID);
			// 沒學起來的技能把它一級
			if(skilllevel == 0)
				skilllevel = 1;
			skillNode = OBRERIX.CW.Game.SkillData.GetSkillDataNode( iSkillID + skilllevel );			
			
			// The same lookup is made a second time; if it still misses, a null skill node is
			// passed on.
			if(skillNode == null)
			{
				skilllevel = PlayerStatus.m_Instance.GetSkillLevel(_ColliderData.m_strAttacker, iSkillID);
				if(skilllevel == 0)
					skilllevel = 1;
				
				skillNode = OBRERIX.CW.Game.SkillData.GetSkillDataNode( iSkillID + skilllevel );
			}
		}
		else
		{
			// Monster and interactive attacks use the skill ID as given.
			skillNode = OBRERIX.CW.Game.SkillData.GetSkillDataNode(iSkillID);
		}
		
		SetData(goCollider, _ColliderData, skillNode, iType, bFace);
	}
	
	/// <summary>
	/// 設置近戰攻擊資料
	/// </summary>
	/// <param name='goCollider'>
	/// Go collider.
	/// </param>
	/// <param name='_ColliderData'>
	/// _ collider data.
	/// </param>
	/// <param name='skillData'>
	/// 技能資料
	/// </param>
	/// <param name='bFace'>
	/// 是否朝右
	/// </param>
	public void SetData( GameObject goCollider, ColliderData _ColliderData, SkillDataNode skillData, AttackerEnum iType, bool bFace )
	{	
		if(m_FormulaDataNode == null)
		{
			// Formula row 1 is cached on first use. If it or the job row is missing, the method
			// logs and returns before any state is set, which leaves the component unarmed.
			m_FormulaDataNode = OBRERIX.CW.Game.FormulaData.GetFormulaDataNode(1);
			
			if(m_FormulaDataNode == null)
			{
				Debug.LogError("公式表沒計算公式");
				return;
			}
		}
		
		if(m_FormulaDataNode2 == null)
		{
			m_FormulaDataNode2 = OBRERIX.CW.Game.FormulaData.GetJobFormulaDataNode( PlayerStatus.m_Instance.m_strUseCharID );
			
			if(m_FormulaDataNode2 == null)
			{
				Debug.LogError("公式表沒幻化值");
				return;
			}			
		}		
		
		m_bFace			= 	bFace;
		m_iType 		= 	iType;
		m_ColliderData	=	_ColliderData;
		m_SkillDataNode = 	skillData;
		
		// Each attacker type fills m_iAtk, m_iMAtk and m_fCriticalRate from its own source. Hero
		// values are left at this point because HitMonster reloads them from PlayerStatus on every
		// hit.
		if(m_iType == AttackerEnum.Hero)
		{
			m_bAddHurt 		= 	true;
		}
		else if(m_iType == AttackerEnum.Monster)
		{
			m_bAddHurt 		= 	true;
			
			
			// The MonsterStatus lookup tries this object's parent, then the ColliderData's parent,
			// then any ancestor of the ColliderData.
			MonsterStatus monsterStatus = null;
			if(transform.parent != null) {
				monsterStatus = transform.parent.GetComponent<MonsterStatus>();
			}
			if(monsterStatus == null && _ColliderData != null && _ColliderData.CacheTransform.parent != null) {
				monsterStatus = _ColliderData.CacheTransform.parent.GetComponent<MonsterStatus>();
			}
			if(monsterStatus == null && _ColliderData != null && _ColliderData.CacheTransform.parent != null) {
				monsterStatus = _ColliderData.CacheTransform.GetComponentInParent<MonsterStatus>();
			}
			
			
			if(monsterStatus == null) {
				// Without a live MonsterStatus, table stats are used, and m_strAttacker must parse
				// as an integer monster ID; int.Parse throws otherwise.
				MonsterDataNode monsterData = OBRERIX.CW.Game.MonsterData.GetMonsterDataNode( int.Parse(_ColliderData.m_strAttacker) );
				
				if(monsterData == null) {
					Debug.LogError("沒有對應的怪物資料：" + _ColliderData.m_strAttacker);
					return;
				}
				
				m_iAtk = monsterData.m_iAtk;
				m_iMAtk = monsterData.m_iMAtk;
				m_fCriticalRate = monsterData.m_fCritRate;
			}
			else
			{
				m_iAtk = monsterStatus.m_iAtk;
				m_iMAtk = monsterStatus.m_iMAtk;				
				m_fCriticalRate = monsterStatus.m_fCritRate;
			}
		}
		else if(m_iType == AttackerEnum.Interactive)
		{
			InteractiveControl interactiveControl = transform.parent.GetComponent<InteractiveControl>();
			// If no InteractiveControl is found, the method returns early and the collider stays
			// unarmed.
			if(interactiveControl == null) {
				return;
			}
			
			m_iAtk = interactiveControl.atk;
			m_iMAtk = interactiveControl.matk;
			m_bInteractiveAttackMonster = interactiveControl.attackTarget == AttackerEnum.Monster;
		}
		else
		{
			Debug.LogError("例外的攻擊者類型：" + m_iType);
			return;
		}
		
		m_goCollider 		=	goCollider;
		// Turns the row's relative duration into an absolute deadline.
		m_fActiveTime		= 	Time.time + _ColliderData.m_fActiveTime;
		// Starts the first re-hit interval. The interval computed next spreads the remaining hits
		// over the active time minus 0.05s: 0.55s with 3 damage times gives (0.55 - 0.05) / 2 =
		// 0.25s, and 1 damage time gives 0.
		m_fNowTime			=	Time.time;
		
		// 實際要計算判定的次數要扣掉結束啟動判定時的一刀...
		// 表格上填的次數有包刷新判定時的最後一刀.. 所以這邊要扣掉
		if(_ColliderData.m_iDamageTime - 1 != 0)
			m_CheckTime			= 	(_ColliderData.m_fActiveTime - 0.05F) / (_ColliderData.m_iDamageTime - 1);	
		else
			m_CheckTime			= 	0F;
		
		m_fDamageAmount		= 	_ColliderData.m_fDamageAmount;
		m_fBreakAmount		= 	_ColliderData.m_fBreakAmount;
		m_iFlightSpeedX		= 	_ColliderData.m_iFlightSpeedX;
		m_iFlightSpeedY		= 	_ColliderData.m_iFlightSpeedY;
		m_strHitEffect		= 	_ColliderData.m_strHitEffect;
		m_bShakeWithoutHit	= 	_ColliderData.m_bShakeWithoutHit;
		m_fShakeCameraSec	= 	_ColliderData.m_fShakeCameraSec;
		m_fShakeCameraPower	= 	_ColliderData.m_fShakeCameraPower;
		m_aSlowMotionFxDatas = 	_ColliderData.slowMotionFxDatas;
		m_strWeaponryEffect	= 	_ColliderData.m_strWeaponryEffect;
		// Arming: m_bCheck opens the first hit window, and m_bFrist re-enables the first-hit
		// effect.
		m_bStart			= 	true;
		m_bFrist			= 	true;
		m_bCheck			= 	true;
		// A new activation gets a new count, so stored hurt records from an earlier round no
		// longer block a hit.
		++m_iExecuteCount;
	}
	
	/// <summary>
	/// 造成傷害計算
	/// </summary>
	/// <param name='vecPos'>
	/// 受害位置
	/// </param>
	int ComputeHurt( Vector3 vecPos, out bool crit, bool isHurtHero )
	{						
		int Random 				= 	0;
		// Integer Random.Range excludes its upper bound, so params 0 and 10 give 0 to 9.
		Random 					= 	UnityEngine.Random.Range((int)m_FormulaDataNode.m_ParamList[0], (int)m_FormulaDataNode.m_ParamList[1]);
		float A					= 	0;
		float C					= 	0;
		float DamageF			=	0;			
		int B					= 	0;
		int D					= 	0;
		
		// Type 1 uses m_iAtk against m_iTargetDef with params 2 and 3; type 2 uses m_iMAtk against
		// m_iTargetMDef with params 4 and 5. Any other type leaves A, B, C and D at 0.
		if(m_SkillDataNode.m_iType == 1)
		{			
			if(!isHurtHero)
			{
				// Buff bonuses are added to the stored fields; HitMonster puts the attack values
				// back after each hit, so they do not pile up.
				if(PlayerStatus.m_Instance.m_BuffList.Count != 0)
				{
					m_iAtk += PlayerStatus.m_Instance.m_iBuffAddAtk;
					m_iMAtk += PlayerStatus.m_Instance.m_iBuffAddMAtk;
				}
			}
			else
			{
				if(PlayerStatus.m_Instance.m_BuffList.Count != 0)
				{	
					// On the player path, target defense is reassigned before every call, so this
					// buff does not accumulate.
					m_iTargetDef += PlayerStatus.m_Instance.m_iBuffAddDef;
				}
			}
			
			
			A				=	m_FormulaDataNode.m_ParamList[2];
			C				=	m_FormulaDataNode.m_ParamList[3];
			B				= 	m_iAtk + m_iTargetDef + Random;
			D				=	m_iAtk;
		}
		else if(m_SkillDataNode.m_iType == 2)
		{						
			if(!isHurtHero)
			{
				if(PlayerStatus.m_Instance.m_BuffList.Count != 0)
				{
					m_iAtk += PlayerStatus.m_Instance.m_iBuffAddAtk;
					m_iMAtk += PlayerStatus.m_Instance.m_iBuffAddMAtk;
				}
			}
			else
			{
				if(PlayerStatus.m_Instance.m_BuffList.Count != 0)
				{	
					m_iTargetMDef += PlayerStatus.m_Instance.m_iBuffAddMDef;
				}
			}							
			
			A				=	m_FormulaDataNode.m_ParamList[4];
			C				=	m_FormulaDataNode.m_ParamList[5];
			B				= 	m_iMAtk + m_iTargetMDef + Random;
			D				=	m_iMAtk;
		}

		// Worked example for type 1 with Atk 100, MAtk 0, A 1, C 0, target Def 50, roll 0 and no
		// hunt addition. DamageF is 100 and B is 150, so 100 / 150 * 100 truncates to 66, and a
		// damage amount of 1.5 makes 99.
		DamageF					=   m_iAtk * A + m_iMAtk * C;
		int DamageN				= 	0;
		int DamageSkill			= 	0;
		
		if(m_bAddHurt)
		{
			DamageN				= 	(int)(((DamageF / B) * D) * (1.0F + m_SkillDataNode.m_fHuntAddition));
			
		}
		else
		{
			DamageN				= 	(int)((DamageF / B) * D);
		}
		
		// When the player is transformed, skill param "3" adds damage scaled by illusion HP; at
		// 50/100 HP the total becomes 1.5 times.
		if(m_SkillDataNode.m_strTypeParam.Equals("3"))
		{
			if(PlayerStatus.m_Instance.m_bChange)
			{							
				float perValue	= 	(float)(PlayerStatus.m_Instance.m_iIllusionNowHp) / (float)(PlayerStatus.m_Instance.m_iIllusionMaxHp);
				DamageSkill		= 	(int)(DamageN * perValue);
			}						
		}
		
		DamageN					=	DamageN + DamageSkill;
		DamageN					= 	(int)(DamageN * m_fDamageAmount);		
		
		bool isCrit				= 	false;		
		// Crit is rolled only for positive damage. m_fCriticalRate acts as a percentage against a
		// 0–100 roll, and a crit multiplies by 1 + ParamList[6].
		if(DamageN > 0)
		{			
			float Random2		= 	UnityEngine.Random.Range(0F, 100F);
			if(!isHurtHero)
			{
				if(PlayerStatus.m_Instance.m_BuffList.Count != 0)
				{
					// Added to the field; HitMonster restores the rate after the hit.
					m_fCriticalRate	+= PlayerStatus.m_Instance.m_fBuffAddCritRate;
				}
			}
			
			if(Random2 < m_fCriticalRate)
			{
				isCrit			= 	true;
				DamageN			= 	(int)(DamageN * (1.0F + m_FormulaDataNode.m_ParamList[6]));
			}
		}
		
		crit = isCrit;
		
		// Every accepted hit deals at least 1 damage.
		if(DamageN < 1)
			DamageN				= 	1;
		
		return DamageN;
	}
	
	/// <summary>
	/// 當其它2D物件進來時
	/// </summary>
	/// <param name='Other'>
	/// Other.
	/// </param>
	void OnTriggerStay2D( Collider2D other)
	{
		// Unity calls this on every physics step while overlapping, so repeat hits are filtered by
		// hurt records or m_bCheck.
		if ( !Application.isPlaying )
		{
			return;
		}
		
		if(GameGlobal.m_bLeave || GameGlobal.m_bWin)
		{
			return;
		}
		
		
		// Hero attacks and monster-targeting interactive attacks go to map objects and monster
		// volume boxes.
		if(m_iType == AttackerEnum.Hero || (m_iType == AttackerEnum.Interactive && m_bInteractiveAttackMonster))
		{
			// 與互動物件互動
			if(m_iType == AttackerEnum.Hero && other.CompareTag("MapObject")) {
				var interactiveControl = other.gameObject.GetComponent<InteractiveControl>();
				
				// 檢查是否需要對互動物件造成傷害
				if(interactiveControl.lastHurtData == null || m_iExecuteCount != interactiveControl.lastHurtData.executeCount
					|| m_ColliderData != interactiveControl.lastHurtData.colliderData
					|| (m_CheckTime != 0F && Time.time >= interactiveControl.lastHurtData.hurtTime + m_CheckTime)) {
					
					// Map objects get a null monster and 1 in the slot HitMonster fills with
					// damage.
					var bhdHeroAttackMapObject = new BattleHurtData(MapUtility.HeroCtrl, null, m_SkillDataNode, m_ColliderData, m_iExecuteCount, 1, m_fCriticalRate,
						false, interactiveControl.CacheTransform.position + GameDefine.HeroCenterOffset);
					
					interactiveControl.Hurt(bhdHeroAttackMapObject);
				}
				
				// 阻擋物件的檢查
				if(interactiveControl.isObstructHero && m_ColliderData.m_bFlyCollider && m_ColliderData.m_bHitMonsterDestroy) {
					Destroy(gameObject);
				}
			}
			else if (other.CompareTag("MonsterBox"))
			{
				
				VolumeColliderControl volumeCtrl = other.gameObject.GetComponent<VolumeColliderControl>();
				if(volumeCtrl != null)
				{					
					// The volume box's owner must be tagged Monster or Boss and is used as a
					// NewMonsterControl.
					if(volumeCtrl.ownerCtrl.CacheGameObject.CompareTag(GameTagEnum.Monster.ToString())
						|| volumeCtrl.ownerCtrl.CacheGameObject.CompareTag(GameTagEnum.Boss.ToString())) {
						
						NewMonsterControl monsterCtrl = volumeCtrl.ownerCtrl as NewMonsterControl;
						// A monster that cannot be hurt ends the call before the effect and
						// destroy steps.
						if(!monsterCtrl.canBeHurt) {
							return;
						}
						
						MonsterStatus monsterStatus = monsterCtrl.monsterStatus;
						
						// 檢查是否需要對怪物造成傷害
						BattleHurtData bhd = monsterStatus.getLastHurtData(m_ColliderData);
						// Same rule as for map objects, but records are kept per ColliderData on
						// the MonsterStatus.
						if(bhd == null || m_iExecuteCount != bhd.executeCount || m_ColliderData != bhd.colliderData
							|| (m_CheckTime != 0F && Time.time >= bhd.hurtTime + m_CheckTime)) {
								
							// Every accepted hit raises the global combo, which HitMonster reads
							// for its bonus.
							GameGlobal.m_iCombo++;
							if(Game.UI.Get<UISystem>() != null) {
								Game.UI.Get<UISystem>().ShowCombo();
								Game.UI.Get<UISystem>().SetComboValue();
							}
							
							Vector3 hitPoint = getHitPoint(GetComponent<BoxCollider2D>(), monsterCtrl.CacheGameObject);
							HitMonster(monsterCtrl, monsterCtrl.centerPos, hitPoint);
						}
						
						// 技能效果
						if(m_bCheck)
						{		
							if(m_bAddHurt)
							{
								ShowSkillEffect();
							}
							
							m_bCheck = false;
						}
						
						// 阻擋物件的檢查
						if(m_ColliderData.m_bFlyCollider && m_ColliderData.m_bHitMonsterDestroy) {
							Destroy(gameObject);
						}
					}
					else {
						Debug.LogError("待補上其他角色體積物件碰撞處理！", other);
					}
				}
				else {
					Debug.LogError("volumeCtrl");
				}
			}
		}
		else if(m_iType == AttackerEnum.Monster || (m_iType == AttackerEnum.Interactive && !m_bInteractiveAttackMonster))
		{			
			//忽略打到範圍判定點
			if(other is CircleCollider2D)
			{
				return;
			}
			if (other.CompareTag("Player"))
	        {
				// Skill type 3 restores HP and MP instead of dealing damage, then hides
				// m_goCollider when set, ending further overlaps.
				if(m_SkillDataNode.m_iType == 3)
				{
					if(m_SkillDataNode.m_iHP > 0)
					{
						PlayerStatus.m_Instance.AddHp(m_SkillDataNode.m_iHP);
					}					

					if(m_SkillDataNode.m_iMP > 0)
					{
						PlayerStatus.m_Instance.AddMp(m_SkillDataNode.m_iMP);
					}					
					
					if(m_goCollider != null)
					{
						m_goCollider.SetActive(false);
					}
					
					return;
				}
				
				// Only one hit per interval is allowed; knockdown and invulnerability flags also
				// block it.
				if(!m_bCheck || GameGlobal.m_bKoDown || GameGlobal.m_bCantHurt)
				{
					return;
				}
				
				if(PlayerStatus.m_Instance == null)
				{
					Debug.LogError("沒這東西還能玩也是奇蹟啦");
					return;
				}
				
				HeroControl hero = other.gameObject.GetComponent<HeroControl>();
				
				if(hero != null)
				{							
					if(OnBeforeHitHeroEvent != null) {
						OnBeforeHitHeroEvent();
					}
					
					int damage				= 	0;
					// Closes the window until Update reopens it after m_CheckTime.
					m_bCheck				=	false;				
					bool bNewBuff			=	false;
					
					// While the defense skill is active, only the block effect and a zero-damage
					// text appear.
					if(PlayerStatus.m_Instance.m_bUseDefenseSkill)
					{	
						if(m_bFrist)
						{
							m_bFrist			=	false;
						}
						
						hero.FX("FX_Defense_Hit");
						FloatTextFxControl.CreateTextFx_CutHp(damage, false, other.transform.position, true);
					}
					else
					{
						if(m_bFrist)
						{
							ShowSkillEffect();
							
							m_bFrist			=	false;
							
							// The debuff is rolled only on the first hit of an activation, with
							// m_fAdditionRate as a percent chance.
							if(m_SkillDataNode.m_iAdditionType != 0 && !PlayerStatus.m_Instance.m_bCantDeBuff)
							{
								float Random2			= 	UnityEngine.Random.Range(0F, 100F);
								if(Random2 < m_SkillDataNode.m_fAdditionRate)
								{							
									DeBuffNode buffNode		= 	new DeBuffNode();
									buffNode.m_iType		= 	m_SkillDataNode.m_iAdditionType;
									buffNode.m_iLessValue	= 	m_SkillDataNode.m_iAdditionParam;
									buffNode.m_fNowTime		= 	Time.time;
									buffNode.m_fEndTime		= 	Time.time + m_SkillDataNode.m_fAdditionTime;
									
									PlayerStatus.m_Instance.AddDeBuff( buffNode );
									
									bNewBuff				= 	true;
								}
							}
						}			
						
						int iDef				=	PlayerStatus.m_Instance.m_iDef;
						int iMDef				=	PlayerStatus.m_Instance.m_iMDef;
						
						// Debuff type 6 scales defense by a percentage using integer math: 70 on
						// Def 100 gives 70.
						if(PlayerStatus.m_Instance.m_DeBuffNode != null && PlayerStatus.m_Instance.m_DeBuffNode.m_iType == 6)
						{
							iDef			= 	iDef * PlayerStatus.m_Instance.m_DeBuffNode.m_iLessValue / 100;					
							iMDef			= 	iMDef * PlayerStatus.m_Instance.m_DeBuffNode.m_iLessValue / 100;
						}
						
						// A transformed player's defense is multiplied by job params 2 and 3.
						if(!PlayerStatus.m_Instance.m_bChange)
						{			
							m_iTargetDef		=	iDef + PlayerStatus.m_Instance.m_iOtherAddDef;
							m_iTargetMDef		=	iMDef + PlayerStatus.m_Instance.m_iOtherAddMDef;
						}
						else
						{							
							m_iTargetDef		=	(int)(iDef * m_FormulaDataNode2.m_ParamList[2]) + PlayerStatus.m_Instance.m_iOtherAddDef;
							m_iTargetMDef		=	(int)(iMDef * m_FormulaDataNode2.m_ParamList[3]) + PlayerStatus.m_Instance.m_iOtherAddMDef;
						}
						
						bool isCrit;
						damage					= 	ComputeHurt( other.transform.position, out isCrit, true );
						
						if(bNewBuff)
						{
							// For new debuffs of types 2, 3 and 4, the value turns from a percent
							// into an amount of this hit: 10 on 200 damage gives 20. Any new
							// debuff value of 0 is raised to 1.
							if(PlayerStatus.m_Instance.m_DeBuffNode.m_iType == 2 || PlayerStatus.m_Instance.m_DeBuffNode.m_iType == 3 || PlayerStatus.m_Instance.m_DeBuffNode.m_iType == 4)
							{
								PlayerStatus.m_Instance.m_DeBuffNode.m_iLessValue	= 	damage * PlayerStatus.m_Instance.m_DeBuffNode.m_iLessValue / 100;
							}
							
							if(PlayerStatus.m_Instance.m_DeBuffNode.m_iLessValue == 0)
							{
								PlayerStatus.m_Instance.m_DeBuffNode.m_iLessValue	= 	1;
							}
						}
						
						Vector3 vecPos			= 	getHitPoint(GetComponent<BoxCollider2D>(), other.gameObject);
											
						PlayerStatus.m_Instance.HurtCheck(damage, m_strHitEffect, vecPos, m_bFace, m_ColliderData.m_fUpHigh, m_ColliderData.m_fFlySpeed, isCrit);
						
						// The knockdown value is scaled by the row's damage amount.
						float iKoTarget			= 	m_SkillDataNode.m_iKOTraget * m_ColliderData.m_fDamageAmount;
						PlayerStatus.m_Instance.HurtKoCheck(iKoTarget, m_bFace, m_ColliderData.m_iType, m_ColliderData.m_fUpHigh, m_ColliderData.m_fFlySpeed);
						
						// 執行攝影機震動
						if(!m_bShakeWithoutHit && m_fShakeCameraSec > 0 && m_fShakeCameraPower > 0) {
							GameCameraFollow.Inst.playShakeFx(m_fShakeCameraSec, m_fShakeCameraPower);
						}
					}		
					
					if(OnAfterHitHeroEvent != null) {
						OnAfterHitHeroEvent();
					}
				}
				else
				{
					Debug.LogError("沒這東西還能移動打怪也是神奇啦");
				}
				
				// Bullets are told they hit the player after every player contact that gets this
				// far.
				if(gameObject.tag == GameTagEnum.Bullet.ToString())
				{					
					BaseBulletControl bullet = GetComponent<BaseBulletControl>();
					if(bullet != null)
					{
						bullet.onHurtPlayer();
					}
				}
			}
		}
	}
	
	/// 技能效果
	void ShowSkillEffect()
	{
		// Plays the weapon effect on the hero; the hidden player object carries it while the
		// player is transformed.
		if(!m_strWeaponryEffect.Equals(string.Empty))
		{									
			HeroControl hero			= 	null;
			if(PlayerStatus.m_Instance.m_bChange)
			{
				hero					= 	PlayerStatus.m_Instance.m_goHidePlayer.GetComponent<HeroControl>();
			}
			else
			{
				hero					= 	PlayerStatus.m_Instance.m_goPlayer.GetComponent<HeroControl>();
			}
			
			hero.FX(m_strWeaponryEffect);
		}
	}	
	
	/// <summary>
	/// 攻擊到目標
	/// </summary>
	void HitMonster(NewMonsterControl monsterControl, Vector3 vecPos, Vector3 effectPos)
	{
		if(m_SkillDataNode == null)
			return;
				
		// Hero stats are reloaded from PlayerStatus on every hit so current equipment and buffs
		// apply.
		if(m_iType == AttackerEnum.Hero)
		{					
			int iAtk		= PlayerStatus.m_Instance.m_iAtk;
			int iMAtk		= PlayerStatus.m_Instance.m_iMAtk;
			
			 
			// Debuff type 6 also cuts attack by percentage.
			if(PlayerStatus.m_Instance.m_DeBuffNode != null && PlayerStatus.m_Instance.m_DeBuffNode.m_iType == 6)
			{
				iAtk		= 	iAtk * PlayerStatus.m_Instance.m_DeBuffNode.m_iLessValue / 100;					
				iMAtk		= 	iMAtk * PlayerStatus.m_Instance.m_DeBuffNode.m_iLessValue / 100;
			}
			
			if(!PlayerStatus.m_Instance.m_bChange)
			{
				m_iAtk			=	iAtk + PlayerStatus.m_Instance.m_iOtherAddAtk;
				m_iMAtk			=	iMAtk + PlayerStatus.m_Instance.m_iOtherAddMAtk;
				m_fCriticalRate =	PlayerStatus.m_Instance.m_fCritRate + PlayerStatus.m_Instance.m_fOtherAddCritRate;
			}
			else
			{										
				m_iAtk			=	(int)(iAtk * m_FormulaDataNode2.m_ParamList[0]) + PlayerStatus.m_Instance.m_iOtherAddAtk;
				m_iMAtk			=	(int)(iMAtk * m_FormulaDataNode2.m_ParamList[1]) + PlayerStatus.m_Instance.m_iOtherAddMAtk;
				// The transformed crit rate is truncated to an integer before the flat bonus: 12.5
				// × 1.2 gives 15.
				m_fCriticalRate	=	((int)(PlayerStatus.m_Instance.m_fCritRate * m_FormulaDataNode2.m_ParamList[4])) + PlayerStatus.m_Instance.m_fOtherAddCritRate;
			}
		}		
		
		m_iTargetDef		=	monsterControl.monsterStatus.m_iDef;
		m_iTargetMDef		=	monsterControl.monsterStatus.m_iMDef;
		
		bool isCrit;
		// Saved before ComputeHurt adds buff bonuses and restored after the hurt record is stored.
		int iBaseAtk		=	m_iAtk;
		int iBaseMAtk		=	m_iMAtk;
		float fBaseCritRate	=	m_fCriticalRate;
		int damage			= 	ComputeHurt( vecPos, out isCrit, false );
		
		// Flee mobs take 1 damage, or their full max HP when the one-punch flag is set.
		if(monsterControl.isFleeMob)
		{
			if(PlayerStatus.m_Instance.m_bOnePunchMan)
			{
				damage			= 	monsterControl.monsterStatus.m_iMaxHp;		
			}
			else
			{
				damage			= 	1;
			}
		}
		else
		{
			if(PlayerStatus.m_Instance.m_bOnePunchMan)
			{
				damage			= 	monsterControl.monsterStatus.m_iMaxHp;
			}
			else
			{
				FormulaDataNode formulaData					=	Game.FormulaData.GetFormulaDataNode(1);
				
				if(formulaData.m_ParamList[7] != 0)
				{				
					// Combo bonus: times = combo / P7, and addValue = P8 + min((times - 1) × P9,
					// 1). With P7 10, P8 0.5, P9 0.25 and combo 35, times is 3, addValue is 1.0,
					// and 100 damage becomes 200.
					int times								= 	GameGlobal.m_iCombo / (int)formulaData.m_ParamList[7];
					float addValue	 						= 	0F;
					float AddValue2 						= 	(times - 1) * formulaData.m_ParamList[9] > 1F ? 1F : ((times - 1) * formulaData.m_ParamList[9]);
					if(times > 0)
					{				
						addValue							= 	formulaData.m_ParamList[8] + AddValue2;
						
						if(Game.UI.Get<UISystem>() != null)
						{
							Game.UI.Get<UISystem>().ShowComboHurt((int)(addValue * 100F));
						}
					}
					
					damage									+= 	(int)(damage * addValue);
				}
				
				//特攻係數
				if(monsterControl.monsterStatus.m_iAdditionJob == PlayerStatus.m_Instance.UserCharID)
				{
					damage				+=	(int)(damage * monsterControl.monsterStatus.m_fAdditionValue / 100F);					
				}
			}						
		}
		
		bool isDie						= 	monsterControl.monsterStatus.m_bDead;
		BattleHurtData bhd				= 	null;
		// The attacker in the record is the hero, or the parent InteractiveControl for interactive
		// attacks.
		if(m_iType == AttackerEnum.Hero) {
			bhd							= 	new BattleHurtData(MapUtility.HeroCtrl, monsterControl, m_SkillDataNode, m_ColliderData, m_iExecuteCount, damage, m_fCriticalRate, isCrit, effectPos);
		}
		else if(m_iType == AttackerEnum.Interactive) {
			bhd							= 	new BattleHurtData(GetComponentInParent<InteractiveControl>(), monsterControl, m_SkillDataNode, m_ColliderData, m_iExecuteCount, damage, m_fCriticalRate, isCrit, effectPos);
		}
		else {
			Debug.LogWarning("例外的攻擊類型：" + m_iType, this);
			bhd							= 	new BattleHurtData(MapUtility.HeroCtrl, monsterControl, m_SkillDataNode, m_ColliderData, m_iExecuteCount, damage, m_fCriticalRate, isCrit, effectPos);
		}
		monsterControl.monsterStatus.SetHurtValue(bhd);
		m_iAtk				=	iBaseAtk;
		m_iMAtk				=	iBaseMAtk;
		m_fCriticalRate		=	fBaseCritRate;
		
		//增加hero對怪物身上的buff
		if(!monsterControl.isBoss && !monsterControl.isFleeMob && bhd.monsterVictim)
		{			
			MobBuffFactory.AutoCreateDeBuff_Hero2Mob(bhd);

			//增加怪物身上武器附加效果
			if(PlayerStatus.m_Instance.m_WeaponData == null)
			{
				Debug.LogError("沒有武器資料");
			}
			else
			{
				MobBuffFactory.AutoCreateDeBuff_HeroToMob(PlayerStatus.m_Instance.m_WeaponData, monsterControl.monsterStatus, damage);
			}
		}
		
		// 播放慢動作效果
		bool shaked	= false;
		// The collider's slow motion plays on channel 0 whenever shake settings are positive; the
		// shake itself still needs m_bShakeWithoutHit to be false.
		if(m_fShakeCameraSec > 0 && m_fShakeCameraPower > 0) {
			shaked	= true;
			GameCameraFollow.Inst.playSlowMotionFx(0, m_aSlowMotionFxDatas);
			if(!m_bShakeWithoutHit) {
				GameCameraFollow.Inst.playShakeFx(m_fShakeCameraSec, m_fShakeCameraPower);
			}
		}
		
		// 爆擊特寫
		if(isCrit) {
			GameCameraFollow.Inst.playSlowMotionFx(1, _CriticalSlowMotionFxDatas);
			
			// 由於在 BulletClose 中所觸發的慢動作，同一時間僅會播一個，因此 SpeedLineFx 的秒數要參考 BulletClose 的設定而非各子彈自己的設定
			float speedlineFxPlaySec	= 0F;
			// The speed-line duration sums the collider's slow-motion seconds, such as 0.1 + 0.15
			// = 0.25, and falls back to 0.3.
			if(shaked && m_aSlowMotionFxDatas != null && m_aSlowMotionFxDatas.Length > 0) {
				for(int i = 0; i < m_aSlowMotionFxDatas.Length; ++i) {
					speedlineFxPlaySec	+= m_aSlowMotionFxDatas[i].playSec;
				}
			}
			if(speedlineFxPlaySec <= 0F) {
				speedlineFxPlaySec		= 0.3F;
			}
			
			// 顯示速度線特效
			SpeedLineFx.PlaySpeedLineFx_ByMapObj(speedlineFxPlaySec, monsterControl.CacheTransform.position);
		}
	}
	
	public enum AttackerEnum
	{
		Err,
		Hero,
		Monster,
		Interactive,
	}
	
	/// <summary>
	/// 更新
	/// </summary>
	void Update( )
	{
		// In edit mode the collider's offset is forced to zero so hit rects can come from the
		// Transform.
		if (!Application.isPlaying)
		{		
			// 檢查是否正確設定 BoxCollider 及相關元件，例如 offset 是否全為 0
			BoxCollider2D collider	= GetComponent<BoxCollider2D>();
			if(collider != null && collider.offset != Vector2.zero)
			{
				Debug.LogError("請勿使用 offset ，改用 Transform 的座標位移，以方便遊戲中計算");
				collider.offset		= Vector2.zero;
			}
			
			// 編輯模式下的 Update 至此結束
			return;
		}

		if( m_bStart )
		{
			//隱藏暫時碰撞
			if( Time.time >= m_fActiveTime)
			{
				// After the deadline, the owning collider object is hidden. Without one, this
				// component is disabled, and a bullet also turns off its box collider.
				if( m_goCollider != null )
				{
					m_goCollider.SetActive (false);
				}
				else
				{
					this.enabled            =   false;
                    if(gameObject.CompareTag(GameTagEnum.Bullet.ToString()))
                    {
                        BoxCollider2D collider  =   GetComponent<BoxCollider2D>();
                        if(collider != null)
                        {
                            collider.enabled    =   false;
                        }
                    }
				}
			}

			//確認再傷害時間
			if(!m_bCheck)
			{
				// Reopens the hit window once more than m_CheckTime has passed. A zero interval
				// never reopens, which gives a single hit.
				if((Time.time - m_fNowTime) > m_CheckTime && m_CheckTime != 0)
				{
					m_fNowTime			=	Time.time;
					m_bCheck			=	true;
				}
			}
		}
	}
	
	/// <summary>
	/// 取得碰撞點
	/// </summary>
	/// <returns>
	/// The hit point.
	/// </returns>
	/// <param name='skillCollider'>
	/// Skill collider.
	/// </param>
	/// <param name='hurtTarget'>
	/// Hurt target.
	/// </param>
	private Vector3 getHitPoint(BoxCollider2D skillCollider, GameObject hurtTarget) {
		// The hit point is the center of the overlap between skill and target rects, with y
		// clamped to the skill's center height. For example, an overlap spanning y 1 to 3 with the
		// skill centered at y 4 gives y 3.
		Rect rect				= 	ColliderUtility.GetColliderRect(skillCollider);
		
		Rect targetRect;
		targetRect				= 	new Rect();
		// 玩家
		if(hurtTarget.CompareTag(GameTagEnum.Player.ToString())) {
			Collider2D hurtPlayerCollider	= hurtTarget.GetComponent<Collider2D>();
			// The player's collider range is moved by the player's position.
			targetRect				= 	ColliderUtility.GetCollidersRange( new Collider2D[1]{hurtPlayerCollider} );
			targetRect.x			+= 	hurtTarget.transform.position.x;
			targetRect.y			+= 	hurtTarget.transform.position.y;
		}
		// 怪物
		else if(hurtTarget.CompareTag(GameTagEnum.Boss.ToString()) || hurtTarget.CompareTag(GameTagEnum.Monster.ToString())) {
			NewMonsterControl hurtMonsterControl = hurtTarget.GetComponent<NewMonsterControl>();
			targetRect				= 	hurtMonsterControl.getCollidersRangeByOwner(true);
		}
		// 不允許
		else {
			Debug.LogWarning("例外的受擊目標，tag：" + hurtTarget.tag);
			// For other tags the target's own position is used as the hit point.
			return hurtTarget.transform.position;
		}	
		
		Rect hitArea			= 	ColliderUtility.GetHitArea(targetRect, rect);
		Vector3 vecPos			= 	(Vector3)hitArea.center;
		vecPos.y				= 	Mathf.Clamp(rect.center.y, hitArea.yMin, hitArea.yMax);
		
		return vecPos;
	}

	#endregion
}
