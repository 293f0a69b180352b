/*
 * Zooms the camera toward a position over a given time, forwarding both values to RunCameraZoomIn
 * on the UIMovieEvent screen.
 */
using UnityEngine;
using System.Globalization;
using System.Xml;
using OBRERIX.CW.UI;
using OBRERIX.CW;

public class MECommandCameraZoomIn : MECommand
{
    public float m_fTime = 1;
    public Vector3 m_vPos = Vector3.zero;

    public MECommandCameraZoomIn(float fTime,Vector3 vPos)
    {
        m_fTime = fTime;
        m_vPos = vPos;
    }

    public MECommandCameraZoomIn(XmlNode _XmlNode)
    {
        // Time defaults to "1" here, and an empty Position leaves the zoom target at Vector3.zero.
        m_fTime = float.Parse(GetInnerText(_XmlNode, "Time", "1"), CultureInfo.InvariantCulture);

        string sPosition = GetInnerText(_XmlNode, "Position", string.Empty);
        if (!string.IsNullOrEmpty(sPosition))
        {
            m_vPos = StringToVector3(sPosition);
        }
    }

    public override void Execute()
    {

        // Nothing runs if no UIMovieEvent instance is available.
        UIMovieEvent ui = Game.UI.Get<UIMovieEvent>();
        if (null != ui)
        {
            ui.SetMovieEventCommand(this);
            ui.RunCameraZoomIn(m_fTime, m_vPos);
        }
    }
}
