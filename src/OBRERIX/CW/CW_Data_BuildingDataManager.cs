/*
 * Holds node types for building data and a singleton that loads Config/BuildData.txt at
 * construction. Each tab-separated row describes one level of one building. Rows are grouped into
 * a BuildingGroupNode by building ID, and a group's name, type and tip come from the first row
 * seen for that ID. Level rows keep file order within their group. Material requirements are read
 * as pairs from column 14 onward. The query methods scan the groups linearly by ID, and the level
 * checks use the number of level rows.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace OBRERIX.CW
{
	
	public class BuildingMaterialNode
	{
		public int m_iMaterialID;
		public int m_iAmount;
		
		public BuildingMaterialNode()
		{
		}
	}
	
	public class BuildingLevelDataNode
	{
		public string m_strIConID;
		public int m_iBuildingValue;
		public string m_strSceneID;
		public int m_iBuildType;
		public string m_strLockStage;
		public string m_strLockBuilding;
		public string m_strLockLv;
		public string m_strLockMovie;
		public int m_iUnlockComplete;
		public int m_iLevel;
		public int m_iNextMoney;
		public List<BuildingMaterialNode> m_BuildingMaterialNodeList;
		
		public BuildingLevelDataNode()
		{
			m_BuildingMaterialNodeList = new List<BuildingMaterialNode>();
		}
	}
	
	
	public class BuildingGroupNode
	{
		/// <summary>
		/// m_iType of the stat buildings (PlayerStatus adds 3 to HP, 4 to MP)
		/// </summary>
		public enum eType
		{
			HP = 3,
			/// <summary>
			/// The implicit values follow HP = 3, so MP is 4, DEF is 5 and MDEF is 6.
			/// </summary>
			MP,
			DEF,
			MDEF
		}

		public int m_iID;
		public string m_strName;
		public int m_iType;
		public string m_strTip;		
		public List<BuildingLevelDataNode> m_LevelDataNodeList;

		public BuildingGroupNode()
		{
			m_LevelDataNodeList = new List<BuildingLevelDataNode>();
		}
	}
	public class BuildingDataManager
	{
		private static readonly BuildingDataManager instance = new BuildingDataManager();
		public static BuildingDataManager Singleton
		{
			get{ return instance; }
		}
		public BuildingDataManager()
		{
			m_BuildingGroupList = new List<BuildingGroupNode>();
			LoadFile( "Config", "BuildData" );
		}
		
		public List<BuildingGroupNode> m_BuildingGroupList;
		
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
					
					//ID 名稱 屬性類型 說明 圖標 動畫 場景 前置條件 NC錢
					int gID = int.Parse( fields[0] );
					int gName = int.Parse( fields[1] );
					int gType = int.Parse( fields[2] );
					int gTip = int.Parse( fields[3] );
					
					// The group is created before the level row parses, so a failing row can leave
					// a group with no levels. Later rows with the same ID cannot change its name,
					// type or tip.
					BuildingGroupNode buildingGroupNode = CheckBuildingGroupNode( gID, gName, gType, gTip );
					
					BuildingLevelDataNode node = new BuildingLevelDataNode();
					//圖示檔名
					node.m_strIConID = fields[4];
					//場景檔名
					int sceneID = 0;
					// The value "12" gives m_iBuildingValue 12 and an empty scene name. The value
					// "Town01" gives scene "Town01" and a value of 0.
					if( !int.TryParse( fields[5], out sceneID ) )
					{
						
						//若無法轉換 代表是檔名
						node.m_strSceneID = fields[5];
						node.m_iBuildingValue = 0;
					}
					else
					{
						node.m_strSceneID = string.Empty;
						
						
						//若有轉換 代表是數值 沒有檔名
						node.m_iBuildingValue = int.Parse( fields[5] );
					}
					
					//派系
					node.m_iBuildType = int.Parse( fields[6] );
					//前置條件 關卡
					node.m_strLockStage = fields[7];
					//前置條件 建築物件
					node.m_strLockBuilding = fields[8];
					//前置條件 等級
					node.m_strLockLv = fields[9];
					//播放劇情
					node.m_strLockMovie = fields[10];
					//解鎖顯示
					node.m_iUnlockComplete = int.Parse( fields[11] );
					//升級建築資訊
					node.m_iLevel = int.Parse( fields[12] );
					node.m_iNextMoney = int.Parse( fields[13] );
					// Pairs run from column 14 onward, and pairs whose material ID is 0 are
					// skipped. For example "101","5","0","0" gives one material, 101 x5. A nonzero
					// ID without a following amount column throws, and the whole row is dropped.
					for( int i = 14 ; i < fields.Length ; i+=2 )
					{
						if( int.Parse( fields[i] ) == 0 ) continue;
						BuildingMaterialNode materialNode = new BuildingMaterialNode();
						materialNode.m_iMaterialID = int.Parse( fields[i] );
						materialNode.m_iAmount = int.Parse( fields[i+1] );
						node.m_BuildingMaterialNodeList.Add( materialNode );
					}
					
					buildingGroupNode.m_LevelDataNodeList.Add( node );
				}
				catch( Exception )
				{
					Debug.LogError( "解析 " + assetName + " 時發生錯誤 : " + txt );
					continue;
				}
			}
		}
		
		private BuildingGroupNode CheckBuildingGroupNode( int iID, int iNameID, int iType, int iTip )
		{
			for( int i = 0 ; i < m_BuildingGroupList.Count; i++ )
			{
				if( iID == m_BuildingGroupList[i].m_iID )
				{
					return m_BuildingGroupList[i];
				}
			}
			
			BuildingGroupNode newNode = new BuildingGroupNode();
			newNode.m_iID = iID;
			// The name and tip come from string tables 14 and 16 by ID.
			newNode.m_strName = Game.StringData.GetString( 14, iNameID );
			newNode.m_iType = iType;
			newNode.m_strTip = Game.StringData.GetString( 16, iTip );
			
			m_BuildingGroupList.Add( newNode );
			return newNode;
		}
		
		public string GetBuildingName( int iID )
		{
			for( int i = 0 ; i < m_BuildingGroupList.Count; i++ )
			{
				if( m_BuildingGroupList[i].m_iID == iID )
				{
					return m_BuildingGroupList[i].m_strName;
				}
			}
			return string.Empty;
		}
		
		public BuildingGroupNode GetBuildingGroupNode( int iID )
		{
			for( int i = 0 ; i < m_BuildingGroupList.Count; i++ )
			{
				if( m_BuildingGroupList[i].m_iID == iID )
				{
					return m_BuildingGroupList[i];
				}
			}
			return null;
		}
		
		
		/// <summary>
		/// This matches the row's m_iLevel value, not its position in the list.
		/// </summary>
		public BuildingLevelDataNode GetBuildingLevelDataNode( int iID, int iLevel )
		{
			for( int i = 0 ; i < m_BuildingGroupList.Count; i++ )
			{
				if( m_BuildingGroupList[i].m_iID != iID ) continue;
				
				for( int k = 0 ; k < m_BuildingGroupList[i].m_LevelDataNodeList.Count; k++ )
				{
					if( m_BuildingGroupList[i].m_LevelDataNodeList[k].m_iLevel == iLevel )
					{
						return m_BuildingGroupList[i].m_LevelDataNodeList[k];
					}
				}
			}
			return null;
		}
		
		public int GetMaxLv( int iID )
		{
			for( int i = 0 ; i < m_BuildingGroupList.Count; i++ )
			{
				if( m_BuildingGroupList[i].m_iID != iID ) continue;
				// This returns the number of level rows, not the highest m_iLevel. An unknown ID
				// gives 1.
				return m_BuildingGroupList[i].m_LevelDataNodeList.Count;
			}
			return 1;
		}
		
		public bool CheckLv( int iID, int iLevel )
		{
			for( int i = 0 ; i < m_BuildingGroupList.Count; i++ )
			{
				if( m_BuildingGroupList[i].m_iID != iID ) continue;
				
				// For a group with 5 level rows, level 5 returns true, while 3 and 7 both return
				// false. An unknown ID also returns false.
				if( iLevel == m_BuildingGroupList[i].m_LevelDataNodeList.Count ) 
				{
					return true;
				}
				else if( iLevel < m_BuildingGroupList[i].m_LevelDataNodeList.Count ) 
				{
					return false;
				}
			}
			return false;
		}		
	}//end BuildingDataManager
	
	
}//end OBRERIX.CW
