/*
 * Plays animation 0 and ends the skill when it finishes, passing on the cancel flag. Animation
 * events spawn bullets through the static OnDoCtoEvent, which other skills can also call with
 * their own data. Bullets are spawned one at a time with createBulletSpaceSec between them.
 */
using UnityEngine;
using System.Collections;

public class BattleSkillData_ThrowBullet : BaseBattleSkillData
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

	/// <summary>
	/// Rejects a bullet count of zero or less with a warning. Otherwise it runs the spawning as a
	/// coroutine on the owner so the delays play out over time.
	/// </summary>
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
		Transform colliderTrans = colliderPack.collider.transform;
		// Example: count 3 with spacing 0.2 spawns at 0, 0.2 and 0.4 seconds, while spacing 0
		// spawns all of them in one frame. The loop stops early if the monster owner dies, and one
		// failed creation ends the whole run.
		for(int i=0; i<battleSkillData.skillData.m_iBulletCount; ++i)
		{
			if(battleSkillData.monsterOwner != null && battleSkillData.monsterOwner.isDead)
			{
				break;
			}

			Vector3 pos = BaseBattleSkillData._GetRandomCreatePos(colliderPack, colliderPack.colliderData.createPosType);
			// Each bullet uses a random spot for the pack's createPosType and the collider's local
			// rotation.
			BaseBulletControl bullet = BaseBattleSkillData.CreateBullet(battleSkillData.owner, colliderPack.colliderData.bulletPrefab, pos, colliderTrans.localRotation);
			if(bullet == null)
			{
				if(_ShowErrLog == true)
				{
					Debug.LogError("建立子彈失敗！SkillID:"+ battleSkillData.skillData.ID, colliderPack.colliderData.bulletPrefab);
				}
				yield break;
			}

			bullet.SetData(colliderPack.collider.gameObject, colliderPack.colliderData, battleSkillData.skillData, attackerEnum, battleSkillData.owner.faceRight == false);

			if(colliderPack.colliderData.createBulletSpaceSec > 0)
			{
				yield return new WaitForSeconds(colliderPack.colliderData.createBulletSpaceSec);
			}
		}
	}
	#endregion
}
