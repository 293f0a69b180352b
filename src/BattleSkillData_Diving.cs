/*
 * Sends the monster underwater and brings it back up at the hero's position, with no damage taken
 * in between. A step index, _playingAnimNameIdx, is shared by playNextAnim and onFixedUpdate.
 * playNextAnim advances the index when each animation ends, and onFixedUpdate acts on the current
 * index each physics step. The steps are: play the dive animation and splash as the root sinks to
 * the water line; wait off-screen for a random delay; move under the hero; play the rise animation
 * and splash as the root comes back up. onEndExecute clears the settings added under the shared
 * key.
 */
using System;
using UnityEngine;

/// <summary>
/// 潛入水中後，移動到英雄位置再冒出水面的攻擊
/// </summary>
public class BattleSkillData_Diving : BaseBattleSkillData
{
	/// <summary>
	/// Water-surface height in world units. Each splash spawns when the skeleton root crosses it,
	/// and the splash is pinned to this height.
	/// </summary>
	private const float _WaterPosY = -5f;
	private const float _MinWaitInToSceneSec = 1f;
	private const float _MaxWaitInToSceneSec = 3f;

	private float _waitInToSceneTime;

	private bool _playedInFx = false;
	private bool _playedOutFx = false;

	private int _playingAnimNameIdx;

	#region IBattleSkillData 成員

	protected override void onExecuteSkill()
	{
		// Starting at -1 makes the first playNextAnim call play animation 0 and set the index to
		// 0.
		_playingAnimNameIdx = -1;
		_playedInFx = false;
		_playedOutFx = false;

		monsterOwner.setCantHurt(true, "離場-進場技能需求");	// 潛行時不會受到傷害
		playNextAnim();
	}

	protected override void onDoCtoEvent(HitCollider.AttackerEnum attackerEnum, MapObjColliderPack colliderPack)
	{
		// Fills the collider's hit data with this skill's data and facing, then enables the hit
		// object so it can register hits.
		colliderPack.hitData.SetData(colliderPack.hitData.gameObject, colliderPack.colliderData, skillData, attackerEnum, !owner.faceRight);
		colliderPack.hitData.gameObject.SetActive(true);
	}
	#endregion

	private void playNextAnim(IAnimationControl ctrl = null, string animName = null, bool isCancle = false)
	{
		PlayAnimParam playAnimParam = null;

		if (_playingAnimNameIdx == -1)
		{
			_playingAnimNameIdx++;
			// playNextAnim is its own end callback, so each finished animation advances the step.
			playAnimParam = new PlayAnimParam(_animNames[0], playNextAnim, onAnimEvent) { resetWhenSameAnim = true };
		}
		else if (_playingAnimNameIdx == 0)
		{
			// No animation is started in this branch. The skill sits at index 1 until
			// onFixedUpdate sees that the wait is over and calls playNextAnim again.
			monsterOwner.hideOutsideCameraTag = true;
			_playingAnimNameIdx++;

			// 等1-3秒再進視角內
			_waitInToSceneTime = Time.time + UnityEngine.Random.Range(_MinWaitInToSceneSec, _MaxWaitInToSceneSec);
		}
		else if (_playingAnimNameIdx == 1)
		{
			_playingAnimNameIdx++;
			monsterOwner.isKinematicVal.setData("離場-進場技能需求", 10, true);	// 超出關卡範圍後為靜態
			playAnimParam = new PlayAnimParam(_animNames[1], playNextAnim, onAnimEvent) { resetWhenSameAnim = true };
		}
		else
		{
			// Reached when the rise animation ends and calls back with index 2.
			endExecute();
		}

		if (playAnimParam != null) { owner.animCtrl.playAnimation(playAnimParam); }
	}

	protected override void onFixedUpdate()
	{
		// 潛入水中
		if (_playingAnimNameIdx == 0)
		{
			if (!_playedInFx)
			{
				Vector2 skeletonPos = Vector2.zero;
				if (owner.animCtrl is SpineAnimationControl) skeletonPos = (owner.animCtrl as SpineAnimationControl).getSpineRootPos(true, owner.faceRight);
				else skeletonPos = owner.CacheTransform.position;

				// Uses <= so the splash fires on the first physics step at or below the surface.
				// _playedInFx keeps it to a single splash.
				if (skeletonPos.y <= _WaterPosY)
				{
					skeletonPos.y = _WaterPosY;
					_playedInFx = true;
					owner.playFx("BB007_FXE213W_1", owner.faceRight, skeletonPos, owner.CacheTransform.localScale);
				}
			}
		}
		// 進場景內
		else if (_playingAnimNameIdx == 1)
		{
			// With no hero transform, this step keeps waiting.
			if (MapUtility.HeroCtrlTrans != null)
			{
				if(Time.time >= _waitInToSceneTime)
				{
					var monsterPos = monsterOwner.CacheTransform.position;
					var skillPos = mainColliderPack.collider.transform.position;
					var heroPos = MapUtility.HeroCtrlTrans.position + GameDefine.HeroCenterOffset;

					// Offsets the monster so the skill collider, not the monster's origin, lands
					// on the hero's centre. Example: monster (10,0), collider (12,1), hero centre
					// (30,2) gives a new monster position of (28,1), which puts the collider at
					// (30,2).
					monsterOwner.setPosition(heroPos + (monsterPos - skillPos), true);
					playNextAnim();
				}				
			}
		}
		// 冒出水面
		else if (_playingAnimNameIdx == 2)
		{
			if (!_playedOutFx)
			{
				Vector2 skeletonPos = Vector2.zero;
				if (owner.animCtrl is SpineAnimationControl) skeletonPos = (owner.animCtrl as SpineAnimationControl).getSpineRootPos(true, owner.faceRight);
				else skeletonPos = owner.CacheTransform.position;

				// Mirrors the dive check. The rise splash fires once, when the root first reaches
				// or passes the surface from below.
				if (skeletonPos.y >= _WaterPosY)
				{
					skeletonPos.y = _WaterPosY;
					_playedOutFx = true;
					owner.playFx("BB007_FXE213W_2", owner.faceRight, skeletonPos, owner.CacheTransform.localScale);
				}
			}
		}
	}

	protected override void onEndExecute()
	{
		// Removes each setting with the same key it was added under.
		monsterOwner.hideOutsideCameraTag = false;
		monsterOwner.setCantHurt(false, "離場-進場技能需求");	// 潛行時不會受到傷害
		monsterOwner.isKinematicVal.removeData("離場-進場技能需求");	// 移除靜態設定
	}
}
