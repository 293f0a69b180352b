/*
 * Presents one main Spine controller, optional extra Spine controllers found on child objects and
 * at most one particle controller as a single IAnimationControl. CheckAndCreate builds the set
 * from a GameObject and returns the bare Spine controller when nothing else is found, so this
 * component is only added when there is more than one thing to drive. Setters and commands fan out
 * to every controller in the set, while getters and lookups read only the main Spine controller,
 * which therefore defines the combined state. The private fields are assigned only in
 * CheckAndCreate, and every member dereferences the main controller, so instances are meant to
 * come from that method.
 */
using UnityEngine;

/**
 * 智還有 Spine 和  ParticleSystem 動畫結合的
 * **/
public class MultiAnimationControl : CacheGobjTranComponent, IAnimationControl
{
	private SpineAnimationControl _mainSpineCtrl;
	
	private ParticleAnimationControl _particleCtrl;
	
	private SpineAnimationControl[] _spineCtrls; 
	#region IAnimationControl 實作

	/// <summary>
	/// Subscribers are attached to the main Spine controller and to each non-null extra Spine
	/// controller, so one handler hears events from every skeleton; the particle controller is not
	/// included. Removal walks the same set, so a handler added here is taken off everywhere.
	/// </summary>
	public event OnAnimationEventDelegate onAnimationEvent
	{
		add{
			_mainSpineCtrl.onAnimationEvent += value;

			if(_spineCtrls != null && _spineCtrls.Length > 0)
			{
				for (int i = 0; i < _spineCtrls.Length; i++) 
				{
					SpineAnimationControl ctrl = _spineCtrls[i];
					if(ctrl == null)	continue; 
					ctrl.onAnimationEvent += value;
				}
			}
		}
		remove{
			_mainSpineCtrl.onAnimationEvent -= value;
			
			if(_spineCtrls != null && _spineCtrls.Length > 0)
			{
				for (int i = 0; i < _spineCtrls.Length; i++) 
				{
					SpineAnimationControl ctrl = _spineCtrls[i];
					if(ctrl == null)	continue; 
					ctrl.onAnimationEvent -= value;
				}
			}
		} 
	}
	
	/// <summary>
	/// Both values come from the main skeleton alone; the state of the extra skeletons and the
	/// particles has no effect on them.
	/// </summary>
	public string nowAnimName{ get{ return _mainSpineCtrl.nowAnimName; }}
	public bool isPlaying{ 	get { return _mainSpineCtrl.isPlaying; } }

	public  bool hadAnimationName(AnimNameEnum animEnum)
	{
		return hadAnimationName(animEnum.ToString());
	}
	
	public  bool hadAnimationName(string animName)
	{
		return _mainSpineCtrl.hadAnimationName(animName);
	}
	
	/// <summary>
	/// When the main controller reports this param as already playing, nothing is forwarded and
	/// true is returned. Otherwise the secondary controllers get a separate request that carries
	/// only the name, loop and resetWhenSameAnim, while the caller's param itself goes only to the
	/// main controller, whose result is returned. Because that request is a new object on each
	/// call, the particle controller's same-reference check never matches it.
	/// </summary>
	public  bool playAnimation(PlayAnimParam param)		//可以直接轉型為 PlayAnimParam 呼叫函式
	{
		if(_mainSpineCtrl.checkIsPlayingParam(param))
		{
			return true;
		}
		

		//ParticleSystem Spine 是無限循環
		PlayAnimParam pInfTimeData = new PlayAnimParam(param.animName, null, null);
		pInfTimeData.loop = param.loop;
		pInfTimeData.resetWhenSameAnim = param.resetWhenSameAnim;
		
		if(_particleCtrl != null)
		{
			 _particleCtrl.playAnimation(pInfTimeData);
		}
		
		if(_spineCtrls != null && _spineCtrls.Length > 0)
		{
			for (int i = 0; i < _spineCtrls.Length; i++) 
			{
				 _spineCtrls[i].playAnimation(pInfTimeData);
			}
		}
		
		return _mainSpineCtrl.playAnimation(param);
	}

	public  void setShow(bool show, bool useTween, bool stopTweenWhanSameValTweening = false,  float setAlphaValWhenHide = 0)
	{
		_mainSpineCtrl.setShow(show, useTween, stopTweenWhanSameValTweening, setAlphaValWhenHide);
		
		if(_particleCtrl != null)
		{
			_particleCtrl.setShow(show, useTween, stopTweenWhanSameValTweening, setAlphaValWhenHide);
		}
		
		if(_spineCtrls != null && _spineCtrls.Length > 0)
		{
			for (int i = 0; i < _spineCtrls.Length; i++) 
			{
				_spineCtrls[i].setShow(show, useTween, stopTweenWhanSameValTweening, setAlphaValWhenHide);
			}
		}
	}
	
	/// <summary>
	/// The getter reads the main controller and the setter writes the same value to every
	/// controller; ParticleAnimationControl discards timeScale writes, so only the skeletons change
	/// speed.
	/// </summary>
	public  float timeScale
	{
		get{ return _mainSpineCtrl.timeScale; }
		set{ 
			_mainSpineCtrl.timeScale = value;

			if(_particleCtrl != null)
			{
				_particleCtrl.timeScale = value;
			}
			
			if(_spineCtrls != null && _spineCtrls.Length > 0)
			{
				for (int i = 0; i < _spineCtrls.Length; i++) 
				{
					_spineCtrls[i].timeScale = value;
				}
			}
 		}
	} 
	
