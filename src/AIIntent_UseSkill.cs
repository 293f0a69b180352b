/*
 * Makes a monster use one skill against the player. The parameter is a 1-based skill slot, and
 * four steps are created lazily through properties. The fixed update picks the current step: move
 * within reach, climb to the player's platform or jump down. The move step's end callback switches
 * to the skill step when the skill can run, and the skill step's end callback finishes the intent.
 */
using System.Text;
using UnityEngine;

/// <summary>
/// 怪物用的 AI 意圖：使用技能
/// </summary>
public class AIIntent_UseSkill : BaseAIIntent
{
	private int _skillIdx;
	private BaseBattleSkillData _skill;

	/// <summary>
	/// Both properties read _skill, so they rely on a successful init having set it.
	/// </summary>
	public override float timeOutSec { get { return _skill.timeOutSec; } }
	public override string desc { get { return "使用技能意圖 [" + _skillIdx + "] " + _skill.skillData.ID; } }
	public BaseBattleSkillData battleSkillData { get { return _skill; } }

	private bool _userOverlaping;
	private AIStep_MoveToUseSkill _moveStep
	{
		get
		{
			if (__moveStep == null)
			{
				BaseAIStep<AIStep_MoveToUseSkill.Data>.CreateStep<AIStep_MoveToUseSkill>(aiRow, out __moveStep, new AIStep_MoveToUseSkill.Data(null, _skill, this.onMoveEnd,
					onTargetTooClose
					));
			}
			return __moveStep;
		}
	}
	private AIStep_MoveToTerrace _toTerraceStep
	{
		get
		{
			if (__toTerraceStep == null)
			{
				BaseAIStep<AIStep_MoveToTerrace.Data>.CreateStep<AIStep_MoveToTerrace>(aiRow, out __toTerraceStep, new AIStep_MoveToTerrace.Data(null, null));
			}
			return __toTerraceStep;
		}
	}
	private AIStep_JumpDown _jumpDownStep
	{
		get
		{
			if (__jumpDownStep == null)
			{
				BaseAIStep<BaseAIData>.CreateStep<AIStep_JumpDown>(aiRow, out __jumpDownStep);
			}
			return __jumpDownStep;
		}
	}
	private AIStep_UseSkill _useSkillStep
	{
		get
		{
			if (__useSkillStep == null)
			{
				BaseAIStep<AIStep_UseSkill.Data>.CreateStep<AIStep_UseSkill>(aiRow, out __useSkillStep);
			}
			return __useSkillStep;
		}
	}
	
	protected override bool _onInited ()
	{
		// Slot "2" maps to index 1 in getSkillData. A non-numeric parameter leaves _skill null, so
		// init reports an error and fails.
		if (int.TryParse( _param, out _skillIdx))
		{
			_skill = roleControl.getSkillData(_skillIdx-1, true);
		}

		if (_skill == null)
		{
			setHadError("沒有對應的技能，順序編號：" + _param, false, true);
			return false;
		}

		_useSkillStep.setData(new AIStep_UseSkill.Data(_skill, onUseSkillEnd));

		return true;
    }

    protected override MapObjCheckResult _onCheckRequest (StringBuilder log)
	{
		if (MapUtility.HeroCtrl == null)
			return AddRequestLog(log, this, MapObjCheckResult.Fail, "找不到玩家控制物件");

		if (roleControl.isDead) 
			return AddRequestLog(log, this, MapObjCheckResult.Fail, "角色陣亡");

		if (MapUtility.HeroCtrlCollider == null)
			return AddRequestLog(log, this, MapObjCheckResult.Fail, "找不到玩家體積物件");

		// The move target is reset to the current player collider on every check, so a change of
		// player collider is picked up.
		if (_moveStep.data.target != MapUtility.HeroCtrlCollider)
			_moveStep.data.setTarget(MapUtility.HeroCtrlCollider);

		// The result combines the checks of the move step and the skill step.
		return CheckMultiRequests(log, new BaseMapObjBehavior[] { _moveStep, _useSkillStep });
    }
    protected override bool _onCheckBreak(StringBuilder log)
	{
		if (roleControl.isDead) return AddBreakLog(log, this, true, "角色陣亡");

		if (nowStep != null) return nowStep.checkBreak(log);

		if (MapUtility.HeroCtrl == null)
			return AddBreakLog(log, this, true, "玩家角色遺失");
		
		return false;
	}

