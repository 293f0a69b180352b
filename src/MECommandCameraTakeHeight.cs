/*
 * Moves the camera to a take height over a given time by passing both values to
 * RunCameraTakeHeight on the UIMovieEvent screen.
 */
using UnityEngine;
using System.Globalization;
using System.Xml;
using OBRERIX.CW.UI;
using OBRERIX.CW;

public class MECommandCameraTakeHeight : MECommand
{
    public float m_fTime = 1;
    public int m_iTakeHeight = 12;


    public MECommandCameraTakeHeight(float fTime, int iTakeHeight)
    {
        m_fTime = fTime;
        m_iTakeHeight = iTakeHeight;
    }

    public MECommandCameraTakeHeight(XmlNode _XmlNode)
    {
        // The XML default texts "1" and "12" match the field initial values of 1 and 12.
        m_fTime = float.Parse(GetInnerText(_XmlNode, "Time", "1"), CultureInfo.InvariantCulture);
        m_iTakeHeight = int.Parse(GetInnerText(_XmlNode, "TakeHeight", "12"));
    }

    public override void Execute()
    {

        UIMovieEvent ui = Game.UI.Get<UIMovieEvent>();
        if (null != ui)
        {
            ui.SetMovieEventCommand(this);
            ui.RunCameraTakeHeight(m_fTime, m_iTakeHeight);
        }
    }
}
