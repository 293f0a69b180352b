/*
 * Holds a delay, read from the Time element with the invariant culture, and hands it to
 * RunTimeDelay on the UIMovieEvent screen when executed.
 */
using UnityEngine;
using System.Globalization;
using System.Xml;

public class MECommandTimeDelay : MECommand
{
    /// <summary>
    /// m_iTimeDelay is a float, so a fractional value such as 0.5 is kept as is.
    /// </summary>
    public float m_iTimeDelay = 0;

    public MECommandTimeDelay(float iTimeDelay)
    {
        m_iTimeDelay = iTimeDelay;
    }

    public MECommandTimeDelay(XmlNode _XmlNode)
    {
        m_iTimeDelay = float.Parse(GetInnerText(_XmlNode, "Time", "0"), CultureInfo.InvariantCulture);
    }

    public override void Execute()
    {
        OBRERIX.CW.UI.UIMovieEvent ui = OBRERIX.CW.Game.UI.Get<OBRERIX.CW.UI.UIMovieEvent>();
        if (null != ui)
        {
            ui.SetMovieEventCommand(this);
            ui.RunTimeDelay(m_iTimeDelay);
        }
    }       
}
