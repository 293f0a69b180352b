/*
 * Starts a battle for a monster group ID. The result reports completion immediately, and a
 * coroutine on the camera focus manager waits before starting the fight. It first waits until the
 * control reports it has executed and played its break, then 0.2 seconds more, then until no
 * camera focus is running.
 */
using UnityEngine;
using System.Collections;
using OBRERIX.CW;

//互動物件：執行<指定的戰鬥 id>
public class InteractiveResult_Monster : BaseInteractiveResult
{
	private int _monsterGroupID;

	protected override void _onInited ()
	{
		base._onInited ();

		_monsterGroupID = System.Convert.ToInt32 (_param);
	}

	protected override void _onExecuteResult (System.Action<BaseInteractiveResult> onEndFunc)
	{
		//相機對焦完成後，再觸發執行成功
		MonoSingletonA<CameraFocusManager>.Inst.StartCoroutine (waitToExecute ());
		// Called before the coroutine finishes, so the chain goes on while the battle start is
		// still pending.
		onEndFunc (this);
	}

	System.Collections.IEnumerator waitToExecute ()
	{
		//等待執行成功？
		while (true)
		{
			//檢查是否已經執行成功了？
			if (_control.hadExecutedAndPlayedBreak01)
			{
				break;
			}
			// Polls every 0.2 seconds instead of every frame.
			yield return new WaitForSeconds (0.2f);
		}
		//再等 0.2 秒
		yield return new WaitForSeconds (0.2f);

		//等待攝影機對焦完成後開始戰鬥
		while (true)
		{
			//畫面正在對焦中。
			if (MonoSingletonA<CameraFocusManager>.Inst.nowFocusing)
			{
				yield return new WaitForSeconds (0.2f);
				continue;
			}
			break;
		}

		if (this._control.name == "IA-065")  //動點檢查(動點IN3-1-6)是否要產生寶箱怪
		{
			float boxMonsterRate = MobGroupDataManager.Singleton.GetMonsterRate (2);
			float randomVal = UnityEngine.Random.Range (0.0f, 100.0f);
			// For an object with that exact name, a roll from 0 to 100 at or below the rate for
			// group 2 starts group 2 instead of the configured group.
			if (randomVal <= boxMonsterRate)
			{
				MonsterPoint.StartFighting (2);
				yield break;
			}

		}

		MonsterPoint.StartFighting (_monsterGroupID);
	}
}
