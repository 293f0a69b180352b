/*
 * Loads two tab-separated config tables, mall items and monster groups, into in-memory lists when
 * each manager's static Singleton is initialized. Each constructor reads its text asset line by
 * line, skipping empty lines and lines starting with '#', and parses the fields into node objects.
 * A line that fails to parse is logged and dropped while the rest continue. Monster groups carry
 * reward boxes with running-total rates and a variable-length list of bouts, and are found by id
 * through a linear search.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace OBRERIX.CW
{
    public class MallDataNode
    {
        /// <summary>
        /// 物品ID
        /// </summary>
        public int m_iID;
        /// <summary>
        /// 購買金額
        /// </summary>
        public int m_iBuyMoney;
        /// <summary>
        /// 數量
        /// </summary>
        public int m_iAmount;
    }
    public class MallDataManager
    {
        //商城物品列表
        public List<MallDataNode> m_MallDataNodeList;

        /// <summary>
        /// The list is created before LoadFile, so a missing asset or bad lines still leave an
        /// empty, usable list.
        /// </summary>
        public MallDataManager()
        {
            m_MallDataNodeList = new List<MallDataNode>();
            LoadFile("Config", "MallData");
        }
        private static readonly MallDataManager instance = new MallDataManager();
        public static MallDataManager Singleton { get { return instance; } }

        void LoadFile(string bundleFolder, string assetName)
        {
            // A missing asset leaves the list empty without any error.
            TextAsset oSetAsset = Game.AssetBundle.Load(bundleFolder, assetName + ".txt") as TextAsset;
            if (oSetAsset == null)
                return;

            // Lines are split on '\n' only. A trailing '\r' does not break the int fields, because
            // int.Parse accepts surrounding whitespace.
            string[] sLineInfo = oSetAsset.text.Split('\n');
            if( sLineInfo == null )
                return ;
            //开始读取 
            string[] sData;
            foreach (string sLine in sLineInfo)
            {
                if (string.IsNullOrEmpty(sLine))
                    continue;
                // Comment lines are recognised by their first character only, so a '#' after
                // leading spaces is parsed as data.
                if (sLine[0] == '#')
                    continue;
                try
                {
                    // Columns are id, price and amount. Extra columns are ignored, and fewer than
                    // three throw and land in the catch.
                    sData = sLine.Split('\t');
                    MallDataNode Data = new MallDataNode();
                    Data.m_iID = int.Parse(sData[0]);
                    Data.m_iBuyMoney = int.Parse(sData[1]);
                    Data.m_iAmount = int.Parse(sData[2]);

                    m_MallDataNodeList.Add(Data);
                }
                catch (System.Exception)
                {
                    // The node is added only after all three fields parse, so a bad line adds
                    // nothing.
                    Debug.LogError("解析 " + assetName + " 時發生錯誤 : " + sLine);
                }
            }
        }
    }

    /// <summary>
    /// 回合怪物資料
    /// </summary>
    public class BoutDataNode
    {
        public string m_strMonstrID;
        public string m_strMonsterAmount;
        public float m_fProduceTime;
    }
    /// <summary>
    /// 寶箱怪物資料
    /// </summary>
    public class RewardBoxNode
    {
        /// <summary>
        /// 寶箱ID
        /// </summary>
        public int m_iRewardBoxID;
        /// <summary>
        /// 寶箱機率
        /// </summary>
        public float m_fRewardBoxRate;
    }
    /// <summary>
    /// 怪物群組資料
    /// </summary>
    public class MobGroupDataNode
    {
        /// <summary>
        /// ID
        /// </summary>
        public int m_iID;
        /// <summary>
        /// 機率
        /// </summary>
        public float m_fRate;
        /// <summary>
        /// 寶箱表
        /// </summary>
        public List<RewardBoxNode> m_RewardBoxNodeList;
        /// <summary>
        /// 回合表
        /// </summary>
        public List<BoutDataNode> m_BoutDataNodeList;
        public MobGroupDataNode()
        {
            m_RewardBoxNodeList = new List<RewardBoxNode>();
            m_BoutDataNodeList = new List<BoutDataNode>();
        }
    }

    public class MobGroupDataManager
    {
        /// <summary>
        /// 固定
        /// </summary>
        public const int BOX_MONSTER_GROUP_ID__MONSTER_POINT = 1;
        /// <summary>
        /// 互動
        /// </summary>
        public const int BOX_MONSTER_GROUP_ID__INTERACTIVE = 2;
        List<MobGroupDataNode> m_MobGroupDataNodeList;

        public MobGroupDataManager()
        {
            m_MobGroupDataNodeList = new List<MobGroupDataNode>();
            LoadFile("Config", "MobGroupData");
        }
        private static readonly MobGroupDataManager instance = new MobGroupDataManager();
        public static MobGroupDataManager Singleton { get { return instance; } }

        void LoadFile(string bundleFolder, string assetName)
        {
            TextAsset oSetAsset = ResourceManager.LoadConstData(assetName);

            // A missing asset leaves no groups, so lookups then return null and 0.
            if (oSetAsset == null)
                return;

            string[] sLineInfo = oSetAsset.text.Split('\n');
            if (sLineInfo == null)
                return;
            //开始读取 
            string[] sData;
            foreach (string sLine in sLineInfo)
            {
                if (string.IsNullOrEmpty(sLine))
                    continue;
                if (sLine[0] == '#')
                    continue;
                try
                {
                    sData = sLine.Split('\t');
                    MobGroupDataNode Data = new MobGroupDataNode();
                    Data.m_iID = int.Parse(sData[0]);
                    // Rates are parsed with the invariant culture, so the table uses '.' as the
                    // decimal separator whatever the device locale.
                    Data.m_fRate = float.Parse(sData[1], CultureInfo.InvariantCulture);
                    //回合寶箱
                    List<int> iBoxIDList = new List<int>();
                    List<float> fBoxRateList = new List<float>();
                    iBoxIDList.Add(int.Parse(sData[2]));
                    fBoxRateList.Add(float.Parse(sData[3], CultureInfo.InvariantCulture));

                    iBoxIDList.Add(int.Parse(sData[4]));
                    // Box rates are stored as running totals. For box rates 0.2, 0.3 and 0.1 in
                    // columns 3, 5 and 7, the stored rates are 0.2, 0.5 and 0.6.
                    fBoxRateList.Add(float.Parse(sData[5], CultureInfo.InvariantCulture) + float.Parse(sData[3], CultureInfo.InvariantCulture));

                    iBoxIDList.Add(int.Parse(sData[6]));
                    fBoxRateList.Add(float.Parse(sData[7], CultureInfo.InvariantCulture) + float.Parse(sData[5], CultureInfo.InvariantCulture) + float.Parse(sData[3], CultureInfo.InvariantCulture));

                    for (int i = 0; i < iBoxIDList.Count; i++)
                    {
                        RewardBoxNode oRewardBox = new RewardBoxNode();
                        oRewardBox.m_iRewardBoxID = iBoxIDList[i];
                        oRewardBox.m_fRewardBoxRate = fBoxRateList[i];
                        Data.m_RewardBoxNodeList.Add(oRewardBox);
                    }

                    // From column 8 on, each bout takes three columns: monster id, produce time
                    // and monster amount. A bout whose id column is empty is skipped. An
                    // incomplete final group puts sData[i+1] or sData[i+2] out of range, which
                    // drops the whole line in the catch.
                    for (int i = 8; i < sData.Length; i += 3)
                    {
                        if (sData[i].Length < 1)
                            continue;
                        BoutDataNode oBoutData = new BoutDataNode();
                        oBoutData.m_strMonstrID = sData[i];
                        oBoutData.m_fProduceTime = float.Parse(sData[i + 1], CultureInfo.InvariantCulture);
                        // The amount is kept as raw text, not parsed.
                        oBoutData.m_strMonsterAmount = sData[i + 2];
                        Data.m_BoutDataNodeList.Add(oBoutData);
                    }

                    // Added only after every field has parsed, so a failing line leaves no partial
                    // group.
                    m_MobGroupDataNodeList.Add(Data);
                }
                catch (System.Exception)
                {
                    Debug.LogError("解析 " + assetName + " 時發生錯誤 : " + sLine);
                }
            }
        }

        /// <summary>
        /// 取得群組資料
        /// </summary>
        /// <param name="iID"></param>
        /// <returns></returns>
        public MobGroupDataNode GetMobGroupDataNode(int iID)
        {
            // Linear scan. With duplicate ids the first loaded row wins, and an unknown id returns
            // null.
            for (int i = 0; i < m_MobGroupDataNodeList.Count; i++)
            {
                if (m_MobGroupDataNodeList[i].m_iID == iID)
                {
                    return m_MobGroupDataNodeList[i];
                }
            }
            return null;
        }

        public float GetMonsterRate(int iID)
        {
            for (int i = 0; i < m_MobGroupDataNodeList.Count; i++)
            {
                if (m_MobGroupDataNodeList[i].m_iID == iID)
                {
                    return m_MobGroupDataNodeList[i].m_fRate;
                }
            }
            // An unknown id yields a rate of 0 rather than an error.
            return 0f;
        }
    }
}
