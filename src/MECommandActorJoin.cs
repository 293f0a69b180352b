/*
 * Brings a character into the movie event at a given position by handing its ID and position to
 * RunActorJoin on the UIMovieEvent screen when executed.
 */
using UnityEngine;
using System.Xml;

public class MECommandActorJoin : MECommand
{
    public string m_sCharacterID = string.Empty;
    public Vector3 m_vPosition = Vector3.zero;

    public MECommandActorJoin(string sCharacterID, Vector3 vPosition)
    {
        m_sCharacterID = sCharacterID;
        m_vPosition = vPosition;
    }

    public MECommandActorJoin(XmlNode _XmlNode)
    {
        m_sCharacterID = GetInnerText(_XmlNode, "CharacterID", string.Empty);
        string sPosition = GetInnerText(_XmlNode, "Position", string.Empty);
        // The position is parsed only when text is present; otherwise it stays Vector3.zero.
        if (!string.IsNullOrEmpty(sPosition) )
        {
            m_vPosition = StringToVector3(sPosition);
        }
    }

    public override void Execute()
    {
        OBRERIX.CW.UI.UIMovieEvent ui = OBRERIX.CW.Game.UI.Get<OBRERIX.CW.UI.UIMovieEvent>();
        if (null != ui)
        {
            ui.SetMovieEventCommand(this);
            ui.RunActorJoin(m_sCharacterID, m_vPosition);
        }
    }
}
