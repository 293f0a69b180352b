/*
 * Sets whether an effect's particles loop by passing the effect ID and a looping flag to
 * RunFxParticleChange on the UIMovieEvent screen.
 */
using UnityEngine;
using System.Xml;
using OBRERIX.CW.UI;
using OBRERIX.CW;

public class MECommandFxParticleChange : MECommand
{
    public string m_sFxID = string.Empty;
    public bool m_bLooping = false; 

    public MECommandFxParticleChange(string sFxID, bool bLooping)
    {
        m_sFxID = sFxID;
        m_bLooping = bLooping; 
    }

    public MECommandFxParticleChange(XmlNode _XmlNode)
    {
        m_sFxID = GetInnerText(_XmlNode, "FxID", string.Empty);
        // Looping text is lowercased first, because XmlConvert.ToBoolean only accepts lowercase
        // true/false or 1/0.
        m_bLooping = System.Xml.XmlConvert.ToBoolean(GetInnerText(_XmlNode, "Looping", "False").ToLower());
    }

    public override void Execute()
    {

        UIMovieEvent ui = Game.UI.Get<UIMovieEvent>();
        if (null != ui)
        {
            ui.SetMovieEventCommand(this);
            ui.RunFxParticleChange(m_sFxID, m_bLooping);
        }
    }
}
