/*
 * Holds a monster's combat state on top of BaseRoleStatus. On Start it loads HP, experience, job
 * bonus and base stats from the monster table, or copies its creator's effective stats when the
 * row asks to inherit. Effective stats combine those bases with the add and multiply modifier
 * totals. Damage enters through SetHurtValue, and heals or direct sets go through the AddHp/SetHp
 * overloads; all of them funnel into setHp, which clamps HP, applies the min-HP and not-dead
 * floors, refreshes boss HP bars and fires death once. Buffs register through
 * onAddBuff/onRemoveBuff, are ticked in Update and destroyed in OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;

namespace OBRERIX.CW
{
	public class MonsterStatus : BaseRoleStatus
	{
		NewMonsterControl _monsterControl;

		/// <summary>
		/// Effective stat = (base + summed add modifiers) × product of the multiply modifiers (from 1),
		/// truncated to int; e.g. base 100, add 20, mul 1.5 gives 180.
		/// </summary>
		private int m_iValue1 = 100;
		private int m_iValue2 = 200;
		
		/// <summary>
		/// Each add total starts at 0 and each multiply total at 1, so with no modifiers registered
		/// every effective stat equals its base.
		/// </summary>
		public TotalValueData<object> m_AtkAddValData = new TotalValueData<object>("Atk Add Val", 0f, true);
		public TotalValueData<object> m_AtkMulValData = new TotalValueData<object>("Atk Mul Val", 1f, false);
		public TotalValueData<object> m_MAtkAddValData = new TotalValueData<object>("MAtk Add Val", 0f, true);
		public TotalValueData<object> m_MAtkMulValData = new TotalValueData<object>("MAtk Mul Val", 1f, false);
		public TotalValueData<object> m_DefAddValData = new TotalValueData<object>("Def Add Val", 0f, true);
		public TotalValueData<object> m_DefMulValData = new TotalValueData<object>("Def Mul Val", 1f, false);
		public TotalValueData<object> m_MDefAddValData = new TotalValueData<object>("MDef Add Val", 0f, true);
		public TotalValueData<object> m_MDefMulValData = new TotalValueData<object>("MDef Mul Val", 1f, false);
		public TotalValueData<object> m_CritRateAddValData = new TotalValueData<object>("CritRate Add Val", 0f, true);
		public TotalValueData<object> m_CritRateMulValData = new TotalValueData<object>("CritRate Mul Val", 1f, false);

		/// <summary>
		/// Static events fire for every monster instance, so listeners can watch all monsters
		/// without holding references; the instance events below cover one monster.
		/// </summary>
		public static event System.Action<MonsterStatus, BattleHurtData> OnAnyMonsterHurt;
		public static event System.Action<MonsterStatus> OnAnyMonsterDead;
		public static event System.Action<MonsterStatus> OnMonsterStartup;

		public event System.Action onStartup;

		/// <summary>
		/// Raised before HP changes with the same data object that is then applied, so a listener
		/// that changes hurtHp changes the damage actually dealt.
		/// </summary>
		public event System.Action<BattleHurtData> onBeforeHurt;

		public event System.Action<BattleHurtData> onHurt;

		public event System.Action onDead;
		/// <summary>
		/// Buff types currently present, answering haveBuff with a set lookup; it holds one entry
		/// per type, not per buff instance.
		/// </summary>
		public HashSet<System.Type> _buffTypes = new HashSet<System.Type> ();
		private List<IBaseMobBuff> _buffs = new List<IBaseMobBuff> ();

		public event System.Action<IBaseMobBuff> onAddBuffEvent;

		public event System.Action<IBaseMobBuff> onRemoveBuffEvent;

		/// <summary>
		/// Set at the end of Start even when the table row is missing, but stays false if the
		/// NewMonsterControl lookup fails and Start returns early.
		/// </summary>
		public bool hadStartup { get; private set; }

		public float m_fBossHpBase;

		/// <summary>
		/// Reads the row held by NewMonsterControl, so reading it before Start has found that
		/// component dereferences null.
		/// </summary>
		public MonsterDataNode row {
			get { return _monsterControl.row; }
		}

		PriorityData_StrBool _ignoreHeroHit;

		/// <summary>
		/// Created on first access with a default entry of false at int.MinValue priority, so
		/// entries set at any higher priority take precedence when getDataByMaxPriority is read.
		/// SetHurtValue skips the check while this is still unaccessed, which matches the false
		/// default.
		/// </summary>
		public PriorityData_StrBool ignoreHeroHit {
			get {
				if (_ignoreHeroHit == null) {
					_ignoreHeroHit = new PriorityData_StrBool ("忽略玩家攻擊", this);
					_ignoreHeroHit.setData ("預設值", int.MinValue, false);
				}
				return _ignoreHeroHit;
			}
		}

		public int m_iBaseAtk { get; private set; }

		public int m_iAtk {
			get { return (int)((m_iBaseAtk + m_AtkAddValData.TotalVal) * m_AtkMulValData.TotalVal); }
		}

		public int m_iBaseMAtk { get; private set; }

		public int m_iMAtk {
			get { return (int)((m_iBaseMAtk + m_MAtkAddValData.TotalVal) * m_MAtkMulValData.TotalVal); }
		}

		public int m_iBaseDef { get; private set; }

		public int m_iDef {
			get { return (int)((m_iBaseDef + m_DefAddValData.TotalVal) * m_DefMulValData.TotalVal); }
		}

		public int m_iBaseMDef { get; private set; }

		public int m_iMDef {
			get { return (int)((m_iBaseMDef + m_MDefAddValData.TotalVal) * m_MDefMulValData.TotalVal); }
		}

		public float m_fBaseCritRate { get; private set; }

		/// <summary>
		/// Unlike the int stats this one is not truncated; e.g. base 0.1, add 0.05, mul 2 gives
		/// 0.3.
		/// </summary>
		public float m_fCritRate {
			get { return (m_fBaseCritRate + m_CritRateAddValData.TotalVal) * m_CritRateMulValData.TotalVal; }
		}

		public List<GameObject> m_AtkEffectList = new List<GameObject> ();

		public List<GameObject> m_HitBoxList = new List<GameObject> ();

		public List<GameObject> m_TestCollData = new List<GameObject> ();

		public int m_iAdditionJob;

		public float m_fAdditionValue;

		public bool dontSendKillMonsterToUI;

		/// <summary>
		/// Read-only wrapper over the buff list, created on the first onAddBuff; it stays null for
		/// a monster that never receives a buff.
		/// </summary>
		public ListHull<IBaseMobBuff> buffs { get; private set; }

		/// <summary>
		/// Records the buff, redraws the boss buff icons when this monster is a boss (a per-monster
		/// slot in two-boss mode), then notifies listeners.
		/// </summary>
		public void onAddBuff (IBaseMobBuff buff)
		{
			_buffs.Add (buff);
			_buffTypes.Add (buff.GetType ());
			if (buffs == null) {
				buffs = new ListHull<IBaseMobBuff> (_buffs);
			}
			if (_monsterControl != null && _monsterControl.isBoss) {
				OBRERIX.CW.UI.UIControl uiCtrl = Game.UI.Get<OBRERIX.CW.UI.UIControl> ();
				if (uiCtrl != null) {
                    if (GameGlobal.m_bTwoBoss)
                    {
                        uiCtrl.SetTwoBossBuffIcon(this, _monsterControl.monsterID);
                    }
                    else
                    {
                        uiCtrl.SetBossBuffIcon(this);
                    }
				}
			}
			if (onAddBuffEvent != null) {
				onAddBuffEvent (buff);
			}
		}

		/// <summary>
		/// Mirror of onAddBuff: drops the buff and its type, redraws boss icons and notifies
		/// listeners.
		/// </summary>
		public void onRemoveBuff (IBaseMobBuff buff)
		{
			_buffs.Remove (buff);
			_buffTypes.Remove (buff.GetType ());
			if (_monsterControl != null && _monsterControl.isBoss) {
				OBRERIX.CW.UI.UIControl uiCtrl = Game.UI.Get<OBRERIX.CW.UI.UIControl> ();
				if (uiCtrl != null) {
                    if(GameGlobal.m_bTwoBoss)
                    {
                        uiCtrl.SetTwoBossBuffIcon(this, _monsterControl.monsterID);
                    }
                    else
                    {
                        uiCtrl.SetBossBuffIcon(this);
                    }
				}
			}
			if (onRemoveBuffEvent != null) {
				onRemoveBuffEvent (buff);
			}
		}

		public bool haveBuff (System.Type mobBuffType)
		{
			return _buffTypes.Contains (mobBuffType);
		}

		public int m_iMaxHp { get; private set; }

		public int m_iExp;

		public int m_iHpCount;

		PriorityData_StrBool _isNotDead;
		public PriorityData_StrBool isNotDead {
			get {
				if (_isNotDead == null) {
					_isNotDead = new PriorityData_StrBool ("是否不死", this);
					_isNotDead.setData ("預設值", int.MinValue, false);
				}
				return _isNotDead;
			}
		}
		
		float m_fSurviveTime = 0;
		public bool m_bDead = false;
		
		Dictionary<ColliderData, BattleHurtData> _hurtMap_collider_time = new Dictionary<ColliderData, BattleHurtData> ();

		/// <summary>
		/// Returns the last hurt data recorded for this collider by SetHurtValue, or null if that
		/// collider never hit this monster.
		/// </summary>
		public BattleHurtData getLastHurtData (ColliderData collider)
		{
			if (_hurtMap_collider_time.ContainsKey (collider)) {
				return _hurtMap_collider_time [collider];
			}
			return null;
		}

		// Use this for initialization
		void Start ()
		{
			// Boss HP is split into this many bars; see m_fBossHpBase below and RenewBossHpUI.
			m_iHpCount = 4;

			_monsterControl = GetComponent<NewMonsterControl> ();
			if (_monsterControl == null) {
				Debug.LogError ("怪物沒有 NewMonsterControl");
				return;
			}
			
			int monsterID = _monsterControl.monsterID;
			MonsterDataNode row = Game.MonsterData.GetMonsterDataNode (monsterID);
			
			if (row == null) {
				Debug.LogError ("抓不到怪物資料：" + monsterID);
			} else {
				// 生命值
				m_iMaxHp = row.m_iHp;
				m_iHp = m_iMaxHp;
				m_iNowHp = m_iHp;

				// The inherit flag is read through the row property (the control's row), while the
				// else branch uses the table lookup above. Inheriting copies the creator's
				// effective stats, modifiers included, as this monster's bases.
				if (this.row.inheritAbility && _monsterControl.creater != null) {
					m_iBaseAtk = _monsterControl.creater.m_iAtk;
					m_iBaseMAtk = _monsterControl.creater.m_iMAtk;
					m_iBaseDef = _monsterControl.creater.m_iDef;
					m_iBaseMDef = _monsterControl.creater.m_iMDef;
					m_fBaseCritRate = _monsterControl.creater.m_fCritRate;
				} else {
					m_iBaseAtk = row.m_iAtk;
					m_iBaseMAtk = row.m_iMAtk;
					m_iBaseDef = row.m_iDef;
					m_iBaseMDef = row.m_iMDef;
					m_fBaseCritRate = row.m_fCritRate;
				}

				// 經驗值
				m_iExp = row.m_iExp;
				
				// 職業傷害加成
				m_iAdditionJob = row.m_iJobType;
				m_fAdditionValue = row.m_fJobHurt;
				
				if (row.m_iMpnsterType == 1 && Game.UI.Get<OBRERIX.CW.UI.UIControl> () != null) {
					// Integer division happens before the float store: 1001 HP over 4 bars gives
					// 250, not 250.25. Only set for monster type 1 when the control UI exists.
					m_fBossHpBase = m_iHp / m_iHpCount;
				}
			}

			// Startup listeners run after stats are loaded, so they can read the final base
			// values.
			hadStartup = true;
			if (onStartup != null) {
				onStartup ();
			}
			if (OnMonsterStartup != null) {
				OnMonsterStartup (this);
			}
		}
		
		private void Dispose ()
		{
		}

		/// <summary>
		/// Order matters: record the hit per collider, cancel hero damage when ignoring, let
		/// onBeforeHurt adjust the data, apply it, then play the hit effect and notify. realAddHp
		/// is the signed change actually applied; e.g. 50 HP taking 80 damage ends at 0 and stores
		/// -50.
		/// </summary>
		public void SetHurtValue (BattleHurtData data)
		{
			if (_hurtMap_collider_time.ContainsKey (data.colliderData)) {
				_hurtMap_collider_time [data.colliderData] = data;
			} else {
				_hurtMap_collider_time.Add (data.colliderData, data);
			}
			if (_ignoreHeroHit != null && _ignoreHeroHit.getDataByMaxPriority () && data.attackerEnum == HitCollider.AttackerEnum.Hero) {
				data.hurtHp = 0;
			}
			if (onBeforeHurt != null) {
				onBeforeHurt (data);
			}
			int before = m_iNowHp;
			setHp (m_iNowHp - data.hurtHp, false, data.isCritical, true, data.effectPos, data.minHurtedHp);
			data.realAddHp = m_iNowHp - before;
			// With an attacker the effect is mirrored by the global facing flag and this
			// transform's scale; without one it uses the monster's own effect settings.
			if (data.attacker != null) {
				_monsterControl.playFx (data.colliderData.m_strHitEffect, !GameGlobal.m_bFace, data.effectPos, CacheTransform.localScale);
			} else {
				_monsterControl.playFxBySelfSetting (data.colliderData.m_strHitEffect, data.effectPos);
			}
			if (OnAnyMonsterHurt != null) {
				OnAnyMonsterHurt (this, data);
			}
			if (onHurt != null) {
				onHurt (data);
			}
		}

		/// <summary>
		/// Only the four-argument AddHp and SetHp forms show floating text, placed at the monster's
		/// center; a negative addHp lowers HP and can kill without raising hurt events.
		/// </summary>
		public void AddHp (int addHp, bool isAddElseCutHp = false)
		{
			setHp (m_iNowHp + addHp, isAddElseCutHp, false, false, Vector3.zero);
		}

		public void AddHp (int addHp, bool isAddElseCutHp, bool isCritical)
		{
			setHp (m_iNowHp + addHp, isAddElseCutHp, isCritical, false, Vector3.zero);
		}

		public void AddHp (int addHp, bool isAddElseCutHp, bool isCritical, bool showAddHpFx)
		{
			setHp (m_iNowHp + addHp, isAddElseCutHp, isCritical, showAddHpFx, _monsterControl.centerPos);
		}
		
		public void SetHp (int hp, bool isAddElseCutHp)
		{
			setHp (hp, isAddElseCutHp, false, false, Vector3.zero);
		}
		
		public void SetHp (int hp, bool isAddElseCutHp, bool isCritical)
		{
			setHp (hp, isAddElseCutHp, isCritical, false, Vector3.zero);
		}
		
		public void SetHp (int hp, bool isAddElseCutHp, bool isCritical, bool showAddHpFx)
		{
			setHp (hp, isAddElseCutHp, isCritical, showAddHpFx, _monsterControl.centerPos);
		}
		
		/// <summary>
		/// Order: clamp to max, return early on no change, show text from the unfloored difference,
		/// apply the min-HP floor, the not-dead floor of 1, the boss bar refresh, then death. E.g.
		/// at 30 HP with target -20 the text shows 50 while HP ends at 0. Death runs once, guarded
		/// by m_bDead, and adds this monster's exp to the player's gained total.
		/// </summary>
		private void setHp (int hp, bool isAddElseCutHp, bool isCritical, bool showAddHpFx, Vector3 showAddHpFxPos, int minHp = 0)
		{
			if (hp > m_iMaxHp) {
				hp = m_iMaxHp;
			}
			// No change: optionally show a zero number, then skip the floors, the boss refresh and
			// the death check.
			if (hp == m_iNowHp) {
				if (showAddHpFx) {
					if (isAddElseCutHp) {
						FloatTextFxControl.CreateTextFx_AddHp (0, showAddHpFxPos);
					} else {
						FloatTextFxControl.CreateTextFx_CutHp (0, isCritical, showAddHpFxPos);
					}
				}
				return;
			}
			if (showAddHpFx) {
				if (hp > m_iNowHp) {
					FloatTextFxControl.CreateTextFx_AddHp (hp - m_iNowHp, showAddHpFxPos);
				} else {
					FloatTextFxControl.CreateTextFx_CutHp (m_iNowHp - hp, isCritical, showAddHpFxPos);
				}
			}
			m_iNowHp = hp;
			// A positive minHp acts as a floor: the result is raised to it only when it lies below
			// that minimum.
			if (minHp > 0 && m_iNowHp < minHp) {
				m_iNowHp = minHp;
			}
			// Not-dead keeps the monster at 1 HP and is applied after the minHp floor, so it
			// decides lethal hits.
			if (isNotDead.getDataByMaxPriority () && m_iNowHp <= 0) {
				m_iNowHp = 1;
			}
			// Boss bars refresh only in boss mode and only on objects tagged Boss.
			if (GameGlobal.m_bBoss && CacheGameObject.CompareTag ("Boss")) {
				RenewBossHpUI ();
			}
			if (m_iNowHp <= 0) {
				m_iNowHp = 0;
				if (!m_bDead) {
					m_bDead = true;
					PlayerStatus.m_Instance.m_iNowGetExp += m_iExp;
					if (onDead != null) {
						onDead ();
					}
					if (OnAnyMonsterDead != null) {
						OnAnyMonsterDead (this);
					}
					// The warning UI is told only when the control marks this as a monster and
					// dontSendKillMonsterToUI is not set.
					if (!dontSendKillMonsterToUI && _monsterControl.isMonster && Game.UI.Get<OBRERIX.CW.UI.UIWarning> () != null) {
						Game.UI.Get<OBRERIX.CW.UI.UIWarning> ().KillMonster (CacheGameObject);
					}
				}
			}
		}
		
		/// <summary>
		/// Bar count comes from the fraction of m_iHp left, and the fill from the remainder inside
		/// one bar. E.g. m_iHp 1000, bar base 250, now 600: fraction 0.6 gives 2, 600 % 250 = 100,
		/// fill 0.4. Exactly 0.75 gives 1 and exactly 0.25 gives 3.
		/// </summary>
		public void RenewBossHpUI ()
		{
			float hpScale = (float)m_iNowHp / (float)m_iHp;
			
			int bossHpCount = 0;
			if (hpScale < 0.25f) {
				bossHpCount = 4;
			} else if (hpScale >= 0.25f && hpScale < 0.5f) {
				bossHpCount = 3;
			} else if (hpScale >= 0.5f && hpScale < 0.75f) {
				bossHpCount = 2;
			} else if (hpScale >= 0.75f && hpScale <= 1) {
				bossHpCount = 1;
			}
			
			float modValue = (m_iNowHp % m_fBossHpBase);
			float superHp = modValue / m_fBossHpBase;
			
			OBRERIX.CW.UI.UIControl uniCtrl = Game.UI.Get<OBRERIX.CW.UI.UIControl> ();
			if (uniCtrl == null) {
				Debug.LogError ("抓不到控制介面");
				return;
			}
			
            if (GameGlobal.m_bTwoBoss)
            {
                uniCtrl.SetTwoBossHp(superHp, bossHpCount, _monsterControl.monsterID);
            }
            else
            {
                uniCtrl.SetBossHp(superHp, bossHpCount);
            }
		}

		/// <summary>
		/// Ticks each buff once per frame in the order the buffs were added.
		/// </summary>
		private void Update ()
		{
			if (_buffs.Count > 0) {
				for (int i = 0; i < _buffs.Count; ++i) {
					_buffs [i].update ();
				}
			}
		}

		private void OnDestroy ()
		{
			for (int i = _buffs.Count - 1; i >= 0; --i) { // backwards: each destroy() removes its own entry
				_buffs [i].destroy ();
			}
			_buffs.Clear ();
		}

	}

}
