/*
 * Reads a tab-separated table of point IDs, each followed by a cell of parenthesized groups. The
 * shared instance parses it once when created. Each row becomes a TestMonsterPointNode holding its
 * groups as strings in file order. GetTestMonsterPointNode returns the first node with a given ID,
 * or null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace OBRERIX.CW
{
    // TestMonsterPoint
    public class TestMonsterPointNode
    {
        public int m_iPointID;
        /// <summary>
        /// One raw string per parenthesized group. The contents are not parsed further here.
        /// </summary>
        public List<string> m_PointDataList;

        public TestMonsterPointNode()
        {
            m_PointDataList = new List<string>();
        }
    }

    // TestMonsterPoint
    public class TestMonsterPointManager
    {
        public TestMonsterPointManager()
        {
            m_TestMonsterPointNodeList = new List<TestMonsterPointNode>();

            // 載入TestMonsterPoint並解析
            LoadFile("Config", "TestMonsterPoint");
        }

        private static readonly TestMonsterPointManager instance = new TestMonsterPointManager();
        public static TestMonsterPointManager Singleton
        {
            get
            {
                return instance;
            }
        }

        // TestMonsterPoint清單
        private List<TestMonsterPointNode> m_TestMonsterPointNodeList;

        // 讀取並解析檔案
        private void LoadFile(string bundleFolder, string assetName)
        {
            // 取得 file
            TextAsset ta
                = Game.AssetBundle.Load(bundleFolder, assetName + ".txt") as TextAsset;
            if (ta == null) return;

            // 解析 row
            string[] lines = ta.text.Split("\n"[0]);
            if (lines == null) return;

            foreach (string line in lines)
            {
                if (string.IsNullOrEmpty(line)) continue;
                // comment use #
                if (line[0] == '#') continue;

                // A row is added only after every step succeeds. Any parse or index failure logs
                // the line and adds nothing.
                try
                {
                    // 解析 col
                    string[] cols = line.TrimEnd('\r').Split("\t"[0]);
                    // PointID, PointData

                    // 新增一個TestMonsterPointNode
                    TestMonsterPointNode node = new TestMonsterPointNode();
                    node.m_iPointID = int.Parse(cols[0]);


                    // For example, "(1,2)(3,4)" becomes "(1,2*3,4)". Cutting the first and last
                    // characters gives "1,2*3,4", which splits into "1,2" and "3,4". A cell
                    // shorter than two characters makes Substring throw, and the catch drops the
                    // row.
                    string tempPosData = cols[1].Replace(")(", "*");
                    // 去頭去尾
                    tempPosData = tempPosData.Substring(1, tempPosData.Length - 2);
                    string[] tempAry = tempPosData.Split("*"[0]);

                    for(int i=0; i<tempAry.Length; ++i)
                    {
                        node.m_PointDataList.Add(tempAry[i]);
                    }

                    // Duplicate IDs are all stored, but lookups only ever return the first one.
                    m_TestMonsterPointNodeList.Add(node);
                }
                catch (Exception)
                {
                    Debug.LogError("解析 " + assetName + " 時發生錯誤 : " + line);
                }
            }
        }

        /// <summary>
        /// Linear search in file order. Returns null when no node has the ID or the asset was
        /// missing.
        /// </summary>
        public TestMonsterPointNode GetTestMonsterPointNode(int iPointID)
        {
            for (int i = 0; i < m_TestMonsterPointNodeList.Count; ++i)
            {
                if (m_TestMonsterPointNodeList[i].m_iPointID == iPointID)
                {
                    return m_TestMonsterPointNodeList[i];
                }
            }

            return null;
        }

    }
}
