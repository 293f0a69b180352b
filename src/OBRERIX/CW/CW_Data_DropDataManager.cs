/*
 * Holds the drop table types and a singleton that loads Config/DropData.txt at construction. Each
 * row gives a drop ID, a loop count and then reward triples of item, amount and rate.
 * GetDropRateData looks up one drop ID, passes its rates to AccumulationProbability and returns
 * the chosen entry. It logs and returns null when the ID is unknown, the list is empty or the
 * chosen index is out of range.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace OBRERIX.CW
{
	public class DropDataRateNode
	{
		public int m_iRewardID;
		public int m_iAmount;
		public float m_fRate;
		
		public DropDataRateNode()
		{
		}
	}
	
	public class DropDataNode
	{
		public int m_iID;
		public int m_iLoopTime;
		
		public List<DropDataRateNode> m_DropList = new List<DropDataRateNode>();
		
		public DropDataNode()
		{
		}
	}
	
	public class DropDataManager
	{
		private List<DropDataNode> m_DropDataNodeList;
		
		public DropDataManager()
		{
			m_DropDataNodeList = new List<DropDataNode>();
			LoadFile( "Config", "DropData" );
		}
		
		private static readonly DropDataManager instance = new DropDataManager();
		
		//Instance
		public static DropDataManager Singleton
		{
			get{ return instance; }
		}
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
					
					DropDataNode node = new DropDataNode();
					
					node.m_iID = int.Parse( fields[0] );
					node.m_iLoopTime = int.Parse( fields[1] );
					
					// Triples start at column 3, so column 2 is never read. For example "7 1 x 501
					// 2 0.25 0 0 0" gives one reward, 501 x2 at rate 0.25. A triple with an empty
					// or 0 item ID is skipped. A truncated triple throws, and the whole row is
					// dropped.
					for( int i = 3 ;i < fields.Length; i += 3 )
					{
						DropDataRateNode nodeReward = new DropDataRateNode();
						
						if( string.IsNullOrEmpty( fields[ i ] ) ) continue;
						if( int.Parse( fields[i] ) == 0 ) continue;
						
						nodeReward.m_iRewardID = int.Parse( fields[i] );
						nodeReward.m_iAmount =int.Parse( fields[i + 1] );
						// The invariant culture makes "0.25" parse the same on any device locale.
						nodeReward.m_fRate = float.Parse( fields[i + 2] , CultureInfo.InvariantCulture);
						
						node.m_DropList.Add( nodeReward );
					}
					
					m_DropDataNodeList.Add( node );
				}
				catch( Exception e )
				{
					Debug.LogError( "解析 " + assetName + " 時發生錯誤 : " + txt + "\n" + e.StackTrace + "\n\n" );					
					continue;
				}
			}
		}
		
		public DropDataNode GetDropDataNode( int iID )
		{
			for( int i = 0 ; i < m_DropDataNodeList.Count; i++ )
			{
				if( m_DropDataNodeList[i].m_iID == iID )
				{
					return m_DropDataNodeList[i];
				}
			}
			
			return null;
		}
		
		public DropDataRateNode GetDropRateData( int iDropID )
		{
			DropDataNode data = GetDropDataNode( iDropID );
			if( data == null )
			{
				Debug.LogError( "GetDropRateData 掉寶無資料 ID = " + iDropID.ToString() );
				return null;
			}
			
			List<DropDataRateNode> dropDataRateList = data.m_DropList;
			
			if( dropDataRateList.Count <= 0 )
			{
				Debug.LogError( "GetDropRateData 掉寶List是空的 ID = " + iDropID.ToString() );
				return null;
			}
			
			AccumulationProbability.Init();
			
			for( int i = 0 ; i < dropDataRateList.Count ;i++ )
			{
				// The indices passed in are list positions, so the index that comes back maps
				// straight into m_DropList once the range check below passes.
				AccumulationProbability.SetData( i, dropDataRateList[i].m_fRate );
			}
			int index = AccumulationProbability.GetItemID();
			
			if( index < 0 || index >= dropDataRateList.Count  )
			{
				Debug.LogError( "GetDropRateData 掉寶 List 的索引值錯誤 ID = " + iDropID.ToString() + " index = " + index.ToString() );
				return null;
			}
			
			return dropDataRateList[index];
		}
	}
}
