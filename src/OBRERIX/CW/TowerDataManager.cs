/*
 * Loads a six-column tab-separated tower table into TowerDataNode records once, when the shared
 * instance is created. Rows are kept in file order in a public list, and GetTowerDataNode searches
 * it by ID. Each row maps a tower entry to a stage, a monster point ID, a boss-room value and a
 * move target.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace OBRERIX.CW
{
    // TowerData
    public class TowerDataNode
    {
        public int m_iID;
        public int m_iStageID;
        /// <summary>
        /// String fields start empty, so they are never null.
        /// </summary>
        public string m_strMonsterPointID = string.Empty;
        public int m_iBossRoom;
        public string m_strMovePlaceID = string.Empty;
        public int m_iMovePortalID;
    }

    // TowerData
    public class TowerDataManager
    {
        public TowerDataManager()
        {
            // Created before LoadFile, which appends to it.
            m_TowerDataNodeList = new List<TowerDataNode>();

            // 載入TowerData並解析
            LoadFile("Config", "TowerData");
        }

        private static readonly TowerDataManager instance = new TowerDataManager();
        public static TowerDataManager Singleton
        {
            get
            {
                return instance;
            }
        }

        // Tower清單
        public List<TowerDataNode> m_TowerDataNodeList;

        // 讀取並解析檔案
        private void LoadFile(string bundleFolder, string assetName)
        {
            // 取得 file
            TextAsset ta
                = Game.AssetBundle.Load(bundleFolder, assetName + ".txt") as TextAsset;
            // With no asset, the list stays empty and every lookup returns null.
            if (ta == null) return;

            // 解析 row
            string[] lines = ta.text.Split("\n"[0]);
            if (lines == null) return;

            foreach (string line in lines)
            {
                if (string.IsNullOrEmpty(line)) continue;
                // comment use #
                if (line[0] == '#') continue;

                // A bad number or a missing column throws, logs the line and skips only that row.
                try
                {
                    // 解析 col
                    string[] cols = line.Split("\t"[0]);

                    // ID, StageID, MonsterPointID, BossRoom, MovePlaceID, MovePortalID
                    TowerDataNode aTowerDataNode = new TowerDataNode();
                    // Columns 0, 1, 3 and 5 must be integers. Columns 2 and 4 are copied as raw
                    // text.
                    aTowerDataNode.m_iID = int.Parse(cols[0]);
                    aTowerDataNode.m_iStageID = int.Parse(cols[1]);
                    aTowerDataNode.m_strMonsterPointID = cols[2];
                    aTowerDataNode.m_iBossRoom = int.Parse(cols[3]);
                    aTowerDataNode.m_strMovePlaceID = cols[4];
                    aTowerDataNode.m_iMovePortalID = int.Parse(cols[5]);

                    // Added only after all six fields parse, so failing rows leave nothing behind.
                    m_TowerDataNodeList.Add(aTowerDataNode);
                }
                catch (Exception)
                {
                    Debug.LogError("解析 " + assetName + " 時發生錯誤 : " + line);
                }
            }
        }

        /// <summary>
        /// Returns the first node with the ID in file order, or null.
        /// </summary>
        public TowerDataNode GetTowerDataNode(int iID)
        {
            for (int i = 0; i < m_TowerDataNodeList.Count; ++i)
            {
                if (m_TowerDataNodeList[i].m_iID == iID)
                {
                    return m_TowerDataNodeList[i];
                }
            }

            return null;
        }




    }
}
