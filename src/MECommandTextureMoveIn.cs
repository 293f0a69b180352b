/*
 * Command that runs a texture move-in on the movie event UI, taking a bundle folder, file, move
 * method, alignment, duration and delay from arguments or XML child elements.
 */
using UnityEngine;
using System.Globalization;
using System.Xml;
using OBRERIX.CW;
using OBRERIX.CW.UI;

public class MECommandTextureMoveIn : MECommand {
	
	public int 			m_iMoveMethod = 0;
	public int 			m_iMoveAlign = 0;
	public float 		m_fDelayTime = 0f;

	public string 		m_sBundleFolder = string.Empty;
	public string 		m_sFile 		= string.Empty;
	public float 		m_fTime 		= 1f; 
	
	/// <summary>
	/// Constructor.
	/// </summary>
	public MECommandTextureMoveIn(string sBundleFolder, string sFile, int iMoveMethod, int iMoveAlign, float fTime, float fDelayTime)
	{
		m_sBundleFolder = sBundleFolder;
		m_sFile 		= sFile;
		m_iMoveMethod 	= iMoveMethod;
		m_iMoveAlign 	= iMoveAlign;
		m_fTime 		= fTime;
		m_fDelayTime 	= fDelayTime;
	}
	
	/// <summary>
	/// Constructor.
	/// </summary>
	public MECommandTextureMoveIn(XmlNode _XmlNode)
	{
		m_sBundleFolder = GetInnerText (_XmlNode, "BundleFolder", string.Empty);
		m_sFile 		= GetInnerText (_XmlNode, "File", string.Empty);
		// MoveMethod and MoveAlign are plain integers handed to the UI unchanged; int.Parse throws
		// on non-integer text.
		m_iMoveMethod 	= int.Parse (GetInnerText (_XmlNode, "MoveMethod", "0"));
		m_iMoveAlign 	= int.Parse (GetInnerText (_XmlNode, "MoveAlign", "0"));
		// Time and DelayTime default to 0 when absent, so an empty node replaces the field default
		// time of 1 with 0.
		m_fTime 		= float.Parse (GetInnerText (_XmlNode, "Time", "0"), CultureInfo.InvariantCulture);
		m_fDelayTime 	= float.Parse (GetInnerText (_XmlNode, "DelayTime", "0"), CultureInfo.InvariantCulture);
	}
	
	/// <summary>
	/// 執行貼圖移入 MovieEvent 命令.
	/// </summary>
	public override void Execute()
	{
		//取得UI裡面的MovieEvent UI
		UIMovieEvent uiMovieEvent = Game.UI.Get<UIMovieEvent>();
		// Skipped without effect if the UI is not available.
		if(uiMovieEvent != null)
		{
			uiMovieEvent.SetMovieEventCommand(this);
			uiMovieEvent.RunTextureMoveIn(m_sBundleFolder, m_sFile, m_iMoveMethod, m_iMoveAlign, m_fTime, m_fDelayTime);
		}
	}
}
