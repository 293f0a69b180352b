/*
 * Command that shows a texture on the movie event UI, naming a bundle folder and file plus a
 * duration and a color, taken from arguments or from XML.
 */
using UnityEngine;
using System.Globalization;
using System.Xml;
using OBRERIX.CW;
using OBRERIX.CW.UI;

public class MECommandTextureEnter : MECommand {
	
	public string 				m_sBundleFolder = string.Empty;
	public string 				m_sFile 		= string.Empty;
	public float 				m_fTime 		= 3f; 
	public Color				m_Color 		= new Color();
	
	/// <summary>
	/// Constructor.
	/// </summary>
	public MECommandTextureEnter(string sBundleFolder, string sFile, float fTime, Color color)
	{
		m_sBundleFolder = sBundleFolder;
		m_sFile 		= sFile;
		m_fTime 		= fTime;
		m_Color 		= color;
	}
	
	/// <summary>
	/// Constructor.
	/// </summary>
	public MECommandTextureEnter(XmlNode _XmlNode)
	{
		// Missing BundleFolder or File elements give empty strings, which are passed unchanged to
		// RunTextureEnter.
		m_sBundleFolder = GetInnerText (_XmlNode, "BundleFolder", string.Empty);
		m_sFile 		= GetInnerText (_XmlNode, "File", string.Empty);
		// Time falls back to 0 when absent, replacing the field default of 3; non-numeric text
		// throws.
		m_fTime 		= float.Parse  (GetInnerText (_XmlNode, "Time", "0"), CultureInfo.InvariantCulture);
		// Each channel is read as 0 to 255 and divided by 255, e.g. 51 gives 0.2; alpha stays 1.
		float tempR 	= float.Parse  (GetInnerText (_XmlNode, "ColorRed", "0"), CultureInfo.InvariantCulture) / 255f;
		float tempG 	= float.Parse  (GetInnerText (_XmlNode, "ColorGreen", "0"), CultureInfo.InvariantCulture) / 255f;
		float tempB 	= float.Parse  (GetInnerText (_XmlNode, "ColorBlue", "0"), CultureInfo.InvariantCulture) / 255f;
		m_Color 		= new Color(tempR, tempG, tempB);
	}
	
	/// <summary>
	/// 執行Enter 貼圖 MovieEvent 命令.
	/// </summary>
	public override void Execute()
	{
		//取得UI裡面的MovieEvent UI
		UIMovieEvent uiMovieEvent = Game.UI.Get<UIMovieEvent>();
		// The command is attached to the UI before the texture call; with no UIMovieEvent nothing
		// happens.
		if(uiMovieEvent != null)
		{
			uiMovieEvent.SetMovieEventCommand(this);
			uiMovieEvent.RunTextureEnter(m_sBundleFolder, m_sFile, m_fTime, m_Color);
		}
	}
}
