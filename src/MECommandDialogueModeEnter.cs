/*
 * Command that enters dialogue mode on the movie event UI with a talk type, passed directly or
 * read from the TalkType element, which defaults to 0.
 */
using UnityEngine;
using System.Xml;
using OBRERIX.CW;
using OBRERIX.CW.UI;

//進入對話模式命令
public class MECommandDialogueModeEnter : MECommand {
	
	public int			m_iTalkType = 0;
	//進入對話模式命令
	public MECommandDialogueModeEnter(int iTalkType)
	{
		m_iTalkType 	= iTalkType;
	}
	
	//進入對話模式命令(XML格式)
	public MECommandDialogueModeEnter(XmlNode _XmlNode)
	{
		m_iTalkType = int.Parse (GetInnerText (_XmlNode, "TalkType", "0"));
	}
	
	/// <summary>
	/// 執行
	/// </summary>
	public override void Execute()
	{
		// Does nothing when no UIMovieEvent is available.
		UIMovieEvent uiMovieEvent = Game.UI.Get<UIMovieEvent>();
		if(uiMovieEvent != null)
		{
			uiMovieEvent.SetMovieEventCommand(this);
			uiMovieEvent.RunEnterDialogueMode(m_iTalkType);
		}
	}
}
