/*
 * Caches the main collider data of a monster skill per monster ID and skill ID, and empties the
 * cache when a battle ends. On a miss it pre-creates the monster and reads the skill's collider.
 * Failures are stored as null, so later calls for the same pair return null from the cache without
 * retrying.
 */
using System.Collections.Generic;
using UnityEngine;

public class GetMonsterSkillColliderDataUtility
{
    static bool _AddedEvent = false;
    static Dictionary<int, Dictionary<int, ColliderData>>
        _ColliderMap_MonsterID_SkillID_Data = new Dictionary<int, Dictionary<int, ColliderData>>();

    static public ColliderData GetSkillColliderData(int monsterID, int skillID)
    {
        // The battle-end handler is attached once, on the first lookup.
        if (!_AddedEvent)
        {
            GameGlobal.OnEndBattleEvent += OnEndBattle;
            _AddedEvent = true;
        }

        if (!_ColliderMap_MonsterID_SkillID_Data.ContainsKey(monsterID))
        {
            _ColliderMap_MonsterID_SkillID_Data.Add(monsterID, new Dictionary<int, ColliderData>());
        }

        if (!_ColliderMap_MonsterID_SkillID_Data[monsterID].ContainsKey(skillID))
        {
            var monsterCtrl = NewMonsterControl.GetPreCreateMonster(null, monsterID, false);
            if (monsterCtrl == null) { Debug.LogError("無法載入怪物 ID：" + monsterID); _ColliderMap_MonsterID_SkillID_Data[monsterID].Add(skillID, null); return null; }

            // The pre-created copy is renamed, run through Start by message, deactivated and
            // flagged to hide its edge marker before its skill data is read.
            monsterCtrl.name += "_ForGetSkillColliderData";
            monsterCtrl.SendMessage("Start");
            monsterCtrl.CacheGameObject.SetActive(false);
            monsterCtrl.hideOutsideCameraTag = true;

            var skill = monsterCtrl.getSkillDataByID(skillID, true);
            if (skill == null)
            {
                Debug.LogError("怪物沒有指定技能！怪物 ID：" + monsterID + ", 技能 ID：" + skillID);
                _ColliderMap_MonsterID_SkillID_Data[monsterID].Add(skillID, null);
                return null;
            }

            _ColliderMap_MonsterID_SkillID_Data[monsterID].Add(skillID, skill.mainColliderPack.colliderData);
            return skill.mainColliderPack.colliderData;
        }

        return _ColliderMap_MonsterID_SkillID_Data[monsterID][skillID];
    }

    static void OnEndBattle(bool win)
    {
        _ColliderMap_MonsterID_SkillID_Data.Clear();
    }
}
