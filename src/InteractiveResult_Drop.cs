/*
 * Drops a held object: it is kinematic from init. On execute it shakes sideways for one second,
 * then turns non-kinematic and falls. On ground contact it stops falling and finishes. If a skill
 * was parsed from the parameter, the first contact with the side named by attackTarget while
 * falling fires the skill once and finishes. The end callback is cleared after its first call, so
 * it runs at most once.
 */
using UnityEngine;

//互動物件：指定的互動物件掉下來
public class InteractiveResult_Drop : BaseInteractiveResult
{
	private const float _ShakeSec = 1;
	private const float _ShakePower = 0.1f;
	private const string _SetTriggerAndKinematicDesc = "InteractiveResult_Drop 類別需求";

	private bool _isShakeing;
	private float _endShakeTime;
	private Vector3 _shakePosOffset;
	private System.Action<BaseInteractiveResult> _onEndFunc;
	private bool _isDroping;
	/// <summary>
	/// 掉落後會執行的技能。
	/// </summary>
	private BaseBattleSkillData _skill;
	/// <summary>
	/// 攻擊到玩家時的 atk 數值
	/// </summary>
	private int _atk;
	/// <summary>
	/// 攻擊到玩家時的 matk 數值
	/// </summary>
	private int _matk;

	protected override void _onInited ()
	{
		base._onInited ();

		//不受物理引擎影響
		_control.isKinematicVal.setData (_SetTriggerAndKinematicDesc, -1, true);

		//解析攻擊指定技能編號
		OverlapBehavior_UseSkill.ParseSkillIDParamGroup (_control, _param, out _skill, out _atk, out _matk);
	}

	protected override void _onExecuteResult (System.Action<BaseInteractiveResult> onEndFunc)
	{
		_isShakeing = true;
		// Only arms the shake; the fall starts in _onUpdate, and completion is reported later from
		// checkHit.
		_endShakeTime = Time.time + _ShakeSec;
		_onEndFunc = onEndFunc;
	}

	protected override void _onDestroy ()
	{
		//沒有要處理的地方
	}

	protected override void _onUpdate ()
	{
		base._onUpdate ();

		//有震動需求？
		if (_isShakeing)
		{
			// Undoing last frame's offset first keeps the shake centred. Trace: 0 goes to +0.1,
			// then undo to 0 and apply -0.1, then undo and apply +0.1. On the final frame only the
			// undo runs, so the object is back where it started.
			_control.addPosition (-_shakePosOffset);
			//震動到指定的秒數？
			if (Time.time >= _endShakeTime)
			{
				//停止震動
				_isShakeing = false;
				//開始射出去
				_isDroping = true;
				//要受到重力影響
				_control.isKinematicVal.setData (_SetTriggerAndKinematicDesc, 2, false);
				//把隱形牆圖層改為受到重力影響的狀態。
				if (_skill != null)
				{
					// The layer only changes when there is a skill, so it can reach hit targets
					// while falling.
					_control.layerVal.setData (_SetTriggerAndKinematicDesc, 2, GameLayerEnum.InteractiveHitAll);
				}
			}
			else
			{
				//尚未震動完成
				if (_shakePosOffset.x == _ShakePower)
				{
					_shakePosOffset.x = -0.1f;
				}
				else
				{
					_shakePosOffset.x = _ShakePower;
				}
				_control.addPosition (_shakePosOffset);
			}
		}
	}

	void checkHit (GameObject other)
	{
		//碰撞到地面？
		if (other.CompareTag (GameTagEnum.ground.ToString ()))
		{
			//停止落下了
			_isDroping = false;
			//林鋒/黑騎士專用的落下：所以不用管那些需要重力影響的設定，只要改回不受重力影響即可。
			_control.isKinematicVal.removeData (_SetTriggerAndKinematicDesc);
			//檢查是否要執行結束
			if (_onEndFunc != null)
			{
				_onEndFunc (this);
				_onEndFunc = null;
			}
			return;
		}

		if (_isDroping)
		{
			//播放互動物件的音效。
			_control.playInteractiveAudio ();

			if (_skill != null)
			{
				//檢查是否撞到玩家
				bool isHitRes = false;
				//內部使用眼珠攻擊，檢查是否碰撞到玩家？
				if (_control.attackTarget == HitCollider.AttackerEnum.Hero && other.CompareTag (GameTagEnum.Player.ToString ()))
				{
					isHitRes = true;
				}
				//外部使用眼珠攻擊，檢查是否碰撞到怪物？
				else if (_control.attackTarget == HitCollider.AttackerEnum.Monster && other.CompareTag (GameTagEnum.MonsterBox.ToString ()))
				{
					isHitRes = true;
				}

				//檢查是否碰撞的目標有在此打擊可造成傷害的名單中？
				if (isHitRes)
				{
					//撞到玩家，可執行技能
					//撞到玩家後把隱形牆圖層改為原來的狀態。
					//與 collider 檢查遮罩層是否有重疊時才有效。
					_control.layerVal.removeData (_SetTriggerAndKinematicDesc);

					//只可以造成 1 次傷害
					//把技能使用的 atk 與 matk 暫存在互動物件控制項上
					_control.atk = _atk;
					// Damage values are put on the control before ExecuteSkill, so the skill reads
					// them from there.
					_control.matk = _matk;
					_skill.ExecuteSkill (null);
					//結束使用技能
					_skill = null;

					//繼續執行後續行為
					if (_onEndFunc != null)
					{
						_onEndFunc (this);
						_onEndFunc = null;
					}
				}
			}
		}
	}

	void OnTriggerEnter2D (Collider2D collider)
	{
		checkHit (collider.gameObject);
	}

	/// <summary>
	/// Both trigger and solid contacts go through checkHit, so colliders of either kind are
	/// handled.
	/// </summary>
	void OnCollisionEnter2D (Collision2D collision)
	{
		checkHit (collision.gameObject);
	}
}
