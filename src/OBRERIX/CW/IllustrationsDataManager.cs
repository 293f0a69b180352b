/*
 * Builds the illustration list from the tab-separated IllustrationsData table, storing each row's
 * id with a level name assembled from two string-table lookups. The list is public, can be rebuilt
 * with ReLoadIllustrationsData, and is searched by id in GetLevelName.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace OBRERIX.CW
{
    //-------------------------------------//
    public class IllustrationsDataNode
	{
        //------------------------------------------------------//
        public int m_iID;
        public string m_strLevelName;
        /// <summary>
        /// The loader never sets m_bEncounter or m_bOpen, so both start false.
        /// </summary>
        public bool m_bEncounter;
        public bool m_bOpen;

        //------------------------------------------------------//
        public IllustrationsDataNode()
        {           
            
        }
    }

    //-------------------------------------//
    public class IllustrationsDataManager
	{
        //------------------------------------------------------//
        public List<IllustrationsDataNode> m_IllustrationsDataNodeList;

        //單例模式
        private static readonly IllustrationsDataManager instance = new IllustrationsDataManager();      
        public static IllustrationsDataManager Singleton
        {
            get
            {
                return instance;
            }
        }

        //------------------------------------------------------//
        public IllustrationsDataManager()
        {
            m_IllustrationsDataNodeList = new List<IllustrationsDataNode>();
            LoadFile("Config", "IllustrationsData");
        }

        //------------------------------------------------------//
        public void ReLoadIllustrationsData()
        {
            // Clearing first makes the reload replace the list rather than append to it; a missing
            // asset then leaves it empty.
            m_IllustrationsDataNodeList.Clear();
            LoadFile("Config", "IllustrationsData");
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
                // Empty lines and lines starting with '#' are skipped as comments.
                if (line[0] == '#') { continue; }

                try
                {
                    //ID | 眉批ID(關卡名稱) | 關卡名稱 | 橋段
                    var strArray = line.Split("\t"[0]);
                    //ID處理
                    IllustrationsDataNode node = new IllustrationsDataNode();                   
                    node.m_iID = int.Parse(strArray[0]);
                    //處理關卡名稱
                    string strLevelName = string.Empty;
                    // Column 1 is looked up in string group 6 and column 2 in group 7, and the two
                    // are joined by a space. A non-numeric column throws, and the row is logged
                    // and skipped.
                    strLevelName = Game.StringData.GetString(6, int.Parse(strArray[1])) + " ";
                    strLevelName += Game.StringData.GetString(7, int.Parse(strArray[2]));
                    node.m_strLevelName = strLevelName;
                    m_IllustrationsDataNodeList.Add(node);
                }
                catch (Exception)
                {
                    Debug.LogError("解析 " + assetName + " 時發生錯誤 : " + line);
                }
            }
        }

        public string GetLevelName(int iID)
        {
            for(int i=0;i<m_IllustrationsDataNodeList.Count;i++)
            {
                if(iID == m_IllustrationsDataNodeList[i].m_iID)
                {
                    // When ids repeat, the first match wins; an unknown id gives an empty string
                    // rather than null.
                    return m_IllustrationsDataNodeList[i].m_strLevelName;
                }
            }
            return string.Empty;
        }
    }    
}
