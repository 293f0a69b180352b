/*
 * Carries a request to attach one character to a bone of another object with a position offset,
 * and forwards it to the UIMovieEvent screen on Execute. The XML constructor reads three
 * identifiers and an optional offset vector.
 */
using UnityEngine;
using System.Xml;
using OBRERIX.CW.UI;
using OBRERIX.CW;

public class MECommandActorBindBone : MECommand
{
    public string m_sCharacterID = string.Empty;
    public string m_sParentID = string.Empty;
    public string m_sBoneID = string.Empty;
    public Vector3 m_vOffsetPosition = Vector3.zero;

    public MECommandActorBindBone(string sCharacterID,string sParentID,string sBoneID,Vector3 vOffsetPosition)
    {
        m_sCharacterID = sCharacterID;
        m_sParentID = sParentID;
        m_sBoneID = sBoneID;
        m_vOffsetPosition = vOffsetPosition;
    }

    public MECommandActorBindBone(XmlNode _XmlNode)
    {
        m_sCharacterID = GetInnerText(_XmlNode, "CharacterID", string.Empty);
        m_sParentID = GetInnerText(_XmlNode, "ParentID", string.Empty);
        m_sBoneID = GetInnerText(_XmlNode, "BoneID", string.Empty);
        
        string sPosition = GetInnerText(_XmlNode, "OffsetPosition", string.Empty);
        // When the OffsetPosition text is empty, the offset stays Vector3.zero and StringToVector3
        // is not called.
        if (!string.IsNullOrEmpty(sPosition))
        {
            m_vOffsetPosition = StringToVector3(sPosition);
        }
    }

    public override void Execute()
    {

        UIMovieEvent ui = Game.UI.Get<UIMovieEvent>();
        // If no UIMovieEvent is available, Execute does nothing.
        if (null != ui)
        {
            ui.SetMovieEventCommand(this);
            ui.RunBindBone(m_sCharacterID, m_sParentID, m_sBoneID, m_vOffsetPosition);
        }
    }
}
