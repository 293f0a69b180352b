/*
 * Switches a character to another skin during a movie event: both IDs are stored as given or read
 * from the CharacterID and SkinID elements, and Execute passes them to RunActorSetSkin on the
 * UIMovieEvent screen.
 */
using UnityEngine;
using System.Xml;
using OBRERIX.CW.UI;
using OBRERIX.CW;

public class MECommandActorSetSkin : MECommand
{
    public string m_sCharacterID = string.Empty;
    public string m_sSkinID = string.Empty;

    public MECommandActorSetSkin(string sCharacterID, string sSkinID)
    {
        m_sSkinID = sSkinID;
        m_sCharacterID = sCharacterID;
    }

    public MECommandActorSetSkin(XmlNode _XmlNode)
    {
       m_sCharacterID = GetInnerText(_XmlNode, "CharacterID", string.Empty);
       m_sSkinID = GetInnerText(_XmlNode, "SkinID", string.Empty);
    }

    public override void Execute()
    {

        UIMovieEvent ui = Game.UI.Get<UIMovieEvent>();
        if (null != ui)
        {
            ui.SetMovieEventCommand(this);
            ui.RunActorSetSkin(m_sCharacterID, m_sSkinID);
        }
    }
}
