/*
 * A rampage that makes the monster invulnerable and ignore platforms, then runs a wind-up
 * animation. It then dashes toward the hero at m_fDiveSpeed, bouncing off the edges of the camera
 * area, active fighting walls and non-platform floor, until m_fActiveTime has passed. An ending
 * animation follows while the speed decays. _step is shared by onAnimEnd and onFixedUpdate. When
 * generalInt1 is positive, that many clones are created at the start. Each clone runs its own copy
 * of this skill through a forced motion, and all clones are destroyed with an effect when the
 * skill ends.
 */
using System;
using UnityEngine;

/// <summary>
/// 狂暴技能，朝英雄衝刺並在鏡頭範圍內反彈，時間到後結束.
/// </summary>
public class BattleSkillData_Rampage : BaseBattleSkillData
{
	/// <summary>
	/// One key for every setting this skill adds, so onEndExecute can remove exactly those
	/// settings.
	/// </summary>
	private static readonly string _SetSettingKey = typeof(BattleSkillData_Rampage).Name + "需求";

	private enum StepEnum
	{
		Reading,
		Dashing,
		Ending
	}

	private StepEnum _step;
	private Vector2 _nowSpeed;
	private float _endTime;

	/// <summary>
	/// 是否已經進場景過
	/// </summary>
	private bool _deshInCameraArea;

	#region IBattleSkillData 成員

	protected override void onExecuteSkill()
	{
		monsterOwner.setCantHurt(true, _SetSettingKey);	// 衝撞時不會受到傷害
		monsterOwner.ignoreTerraceVal.setData(_SetSettingKey, 1, true);	// 忽略平台

		_deshInCameraArea = false;
		_step = StepEnum.Reading;

		owner.animCtrl.playAnimation(new PlayAnimParam(_animNames[0], onAnimEnd, onAnimEvent) { resetWhenSameAnim = true });
		_endTime = Time.time + mainColliderPack.colliderData.m_fActiveTime;
		// For example, an active time of 5 seconds gives a timeout of 7 seconds.
		_timeOutSec = mainColliderPack.colliderData.m_fActiveTime + 2;

		// 建立分身
		if (mainColliderPack.colliderData.generalInt1 > 0)
		{
			_clonMonster = new NewMonsterControl[mainColliderPack.colliderData.generalInt1];
			for (int i = 0; i < mainColliderPack.colliderData.generalInt1; i++)
			{
				NewMonsterControl cloneMonster = NewMonsterControl.GetPreCreateMonster(monsterOwner.monsterStatus, monsterOwner.monsterID, true);
				cloneMonster.faceRight = monsterOwner.faceRight;
				cloneMonster.setPosition(monsterOwner.CacheTransform.position, false);
				cloneMonster.getMainColliderPackById(mainColliderPack.colliderData.parseSdNameInfo.animID).colliderData.generalInt1 = 0;	// 分身不再產生分身

				MapObjMotion_UseSkill useSkillMotion;
				// Each clone is forced into a use-skill motion running a fresh instance of this
				// same skill ID, so clones dash on their own.
				BaseMapObjMotion<MapObjMotion_UseSkill.Data>.CreateMotion<MapObjMotion_UseSkill>(cloneMonster, out useSkillMotion,
					new MapObjMotion_UseSkill.Data(Create(cloneMonster, skillData.ID, 1), null));
				cloneMonster.forceMotion.setData(_SetSettingKey, 1, useSkillMotion);

				_clonMonster[i] = cloneMonster;
			}
		}
	}

	protected override void onEndExecute()
	{
		monsterOwner.setCantHurt(false, _SetSettingKey);	// 衝撞時不會受到傷害
		monsterOwner.ignoreTerraceVal.removeData(_SetSettingKey);	// 忽略平台

		// 移除分身
		if (_clonMonster != null)
		{
			for (int i = 0; i < _clonMonster.Length; i++)
			{
				// Each clone plays the effect named by generalString2 before it is destroyed.
				_clonMonster[i].playFxBySelfSetting(mainColliderPack.colliderData.generalString2);
				_clonMonster[i].destroyMonster();
			}
		}

		base.onEndExecute();
	}

