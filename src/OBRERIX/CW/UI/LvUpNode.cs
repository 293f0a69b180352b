/*
 * Plain data holder: an index, an ID, and an old and a current level.
 */
using UnityEngine;

namespace OBRERIX.CW.UI
{
	public class LvUpNode
	{
		public int m_iIndex;
		public string m_strID;
		public int m_iOldLV;
		public int m_iNowLV;
		
        public LvUpNode()
        {
		}
	}

}
