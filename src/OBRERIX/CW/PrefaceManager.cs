/*
 * Loads two tab-separated tables from Resources under Config once, when each manager's static
 * instance is first built, and serves lookups over them. PreImageDataManager turns PreImageData
 * rows into PrefaceDataNode entries. It files each row under a PrefaceGroupNode through
 * CheckPrefaceGroupNode, so rows sharing a first-column ID collect in file order.
 * PrefaceBaseDataManager turns PreBaseImageData rows into a flat list of PrefaceBaseDataNode keyed
 * by index. Both loaders skip blank and '#' lines, and a row that fails to parse is logged and
 * dropped while the rest still load.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;
using OBRERIX.CW;

namespace OBRERIX.CW
{
	/// <summary>
	/// 序幕表格單一節點資料結構
	/// </summary>
	public class PrefaceDataNode
	{
		public int m_iDepth;
		public string m_strTextureID;
		public Vector3 m_vecPos;
		/// <summary>
		/// Read from column 4; when 0, the loader leaves m_vecStartPos and m_vecEndPos at zero and
		/// never reads columns 5 and 6.
		/// </summary>
		public int m_iUsePos;
		public Vector3 m_vecStartPos;
		public Vector3 m_vecEndPos;
		public int m_iPosAniCurve;
		public float m_fPosTime;
		public float m_fPosDelayTime;
		/// <summary>
		/// Column 10; when 0, both rotation vectors stay zero and columns 11 and 12 are not read.
		/// </summary>
		public int m_iUseRot;
		public Vector3 m_vecStartRat;
		public Vector3 m_vecEndRat;
		public int m_iRatAniCurve;
		public float m_fRatTime;
		public float m_fRatDelayTime;
		/// <summary>
		/// Column 16; when 0, both scale vectors are set to Vector3.one rather than zero, and
		/// columns 17 and 18 are not read.
		/// </summary>
		public int m_iUseScale;
		public Vector3 m_vecStartScale;
		public Vector3 m_vecEndScale;
		public int m_iScaleAniCurve;
		public float m_fScaleTime;
		public float m_fScaleDelayTime;
		/// <summary>
		/// Column 22; unlike the other flags, the loader parses the start and end alpha columns
		/// whatever this holds.
		/// </summary>
		public int m_iUseAlpha;
		public float m_fStartAlpha;
		public float m_fEndAlpha;
		public int m_iAlphaAniCurve;
		public float m_fAlphaTime;
		public float m_fAlphaDelayTime;
	}

	/// <summary>
	/// 序幕群組資料結構
	/// </summary>
	public class PrefaceGroupNode 
	{
		/// <summary>
		/// Group I D
		/// </summary>
		public int m_iID;
		/// <summary>
		/// Images list
		/// </summary>
		public List<PrefaceDataNode> m_PrefaceDataNodeList;
		/// <summary>
		/// Initializes a new instance of the <see cref="OBRERIX.CW.PrefaceGroupNode"/> class.
		/// </summary>
		public PrefaceGroupNode()
		{
			// Creating the list here lets the loader append rows to a group as soon as
			// CheckPrefaceGroupNode returns it.
			m_PrefaceDataNodeList = new List<PrefaceDataNode>();
		}
	}

	/// <summary>
	/// 序幕管理器
	/// </summary>
	public class PreImageDataManager
	{
		/// <summary>
		/// 序幕資料集
		/// </summary>
		List<PrefaceGroupNode> m_PrefaceGroupList = new List<PrefaceGroupNode> ();

		/// <summary>
		/// A plain object like the other data managers, so its constructor may load the table.
		/// </summary>
		private static readonly PreImageDataManager instance = new PreImageDataManager ();
		/// <summary>
		/// 取得管理器物件實體.
		/// </summary>
		/// <value>管理器物件實體.</value>
		public static PreImageDataManager Singleton {
			get {
				return instance;
			}
		}
		
		/// <summary>
		/// 构造函数
		/// </summary>
		public PreImageDataManager ()
		{
			m_PrefaceGroupList = new List<PrefaceGroupNode>();			
			LoadFile("PreImageData");
		}
		
		/// <summary>
		/// 读取数据文件
		/// </summary>
		/// <param name="filePath">文件路径</param>
		private void LoadFile(string filePath)
		{
			// The path is relative to a Resources folder; a missing asset leaves the group list
			// empty and logs nothing.
			TextAsset text = Resources.Load("Config/" + filePath) as TextAsset;
			
			if (text == null)
				return;
			
			string[] all_strings = text.text.Split(new char[1] {'\n'});
			
			if (all_strings == null)	return;
			
			foreach (string one_line in all_strings)
			{	
				if (string.IsNullOrEmpty(one_line))		continue;			
				// Lines starting with '#' are treated as comments; a line of only spaces is not
				// skipped and instead fails int.Parse and is logged.
				if (one_line[0] == '#')		continue;
				
				try
				{
					// A row needs at least 28 tab-separated columns (indices 0 to 27); a shorter
					// one throws IndexOutOfRangeException, which the catch below logs, and extra
					// columns are ignored.
					string[] one_data_node = one_line.Split(new char[1] {'\t'});					

					// The group is found or created before the rest of the row is parsed, so a row
					// whose later columns fail still leaves its group, possibly empty, in the
					// list.
					PrefaceGroupNode Group = CheckPrefaceGroupNode(int.Parse(one_data_node[0]));
					
					PrefaceDataNode pfnode = new PrefaceDataNode();

					pfnode.m_iDepth = int.Parse(one_data_node[1]);
					pfnode.m_strTextureID = one_data_node[2];

					float x, y, z;
					// A vector is written as "x,y,z" within one column; for example "0,1.5,-2"
					// gives (0, 1.5, -2), fewer than three parts throws, and parts beyond the
					// third are ignored.
					string[] pos = one_data_node[3].Split(',');
					x = float.Parse(pos[0], CultureInfo.InvariantCulture);
					y = float.Parse(pos[1], CultureInfo.InvariantCulture);
					z = float.Parse(pos[2], CultureInfo.InvariantCulture);
					pfnode.m_vecPos = new Vector3(x, y, z);

					pfnode.m_iUsePos = int.Parse(one_data_node[4]);
					// A zero flag skips columns 5 and 6, so they may hold anything, but they must
					// still exist because later columns are addressed by fixed index.
					if(pfnode.m_iUsePos == 0){
						pfnode.m_vecStartPos = Vector3.zero;
						pfnode.m_vecEndPos = Vector3.zero;
					}else{
						pos = one_data_node[5].Split(',');
						x = float.Parse(pos[0], CultureInfo.InvariantCulture);
						y = float.Parse(pos[1], CultureInfo.InvariantCulture);
						z = float.Parse(pos[2], CultureInfo.InvariantCulture);
						pfnode.m_vecStartPos = new Vector3(x, y, z);

						pos = one_data_node[6].Split(',');
						x = float.Parse(pos[0], CultureInfo.InvariantCulture);
						y = float.Parse(pos[1], CultureInfo.InvariantCulture);
						z = float.Parse(pos[2], CultureInfo.InvariantCulture);
						pfnode.m_vecEndPos = new Vector3(x, y, z);
					}
					
					pfnode.m_iPosAniCurve = int.Parse(one_data_node[7]);
					// float.Parse uses the invariant culture, so a locale with a comma decimal
					// separator does not change how these columns parse.
					pfnode.m_fPosTime = float.Parse(one_data_node[8], CultureInfo.InvariantCulture);
					pfnode.m_fPosDelayTime = float.Parse(one_data_node[9], CultureInfo.InvariantCulture);
					pfnode.m_iUseRot = int.Parse(one_data_node[10]);
					if(pfnode.m_iUseRot == 0){
						pfnode.m_vecStartRat = Vector3.zero;
						pfnode.m_vecEndRat = Vector3.zero;
					}else{
						pos = one_data_node[11].Split(',');
						x = float.Parse(pos[0], CultureInfo.InvariantCulture);
						y = float.Parse(pos[1], CultureInfo.InvariantCulture);
						z = float.Parse(pos[2], CultureInfo.InvariantCulture);
						pfnode.m_vecStartRat = new Vector3(x, y, z);
					
						pos = one_data_node[12].Split(',');
						x = float.Parse(pos[0], CultureInfo.InvariantCulture);
						y = float.Parse(pos[1], CultureInfo.InvariantCulture);
						z = float.Parse(pos[2], CultureInfo.InvariantCulture);
						pfnode.m_vecEndRat = new Vector3(x, y, z);
					}

					pfnode.m_iRatAniCurve = int.Parse(one_data_node[13]);
					pfnode.m_fRatTime = float.Parse(one_data_node[14], CultureInfo.InvariantCulture);
					pfnode.m_fRatDelayTime = float.Parse(one_data_node[15], CultureInfo.InvariantCulture);

					pfnode.m_iUseScale = int.Parse(one_data_node[16]);
					if(pfnode.m_iUseScale == 0){
						pfnode.m_vecStartScale = Vector3.one;
						pfnode.m_vecEndScale = Vector3.one;
					}else{
						pos = one_data_node[17].Split(',');
					
						x = float.Parse(pos[0], CultureInfo.InvariantCulture);
						y = float.Parse(pos[1], CultureInfo.InvariantCulture);
						z = float.Parse(pos[2], CultureInfo.InvariantCulture);
						pfnode.m_vecStartScale = new Vector3(x, y, z);
					
						pos = one_data_node[18].Split(',');
					
						x = float.Parse(pos[0], CultureInfo.InvariantCulture);
						y = float.Parse(pos[1], CultureInfo.InvariantCulture);
						z = float.Parse(pos[2], CultureInfo.InvariantCulture);
						pfnode.m_vecEndScale = new Vector3(x, y, z);
					}
					
					pfnode.m_iScaleAniCurve = int.Parse(one_data_node[19]);
					pfnode.m_fScaleTime = float.Parse(one_data_node[20], CultureInfo.InvariantCulture);
					pfnode.m_fScaleDelayTime = float.Parse(one_data_node[21], CultureInfo.InvariantCulture);
					pfnode.m_iUseAlpha = int.Parse(one_data_node[22]);
					// Parsed whatever m_iUseAlpha holds, so columns 23 and 24 must be valid
					// numbers on every row.
					pfnode.m_fStartAlpha = float.Parse(one_data_node[23], CultureInfo.InvariantCulture);
					pfnode.m_fEndAlpha = float.Parse(one_data_node[24], CultureInfo.InvariantCulture);
				
					pfnode.m_iAlphaAniCurve = int.Parse(one_data_node[25]);
					pfnode.m_fAlphaTime = float.Parse(one_data_node[26], CultureInfo.InvariantCulture);
					pfnode.m_fAlphaDelayTime = float.Parse(one_data_node[27], CultureInfo.InvariantCulture);
					// The node is added only after every column parsed, so a failing row
					// contributes nothing to its group.
					Group.m_PrefaceDataNodeList.Add(pfnode);
				}
				catch (Exception ex)
				{
					// Logs the whole failing line and moves on; one bad row never stops the
					// remaining rows from loading.
					Debug.LogError("解析 " + filePath.ToString() + " 時發生錯誤 : " + one_line);
				}
			}
		}

		/// <summary>
		/// Find-or-create by group ID with a linear scan; a new group is appended, so groups are
		/// ordered by first appearance in the file, and any caller passing an unknown ID adds an
		/// empty group.
		/// </summary>
		public PrefaceGroupNode CheckPrefaceGroupNode(int iIndex)
		{
			for (int i = 0; i < m_PrefaceGroupList.Count; i++)
			{
				if (m_PrefaceGroupList[i].m_iID == iIndex)
					return m_PrefaceGroupList[i];
			}

			PrefaceGroupNode temp = new PrefaceGroupNode();
			temp.m_iID = iIndex;
			m_PrefaceGroupList.Add (temp);
			return temp;
		}

		/// <summary>
		/// Read-only counterpart of CheckPrefaceGroupNode: returns null instead of creating a group
		/// when the ID is absent.
		/// </summary>
		public PrefaceGroupNode GetPrefaceGroupNode(int iIndex)
		{
			for (int i = 0; i < m_PrefaceGroupList.Count; i++)
			{
				if (m_PrefaceGroupList[i].m_iID == iIndex)
					return m_PrefaceGroupList[i];
			}
			
			return null;
		}
	}

	

	/// <summary>
	/// 引導節點
	/// </summary>
	public class PrefaceBaseDataNode
	{
		/// <summary>
		/// Column 0; GetPrefaceBaseDataNode returns the first row with a given index, so later
		/// duplicates are never returned.
		/// </summary>
		public int m_iIndex;
		public string m_strImageID;
		public Vector3 m_vecStartPos;
		public Vector3 m_vecEndPos;
		public float m_fDuration;
	}
	/// <summary>
	/// 引導管理器
	/// </summary>
	public class PrefaceBaseDataManager
	{
		/// <summary>
		/// 教學節點
		/// </summary>
		List<PrefaceBaseDataNode> m_PrefaceBaseDataNodeList;

		/// <summary>
		/// Also a plain object, built once with new.
		/// </summary>
		private static readonly PrefaceBaseDataManager instance = new PrefaceBaseDataManager ();
		public static PrefaceBaseDataManager Singleton {
			get {
				return instance;
			}
		}
		
		/// <summary>
		/// 构造函数
		/// </summary>
		public PrefaceBaseDataManager ()
		{
			m_PrefaceBaseDataNodeList = new List<PrefaceBaseDataNode>();			
			LoadFile("PreBaseImageData");
		}
		
		/// <summary>
		/// 读取数据文件
		/// </summary>
		/// <param name="filePath">文件路径</param>
		private void LoadFile(string filePath)
		{
			// Rows here have five tab-separated columns: index, image ID, start "x,y,z", end
			// "x,y,z" and duration; a missing asset leaves the list empty.
			TextAsset text = Resources.Load("Config/" + filePath) as TextAsset;
			
			if (text == null)
				return;
			
			string[] all_strings = text.text.Split(new char[1] {'\n'});
			
			if (all_strings == null)	return;
			
			foreach (string one_line in all_strings)
			{	
				if (string.IsNullOrEmpty(one_line))		continue;			
				if (one_line[0] == '#')		continue;
				
				try
				{
					string[] one_data_node = one_line.Split(new char[1] {'\t'});					
					
					PrefaceBaseDataNode one_node = new PrefaceBaseDataNode();
					
					one_node.m_iIndex = int.Parse(one_data_node[0]);
					one_node.m_strImageID = one_data_node[1];

					float x, y, z;
					string[] pos = one_data_node[2].Split(',');
					x = float.Parse(pos[0], CultureInfo.InvariantCulture);
					y = float.Parse(pos[1], CultureInfo.InvariantCulture);
					z = float.Parse(pos[2], CultureInfo.InvariantCulture);
					one_node.m_vecStartPos = new Vector3(x, y, z);

					pos = one_data_node[3].Split(',');
					x = float.Parse(pos[0], CultureInfo.InvariantCulture);
					y = float.Parse(pos[1], CultureInfo.InvariantCulture);
					z = float.Parse(pos[2], CultureInfo.InvariantCulture);
					one_node.m_vecEndPos = new Vector3(x, y, z);

					one_node.m_fDuration = float.Parse(one_data_node[4], CultureInfo.InvariantCulture);
										
					m_PrefaceBaseDataNodeList.Add(one_node);
				}
				catch (Exception ex)
				{
					Debug.LogError("解析 " + filePath.ToString() + " 時發生錯誤 : " + one_line);
				}
			}
		}
		
		/// <summary>
		/// Linear scan in load order; returns null when no row has the index, including when the
		/// file was missing.
		/// </summary>
		public PrefaceBaseDataNode GetPrefaceBaseDataNode(int iIndex)
		{
			for (int i = 0; i < m_PrefaceBaseDataNodeList.Count; i++)
			{
				if (m_PrefaceBaseDataNodeList[i].m_iIndex == iIndex)
					return m_PrefaceBaseDataNodeList[i];
			}
			
			return null;
		}
	}
}
