/*
 * Makes this object wait on other map objects with a given ID: at init it hooks the onExecuted
 * event of each matching object that has not yet executed. It focuses the camera on the target
 * when only one remains. When the last one executes, it queues a camera focus on this object,
 * where the message is shown and the requirement passes; the focus task continues two seconds
 * later. Destroy removes every hook.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 互動物件：需求：指定互動物件
/// </summary>
public class InteractiveRequest_MapObj : BaseInteractiveRequest
{
	private int _targetMapObjID;
	private List<InteractiveControl> _targetMapObjs;

	protected override void _onInited ()
	{
		base._onInited ();

		if (!int.TryParse (_param, out _targetMapObjID))
		{
			setHadError ("無法解析參數");
			return;
		}

		bool noAnyTarget = true;
		//加入指定的目標互動物件需求！
		System.Action<InteractiveControl> loopObjFunc = delegate(InteractiveControl mapObjCtrl)
		{
			// Set for every object with the ID, including ones already executed, so an
			// already-finished target logs no error and simply leads to a pass below.
			noAnyTarget = false;

			if (mapObjCtrl.hadExecuted)
			{
				return;
			}

			if (_targetMapObjs == null)
			{
				_targetMapObjs = new List<InteractiveControl> ();
			}
			_targetMapObjs.Add (mapObjCtrl);
			mapObjCtrl.onExecuted += MapObjCtrl_onExecuted;
		};
		MonoSingletonA<InteractiveManager>.Inst.loopAllMapObjs (loopObjFunc, _targetMapObjID);
		if (noAnyTarget)
		{
			Debug.LogError ("沒有任何指定的前置互動物件目標！目標ID：" + _targetMapObjID, this);
		}

		//檢查是否有項目需要檢查？
		if (_targetMapObjs == null || _targetMapObjs.Count == 0)
		{
			// Either no such object exists or all of them have already executed, so nothing is
			// left to wait for.
			setPass (true);
		}
		else if (_targetMapObjs.Count == 1)
		{
			//如果只是一個，開始執行時就先對焦到目標上。
			_targetMapObjs [0].setNeedCameraFocus ();
		}
	}

	protected override void _onDestroy ()
	{
		base._onDestroy ();
		if (_targetMapObjs != null && _targetMapObjs.Count > 0)
		{
			for (int i = 0; i < _targetMapObjs.Count; i++)
			{
				_targetMapObjs [i].onExecuted -= MapObjCtrl_onExecuted;
			}
			_targetMapObjs.Clear ();
		}
	}

	void MapObjCtrl_onExecuted (InteractiveControl obj)
	{
		//已經 pass 了表示已經判斷完全部的指定目標
		if (_control.isPass)
		{
			// Once passed, further executions are ignored, and the list is no longer touched.
			return;
		}

		// Example: three targets shrink to two here; at one left, the camera is drawn to that one,
		// and at zero, the pass sequence below starts.
		_targetMapObjs.Remove (obj);
		//還有一個時，把攝影機對焦到它
		if (_targetMapObjs.Count == 1)
		{
			_targetMapObjs [0].setNeedCameraFocus ();
		}

		//檢查是否都已執行？
		if (_targetMapObjs.Count > 0)
		{
			return;
		}

		//著急的玩家不少，給予提示
		//建立提示字串
		System.Action<Transform, System.Action> onFocusTarget = delegate(Transform target, System.Action continueFunc)
		{
			FlyUpMesFx.CreateFlyUpMesFx (114);
			setPass (true);
			// The focus task's continuation is held back two seconds, so the camera stays on this
			// object while the message shows.
			MonoSingletonA<CameraFocusManager>.Inst.StartCoroutine (delayToContinueFunc (continueFunc));
		};
		MonoSingletonA<CameraFocusManager>.Inst.AddCameraFocusTask (CacheTransform, onFocusTarget);
	}

	private IEnumerator delayToContinueFunc (System.Action continueFunc)
	{
		yield return new WaitForSeconds (2);
		continueFunc ();
	}
}
