/*
 * Holds the weapon table in memory and answers lookups on it. One instance is built by a static
 * initializer; its constructor parses a tab-separated text asset from the Config bundle folder
 * into a list of WeaponDataNode rows, turning name and description IDs into text through
 * Game.StringData. Every lookup scans that list in load order, so when rows share an ID, or a job,
 * grade and level, the first one wins, and the highest level per job and grade caps the next-level
 * lookup.
 */
using UnityEngine;
using System.Collections.Generic;

using System.Linq;
using System;
using System.Globalization;

using System.Text;
using static OBRERIX.CW.SharedLibrary.ConstantData;

namespace OBRERIX.CW
{
	/// <summary>
	/// One weapon row; values that fail to parse stay 0 or an empty string, and ToString shows only
	/// the ID.
	/// </summary>
	public class WeaponDataNode
	{
		public int m_iID = 0;                       //編號
		public string WeaponName = string.Empty;    //武器名稱字串
		public string WeaponIcon = string.Empty;    //武器圖號
		public int Job = 0;                         //職業
		
		public int Grade = 0;                       //階數
		public int Level = 0;                       //強化等級
		public int Atk = 0;                         //物攻
		public int MAtk = 0;                        //魔攻
		public float Crit = 0;                      //爆擊率
		
		public int BuffType = 0;                       //附加效果類型
		public int BuffTriggerProbability = 0;         //附加效果機率
		public int BuffTime = 0;                       //附加效果持續時間
		public int BuffValue = 0;                      //附加效果參數 
		
		public int TransformItem1 = 0;              //進化素材1
		public int TransformItemNumber1 = 0;        //進化素材1數量
		public int TransformItem2 = 0;              //進化素材2
		public int TransformItemNumber2 = 0;        //進化素材2數量
		public int TransformItem3 = 0;              //進化素材3
		public int TransformItemNumber3 = 0;        //進化素材3數量
		
		public string WeaponDescription = string.Empty;	//武器說明
		
		public override string ToString()
		{
			return "id : " + m_iID;
		}
	}
	
	
	/// <summary>
	///武器資料管理
	/// </summary>
	public class WeaponDataManager
	{	
		private List<WeaponDataNode> m_WeaponDataNodeList;
		private Dictionary<int, int> _maxLevel;
		
		public WeaponDataManager()
		{
			m_WeaponDataNodeList = new List<WeaponDataNode>();
			LoadFile("Config", "WeaponData");
		}
		
		#region 單例模式
		//單例模式
		private static readonly WeaponDataManager instance = new WeaponDataManager();
		//限定WeaponDataManager的初始化方式必須透過此靜態方法
		public static WeaponDataManager Singleton
		{
			// The instance comes from the static field initializer, so the table loads once, and
			// Game.AssetBundle and Game.StringData must be ready when this type is first
			// initialized.
			get {
				return instance;
			}
		}
		#endregion
		
		/// <summary>
		/// Alternative loader that reads the WeaponData table from ConstantDataManager by column
		/// name; the ID, name, icon and job columns have no fallback while the rest fall back to
		/// "0", and with no try block a bad cell makes int.Parse throw out of the loop, keeping
		/// rows added before it.
		/// </summary>
		private void LoadFile ()
		{
			Table table = ConstantDataManager.Instance.GetTable("WeaponData");
			if(table == null) 
			{
				return;
			}
			foreach (Row m_row in table.Rows.Values)
			{
				WeaponDataNode tmp_WeaponDataNode = new WeaponDataNode();
				tmp_WeaponDataNode.m_iID = int.Parse(m_row.GetData("編號"));
				tmp_WeaponDataNode.WeaponName = Game.StringData.GetString(StringType.Equip, int.Parse(m_row.GetData("武器名稱字串")));
				tmp_WeaponDataNode.WeaponIcon = m_row.GetData("武器圖號");
				tmp_WeaponDataNode.Job = int.Parse(m_row.GetData("職業限制"));
				tmp_WeaponDataNode.Grade = int.Parse(m_row.GetData("階數", "0"));
				tmp_WeaponDataNode.Level = int.Parse(m_row.GetData("強化等級", "0"));
				tmp_WeaponDataNode.Atk = int.Parse(m_row.GetData("物攻", "0"));
				tmp_WeaponDataNode.MAtk = int.Parse(m_row.GetData("魔攻", "0"));
				tmp_WeaponDataNode.Crit = float.Parse(m_row.GetData("爆擊率", "0"), CultureInfo.InvariantCulture);
				tmp_WeaponDataNode.BuffType = int.Parse(m_row.GetData("附加效果類型", "0"));
				tmp_WeaponDataNode.BuffTriggerProbability = int.Parse(m_row.GetData("附加效果機率", "0"));
				tmp_WeaponDataNode.BuffTime= int.Parse(m_row.GetData("附加效果持續時間", "0"));
				tmp_WeaponDataNode.BuffValue = int.Parse(m_row.GetData("附加效果參數", "0"));
				tmp_WeaponDataNode.TransformItem1 = int.Parse(m_row.GetData("進化素材1", "0"));
				tmp_WeaponDataNode.TransformItemNumber1 = int.Parse(m_row.GetData("進化素材1數量", "0"));
				tmp_WeaponDataNode.TransformItem2 = int.Parse(m_row.GetData("進化素材2", "0"));
				tmp_WeaponDataNode.TransformItemNumber2 = int.Parse(m_row.GetData("進化素材2數量", "0"));
				tmp_WeaponDataNode.TransformItem3 = int.Parse(m_row.GetData("進化素材3", "0"));
				tmp_WeaponDataNode.TransformItemNumber3 = int.Parse(m_row.GetData("進化素材3數量", "0"));
				tmp_WeaponDataNode.WeaponDescription = Game.StringData.GetString(StringType.EquipInfo, int.Parse(m_row.GetData("武器說明字串", "0")));
				m_WeaponDataNodeList.Add(tmp_WeaponDataNode);
			}
			
		}
		
