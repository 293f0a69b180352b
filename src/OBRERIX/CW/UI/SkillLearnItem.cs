/*
 * Holds public Control references for one skill entry's LV, skill name, selection, new and money
 * parts, with no logic of its own.
 */
namespace OBRERIX.CW.UI
{
	internal class SkillLearnItem
	{
		public Control m_SkillBase;

		public Control m_LVMaxImage;

		public Control m_LvBase;

		public Control m_LabelLV;

		public Control m_LvImage;

		public Control m_SkillNameBase;

		public Control m_LabelSkillName;

		public Control m_SelectedBox;

		public Control m_NewImage;

		public Control m_MoneyBase;

		public Control m_LabelMoney;
	}
}
