using UnityEngine;
using System;
using System.Collections.Generic;
using OBRERIX.CW;

namespace OBRERIX.CW
{
	/// <summary>
	/// NPC 表格單一節點資料結構
	/// </summary>
	public class NpcDataNode
	{
		//! NPC ID
		public int m_iID;
		//! NPC 姓名
		public string m_strName;
		//! NPC 模型
		public string m_strModelID;
		//! NPC 註解
		public string m_strTip;
		//! NPC 顯示條件
		public string m_strNpcShow;
		//! NPC 消失條件
		public string m_strNpcGone;
		//! NPC 對話資料
		public string m_strTalkID;
		//! NPC 任務清單
		public string m_strQuestID;
		//! NPC 商店編號
		public int m_iStoreID;
	}

	/// <summary>
	/// NPC 資料管理器
	/// </summary>
	public class NpcDataManager
	{
		private static readonly NpcDataManager instance = new NpcDataManager ();
		/// <summary>
		/// 取得管理器物件實體.
		/// </summary>
		/// <value>管理器物件實體.</value>
		public static NpcDataManager Singleton {
			get {
				return instance;
			}
		}

		/// <summary>
		/// NPC 資料集
		/// </summary>
		List<NpcDataNode> m_NpcDataNodeList;
		
		/// <summary>
		/// 构造函数
		/// </summary>
		public NpcDataManager ()
		{
			m_NpcDataNodeList = new List<NpcDataNode>();			
			LoadFile("Config", "NpcData");
		}
		
		/// <summary>
		/// 读取数据文件
		/// </summary>
		/// <param name="bundleFolder">Bundle 資料夾</param>
		/// <param name="assetName">資料檔名</param>
		private void LoadFile(string bundleFolder, string assetName)
		{
			// The table comes from the "Config" asset bundle with ".txt" appended; if it is
			// missing or not a TextAsset, the list stays empty and every lookup returns its
			// not-found value.
			TextAsset text = Game.AssetBundle.Load(bundleFolder, assetName + ".txt") as TextAsset;

			if (text == null)
				return;

			// Lines are split on '\n' only, so with CRLF files the '\r' stays on the last column;
			// int.Parse tolerates trailing whitespace, so the store ID still parses.
			string[] all_strings = text.text.Split(new char[1] {'\n'});
			
			if (all_strings == null)	return;

			foreach (string one_line in all_strings)
			{	
				if (string.IsNullOrEmpty(one_line))		continue;			
				// Lines starting with '#' are comments or headers and are skipped before any
				// parsing.
				if (one_line[0] == '#')		continue;
				
				// A malformed row (too few columns or a non-numeric ID) is logged and dropped, and
				// loading continues with the next line.
				try
				{
					string[] one_data_node = one_line.Split(new char[1] {'\t'});					
					
					NpcDataNode one_node = new NpcDataNode();
					
					//! NPC ID
					one_node.m_iID = int.Parse(one_data_node[0]);
					//! NPC 姓名
					one_node.m_strName = Game.StringData.GetString(11, int.Parse(one_data_node[1]) );
					//! NPC 模型
					one_node.m_strModelID = one_data_node[2];
					//! NPC 註解
					one_node.m_strTip = Game.StringData.GetString(12, int.Parse(one_data_node[3]) );
					//! NPC 顯示條件
					one_node.m_strNpcShow = one_data_node[4];
					//! NPC 消失條件
					one_node.m_strNpcGone = one_data_node[5];
					//! NPC 對話資料
					one_node.m_strTalkID = one_data_node[6];
					//! NPC 任務清單
					one_node.m_strQuestID = one_data_node[7];
					//! NPC 商店編號
					one_node.m_iStoreID = int.Parse(one_data_node[8]);

					// Duplicate IDs are all kept; lookups return the first match in file order.
					m_NpcDataNodeList.Add(one_node);
				}
				catch (Exception ex)
				{
					Debug.LogError("解析 " + assetName + " 時發生錯誤 : " + one_line);
				}
			}
		}

		/// <summary>
		/// Finds the data node by id.
		/// </summary>
		/// <returns>The npc data node.</returns>
		/// <param name="iID">I I.</param>
		public NpcDataNode GetNpcDataNode(int iID)
		{
			// Linear scan; cost grows with the table size on every call.
			for (int i = 0; i < m_NpcDataNodeList.Count; i++)
			{
				if (m_NpcDataNodeList[i].m_iID == iID)
					return m_NpcDataNodeList[i];
			}
			return null;
		}

		/// <summary>
		/// Gets the store byI d.
		/// </summary>
		/// <returns>The store by I d.</returns>
		/// <param name="iID">I I.</param>
		public int GetNpcStoreByID(int iID)
		{
			for (int i = 0; i < m_NpcDataNodeList.Count; i++)
			{
				if (m_NpcDataNodeList[i].m_iID == iID)
					return m_NpcDataNodeList[i].m_iStoreID;
			}

			// Zero doubles as "no NPC with this ID", so a real store ID of 0 cannot be told apart
			// from not found.
			return 0;
		}

		/// <summary>
		/// Gets the npc name by model I d.
		/// </summary>
		/// <returns>The npc name by model I d.</returns>
		/// <param name="strID">Model I D.</param>
		public string GetNpcNameByModelID(string strID)
		{
			for (int i = 0; i < m_NpcDataNodeList.Count; i++)
			{
				// Model match is case-sensitive and exact.
				if (m_NpcDataNodeList[i].m_strModelID.Equals(strID) )
					return m_NpcDataNodeList[i].m_strName;
			}
			
			return string.Empty;
		}

		/// <summary>
		/// Gets the store by model I d.
		/// </summary>
		/// <returns>The store by model I d.</returns>
		/// <param name="strID">Model I D.</param>
		public int GetNpcStoreByModelID(string strID)
		{
			for (int i = 0; i < m_NpcDataNodeList.Count; i++)
			{
				if (m_NpcDataNodeList[i].m_strModelID.Equals(strID) )
					return m_NpcDataNodeList[i].m_iStoreID;
			}
			
			// Zero means no NPC uses this model, as in GetNpcStoreByID.
			return 0;
		}
	}
}
