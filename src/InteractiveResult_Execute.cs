/*
 * Executes other map objects with a given ID once this one has executed. At init, if any target
 * can execute now, this object asks for camera focus. On execute it only hooks its own onExecuted
 * and finishes. When that fires, each target that can execute gets a camera focus task; the task
 * shows a message, runs the target, and continues the focus queue once the target finishes.
 */
using UnityEngine;

//互動物件：執行指定的互動物件
public class InteractiveResult_Execute : BaseInteractiveResult
{
	private int _targetObjID;

	protected override void _onInited ()
	{
		base._onInited ();

		// Convert.ToInt32 throws on a non-numeric parameter.
		_targetObjID = System.Convert.ToInt32 (_param);

		//加入指定的目標互動物件需求！
		bool noAnyTarget = true;
		//檢查互動物件是否要顯示？
		System.Action<InteractiveControl> loopObjFunc = delegate(InteractiveControl mapObjCtrl)
		{
			//檢查是否要顯示？
			if (!mapObjCtrl.nowCanExecute)
			{
				return;
			}
			noAnyTarget = false;
		};
		MonoSingletonA<InteractiveManager>.Inst.loopAllMapObjs (loopObjFunc, _targetObjID);
		//檢查使否有資料？
		if (!noAnyTarget)
		{
			_control.setNeedCameraFocus ();
		}
	}

	protected override void _onExecuteResult (System.Action<BaseInteractiveResult> onEndFunc)
	{
		// The targets run only after this object's whole execution completes, not during this
		// result.
		_control.onExecuted += onExecuted;
		//自己的互動物件要執行沒關係
		onEndFunc (this);
	}

	void onExecuted (InteractiveControl obj)
	{
		_control.onExecuted -= onExecuted;

		bool noAnyTarget = true;
		System.Action cachedContinueFunc = null;
		System.Action onExecuteTargetFinish = delegate
		{
			// Uses whatever continuation the latest focus callback stored.
			cachedContinueFunc ();
		};
		//攝影機對焦任務
		System.Action<Transform, System.Action> onFocusTarget = delegate(Transform targetTrans, System.Action continueFunc)
		{
			FlyUpMesFx.CreateFlyUpMesFx (115);
			var targetLogicCtrl = targetTrans.GetComponent<InteractiveControl> ();
			cachedContinueFunc = continueFunc;
			//開始觸發目標互動物件
			if (!targetLogicCtrl.ExecuteInteractive (onExecuteTargetFinish))
			{
				//如果沒有檢查成功，直接結束
				onExecuteTargetFinish ();
			}
		};

		//加入指定的目標互動物件需求！
		//檢查互動物件是否要顯示？
		System.Action<InteractiveControl> loopObjFunc = delegate(InteractiveControl mapObjCtrl)
		{
			//檢查是否要顯示？
			if (!mapObjCtrl.nowCanExecute)
			{
				return;
			}
			noAnyTarget = false;
			MonoSingletonA<CameraFocusManager>.Inst.AddCameraFocusTask (mapObjCtrl.CacheTransform, onFocusTarget);
		};
		MonoSingletonA<InteractiveManager>.Inst.loopAllMapObjs (loopObjFunc, _targetObjID);
		if (noAnyTarget)
		{
			Debug.LogWarning ("沒有觸發任何目標！目標ID：" + _targetObjID, this);
		}
	}
}
