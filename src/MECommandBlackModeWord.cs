/*
 * Command that shows a message on the black screen through the movie event UI, chosen by a message
 * type and ID and shown with a duration, color, finish flag and alignment value.
 */
using UnityEngine;
using System.Globalization;
using System.Xml;
using OBRERIX.CW;
using OBRERIX.CW.UI;

public class MECommandBlackModeWord : MECommand {
	
	public int				m_iMsgType;
	public int				m_iMsgID;	
	public float			m_fTime = 1f;
	public Color			m_Color = new Color();
	public bool				m_bOnFinishNotClose = false;
	public int				m_iLabelWordAlignment;
	
	public MECommandBlackModeWord(int iMsgType, int iMsgID, float fTime, bool bOnFinishNotClose, Color color, int iLabelWordAlignment)
	{
		m_iMsgType = iMsgType;
		m_iMsgID = iMsgID;
		m_fTime = fTime;
		m_bOnFinishNotClose = bOnFinishNotClose;
		m_Color = color;
		m_iLabelWordAlignment = iLabelWordAlignment;
	}
	
	public MECommandBlackModeWord(XmlNode _XmlNode)
	{
		// Integer fields use int.Parse, so decimal text such as 1.5 throws a FormatException,
		// while an absent element gives 0.
		m_iMsgType = int.Parse (GetInnerText (_XmlNode, "MsgType", "0"));
		m_iMsgID = int.Parse (GetInnerText (_XmlNode, "MsgID", "0"));
		// An absent Time element yields 0 rather than the field default of 1.
		m_fTime = float.Parse (GetInnerText (_XmlNode, "Time", "0"), CultureInfo.InvariantCulture);
		m_bOnFinishNotClose = (System.Xml.XmlConvert.ToBoolean(GetInnerText (_XmlNode, "OnFinishNotClose", "False").ToLower()));
		
		// Channels are given as 0 to 255 and scaled by 1/255, e.g. 255 gives 1.0; alpha is left at
		// 1.
		float tempR = float.Parse (GetInnerText (_XmlNode, "ColorRed", "0"), CultureInfo.InvariantCulture) / 255f;
		float tempG = float.Parse (GetInnerText (_XmlNode, "ColorGreen", "0"), CultureInfo.InvariantCulture) / 255f;
		float tempB = float.Parse (GetInnerText (_XmlNode, "ColorBlue", "0"), CultureInfo.InvariantCulture) / 255f;
		m_Color = new Color(tempR, tempG, tempB);
		m_iLabelWordAlignment = int.Parse (GetInnerText (_XmlNode, "LabelWordAlignment", "0"));
	}
	
	/// <summary>
	/// 執行黑幕文字 MovieEvent 命令.
	/// </summary>
	public override void Execute()
	{
		UIMovieEvent uiMovieEvent = Game.UI.Get<UIMovieEvent>();
		if(uiMovieEvent != null)
		{
			uiMovieEvent.SetMovieEventCommand(this);
			// Arguments go in the same order as the first constructor's parameters, after this
			// command is registered with the UI.
			uiMovieEvent.RunBlackModeWord(m_iMsgType, m_iMsgID, m_fTime, m_bOnFinishNotClose, m_Color, m_iLabelWordAlignment);
		}
	}
}
