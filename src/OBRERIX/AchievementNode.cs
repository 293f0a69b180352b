/*
 * Pairs an integer page with a list of achievement item nodes, created empty.
 */
using System.Collections.Generic;
using UnityEngine;

namespace OBRERIX
{
	namespace CW
	{
		public class AchievementNode
		{
			public int m_iPage;
			public List<AchievementItemNode> m_AchievementItemList = new List<AchievementItemNode>();
		}
	}
}