		private void LoadFile(string bundleFolder, string assetName)
		{
			//從文字檔中取得資訊
			TextAsset ta = Game.AssetBundle.Load(bundleFolder, assetName + ".txt") as TextAsset;
			// A missing asset leaves the list empty, so ID and job lookups return null.
			if(ta == null)
			{
				return;
			}
			// Lines are split on newline only; a carriage return left on the last column is
			// trailing whitespace, which int.TryParse accepts.
			string[] arrTmp = ta.text.Split('\n');
			if(arrTmp == null)
			{
				return;
			}
			string[] columns;
			int   stringID;
			foreach(string str in arrTmp)
			{
				//如果此行內容為空則略過
				if(string.IsNullOrEmpty(str))
				{	
					continue;
				}
				//如果此行為「註解」則略過
				if(str[0] == '#')
				{
					continue;
				}
				try
				{
					// A row needs at least 20 tab-separated columns, indices 0 to 19; a shorter
					// one throws IndexOutOfRangeException into the catch, which logs the line with
					// its stack trace and skips it, so only fully read rows are added.
					columns = str.Split('\t');
					WeaponDataNode temp = new WeaponDataNode();
					// A failed TryParse writes 0 through the out argument, so unreadable numbers
					// become 0 rather than rejecting the row.
					int.TryParse(columns[0], out temp.m_iID);								//編號
					// The name is resolved only when the column holds an integer, otherwise
					// WeaponName stays empty; the description in column 19 works the same way.
					if(int.TryParse(columns[1], out stringID)== true)								//武器名稱字串
					{
						temp.WeaponName = Game.StringData.GetString(StringType.Equip, stringID);
					}
					temp.WeaponIcon = columns[2];                                        //武器圖號
					int.TryParse(columns[3], out temp.Job);                              //職業
					
					int.TryParse(columns[4], out temp.Grade);                            //階數
					int.TryParse(columns[5], out temp.Level);                            //強化等級
					int.TryParse(columns[6], out temp.Atk);                              //物攻
					int.TryParse(columns[7], out temp.MAtk);                             //魔攻
					// Invariant culture makes 0.15 parse the same on any device locale.
					float.TryParse(columns[8], NumberStyles.Float, CultureInfo.InvariantCulture, out temp.Crit);                           //爆擊率
					
					int.TryParse(columns[9], out temp.BuffType);                         //附加效果類型
					int.TryParse(columns[10], out temp.BuffTriggerProbability);          //附加效果機率
					int.TryParse(columns[11], out temp.BuffTime);                        //附加效果持續時間
					int.TryParse(columns[12], out temp.BuffValue);                       //附加效果參數
					
					int.TryParse(columns[13], out temp.TransformItem1);                  //進化素材1
					int.TryParse(columns[14], out temp.TransformItemNumber1);            //進化素材1數量
					int.TryParse(columns[15], out temp.TransformItem2);                  //進化素材2
					int.TryParse(columns[16], out temp.TransformItemNumber2);            //進化素材2數量
					int.TryParse(columns[17], out temp.TransformItem3);                  //進化素材3
					int.TryParse(columns[18], out temp.TransformItemNumber3);            //進化素材3數量
					
					if(int.TryParse(columns[19], out stringID)== true)	                            //武器說明
					{
						temp.WeaponDescription = Game.StringData.GetString(StringType.EquipInfo, stringID);
					}
					
					m_WeaponDataNodeList.Add(temp);
				}
				catch(Exception ex)
				{
					Debug.LogError("解析 " + assetName + " 時發生錯誤 : " + str + "\n堆疊：\n" + ex.StackTrace + "\n\n");
				}
			}
		}

