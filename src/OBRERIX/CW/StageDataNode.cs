/*
 * Loads stage definitions from the tab-separated Config/StageData text asset into a list held by a
 * singleton, and answers lookups by stage ID or theme ID. Loading happens once, in the constructor
 * reached through the static instance. Text columns are resolved through Game.StringData at load
 * time, so the nodes store final strings rather than string IDs. Each line becomes one
 * StageDataNode; a line with any bad column is logged and dropped whole. Lookups scan the list in
 * order and return the first match, so a repeated stage ID hides the later rows.
 */
using System.Collections.Generic;
using System;
using System.Globalization;
using UnityEngine;

namespace OBRERIX.CW
{
    
    /// <summary>
    /// 資料節點
    /// </summary>
    public class StageDataNode
    {
        /// <summary>
        /// 關卡ID
        /// </summary>
        public int m_iStageID;

        /// <summary>
        /// 前置關卡
        /// </summary>
        public int m_iStageFront;

        /// <summary>
        /// 關卡描述
        /// </summary>
        public string m_strToolTip;

        /// <summary>
        /// 關卡名稱
        /// </summary>
        public string m_strStageName;

        /// <summary>
        /// 主題場景 ID
        /// </summary>
        public int m_iThemeID;

        /// <summary>
        /// 關卡提示
        /// </summary>
        public string m_strStageTip;

        /// <summary>
        /// BOSSID
        /// </summary>
        public int m_iBossID;

        /// <summary>
        /// 角色ID
        /// </summary>
        public int m_iCharID;

        /// <summary>
        /// 其他的敵人
        /// </summary>
        public string m_strOtherBoss;

        /// <summary>
        /// 角色通關 EXP 加成
        /// </summary>     
        public int m_iStageExp;

        /// <summary>
        /// 通關最大讚數
        /// </summary>        
        public int m_iMaxMoney;

        /// <summary>
        /// 通關最小讚數
        /// </summary>        
        public int m_iNimMoney;

        /// <summary>
        /// 遊戲開始前 NPC 文字
        /// </summary>
        public string m_strBeforeMsg;

        /// <summary>
        /// 遊戲結束後 NPC 文字
        /// </summary>
        public string m_strAfterMsg;

        /// <summary>
        /// 場景ID
        /// </summary>
        public string m_strSceneID;

        /// <summary>
        /// 開啟地圖方式
        /// </summary>
        public int m_iOpenType;

        /// <summary>
        /// 通關描述
        /// </summary>        
        public string[] m_strComplete;

        /// <summary>
        /// 通關描述
        /// </summary>        
        public List<string> m_CompleteWord;

        /// <summary>
        /// 等級開放的章節
        /// </summary>
        public int m_iChapterID;

        /// <summary>
        /// 等級開放的具體開放區(此關比等級開放區多一)
        /// </summary>
        public int m_iOpenZoneID;

        /// <summary>
        /// 召喚怪物ID
        /// </summary>
        public string m_strMonsterID;
        
        /// <summary>
        /// 關卡審核(1) / 商業化(2)地圖
        /// </summary>
        public int m_iStageType;

        /// <summary>
        /// 關卡難度(1:前期地圖；2:中期地圖；3：後期地圖)
        /// </summary>
        public int m_iStageMilieu;

        /// <summary>
        /// 地圖給予HP
        /// </summary>
        public int m_iLessHp;

        /// <summary>
        /// 地圖給予MP
        /// </summary>
        public int m_iLessMp;

        /// <summary>
        /// 物件出現的時間
        /// </summary>
        public float m_fTriggerTime;
        
        /// <summary>
        /// m_CompleteWord is created here because the loader only appends to it.
        /// </summary>
        public StageDataNode()
        {
            m_CompleteWord = new List<string>();
        }
    }

   /// <summary>
   /// 關卡資料控制
   /// </summary>
	public class StageDataManager
	{
        /// <summary>
        /// 單例模式
        /// </summary>
        private static readonly StageDataManager instance = new StageDataManager();

        public static StageDataManager Singleton
        {
            get { return instance; }
        }

        /// <summary>
        /// Entries stay in file order, which decides which row wins on a repeated ID.
        /// </summary>
        public List<StageDataNode> m_StageDataNodeList;

        /// <summary>
        /// 建構子
        /// </summary>
		public StageDataManager()
		{
            m_StageDataNodeList = new List<StageDataNode>();

            LoadFile("Config", "StageData");

		}
        
