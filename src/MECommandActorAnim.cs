/*
 * Describes one animation step for a movie-event actor and hands it to the UIMovieEvent screen.
 * Values come from the direct constructor or from child elements of an XML node, and Execute
 * registers the command with the screen and then passes all seven values unchanged to RunAnim.
 */
using UnityEngine;
using System.Globalization;
using System.Xml;

public class MECommandActorAnim : MECommand
{
    public string m_sCharacterID = string.Empty;
    public string m_sAnimName = string.Empty;
    public float m_fTimeScale = 0;
    public bool m_bLoop = false;
    public bool m_bCloseAll = false;
    public bool m_bNextOnEndTime = false;
    public int m_iDir = 0;

    public MECommandActorAnim(string sCharacterID, string sAnimName, float fTimeScale, bool bLoop, bool bCloseAll, bool bNextOnEndTime, int iDir)
    {
        m_sCharacterID = sCharacterID;
        m_sAnimName = sAnimName;
        m_fTimeScale = fTimeScale;
        m_bLoop = bLoop;
        m_bCloseAll = bCloseAll;
        m_bNextOnEndTime = bNextOnEndTime;
        m_iDir = iDir;
    }
    
    public MECommandActorAnim(XmlNode _XmlNode)
    {
        m_sCharacterID = GetInnerText( _XmlNode , "CharacterID" ,string.Empty);
        m_sAnimName = GetInnerText( _XmlNode , "AnimName" ,string.Empty);
        m_fTimeScale = float.Parse(GetInnerText( _XmlNode , "TimeScale" ,"0" ), CultureInfo.InvariantCulture);
        // XmlConvert.ToBoolean accepts only lowercase "true"/"false" or "1"/"0", so ToLower lets
        // "True" from the data parse; any other text throws.
        m_bLoop = System.Xml.XmlConvert.ToBoolean(GetInnerText(_XmlNode, "IsLoop", "False").ToLower());
        m_bCloseAll = System.Xml.XmlConvert.ToBoolean(GetInnerText(_XmlNode, "IsCloseAll", "False").ToLower());
        m_bNextOnEndTime = System.Xml.XmlConvert.ToBoolean(GetInnerText(_XmlNode, "IsNextOnEndTime", "False").ToLower());
        // Unlike the float fields, the direction is parsed with int.Parse in the current culture.
        m_iDir = int.Parse(GetInnerText( _XmlNode , "CharacterDirection" ,"0" ));
    }

    public override void Execute()
    {
        OBRERIX.CW.UI.UIMovieEvent ui = OBRERIX.CW.Game.UI.Get<OBRERIX.CW.UI.UIMovieEvent>();
        if (null != ui)
        {
            ui.SetMovieEventCommand(this);
            ui.RunAnim(m_sCharacterID, m_sAnimName, m_fTimeScale, m_bLoop, m_bCloseAll,m_bNextOnEndTime,m_iDir);
        }
    }
}
