/*
 * Summons one monster per non-null entry of the collider's throwPointInfos1. Each monster is
 * picked at random from the parsed createMonsterIDs, then placed and launched by that entry's own
 * position and speed. m_iBulletCount does not set the number here, but a value of zero or less
 * still stops the skill before any IDs are parsed. The animation flow plays animation 0 and ends
 * the skill on finish or cancel.
 */
using OBRERIX.CW;
using System.Collections.Generic;
using UnityEngine;

public class BattleSkillData_ThrowMonsterB : BaseBattleSkillData
{	
    public BattleSkillData_ThrowMonsterB()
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
        if( battleSkillData.skillData.m_iBulletCount <= 0 )
        {
            Debug.LogWarning("設定丟出的怪物數量錯誤：" + battleSkillData.skillData.m_iBulletCount );
            return;
        }
        
        // IDs are walked from the end; entries that fail to parse or have no monster data are
        // logged and skipped, and if none survive nothing is summoned.
        string[] mIds = colliderPack.colliderData.createMonsterIDs.Split(',');
        List<int> newMonsterIDList = new List<int>();
        if (mIds != null && mIds.Length > 0)
        {
            for (int ix = mIds.Length - 1; ix >= 0; ix--)
            {
                int newMonsterId;
                if (false == int.TryParse(mIds[ix], out newMonsterId))
                {
                    if (BaseBattleSkillData._ShowErrLog)
                    {
                        Debug.LogError("怪物 ID 解析失敗：" + mIds[ix]);
                    }
                    continue;
                }

                MonsterDataNode newMonsterNode = DataSingleton<MonsterDataManager>.Inst.GetMonsterDataNode(newMonsterId);
                if (newMonsterNode == null)
                {
                    if (BaseBattleSkillData._ShowErrLog)
                    {
                        Debug.LogError("沒有對應的子怪物ID：" + newMonsterId);
                    }
                    continue;
                }
                newMonsterIDList.Add(newMonsterId);
            }
        }

        if (newMonsterIDList.Count == 0)
        {
            if (BaseBattleSkillData._ShowErrLog)
            {
                Debug.LogError("沒有可產生的怪物ID");
            }
            return;
        }

        // The number of summons comes from the throw points; null slots are skipped, so 3 slots
        // with one null give 2 monsters.
        for (int i = 0; i < colliderPack.colliderData.throwPointInfos1.Length; i++)
        {
            ThrowPointInfo info = colliderPack.colliderData.throwPointInfos1[i];
            if (info == null)
            {
                continue;
            }

            int newMonsterIndex = Random.Range(0, newMonsterIDList.Count);

            NewMonsterControl newMonster = NewMonsterControl.GetPreCreateMonster(battleSkillData.monsterOwner.monsterStatus, newMonsterIDList[newMonsterIndex], true);
            newMonster.CacheTransform.parent = MapUtility.GetMonsterContainTrans(true);

            // Each point's position is taken relative to the collider's transform, and its speed
            // depends on which way the owner faces.
            newMonster.setPosition(info.getPosition(colliderPack.colliderData.CacheTransform), true);
            Vector2 speedXY = info.getSpeedXY(battleSkillData.owner.faceRight);
            newMonster.addVelocity(speedXY);
            // The summoned monster faces the way it is thrown; an x speed of exactly zero counts
            // as facing right.
            newMonster.faceRight = speedXY.x >= 0;
            
            if (!string.IsNullOrEmpty(colliderPack.colliderData.playMonsterBornFx))
            {
                newMonster.playFxBySelfSetting(colliderPack.colliderData.playMonsterBornFx);
            }
        }
    }
}
