/*
 * Plain public-field record for one building's data, with no behavior.
 */
using UnityEngine;

namespace OBRERIX
{
	namespace CW
	{
		public class BuildingDataNode
		{
			public int m_iID;
			public int m_iLv;
			public bool m_bOpen;
			public bool m_bBuild;

			public int m_iType;
			public string m_strName;
		}
	}
}
