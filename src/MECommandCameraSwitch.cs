/*
 * Switches the camera either to a fixed position or to a character, chosen by an integer camera
 * type, and forwards type, character ID and position together to RunCameraSwitch on the
 * UIMovieEvent screen.
 */
using UnityEngine;
using System.Xml;

public class MECommandCameraSwitch : MECommand
{
    public int m_iCameraType = 0;
    public string m_sCharacterID = string.Empty;
    public Vector3 m_vPosition = Vector3.zero;

    public MECommandCameraSwitch(int iCameraType,string sCharacterID,Vector3 vPosition)
    {
        m_iCameraType = iCameraType;
        m_sCharacterID =sCharacterID;
        m_vPosition = vPosition;
    }

    public MECommandCameraSwitch(XmlNode _XmlNode)
    {
        m_iCameraType = int.Parse(GetInnerText(_XmlNode, "CameraType", "0"));
        // Type 0 reads only Position and type 1 reads only CharacterID; the unused field keeps its
        // empty or zero value, and any other type reads neither.
        if (m_iCameraType == 0)
        {
            string sPosition = GetInnerText(_XmlNode, "Position", string.Empty);
            if (!string.IsNullOrEmpty(sPosition))
            {
                m_vPosition = StringToVector3(sPosition);
            }
        }
        else if (m_iCameraType == 1)
        {
            m_sCharacterID = GetInnerText(_XmlNode, "CharacterID", string.Empty);
        }
    }

    public override void Execute()
    {
        OBRERIX.CW.UI.UIMovieEvent ui = OBRERIX.CW.Game.UI.Get<OBRERIX.CW.UI.UIMovieEvent>();
        if (null != ui)
        {
            ui.SetMovieEventCommand(this);
            ui.RunCameraSwitch(m_iCameraType, m_sCharacterID, m_vPosition);
        }
    }
}
