/*
 * Command that starts the black screen entry on the movie event UI with a duration, a color and a
 * finish flag, given directly or read from XML child elements.
 */
using UnityEngine;
using System.Globalization;
using System.Xml;
using OBRERIX.CW;
using OBRERIX.CW.UI;

public class MECommandBlackModeEnter : MECommand {

	public float			m_fTime = 3f;
	public bool				m_bOnFinishNotClose = false;
	public Color			m_Color = new Color();
	/// <summary>
	/// Constructor.
	/// </summary>
	public MECommandBlackModeEnter(float fTime, Color color, bool bOnFinishNotClose)
	{
		m_fTime = fTime;
		m_Color = color;
		m_bOnFinishNotClose = bOnFinishNotClose;
	}

	/// <summary>
	/// Constructor.
	/// </summary>
	public MECommandBlackModeEnter(XmlNode _XmlNode)
	{
		m_fTime = float.Parse (GetInnerText (_XmlNode, "Time", "0"), CultureInfo.InvariantCulture);
		// Channels are written as 0 to 255 and divided by 255 for Unity's 0 to 1 range, e.g. 128
		// becomes about 0.502; alpha stays 1, and non-numeric text makes float.Parse throw.
		float tempR = float.Parse (GetInnerText (_XmlNode, "ColorRed", "0"), CultureInfo.InvariantCulture) / 255f;
		float tempG = float.Parse (GetInnerText (_XmlNode, "ColorGreen", "0"), CultureInfo.InvariantCulture) / 255f;
		float tempB = float.Parse (GetInnerText (_XmlNode, "ColorBlue", "0"), CultureInfo.InvariantCulture) / 255f;
		m_Color = new Color(tempR, tempG, tempB);
		// Lowercasing lets "True" pass XmlConvert.ToBoolean, which accepts only true, false, 1 or
		// 0.
		m_bOnFinishNotClose = (System.Xml.XmlConvert.ToBoolean(GetInnerText (_XmlNode, "OnFinishNotClose", "False").ToLower()));
	}
	
	/// <summary>
	/// 執行Enter 黑幕 MovieEvent 命令.
	/// </summary>
	public override void Execute()
	{
		//取得UI裡面的黑幕UI
		UIMovieEvent uiMovieEvent = Game.UI.Get<UIMovieEvent>();
		// Without a UIMovieEvent nothing runs; otherwise the UI is handed this command before the
		// effect starts.
		if(uiMovieEvent != null)
		{
			uiMovieEvent.SetMovieEventCommand(this);
			uiMovieEvent.RunEnterBlackMode(m_fTime, m_Color, m_bOnFinishNotClose);
		}
	}
}
