/*
 * Loads per-level character stats from the tab-separated LevelData table, where each row is a
 * level followed by eight-column groups for up to four characters. After loading, ChangeExpValue
 * turns each level's experience into a running total. CheckLevel compares a character's experience
 * against those totals to find the level reached. GetCharacterDataNode maps the ids "C001" to
 * "C004" to the four stat groups of a level.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace OBRERIX.CW
{
    //-------------------------------------//
    public class CharacterDataNode
	{
        //------------------------------------------------------//
        public int m_iExp;
        public int m_iHP;
        public int m_iMP;
        public int m_iAtk;
        public int m_iMAtk;
        public int m_iDef;
        public int m_iMDef;
        public float m_fCritRate;

        //------------------------------------------------------//
        public CharacterDataNode()
        {            
        }
    }

    //-------------------------------------//
    public class LevelDataNode
	{
        //------------------------------------------------------//
        public int m_iLevel;

        public CharacterDataNode m_CharacterDataNode1;
        public CharacterDataNode m_CharacterDataNode2;
        public CharacterDataNode m_CharacterDataNode3;
        public CharacterDataNode m_CharacterDataNode4;

        //------------------------------------------------------//
        public LevelDataNode()
        {            
        }
    }

    //-------------------------------------//
    public class LevelDataManager
	{
        //------------------------------------------------------//
        private List<LevelDataNode> m_LevelDataNodeList;

        //單例模式
        private static readonly LevelDataManager instance = new LevelDataManager();      
        public static LevelDataManager Singleton
        {
            get
            {
                return instance;
            }
        }

        //------------------------------------------------------//
        public LevelDataManager()
        {
            m_LevelDataNodeList = new List<LevelDataNode>();
            LoadFile("Config", "LevelData");
        }

        //------------------------------------------------------//
        private void LoadFile(string bundleFolder, string assetName)
        {
            TextAsset asset = Game.AssetBundle.Load(bundleFolder, assetName + ".txt") as TextAsset;
            if (asset == null)
            {                
                return;                
            }

            string[] content = asset.text.Split("\n"[0]);
            if (content == null) { return; }

            foreach (var line in content)
            {
                if (string.IsNullOrEmpty(line)) { continue; }
                if (line[0] == '#') { continue; }

                try
                {
                    var strArray = line.Split("\t"[0]);
                    LevelDataNode node = new LevelDataNode();
                    node.m_iLevel = int.Parse(strArray[0]);

                    // Each group is exp, HP, MP, attack, magic attack, defence, magic defence and
                    // crit rate, so a full row has 1 + 8 × 4 = 33 columns. A trailing group
                    // shorter than eight columns throws and drops the row.
                    int iIndexStep = 8;
                    int iJobIndex = 0;
                    for( int i=1;i< strArray.Length; i+= iIndexStep )
                    {
                        CharacterDataNode dataNode = new CharacterDataNode();
                        dataNode.m_iExp = int.Parse(strArray[i+0]);
                        dataNode.m_iHP = int.Parse(strArray[i + 1]);
                        dataNode.m_iMP = int.Parse(strArray[i + 2]);
                        dataNode.m_iAtk = int.Parse(strArray[i + 3]);
                        dataNode.m_iMAtk = int.Parse(strArray[i + 4]);
                        dataNode.m_iDef = int.Parse(strArray[i + 5]);
                        dataNode.m_iMDef = int.Parse(strArray[i + 6]);
                        dataNode.m_fCritRate = float.Parse(strArray[i + 7], CultureInfo.InvariantCulture);
                        // Groups past the fourth are parsed but not stored.
                        if( iJobIndex == 0)
                        {
                            node.m_CharacterDataNode1 = dataNode;
                        }
                        else if (iJobIndex == 1)
                        {
                            node.m_CharacterDataNode2 = dataNode;
                        }
                        else if (iJobIndex == 2)
                        {
                            node.m_CharacterDataNode3 = dataNode;
                        }
                        else if (iJobIndex == 3)
                        {
                            node.m_CharacterDataNode4 = dataNode;
                        }
                        iJobIndex++;
                    }
                    m_LevelDataNodeList.Add(node);
                }
                catch (Exception)
                {
                    Debug.LogError("解析 " + assetName + " 時發生錯誤 : " + line);
                }
            }
            // Runs once after every row is in, outside the per-row try, so an exception there
            // leaves the load instead of being logged.
            ChangeExpValue();
        }

        private void ChangeExpValue()
        {
            // Levels are visited in order 2, 3, … up to the row count, so level i-1 already holds
            // its total when it is added to level i. For example, per-level values 100, 150, 200
            // become 100, 250, 450. This needs levels numbered 1 to the row count with all four
            // groups present; a missing previous level or group makes the addition throw.
            for (int i = 1; i <= m_LevelDataNodeList.Count; i++)
            {
                if (i == 1)
                {
                    continue;
                }
                for (int j = 0; j < m_LevelDataNodeList.Count; j++)
                {
                    if (m_LevelDataNodeList[j].m_iLevel == i)
                    {
                        LevelDataNode node = GetLevelDataNode(i - 1);
                        m_LevelDataNodeList[j].m_CharacterDataNode1.m_iExp += node.m_CharacterDataNode1.m_iExp;
                        m_LevelDataNodeList[j].m_CharacterDataNode2.m_iExp += node.m_CharacterDataNode2.m_iExp;
                        m_LevelDataNodeList[j].m_CharacterDataNode3.m_iExp += node.m_CharacterDataNode3.m_iExp;
                        m_LevelDataNodeList[j].m_CharacterDataNode4.m_iExp += node.m_CharacterDataNode4.m_iExp;
                    }
                }
            }
        }
        //------------------------------------------------------//
        public LevelDataNode GetLevelDataNode(int iLevel)
        {
            for (int i = 0; i < m_LevelDataNodeList.Count; i++)
            {
                if (m_LevelDataNodeList[i].m_iLevel == iLevel)
                {
                    return m_LevelDataNodeList[i];
                }
            }
            // Null for a level not in the table; if a level repeats, the first row wins.
            return null;
        }

        public CharacterDataNode GetCharacterDataNode(string strUseID,int iLevel)
        {
            LevelDataNode levelDataNode = GetLevelDataNode(iLevel);
            if (levelDataNode == null)
            {
                Debug.LogError("沒等級資料");
                return null;
            }
            // Only "C001" to "C004" map to groups 1 to 4; any other id returns null without
            // logging.
            if (strUseID.Equals("C001"))
            {
                return levelDataNode.m_CharacterDataNode1;
            }
            else if(strUseID.Equals("C002"))
            {
                return levelDataNode.m_CharacterDataNode2;
            }
            else if (strUseID.Equals("C003"))
            {
                return levelDataNode.m_CharacterDataNode3;
            }
            else if (strUseID.Equals("C004"))
            {
                return levelDataNode.m_CharacterDataNode4;
            }


            return null;
        }

        //------------------------------------------------------//
        public int CheckLevel(string strID, int iLevel, int iExp)
        {
            // The row count is taken as the highest level, so a character at that level stops here
            // whatever its experience.
            if (m_LevelDataNodeList.Count == iLevel)
            {
                return iLevel;
            }
            CharacterDataNode node = GetCharacterDataNode(strID, iLevel);
            // A level's total is the experience needed to leave it. With totals 100, 250, 450 over
            // three levels, CheckLevel("C001", 1, 300) passes 100 and 250 and stops at 3, while
            // 200 stops at 2. An id with no group makes node null, and this comparison throws.
            if (iExp >= node.m_iExp)
            {
                int newLevel = iLevel + 1;
                // Each step recurses one level, so the depth is at most the number of levels above
                // iLevel.
                newLevel = CheckLevel(strID,newLevel,iExp);
                return newLevel;
            }
            else
            {
                return iLevel;
            }
        }
    }
}
