/*
 * Changes a character's order in layer during a movie event by sending its ID and the new order
 * value to RunActorSetLayer on the UIMovieEvent screen.
 */
using UnityEngine;
using System.Xml;
using OBRERIX.CW.UI;
using OBRERIX.CW;

public class MECommandActorSetLayer : MECommand
{
    public string m_sCharacterID = string.Empty;
    public int m_iOrderInLayer = 0;

    public MECommandActorSetLayer(string sCharacterID, int iOrderInLayer)
    {
        m_iOrderInLayer = iOrderInLayer;
        m_sCharacterID = sCharacterID;
    }

    public MECommandActorSetLayer(XmlNode _XmlNode)
    {
        m_sCharacterID = GetInnerText(_XmlNode, "CharacterID", string.Empty);
        // OrderInLayer has "0" as its default text and is parsed with int.Parse, so non-integer
        // text throws.
        m_iOrderInLayer = int.Parse(GetInnerText(_XmlNode, "OrderInLayer", "0"));
    }

    public override void Execute()
    {

        UIMovieEvent ui = Game.UI.Get<UIMovieEvent>();
        if (null != ui)
        {
            ui.SetMovieEventCommand(this);
            ui.RunActorSetLayer(m_sCharacterID, m_iOrderInLayer);
        }
    }
}
