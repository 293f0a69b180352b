/*
 * Plays a localised full-screen video from a static entry point. Play keeps one hidden GameObject
 * with a PlayVideoNode so a coroutine can run, and the node builds the path from the current
 * language; PlayFinish clears the cached object and shows a string-table message once the
 * coroutine ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using OBRERIX.CW;

public class PlayVideoControl {
		
	static GameObject m_go;
	
    public class PlayVideoNode : MonoBehaviour {
	
		//播放影片
		public void Play(string strVideoName, Color color, FullScreenMovieControlMode mode) {
	
			string strVideoPath = string.Empty;
			// Traditional and simplified Chinese map to the TW and CN folders and every other
			// language to EN; for example simplified Chinese and "intro" give "Video/CN/intro".
			if (LocalizationControl.g_language == LanguageEnum.ChineseTraditional) {
				strVideoPath = string.Format ("Video/TW/{0}", strVideoName);
			} else if (LocalizationControl.g_language == LanguageEnum.ChineseSimplified) {
				strVideoPath = string.Format ("Video/CN/{0}", strVideoName);
			} else {
				strVideoPath = string.Format ("Video/EN/{0}", strVideoName);
			}
			
			StartCoroutine( PlayVideoCoroutine (strVideoPath, color, mode) );
		}
		
		//播放影片
		private IEnumerator PlayVideoCoroutine (string strVideoPath, Color color, FullScreenMovieControlMode mode) {
			Handheld.PlayFullScreenMovie(strVideoPath, color, mode);
		
			// PlayFinish runs one second after PlayFullScreenMovie returns.
			yield return new WaitForSeconds(1.0f);
			
			PlayVideoControl.PlayFinish();
		}
	}
	
	public static void Play(string strVideoName, Color color, FullScreenMovieControlMode mode)
	{
		
		PlayVideoNode pvn = null;
		
		// Unity's == treats a destroyed GameObject as null, so a new host is created in that case
		// as well as after PlayFinish clears the field.
		if(null == m_go)
		{
			m_go = new GameObject();
			
			pvn = m_go.AddComponent<PlayVideoNode>();
		}
		else
		{
			pvn = m_go.GetComponent<PlayVideoNode>();
		}
		
		pvn.Play(strVideoName, color, mode);
	}
	
	/**
	 *	播完影片
	 * */
	public static void PlayFinish()
	{
		m_go = null;
		
		string strPlayStoryVideoFailMsg = OBRERIX.CW.Game.StringData.GetString((int) OBRERIX.CW.Game.DataName.Extra, 305);
		OBRERIX.CW.Game.UI.Get<OBRERIX.CW.UI.UISystem>().SetMsg(strPlayStoryVideoFailMsg, (int) OBRERIX.CW.UI.UISystem.MsgBoardType.Info);
	}
}
