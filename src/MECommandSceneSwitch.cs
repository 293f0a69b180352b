/*
 * Opens or closes a scene, named by ID, by sending the ID and an open flag to RunSceneSwitch on
 * the UIMovieEvent screen; IsOpen text is lowercased so that XmlConvert.ToBoolean accepts "True".
 */
using UnityEngine;
using System.Xml;

public class MECommandSceneSwitch : MECommand
{
    public string m_sSceneID = string.Empty;
    public bool m_bOpen = false;

    public MECommandSceneSwitch(string sSceneID, bool bOpen)
    {
        m_sSceneID = sSceneID;
        m_bOpen = bOpen; 
    }

    public MECommandSceneSwitch(XmlNode _XmlNode)
    {
        m_sSceneID = GetInnerText(_XmlNode, "SceneID", string.Empty);
        m_bOpen = System.Xml.XmlConvert.ToBoolean(GetInnerText(_XmlNode, "IsOpen", "False").ToLower());
    }

    public override void Execute()
    {
        OBRERIX.CW.UI.UIMovieEvent ui = OBRERIX.CW.Game.UI.Get<OBRERIX.CW.UI.UIMovieEvent>();
        // Without a UIMovieEvent instance, nothing happens.
        if (null != ui)
        {
            ui.SetMovieEventCommand(this);
            ui.RunSceneSwitch(m_sSceneID, m_bOpen);
        }
    }
}
