/*
 * Plain record grouping a page, an index within that page, and an amount.
 */
using UnityEngine;

namespace OBRERIX.CW.UI
{
    using OBRERIX.CW;
    using static OBRERIX.CW.Game;
    using static OBRERIX.CW.SharedLibrary.Result;

    class SellNode
    {
        public int m_iPage;
        public int m_iIndex;
        public int m_iAmount;
    }
}
