/*
 * Command that runs the black screen exit on the movie event UI using a duration, a color and a
 * finish flag, supplied as arguments or parsed from XML child elements.
 */
using UnityEngine;
using System.Globalization;
using System.Xml;
using OBRERIX.CW;
using OBRERIX.CW.UI;

public class MECommandBlackModeExit : MECommand {
	
	public float			m_fTime = 3f;
	public bool				m_bOnFinishNotClose = false;
	public Color			m_Color = new Color();
	/// <summary>
	/// Constructor.
	/// </summary>
	public MECommandBlackModeExit(float fTime, Color color, bool bOnFinishNotClose)
	{
		m_fTime = fTime;
		m_Color = color;
		m_bOnFinishNotClose = bOnFinishNotClose;
	}
	
	/// <summary>
	/// Constructor.
	/// </summary>
	public MECommandBlackModeExit(XmlNode _XmlNode)
	{
		// A missing Time element gives 0, replacing the field default of 3, and missing channels
		// give 0, so an empty node yields opaque black.
		m_fTime = float.Parse (GetInnerText (_XmlNode, "Time", "0"), CultureInfo.InvariantCulture);
		float tempR = float.Parse (GetInnerText (_XmlNode, "ColorRed", "0"), CultureInfo.InvariantCulture) / 255f;
		float tempG = float.Parse (GetInnerText (_XmlNode, "ColorGreen", "0"), CultureInfo.InvariantCulture) / 255f;
		float tempB = float.Parse (GetInnerText (_XmlNode, "ColorBlue", "0"), CultureInfo.InvariantCulture) / 255f;
		m_Color = new Color(tempR, tempG, tempB);
		// Any casing of true or false is accepted because the text is lowercased before
		// XmlConvert.ToBoolean.
		m_bOnFinishNotClose = (System.Xml.XmlConvert.ToBoolean(GetInnerText (_XmlNode, "OnFinishNotClose", "False").ToLower()));
	}
	
	/// <summary>
	/// 執行Exit 黑幕 MovieEvent 命令.
	/// </summary>
	public override void Execute()
	{
		//取得UI裡面的黑幕UI
		UIMovieEvent uiMovieEvent = Game.UI.Get<UIMovieEvent>();
		// The command is registered with the UI before RunExitBlackMode; if no UIMovieEvent exists
		// the call does nothing.
		if(uiMovieEvent != null)
		{
			uiMovieEvent.SetMovieEventCommand(this);
			uiMovieEvent.RunExitBlackMode(m_fTime, m_Color, m_bOnFinishNotClose);
		}
	}
}
