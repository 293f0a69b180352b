/*
 * A static singleton whose constructor loads Config/AchievementData.txt through Game.AssetBundle.
 * The file is split into tab-separated rows, and each row becomes an AchievementDataNode. Nodes
 * are grouped into AchievementSortNode buckets by the sort column, and buckets keep the order in
 * which their sort values first appear. Empty rows and rows starting with '#' are skipped. A row
 * that throws while parsing is logged and dropped. Lookups are linear scans over the buckets.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace OBRERIX.CW
{
	//..............數據資料
	public class AchievementDataManager
	{
		private static readonly AchievementDataManager instance = new AchievementDataManager();
		public static AchievementDataManager Singleton
		{
			get{ return instance; }
		}
		public AchievementDataManager()
		{
			m_AchievementSortNodeList = new List<AchievementSortNode>();
			
			LoadFile( "Config", "AchievementData" );
		}
		
		public List<AchievementSortNode> m_AchievementSortNodeList;

		private void LoadFile( string bundleFolder, string assetName )
		{
			TextAsset txtAsset = Game.AssetBundle.Load( bundleFolder, assetName + ".txt" ) as TextAsset;
			if( txtAsset == null ) return;

			string[] rows = txtAsset.text.Split( '\n' );
			if( rows == null ) return;

			string[] fields;
			foreach( string txt in rows )
			{
				try
				{
					if( string.IsNullOrEmpty( txt ) ) continue;
					if( txt[0] == '#' ) continue;
					
					fields = txt.Split( '\t' );
					//	順序、排序、名稱、提示信息、觸發類型、觸發值、前置類型、前置EventID、獎勵道具ID、獎勵數量、檢查類型、檢查值
					AchievementSortNode achievementSortNode = CheckAchievementDataNode( int.Parse( fields[1] ) );					
		
					AchievementDataNode node = new AchievementDataNode();
					// The columns map as follows: 0 is the ID, 2 the icon, 3 and 4 are string IDs
					// in string tables 20 and 21, 5 and 6 are the trigger type and value, 7 and 8
					// are comma lists, and 9 to 12 are the reward item, amount, display flag and
					// check value.
					node.m_iID = int.Parse( fields[0] );
					node.m_strIconID = fields[2];
					node.m_strName = Game.StringData.GetString( 20, int.Parse( fields[3] ) );
					node.m_stTip = Game.StringData.GetString( 21, int.Parse( fields[4] ) );					
					node.m_iType = int.Parse( fields[5] );
					node.m_strTypeValue = fields[6];
					
					// Zero entries are dropped from the comma lists, so "0,3,5" yields [3, 5] and
					// "0" yields an empty list. A non-numeric entry drops the whole row.
					string[] ary = fields[7].Split(',');
					for( int i = 0 ; i < ary.Length ; i++ )
					{
						if( int.Parse(ary[i]) != 0 )
						node.m_FrontTypeList.Add( int.Parse(ary[i]) );
					}
					
					ary = fields[8].Split(',');
					for( int i = 0 ; i < ary.Length ; i++ )
					{
						if( int.Parse(ary[i]) != 0 )
						node.m_FrontIDList.Add( int.Parse(ary[i]) );
					}					
					
					node.m_iItemID = int.Parse( fields[9] );
					node.m_iAmount = int.Parse( fields[10] );
					node.m_iShowSchedule = int.Parse( fields[11] );
					node.m_iCheckValue = int.Parse( fields[12] );	
															
					achievementSortNode.m_AchievementDataNodeList.Add( node );						
				}				
				catch( Exception )
				{
					Debug.LogError( "解析 " + assetName + " 時發生錯誤 : " + txt );					
					continue;
				}
			}
		}
		
		/// <summary>
		/// This is the find-or-create step used during loading. A sort value that has not been seen
		/// yet appends a new empty bucket.
		/// </summary>
		private AchievementSortNode CheckAchievementDataNode( int m_iSort )
		{
			for( int i = 0 ; i < m_AchievementSortNodeList.Count; i++ )
			{
				if( m_iSort == m_AchievementSortNodeList[i].m_iSort )
				{
					return m_AchievementSortNodeList[i];
				}
			}
			
			AchievementSortNode achievementSortNode = new AchievementSortNode();
			achievementSortNode.m_iSort = m_iSort;
			m_AchievementSortNodeList.Add( achievementSortNode );
			return achievementSortNode;
		}
		
		//...........依分類排列
		public AchievementSortNode GetAchievementSortNode( int iSort )
		{
			for( int i = 0 ; i < m_AchievementSortNodeList.Count; i++ )
			{
				if( m_AchievementSortNodeList[i].m_iSort == iSort )
				{
					return m_AchievementSortNodeList[i];
				}
			}			
			return null;
		}
		
		/// <summary>
		/// Both keys are needed, because the ID is only searched within the bucket whose sort value
		/// matches.
		/// </summary>
		public AchievementDataNode GetAchievementDataNode( int iSort, int iID )
		{
			for( int i = 0 ; i < m_AchievementSortNodeList.Count; i++ )
			{
				if( m_AchievementSortNodeList[i].m_iSort == iSort )
				{
					for( int j = 0 ; j < m_AchievementSortNodeList[i].m_AchievementDataNodeList.Count; j++ )
					{
						if( m_AchievementSortNodeList[i].m_AchievementDataNodeList[j].m_iID == iID )
						{
							return m_AchievementSortNodeList[i].m_AchievementDataNodeList[j];
						}
					}
				}
			}
			return null;
		}		
	}//end public class AchievementDataManager
}