        /// <summary>
        /// ID取得武器資料
        /// </summary>
        public WeaponDataNode GetWeaponDataNode(int id)
        {
            // Linear scan in load order; duplicate IDs return the first row, and no match returns
            // null.
            foreach (WeaponDataNode node in m_WeaponDataNodeList)
            {
                if (node == null)
                {
                    continue;
                }
                if (node.m_iID == id)
                {
                    return node;
                }
            }
            return null;
        }

		/// <summary>
		/// 依角色ID/等階/強化度取得武器資料
		/// </summary>
		public WeaponDataNode GetWeaponDataNode(string characterID, int grade, int level)
		{
			// 角色ID(C001/C002/C003/C004)的最後一個號碼對應到武器數據的職業
			int job = int.Parse(characterID.Substring(characterID.Length-1, 1));
			// The job is the ID's last character, e.g. C003 gives 3; a non-digit last character
			// throws FormatException and an empty ID makes Substring throw
			// ArgumentOutOfRangeException.
			return GetWeaponDataNode(job, grade, level);
		}

		/// <summary>
		/// 依角色ID/等階/強化度取得武器資料
		/// </summary>
		public WeaponDataNode GetWeaponDataNode(int characterID, int grade, int level)
		{
			foreach(WeaponDataNode node in m_WeaponDataNodeList)
			{
				if(node == null)
				{
					continue;
				}
				// characterID is matched against Job, and grade and level must match exactly; the
				// first such row in load order is returned.
				if(node.Job == characterID
				   && node.Grade == grade
				   && node.Level == level)
				{
					return node;
				}
			}
			return null;
		}

		/// <summary>
		/// 依據武器資料，取得下一個強化度數據
		/// </summary>
		public WeaponDataNode GetNextLevelWeaponDataNode(WeaponDataNode data)
		{
			if(null == data)
			{
				return null;
			}
			// At or past the highest level for the job and grade there is no next row, e.g. a
			// level-5 weapon when levels run 0 to 5.
			int maxLevel = GetWeaponMaxLevel(data);
			if(data.Level >= maxLevel)
			{
				return null;
			}
		
			// Find gives null when the next level is missing, e.g. levels 0, 1 and 3 give nothing
			// after 1.
			return m_WeaponDataNodeList.Find(x => x.Job == data.Job && x.Grade == data.Grade
			                                     && x.Level == data.Level+1);
		}

		/// <summary>
		/// 依據武器資料，取得最大的強化度數值
		/// </summary>
		public int GetWeaponMaxLevel(WeaponDataNode data)
		{
			if(data == null)
			{
				return 1;
			}
			List<WeaponDataNode> listData = m_WeaponDataNodeList.FindAll(x => x.Job == data.Job && x.Grade == data.Grade);
			// The highest level among rows with the same job and grade, e.g. levels 0 to 10 give
			// 10; if no row shares them, as for a node not from this list, Max on the empty list
			// throws InvalidOperationException, and a null argument gets 1.
			return listData.Max(x => x.Level);
		}

		public WeaponDataNode GetWeaponDataNodeByCharacter(CharacterBaseNode _CharacterBaseNode)
		{
			// The exact, case-sensitive IDs C001 to C004 map to jobs 1 to 4; any other ID keeps
			// job 0 and matches only rows whose job is 0.
			int job = 0;
			
			if(_CharacterBaseNode.m_strCharID.Equals("C001")) 
				job = 1;
			else if(_CharacterBaseNode.m_strCharID.Equals("C002")) 
				job = 2;
			else if(_CharacterBaseNode.m_strCharID.Equals("C003")) 
				job = 3;
			else if(_CharacterBaseNode.m_strCharID.Equals("C004")) 
				job = 4;
			
			return GetWeaponDataNode(job, _CharacterBaseNode.m_iWeaponGrade, _CharacterBaseNode.m_iWeaponLevel);
		}
	}
}
