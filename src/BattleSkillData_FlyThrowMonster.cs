/*
 * Flies the monster up, throws objects twice in mid-air, then brings it down to land. _step is
 * shared by onAnimEnd, onDoCtoEvent and onFixedUpdate. onAnimEnd serves as the animation end
 * callback and is also called directly whenever a height, throw or landing condition is met. The
 * takeoff animation leads to a looped rise until a configured height. Each throw step waits for a
 * collider event that spawns bullets or child monsters at the throw points. A looped descent lasts
 * until the monster touches ground, and the landing animation then ends the skill. Sound is muted
 * while rising, descending and landing, and restored at the end.
 */
using OBRERIX.CW;
using UnityEngine;


/// <summary>
/// 飛起來丟出怪物技能
/// </summary>
public class BattleSkillData_FlyThrowMonster : BaseBattleSkillData
{
	#region IBattleSkillData 成員

	private enum StepEnum
	{
		StartFlying,
		FlyUping,
		Throwing1,
		Throwing2,
		FlyDowning,
		EndFlying,
	}

	private StepEnum _step;

	private Vector2 _flyUpVelocity;
	/// <summary>
	/// Recoil added to the owner after child monsters are thrown. Facing right adds (-10,20);
	/// facing left mirrors x to (10,20), so the push is always backward and upward.
	/// </summary>
	private Vector2 _throwAddVelocity = new Vector2(-10, 20);

	/// <summary>
	/// Physics steps to wait in the rise before facing is recomputed once.
	/// </summary>
	private int _turnRoundWaitFrame;

	/// <summary>
	/// Highest point reached during the throws; the owner is held at or above it.
	/// </summary>
	private Vector3 _throwingPosition;

	protected override void onExecuteSkill()
	{
		_step = StepEnum.StartFlying;
		owner.animCtrl.playAnimation(new PlayAnimParam(_animNames[0], onAnimEnd, onAnimEvent) { resetWhenSameAnim = true });
	}

	protected override void onEndExecute()
	{
		monsterOwner.enableSound = true;

		base.onEndExecute();
	}

	void onAnimEnd(IAnimationControl ctrl, string animName, bool isCancle)
	{
		if (isCancle)
		{
			endExecute(true);
			return;
		}

		if (_step == StepEnum.StartFlying)
		{
			_step = StepEnum.FlyUping;
			_turnRoundWaitFrame = 10;
			// Looped with no end callback, so onFixedUpdate, not the animation, ends the rise. The
			// same loop keeps playing through both throw steps.
			owner.animCtrl.playAnimation(new PlayAnimParam(_animNames[1], null, onAnimEvent) { resetWhenSameAnim = true, loop = true });
			monsterOwner.enableSound = false;
		}
		else if (_step == StepEnum.FlyUping)
		{
			// No animation starts here; the throw steps advance only when onDoCtoEvent calls
			// onAnimEnd.
			_throwingPosition = owner.CacheTransform.position;
			_step = StepEnum.Throwing1;
			monsterOwner.enableSound = true;
		}
		else if (_step == StepEnum.Throwing1)
		{
			_step = StepEnum.Throwing2;
			monsterOwner.enableSound = true;
		}
		else if (_step == StepEnum.Throwing2)
		{
			_step = StepEnum.FlyDowning;
			monsterOwner.enableSound = false;
			owner.animCtrl.playAnimation(new PlayAnimParam(_animNames[2], null, onAnimEvent) { resetWhenSameAnim = true, loop = true });
		}
		else if (_step == StepEnum.FlyDowning)
		{
			_step = StepEnum.EndFlying;
			monsterOwner.enableSound = false;
			owner.animCtrl.playAnimation(new PlayAnimParam(_animNames[3], onAnimEnd, onAnimEvent) { resetWhenSameAnim = true });
		}
		else
		{
			endExecute(false);
		}
	}

