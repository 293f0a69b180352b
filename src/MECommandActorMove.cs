/*
 * Describes a timed move of a character to a target position, together with the animation to play
 * while moving and whether the character is destroyed at the end. The XML constructor fills nine
 * fields from named child elements, and Execute forwards them in the same order to RunActorMove on
 * the UIMovieEvent screen.
 */
using UnityEngine;
using System.Globalization;
using System.Xml;

public class MECommandActorMove : MECommand
{
    public string m_sCharacterID = string.Empty;
    public Vector3 m_vPosition = Vector3.zero;
    /// <summary>
    /// Both constructors assign m_fTime, so this initial 1 is always replaced; the XML
    /// constructor's default text for Time is "0", not 1.
    /// </summary>
    public float m_fTime = 1;
    public float m_fDelayTime = 0;
    public bool m_bDestroyFinally = false;
    public string m_sAnimName = string.Empty;
    public float m_fTimeScale = 0;
    public bool m_bLoop = false;
    public int m_iDir = 0;

    public MECommandActorMove(string sCharacterID, Vector3 vPosition, float fTime, float fDelayTime, bool bDestroyFinally, string sAnimName, float fTimeScale, bool bLoop, int iDir)
    {
        m_sCharacterID = sCharacterID;
        m_vPosition = vPosition;
        m_fTime = fTime;
        m_fDelayTime = fDelayTime;
        m_bDestroyFinally = bDestroyFinally;
        m_sAnimName = sAnimName;
        m_fTimeScale = fTimeScale;
        m_bLoop = bLoop;
        m_iDir = iDir;
    }

    public MECommandActorMove(XmlNode _XmlNode)
    {
        m_sCharacterID = GetInnerText(_XmlNode, "CharacterID", string.Empty);
        string sPosition = GetInnerText(_XmlNode, "Position", string.Empty);
        // Empty Position text keeps the target at Vector3.zero.
        if (!string.IsNullOrEmpty(sPosition))
        {
            m_vPosition = StringToVector3(sPosition);
        }
        m_fTime = float.Parse(GetInnerText(_XmlNode, "Time", "0"), CultureInfo.InvariantCulture);
        m_fDelayTime = float.Parse(GetInnerText(_XmlNode, "DelayTime", "0"), CultureInfo.InvariantCulture);
        // Booleans are lowercased before XmlConvert.ToBoolean, which rejects "True"; the direction
        // below uses int.Parse without a culture argument.
        m_bDestroyFinally = System.Xml.XmlConvert.ToBoolean(GetInnerText(_XmlNode, "IsDestroyFinally", "False").ToLower());
        m_sAnimName = GetInnerText(_XmlNode, "AnimName", string.Empty);
        m_fTimeScale = float.Parse(GetInnerText(_XmlNode, "TimeScale", "0"), CultureInfo.InvariantCulture);
        m_bLoop = System.Xml.XmlConvert.ToBoolean(GetInnerText(_XmlNode, "IsLoop", "False").ToLower());
        m_iDir = int.Parse(GetInnerText(_XmlNode, "CharacterDirection", "0"));
    }

    public override void Execute()
    {
        OBRERIX.CW.UI.UIMovieEvent ui = OBRERIX.CW.Game.UI.Get<OBRERIX.CW.UI.UIMovieEvent>();
        if (null != ui)
        {
            ui.SetMovieEventCommand(this);
            ui.RunActorMove(m_sCharacterID, m_vPosition, m_fTime, m_fDelayTime, m_bDestroyFinally, m_sAnimName, m_fTimeScale, m_bLoop, m_iDir);
        }
    }
}
