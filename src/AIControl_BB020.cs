/*
 * Drives one small three-legged crow through a state machine that forces AI rows onto its
 * AIControl: returning to its home spot, hunting the hero with weighted random skills, using a
 * low-HP buff skill, flying up and dying. initFunc must run first. It records the spawn position
 * as home, builds the rows and registers the crow with the GoldenCrowGodViewObj singleton. Damage
 * taken is forwarded to that singleton, which applies it to the big crow's HP, may order FlyUping,
 * and periodically picks an idle crow for AutoHunting. Every row's end event routes back into
 * setState, the only code that writes the state and the current row.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Boss 三足金烏(小) AI運作用腳本
/// </summary>
public class AIControl_BB020 : CacheGobjTranComponent
{
	private const string _SetValKey = "Boss 三足金烏(小)專用意圖需求";

	private const float _StayArea = 5f;
	/// <summary>
	/// Squared radius (25), so the distance checks in FixedUpdate can compare sqrMagnitude without
	/// a square root.
	/// </summary>
	private static readonly float _StayAreaSqr = _StayArea * _StayArea;
	/// <summary>
	/// Captured in initFunc; it is both the terrace the crow returns to and the centre of the stay
	/// area.
	/// </summary>
	private Vector3 _orgPos;
	private AIRow _toTerraceRow;
	private AIRow _flyUpRow;
	private CrowSkillInfo _bulletSkillRow; // 必須比較特別處理，因需依照剩餘血量決定是否歸還普通攻擊型招式
	private CrowSkillInfo _buffSkillRow; // 血量減少特定比例時使用
	private List<CrowSkillInfo> _skillInfos;

	public AIControl aiCtrl { get; private set; }

	public NewMonsterControl monsterControl { get { return aiCtrl.monsterControl; } }

	private State __nowState;
	public State nowState
	{
		get
		{
			return __nowState;
		}
		private set
		{
			__nowState = value;
		}
	}
	private State _nextState;
	private AIRow _nowStateRow;
	private AIRow _nextStateRow;

	/// <summary>
	/// Until this runs aiCtrl is null, so OnEnable does nothing and FixedUpdate removes the
	/// component.
	/// </summary>
	public void initFunc(AIControl aiCtrl)
	{
		this.aiCtrl = aiCtrl;

		_orgPos = CacheTransform.position;

		// Slot 3 has area weight 10, hurt weight 0 and auto weight 70, so it is never picked when
		// reacting to damage.
		_bulletSkillRow = new CrowSkillInfo(aiCtrl, 3, 10, 0f, 70, skillRow_onIntentEndEvent);
		// All weights are zero and it is not in _skillInfos, so randomSkillInfo never returns it;
		// FixedUpdate starts it directly at low HP, and its end event restores the state saved
		// when it began.
		_buffSkillRow = new CrowSkillInfo(aiCtrl, 4, 0, 0, 0, buffSkillRow_onIntentEndEvent);
		AIDataRow dataRow = null;
		AIRow aiRow = null;
		// Move row targeting home; when it ends the crow switches to AtTerrace.
		dataRow = AIDataRow.CreateDynamicRowData<AIIntent_Move>(aiCtrl.aiGroup, null);
		_toTerraceRow = AIRow.Create(aiCtrl, dataRow);
		_toTerraceRow.onIntentEndEvent += toTerraceRow_onIntentEndEvent;
		(_toTerraceRow.intent as AIIntent_Move).targetPos = _orgPos;

		// Forced only in FlyUping; when it ends the crow is handed to the manager's sky list.
		dataRow = AIDataRow.CreateDynamicRowData<AIIntent_BB020_FlyUp>(aiCtrl.aiGroup, null);
		_flyUpRow = AIRow.Create(aiCtrl, dataRow);
		_flyUpRow.onIntentEndEvent += flyUpRow_onIntentEndEvent;


		// Pool searched by randomSkillInfo; each of these skills sends the crow back to ToTerrace
		// when its intent ends.
		_skillInfos = new List<CrowSkillInfo>();
		_skillInfos.Add(new CrowSkillInfo(aiCtrl, 1, 70f, 30f, 20f, skillRow_onIntentEndEvent));
		_skillInfos.Add(new CrowSkillInfo(aiCtrl, 2, 30f, 70f, 20f, skillRow_onIntentEndEvent));
		_skillInfos.Add(_bulletSkillRow);


		MonoSingletonA<GoldenCrowGodViewObj>.Inst.registerSmallCrow(this);
		monsterControl.monsterStatus.isNotDead.setData(_SetValKey, 2, true);

		monsterControl.monsterStatus.onHurt += MonsterControl_monsterStatus_onHurt;
		aiCtrl.monsterStatus.onDead += this.onDead;
	}

	private void OnDestroy()
	{
		if (aiCtrl != null && monsterControl != null)
		{
			monsterControl.monsterStatus.onHurt -= this.MonsterControl_monsterStatus_onHurt;
		}
	}

	private void toTerraceRow_onIntentEndEvent()
	{
		setState(State.AtTerrace);
	}

	private void buffSkillRow_onIntentEndEvent()
	{
		setState(_nextState, _nextStateRow, true);
	}

	/// <summary>
	/// Runs again when the manager reactivates the crow after a dispersal. Going through
	/// EndFlyUping first clears the FlyUping lock in setState, so the ToTerrace request that
	/// follows is accepted.
	/// </summary>
	private void OnEnable()
	{
		if (aiCtrl == null)
			return;
		setState(State.EndFlyUping);
		setState(State.ToTerrace);
	}

	private void skillRow_onIntentEndEvent()
	{
		setState(State.ToTerrace);
	}

	private List<CrowSkillInfo> _tSkillInfos = new List<CrowSkillInfo>();
	private CrowSkillInfo _tSkillInfo;
	/// <summary>
	/// 根據當前狀態取得相應的隨機技能資訊
	/// </summary>
	/// <param name="state"></param>
	/// <returns></returns>
	public CrowSkillInfo randomSkillInfo(State state)
	{
		// Only skills with a positive weight for the given state and a ready skill take part; any
		// state other than HurtHunting or AreaHunting uses the auto weight. It returns null when
		// none qualify and skips the roll when only one does.
		float totalRatio = 0f;

		float skillRatio = 0f;

		_tSkillInfos.Clear();
		for (int i = 0; i < _skillInfos.Count; i++)
		{
			_tSkillInfo = _skillInfos[i];

			if (state == State.HurtHunting)
				skillRatio = _tSkillInfo.hurtHuntRatio;
			else if (state == State.AreaHunting)
				skillRatio = _tSkillInfo.areaHuntRatio;
			else
				skillRatio = _tSkillInfo.autoHuntRatio;

			if (skillRatio <= 0f)
				continue;

			if (!_tSkillInfo.skillData.checkReady(false))
				continue;

			_tSkillInfos.Add(_tSkillInfo);
			totalRatio += skillRatio;
		}

		if (_tSkillInfos.Count == 0)
		{
			return null;
		}

		if (_tSkillInfos.Count == 1)
		{
			return _tSkillInfos[0];
		}

		// Example for AreaHunting with all three skills ready: weights 70, 30 and 10 total 110. A
		// roll of 85 exceeds 70 and drops to 15, which is within 30, so slot 2 is returned.
		float randomValue = Random.Range(0, totalRatio);
		for (int i = 0; i < _tSkillInfos.Count; i++)
		{
			_tSkillInfo = _tSkillInfos[i];


			if (state == State.HurtHunting)
				skillRatio = _tSkillInfo.hurtHuntRatio;
			else if (state == State.AreaHunting)
				skillRatio = _tSkillInfo.areaHuntRatio;
			else
				skillRatio = _tSkillInfo.autoHuntRatio;


			if (randomValue > skillRatio)
			{
				randomValue -= skillRatio;
			}
			else
			{
				return _tSkillInfo;
			}
		}

		// Reached only if float rounding leaves the roll above every remaining weight.
		return null;
	}

	/// <summary>
	/// The damage goes to the manager as a negative HP change on the big crow. A crow that is
	/// waiting at or returning to its terrace then counterattacks with a hurt-weighted skill, or
	/// keeps returning if no such skill is ready.
	/// </summary>
	private void MonsterControl_monsterStatus_onHurt(BattleHurtData obj)
	{
		MonoSingletonA<GoldenCrowGodViewObj>.Inst.onSmallCrowChangeHp(-obj.hurtHp);

		if (nowState == State.AtTerrace || nowState == State.ToTerrace)
		{
			CrowSkillInfo skillInfo = randomSkillInfo(State.HurtHunting);
			if (skillInfo == null)
				setState(State.ToTerrace);
			else
				setState(State.HurtHunting, skillInfo.skillRow);
		}
	}

	/// <summary>
	/// EndFlyUping releases the FlyUping lock without forcing a row.
	/// </summary>
	private void flyUpRow_onIntentEndEvent()
	{
		MonoSingletonA<GoldenCrowGodViewObj>.Inst.addAtSkyCrow(this);
		setState(State.EndFlyUping);
	}

	private void onDead()
	{
		setState(State.Dead);
	}

	private void FixedUpdate()
	{
		if (aiCtrl == null)
		{
			Destroy(this);
			return;
		}

		if (aiCtrl.monsterControl.isDead)
		{
			return;
		}

		// Draws the stay area for debugging and keeps the crow facing the hero while it waits.
		if (nowState == State.AtTerrace)
		{
			DrawLineUtility.DrawCircle(_orgPos, _StayArea, Color.yellow);
			if(MapUtility.HeroCtrlTrans != null)
				monsterControl.faceRight = monsterControl.CacheTransform.position.x < MapUtility.HeroCtrlTrans.position.x;
		}

		if (MapUtility.HeroCtrlTrans != null)
		{
			// Area hunting starts when the hero comes within 5 units of the home spot (measured
			// from home, not from the crow), provided a skill is ready.
			if (nowState == State.AtTerrace || nowState == State.ToTerrace)
			{
				float hunterSqr;
				hunterSqr = (MapUtility.HeroCtrlTrans.position - _orgPos).sqrMagnitude;
				if (hunterSqr <= _StayAreaSqr)
				{
					CrowSkillInfo skillInfo = randomSkillInfo(State.AreaHunting);
					if (skillInfo != null)
					{
						setState(State.AreaHunting, skillInfo.skillRow);
					}
				}
			}
			else if (nowState == State.AreaHunting && !monsterControl.executingSkill)
			{
				float hunterSqr;
				hunterSqr = (MapUtility.HeroCtrlTrans.position - _orgPos).sqrMagnitude;
				if (hunterSqr > _StayAreaSqr)
				{
					setState(State.ToTerrace);
				}
			}
		}

		if (!monsterControl.executingSkill)
		{
			if (nowState == State.AtTerrace || nowState == State.ToTerrace ||
				nowState == State.AreaHunting || nowState == State.AutoHunting || nowState == State.HurtHunting)
			{
				// The threshold is computed once, as 40% of max HP truncated (max 1000 gives 400).
				// The buff then starts when HP is at or below it and the buff skill can execute.
				if (_useBuffHp == 0)
					_useBuffHp = (int)(monsterControl.monsterStatus.m_iMaxHp * 0.4f);
				if (monsterControl.monsterStatus.m_iNowHp <= _useBuffHp &&
					this._buffSkillRow.skillData.checkNowCanExecute(false))
				{
					setState(State.UsingSecondIntent, _buffSkillRow.skillRow);
				}
			}
		}
	}

	private int _useBuffHp;

	/// <summary>
	/// Rules checked in order: a repeated state, or any request after Dead, is ignored; Dead clears
	/// the forced row; while UsingSecondIntent, requests are stored in _nextState and _nextStateRow
	/// unless endUsingSecondIntent is true; FlyUping can only be left for EndFlyUping.
	/// </summary>
	public void setState(State newState, AIRow stateRow = null, bool endUsingSecondIntent = false)
	{
		if (this.nowState == newState)
			return;
		if (nowState == State.Dead)
			return;
		if (newState == State.Dead)
		{
			nowState = State.Dead;
			_nowStateRow = null;
			aiCtrl.removeForceAiRow(this);
			return;
		}
		if (!endUsingSecondIntent && nowState == State.UsingSecondIntent)
		{
			_nextState = newState;
			_nextStateRow = stateRow;
			return;
		}
		if (nowState == State.FlyUping && newState != State.EndFlyUping)
			return;

		if (newState == State.EndFlyUping)
		{
			nowState = State.EndFlyUping;
			_nowStateRow = null;
			return;
		}

		if (newState == State.AtTerrace)
		{
			nowState = State.AtTerrace;
			_nowStateRow = null;
			return;
		}

		// A ToTerrace request while AtTerrace is ignored. Within 0.5 units of home on both x and y
		// the crow counts as arrived and goes straight to AtTerrace with no forced row; otherwise
		// the move row is forced.
		if (newState == State.ToTerrace)
		{
			if (nowState == State.AtTerrace)
				return;

			Vector3 aiCtrlPos = monsterControl.CacheTransform.position;
			if (Mathf.Abs(aiCtrlPos.x - _orgPos.x) < 0.5f && Mathf.Abs(aiCtrlPos.y - _orgPos.y) < 0.5f)
			{
				nowState = State.AtTerrace;
				_nowStateRow = null;
				aiCtrl.removeForceAiRow(this);
			}
			else
			{
				nowState = State.ToTerrace;
				_nowStateRow = _toTerraceRow;
				aiCtrl.setForceAiRow(this, _toTerraceRow);
			}
			return;
		}

		if (newState == State.FlyUping)
		{
			nowState = State.FlyUping;
			_nowStateRow = _flyUpRow;
			aiCtrl.setForceAiRow(this, _flyUpRow);
			return;
		}

		// Area and auto hunting cannot interrupt HurtHunting, but HurtHunting replaces either of
		// them.
		if (newState == State.AreaHunting)
		{
			if (nowState == State.HurtHunting)
				return;
			nowState = State.AreaHunting;
			_nowStateRow = stateRow;
			aiCtrl.setForceAiRow(this, stateRow);
		}
		if (newState == State.AutoHunting)
		{
			if (nowState == State.HurtHunting)
				return;
			nowState = State.AutoHunting;
			_nowStateRow = stateRow;
			aiCtrl.setForceAiRow(this, stateRow);
		}
		if (newState == State.HurtHunting)
		{

			nowState = State.HurtHunting;
			_nowStateRow = stateRow;
			aiCtrl.setForceAiRow(this, stateRow);
		}
		// Saves the current state and row so buffSkillRow_onIntentEndEvent can restore them; the
		// request is refused while a skill is executing.
		if (newState == State.UsingSecondIntent)
		{
			if (monsterControl.executingSkill)
				return;
			_nextState = nowState;
			_nextStateRow = _nowStateRow;
			nowState = State.UsingSecondIntent;
			_nowStateRow = stateRow;
			aiCtrl.setForceAiRow(this, stateRow);
		}
	}

	/// <summary>
	/// 小金烏狀態列表
	/// </summary>
	public enum State
	{
		AtTerrace,
		ToTerrace,
		HurtHunting,
		AreaHunting,
		AutoHunting,
		/// <summary>
		/// FlyUping blocks every transition except EndFlyUping, and EndFlyUping is where the crow
		/// rests while hidden in the sky.
		/// </summary>
		FlyUping,
		EndFlyUping,
		/// <summary>
		/// 死掉
		/// </summary>
		Dead,
		UsingSecondIntent, 
	}

}