	protected override void onDoCtoEvent(HitCollider.AttackerEnum attackerEnum, MapObjColliderPack colliderPack)
	{
		// Collider events outside the two throw steps are ignored.
		if (_step != StepEnum.Throwing1 && _step != StepEnum.Throwing2)
		{
			return;
		}

		// This count is only checked for being positive. The number of objects thrown is the
		// length of the throw-point array.
		if (skillData.m_iBulletCount <= 0)
		{
			Debug.LogWarning("設定丟出的怪物數量錯誤：" + skillData.m_iBulletCount);
			return;
		}

		ThrowPointInfo[] throwPointInfos = null;
		if (_step == StepEnum.Throwing1) throwPointInfos = colliderPack.colliderData.throwPointInfos1;
		else if (_step == StepEnum.Throwing2) throwPointInfos = colliderPack.colliderData.throwPointInfos2;

		// Returning here, or after a failed bullet, skips the onAnimEnd call below, so the step
		// does not advance on this event.
		if (throwPointInfos == null)
		{
			return;
		}

		// generalBool1 picks bullets from bulletPrefab; otherwise child monsters of
		// createMonsterID are spawned.
		if (colliderPack.colliderData.generalBool1)
		{
			for (int i = 0; i < throwPointInfos.Length; i++)
			{
				ThrowPointInfo tInfo = throwPointInfos[i];

				BaseBulletControl bulletCtrl = CreateBullet(owner, colliderPack.colliderData.bulletPrefab,
					tInfo.getPosition(colliderPack.colliderData.CacheTransform), Quaternion.Euler(0, 0, tInfo.angle));

				if (bulletCtrl == null)
				{
					if (_ShowErrLog) Debug.LogError("建立子彈失敗！SkillID:" + skillData.ID, colliderPack.colliderData.bulletPrefab);
					return;
				}

				bulletCtrl.SetData(colliderPack.colliderData.CacheGameObject, colliderPack.colliderData, skillData,
					attackerEnum, !owner.faceRight);

				// Each thrown object's velocity is its throw point's direction for the current
				// facing times that point's speed.
				bulletCtrl.GetComponent<Rigidbody2D>().velocity = tInfo.getDirection(owner.faceRight) * tInfo.speed;
			}
		}
		else
		{
			MonsterDataNode monsterInfoNode = DataSingleton<MonsterDataManager>.Inst.GetMonsterDataNode(colliderPack.colliderData.createMonsterID);
			if (monsterInfoNode == null)
			{
				if (_ShowErrLog) Debug.LogError("沒有對應的子怪物ID：" + colliderPack.colliderData.createMonsterIDs);
				return;
			}

			for (int i = 0; i < throwPointInfos.Length; i++)
			{
				ThrowPointInfo tInfo = throwPointInfos[i];

				NewMonsterControl childMonster = NewMonsterControl.GetPreCreateMonster(monsterOwner.monsterStatus, monsterInfoNode, true);
				childMonster.CacheTransform.parent = MapUtility.GetMonsterContainTrans(true);
				childMonster.CacheTransform.position = tInfo.getPosition(colliderPack.colliderData.CacheTransform);
				childMonster.faceRight = owner.faceRight;
				childMonster.velocity = tInfo.getDirection(owner.faceRight) * tInfo.speed;
			}

			// Recoil is added once per event, whatever the number of child monsters thrown.
			if (owner.faceRight) owner.velocity += _throwAddVelocity;
			else owner.velocity += new Vector2(-_throwAddVelocity.x, _throwAddVelocity.y);
		}

		// Moves Throwing1 to Throwing2, or Throwing2 to FlyDowning.
		onAnimEnd(null, null, false);
	}

	protected override void onFixedUpdate()
	{
		if (_step == StepEnum.FlyUping)
		{
			if (_turnRoundWaitFrame > 0)
			{
				_turnRoundWaitFrame--;

				if (_turnRoundWaitFrame == 0 && MapUtility.GetFightingWalls(false) != null)
				{
					// Midpoint between the two fighting walls; the owner turns to face it.
					// Example: walls at x=-10 and 20 give a centre of 5, so an owner at x=3 faces
					// right.
					float centerX = (MapUtility.GetFightingWalls(false)[0].wallTrans.position.x + MapUtility.GetFightingWalls(false)[1].wallTrans.position.x) * 0.5f;
					owner.faceRight = owner.CacheTransform.position.x <= centerX;
				}
			}

			// Only y is ever assigned, so x stays at its default zero and the owner rises straight
			// up.
			_flyUpVelocity.y = monsterOwner.flyVelocity;
			owner.velocity = _flyUpVelocity;

			if (owner.CacheTransform.position.y >= mainColliderPack.colliderData.generalFloat1)
			{
				onAnimEnd(null, null, false);
			}
		}
		else if (_step == StepEnum.Throwing1 || _step == StepEnum.Throwing2)
		{
			Vector3 nowPos = owner.CacheTransform.position;
			// Rising records the new height. Falling is undone by snapping back to the recorded
			// height.
			if (nowPos.y > _throwingPosition.y)
			{
				_throwingPosition = nowPos;
			}
			else
			{
				owner.setPosition(_throwingPosition);
			}
		}
		else if (_step == StepEnum.FlyDowning)
		{
			// Landing starts the final animation; its end callback reaches the else branch and
			// ends the skill.
			if (owner.atGround)
			{
				onAnimEnd(null, null, false);
			}
		}
	}

	#endregion
}
