/*
 * Command with no data that registers itself with the movie event UI and asks it to leave dialogue
 * mode; it does nothing without that UI.
 */
using UnityEngine;
using OBRERIX.CW;
using OBRERIX.CW.UI;

//離開對話模式命令
public class MECommandDialogueModeExit : MECommand {
	
	//離開對話模式命令
	public MECommandDialogueModeExit()
	{
		
	}
	
	/// <summary>
	/// 執行
	/// </summary>
	public override void Execute()
	{
		UIMovieEvent uiMovieEvent = Game.UI.Get<UIMovieEvent>();
		if(uiMovieEvent != null)
		{
			uiMovieEvent.SetMovieEventCommand(this);
			uiMovieEvent.RunExitDialogueMode();
		}
	}
}
