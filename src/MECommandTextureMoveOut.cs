/*
 * Command that runs a texture move-out on the movie event UI with a move method, duration and
 * delay from arguments or XML; unlike the move-in it names no texture.
 */
using UnityEngine;
using System.Globalization;
using System.Xml;
using OBRERIX.CW;
using OBRERIX.CW.UI;

public class MECommandTextureMoveOut : MECommand {
	
	public int 			m_iMoveMethod = 0;
	public float 		m_fDelayTime = 0f;

	public float 		m_fTime 		= 1f; 
	
	/// <summary>
	/// Constructor.
	/// </summary>
	public MECommandTextureMoveOut(int iMoveMethod, float fTime, float fDelayTime)
	{
		m_iMoveMethod 	= iMoveMethod;
		m_fTime 		= fTime;
		m_fDelayTime 	= fDelayTime;
	}
	
	/// <summary>
	/// Constructor.
	/// </summary>
	public MECommandTextureMoveOut(XmlNode _XmlNode)
	{
		// Absent elements give 0 for all three values, so an empty node overrides the default time
		// of 1.
		m_iMoveMethod 	= int.Parse (GetInnerText (_XmlNode, "MoveMethod", "0"));
		m_fTime 		= float.Parse (GetInnerText (_XmlNode, "Time", "0"), CultureInfo.InvariantCulture);
		m_fDelayTime 	= float.Parse (GetInnerText (_XmlNode, "DelayTime", "0"), CultureInfo.InvariantCulture);
	}
	
	/// <summary>
	/// 執行貼圖移出 MovieEvent 命令.
	/// </summary>
	public override void Execute()
	{
		//取得UI裡面的MovieEvent UI
		UIMovieEvent uiMovieEvent = Game.UI.Get<UIMovieEvent>();
		// The command registers with the UI first; without a UIMovieEvent the call does nothing.
		if(uiMovieEvent != null)
		{
			uiMovieEvent.SetMovieEventCommand(this);
			uiMovieEvent.RunTextureMoveOut(m_iMoveMethod, m_fTime, m_fDelayTime);
		}
	}
}
