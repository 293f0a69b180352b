/*
 * Summons monsters from a skill's collider event: m_iBulletCount times it picks a random ID from
 * the collider's comma-separated createMonsterIDs, takes a pre-created monster for the owning
 * monster and parents it to the monster container. The start position comes from
 * _GetRandomCreatePos. With generalBool1 set, the x is then shifted so the monster doesn't stand
 * on another live monster; otherwise it gets a random launch velocity instead. The animation side
 * plays animation 0 and ends the skill when it finishes or is cancelled.
 */
using OBRERIX.CW;
using System.Collections.Generic;
using UnityEngine;

public class BattleSkillData_ThrowMonster : BaseBattleSkillData
{	
    public BattleSkillData_ThrowMonster()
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
        
        // IDs are walked from the end, so the list comes out reversed; it only feeds a random
        // pick. Entries that fail to parse or have no monster data are logged and skipped, and
        // repeated IDs stay in the list, which raises their odds. Example: "101,x,102" gives [102,
        // 101] with "x" logged.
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

        // When every entry was rejected nothing is summoned, even though the count itself was
        // valid.
        if (newMonsterIDList.Count == 0)
        {
            if (BaseBattleSkillData._ShowErrLog)
            {
                Debug.LogError("沒有可產生的怪物ID");
            }
            return;
        }

        for( int i = 0; i < battleSkillData.skillData.m_iBulletCount; i++ )
        {
            // Each summon picks on its own, so the same ID can come up several times in one cast.
            int newMonsterIndex = Random.Range(0, newMonsterIDList.Count);

            NewMonsterControl newMonster = NewMonsterControl.GetPreCreateMonster(battleSkillData.monsterOwner.monsterStatus, newMonsterIDList[newMonsterIndex],true);
            newMonster.CacheTransform.parent = MapUtility.GetMonsterContainTrans(true);



            Vector3 pos = _GetRandomCreatePos(colliderPack, colliderPack.colliderData.createPosType);

            // Spacing mode: generalFloat1 is the half-width each live monster blocks, and monsters
            // more than 2 units away vertically are ignored.
            if (colliderPack.colliderData.generalBool1)
            {
                // 保證召喚出來的怪不會重疊
                List<NewMonsterControl> monsters = MapUtility.GetAllMonster(true);
                
                bool right = true;
                float tmpPosX = pos.x;
                Rect colliderRect = ColliderUtility.GetColliderRect(colliderPack.collider);
                Vector3 monsterPos = Vector3.zero;

                // The search first walks right from the start x. Once it passes the right edge of
                // the collider rectangle, it restarts from the start x walking left. Passing the
                // left edge, or using up all 200 steps, leaves pos.x at its start value.
                for (int r = 0; r < 200; ++r)
                {
                    if (right)
                    {
                        // 從左往右走：找是否有沒有站人的位置
                        if (tmpPosX > colliderRect.xMax)
                        {
                            // 還是找不到的話就回到原位置，往左找
                            tmpPosX = pos.x;
                            right = false;
                            continue;
                        }

                        bool breakOut = false;
                        for (int j = 0; j < monsters.Count; j++)
                        {
                            NewMonsterControl item = monsters[j];

                            // The monster being placed is skipped so it cannot block its own spot.
                            if (item == newMonster)
                            {
                                continue;
                            }

                            if (item.isDead)
                            {
                                continue;
                            }

                            monsterPos = item.CacheTransform.position;

                            if (pos.y > monsterPos.y + 2 || pos.y < monsterPos.y - 2)
                            {
                                continue;
                            }

                            // Example: start x 5, generalFloat1 1 and a monster at 5.3: 5 lies
                            // inside (4.3, 6.3), so tmpPosX jumps to 6.31 and the scan repeats; if
                            // nothing else overlaps there, pos.x becomes 6.31.
                            if (tmpPosX > monsterPos.x - colliderPack.colliderData.generalFloat1 && tmpPosX < monsterPos.x + colliderPack.colliderData.generalFloat1)
                            {
                                tmpPosX = monsterPos.x + colliderPack.colliderData.generalFloat1 + 0.01f;
                                breakOut = true;
                                break;
                            }
                        }

                        // After a jump the new x is checked again against every monster, since it
                        // may land inside another one.
                        if (breakOut)
                        {
                            continue;
                        }

                        pos.x = tmpPosX;
                        break;
                    }
                    else
                    {
                        // 從右往左走：找是否有沒有站人的位置
                        if (tmpPosX < colliderRect.xMin)
                        {
                            break;
                        }

                        bool breakOut = false;
                        for (int j = 0; j < monsters.Count; j++)
                        {
                            NewMonsterControl item = monsters[j];

                            if (item == newMonster)
                            {
                                continue;
                            }

                            if (item.isDead)
                            {
                                continue;
                            }

                            monsterPos = item.CacheTransform.position;

                            if (pos.y > monsterPos.y + 2 || pos.y < monsterPos.y - 2)
                            {
                                continue;
                            }

                            if (tmpPosX > monsterPos.x - colliderPack.colliderData.generalFloat1 && tmpPosX < monsterPos.x + colliderPack.colliderData.generalFloat1)
                            {
                                tmpPosX = monsterPos.x - colliderPack.colliderData.generalFloat1 - 0.01f;
                                breakOut = true;
                                break;
                            }
                        }

                        if (breakOut)
                        {
                            continue;
                        }

                        pos.x = tmpPosX;
                        break;
                    }
                }
            }
            else
            {
                // Each axis is drawn separately between minMonsterSpeed and maxMonsterSpeed. x is
                // mirrored when the owner faces left, and the result is added to the monster's
                // velocity rather than replacing it.
                Vector2 speedXY = new Vector2(Random.Range(colliderPack.colliderData.minMonsterSpeed.x, colliderPack.colliderData.maxMonsterSpeed.x),
                Random.Range(colliderPack.colliderData.minMonsterSpeed.y, colliderPack.colliderData.maxMonsterSpeed.y));

                if ( battleSkillData.owner.faceRight == false )
                {
                    speedXY.x = speedXY.x * -1f;
                }

                newMonster.addVelocity(speedXY);
            }

            
            // Applied in both modes; in spacing mode the monster is only placed and gets no launch
            // velocity here.
            newMonster.setPosition( pos, true);

            // The born effect is optional; an empty or null name plays nothing.
            if (!string.IsNullOrEmpty(colliderPack.colliderData.playMonsterBornFx))
            {
                newMonster.playFxBySelfSetting(colliderPack.colliderData.playMonsterBornFx);
            }
        }
    }
}
