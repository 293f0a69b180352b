/*
 * A do-nothing IAnimationControl for objects without animation: queries report no animation,
 * setters discard their values, and playAnimation completes each request immediately through its
 * callbacks.
 */
using UnityEngine;

/**
 * 沒有動畫  空的動畫控制器
 **/
public class NonAnimationControl : CacheGobjTranComponent, IAnimationControl
{
	#region IAnimationControl 實作
	public event OnAnimationEventDelegate onAnimationEvent = null;
	
	public string nowAnimName{ get{ return null; }}
	public bool isPlaying{ get { return false; } }

	public bool hadAnimationName(AnimNameEnum animEnum)
	{
		return false;
	}
	
	public bool hadAnimationName(string animName)
	{
		return false;
	}

	public bool HaveKeyFrameEvent(string animName, string keyEventName)
	{
		return false;
	}
	/// <summary>
	/// A non-null request gets its onPlayEnd called at once with the literal name "null" and false,
	/// the flag ParticleAnimationControl passes on a normal end, and subscribers hear one event
	/// with "null" in every field; the call still returns false.
	/// </summary>
	public bool playAnimation(PlayAnimParam param)		//可以直接轉型為 PlayAnimParam 呼叫函式
	{
		if(param == null)	return false;

		if(param.onPlayEnd != null)		param.onPlayEnd(this, "null", false);
		if(onAnimationEvent != null)	onAnimationEvent(this, "null", "null", "null");

		return false;
	}
	
	public void setShow(bool show, bool useTween, bool stopTweenWhanSameValTweening = false, float setAlphaValWhenHide = 0)
	{
		return ;
	}
	
	public float timeScale{get{ return 1; } set{ return; }} 
	/// <summary>
	/// alpha reads as 0 and color as a Color with every channel 0, while timeScale reads as 1.
	/// </summary>
	public float alpha{get{ return 00; } set{ return; }} 
	public Color color{get{ return new Color(); } set{ return ; }} 
	
	public void setTimeColor(Color color, float sec)
	{
		return ;
	}

	public void resetSpine()
	{
		return ;
	}

	#endregion

	/// <summary>
	/// Reuses a component already on the object, so repeated calls never stack duplicates.
	/// </summary>
	public static NonAnimationControl Create(GameObject spineGo)
	{
		NonAnimationControl ctrl = spineGo.GetComponent<NonAnimationControl>();
		if(ctrl == null)
		{
			ctrl = spineGo.AddComponent<NonAnimationControl>();
		}
		return ctrl;
	}

	#region 因為 實作了那兩個就不能實作 Unity 的 MonoBehavior .. 所以額外實作兩個 
	
	GameObject IAnimationControl.gameObject{ get{ return base.gameObject; }}
	Transform IAnimationControl.transform{ get{ return base.transform; }}
	
	#endregion
}
