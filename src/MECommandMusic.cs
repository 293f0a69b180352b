/*
 * Plays a music track, named by ID, with a loop flag and a volume value for the main camera,
 * forwarding all three to RunMusic on the UIMovieEvent screen.
 */
using UnityEngine;
using System.Globalization;
using System.Xml;

public class MECommandMusic : MECommand
{
    public string m_sMusicID = string.Empty;
    public bool m_bLoop = false;
    public float m_fMainCameraVolume = 0;

    public MECommandMusic(string sMusicID,bool bLoop,float fMainCameraVolume)
    {
        m_sMusicID = sMusicID;
        m_bLoop = bLoop;
        m_fMainCameraVolume = fMainCameraVolume;
    }

    public MECommandMusic(XmlNode _XmlNode)
    {
        m_sMusicID = GetInnerText( _XmlNode , "MusicID" ,string.Empty);
        // Lowercasing turns "False" or "True" into the lowercase form that XmlConvert.ToBoolean
        // requires.
        m_bLoop = System.Xml.XmlConvert.ToBoolean(GetInnerText(_XmlNode, "IsLoop", "False").ToLower());
        // float.Parse uses the invariant culture, so a decimal point in the data parses the same on
        // every device locale.
        m_fMainCameraVolume = float.Parse(GetInnerText( _XmlNode , "MainCameraVolume" ,"0" ), CultureInfo.InvariantCulture);
    }

    public override void Execute()
    {
        OBRERIX.CW.UI.UIMovieEvent ui = OBRERIX.CW.Game.UI.Get<OBRERIX.CW.UI.UIMovieEvent>();
        // When no UIMovieEvent exists, the command does nothing and the stored values go unused.
        if (null != ui)
        {
            ui.SetMovieEventCommand(this);
            ui.RunMusic(m_sMusicID,m_bLoop,m_fMainCameraVolume);
        }
    }
}
