/*
 * Branches the movie-event sequence on whether a previous event ID has been recorded in
 * PlayerStatus. If it has, the target ID either ends the show or starts another movie event; if
 * not, the command moves on with Next. Unlike most commands here, it does not register itself with
 * the UIMovieEvent screen.
 */
using UnityEngine;
using System.Xml;
using OBRERIX.CW.UI;
using OBRERIX.CW;

public class MECommandNextMovieID : MECommand
{
    public string m_sPreMovieEventID = string.Empty;
    public string m_sMovieEventID = string.Empty;

    public MECommandNextMovieID(string sPreMovieEventID, string sMovieEventID)
    {
        m_sPreMovieEventID = sPreMovieEventID;
        m_sMovieEventID = sMovieEventID;
    }

    public MECommandNextMovieID(XmlNode _XmlNode)
    {        
        m_sPreMovieEventID = GetInnerText(_XmlNode, "PreMovieEventID", string.Empty);
        m_sMovieEventID = GetInnerText(_XmlNode, "MovieEventID", string.Empty);
    }

    public override void Execute()
    {
        Debug.Log("Set MECommand:MECommandNextMovieID " + m_sPreMovieEventID + "->" + m_sMovieEventID);
        
        if (OBRERIX.CW.PlayerStatus.m_Instance.CheckMovieEvent(m_sPreMovieEventID))
        {
            Debug.LogWarning("CheckMovieEvent == true");
            
            // A target of "0" or empty ends the show; with trigger type 0, ShowGameObjectsMovePos
            // runs before EndShow, and other types only call EndShow.
            if ("0" == m_sMovieEventID || string.Empty == m_sMovieEventID)
            {
                UIMovieEvent ui = Game.UI.Get<UIMovieEvent>();
                
                if (null != ui)
                {
                    if (ui.m_iTriggerType == 0)
                    {
                        ui.ShowGameObjectsMovePos();

                        ui.EndShow();
                    }
                    else
                    { 
                        ui.EndShow(); 
                    }
                }
            }
            else
            { 
                Game.MovieEventCommand.Show(m_sMovieEventID); 
            } 
        }
        else {
        	// Next is reached only when the previous event ID is not recorded.
        	Next(); 
        }
    }
}
