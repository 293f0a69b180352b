/*
 * Turns a character's shadow on or off and sets a ground Y value, forwarding the three values to
 * RunShadowChange on the UIMovieEvent screen.
 */
using UnityEngine;
using System.Globalization;
using System.Xml;
using OBRERIX.CW.UI;
using OBRERIX.CW;

public class MECommandShadowChange : MECommand
{
    public string m_sCharacterID = string.Empty;
    public bool m_bOpen = false;
    public float m_fGroundY = 0;

    public MECommandShadowChange(string sCharacterID,bool bOpen, float fGroundY)
    {
        m_sCharacterID = sCharacterID; 
        m_bOpen = bOpen;
        m_fGroundY = fGroundY;
    }

    public MECommandShadowChange(XmlNode _XmlNode)
    {
        m_sCharacterID = GetInnerText(_XmlNode, "CharacterID", string.Empty);
        // The flag is lowercased for XmlConvert.ToBoolean, and GroundY is parsed with the
        // invariant culture and defaults to "0"; malformed text in either throws FormatException.
        m_bOpen = System.Xml.XmlConvert.ToBoolean(GetInnerText(_XmlNode, "IsOpen", "False").ToLower());
        m_fGroundY = float.Parse(GetInnerText(_XmlNode, "GroundY", "0"), CultureInfo.InvariantCulture);
    }

    public override void Execute()
    {

        UIMovieEvent ui = Game.UI.Get<UIMovieEvent>();
        if (null != ui)
        {
            ui.SetMovieEventCommand(this);
            ui.RunShadowChange(m_sCharacterID, m_bOpen, m_fGroundY);
        }
    }
}
