/*
 * Runs a multi-tail attack. Each execution shuffles the four tails from generalGameObjs1 into a
 * new order, and a coroutine started on the owner then fires the attack clip on each tail in turn,
 * generalFloat1 seconds apart. Extra animators from generalGameObjs2 play the same clip without
 * callbacks. A tail's animation event turns on the collider pack tied to that tail's
 * SkillColliderData as the hit. A tail's clip end sends it back to looping idle and counts it, and
 * the skill ends once all four have finished. Setup is cached because _tailAnimCtrls stays null
 * only until the first run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BattleSkillData_BB014StingTerrace : BaseBattleSkillData {

	const int _HitTailCount = 4;

	PlayAnimParam _idleAnim;
	PlayAnimParam _atkAnim;
	PlayAnimParam _atkAnim_withoutFunc;

    SpineAnimationControl[] _tailAnimCtrls;
	/// <summary>
	/// Maps each tail's animator to the first SkillColliderData found under it, inactive children
	/// included. onHitAnimEvent uses the callback's ctrl as the key, so that ctrl must be one of
	/// the tail animators driven by _atkAnim.
	/// </summary>
	Dictionary<IAnimationControl, SkillColliderData> _tailMap_animCtrl_skillCollider;
	List<SpineAnimationControl> _otherAnimCtrls;

	/// <summary>命中影片的順序</summary>
	int[] _randomHitOrder = new int[_HitTailCount];
	/// <summary>
	/// Scratch pool for the shuffle. Values are drawn from it without replacement, so
	/// _randomHitOrder ends up holding each of 0..3 exactly once.
	/// </summary>
	List<int> _tOrderVal = new List<int>();
	/// <summary>已經動畫結束的次數</summary>
	int _tailEndedCount;

	protected override void onDoCtoEvent (HitCollider.AttackerEnum attackerEnum, MapObjColliderPack colliderPack) {
		// nothing...
	}

	protected override void onExecuteSkill () {
        if (_tailAnimCtrls == null) {
            _idleAnim = new PlayAnimParam(AnimNameEnum.AP101_attidle, null, null) { loop = true };
			_atkAnim = new PlayAnimParam("AP204_skill4", onHitAnimEnd, onHitAnimEvent) { resetWhenSameAnim = true };
			_atkAnim_withoutFunc = new PlayAnimParam("AP204_skill4", null, null) { resetWhenSameAnim = true };
			_tailMap_animCtrl_skillCollider = new Dictionary<IAnimationControl, SkillColliderData>();
			_tailAnimCtrls = new SpineAnimationControl[_HitTailCount];

            for (int i = 0; i < _HitTailCount; i++) {
				if (i >= mainColliderPack.colliderData.generalGameObjs1.Length) {
					Debug.LogError("尾巴指定數量錯誤！");
					break;
				}
				GameObject obj = mainColliderPack.colliderData.generalGameObjs1[i];
				if (obj == null) { continue; }

				SpineAnimationControl ctrl = obj.GetComponent<SpineAnimationControl>();
				_tailAnimCtrls[i] = ctrl;
				_tailMap_animCtrl_skillCollider.Add(ctrl, obj.GetComponentsInChildren<SkillColliderData>(true)[0]);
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

		_tailEndedCount = 0;

		// 洗亂順序
		_tOrderVal.Clear();
		for (int i = 0; i < _HitTailCount; i++) {
			_tOrderVal.Add(i);
		}
		for (int i = 0; i < _HitTailCount; i++) {
			// Example: with pool {0,1,2,3}, Range(0,4) returns 2, so order[0]=2 and the pool
			// becomes {0,1,3}. Range(0,3) then returns 0, so order[1]=0, and so on. The int
			// overload excludes its upper bound, so every draw is a valid index.
			int randomIdx = Random.Range(0, _tOrderVal.Count);
			_randomHitOrder[i] = _tOrderVal[randomIdx];
			_tOrderVal.RemoveAt(randomIdx);
		}

		for (int i = 0; i < _otherAnimCtrls.Count; i++) { _otherAnimCtrls[i].playAnimation(_atkAnim_withoutFunc); }
		owner.StartCoroutine(play());
	}

	IEnumerator play () {
		int tailIdx;
		SpineAnimationControl tailCtrl;
		for (int i = 0; i < _HitTailCount; i++) {
			tailIdx = _randomHitOrder[i];
			tailCtrl = _tailAnimCtrls[tailIdx];

			tailCtrl.playAnimation(_atkAnim);

			yield return new WaitForSeconds(mainColliderPack.colliderData.generalFloat1);
		}
	}


	void onHitAnimEnd (IAnimationControl ctrl, string animName, bool isCancle) {
		_tailEndedCount += 1;
		ctrl.playAnimation(_idleAnim);
		// Every tail's clip end is counted, including cancels, so the fourth call ends the skill.
		if (_tailEndedCount >= _HitTailCount) { endExecute(false); }
	}

	void onHitAnimEvent (IAnimationControl ctrl, string animName, string functionName, string functionData) {
		MapObjColliderPack pack = null;
		if (monsterOwner != null) {
			// The pack is looked up by the collider object's name, scoped by monster ID, or by 0
			// when the owner is not a monster.
			pack = owner.getColliderPack(_tailMap_animCtrl_skillCollider[ctrl].name, monsterOwner.monsterID);
		} else {
			pack = owner.getColliderPack(_tailMap_animCtrl_skillCollider[ctrl].name, 0);
		}
		if (pack == null) { return; }
        pack.hitData.SetData(pack.hitData.gameObject, pack.colliderData, skillData, HitCollider.AttackerEnum.Monster, !owner.faceRight);
        pack.hitData.gameObject.SetActive(true);
	}
}
