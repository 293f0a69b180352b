/*
 * Moves a monster in a straight dash through three clips from _animNames: wind-up, looping dash
 * and recovery. playNextAnim advances a state index as each clip ends. The dash clip has no end
 * callback, so the dash ends only when onFixedUpdate clears _dashing. That happens on reaching the
 * set distance, passing beyond a scene border, or a wall or ground trigger. After recovery the
 * skill ends, or for SkyDiveAndFlyOut it flies the monster up until it reaches _flyOutY. Friction
 * is zeroed during the skill and restored at the end, and generalBool1 makes the monster
 * unhurtable while dashing.
 */
using UnityEngine;

/// <summary>
/// 敵人衝刺技能
/// </summary>
public class BattleSkillData_Dive : BaseBattleSkillData {
	const string _KeyDesc = "衝刺需求";

    bool _dashing;
    Vector3 _strDashPos;
    Vector2 _dashVelocity;
    /// <summary>
    /// Squared dash distance, compared with the squared travel so no square root is needed.
    /// </summary>
    float _dashDistSqrt;

    bool _flyOuting;
    float _flyOutY;

    bool _hitFightingWall;

    /// <summary>
    /// -1 before the wind-up, then 0 and 1 as wind-up and dash start, and 2 once recovery starts.
    /// Past 2, the skill flies out or ends.
    /// </summary>
    int _playingAnimNameIdx;

	protected override void onExecuteSkill () {
		if (monsterOwner == null) {
			Debug.LogError("只有怪物可以使用衝刺技能");
			return;
		}
		// Drops handlers that may be left from a previous run. They are added again when the dash
		// clip begins.
		monsterOwner.viewColliderCtrlProxy.onTriggerEnter_fightingWall -= MonsterOwner_viewColliderCtrl_onTriggerEnter_fightingWall;
		monsterOwner.viewColliderCtrlProxy.onTriggerEnter_ground -= MonsterOwner_viewColliderCtrl_onTriggerEnter_ground;

		_playingAnimNameIdx = -1;

        _hitFightingWall = false;
        _dashing = false;
        _flyOuting = false;
		monsterOwner.setFriction(0);

		// Exact axis angles skip trig so there is no rounding. For example, 180 gives (-speed, 0).
		if (mainColliderPack.colliderData.m_fDiveAngle == 0) {
			_dashVelocity = new Vector2(mainColliderPack.colliderData.m_fDiveSpeed, 0);
		} else if (mainColliderPack.colliderData.m_fDiveAngle == 180) {
			_dashVelocity = new Vector2(-mainColliderPack.colliderData.m_fDiveSpeed, 0);
		} else if (mainColliderPack.colliderData.m_fDiveAngle == 90) {
            _dashVelocity = new Vector2(0, mainColliderPack.colliderData.m_fDiveSpeed);
        } else if (mainColliderPack.colliderData.m_fDiveAngle == 270) {
            _dashVelocity = new Vector2(0, -mainColliderPack.colliderData.m_fDiveSpeed);
        } else {
			// Converts degrees to radians. For example, 45° at speed 10 gives about (7.07, 7.07).
			float angle = 0.017453292f * (mainColliderPack.colliderData.m_fDiveAngle);
			_dashVelocity = new Vector2(Mathf.Cos(angle) * mainColliderPack.colliderData.m_fDiveSpeed, Mathf.Sin(angle) * mainColliderPack.colliderData.m_fDiveSpeed);
		}

		// Angles are measured for a monster facing right, so a left-facing monster mirrors x.
		if (!owner.faceRight) {
			_dashVelocity.x *= -1;
		}

		if (mainColliderPack.colliderData.diveOutScene) {
			// 特殊衝刺用保護機制
			MapUtility.SetWallJustHitPlayer();
			// Out-of-scene dashes stop by border position rather than distance, with a 10-second
			// timeout.
			_timeOutSec = 10;
		} else {
			_dashDistSqrt = mainColliderPack.colliderData.m_fDiveDistance * mainColliderPack.colliderData.m_fDiveDistance;
		}

		playNextAnim();
	}

