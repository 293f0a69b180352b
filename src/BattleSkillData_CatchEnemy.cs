/*
 * Grabs the hero. The main hit collider is turned on with the skill's data, and on the first
 * before-hit event the hero's position becomes a lock point. From then on, each update pins the
 * hero's x to that point, caps its y at the monster's foot height and zeroes any upward velocity.
 * The timeout is set to float.MaxValue.
 */
using UnityEngine;

/// <summary>
/// 捉住敵人
/// <remarks>
/// 需要 HitCollider 物件
/// </remarks>
/// </summary>
public class BattleSkillData_CatchEnemy : BaseBattleSkillData {
    /// <summary>是否有打到角色</summary>
	bool _hitHero = false;
	Vector3 _lockPos;


	protected override void onExecuteSkill () {
		_timeOutSec = float.MaxValue;
		_hitHero = false;
		playAnim(0, null, true);
		mainColliderPack.hitData.SetData(mainColliderPack.hitData.gameObject, mainColliderPack.colliderData, skillData, HitCollider.AttackerEnum.Monster, !owner.faceRight);
		mainColliderPack.hitData.gameObject.SetActive(true);
		mainColliderPack.hitData.OnBeforeHitHeroEvent += MainColliderPack_hitData_OnBeforeHitHeroEvent;
	}

	protected override void onEndExecute () {
		base.onEndExecute();
	}

	void MainColliderPack_hitData_OnBeforeHitHeroEvent () {
		// Only the first hit sets the lock point. Later events are ignored until the next
		// execution resets the flag.
		if (_hitHero) { return; }
		_hitHero = true;

		Vector3 heroPos = MapUtility.HeroCtrlTrans.position;
		Vector3 hit_pos = mainColliderPack.collider.transform.position;
		_lockPos = heroPos;
		// 角色和怪物碰撞位置可能並不實際，用怪產固定腳底部份
		_lockPos.y = owner.CacheTransform.position.y;
		// 被怪震飛到怪的另一側
		if (heroPos.x > hit_pos.x) {
			// Example: with the hero at x 3 and the collider at x 2, the lock x becomes 2.5, half
			// a unit back toward the collider.
			_lockPos.x -= 0.5f;
		} else {
			_lockPos.x += 0.5f;
		}
	}

	protected override void onUpdate () {
		if (MapUtility.HeroCtrl == null) { return; }
		if (_hitHero) {
			Rigidbody2D rigidbody = MapUtility.HeroCtrl.GetComponent<Rigidbody2D>();
			if (rigidbody != null) {
				if (rigidbody.velocity.y > 0) {
					rigidbody.velocity = new Vector2(rigidbody.velocity.x, 0);
                }
            }
			Vector3 heroPos = MapUtility.HeroCtrlTrans.position;
			if (heroPos.y > _lockPos.y) { heroPos.y = _lockPos.y; }
			heroPos.x = _lockPos.x;
			MapUtility.HeroCtrlTrans.position = heroPos;
        }
	}

	protected override void onDoCtoEvent (HitCollider.AttackerEnum attackerEnum, MapObjColliderPack colliderPack) {
		// nothing...
	}
}