        /// <summary>
        /// 讀取關卡資料
        /// </summary>
        void LoadFile(string bundleFolder, string assetName)
        {
            TextAsset txtAsset = Game.AssetBundle.Load(bundleFolder, assetName + ".txt") as TextAsset;
            if (txtAsset == null)
            {
                return;
            }

            // Rows are split on '\n'; only the last column can carry a '\r' from CRLF files, so
            // only that column is cleaned below.
            string[] Cells = txtAsset.text.Split('\n');
            if (Cells == null)
            {
                return;
            }

            foreach (string cell in Cells)
            {
                // Blank lines and lines starting with '#' are skipped.
                if (string.IsNullOrEmpty(cell))
                    continue;

                if (cell[0] == '#')
                    continue;
                // A row needs 24 tab-separated columns (0 to 23). A short row or a bad number
                // throws, and because the node is added only at the very end, nothing from that
                // row is kept.
                try
                {
                    string[] strArray = cell.Split('\t');
                    StageDataNode newGameData = new StageDataNode();
                    
                    newGameData.m_iStageID = int.Parse(strArray[0]);
                    newGameData.m_iStageFront = int.Parse(strArray[1]);

                    newGameData.m_strToolTip = Game.StringData.GetString((int)StringTableTypeEnum.StageExplainData, int.Parse(strArray[2]));
                   
                    newGameData.m_strStageName = Game.StringData.GetString((int)StringTableTypeEnum.StageTitleData, int.Parse(strArray[3]));
                    
                    newGameData.m_iThemeID = int.Parse(strArray[4]);

                    newGameData.m_strStageTip = Game.StringData.GetString((int)StringTableTypeEnum.StageHintData, int.Parse(strArray[5]));

                    // Column 6 is "boss,char": a leading "0" sets both to zero, otherwise both
                    // parts must be present; for example "12,3" gives boss 12 and character 3.
                    string[] boss = strArray[6].Split(',');
                    if (boss[0].Equals("0"))
                    {
                        newGameData.m_iBossID = 0;
                        newGameData.m_iCharID = 0;
                    }
                    else
                    {
                        newGameData.m_iBossID = int.Parse(boss[0]);
                        newGameData.m_iCharID = int.Parse(boss[1]);
                    }

                    // Kept as raw text, unlike the string-table columns around it.
                    newGameData.m_strOtherBoss = strArray[7];
                    
                    newGameData.m_iStageExp = int.Parse(strArray[8]);
                    newGameData.m_iMaxMoney = int.Parse(strArray[9]);
                    newGameData.m_iNimMoney = int.Parse(strArray[10]);

                    newGameData.m_strBeforeMsg = strArray[11];

                    // A zero ID leaves the after-game message empty instead of looking it up.
                    if (int.Parse(strArray[12]) != 0)
                    {
                        newGameData.m_strAfterMsg = Game.StringData.GetString((int)StringTableTypeEnum.TalkesDialogData, int.Parse(strArray[12]));
                    }
                    else
                    {
                        newGameData.m_strAfterMsg = string.Empty;
                    }
                    newGameData.m_strSceneID = strArray[13];
                    newGameData.m_iOpenType = int.Parse(strArray[14]);
                    // Column 15 is split on commas and kept as the raw parts.
                    newGameData.m_strComplete = strArray[15].Split(',');
                    // Column 16 holds comma-separated codes. Codes 0 to 3 each map to a fixed
                    // StageExplainData entry, and any other code adds an empty string, so
                    // m_CompleteWord gets one entry per code in order.
                    string[] strLB = strArray[16].Split(',');
                    for (int i = 0; i < strLB.Length; i++)
                    {
                        string strLowerAndBetter = string.Empty;
                        int iLowerAndBetter = int.Parse(strLB[i]);
                        if (iLowerAndBetter == 0)
                        {
                            strLowerAndBetter = Game.StringData.GetString((int)StringTableTypeEnum.StageExplainData, 150);
                        }
                        else if (int.Parse(strLB[i]) == 1)
                        {
                            strLowerAndBetter = Game.StringData.GetString((int)StringTableTypeEnum.StageExplainData, 147);
                        }
                        else if (int.Parse(strLB[i]) == 2)
                        {
                            strLowerAndBetter = Game.StringData.GetString((int)StringTableTypeEnum.StageExplainData, 148);
                        }
                        else if (int.Parse(strLB[i]) == 3)
                        {
                            strLowerAndBetter = Game.StringData.GetString((int)StringTableTypeEnum.StageExplainData, 164);
                        }
                        newGameData.m_CompleteWord.Add(strLowerAndBetter);
                    }

                    newGameData.m_iChapterID = int.Parse(strArray[17]);
                    newGameData.m_iOpenZoneID = int.Parse(strArray[18]);
                    newGameData.m_strMonsterID = strArray[19];
                    newGameData.m_iStageType = int.Parse(strArray[20]);
                    newGameData.m_iStageMilieu = int.Parse(strArray[21]);


                    // Column 22 is read according to m_iStageMilieu: "0" zeroes both values,
                    // milieu 1 sets HP only, 2 sets MP only, and 3 expects "hp,mp". Example:
                    // milieu 3 with "50,20" gives HP 50 and MP 20. Any other milieu leaves both at
                    // their default 0.
                    string[] strLHp = strArray[22].Split(',');
                    if (strLHp[0].Equals("0"))
                    {
                        newGameData.m_iLessHp = 0;
                        newGameData.m_iLessMp = 0;
                    }
                    else if (newGameData.m_iStageMilieu == 1)
                    {
                        newGameData.m_iLessHp = int.Parse(strLHp[0]);
                    }
                    else if (newGameData.m_iStageMilieu == 2)
                    {
                        newGameData.m_iLessMp = int.Parse(strLHp[0]);
                    }
                    else if (newGameData.m_iStageMilieu == 3)
                    {
                        newGameData.m_iLessHp = int.Parse(strLHp[0]);
                        newGameData.m_iLessMp = int.Parse(strLHp[1]);
                    }
                    
                    // InvariantCulture makes a value such as "1.5" parse the same under any device
                    // locale.
                    string strTime = strArray[23].Replace("\r", string.Empty);
                    newGameData.m_fTriggerTime = float.Parse(strTime, CultureInfo.InvariantCulture);

                    m_StageDataNodeList.Add(newGameData);
                }
                catch (Exception)
                {
                    Debug.LogError("解析 " + assetName + " 時發生錯誤 : " + cell);
                }
            }
        }