	void playNextAnim (IAnimationControl ctrl = null, string animName = null, bool isCancle = false) {
		// Ignores clip callbacks that arrive after the skill has ended.
		if (!executeing) { return; }
		if (isCancle) { endExecute(true); return; }
		PlayAnimParam param = null;

		if (_playingAnimNameIdx == -1) {
			_playingAnimNameIdx += 1;
			param = new PlayAnimParam(_animNames[0], playNextAnim, onAnimEvent) { resetWhenSameAnim = true };
		} else if (_playingAnimNameIdx == 0) {
			_strDashPos = owner.CacheTransform.position;
			// Removing before adding keeps a single subscription even if this branch runs twice.
			monsterOwner.viewColliderCtrlProxy.onTriggerEnter_fightingWall -= MonsterOwner_viewColliderCtrl_onTriggerEnter_fightingWall;
            monsterOwner.viewColliderCtrlProxy.onTriggerEnter_fightingWall += MonsterOwner_viewColliderCtrl_onTriggerEnter_fightingWall;
			monsterOwner.viewColliderCtrlProxy.onTriggerEnter_ground -= MonsterOwner_viewColliderCtrl_onTriggerEnter_ground;
            monsterOwner.viewColliderCtrlProxy.onTriggerEnter_ground += MonsterOwner_viewColliderCtrl_onTriggerEnter_ground;

			_dashing = true;
			if (mainColliderPack.colliderData.generalBool1) { monsterOwner.setCantHurt(true, _KeyDesc); }
			_playingAnimNameIdx += 1;
			param = new PlayAnimParam(_animNames[1], null, onAnimEvent) { resetWhenSameAnim = true, loop = true };
		} else if (_playingAnimNameIdx == 1) {
			// Advances to recovery only after onFixedUpdate has stopped the dash.
			if (_dashing) { return; }
			_playingAnimNameIdx += 1;
			param = new PlayAnimParam(_animNames[2], playNextAnim, onAnimEvent) { resetWhenSameAnim = true };
		} else if (mainColliderPack.colliderData.m_eSkillType == SkillTypeEnum.SkyDiveAndFlyOut) {
			// The angle is negated, so a downward dive gives a positive sine and _flyOutY lies
			// above the current height. For example, 270° with distance 5 gives y + 5.
			float angle = -0.017453292f * (mainColliderPack.colliderData.m_fDiveAngle);
			_flyOutY = owner.CacheTransform.position.y + (Mathf.Sin(angle) * mainColliderPack.colliderData.m_fDiveDistance);
			_flyOuting = true;
			param = new PlayAnimParam(AnimNameEnum.AP011_fly, playNextAnim, onAnimEvent) { resetWhenSameAnim = true, loop = true };
		} else {
            if (mainColliderPack.colliderData.diveOutScene && mainColliderPack.colliderData.diveOutThenTurnRount) {
                // The facing flip is wrapped in setData and removeData on canTurnRoundVal under
                // the same key.
                monsterOwner.canTurnRoundVal.setData("衝刺出場外後轉身動作", 2, true);
                owner.faceRight = !owner.faceRight;
                monsterOwner.canTurnRoundVal.removeData("衝刺出場外後轉身動作");
            }
            endExecute(false);
        }

		if (param != null) {
			owner.animCtrl.playAnimation(param);
		}
	}

	void MonsterOwner_viewColliderCtrl_onTriggerEnter_ground (ColliderHitGameObjEvent obj) {
		if (!_dashing) { return; }

		// If the trigger carries a collision and CheckHitTargetSide passes for the current
		// velocity, the dash stops as a wall hit.
		if (obj.hitTargetCollision != null && BaseRoleControl.CheckHitTargetSide(obj, owner.velocity)) {
			// 防止卡在牆裡
			_hitFightingWall = true;
			return;
		}

		if (mainColliderPack.colliderData.m_eSkillType == SkillTypeEnum.SkyDiveAndFlyOut) {
			return;
		}

		GameObject standGround = (owner as NewMonsterControl).floorObj;
		// A flying monster whose floor object is on the Ground layer also stops the dash.
		if ((owner as NewMonsterControl).isFlying && standGround != null && standGround.layer == (int)LayerIDEnum.Ground) {
			// 因為地板是會動的
			_hitFightingWall = true;
		}
	}

