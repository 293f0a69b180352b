/*
 * Same animation flow as BattleSkillData_ThrowBullet, but each round fires a volley. Every
 * non-null entry in throwPointInfos1 gets one bullet with its own position, angle and launch
 * velocity. OnDoCtoEvent is static and public, so other skills can reuse it with their own data.
 * Rounds are separated by createBulletSpaceSec, and the run stops early if the monster owner dies.
 */
using UnityEngine;
using System.Collections;

public class BattleSkillData_ThrowBulletB : BaseBattleSkillData
{
	#region ========== Main ==========
	protected override void onExecuteSkill()
	{
		this.playAnim(0, onAnimEnd, false);
	}

	private void onAnimEnd(IAnimationControl ctrl, string animName, bool isCancle)
	{
		this.endExecute(isCancle);
	}

	protected override void onDoCtoEvent(HitCollider.AttackerEnum attackerEnum, MapObjColliderPack colliderPack)
	{
		OnDoCtoEvent(this, attackerEnum, colliderPack);
	}

	public static void OnDoCtoEvent(BaseBattleSkillData battleSkillData, HitCollider.AttackerEnum attackerEnum, MapObjColliderPack colliderPack)
	{
		if(battleSkillData.skillData.m_iBulletCount <= 0)
		{
			Debug.LogWarning("設定丟出的子彈數量錯誤：" + battleSkillData.skillData.m_iBulletCount + ", 技能 ID：" + battleSkillData.skillData.ID);
			return;
		}
		battleSkillData.owner.StartCoroutine(_CreateBulletPerSpaceSec(battleSkillData, colliderPack, attackerEnum));
	}

	private static IEnumerator _CreateBulletPerSpaceSec(BaseBattleSkillData battleSkillData, MapObjColliderPack colliderPack, HitCollider.AttackerEnum attackerEnum)
	{
		for(int i=0; i<battleSkillData.skillData.m_iBulletCount; ++i)
		{
			if(battleSkillData.monsterOwner != null && battleSkillData.monsterOwner.isDead)
			{
				break;
			}

			// Example: a bullet count of 2 with three throw points makes six bullets, three per
			// round, and the spacing is waited after each round.
			for(int j=0; j<colliderPack.colliderData.throwPointInfos1.Length; ++j)
			{
				ThrowPointInfo pointInfo = colliderPack.colliderData.throwPointInfos1[j];
				if(pointInfo == null) { continue; }

				// Position comes from the throw point relative to the collider data's transform,
				// and rotation is the point's angle around z.
				BaseBulletControl bullet = BaseBattleSkillData.CreateBullet(battleSkillData.owner, colliderPack.colliderData.bulletPrefab,
					pointInfo.getPosition(colliderPack.colliderData.CacheTransform), Quaternion.Euler(0, 0, pointInfo.angle));
				if(bullet == null)
				{
					if(_ShowErrLog == true)
					{
						Debug.LogError("建立子彈失敗！SkillID:"+ battleSkillData.skillData.ID, colliderPack.colliderData.bulletPrefab);
					}
					// One failed creation stops all remaining points and rounds.
					yield break;
				}

				Rigidbody2D rigid = bullet.GetComponent<Rigidbody2D>();
				if(rigid != null)
				{
					// Velocity depends on facing through getSpeedXY. Bullets without a Rigidbody2D
					// get no velocity set here.
					rigid.velocity = pointInfo.getSpeedXY(battleSkillData.owner.faceRight);
				}
				// Unlike ThrowBullet, no source collider object is passed.
				bullet.SetData(null, colliderPack.colliderData, battleSkillData.skillData, attackerEnum, battleSkillData.owner.faceRight == false);
			}

			if(colliderPack.colliderData.createBulletSpaceSec > 0)
			{
				yield return new WaitForSeconds(colliderPack.colliderData.createBulletSpaceSec);
			}
		}
	}
	#endregion
}