        /// <summary>
        /// 取得關卡節點
        /// </summary>
        /// <param name="iID"></param>
        /// <returns></returns>
        public StageDataNode GetStageDataNode(int iID)
        {
            // Linear scan; returns null when no stage has that ID.
            for (int i = 0; i < m_StageDataNodeList.Count; i++ )
            {
                if(m_StageDataNodeList[i].m_iStageID == iID)
                {
                    return m_StageDataNodeList[i];
                }
            }
            return null;
        }

        /// <summary>
        /// 取得角色ID
        /// </summary>
        /// <param name="iID">本身關卡ID</param>
        /// <returns></returns>
        public int GetBossID(int iID)
        {
            for (int i = 0; i < m_StageDataNodeList.Count;i++ )
            {
                if(m_StageDataNodeList[i].m_iStageID == iID)
                {
                    return m_StageDataNodeList[i].m_iBossID;
                }
                      
            }
            // 0 means no stage was found, the same value a stage with no boss holds.
            return 0;
        }

         /// <summary>
        /// 取得對白人物
        /// </summary>
        /// <param name="iID">本身關卡ID</param>
        /// <returns></returns>
        public int GetCharacterName(int iID)
        {
            for (int i = 0; i < m_StageDataNodeList.Count;i++ )
            {
                if(m_StageDataNodeList[i].m_iStageID == iID)
                {
                    return m_StageDataNodeList[i].m_iCharID;
                }
            }
            // 0 when no stage has that ID.
            return 0;
        }

        /// <summary>
        /// 取得關卡名稱
        /// </summary>
        public string GetStageName(int iID)
        {
            for (int i = 0; i < m_StageDataNodeList.Count; i++)
            {
                if (m_StageDataNodeList[i].m_iStageID == iID)
                {
                    return m_StageDataNodeList[i].m_strStageName;
                }
            }
            // null when no stage has that ID.
            return null;
        }
		
        /// <summary>
        /// Filters on m_iThemeID equal to the given number and returns a new list, which is empty
        /// when nothing matches.
        /// </summary>
        public List<StageDataNode> GetCharacterStageDataNode(int characterID)
        {
            return m_StageDataNodeList.FindAll(delegate(StageDataNode x) {
                return x.m_iThemeID == characterID;
            });
        }

    }
}
