/*
 * Plain record of a boolean status and an integer index.
 */
using UnityEngine;

namespace OBRERIX
{
	namespace CW
	{
		public class MapBuildCloudNode
		{
			public bool m_bStatus;
			public int m_iIndex;
		}
	}
}
