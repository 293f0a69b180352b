/*
 * Movie-event command that calls GamePassRestart on the UIMove screen when that screen exists,
 * then always continues with Next().
 */
using OBRERIX.CW;
using OBRERIX.CW.UI;
using UnityEngine;

public class MECommandBackStart : MECommand
{

	public MECommandBackStart()
	{

	}

	public override void Execute()
	{
		Debug.Log("Set MECommand:MECommandBackStart");
		
		var s = Game.UI.Get<UIMove>();
		if(s!=null)
		{
			s.GamePassRestart();	
		}
		Next();
	}
}
