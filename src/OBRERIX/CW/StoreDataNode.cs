/*
 * Loads shop contents from the tab-separated Config/StoreData text asset into store groups kept by
 * a singleton. Each row names a store, its currency type, a page 0 to 2, an item and its unlock
 * level. Rows for the same store merge into one group through a get-or-create lookup, so items
 * collect on their page lists in file order. GetStoreGroupNode only finds groups and returns null
 * for unknown IDs.
 */
using System.Collections.Generic;
using System;

namespace OBRERIX.CW
{
    /// <summary>
    /// 商店內道具節點
    /// </summary>
    public class StoreItemNode
    {
        /// <summary>
        /// 道具ID
        /// </summary>
        public int m_iItemID;

        /// <summary>
        /// 開放等級
        /// </summary>
        public int m_iOpenLv;
    }

    /// <summary>
    /// 商店群組節點
    /// </summary>
    public class StoreGroupNode
    {
        /// <summary>
        /// 商店ID
        /// </summary>
        public int m_iStoreID;

        /// <summary>
        /// 貨幣類型
        /// </summary>
        public int m_iStoreType;

        /// <summary>
        /// 商品列表頁
        /// </summary>
        public List<StoreItemNode> m_PageDataList1;

        /// <summary>
        /// 商品列表頁
        /// </summary>
        public List<StoreItemNode> m_PageDataList2;

        /// <summary>
        /// 商品列表頁
        /// </summary>
        public List<StoreItemNode> m_PageDataList3;

        /// <summary>
        /// The lists are created up front so the loader can append to any page.
        /// </summary>
        public StoreGroupNode()
        {
            m_PageDataList1 = new List<StoreItemNode>();
            m_PageDataList2 = new List<StoreItemNode>();
            m_PageDataList3 = new List<StoreItemNode>();
        }
    }

    /// <summary>
    /// 商店數值控制
    /// </summary>
    public class StoreDataManager
    {
        /// <summary>
        /// 單例模式
        /// </summary>
        private static readonly StoreDataManager instance = new StoreDataManager();

        public static StoreDataManager Singleton
        {
            get { return instance; }
        }

        private List<StoreGroupNode> m_StoreGroupNodeList;

        public StoreDataManager()
        {
            m_StoreGroupNodeList = new List<StoreGroupNode>();

            LoadFile("Config", "StoreData");
        }

        void LoadFile(string bundleFolder, string assetName)
        {
            UnityEngine.TextAsset txtAsset = Game.AssetBundle.Load(bundleFolder, assetName + ".txt") as UnityEngine.TextAsset;
            if (txtAsset == null)
            {
                return;
            }

            string[] Cells = txtAsset.text.Split('\n');
            if (Cells == null)
            {
                return;
            }

            foreach (string cell in Cells)
            {
                if (string.IsNullOrEmpty(cell))
                    continue;

                if (cell[0] == '#')
                    continue;
                try
                {
                    string[] strArray = cell.Split('\t');

                    StoreGroupNode tmpStoreGroup = CheckStoreGroupNode(int.Parse(strArray[0]));
                    // Set on every row, so the last row of a store decides its type.
                    tmpStoreGroup.m_iStoreType = int.Parse(strArray[1]);

                    // If the item columns fail to parse, the group created just above stays in the
                    // list without this item.
                    StoreItemNode itemNode = new StoreItemNode();
                    itemNode.m_iItemID = int.Parse(strArray[3]);
                    // int.Parse accepts trailing white space, so a '\r' left on this last column
                    // from CRLF line endings does not break it.
                    itemNode.m_iOpenLv = int.Parse( strArray[4]);

                    // Page values other than 0, 1 or 2 drop the item, though the group and its
                    // type are still recorded.
                    if (int.Parse(strArray[2]) == 0)
                    {
                        tmpStoreGroup.m_PageDataList1.Add(itemNode);
                    }
                    else if (int.Parse(strArray[2]) == 1)
                    {
                        tmpStoreGroup.m_PageDataList2.Add(itemNode);
                    }
                    else if (int.Parse(strArray[2]) == 2)
                    {
                        tmpStoreGroup.m_PageDataList3.Add(itemNode);
                    }
                    
                }
                catch (Exception)
                {
                    UnityEngine.Debug.LogError("解析 " + assetName + " 時發生錯誤 : " + cell);
                }
            }
        }

        /// <summary>
        /// Get-or-create used while loading; a new group starts with empty pages and is appended to
        /// the list.
        /// </summary>
        StoreGroupNode CheckStoreGroupNode(int iID)
        {
            for (int i = 0; i < m_StoreGroupNodeList.Count; i++)
            {
                if (m_StoreGroupNodeList[i].m_iStoreID == iID)
                {
                    return m_StoreGroupNodeList[i];
                }
            }

            StoreGroupNode tmpGroupNode = new StoreGroupNode();
            tmpGroupNode.m_iStoreID = iID;
            m_StoreGroupNodeList.Add(tmpGroupNode);
            return tmpGroupNode;
        }

        /// <summary>
        /// Lookup only: returns null instead of creating a group.
        /// </summary>
        public StoreGroupNode GetStoreGroupNode(int iID)
        {
            for (int i = 0; i < m_StoreGroupNodeList.Count; i++)
            {
                if(m_StoreGroupNodeList[i].m_iStoreID == iID)
                {
                    return m_StoreGroupNodeList[i];
                }
            }
            return null;
        }
    }
}
