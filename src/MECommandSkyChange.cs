/*
 * Carries a character ID with an open flag and a close-others flag, and forwards them to
 * RunSkyChange on the UIMovieEvent screen when executed.
 */
using UnityEngine;
using System.Xml;
using OBRERIX.CW.UI;
using OBRERIX.CW;

public class MECommandSkyChange : MECommand
{
    public string m_sCharacterID = string.Empty;
    public bool m_bOpen = false;
    public bool m_bCloseOthers = false;

    public MECommandSkyChange(string sCharacterID,bool bOpen,bool bCloseOthers)
    {
        m_sCharacterID = sCharacterID;
        m_bOpen = bOpen;
        m_bCloseOthers = bCloseOthers;
    }

    public MECommandSkyChange(XmlNode _XmlNode)
    {
        m_sCharacterID = GetInnerText(_XmlNode, "CharacterID", string.Empty);
        // Both flags default to "False" and are lowercased, because XmlConvert.ToBoolean rejects
        // mixed-case text such as "True".
        m_bOpen = System.Xml.XmlConvert.ToBoolean(GetInnerText(_XmlNode, "IsOpen", "False").ToLower());
        m_bCloseOthers = System.Xml.XmlConvert.ToBoolean(GetInnerText(_XmlNode, "CloseOthers", "False").ToLower());
    }

    public override void Execute()
    {

        UIMovieEvent ui = Game.UI.Get<UIMovieEvent>();
        if (null != ui)
        {
            ui.SetMovieEventCommand(this);
            ui.RunSkyChange(m_sCharacterID, m_bOpen,m_bCloseOthers);
        }
    }
}