	protected override void onFixedUpdate () {
		// 因為MonsterOnTrigger裡面呼叫的時候BaseRoleControl.updoRecoverCantMove會檢查position.y，fixedUpdate會把y改掉，所以將此部份放到fixedUpdate

		if (_dashing) {
			if (_dashing) {
				// Velocity is reapplied every physics step so it holds for the whole dash.
				owner.velocity = _dashVelocity;
				Vector3 nowPos = owner.CacheTransform.position;
				if (mainColliderPack.colliderData.diveOutScene) {
					float findSceneBorderX = float.MinValue;
					// Index 0 is taken as the left wall and 1 as the right, chosen by dash
					// direction.
					GameObject[] sceneWalls = MapUtility.GetSceneWalls(null, false);
					if (sceneWalls != null) {
						if (_dashVelocity.x < 0) {
							findSceneBorderX = sceneWalls[0].transform.position.x;
						} else {
							findSceneBorderX = sceneWalls[1].transform.position.x;
						}
					} else {
						// 在關卡外找不到左右牆的話用下面的值
						if (_dashVelocity.x < 0) {
							findSceneBorderX = GameCameraFollow.Inst.minFightingX;
						} else {
							findSceneBorderX = GameCameraFollow.Inst.maxFightingX;
						}
					}

					// float.MinValue is left only when no border was found, which stops the dash
					// at once.
					if (findSceneBorderX == float.MinValue) {
						_dashing = false;
					} else if (_dashVelocity.x < 0 && nowPos.x < findSceneBorderX - 10) {
						_dashing = false;
					} else if (_dashVelocity.x > 0 && nowPos.x > findSceneBorderX + 10) {
						_dashing = false;
					}
				} else {
					// tDisX, tDisY and tNowDisSqrt are reused fields. Example: distance 5 gives
					// 25, and moving from (0,0) to (3,4) gives 9+16=25, which stops the dash.
					tDisX = nowPos.x - _strDashPos.x;
					tDisY = nowPos.y - _strDashPos.y;
					tNowDisSqrt = tDisX * tDisX + tDisY * tDisY;
					if (tNowDisSqrt >= _dashDistSqrt) {
						_dashing = false;
					}
				}
			}

			if (_hitFightingWall) {
				_dashing = false;
			}

			if (!_dashing) {
				// Handlers are dropped before advancing so a late trigger cannot set
				// _hitFightingWall again.
				monsterOwner.viewColliderCtrlProxy.onTriggerEnter_fightingWall -= MonsterOwner_viewColliderCtrl_onTriggerEnter_fightingWall;
				monsterOwner.viewColliderCtrlProxy.onTriggerEnter_ground -= MonsterOwner_viewColliderCtrl_onTriggerEnter_ground;
				playNextAnim();
			}
		}

		if (_flyOuting) {
			// Fly-out ends at once if the monster has no upward fly speed.
			if (monsterOwner.flyVelocity <= 0) {
				_flyOuting = false;
			} else if (owner.CacheTransform.position.y < _flyOutY) {
				if (MapUtility.HeroCtrlTrans != null) {
					// Turns to face the hero while rising.
					owner.faceRight = owner.CacheTransform.position.x <= MapUtility.HeroCtrlTrans.position.x;
				}

				owner.velocity = new Vector2(owner.velocity.x, monsterOwner.flyVelocity);


			} else {
				_flyOuting = false;
			}
			if (!_flyOuting) {
				endExecute(false);
			}
		}
	}

	void MonsterOwner_viewColliderCtrl_onTriggerEnter_fightingWall (ColliderHitGameObjEvent obj) {
		// Unsubscribes both handlers so one wall contact is handled once.
		monsterOwner.viewColliderCtrlProxy.onTriggerEnter_fightingWall -= MonsterOwner_viewColliderCtrl_onTriggerEnter_fightingWall;
		monsterOwner.viewColliderCtrlProxy.onTriggerEnter_ground -= MonsterOwner_viewColliderCtrl_onTriggerEnter_ground;
		_hitFightingWall = true;
	}

	float tDisX;
	float tDisY;
	float tNowDisSqrt;

	protected override void onDoCtoEvent (HitCollider.AttackerEnum attackerEnum, MapObjColliderPack colliderPack) {
		// Turns on the hit collider of the pack named by the event, facing the way the owner
		// faces.
		colliderPack.hitData.SetData(colliderPack.hitData.gameObject, colliderPack.colliderData, skillData, attackerEnum, !owner.faceRight);
		colliderPack.hitData.gameObject.SetActive(true);
	}

	protected override void onEndExecute () {
		// Undoes the unhurtable state and friction change made for the dash.
		if (mainColliderPack.colliderData.generalBool1) { monsterOwner.setCantHurt(false, _KeyDesc); }
		monsterOwner.setOrgFriction();
	}
}
