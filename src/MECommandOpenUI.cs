/*
 * Opens a UI of a given type by passing the type and an ID to RunOpenUI on the UIMovieEvent
 * screen.
 */
using UnityEngine;
using System.Xml;

public class MECommandOpenUI : MECommand
{
    public int m_iOpenUIType = 0;
    public int m_iID = 0;

    public MECommandOpenUI(int iOpenUIType, int iID)
    {
        m_iOpenUIType = iOpenUIType;
        m_iID = iID;
    }

    public MECommandOpenUI(XmlNode _XmlNode)
    {
        m_iOpenUIType = int.Parse(GetInnerText( _XmlNode , "OpenUIType" ,"0" ));
        // The ID is read only for type 0; for any other type read from XML, it stays 0.
        if (m_iOpenUIType == 0)
        {
            m_iID = int.Parse(GetInnerText(_XmlNode, "ID", "0"));
        }
    }

    public override void Execute()
    {
        OBRERIX.CW.UI.UIMovieEvent ui = OBRERIX.CW.Game.UI.Get<OBRERIX.CW.UI.UIMovieEvent>();
        if (null != ui)
        {
            ui.SetMovieEventCommand(this);
            ui.RunOpenUI(m_iOpenUIType, m_iID);
        }
    }
}
