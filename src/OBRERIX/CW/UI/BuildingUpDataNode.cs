/*
 * Derives from BuildingDataNode and only adds two public fields, a bool and an int.
 */
using System.Runtime.CompilerServices;
using UnityEngine;
using OBRERIX.CW;
namespace OBRERIX.CW.UI
{
	internal class BuildingUpDataNode:BuildingDataNode{
		public bool m_bHave;
		public int m_iMaxLV;
	}
}
