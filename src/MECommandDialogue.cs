/*
 * Starts a dialogue by message ID: the ID is read from the MsgID element with int.Parse and passed
 * to RunStartDialogue on the UIMovieEvent screen.
 */
using UnityEngine;
using System.Xml;

public class MECommandDialogue : MECommand
{
    public int m_iMsgID = 0;

    public MECommandDialogue(int iMsgID)
    {
        m_iMsgID = iMsgID;
    }

    public MECommandDialogue(XmlNode _XmlNode)
    {
        m_iMsgID = int.Parse(GetInnerText(_XmlNode, "MsgID", "0"));
    }

    public override void Execute()
    {
        OBRERIX.CW.UI.UIMovieEvent ui = OBRERIX.CW.Game.UI.Get<OBRERIX.CW.UI.UIMovieEvent>();
        if (null != ui)
        {
            ui.SetMovieEventCommand(this);
            ui.RunStartDialogue(m_iMsgID);
        }
    }
}
