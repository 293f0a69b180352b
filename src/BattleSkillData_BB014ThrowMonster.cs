/*
 * Throws out a monster from one of several tails. Each execution picks a random active tail from
 * generalGameObjs1 and plays the throw clip on it, and the extra animators from generalGameObjs2
 * play the same clip. It spawns a pre-created monster of kind generalInt1 at that tail's throw
 * point. Tails and throw points sit in two parallel lists and are removed together once used, so
 * each tail is used at most once. When none remain, the skill ends as canceled. At clip end the
 * spawn routine runs again and the used tail is hidden.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleSkillData_BB014ThrowMonster : BaseBattleSkillData {

	PlayAnimParam _atkAnim;
	PlayAnimParam _atkAnim_withoutFunc;

	List<SpineAnimationControl> _tailAnimCtrls;
	List<ThrowPointInfo> _tailThrowMonsterPoints;
	List<SpineAnimationControl> _otherAnimCtrls;

	SpineAnimationControl _thisTail;
	ThrowPointInfo _thisThrowPos;

	protected override void onDoCtoEvent (HitCollider.AttackerEnum attackerEnum, MapObjColliderPack colliderPack) {
		// nothing...
	}

	protected override void onExecuteSkill () {
		if (_tailAnimCtrls == null) {
			_atkAnim = new PlayAnimParam("AP212_farskill2", onHitAnimEnd, onHitAnimEvent) { resetWhenSameAnim = true };
			_atkAnim_withoutFunc = new PlayAnimParam("AP212_farskill2", null, null) { resetWhenSameAnim = true };
			_tailAnimCtrls = new List<SpineAnimationControl>();
			_tailThrowMonsterPoints = new List<ThrowPointInfo>();
			for (int i = 0; i < mainColliderPack.colliderData.generalGameObjs1.Length; i++) {
				GameObject obj = mainColliderPack.colliderData.generalGameObjs1[i];
				if (obj == null || !obj.activeSelf) { continue; }
				SpineAnimationControl ctrl = obj.GetComponent<SpineAnimationControl>();
				_tailAnimCtrls.Add(ctrl);
				// throwPointInfos1 is read at the same index i as generalGameObjs1, so a skipped
				// object skips its throw point too and the two lists stay aligned.
				_tailThrowMonsterPoints.Add(mainColliderPack.colliderData.throwPointInfos1[i]);
			}

			_otherAnimCtrls = new List<SpineAnimationControl>();
			for (int i = 0; i < mainColliderPack.colliderData.generalGameObjs2.Length; i++) {
				GameObject obj = mainColliderPack.colliderData.generalGameObjs2[i];
				if (obj == null) { continue; }
				SpineAnimationControl ctrl = obj.GetComponent<SpineAnimationControl>();
				if (ctrl == null) { continue; }
				_otherAnimCtrls.Add(ctrl);
			}
		}

		if (_tailAnimCtrls.Count == 0) {
			Debug.LogError("沒有尾巴可以招換了");
			endExecute(true);
			return;
		}

		// The same randomIdx removes from both lists, keeping the chosen tail and its throw point
		// paired.
		int randomIdx = Random.Range(0, _tailAnimCtrls.Count);
		_thisTail = _tailAnimCtrls[randomIdx];
		_tailAnimCtrls.RemoveAt(randomIdx);
		_thisThrowPos = _tailThrowMonsterPoints[randomIdx];
		_tailThrowMonsterPoints.RemoveAt(randomIdx);

		_thisTail.playAnimation(_atkAnim);

		for (int i = 0; i < _otherAnimCtrls.Count; i++) { _otherAnimCtrls[i].playAnimation(_atkAnim_withoutFunc); }
	}


	void onHitAnimEnd (IAnimationControl ctrl, string animName, bool isCancle) {
		// Runs the spawn routine directly at clip end, whether or not the clip was canceled, then
		// hides the used tail and ends normally.
		onHitAnimEvent(ctrl, null, null, null);

		_thisTail.CacheGameObject.SetActive(false);
		endExecute(false);
	}

	void onHitAnimEvent (IAnimationControl ctrl, string animName, string functionName, string functionData) {
		// When no pre-created monster is returned, nothing spawns. Otherwise the monster is
		// reparented under the monster container and placed at the throw point, resolved against
		// the collider data's transform.
		NewMonsterControl throwMonster = NewMonsterControl.GetPreCreateMonster(monsterOwner.monsterStatus, mainColliderPack.colliderData.generalInt1, true);
		if (throwMonster == null) {
			return;
		}
		throwMonster.CacheTransform.parent = MapUtility.GetMonsterContainTrans(true);
		throwMonster.CacheTransform.position = _thisThrowPos.getPosition(mainColliderPack.colliderData.CacheTransform);
	}
}