	public  float alpha
	{
		get{ return _mainSpineCtrl.alpha; }
		set{
			_mainSpineCtrl.alpha = value;

			if(_particleCtrl != null)
			{
				_particleCtrl.alpha = value;
			}
			
			if(_spineCtrls != null && _spineCtrls.Length > 0)
			{
				for (int i = 0; i < _spineCtrls.Length; i++) 
				{
					_spineCtrls[i].alpha = value;
				}
			}
		} 
	} 
	
	public  Color color
	{
		get{ return _mainSpineCtrl.color; }
		set{ 
			_mainSpineCtrl.color = value;

			if(_particleCtrl != null)
			{
				_particleCtrl.color = value;
			}
			
			if(_spineCtrls != null && _spineCtrls.Length > 0)
			{
				for (int i = 0; i < _spineCtrls.Length; i++) 
				{
					_spineCtrls[i].color = value;
				}
			}
		} 
	}
	
	public  void setTimeColor(Color color, float sec)
	{
		_mainSpineCtrl.setTimeColor(color, sec);

		if(_particleCtrl != null)
		{
			_particleCtrl.setTimeColor(color, sec);
		}
		
		if(_spineCtrls != null && _spineCtrls.Length > 0)
		{
			for (int i = 0; i < _spineCtrls.Length; i++) 
			{
				_spineCtrls[i].setTimeColor(color, sec);
			}
		}
	}
	
	/// <summary>
	/// ParticleAnimationControl.resetSpine has an empty body, so in practice only the skeletons are
	/// reset.
	/// </summary>
	public  void resetSpine()
	{
		_mainSpineCtrl.resetSpine();
		
		if(_particleCtrl != null)
		{
			_particleCtrl.resetSpine();
		}
		
		if(_spineCtrls != null && _spineCtrls.Length > 0)
		{
			for (int i = 0; i < _spineCtrls.Length; i++) 
			{
				_spineCtrls[i].resetSpine();
			}
		}
	}

	/// <summary>
	/// Bone lookups and keyframe-event checks use the main skeleton only.
	/// </summary>
	public  Spine.Bone FindBone(string boneName)
	{
		return _mainSpineCtrl.FindBone(boneName);
	}
	
	public  bool HaveKeyFrameEvent(string animName, string keyEventName)
	{
		return _mainSpineCtrl.HaveKeyFrameEvent(animName, keyEventName);
	}
	
	#endregion
	

	/**
	 * 注意...因為 ParticleSystem  SkeletonAnimation 都是 MonoBehaviour  
	 * 所以生成物件以後  不能用 new MultiAnimationControl() ，要先生成 go 再把控制元件 AddComponent 上去 ...
	 * 
	 * **/
	/**
	 * 建立指定物件
	 * */
	public static IAnimationControl CheckAndCreate(GameObject mainView, bool showErrLog)
	{
		//先偵測有無 Spine
		
		SpineAnimationControl mainSpineCtrl = null;
		// Without a SkeletonAnimation on mainView itself nothing is built and null is returned,
		// even if children carry skeletons.
		SkeletonAnimation mainSka = mainView.GetComponent<SkeletonAnimation>();
		if(mainSka == null)
		{
			return null;
		}
		
		//主要的 Spine 的動作
		mainSpineCtrl = SpineAnimationControl.Create(mainSka.gameObject, showErrLog); 
		
		SpineAnimationControl[] spineCtrls = null;
		
		//子物件的 Spine 
		SkeletonAnimation[] childSkas = mainView.GetComponentsInChildren<SkeletonAnimation>();
		// GetComponentsInChildren also returns the component on mainView itself, so the main
		// skeleton is among the results and the array has one slot fewer. For example, a main
		// skeleton with two child skeletons yields three results and a two-slot array; with no
		// child skeletons the count is 1 and spineCtrls stays null.
		if(childSkas.Length > 1)
		{
			spineCtrls = new SpineAnimationControl[childSkas.Length - 1];
			int ctrlIndec = 0;
			for (int i = 0; i < childSkas.Length; i++) 
			{
				if(childSkas[i] == mainSka)		continue; //重複了 跳過
				
				spineCtrls[ctrlIndec] = SpineAnimationControl.Create(childSkas[i].gameObject, showErrLog);
				ctrlIndec ++;
			}
		}
		
		
		//檢查有無  Particle 
		ParticleAnimationControl particleCtrl = null;
		{
			//這邊要抓孫子的   因為多層 Unity UI 
			ParticleSystem pAni = mainView.GetComponentInChildren<ParticleSystem>();
			// Only the first ParticleSystem found, on mainView or any descendant, is wrapped;
			// ParticleAnimationControl.Create returns null when that object lacks an Animation,
			// which leaves particleCtrl null.
			if(pAni != null)
			{
				particleCtrl = ParticleAnimationControl.Create(pAni.gameObject, showErrLog);
			}
		}
		
		if(particleCtrl == null && spineCtrls == null)	//只有一個工作...全部指向 spine
		{
			return mainSpineCtrl;
		}
		
		//還有其他的工作...把 spine 也加進去
		MultiAnimationControl multiCtrl = mainView.AddComponent<MultiAnimationControl>();
		
		// The fields are filled straight after AddComponent; before this point the new component
		// has no main controller to forward to.
		multiCtrl._particleCtrl = particleCtrl;
		multiCtrl._mainSpineCtrl = mainSpineCtrl;
		multiCtrl._spineCtrls = spineCtrls;
		
		return multiCtrl;
	}
	
	#region 因為 實作了那兩個就不能實作 Unity 的 MonoBehavior .. 所以額外實作兩個 

	/// <summary>
	/// Explicit implementations forward the interface's gameObject and transform to the component's
	/// own.
	/// </summary>
	GameObject IAnimationControl.gameObject{ get{ return base.gameObject; }}
	Transform IAnimationControl.transform{ get{ return base.transform; }}

	#endregion

}
