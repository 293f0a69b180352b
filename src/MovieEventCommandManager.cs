/*
 * Holds the one movie event that is currently playing: Show fetches a fresh command list by ID and
 * runs its first command, and Next advances it one command at a time.
 */
using System;
using OBRERIX.CW;

public class MovieEventCommandManager
{
    #region - Singleton(Begin) -
    private static readonly MovieEventCommandManager instance = new MovieEventCommandManager();
    public MovieEventCommandManager() { }

    public static MovieEventCommandManager Singleton
    {
        get
        {
            return instance;
        }
    }
    #endregion //- Singleton(End) -

    private MovieEventDataNode m_MovieEventDataNode;

    public MovieEventDataNode GetMovieEventDataNode()
    {
        return m_MovieEventDataNode;
    }

    public string GetMovieEventID()
    {
        if (m_MovieEventDataNode != null)
        {
            return m_MovieEventDataNode.m_sID;
        }

        return string.Empty;
    }

    /// <summary>
    /// When no data is found for sID, returns false and clears the current event, so Next then does
    /// nothing and GetMovieEventID returns empty.
    /// </summary>
    public Boolean Show(String sID)
    {
        m_MovieEventDataNode = Game.MovieEventData.GetMECommandList(sID);
                                   
        if (m_MovieEventDataNode != null)
        {
            // Rewinds to the first command before running it.
            m_MovieEventDataNode.m_iNowIndex = 0;
            m_MovieEventDataNode.Play();
            return true;
        }

        return false;
    }

    public void Next()
    {
        if (m_MovieEventDataNode != null)
        {
            m_MovieEventDataNode.Next();
        }
    }
}
