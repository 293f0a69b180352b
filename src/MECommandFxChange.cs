/*
 * Changes an effect's color by sending the effect ID and a Unity Color to RunFxChange on the
 * UIMovieEvent screen.
 */
using UnityEngine;
using System.Globalization;
using System.Xml;
using OBRERIX.CW.UI;
using OBRERIX.CW;

public class MECommandFxChange : MECommand
{
    public string m_sFxID = string.Empty;
    public Color m_Color = new Color();


    public MECommandFxChange(string sFxID,Color color)
    {
        m_Color = color;
        m_sFxID = sFxID;
    }

    public MECommandFxChange(XmlNode _XmlNode)
    {
        m_sFxID = GetInnerText(_XmlNode, "FxID", string.Empty);

        // The data stores channels on a 0–255 scale and Color expects 0–1, so each value is
        // divided by 255: ColorRed 255 gives 1.0, and 128 gives about 0.502.
        float fColorRed = float.Parse(GetInnerText(_XmlNode, "ColorRed", "0"), CultureInfo.InvariantCulture) / 255.0f;
        float fColorGreen = float.Parse(GetInnerText(_XmlNode, "ColorGreen", "0"), CultureInfo.InvariantCulture) / 255.0f;
        float fColorBlue = float.Parse(GetInnerText(_XmlNode, "ColorBlue", "0"), CultureInfo.InvariantCulture) / 255.0f;
        // The default text for alpha is "0" as well, which gives an alpha of 0.
        float fColorAlpha = float.Parse(GetInnerText(_XmlNode, "ColorAlpha", "0"), CultureInfo.InvariantCulture) / 255.0f;

        m_Color = new Color(fColorRed, fColorGreen, fColorBlue, fColorAlpha);
    }

    public override void Execute()
    {

        UIMovieEvent ui = Game.UI.Get<UIMovieEvent>();
        if (null != ui)
        {
            ui.SetMovieEventCommand(this);
            ui.RunFxChange(m_sFxID,m_Color);
        }
    }
}
