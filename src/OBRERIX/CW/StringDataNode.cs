/*
 * Holds localized text in two trees keyed by a (type, id) pair. A pre-string table is loaded from
 * Resources when the singleton is built, from a file chosen by the current language. The main
 * string table is loaded from the asset bundle only when LoadStringData is called. Both files use
 * tab-separated rows of type, id and text, and both lookups return the literal "string NULL" when
 * a pair is missing, so GetString finds nothing until LoadStringData has run.
 */
using System;

namespace OBRERIX.CW
{
	/// <summary>
	/// 資料節點
	/// </summary>
    public class StringDataNode: SortedTreeData
	{       
        /// <summary>
        /// 編號
        /// </summary>
        public int m_iID;
        
        /// <summary>
        /// 文字
        /// </summary>
		public string m_str;

        //建構子
        public StringDataNode()
        {
            
        }

        /// <summary>
        /// Debug text such as "編號 : 5- 字串 : hello".
        /// </summary>
        public override string  ToString()
        {
            return "編號 : " + m_iID.ToString() + "- 字串 : " + m_str;
        }
	}

    /// <summary>
    /// 字串控制
    /// </summary>
    public class StringDataManager
    {
        /// <summary>
        /// Main table; stays empty until LoadStringData is called.
        /// </summary>
        private SortedTreeEx m_StringDataNodeTree;
        /// <summary>
        /// Pre-string table, filled in the constructor.
        /// </summary>
        private SortedTreeEx m_PreStringDataNodeTree;

        /// <summary>
        /// 單例模式
        /// </summary>
        private static readonly StringDataManager instance = new StringDataManager();

        public static StringDataManager Singleton
        {
            get { return instance; }
        }

        //建構子
        public StringDataManager()
        {
            m_StringDataNodeTree = new SortedTreeEx();
            m_StringDataNodeTree.Init();

            m_PreStringDataNodeTree = new SortedTreeEx();
            m_PreStringDataNodeTree.Init();

            // LocalizationControl.g_language is read here, so the language must be set before the
            // singleton is first used.
            LoadPreString("Config", "PreStringData");
        }

        /// <summary>
        /// 下載字符表
        /// </summary>
        public void LoadStringData()
        {
            // Adds rows to the main tree; nothing clears the tree first.
            LoadFile("Config", "StringData");
        }
        void LoadFile(string bundleFolder, string assetName)
        {
            UnityEngine.TextAsset txtAsset = null;

            // The "EN.txt" suffix is used whatever the current language is.
            txtAsset = Game.AssetBundle.Load(bundleFolder, assetName + "EN.txt") as UnityEngine.TextAsset;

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
                    int type = int.Parse(strArray[0]);
                    int id = int.Parse(strArray[1]);

                    // The key is [type, id]. The tree is addressed at level 2 for the type node,
                    // whose dataID is set to the type, and at level 3 for the string node under
                    // it.
                    int[] iTypes = new int[2];
                    iTypes[0] = type;
                    iTypes[1] = id;

                    SortedTreeData stringTypeNode = m_StringDataNodeTree.AddTreeData<SortedTreeData>(iTypes, 2);
                    stringTypeNode.dataID = type;

                    StringDataNode newGameData = (StringDataNode)m_StringDataNodeTree.AddTreeData<StringDataNode>(iTypes, 3);
                    newGameData.m_iID = id;
                    // A '\r' from CRLF line endings is dropped, and a literal backslash-n in the
                    // file becomes a real line break.
                    newGameData.m_str = strArray[2].Replace("\r", string.Empty);
                    newGameData.m_str = newGameData.m_str.Replace("\\n", "\n");
                    
                }
                catch (Exception)
                {
                    UnityEngine.Debug.LogError("解析 " + assetName + " 時發生錯誤 : " + cell);
                }
            }
        }

        /// <summary>
        /// 取得字串
        /// </summary>
        /// <param name="iType"></param>
        /// <param name="iID"></param>
        /// <returns></returns>
        public string GetString(int iType, int iID)
        {
            int[] iTypes = new int[2];
            iTypes[0] = iType;
            iTypes[1] = iID;

            // Uses the same key and level as the loader. A missing pair yields the placeholder
            // text rather than null, so callers cannot detect it with a null check.
            StringDataNode res = m_StringDataNodeTree.GetNodeData(iTypes, 3) as StringDataNode;
            if (res == null)
            {
                return "string NULL";
            }

            return res.m_str;
        }

        void LoadPreString(string resourceFolder, string resourceName)
        {

            UnityEngine.TextAsset txtAsset = null;
            string path = string.Format("{0}/{1}", resourceFolder, resourceName);

            // Traditional Chinese uses the base name, Simplified Chinese adds "CN", and every
            // other language adds "EN"; for example Config/PreStringDataCN.
            if (LocalizationControl.g_language == LanguageEnum.ChineseTraditional)
            {
                txtAsset = UnityEngine.Resources.Load(path) as UnityEngine.TextAsset;
            }
            else if (LocalizationControl.g_language == LanguageEnum.ChineseSimplified)
            {
                txtAsset = UnityEngine.Resources.Load(path + "CN") as UnityEngine.TextAsset;
            }
            else
            {
                txtAsset = UnityEngine.Resources.Load(path + "EN") as UnityEngine.TextAsset;
            }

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
                    int type = int.Parse(strArray[0]);
                    int id = int.Parse(strArray[1]);

                    int[] iTypes = new int[2];
                    iTypes[0] = type;
                    iTypes[1] = id;

                    SortedTreeData stringTypeNode = m_PreStringDataNodeTree.AddTreeData<SortedTreeData>(iTypes, 2);
                    stringTypeNode.dataID = type;

                    StringDataNode prenewGameData = (StringDataNode)m_PreStringDataNodeTree.AddTreeData<StringDataNode>(iTypes, 3);
                    prenewGameData.m_iID = id;
                    prenewGameData.m_str = strArray[2].Replace("\r", string.Empty);
                    prenewGameData.m_str = prenewGameData.m_str.Replace("\\n", "\n");

                }
                catch (Exception)
                {
                    UnityEngine.Debug.LogError("解析 PreStringData 時發生錯誤 : " + cell);
                }
            }
        }

        /// <summary>
        /// 取得字串
        /// </summary>
        /// <param name="iType"></param>
        /// <param name="iID"></param>
        /// <returns></returns>
        public string GetPreString(int iType, int iID)
        {
            int[] iTypes = new int[2];
            iTypes[0] = iType;
            iTypes[1] = iID;

            // Looks only in the pre-string tree, never in the main table.
            StringDataNode res = m_PreStringDataNodeTree.GetNodeData(iTypes, 3) as StringDataNode;
            if (res == null)
            {
                return "string NULL";
            }

            return res.m_str;
        }
    }
}