	protected override void _onFixedUpdate (bool justEnable)
	{
		if (MapUtility.HeroCtrlCollider == null)
			return;

		if (_moveStep.data.target != MapUtility.HeroCtrlCollider)
			_moveStep.data.setTarget(MapUtility.HeroCtrlCollider);

		// While the skill is running, that step is kept unless the role has been put into a
		// passive motion, in which case control drops back to moving.
		if (nowStep == _useSkillStep)
		{
			if (roleControl.nowMotionIsPassiveMotion)
				nowStep = _moveStep;
			else 
				return;
		}

		// 對應「主碰撞器」設計，確認目標是在 浮空平台 or 地平線＋浮空平台 的設計
		if (_skill.mainColliderPack.colliderData.m_bUseAtGround && !_skill.mainColliderPack.colliderData.m_bUseAtSky)
		{
			if (MapUtility.HeroCtrl == null)
				return;
			// This block applies only to a skill usable on the ground but not in the sky. The role
			// moves straight to the player unless the two stand on different surfaces: the role on
			// a platform other than the player's (including when the player is on the ground), or
			// the role off every platform while the player is on one. A player in the air with no
			// standing platform leaves needGoToTarget true.
			bool needGoToTarget = true;
			if (!MapUtility.HeroCtrl.m_bOnGround && MapUtility.HeroCtrl.m_StandTerraceObj == null)
			{	}
			else
			{
				if ((roleControl.floorObjIsTerrace || roleControl.floorObjIsMoveTerrace) && roleControl.floorObjCollider != MapUtility.HeroCtrl.m_StandTerraceObj)
					needGoToTarget = false;
				else if (!roleControl.floorObjIsTerrace && !roleControl.floorObjIsMoveTerrace && MapUtility.HeroCtrl.m_StandTerraceObj != null)
					needGoToTarget = false;
			}

			if (!needGoToTarget)
			{
				// When the surfaces differ and the player is on a platform, the role tries to
				// climb to it, and any result other than Fail is accepted. Otherwise the role
				// tries to jump down, which needs an Allow. If the chosen step refuses, control
				// falls through to the plain move step.
				if (MapUtility.HeroCtrl.m_bOnTerrace || MapUtility.HeroCtrl.m_bOnMoveTerrace)
				{
					_toTerraceStep.data.setTarget(MapUtility.HeroCtrl.m_StandTerraceObj);
					if (_toTerraceStep.checkRequest() != MapObjCheckResult.Fail)
					{
                        nowStep = _toTerraceStep;
						return;
					}
				}
				else if (_jumpDownStep.checkRequest() == MapObjCheckResult.Allow)
				{
					nowStep = _jumpDownStep;
					return;
				}
			}
		}

        nowStep = _moveStep;
	}

	private void onTargetTooClose ()
	{
		_targetTooClose = true;
	}
	#region _moveStep 事件 - 移動結束
	private void onMoveEnd (bool hadMove)
	{
		// The skill step takes over only if the skill can execute now. Otherwise the move step
		// stays current and the next fixed update picks a step again.
		if (_skill.checkNowCanExecute(false))
		{
            nowStep = _useSkillStep;
		}
    }
    #endregion

    #region _useSkillStep 事件 - 使用技能結束
    private bool _targetTooClose;
	
	private AIStep_MoveToUseSkill __moveStep;
	private AIStep_MoveToTerrace __toTerraceStep;
	private AIStep_JumpDown __jumpDownStep;
	private AIStep_UseSkill __useSkillStep;

	private void onUseSkillEnd ()
	{
		intentFinish();
    }
    #endregion
}
