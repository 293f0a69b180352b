/*
 * Holds one selectable item's index together with the Control references for its base, icon and
 * amount label.
 */
using UnityEngine;

namespace OBRERIX.CW.UI
{
    using OBRERIX.CW;
    using static OBRERIX.CW.Game;
    using static OBRERIX.CW.SharedLibrary.Result;

    class SelectItemNode
    {
        public int m_iIndex;
        public Control m_SelectItemBase;
        public Control m_SelectItemIcon;
        public Control m_LabelAmount;
    }
}
