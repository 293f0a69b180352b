/*
 * Groups Control references into two plain holders, one for a building item and one for a material
 * item, with no logic of their own.
 */
using UnityEngine;
namespace OBRERIX.CW.UI
{
	internal class BuildingItemNode{
		public Control m_BuildingItemBase;
		public Control m_LabelBuildingName;
		public Control m_buildingNameBase;
		public Control m_NewImage;
		public Control m_SelectEffect ;
	}
		
	internal class MaterialItemNode{
		public Control m_ItemBase;
		public Control m_LabelCount;
		public Control m_ItemIcon;
		public Control m_LabelHave;
		public Control m_ItemSelect;
	}
	
}
