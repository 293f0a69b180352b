/*
 * Loads every monster row from the game data table into a list and an ID-keyed map, then answers
 * lookups by ID. An unknown ID gives null for the row and an empty string for the model ID, name
 * and tip.
 */
using System.Collections.Generic;

namespace OBRERIX.CW
{
    public class MonsterDataManager : DataSingleton<MonsterDataManager>
    {
        private List<MonsterDataNode> _monsterNodes;
        private Dictionary<int, MonsterDataNode> _monsterDataMap_id_node;

        /// <summary>
        /// Both collections are recreated before loading, so each init starts from empty.
        /// </summary>
        protected override void onInit()
        {
            _monsterNodes = new List<MonsterDataNode>();
            _monsterDataMap_id_node = new Dictionary<int, MonsterDataNode>();
            LoadFile();
        }

        private void LoadFile()
        {
            GameDataManager.Table monsterTable = GameDataManager.Inst.GetTable<MonsterDataNode>();

            if (monsterTable != null)
            {
                foreach (GameData mdata in monsterTable.Rows.Values)
                {
                    MonsterDataNode monsterRowData = mdata as MonsterDataNode;

                    // When a row is of another type, the error is logged and the loop stops,
                    // keeping only the rows read before it.
                    if (monsterRowData == null)
                    {
                        UnityEngine.Debug.LogError("怪物資料轉型失敗！");
                        break;
                    }

                    //載入到List
                    _monsterNodes.Add(monsterRowData);
                    _monsterDataMap_id_node.Add(mdata.ID, monsterRowData);
                }
            }
        }

        public MonsterDataNode GetMonsterDataNode(int iID)
        {
            if (!_monsterDataMap_id_node.ContainsKey(iID))
            {
                return null;
            }

            return _monsterDataMap_id_node[iID];
        }

        public string GetModelId(int iID)
        {
            if (!_monsterDataMap_id_node.ContainsKey(iID))
            {
                return string.Empty;
            }

            // A null model ID is turned into an empty string, as in GetMonsterName.
            return _monsterDataMap_id_node[iID].m_strModelId != null ? _monsterDataMap_id_node[iID].m_strModelId : string.Empty;
        }

        public string GetMonsterName(int iID)
        {
            if (!_monsterDataMap_id_node.ContainsKey(iID))
            {
                return string.Empty;
            }

            return _monsterDataMap_id_node[iID].m_strName != null ? _monsterDataMap_id_node[iID].m_strName : string.Empty;
        }

        public string GetMonsterTip(int iID)
        {
            // Unlike the two getters above, a null m_strHelp on a known ID is returned as null.
            return _monsterDataMap_id_node.ContainsKey(iID) ? _monsterDataMap_id_node[iID].m_strHelp : string.Empty;
        }
    }
}