	protected override void onDoCtoEvent(HitCollider.AttackerEnum attackerEnum, MapObjColliderPack colliderPack)
	{
		colliderPack.hitData.SetData(colliderPack.hitData.gameObject, colliderPack.colliderData, skillData, attackerEnum, !owner.faceRight);
		colliderPack.hitData.gameObject.SetActive(true);
	}

	void onAnimEnd(IAnimationControl ctrl, string animName, bool isCancle)
	{
		if (isCancle)
		{
			endExecute(true);
			return;
		}

		if (_step == StepEnum.Reading)
		{
			_step = StepEnum.Dashing;
			// The dash direction is aimed once, when the wind-up ends; after that it only changes
			// on bounces.
			_nowSpeed = getHeroTargetSpeed(mainColliderPack.colliderData.m_fDiveSpeed, true, true, true, true);
			owner.animCtrl.playAnimation(new PlayAnimParam(_animNames[1], null, onAnimEvent) { resetWhenSameAnim = true, loop = true });
		}
		else if (_step == StepEnum.Dashing)
		{
			_step = StepEnum.Ending;
			owner.animCtrl.playAnimation(new PlayAnimParam(_animNames[2], onAnimEnd, onAnimEvent) { resetWhenSameAnim = true });
		}
		else
		{
			endExecute();
		}
	}

	/// <summary>
	/// 取得朝英雄當前位置的速度.
	/// </summary>
	/// <param name="speed"></param>
	Vector2 getHeroTargetSpeed(float speed, bool toLeft, bool toTop, bool toRight, bool toBtm)
	{
		// Direction to the hero plus a random offset of up to ±5 on each axis, normalized and
		// scaled. Example: a hero 10 units to the right with no offset gives (speed, 0).
		Vector2 angle = (Vector2)(MapUtility.HeroCtrlTrans.position - owner.CacheTransform.position)
			+ new Vector2(UnityEngine.Random.Range(-5f, 5f), UnityEngine.Random.Range(-5f, 5f));
		angle.Normalize();
		return angle * speed;
	}

	/// <summary>
	/// 取得反射角度速度.
	/// </summary>
	Vector2 getReflectionSpeed(Vector2 orgAngle, float speed, bool hitLeft, bool hitRight, bool hitTop, bool hitBtm)
	{
		// A side flips only when the box touched it and the velocity still points into it. The
		// other axis gets up to ±5 of jitter.
		if ((hitLeft && orgAngle.x < 0) || (hitRight && orgAngle.x > 0)) { orgAngle.x *= -1; orgAngle.y += UnityEngine.Random.Range(-5f, 5f); }
		if ((hitBtm && orgAngle.y < 0) || (hitTop && orgAngle.y > 0)) { orgAngle.y *= -1; orgAngle.x += UnityEngine.Random.Range(-5f, 5f); }

		orgAngle.Normalize();

		bool tReLook = false;
		float tPer = Mathf.Abs(orgAngle.x);
		// Components under 0.1 or over 0.9 in magnitude are forced to ±0.5 and the vector is
		// re-normalized, so bounces never run nearly flat or vertical. Example: (0.95, 0.31)
		// becomes (0.5, 0.31), then about (0.85, 0.53).
		if (tPer < 0.1f || tPer > 0.9f) { orgAngle.x = Mathf.Sign(orgAngle.x) * 0.5f; tReLook = true; }
		tPer = Mathf.Abs(orgAngle.y);
		if (tPer < 0.1f || tPer > 0.9f) { orgAngle.y = Mathf.Sign(orgAngle.y) * 0.5f; tReLook = true; }

		if (tReLook) orgAngle.Normalize();

		return orgAngle * speed;
	}

