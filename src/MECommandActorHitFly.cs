/*
 * Packs the parameters for knocking a character into the air (a force vector plus Y, mass, drag
 * and gravity values) and forwards them to RunHitFly on the UIMovieEvent screen. The XML
 * constructor reads them from named child elements, and the direct constructor takes them as
 * arguments.
 */
using UnityEngine;
using System.Globalization;
using System.Xml;
using OBRERIX.CW.UI;
using OBRERIX.CW;

public class MECommandActorHitFly : MECommand
{
    public string m_sCharacterID = string.Empty;
    public Vector3 m_vForce = Vector3.zero;
    public float m_fY = 0;
    public float m_fMass = 0; 
    public float m_fDrag = 0;
    public float m_fGravity = 0;

    public MECommandActorHitFly(string sCharacterID,Vector3 vForce,float fY,float fMass,float fDrag,float fGravity)
    {
        m_sCharacterID = sCharacterID;
        m_vForce = vForce;
        m_fY = fY;
        m_fMass = fMass;
        m_fDrag = fDrag;
        m_fGravity = fGravity;
    }

    public MECommandActorHitFly(XmlNode _XmlNode)
    {
        m_sCharacterID = GetInnerText(_XmlNode, "CharacterID", string.Empty);
        string sPosition = GetInnerText(_XmlNode, "Force", string.Empty);
        // An empty Force string leaves the force at Vector3.zero.
        if (!string.IsNullOrEmpty(sPosition))
        {
            m_vForce = StringToVector3(sPosition);
        }
        // Each of the four floats has "0" as its default text and is parsed with the invariant
        // culture; text that is not a number makes float.Parse throw, aborting construction.
        m_fY = float.Parse(GetInnerText(_XmlNode, "Y", "0"), CultureInfo.InvariantCulture);
        m_fMass = float.Parse(GetInnerText(_XmlNode, "Mass", "0"), CultureInfo.InvariantCulture);
        m_fDrag = float.Parse(GetInnerText(_XmlNode, "Drag", "0"), CultureInfo.InvariantCulture);
        m_fGravity = float.Parse(GetInnerText(_XmlNode, "Gravity", "0"), CultureInfo.InvariantCulture);
    }

    public override void Execute()
    {

        UIMovieEvent ui = Game.UI.Get<UIMovieEvent>();
        if (null != ui)
        {
            ui.SetMovieEventCommand(this);
            ui.RunHitFly(m_sCharacterID, m_vForce, m_fY, m_fMass, m_fDrag, m_fGravity);
        }
    }
}
