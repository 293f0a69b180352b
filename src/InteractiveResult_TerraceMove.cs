using UnityEngine;
using System.Collections;

/// <summary>
/// Starts a moving platform. At init it requires the control's startMoveTerrace to carry a
/// UITweener, disables it and requests camera focus. On execute it hooks its own onExecuted and
/// finishes. When that fires, a camera focus task on the platform shows a message, enables the
/// tween and the MoveTerraceData, and continues one second later. Destroy enables both, so the
/// platform moves even if it was never triggered.
/// </summary>
public class InteractiveResult_TerraceMove : BaseInteractiveResult
{
	private UITweener _terraceTween;
	private MoveTerraceData _terraceMoveData;

	protected override void _onInited ()
	{
		base._onInited ();
		if (_control.startMoveTerrace == null)
		{
			setHadError ("沒有指定移動物件！須在 Unity 面板中指定移動物件！");
			return;
		}

		_terraceTween = _control.startMoveTerrace.GetComponent<UITweener> ();
		if (_terraceTween == null)
		{
			setHadError ("指定的移動物件沒有移動功能，或不是使用 Tweener 移動的！須補上停止與繼續的程式碼！");
			return;
		}
		//先關閉移動。
		_terraceTween.enabled = false;

		//需要對焦到此物件，造成文字提示
		_control.setNeedCameraFocus ();
	}

	protected override void _onExecuteResult (System.Action<BaseInteractiveResult> onEndFunc)
	{
		if (_terraceTween != null)
		{
			//需求：取得攝影機對焦權後再移動
			_control.onExecuted += onExecuted;
			//先等攝影機對焦才移動平台
			onEndFunc (this);
		}
		else
		{
			onEndFunc (this);
		}
	}

	private void onExecuted (InteractiveControl obj)
	{
		_control.onExecuted -= onExecuted;
		System.Action<Transform, System.Action> onFocusTarget = delegate(Transform targetTrans, System.Action continueFunc)
		{
			MonoSingletonA<CameraFocusManager>.Inst.StartCoroutine (onFocusTargetFunc (continueFunc));
		};
		// Focuses on the platform itself, not on this object.
		MonoSingletonA<CameraFocusManager>.Inst.AddCameraFocusTask (_terraceTween.transform, true, onFocusTarget);
	}

	private IEnumerator onFocusTargetFunc (System.Action continueFunc)
	{
		FlyUpMesFx.CreateFlyUpMesFx (116);

		//開始移動平台
		if (_terraceTween != null)
		{
			_terraceTween.enabled = true;
		}
		if (_terraceMoveData != null)
		{
			_terraceMoveData.enabled = true;
		}

		yield return new WaitForSeconds (1);
		continueFunc ();
	}

	protected override void _onDestroy ()
	{
		//被移除時直接移動平台到底
		//平台開始移動！
		base._onDestroy ();
		if (_terraceTween != null)
		{
			_terraceTween.enabled = true;
		}
		if (_terraceMoveData != null)
		{
			_terraceMoveData.enabled = true;
		}
	}

	protected override void _onUpdate ()
	{
		base._onUpdate ();

		//若資料為空，重填
		if (_terraceMoveData == null)
		{
			//取得移動平台控制項
			_terraceMoveData = _terraceTween.GetComponent<MoveTerraceData> ();
		}

		//移動中？
		if (_terraceMoveData != null && _terraceMoveData.enabled)
		{
			// Forced off every frame while this update runs, which keeps the platform still until
			// the focus step or destroy turns it on.
			_terraceMoveData.enabled = false;
		}
	}
}