	#region 控制轉向與結束
	protected override void onFixedUpdate()
	{
		if (_step == StepEnum.Reading)
		{
			return;
		}
		else if (_step == StepEnum.Ending)
		{
			// Decays by 30% each physics step, for example 20, 14, 9.8.
			_nowSpeed = _nowSpeed * 0.7f;
			owner.velocity = _nowSpeed;
		}
		else if (_step == StepEnum.Dashing)
		{
			if (GameCameraFollow.Inst != null)
			{
				mainColliderPack.colliderData.getWorldGeneralVec2(out _tScaledVolumeLD, out _tScaledVolumeTR);

				// Mirroring swaps which corner has the smaller x, so the left and right edges are
				// picked by facing.
				if (owner.faceRight)
				{
					_tXMin = _tScaledVolumeLD.x;
					_tXMax = _tScaledVolumeTR.x;
				}
				else
				{
					_tXMin = _tScaledVolumeTR.x;
					_tXMax = _tScaledVolumeLD.x;
				}

				// Fills the four flags that tell which sides of the collider box lie outside the
				// camera area.
				GameCameraFollow.Inst.checkOutCameraTakeArea(_tXMin, _tXMax, _tScaledVolumeLD.y, _tScaledVolumeTR.y, out _tXMinOut, out _tXMaxOut, out _tYMinOut, out _tYMaxOut, mainColliderPack.colliderData.generalFloat1, true);

				if (MapUtility.GetFightingWalls(false) != null)
				{
					// An active left wall also counts as the left edge once the box's left side
					// passes the wall's right side; the right wall is checked the same way.
					if (MapUtility.GetFightingWalls(false)[0].collider.isActiveAndEnabled && !_tXMinOut)
					{
						if (_tXMin < MapUtility.GetFightingWalls(false)[0].colliderRect.xMax)
						{
							_tXMinOut = true;
						}
					}
					if (MapUtility.GetFightingWalls(false)[1].collider.isActiveAndEnabled && !_tXMaxOut)
					{
						if (_tXMax > MapUtility.GetFightingWalls(false)[1].colliderRect.xMin)
						{
							_tXMaxOut = true;
						}
					}
				}

				// 撞到非平台的地板時視為碰到下緣
				if (owner.atGround && !monsterOwner.floorObjIsTerrace)
				{
					_tYMinOut = true;
					// This effect plays on every physics step that the monster is on solid floor.
					if (!string.IsNullOrEmpty(mainColliderPack.colliderData.generalString1))
					{
						monsterOwner.playFxBySelfSetting(mainColliderPack.colliderData.generalString1);
					}
				}

				if (_tXMinOut || _tXMaxOut || _tYMaxOut || _tYMinOut)
				{
					// Until the box has been fully inside once, touching an edge re-aims at the
					// hero without shaking the camera, so a monster starting off-screen can dash
					// in.
					if (_deshInCameraArea)
					{
						_nowSpeed = getReflectionSpeed(_nowSpeed, mainColliderPack.colliderData.m_fDiveSpeed, _tXMinOut, _tXMaxOut, _tYMaxOut, _tYMinOut);
						GameCameraFollow.Inst.playShakeFx(mainColliderPack.colliderData.m_fShakeCameraSec, mainColliderPack.colliderData.m_fShakeCameraPower);
					}
					else
					{
						_nowSpeed = getHeroTargetSpeed(mainColliderPack.colliderData.m_fDiveSpeed, !_tXMinOut, !_tYMaxOut, !_tXMaxOut, !_tYMinOut);
					}
				}
				else
				{
					_deshInCameraArea = true;
				}
			}

			// The ending animation starts here, but this step's dash velocity is still applied
			// below.
			if (Time.time >= _endTime)
			{
				onAnimEnd(null, null, false);
			}

			owner.velocity = _nowSpeed;
		}
	}

	#region 計算用暫存
	/// <summary>
	/// Per-step scratch values. The Dashing branch overwrites them each physics step, so they carry
	/// nothing between steps.
	/// </summary>
	Vector2 _tScaledVolumeLD;
	Vector2 _tScaledVolumeTR;
	bool _tXMinOut;
	bool _tXMaxOut;
	bool _tYMinOut;
	bool _tYMaxOut;

	float _tXMin;
	float _tXMax;
	#endregion

	#region 分身
	/// <summary>
	/// Clones created at the start of the skill, destroyed in onEndExecute.
	/// </summary>
	NewMonsterControl[] _clonMonster;
	#endregion
	#endregion
	#endregion
}
