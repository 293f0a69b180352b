/*
 * Runs the crow boss fight by alternating between one big crow and a group of small crows that
 * share the big crow's HP. registerBigCrow builds a fixed table of HP thresholds. The fight starts
 * in the small-crow phase: small-crow damage lowers the big crow's HP down to the next threshold,
 * all playing crows then fly up, and once every one has arrived through addAtSkyCrow the big crow
 * appears. In the big-crow phase damage is clamped at the next threshold and a disperse skill is
 * forced; onBigCrowDisperse then scatters small crows and the cycle repeats. During small-crow
 * phases FixedUpdate starts one auto hunt every 2 seconds.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 三足金烏系列BOSS戰用的管理物件(這物件應該屬於不分線的單一物)
/// </summary>
public class GoldenCrowGodViewObj : MonoSingletonA<GoldenCrowGodViewObj>
{
	private const float _InitiativeSec = 2f;

	private List<HpSpaceInfo> _hpSpaceInfos;
	private HpSpaceInfo _nextSpaceInfo;
	/// <summary>
	/// -1 until the first threshold is used; _nextSpaceInfo is the entry at index + 1, or null
	/// after the last entry.
	/// </summary>
	private int _nowHpSpaceInfoIndex = -1;

	/// <summary>
	/// _allSmallCrows keeps every registered crow for reuse by onBigCrowDisperse, _playSmallCrows
	/// holds the crows active in the current small phase, and _atSkyCrows holds those that have
	/// finished flying up.
	/// </summary>
	private List<AIControl_BB020> _allSmallCrows = new List<AIControl_BB020>();
	private List<AIControl_BB020> _playSmallCrows = new List<AIControl_BB020>();
	private List<AIControl_BB020> _atSkyCrows = new List<AIControl_BB020>();
	private bool _nowIsBigCrowElseSmallCrow;
	private bool _bigCrowUseDisperseSkill; // 是不是要大金烏使用解散技能
	private AIIntent_BB013 _bigCrowIntent;
	private AIRow _forceUseDisperseSkillIntent;

	private float _nextInitiativeSec; // 下次幫助使用的秒數 (這原本並不是必須的，但因為呼叫使用這方法讓小金烏避免同時使用招式在程式裡的偶發流程故特地加的，讓呼叫這物件使用的小金烏無法同時在一影幀裡使用招式)
	
	protected override bool dontDestroyOnLoad { get { return false; } }
	/// <summary>
	/// 大金烏怪物物件
	/// </summary>
	public NewMonsterControl bigCrow { get { return _bigCrowIntent == null ? null : _bigCrowIntent.monsterControl; } }

	protected override void Awake()
	{
		_nextInitiativeSec = _InitiativeSec;
	}

	public void registerSmallCrow(AIControl_BB020 crow)
	{
		_allSmallCrows.Add(crow);
		_playSmallCrows.Add(crow);
	}

	public void registerBigCrow(AIIntent_BB013 bigCrowIntent)
	{
		if (bigCrowIntent == null)
			return;

		// A non-null table means a big crow is already registered.
		if (_hpSpaceInfos != null)
		{
			Debug.LogError("不能重複設定大金烏");
			return;
		}

		_bigCrowIntent = bigCrowIntent;
		bigCrow.monsterStatus.onBeforeHurt += this.onBigCrowBeforeChangeHp;

		// Thresholds as a share of max HP, each with a big-crow level or a small-crow count: 80%
		// big 1, 70% small 7, 50% big 2, 40% small 4, 20% big 3. Max 1000 gives 800, 700, 500, 400
		// and 200.
		int hpMax = bigCrow.monsterStatus.m_iMaxHp;
		_hpSpaceInfos = new List<HpSpaceInfo>();
		_hpSpaceInfos.Add(HpSpaceInfo.CreateUseBigCrow(hpMax, 0.8f, 1));
		_hpSpaceInfos.Add(HpSpaceInfo.CreateUseSmallCrow(hpMax, 0.7f, 7));
		_hpSpaceInfos.Add(HpSpaceInfo.CreateUseBigCrow(hpMax, 0.5f, 2));
		_hpSpaceInfos.Add(HpSpaceInfo.CreateUseSmallCrow(hpMax, 0.4f, 4));
		_hpSpaceInfos.Add(HpSpaceInfo.CreateUseBigCrow(hpMax, 0.2f, 3));
		_nowHpSpaceInfoIndex = -1;
		_nextSpaceInfo = _hpSpaceInfos[0];
	}

	protected override void OnDestroy()
	{
		if (bigCrow != null)
		{
			bigCrow.monsterStatus.onBeforeHurt -= onBigCrowBeforeChangeHp;
		}
		base.OnDestroy();
	}

	private void useNextHpSpaceInfo()
	{
		// Moves from -1 to 0 on first use. After the last entry, _nextSpaceInfo stays null and no
		// further phase switch happens.
		_nowHpSpaceInfoIndex++;
		if (_nowHpSpaceInfoIndex < 0)
		{
			_nowHpSpaceInfoIndex = 0;
		}
		if (_nowHpSpaceInfoIndex + 1 >= _hpSpaceInfos.Count)
		{
			_nextSpaceInfo = null;
		}
		else
		{
			_nextSpaceInfo = _hpSpaceInfos[_nowHpSpaceInfoIndex + 1];
		}
	}

	void FixedUpdate()
	{
		if (_nowIsBigCrowElseSmallCrow)
		{
			// The disperse row is built once and reused. On every tick while the flag is set and
			// no skill is executing, skill 3605's cooldown is cleared and the row is forced. If
			// that skill is missing, the flag is dropped so the request stops.
			if (_bigCrowUseDisperseSkill && !bigCrow.executingSkill)
			{
				if (_forceUseDisperseSkillIntent == null)
				{
					AIDataRow dataRow = AIDataRow.CreateDynamicRowData<AIIntent_UseSkill>(bigCrow.aiControl.aiGroup, "1");
					_forceUseDisperseSkillIntent = AIRow.Create(bigCrow.aiControl, dataRow);
				}
				BaseBattleSkillData skillData = bigCrow.getSkillDataByID(3605, true);
				if (skillData == null)
				{
					_bigCrowUseDisperseSkill = false;
					Debug.LogError("大金烏解散技能取得失敗！");
				}
				else
				{
					skillData.clearCDTime();
					bigCrow.aiControl.setForceAiRow(this, _forceUseDisperseSkillIntent);
				}
			}
		}
		else
		{
			_nextInitiativeSec -= Time.fixedDeltaTime;
			if (_nextInitiativeSec <= 0f)
			{
				// Reset to one tick plus 2 s because the following tick subtracts a tick first;
				// with a 0.02 s step it becomes 2.02, which leaves a 2-second gap.
				_nextInitiativeSec = Time.fixedDeltaTime + _InitiativeSec;
				if (_playSmallCrows.Count > 0)
				{
					// Visits the crows in random order and starts auto hunting on the first one
					// waiting at its terrace with a ready auto-weighted skill, so at most one crow
					// starts per interval.
					List<int> indexs = new List<int>();
					for (int i = 0; i < _playSmallCrows.Count; i++)
					{
						indexs.Add(i);
					}
					while (indexs.Count > 0)
					{
						int randomIndex = Random.Range(0, indexs.Count);
						int index = indexs[randomIndex];
						indexs.RemoveAt(randomIndex);

						AIControl_BB020 crow = _playSmallCrows[index];
						if (crow.aiCtrl == null)
						{
							continue;
						}
						if (crow.nowState != AIControl_BB020.State.AtTerrace)
						{
							continue;
						}

						CrowSkillInfo skillInfo = crow.randomSkillInfo(AIControl_BB020.State.AutoHunting);

						if (skillInfo == null)
						{
							continue;
						}

						crow.setState(AIControl_BB020.State.AutoHunting, skillInfo.skillRow);
						break;
					}
				}
			}
		}
	}

	/// <summary>
	/// If this hit would take HP to or below the next threshold, minHurtedHp stops it there and the
	/// disperse skill is requested. With no next threshold the damage is not clamped.
	/// </summary>
	public void onBigCrowBeforeChangeHp(BattleHurtData hurtData)
	{
		if (bigCrow == null)
			return;

		if (!_nowIsBigCrowElseSmallCrow)
		{
			Debug.LogError("流程有問題，當前應該是要使用小金烏，卻是大金烏受擊！");
			return;
		}

		if (_nextSpaceInfo != null && _nextSpaceInfo.useBigCrowElseSmallCrow)
		{
			Debug.LogError("流程有問題，下個血量設定應該是要使用小金烏，卻是使用大金烏！");
			return;
		}

		if (_nextSpaceInfo == null)
			return;

		int nowHp = bigCrow.monsterStatus.m_iNowHp;

		bool isGoingToNext = false;

		if (nowHp - hurtData.hurtHp <= _nextSpaceInfo.hp)
		{
			// 要切換流程狀態了
			hurtData.minHurtedHp = _nextSpaceInfo.hp;
			isGoingToNext = true;
			_bigCrowUseDisperseSkill = true;
		}
	}

	/// <summary>
	/// addHp is the negative damage from a small crow. Example: HP 810, threshold 800 and addHp -30
	/// would give 780, so addHp becomes -10, HP lands on 800, and every playing crow is sent to
	/// FlyUping. The phase errors are logged but do not stop the change.
	/// </summary>
	public void onSmallCrowChangeHp(int addHp)
	{
		if (bigCrow == null)
			return;

		if (_nowIsBigCrowElseSmallCrow)
		{
			Debug.LogError("流程有問題，當前應該是要使用大金烏，卻是小金烏受擊！");
		}

		if (_nextSpaceInfo != null && !_nextSpaceInfo.useBigCrowElseSmallCrow)
		{
			Debug.LogError("流程有問題，下個血量設定應該是要使用大金烏，卻是使用小金烏！");
		}

		if (_nextSpaceInfo == null)
		{
			bigCrow.monsterStatus.AddHp(addHp);
			return;
		}

		int nowHp = bigCrow.monsterStatus.m_iNowHp;

		bool isGoingToNext = false;

		if (nowHp + addHp <= _nextSpaceInfo.hp)
		{
			// 要切換流程狀態了
			addHp = _nextSpaceInfo.hp - nowHp;
			isGoingToNext = true;
		}

		bigCrow.monsterStatus.AddHp(addHp);

		if (isGoingToNext)
		{
			for (int i = 0; i < _playSmallCrows.Count; i++)
			{
				_playSmallCrows[i].setState(AIControl_BB020.State.FlyUping);
			}
		}
	}

	public void addAtSkyCrow(AIControl_BB020 crow)
	{
		crow.monsterControl.hideOutsideCameraTag = true;
		_atSkyCrows.Add(crow);
		crow.monsterControl.CacheGameObject.SetActive(false);

		// Only when every crow of this phase is in the sky does the big crow take the next entry's
		// level (1 if there is none), the index advance, and the big crow appear at (30, 30, 0).
		if (_atSkyCrows.Count < _playSmallCrows.Count)
			return;

		if (bigCrow == null)
			return;

		_bigCrowIntent.setPropertyLevel(_nextSpaceInfo == null ? 1 : _nextSpaceInfo.bigCrowLevel);
		useNextHpSpaceInfo();

		bigCrow.setPosition(new Vector3(30, 30, 0));
		bigCrow.hideOutsideCameraTag = false;
		bigCrow.CacheGameObject.SetActive(true);
		_nowIsBigCrowElseSmallCrow = true;
		_playSmallCrows.Clear();
	}

	public void onBigCrowDisperse()
	{
		if (bigCrow == null)
			return;

		// Reactivates the first N registered crows at the big crow's position, where N is the next
		// entry's count or 10 without one, so at least N must be registered. Each crow gets speed
		// 100 at evenly spaced angles: N = 4 gives 0, 90, 180 and 270 degrees.
		int smallCrowCount = _nextSpaceInfo == null ? 10 : _nextSpaceInfo.smallCrowCount;
		float angle = 360f / smallCrowCount;
		Vector3 pos = bigCrow.CacheTransform.position;
		float distance = 0f;
		float speed = 100f;
		Vector2 velocity = new Vector2();
		for (int i = 0; i < smallCrowCount; i++)
		{
			AIControl_BB020 crow = _allSmallCrows[i];

			velocity.Set(Mathf.Cos(distance * Mathf.Deg2Rad) * speed, Mathf.Sin(distance * Mathf.Deg2Rad) * speed);
			if (velocity.x != 0)
			{
				crow.monsterControl.faceRight = velocity.x > 0;
			}

			crow.monsterControl.setPosition(pos);
			crow.monsterControl.CacheGameObject.SetActive(true);
			crow.monsterControl.velocity = velocity;
			crow.monsterControl.hideOutsideCameraTag = false;
			distance += angle;
			_playSmallCrows.Add(crow);
		}
		useNextHpSpaceInfo();
		_atSkyCrows.Clear();
		bigCrow.CacheGameObject.SetActive(false);
		bigCrow.hideOutsideCameraTag = true;
		_bigCrowUseDisperseSkill = false;
		_nowIsBigCrowElseSmallCrow = false;
		bigCrow.aiControl.removeForceAiRow(this);
	}

	/// <summary>
	/// 血量間隔資訊(因為修改血量方式的問題所以設計此類別)
	/// </summary>
	public class HpSpaceInfo
	{
		private int _hpMax;
		private int _hp = -1;

		public float hpPercent { get; private set; }
		/// <summary>
		/// Computed on first read and cached, with -1 marking it as unset; the product is
		/// truncated, so 1000 × 0.7 gives 700.
		/// </summary>
		public int hp { get { if (_hp < 0) { _hp = (int)(_hpMax * hpPercent); } return _hp; } }
		/// <summary>
		/// 現在是不是該使用大金烏
		/// </summary>
		public bool useBigCrowElseSmallCrow { get; private set; }
		public int bigCrowLevel { get; private set; }
		/// <summary>
		/// 當使用小金烏時要從幾隻小金烏開始出現
		/// </summary>
		public int smallCrowCount { get; private set; }

		public static HpSpaceInfo CreateUseBigCrow(int hpMax, float hpPercent, int level)
		{
			return new HpSpaceInfo() { _hpMax = hpMax, hpPercent = hpPercent, useBigCrowElseSmallCrow = true, bigCrowLevel = level };
		}

		public static HpSpaceInfo CreateUseSmallCrow(int hpMax, float hpPercent, int count)
		{
			return new HpSpaceInfo() {  _hpMax = hpMax, hpPercent = hpPercent, useBigCrowElseSmallCrow = false, smallCrowCount = count};
		}

	}
}
