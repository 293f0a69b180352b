/*
 * Hands itself to the UIMovieEvent screen before RunReplaySkip; unlike the sibling commands, it
 * does not call Next() itself.
 */
using OBRERIX.CW;
using OBRERIX.CW.UI;
using UnityEngine;

public class MECommandReplaySkip : MECommand {

	public MECommandReplaySkip() {

	}

	public override void Execute () {
		UIMovieEvent uiMovieEvent = Game.UI.Get<UIMovieEvent>();
		if (uiMovieEvent != null) {
			uiMovieEvent.SetMovieEventCommand(this);
			uiMovieEvent.RunReplaySkip();
		}
	}
}
