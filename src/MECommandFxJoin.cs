/*
 * Places an effect, optionally tied to a character, at a position and scale for a given time,
 * carries a separate FxIDChange ID, and forwards all six values to RunFxJoin on the UIMovieEvent
 * screen.
 */
using UnityEngine;
using System.Globalization;
using System.Xml;
using OBRERIX.CW.UI;
using OBRERIX.CW;

public class MECommandFxJoin : MECommand
{
    public string m_sFxID = string.Empty;
    public string m_sCharacterID = string.Empty;
    public Vector3 m_vPosition = Vector3.zero;
    /// <summary>
    /// Scale starts at Vector3.zero, not one, so an XML node with empty ScaleSize text keeps a zero
    /// scale.
    /// </summary>
    public Vector3 m_vScale = Vector3.zero;
    public float m_fTime = 0;
    public string m_sFxIDChange = string.Empty;

    public MECommandFxJoin(string sFxID,string sCharacterID,Vector3 vPosition,Vector3 vScale,float fTime,string sFxIDChange)
    {
        m_sFxID = sFxID;
        m_sCharacterID = sCharacterID;
        m_vPosition = vPosition;
        m_vScale = vScale;
        m_fTime = fTime;
        m_sFxIDChange = sFxIDChange;
    }

    public MECommandFxJoin(XmlNode _XmlNode)
    {
        m_sFxID = GetInnerText(_XmlNode, "FxID", string.Empty);
        m_sCharacterID = GetInnerText(_XmlNode, "CharacterID", string.Empty);
        
        string sPosition = GetInnerText(_XmlNode, "Position", string.Empty);
        if (!string.IsNullOrEmpty(sPosition))
        {
            m_vPosition = StringToVector3(sPosition);
        }
        
        string sScaleSize = GetInnerText(_XmlNode, "ScaleSize", string.Empty);
        if (!string.IsNullOrEmpty(sScaleSize))
        {
            m_vScale = StringToVector3(sScaleSize);
        }
        
        m_fTime = float.Parse(GetInnerText(_XmlNode, "Time", "0"), CultureInfo.InvariantCulture);
        // The default for FxIDChange is the FxID read above, so FxID must be read first; without a
        // FxIDChange value, the change ID equals the effect's own ID.
        m_sFxIDChange = GetInnerText(_XmlNode, "FxIDChange", m_sFxID);
    }

    public override void Execute()
    {

        UIMovieEvent ui = Game.UI.Get<UIMovieEvent>();
        if (null != ui)
        {
            ui.SetMovieEventCommand(this);
            ui.RunFxJoin(m_sFxID, m_sCharacterID, m_vPosition, m_vScale, m_fTime, m_sFxIDChange);
        }
    }
}
