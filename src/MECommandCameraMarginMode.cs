/*
 * Selects a camera margin mode, an integer passed unchanged to RunCameraMarginMode on the
 * UIMovieEvent screen.
 */
using UnityEngine;
using System.Xml;
using OBRERIX.CW.UI;
using OBRERIX.CW;

public class MECommandCameraMarginMode : MECommand
{
    public int m_iCameraMarginMode = 0;

    public MECommandCameraMarginMode(int iCameraMarginMode )
    {
        m_iCameraMarginMode = iCameraMarginMode;
    }

    public MECommandCameraMarginMode(XmlNode _XmlNode)
    {
        // The XML path's default text is "1", not the field's initial 0, and int.Parse throws on
        // non-integer text.
        m_iCameraMarginMode = int.Parse(GetInnerText(_XmlNode, "CameraMarginMode", "1"));
    }

    public override void Execute()
    {

        UIMovieEvent ui = Game.UI.Get<UIMovieEvent>();
        if (null != ui)
        {
            ui.SetMovieEventCommand(this);
            ui.RunCameraMarginMode(m_iCameraMarginMode);
        }
    }
}
