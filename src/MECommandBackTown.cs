/*
 * Movie-event command that prefers UIClearing.BreakHome; only when no UIClearing exists does it
 * fall back to UISystem.Gobreakclear plus a loading screen, and it always ends with Next().
 */
using OBRERIX.CW;
using OBRERIX.CW.UI;
using UnityEngine;

public class MECommandBackTown : MECommand {

	public MECommandBackTown() {

	}

	public override void Execute () {
		Debug.Log("Set MECommand:MECommandBackTown");
		UIClearing uiClearing = Game.UI.Get<UIClearing>();
		if (uiClearing != null) {
			uiClearing.BreakHome();
		}
		else
		{
			var s = Game.UI.Get<UISystem>();
			if(s!=null)
			{
				s.Gobreakclear();	
				Game.UI.Get<UILoading>().show("ST000");
			}
		}
		Next();
	}
}
