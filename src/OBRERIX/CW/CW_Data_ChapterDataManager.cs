/*
 * Holds the chapter record type and a singleton that loads Config/ChapterData.txt at construction,
 * one chapter per tab-separated row across 17 columns. Tooltip and name are resolved from string
 * table 5, and the stage label from table 6, while the row is parsed. Each chapter lists three
 * stage level IDs, each with its own image. Chapters can be looked up directly by ID. They can
 * also be found in reverse from any of the three stage level IDs, where the first chapter in file
 * order that contains the stage wins. Malformed rows are logged and skipped.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace OBRERIX.CW
{
	public class ChapterDataNode
	{
		public int m_iID;
		public int m_iChapterFront;
		public string m_strTooltip;
		public string m_strBaseImageName;
		public string m_strWordImageName;

		public string m_strZoneName;

		/// <summary>
		/// This holds display text from string table 6, not a numeric stage ID.
		/// </summary>
		public string m_strStageID;
		public int m_iLevelID1;
		public string m_strImageID1;
		public int m_iLevelID2;
		public string m_strImageID2;
		public int m_iLevelID3;
		public string m_strImageID3;
		
		public int m_iReward1;
		public int m_iReward2;
		public int m_iReward3;
		
		public string m_strName;
		
		public ChapterDataNode()
		{
		}
	}
	
	public class ChapterDataManager
	{
		private static readonly ChapterDataManager instance = new ChapterDataManager();
		public static ChapterDataManager Singleton
		{
			get{ return instance; }
		}
		public ChapterDataManager()
		{
			m_ChapterDataNodeList = new List<ChapterDataNode>();		
			LoadFile( "Config", "ChapterData" );			
		}
		
		public List<ChapterDataNode> m_ChapterDataNodeList;
		
		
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
					
					ChapterDataNode node = new ChapterDataNode();
					
					node.m_iID = int.Parse( fields[0] );					
					node.m_iChapterFront = int.Parse( fields[1] );
					node.m_strTooltip = Game.StringData.GetString( 5, int.Parse( fields[2] ) );
					
					node.m_strBaseImageName = fields[3];
					node.m_strWordImageName = fields[4];

					node.m_strZoneName = fields[5];
					
					// The raw column is a string ID, and the text is resolved once here at load
					// time.
					node.m_strStageID = Game.StringData.GetString( 6, int.Parse(fields[6]) );
					node.m_iLevelID1 = int.Parse(fields[7]);
					node.m_strImageID1 = fields[8];
					node.m_iLevelID2 = int.Parse(fields[9]);
					node.m_strImageID2 = fields[10];
					node.m_iLevelID3 = int.Parse(fields[11]);
					node.m_strImageID3 = fields[12];			
					
					node.m_iReward1 = int.Parse( fields[13] );
					node.m_iReward2 = int.Parse( fields[14] );
					node.m_iReward3 = int.Parse( fields[15] );
					
					// Column 16 is resolved through string table 5, the same table as the tooltip
					// in column 2.
					node.m_strName = Game.StringData.GetString( 5, int.Parse( fields[16] ) );
					
					m_ChapterDataNodeList.Add( node );
				}
				catch( Exception )
				{
					Debug.LogError( "解析 " + assetName + " 時發生錯誤 : " + txt );
					continue;
				}
			}
		}
		
		public ChapterDataNode GetChapterDataNode( int iID )
		{
			for( int i = 0 ; i < m_ChapterDataNodeList.Count; i++ )
			{
				if( m_ChapterDataNodeList[i].m_iID == iID )
				{
					return m_ChapterDataNodeList[i];
				}
			}
			return null;
		}
		
		/// <summary>
		/// Checks the three level slots of each chapter in order, and returns empty text when no
		/// chapter lists the stage.
		/// </summary>
		public string GetChapterNameByStageID( int iID )
		{
			for( int i = 0 ; i < m_ChapterDataNodeList.Count; i++ )
			{
				if( m_ChapterDataNodeList[i].m_iLevelID1 == iID )
				{
					return m_ChapterDataNodeList[i].m_strStageID;
				}
				if( m_ChapterDataNodeList[i].m_iLevelID2 == iID )
				{
					return m_ChapterDataNodeList[i].m_strStageID;
				}
				if( m_ChapterDataNodeList[i].m_iLevelID3 == iID )
				{
					return m_ChapterDataNodeList[i].m_strStageID;
				}
			}
			return string.Empty;
		}
		
		public int GetChapterIDByStageID( int iID )
		{
			for( int i = 0 ; i < m_ChapterDataNodeList.Count; i++ )
			{
				if( m_ChapterDataNodeList[i].m_iLevelID1 == iID )
				{
					return m_ChapterDataNodeList[i].m_iID;
				}
				if( m_ChapterDataNodeList[i].m_iLevelID2 == iID )
				{
					return m_ChapterDataNodeList[i].m_iID;
				}
				if( m_ChapterDataNodeList[i].m_iLevelID3 == iID )
				{
					return m_ChapterDataNodeList[i].m_iID;
				}
			}
			
			// A result of 0 cannot be told apart from a chapter whose ID is 0.
			return 0;
		}
	}//end public class ChapterDataManager
}
