/*
 * Defines two plain data holders: one with an index, an ID and a value, and one that groups a row
 * control with separate lists of controls for item backgrounds, select boxes, icons, wearing
 * images, count labels and level images.
 */
using UnityEngine;
using System.Collections.Generic;
using OBRERIX.CW.UI;
using OBRERIX;

namespace OBRERIX.CW.UI
{
    class SequenceNode
    {
        public int m_iIndex;
        public int m_iID;
        public int m_iValue;
    };

    class BackPackRowNode
    {
        public int m_iIndex;
        public Control m_Row;
        public List<Control> m_ItemBackgroudList;
        public List<Control> m_SelectBoxList;
        public List<Control> m_ItemIconList;
        public List<Control> m_WearingImageList;
        public List<Control> m_LabelCountList;
        public List<Control> m_LvImageList;

        /// <summary>
        /// Creates every list empty, so code that fills a row can call Add on any of them without
        /// first checking for null.
        /// </summary>
        public BackPackRowNode()
        {
            m_ItemBackgroudList = new List<Control>();
            m_SelectBoxList = new List<Control>();
            m_ItemIconList = new List<Control>();
            m_WearingImageList = new List<Control>();
            m_LabelCountList = new List<Control>();
            m_LvImageList = new List<Control>();
        }
    };
}
