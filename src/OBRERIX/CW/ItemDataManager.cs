/*
 * Holds two table loaders that read tab-separated text from the Config asset bundle when their
 * singletons are built. LearnDataManager sorts rows into four lists chosen by a job number,
 * merging rows with the same group id into one LearGroupNode whose LearnDataNode entries come from
 * the individual rows. ItemDataManager parses 24-column item rows into a dictionary by id, with
 * comma-separated special values and places. In both, a row that fails to parse is logged and
 * dropped, and lookups answer null or an empty string for ids they do not hold.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace OBRERIX.CW
{
    //-------------------------------------//
    public class ItemDataNode
	{
        //------------------------------------------------------//
        public int m_iID;
        public string m_strName;
        public int m_iItemType;
        public string m_strIConID;
        public int m_iLevel;
        public string m_strJob;
        public int m_iSale;
        public int m_iBuyMoney;
        public int m_iSaleMoney;
        public int m_iStackAmount;
        public int m_iUseTime;
        public int m_iUseType;
        public int m_iHp;
        public int m_iMp;
        public int m_iAtk;
        public int m_iMAtk;
        public int m_iDef;
        public int m_iMDef;
        public float m_fCrit;
        public int m_iSkillID;
        public int m_iSpecial;
        /// <summary>
        /// Filled from the comma-separated column 21; stays empty when that column is blank.
        /// </summary>
        public List<int> m_SpecialValueList;
        public string m_strTip;
        /// <summary>
        /// Filled from column 23 the same way, with one entry per non-empty comma piece.
        /// </summary>
        public List<string> m_strPlaceList;

        //------------------------------------------------------//
        public ItemDataNode()
        {
            m_strPlaceList = new List<string>();
            m_SpecialValueList = new List<int>();
        }
    }

    //-------------------------------------//
    public class LearGroupNode
    {
        public int m_iSkillID;
        public string m_strName;
        public int m_iInputType;
        /// <summary>
        /// One entry per table row sharing this group's id and job list, in file order.
        /// </summary>
        public List<LearnDataNode> m_LearnDataNodeList;

        //------------------------------------------------------//
        public LearGroupNode()
        {
            m_LearnDataNodeList = new List<LearnDataNode>();
        }
    }

    //-------------------------------------//
    public class LearnDataNode
    {
        public int m_iSkillLevel;
        public int m_iLearnLevel;
        public string m_strFrontSkill;
        public string m_strFrontSkillLv;
        public int m_iPoint;
        public int m_iMoney;

        //------------------------------------------------------//
        public LearnDataNode()
        {            
        }        
    }

    //-------------------------------------//
    public class LearnDataManager
    {
        //------------------------------------------------------//
        private List<LearGroupNode> m_LearnList1;
        private List<LearGroupNode> m_LearnList2;
        private List<LearGroupNode> m_LearnList3;
        /// <summary>
        /// Lists for job numbers 1 to 4, in order; only CheckLearGroupNode adds to them.
        /// </summary>
        private List<LearGroupNode> m_LearnList4;

        //單例模式
        private static readonly LearnDataManager instance = new LearnDataManager();
        public static LearnDataManager Singleton
        {
            get
            {
                return instance;
            }
        }

        //------------------------------------------------------//
        public LearnDataManager()
        {
            m_LearnList1 = new List<LearGroupNode>();
            m_LearnList2 = new List<LearGroupNode>();
            m_LearnList3 = new List<LearGroupNode>();
            m_LearnList4 = new List<LearGroupNode>();
            LoadFile("Config", "LearnData");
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
                    //職業 | 技能名稱 | 技能等級 | 顯示等級 | 類型 | 等級 | 屬性 | 前置條件 | 所需SP | 金幣數
                    var strArray            = line.Split("\t"[0]);
                    LearnDataNode node      = new LearnDataNode();
                    // Column 0 gives the group id and column 3 picks the job list, so one group is
                    // shared by every row with the same pair. The group exists from this point on,
                    // even if a later column fails to parse.
                    LearGroupNode nodeGroup = CheckLearGroupNode(int.Parse(strArray[0]), int.Parse(strArray[3]));
                    // Name and input type are rewritten by each row of the group, so the last row
                    // read decides them.
                    nodeGroup.m_strName     = Game.StringData.GetString(13, int.Parse(strArray[1]));
                    nodeGroup.m_iInputType  = int.Parse(strArray[4]);
                    node.m_iSkillLevel      = int.Parse(strArray[2]);
                    node.m_iLearnLevel      = int.Parse(strArray[5]);
                    // Columns 6 and 7 are kept as raw strings with no parsing.
                    node.m_strFrontSkill    = strArray[6];
                    node.m_strFrontSkillLv  = strArray[7];
                    node.m_iPoint           = int.Parse(strArray[8]);
                    // Column 9 is the last one read; lines here keep any trailing '\r', which
                    // int.Parse accepts as trailing white space.
                    node.m_iMoney           = int.Parse(strArray[9]);
                    nodeGroup.m_LearnDataNodeList.Add(node);
                }
                catch (Exception)
                {
                    Debug.LogError("解析 " + assetName + " 時發生錯誤 : " + line);
                }
            }
        }

        private LearGroupNode CheckLearGroupNode(int iID, int iJob)
        {
            List<LearGroupNode> learGroupNodeList =null;

            // Job numbers 1 to 4 pick a list. Any other value leaves it null, so the Count below
            // throws, and LoadFile's catch logs the row and drops it.
            if ( iJob == 1 )
            {
                learGroupNodeList = m_LearnList1;
            }
            else if (iJob == 2)
            {
                learGroupNodeList = m_LearnList2;
            }
            else if (iJob == 3)
            {
                learGroupNodeList = m_LearnList3;
            }
            else if (iJob == 4)
            {
                learGroupNodeList = m_LearnList4;
            }

            for (int i=0;i< learGroupNodeList.Count; i++)
            {
                if(learGroupNodeList[i].m_iSkillID == iID)
                {
                    return learGroupNodeList[i];
                }
            }

            // With no match, a new group with this id is appended, so the first row of a group
            // creates it.
            LearGroupNode node = new LearGroupNode();
            node.m_iSkillID = iID;
            learGroupNodeList.Add(node);
            return node;
        }

        public List<LearGroupNode> GetLearGroupList(int iJob)
        {
            // Returns the stored list itself; any job outside 1 to 4 gives null.
            if( iJob == 1 )
            {
                return m_LearnList1;
            }
            else if( iJob == 2 )
            {
                return m_LearnList2;
            }
            else if (iJob == 3)
            {
                return m_LearnList3;
            }
            else if (iJob == 4)
            {
                return m_LearnList4;
            }
            return null;
        }
        public List<LearGroupNode> GetLearGroupList(string strID)
        {
            // "C001" to "C004" select lists 1 to 4, the same lists as job numbers 1 to 4; a null
            // strID throws.
            if (strID.Equals("C001") )
            {
                return m_LearnList1;
            }
            else if (strID.Equals("C002"))
            {
                return m_LearnList2;
            }
            else if (strID.Equals("C003"))
            {
                return m_LearnList3;
            }
            else if (strID.Equals("C004"))
            {
                return m_LearnList4;
            }
            return null;
        }

        public LearGroupNode GetLearGroupNode(int iJob,int iID)
        {
            List<LearGroupNode> learGroupNodeList = null;

            // Unlike GetLearGroupList, a job outside 1 to 4 does not return null. The list stays
            // null and the loop throws, so callers must pass 1 to 4.
            if (iJob == 1)
            {
                learGroupNodeList = m_LearnList1;
            }
            else if (iJob == 2)
            {
                learGroupNodeList = m_LearnList2;
            }
            else if (iJob == 3)
            {
                learGroupNodeList = m_LearnList3;
            }
            else if (iJob == 4)
            {
                learGroupNodeList = m_LearnList4;
            }

            for (int i = 0; i < learGroupNodeList.Count; i++)
            {
                if (learGroupNodeList[i].m_iSkillID == iID)
                {
                    return learGroupNodeList[i];
                }
            }
            return null;
        }
        public LearGroupNode GetLearGroupNode(string strID, int iID)
        {
            List<LearGroupNode> learGroupNodeList = null;

            // Same mapping as GetLearGroupList(string). An id other than "C001" to "C004" leaves
            // the list null and the loop throws; an unknown skill id gives null.
            if (strID.Equals("C001"))
            {
                learGroupNodeList = m_LearnList1;
            }
            else if (strID.Equals("C002"))
            {
                learGroupNodeList = m_LearnList2;
            }
            else if (strID.Equals("C003"))
            {
                learGroupNodeList = m_LearnList3;
            }
            else if (strID.Equals("C004"))
            {
                learGroupNodeList = m_LearnList4;
            }

            for (int i = 0; i < learGroupNodeList.Count; i++)
            {
                if (learGroupNodeList[i].m_iSkillID == iID)
                {
                    return learGroupNodeList[i];
                }
            }
            return null;
        }
    }

    //-------------------------------------//
    public class ItemDataManager
    {
        //------------------------------------------------------//
        private Dictionary<int, ItemDataNode> m_ItemDataDict;

        //單例模式
        private static readonly ItemDataManager instance = new ItemDataManager();
        public static ItemDataManager Singleton
        {
            get
            {
                return instance;
            }
        }

        //------------------------------------------------------//
        public ItemDataManager()
        {
            m_ItemDataDict = new Dictionary<int, ItemDataNode>();
            // Loading in the constructor fills the static instance on first use of the type; a
            // missing asset leaves the dictionary empty, so every lookup misses.
            LoadFile("Config", "ItemData");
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
            foreach (var line in content)
            {
                if (string.IsNullOrEmpty(line)) { continue; }
                if (line[0] == '#') { continue; }

                try
                {
                    //編號 | 名稱 | 類型 | 圖號 | 等級 | 職業 | 可賣 | 買價 | 賣價 | 堆疊數 | 使用時間 | 使用類型 | HP | MP | 物攻 | 魔攻 | 物防 | 魔防 | 爆擊率 | 技能 | 特殊 | 特殊值 | 說明 | 取得地點
                    var strArray = line.TrimEnd('\r').Split("\t"[0]);
                    ItemDataNode node = new ItemDataNode();
                    node.m_iID = int.Parse(strArray[0]);
                    node.m_strName = strArray[1];
                    node.m_iItemType = int.Parse(strArray[2]);
                    node.m_strIConID = strArray[3];
                    node.m_iLevel = int.Parse(strArray[4]);
                    // The icon and job columns are kept as raw strings.
                    node.m_strJob = strArray[5];
                    node.m_iSale = int.Parse(strArray[6]);
                    node.m_iBuyMoney = int.Parse(strArray[7]);
                    node.m_iSaleMoney = int.Parse(strArray[8]);
                    node.m_iStackAmount = int.Parse(strArray[9]);
                    node.m_iUseTime = int.Parse(strArray[10]);
                    node.m_iUseType = int.Parse(strArray[11]);
                    node.m_iHp = int.Parse(strArray[12]);
                    node.m_iMp = int.Parse(strArray[13]);
                    node.m_iAtk = int.Parse(strArray[14]);
                    node.m_iMAtk = int.Parse(strArray[15]);
                    node.m_iDef = int.Parse(strArray[16]);
                    node.m_iMDef = int.Parse(strArray[17]);
                    // Invariant culture makes "0.05" parse the same on every device locale.
                    node.m_fCrit = float.Parse(strArray[18], CultureInfo.InvariantCulture);
                    node.m_iSkillID = int.Parse(strArray[19]);
                    node.m_iSpecial = int.Parse(strArray[20]);
                    // Empty pieces are skipped, so "3,,5" gives 3 and 5 and an empty column gives
                    // an empty list. A non-numeric piece fails the whole row.
                    foreach (var value in strArray[21].Split(','))
                    {
                        if (value.Length > 0) { node.m_SpecialValueList.Add(int.Parse(value)); }
                    }
                    node.m_strTip = strArray[22];
                    foreach (var place in strArray[23].Split(','))
                    {
                        if (place.Length > 0) { node.m_strPlaceList.Add(place); }
                    }
                    // Indexer assignment lets a later row with the same id replace an earlier one
                    // instead of throwing.
                    m_ItemDataDict[node.m_iID] = node;
                }
                catch (Exception)
                {
                    Debug.LogError("解析 " + assetName + " 時發生錯誤 : " + line);
                }
            }
        }

        /// <summary>
        /// Null when the item is not in the table.
        /// </summary>
        public ItemDataNode GetItemDataNode(int iID)
        {
            ItemDataNode node;
            // TryGetValue sets node to null when the id is absent, and that null is what is
            // returned.
            m_ItemDataDict.TryGetValue(iID, out node);
            return node;
        }

        public string GetItemName(int iID)
        {
            ItemDataNode node = GetItemDataNode(iID);
            // A missing id gives an empty name rather than null.
            return node == null ? string.Empty : node.m_strName;
        }

        /// <summary>
        /// Item 0 stands for no item: an empty name, quietly.
        /// </summary>
        public string GetIconName(int iID)
        {
            ItemDataNode node = GetItemDataNode(iID);
            return node == null ? string.Empty : node.m_strIConID;
        }

        public List<string> GetItemPlace(int iID)
        {
            ItemDataNode node = GetItemDataNode(iID);
            // The node's own list is returned, so changes made by the caller alter the stored item
            // data.
            return node == null ? null : node.m_strPlaceList;
        }
    }
}
