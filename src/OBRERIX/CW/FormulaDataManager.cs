/*
 * Loads a tab-separated formula table from the Config asset bundle into a list of nodes, once,
 * when the singleton is built. Each node holds an integer id followed by float parameters. Lookups
 * scan the list by id: GetJobFormulaDataNode maps the four character ids to fixed rows, and
 * GetJobAngryLess reads one parameter of a row.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace OBRERIX.CW
{
    //-------------------------------------//
    public class FormulaDataNode
	{
        //------------------------------------------------------//
        public int m_iID;
        public List<float> m_ParamList;

        //------------------------------------------------------//
        public FormulaDataNode()
        {
            m_ParamList = new List<float>();
        }
    }

    //-------------------------------------//
    public class FormulaDataManager
	{
        //------------------------------------------------------//
        private List<FormulaDataNode> m_FormulaDataNodeList;

        //單例模式
        private static readonly FormulaDataManager instance = new FormulaDataManager();      
        public static FormulaDataManager Singleton
        {
            get
            {
                return instance;
            }
        }

        //------------------------------------------------------//
        public FormulaDataManager()
        {
            m_FormulaDataNodeList = new List<FormulaDataNode>();
            // Reading in the constructor means the static instance already holds the data on first
            // access; a missing asset leaves the list empty.
            LoadFile("Config", "FormulaData");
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
                    var strArray = line.Split("\t"[0]);
                    FormulaDataNode node = new FormulaDataNode();
                    node.m_iID = int.Parse(strArray[0]);
                    for(int i=1;i< strArray.Length;i++)
                    {
                        // Invariant culture makes a value like 1.5 parse the same on any device
                        // locale. A row with any bad field is logged and dropped whole, because
                        // the node is added only after every field parses.
                        node.m_ParamList.Add(float.Parse(strArray[i], CultureInfo.InvariantCulture));
                    }
                    m_FormulaDataNodeList.Add(node);
                }
                catch (Exception)
                {
                    Debug.LogError("解析 " + assetName + " 時發生錯誤 : " + line);
                }
            }
        }

        public FormulaDataNode GetJobFormulaDataNode(string charID)
        {
            if( charID == "C001")//戰士
            {
                // "C001" to "C004" map to rows 6 to 9 in order, looked up through
                // Game.FormulaData; any other id logs an error and returns null.
                return Game.FormulaData.GetFormulaDataNode(6);
            }
            else if( charID == "C002")//弓兵
            {
                return Game.FormulaData.GetFormulaDataNode(7);
            }
            else if (charID == "C003")//牧師
            {
                return Game.FormulaData.GetFormulaDataNode(8);
            }
            else if (charID == "C004")//魔法師
            {
                return Game.FormulaData.GetFormulaDataNode(9);
            }
            Debug.LogError("例外的職業，無法取得公式資料");
            return null;
        }

        public int GetJobAngryLess(int iID)
        {
            for(int i=0;i< m_FormulaDataNodeList.Count; i++ )
            {
                if( m_FormulaDataNodeList[i].m_iID == iID)
                {
                    // Index 4 is the fifth parameter, which is the sixth column of the row; a
                    // value of 12.7 truncates to 12. A missing id gives 0, and a row with fewer
                    // than five parameters throws.
                    return (int)m_FormulaDataNodeList[i].m_ParamList[4];
                }
            }
            return 0;
        }
        //------------------------------------------------------//
        public FormulaDataNode GetFormulaDataNode(int iID)
        {
            for (int i = 0; i < m_FormulaDataNodeList.Count; i++)
            {
                if (m_FormulaDataNodeList[i].m_iID == iID)
                {
                    // When ids repeat, the first row wins; null when none matches.
                    return m_FormulaDataNodeList[i];
                }
            }
            return null;
        }
    }    
}
