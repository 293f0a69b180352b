/*
 * Raises and lowers a stage interactive object as a tide. On the first run it parses three
 * comma-separated seconds from m_strTypeParam (rise, hold, fall) with invariant culture and finds
 * the active interactive named "IA-066". It builds the high and low positions from that object's
 * current position, taking y from generalFloat2 and generalFloat1. Each run plays the skill
 * animation and ends when the clip finishes. The collider event starts a coroutine that tweens the
 * object up, waits for rise plus hold, then tweens it down.
 */
using UnityEngine;
using System.Collections;
using System.Globalization;

/// <summary>
/// 控制 胃液 的潮汐
/// </summary>
public class BattleSkillData_CtrlStomachAcid : BaseBattleSkillData {
	enum Step : int { None, HighTide, FullTide, LowTide };

	InteractiveControl _targetInteractive;
	/// <summary>
	/// -1 marks the parameters as not yet parsed. A successful parse overwrites it, so the setup
	/// block runs only once.
	/// </summary>
	float _paramSec_highTide = -1;
	float _paramSec_fullTide;
	float _paramSec_lowTide;
	Vector3 _highTidePos;
	Vector3 _lowTidePos;
	TweenPosition _tween;

	protected override void onExecuteSkill () {
		if (_paramSec_highTide == -1) {
			string skillParams = skillData.m_strTypeParam;
			string[] skillParamAry = skillParams.Split(',');
			// Exactly three values are required. Any count or parse failure logs and ends the
			// skill as canceled.
			if (skillParamAry.Length != 3) {
				Debug.LogError("技能參數錯誤：" + skillParams + ", skillID: " + skillData.ID);
				endExecute(true);
				return;
			}
			if (!float.TryParse(skillParamAry[0], NumberStyles.Float, CultureInfo.InvariantCulture, out _paramSec_highTide)) {
				Debug.LogError("技能參數錯誤：" + skillParams + ", skillID: " + skillData.ID);
				endExecute(true);
				return;
			}
			if (!float.TryParse(skillParamAry[1], NumberStyles.Float, CultureInfo.InvariantCulture, out _paramSec_fullTide)) {
				Debug.LogError("技能參數錯誤：" + skillParams + ", skillID: " + skillData.ID);
				endExecute(true);
				return;
			}
			if (!float.TryParse(skillParamAry[2], NumberStyles.Float, CultureInfo.InvariantCulture, out _paramSec_lowTide)) {
				Debug.LogError("技能參數錯誤：" + skillParams + ", skillID: " + skillData.ID);
				endExecute(true);
				return;
			}
			if (_targetInteractive == null) {
				for (int i = 0; i < MonoSingletonA<InteractiveManager>.Inst.stageInteractiveCtrls.Count; i++) {
					if (MonoSingletonA<InteractiveManager>.Inst.stageInteractiveCtrls[i].isActiveAndEnabled && MonoSingletonA<InteractiveManager>.Inst.stageInteractiveCtrls[i].name == "IA-066") {
						_targetInteractive = MonoSingletonA<InteractiveManager>.Inst.stageInteractiveCtrls[i];
						break;
					}
				}
			}
			if (_targetInteractive != null) {
				_highTidePos = _lowTidePos = _targetInteractive.CacheTransform.position;
			}
			// Without a target, both positions keep default x and z and only y is set.
			_highTidePos.y = mainColliderPack.colliderData.generalFloat2;
			_lowTidePos.y = mainColliderPack.colliderData.generalFloat1;
		}

		// Checked on every run, including cached ones: a rise time of zero or below ends the skill
		// as canceled.
		if (_paramSec_highTide <= 0) {
			Debug.LogError("技能參數錯誤：" + skillData.m_strTypeParam + ", skillID: " + skillData.ID);
			endExecute(true);
			return;
        }

        if (_tween != null) {
			_tween.enabled = false;
        }
        playAnim(0, onAnimEnd, false);
    }

	void onAnimEnd (IAnimationControl ctrl, string animName, bool isCancle) {
        endExecute(isCancle);
    }

	protected override void onDoCtoEvent (HitCollider.AttackerEnum attackerEnum, MapObjColliderPack colliderPack) {
		owner.StartCoroutine(playStep());
	}


	IEnumerator playStep () {
		if (_targetInteractive != null) {
			TweenPosition.Begin(_targetInteractive.CacheGameObject, _paramSec_highTide, _highTidePos);
		}
		// Example: params 2,3,1 rise over 2 s, stay high 3 s more (a wait of 5), then fall over 1
		// s.
		yield return new WaitForSeconds(_paramSec_highTide + _paramSec_fullTide);
		if (_targetInteractive != null) {
			TweenPosition.Begin(_targetInteractive.CacheGameObject, _paramSec_lowTide, _lowTidePos);
		}
		yield return new WaitForSeconds(_paramSec_lowTide);
	}
}
