/*
 * Loads a tab-separated talk table once, when the shared instance is created, and groups its rows
 * by talk ID. The constructor creates the group list and then calls LoadFile. For each row,
 * LoadFile finds or creates the group for the ID in column 0 through CheckTalkGroupNode and
 * appends one TalkNode to it, so lines of one ID keep their file order. GetTalkGroupNode is the
 * public lookup and returns null for an unknown ID.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace OBRERIX.CW
{
    // TalkData
    public class TalkDataManager
    {
        public TalkDataManager()
        {
            // The list must exist before LoadFile runs, because CheckTalkGroupNode searches it and
            // adds to it for every row.
            m_TalkGroupNodeList = new List<TalkGroupNode>();

            // 載入TalkData並解析
            LoadFile("Config", "TalkData");
        }

        /// <summary>
        /// A static field initializer builds the instance during type initialization, so the file
        /// is parsed once and every caller of Singleton shares the same group list.
        /// </summary>
        private static readonly TalkDataManager instance = new TalkDataManager();
        public static TalkDataManager Singleton
        {
            get
            {
                return instance;
            }
        }

        // Talk清單
        private List<TalkGroupNode> m_TalkGroupNodeList;

        // 讀取並解析檔案
        private void LoadFile(string bundleFolder, string assetName)
        {
            // 取得 file
            TextAsset ta
                = Game.AssetBundle.Load(bundleFolder, assetName + ".txt") as TextAsset;
            // When the asset is missing, the list stays empty and every later GetTalkGroupNode
            // call returns null.
            if (ta == null) return;

            // 解析 row
            string[] lines = ta.text.Split("\n"[0]);
            if (lines == null) return;

            foreach (string line in lines)
            {
                // Blank lines are skipped before the index check, so line[0] never runs on an
                // empty string.
                if (string.IsNullOrEmpty(line)) continue;
                // comment use #
                if (line[0] == '#') continue;

                // A bad number or a row with fewer than 16 columns throws, is logged and drops
                // only that row. The group is already created by then, so a failing row with a new
                // ID leaves an empty group: a row "5" with a bad column 3 makes group 5 with no
                // node from it.
                try
                {
                    // 解析 col
                    string[] cols = line.Split("\t"[0]);
                    // ID, Type, TypeValue, NameAlignment, PortraitID, Dir 
                    // AinName, VoiceID, Msg, AudioID, EventType, EventValue
                    // Texture1ID, Texture1BlackType, Texture2ID, Texture2BlackType,



                    // ------------- 新增一個TalkGroup
                    TalkGroupNode tGroupNode = CheckTalkGroupNode(int.Parse(cols[0]));

                    // ------------- 設定一個說話內容
                    TalkNode talkNode = new TalkNode();
                    // 名稱 (0, StringType) 1, StringID : 從字串表讀取
                    if (int.Parse(cols[1]) == 0)
                    {
                        // Column 1 picks the name source: 0 reads column 2 from the common UI
                        // string table, 1 from the character table, and any other value gives an
                        // empty name.
                        talkNode.m_strName = Game.StringData.GetString(StringTable.StringType.StringUI_Common,
                                                                        int.Parse(cols[2]));
                    }
                    else if (int.Parse(cols[1]) == 1)
                    {
                        // 名稱 (1, 0, 0) : 代表角色的名稱
                        talkNode.m_strName = Game.StringData.GetString(StringTable.StringType.StringCharacter,
                                                                        int.Parse(cols[2]));
                    }
                    else
                    {
                        // 名稱 (2, 0, 0) : 沒有名稱
                        talkNode.m_strName = string.Empty;
                    }

                    // 名稱對齊方式
                    talkNode.m_iNameAlignMent = int.Parse(cols[3]);

                    // 角色圖像ID
                    talkNode.m_strCharacterID = cols[4];

                    // 面向 R (1) L (-1)
                    talkNode.m_iDir = int.Parse(cols[5]);

                    // 角色 AIN
                    talkNode.m_strAinName = cols[6];

                    // 播放聲音檔
                    talkNode.m_strVoiceID = cols[7];

                    // 對話內容
                    talkNode.m_strMsg = Game.StringData.GetString(StringTable.StringType.StringMessage,
                                                                    int.Parse(cols[8]));

                    // 可選檔案聲音檔
                    talkNode.m_strAudioID = cols[9];

                    // 事件類型
                    talkNode.m_iEventType = int.Parse(cols[10]);

                    // 事件指定數值
                    talkNode.m_iEventValue = int.Parse(cols[11]);

                    // Texture1
                    if (cols[12].Equals(string.Empty))
                    {
                        // An empty texture cell is stored as "0" instead of an empty string.
                        talkNode.m_strTexture1_ID = "0";
                    }
                    else
                    {
                        talkNode.m_strTexture1_ID = cols[12];
                    }

                    // The black-type column is parsed even when the texture cell is empty, so it
                    // must still hold a number.
                    talkNode.m_iTexture1_Black = int.Parse(cols[13]);
                    // Texture2
                    if (cols[14].Equals(string.Empty))
                    {
                        talkNode.m_strTexture2_ID = "0";
                    }
                    else
                    {
                        talkNode.m_strTexture2_ID = cols[14];
                    }

                    talkNode.m_iTexture2_Black = int.Parse(cols[15]);

                    // 將 talk node 加入 talk group node 中
                    tGroupNode.m_TalkNodeList.Add(talkNode);
                }
                catch (Exception)
                {
                    Debug.LogError("解析 " + assetName + " 時發生錯誤 : " + line);
                }
            }
        }

        /// <summary>
        /// Find-or-create by linear search. The first row of a new ID appends a group, and later
        /// rows with that ID reuse it, so IDs stay unique in the list.
        /// </summary>
        private TalkGroupNode CheckTalkGroupNode(int iID)
        {
            // 先檢查有沒有建過這個TalkGroupNode
            for (int i = 0; i < m_TalkGroupNodeList.Count; ++i)
            {
                if (m_TalkGroupNodeList[i].m_iTalkID == iID)
                    return m_TalkGroupNodeList[i];
            }
            // 沒找到，則新增一個 TalkGroupNode
            var node = new TalkGroupNode();
            node.m_iTalkID = iID;
            m_TalkGroupNodeList.Add(node);
            return node;
        }

        // 依 iID 取得 TalkGroupNode
        public TalkGroupNode GetTalkGroupNode(int iID)
        {
            // Linear search that returns the first group with a matching ID, or null when the ID
            // was never loaded.
            for (int i = 0; i < m_TalkGroupNodeList.Count; ++i)
            {
                if (m_TalkGroupNodeList[i].m_iTalkID == iID)
                {
                    return m_TalkGroupNodeList[i];
                }
            }

            return null;
        }



    }
}
