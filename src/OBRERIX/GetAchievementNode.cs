/*
 * Plain record holding an integer page and an integer id.
 */
using UnityEngine;

namespace OBRERIX
{
	namespace CW
	{
		public class GetAchievementNode
		{
			public int m_iPage;
			public int m_iID;
		}
	}
}
