/*
 * Holds one sort position together with the achievement data nodes placed under it; the list
 * starts empty.
 */
using System.Collections.Generic;


namespace OBRERIX.CW
{
	//排序用
	public class AchievementSortNode
	{
		public int m_iSort;										//順序
		public List<AchievementDataNode> m_AchievementDataNodeList;
		public AchievementSortNode()
		{
			this.m_AchievementDataNodeList= new List<AchievementDataNode>();
		}
	}
}
