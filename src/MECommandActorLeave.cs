/*
 * Asks the UIMovieEvent screen to remove one character, named by ID, from the movie event; the ID
 * comes from a constructor argument or from the CharacterID element of an XML node.
 */
using UnityEngine;
using System.Xml;

public class MECommandActorLeave : MECommand
{
    public string m_sCharacterID = string.Empty;

    public MECommandActorLeave(string sCharacterID)
    {
        m_sCharacterID = sCharacterID;
    }

    public MECommandActorLeave(XmlNode _XmlNode)
    {
        m_sCharacterID = GetInnerText(_XmlNode, "CharacterID", string.Empty);
    }

    public override void Execute()
    {
        OBRERIX.CW.UI.UIMovieEvent ui = OBRERIX.CW.Game.UI.Get<OBRERIX.CW.UI.UIMovieEvent>();
        if (null != ui)
        {
            ui.SetMovieEventCommand(this);
            ui.RunActorLeave(m_sCharacterID);
        }
    }
}
