/*
 * Makes this object's requirement depend on carried objects: the parameter is an object ID, and
 * every map object with that ID whose behaviour is a drag-to-target behaviour gets its drag event
 * hooked. When no such behaviour is found at init, the requirement passes straight away. The hooks
 * are removed on destroy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//互動物件：需求：拖拉某個互動物件 to 這個目標互動物件。
public class InteractiveRequest_DragObj : BaseInteractiveRequest
{
	private int _targetDragObjID;
	private List<InteractiveBehavior_DragToTarget> _targetDragObjs;

	protected override void _onInited ()
	{
		base._onInited ();

		// Convert.ToInt32 throws on a non-numeric parameter instead of reporting it through
		// setHadError.
		_targetDragObjID = System.Convert.ToInt32 (_param);

		bool noAnyTarget = true;
		System.Action<InteractiveControl> loopObjFunc = delegate(InteractiveControl mapObjCtrl)
		{
			// Set for any object with the ID, even one with the wrong behaviour type. Such an
			// object only logs an error and is not added to the list.
			noAnyTarget = false;
			var tar = mapObjCtrl.interactiveBehavior as InteractiveBehavior_DragToTarget;
			if (tar == null)
			{
				Debug.LogError ("指定的互動物件非攜帶方式互動：" + _param, mapObjCtrl);
				return;
			}
			if (_targetDragObjs == null)
			{
				_targetDragObjs = new List<InteractiveBehavior_DragToTarget> ();
			}
			_targetDragObjs.Add (tar);
			tar.onDragEvent += Behavior_onDragEvent;
		};
		MonoSingletonA<InteractiveManager>.Inst.loopAllMapObjs (loopObjFunc, _targetDragObjID);
		if (noAnyTarget)
		{
			Debug.LogError ("沒有任何指定的可攜帶的前置互動物件目標！目標ID：" + _targetDragObjID, this);
		}
		// No usable drag target was collected, so the requirement cannot be blocked by one and
		// passes at once.
		if (_targetDragObjs == null || _targetDragObjs.Count == 0)
		{
			setPass (true);
		}
	}

	void Behavior_onDragEvent ()
	{
		if (_control.isPass)
		{
			return;
		}
	}

	private IEnumerator waitToSetPass ()
	{
		// After a one-second delay, queues a camera focus on this object; when the focus reaches
		// it, the message is shown and the requirement passes.
		yield return new WaitForSeconds (1.0f);

		System.Action<Transform, System.Action> onFocusTarget = delegate(Transform targetTrans, System.Action continueFunc)
		{
			FlyUpMesFx.CreateFlyUpMesFx (114);
			setPass (true);
		};
		MonoSingletonA<CameraFocusManager>.Inst.AddCameraFocusTask (CacheTransform, onFocusTarget);
	}

	protected override void _onDestroy ()
	{
		if (_targetDragObjs != null && _targetDragObjs.Count > 0)
		{
			for (int i = 0; i < _targetDragObjs.Count; i++)
			{
				_targetDragObjs [i].onDragEvent -= Behavior_onDragEvent;
			}
			_targetDragObjs.Clear ();
		}
	}
}
