/*
 * Describes a camera shake (duration, frequency, and vertical and horizontal strength) and
 * forwards it to RunCameraShake on the UIMovieEvent screen.
 */
using UnityEngine;
using System.Globalization;
using System.Xml;
using OBRERIX.CW.UI;
using OBRERIX.CW;

public class MECommandCameraShake : MECommand
{
    /// <summary>
    /// These initial values of 1 never survive construction: both constructors assign every field,
    /// and the XML constructor passes "0" rather than "1" as each default.
    /// </summary>
    public float m_fTime = 1;
    public int m_iFrequency = 1;
    public float m_fPowerY = 1;
    public float m_fPowerX = 1;

    public MECommandCameraShake(float fTime,int iFrequency,float fPowerY,float fPowerX)
    {
        m_fTime = fTime;
        m_iFrequency = iFrequency;
        m_fPowerY = fPowerY;
        m_fPowerX = fPowerX;
    }

    public MECommandCameraShake(XmlNode _XmlNode)
    {
        m_fTime = float.Parse(GetInnerText(_XmlNode, "Time", "0"), CultureInfo.InvariantCulture);
        m_iFrequency = int.Parse(GetInnerText(_XmlNode, "Frequency", "0"));
        m_fPowerY = float.Parse(GetInnerText(_XmlNode, "PowerY", "0"), CultureInfo.InvariantCulture);
        m_fPowerX = float.Parse(GetInnerText(_XmlNode, "PowerX", "0"), CultureInfo.InvariantCulture);
    }

    public override void Execute()
    {

        UIMovieEvent ui = Game.UI.Get<UIMovieEvent>();
        if (null != ui)
        {
            ui.SetMovieEventCommand(this);
            ui.RunCameraShake(m_fTime, m_iFrequency, m_fPowerY, m_fPowerX);
        } 
    }
}
