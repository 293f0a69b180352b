/*
 * Records a movie-event ID in PlayerStatus and then continues the sequence at once by calling
 * Next, without going through the UIMovieEvent screen.
 */
using UnityEngine;
using System.Xml;

public class MECommandSaveMovieID : MECommand
{
    public string m_sMovieEventID = string.Empty;

    public MECommandSaveMovieID(string sMovieEventID)
    {
        m_sMovieEventID = sMovieEventID;
    }

    public MECommandSaveMovieID(XmlNode _XmlNode)
    {
        m_sMovieEventID = GetInnerText(_XmlNode, "MovieEventID", string.Empty);
    }

    public override void Execute()
    {
        Debug.Log("Set MECommand:MECommandSaveMovieID " + m_sMovieEventID);
        // The CheckMovieEvent guard keeps this command from adding the same ID twice.
        if (!OBRERIX.CW.PlayerStatus.m_Instance.CheckMovieEvent(m_sMovieEventID))
        {
            OBRERIX.CW.PlayerStatus.m_Instance.m_MovieEventIDList.Add(m_sMovieEventID); 
        }

        Next();
    }
}
