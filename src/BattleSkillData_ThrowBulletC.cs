/*
 * Fires a ring of bullets from a skill's hit collider when its collider event fires, spreading
 * m_iBulletCount shots evenly around 360 degrees from a random start angle. onExecuteSkill only
 * plays animation 0 and ends the skill when that animation finishes or is cancelled. The bullets
 * are started from onDoCtoEvent through the public static OnDoCtoEvent, which takes any
 * BaseBattleSkillData and its collider pack. A coroutine run on the owner produces the shots,
 * optionally spaced in time by createBulletSpaceSec.
 */
using UnityEngine;
using OBRERIX.CW;
using System;

public class BattleSkillData_ThrowBulletC : BaseBattleSkillData
{	
    public BattleSkillData_ThrowBulletC()
        : base()
    {
    }

    protected override void onExecuteSkill()
    {
		playAnim(0, onAnimEnd, false);
    }

	void onAnimEnd(IAnimationControl ctrl, string animName, bool isCancle)
	{
        endExecute(isCancle);
	}

    protected override void onDoCtoEvent(HitCollider.AttackerEnum attackerEnum, MapObjColliderPack colliderPack)
    {
		OnDoCtoEvent( this, attackerEnum, colliderPack);
    }
    
    public static void OnDoCtoEvent( BaseBattleSkillData battleSkillData, HitCollider.AttackerEnum attackerEnum, MapObjColliderPack colliderPack)
    {        
        // A count of zero or less leaves nothing to spread around the circle, so the skill logs
        // the count and skill ID and fires nothing.
        if( battleSkillData.skillData.m_iBulletCount <= 0 )
        {
            Debug.LogWarning("設定丟出的子彈數量錯誤：" + battleSkillData.skillData.m_iBulletCount + ", 技能 ID：" + battleSkillData.skillData.ID );
            return;
        }

		
		// The coroutine runs on the owner's MonoBehaviour so the spaced shots can wait between
		// spawns.
		battleSkillData.owner.StartCoroutine(_CreateBulletPerSpaceSec( battleSkillData, colliderPack, attackerEnum ));		
	}
	
    static System.Collections.IEnumerator _CreateBulletPerSpaceSec(  BaseBattleSkillData battleSkillData, MapObjColliderPack colliderPack, HitCollider.AttackerEnum attackerEnum )
	{
        // 子彈間隔角度一次發射
        float dangle = 360f / battleSkillData.skillData.m_iBulletCount;
        
        // 初始隨機角度
        float randomAngle = UnityEngine.Random.Range(0, 360f );
        
        for (int i = 0; i < battleSkillData.skillData.m_iBulletCount; i++)
        {
            // Only monster owners are checked here; once that monster is dead the remaining shots
            // are dropped, while other owners fire the whole ring.
            if (battleSkillData.monsterOwner != null)
            {
                if (battleSkillData.monsterOwner.isDead)
                {
                    yield break;
                }
            }
            
            // Example: 4 bullets give dangle 90; with randomAngle 30 the shots go at 30, 120, 210
            // and 300 degrees.
            float angle = randomAngle + dangle * i;
            
            float rad = angle * Mathf.Deg2Rad;
            
            // The collider position is read again on each pass, so after a wait the later bullets
            // start from wherever the collider has moved to.
            float tmpX = colliderPack.colliderData.CacheTransform.position.x;
            float tmpY = colliderPack.colliderData.CacheTransform.position.y;
            
            
            BaseBulletControl bullet = BaseBattleSkillData.CreateBullet(battleSkillData.owner, colliderPack.colliderData.bulletPrefab, new Vector2(tmpX, tmpY), Quaternion.Euler(0, 0, angle));
            if (bullet == null)
            {
                if (BaseBattleSkillData._ShowErrLog)
                {
                    Debug.LogError("建立子彈失敗！SkillID:" + battleSkillData.skillData.ID, colliderPack.colliderData.bulletPrefab);
                }

                // A failed spawn also stops every bullet still to come in this ring.
                yield break;
            }
            
            Rigidbody2D rigid = bullet.GetComponent<Rigidbody2D>();
            if (rigid != null)
            {
                // generalFloat1 is used as the bullet speed; for a left-facing owner the x part is
                // mirrored, so the motion flips horizontally while the spawn rotation keeps the
                // unmirrored angle.
                Vector2 velocity = new Vector2(Mathf.Cos(rad) * colliderPack.colliderData.generalFloat1, Mathf.Sin(rad) * colliderPack.colliderData.generalFloat1);
                if (battleSkillData.owner.faceRight == false)
                {
                    velocity.x = velocity.x * -1f;
                }

                rigid.velocity = velocity;
            }
            
            bullet.SetData(null, colliderPack.colliderData, battleSkillData.skillData, attackerEnum, !battleSkillData.owner.faceRight);
			

            // 等待產生子彈位置的時間
            if (colliderPack.colliderData.createBulletSpaceSec > 0)
            {
				
				// The wait only happens when the spacing is above zero; otherwise every bullet
				// spawns in the same frame.
				yield return new WaitForSeconds( colliderPack.colliderData.createBulletSpaceSec);
            }
        }
	}

}
