/*
 * Makes the monster unhurtable for generalFloat3 seconds while hands spawn at the hero's position
 * at random intervals. Spawning starts only once the collider event sets _startAtk. After that,
 * each update counts down to the next hand and picks one prefab for a hero standing on ground or a
 * terrace and another for a hero in the air. The span countdown in onUpdate ends the skill, and
 * ending clears the unhurtable state with the same key string.
 */
using UnityEngine;

public class BattleSkillData_BB018DifferentSpaceHand : BaseBattleSkillData {
    static readonly Quaternion _ZeroRot = Quaternion.Euler(Vector3.zero);

    PlayAnimParam _idleAnim;
	PlayAnimParam _atkAnim;
	PlayAnimParam _atkAnim_withoutFunc;
	bool _startAtk = false;
	float _skillEndSec;
	float _nextThrowHandSec;

	protected override void onDoCtoEvent (HitCollider.AttackerEnum attackerEnum, MapObjColliderPack colliderPack) {
		_startAtk = true;
	}

	protected override void onExecuteSkill () {
		_startAtk = false;
		if (_idleAnim == null) {
			_idleAnim = new PlayAnimParam(AnimNameEnum.AP101_attidle, null, null) { loop = true };
		}

		monsterOwner.setCantHurt(true, "技能需求");
		// Set two seconds beyond the span that onUpdate counts down in _skillEndSec.
		_timeOutSec = mainColliderPack.colliderData.generalFloat3 + 2;
		// Zero makes the first hand spawn on the first update after _startAtk turns on.
		_nextThrowHandSec = 0;
		_skillEndSec = mainColliderPack.colliderData.generalFloat3;
		playAnim(0, onAtkAnimEnd, false);
	}

	protected override void onEndExecute () {
		monsterOwner.setCantHurt(false, "技能需求");
		base.onEndExecute();
	}

	protected override void onUpdate () {
		base.onUpdate();

		if (_skillEndSec > 0) {
			_skillEndSec -= Time.deltaTime;
			if (_skillEndSec <= 0) {
				_startAtk = false;
				endExecute(false);
			}
		}

		if (_startAtk) {
			_nextThrowHandSec -= Time.deltaTime;
			if (_nextThrowHandSec <= 0) {
				// The next gap is drawn between generalFloat1 and generalFloat2. For example, 1
				// and 3 give a hand every 1 to 3 seconds.
				_nextThrowHandSec = Random.Range(mainColliderPack.colliderData.generalFloat1, mainColliderPack.colliderData.generalFloat2);

                if (MapUtility.HeroCtrlTrans != null) {
                    Vector3 to_point = MapUtility.HeroCtrlTrans.position + GameDefine.HeroCenterOffset;

					BaseBulletControl hand = null;
					if (MapUtility.HeroCtrl.m_bOnGround || MapUtility.HeroCtrl.m_bOnTerrace || MapUtility.HeroCtrl.m_bOnMoveTerrace) {
                        // 產生在地面上
                        hand = CreateBullet(owner, mainColliderPack.colliderData.generalBulletPrefab1, to_point, _ZeroRot);
                    } else {
                        // 產生在空中
                        hand = CreateBullet(owner, mainColliderPack.colliderData.generalBulletPrefab2, to_point, _ZeroRot);
                    }

					// On failure the rest of this update is skipped, and the next try waits for
					// the gap already drawn.
					if (hand == null) {
						if (_ShowErrLog) { Debug.LogError("建立子彈失敗！SkillID:" + skillData.ID, mainColliderPack.colliderData.bulletPrefab); }
						return;
                    }
                    hand.SetData(null, mainColliderPack.colliderData, skillData, HitCollider.AttackerEnum.Monster, !owner.faceRight);
                }
			}
		}
	}

	void onAtkAnimEnd (IAnimationControl ctrl, string animName, bool isCancle) {
		owner.animCtrl.playAnimation(_idleAnim);
	}
}
