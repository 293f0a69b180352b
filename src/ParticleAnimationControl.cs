/*
 * Drives a legacy Animation and a ParticleSystem that sit on the same GameObject as one
 * IAnimationControl. Create attaches or reuses the component and runs initData, which caches
 * components, indexes animation states by name, hooks Unity animation events and picks the
 * material colour property. playAnimation starts a clip and stores the request with an end time;
 * Update later fires its onPlayEnd once that time has passed and the Animation has stopped. Colour
 * changes are written to the shared material, with a timed colour from setTimeColor taking
 * priority until it expires.
 */
using UnityEngine;
using System.Collections.Generic;

/**
 * <summary>
 * 很多特效有兩個部份 : Animation 跟 ParticleSystem
 * 這隻會把兩個加起來 架構上不好 但很實用
 * 之後觀察 如果不考慮繼承 MonoBehavior 而改繼承 CacheGobjTranComponent 直接生出這兩個物件而不掛上物件
 * 這樣會比較好  程式上比較清楚 (.. ?
 * </summary>
 * 
 * 緣由:下面像撥動畫  停掉粒子  渲染優先等等控制流程不太嚴密..應該有更嚴格的等待下個動畫的等待條件
 * ... 而不是一開始 delay 就停止ParticleSystem 
 * ...
 * 這隻也不適合當作 AnimationControl存在 ....是 ParticleSystem 粒子系統動畫控制器
 * */
[RequireComponent(typeof(Animation))]
[RequireComponent(typeof(ParticleSystem))]
public class ParticleAnimationControl : CacheGobjTranComponent, IAnimationControl
{
	private ParticleSystemRenderer _particleRender;

	private ParticleSystem _particle = null;		//粒子系統..只有一個
	private Animation _animation = null;			//撥動畫的..可能有多個...
	
	private PlayAnimParam _playingAnimParam = null;
	
	private bool _cancelPlay = false;
	
	//刻面的方法 alpha 是TweenValue 
	private TweenFloatValue _tweenAlpha = null;
	
	
	//目前控制中的有用 顏色 或是 透明度  , 參考 http://wiki.unity3d.com/index.php?title=HOWTO:animate_alpha
	private string _colorKey = null; 
	
	//這是給外部用的 直接改值 不設計淡入淡出 
	private Color _color;		
	
	//這是控制器給內部用的 做個體面
	private Color _timeColor;	
	
	private float _timeColorEndTime = -1;	//做個體面的時間
	
	private float _onAnimEndTime = -1;			//普通撥放都會指定動畫時間... 所以這邊是 UI 系統算動畫切換即結束的動畫時間... 但 Unity動畫也會算
	
	
	#region IAnimationControl 實作
	
	public event OnAnimationEventDelegate onAnimationEvent = null;
	
	private Dictionary<string, AnimationState> _animMap_name_state = new Dictionary<string, AnimationState>();
	
	public string nowAnimName{ get{ return _playingAnimParam == null ? null : _playingAnimParam.animName; } }	//播放結束就不會播放 動畫 UI事件也會清掉....所以為它撥放的
	public bool isPlaying {	get { return (_playingAnimParam != null); } } //如果 leagacy 動畫全播放完了才是真正的不在 playing
	
	public bool HaveKeyFrameEvent(string animName, string keyEventName)		//ParticleSystem 非動畫  只有 viking 那種才需要  其他動畫檢查要改成播完OOO
	{
		return false;
	} 
	
	/// <summary>
	/// Runs on every Create call, including for an existing component; removing the handler before
	/// adding it keeps a single subscription however often it runs, and map entries are overwritten
	/// rather than duplicated.
	/// </summary>
	private void initData()
	{
		_particle = GetComponent<ParticleSystem>();
		_animation = GetComponent<Animation>();
		_particleRender = GetComponent<ParticleSystemRenderer>();
		UnityAnimationEventHandler eventHandler = CacheGameObject.GetComponent<UnityAnimationEventHandler>();
		if(eventHandler != null)
		{
			eventHandler.onEvent -=  UnityAnimEvenHandler_onEvent;
			eventHandler.onEvent +=  UnityAnimEvenHandler_onEvent;
		}
		
		if(_animation != null)
		{
			foreach (AnimationState aniState in _animation) {
				_animMap_name_state[aniState.name] = aniState;
			}
		}
		
		//這邊只做一次
		if(_particleRender.sharedMaterial.HasProperty("_color"))
		{
			_colorKey = "_color";
		}
		else if(_particleRender.sharedMaterial.HasProperty("_TintColor"))
		{
			_colorKey = "_TintColor";
		}
		else
		{
			if(Application.isEditor)		Debug.LogWarning("沒有對應的顏色 key : " + _particleRender.sharedMaterial.shader.name );
		}
		
		// When neither property exists _colorKey stays null, _color defaults to white and
		// checkAndSetColor later writes nothing.
		_color = !string.IsNullOrEmpty(_colorKey) ? _particleRender.sharedMaterial.GetColor(_colorKey) : Color.white;
	}
	
	
	/// <summary>
	/// Each Unity animation event goes first to the current request's own handler, then to the
	/// public event subscribers.
	/// </summary>
	private void UnityAnimEvenHandler_onEvent(string animName, string functionName, string functionData)
	{
		if(_playingAnimParam != null && _playingAnimParam.onAnimationEvent != null)
		{
			_playingAnimParam.onAnimationEvent(this, animName, functionName, functionData);
		}
		
		if(onAnimationEvent != null)
		{
			onAnimationEvent(this, animName, functionName, functionData);
		}
	}
	
	void Update()
	{
		// When a timed colour expires, the base colour is written back to the material.
		if(_timeColorEndTime != -1 && Time.time >= _timeColorEndTime)
		{
			_timeColorEndTime = -1;
			checkAndSetColor();
		}
		
		//播放動畫結束了的事件
		if(_onAnimEndTime != -1 && Time.time >= _onAnimEndTime && !_animation.isPlaying)
		{
			// The end fires only when the clip length has elapsed and the Animation also reports
			// it is no longer playing, so a clip still running past that time holds the callback
			// back.
			_onAnimEndTime = -1;
			// With no onPlayEnd, _playingAnimParam is cleared directly, so nowAnimName and
			// isPlaying stop reporting this request.
			if(_playingAnimParam.onPlayEnd == null)
			{
				_playingAnimParam = null;
			}
			else
			{
				// The request is cleared before its callback runs, so a playAnimation call made
				// from inside onPlayEnd starts cleanly instead of reporting this finished request
				// as interrupted.
				var animName = _playingAnimParam.animName;
				var action = _playingAnimParam.onPlayEnd;
				_playingAnimParam = null;
				
				action(this, animName, false);
			}
		}
	}

	
	public bool hadAnimationName(AnimNameEnum animEnum)
	{
		return hadAnimationName(animEnum.ToString());
	}
	
	public bool hadAnimationName(string animName)
	{
		// Lookups use the map built in initData, so clips added to the Animation afterwards are
		// not found until initData runs again.
		if(_animation == null)			return false;					//連元件都沒有就不用查了
		if(string.IsNullOrEmpty(animName))	return false;
		
		return _animMap_name_state.ContainsKey(animName);//直接吧 hashset<string的動畫名稱> 拿掉  改用 Dictionary<stirng, AnimationState>...可以拿到偏移值等等...  但 hasKey 要呼叫兩次就是了
	}
	
	public bool playAnimation(PlayAnimParam param)
	{
		bool isOK = true;
		if(_animation == null)
		{
			Debug.LogWarning("沒有 Animation 還要求撥放動作：" + param.animName, this);
			isOK = false;
		}

		// A repeat of the same request object is accepted without restarting; a different object
		// with the same name does restart the clip.
		if(_playingAnimParam != null && object.ReferenceEquals(_playingAnimParam, param))		//這功能移到每個上層品項去偵測
		{
			//這請求已經在撥放中了   這算是請求成功..傳撥動畫成功 ....就是要多傳個參數..確認這請求別撥兩次
			return true;
		}
		
		if(isOK && !hadAnimationName(param.animName))
		{
			Debug.LogWarning(name + " 沒有指定動作：" + param.animName, this);
			isOK = false;
		}
		
		if(!isOK)
		{
			// Failures still call onPlayEnd, with true, so the caller hears back about the request
			// even though nothing plays.
			if(param.onPlayEnd != null)		param.onPlayEnd(this, param.animName, true);
			return false;
		}
		
		//播放動作時還沒結束事件的呼叫
		if(_onAnimEndTime != -1 && _playingAnimParam != null && _playingAnimParam.onPlayEnd != null)		
		{
			// An earlier request that has not reached its end is reported through its own
			// onPlayEnd with true before the new clip replaces it; a normal end from Update passes
			// false instead.
			_playingAnimParam.onPlayEnd(this, _playingAnimParam.animName, true);
		}
				
		//播放動作
		_animation.Play(param.animName);
		AnimationState aniState = _animMap_name_state[param.animName];
		// Example: a 1.5 s clip started at Time.time 10 gets an end time of 11.5, which Update
		// then checks each frame.
		_onAnimEndTime = Time.time + aniState.clip.length;
		_playingAnimParam = param;
		
		return true;
	}
	
	public void setShow(bool show, bool useTween, bool stopTweenWhanSameValTweening = false,  float setAlphaValWhenHide = 0)
	{
		// Only new emission is switched on or off; the tween and alpha arguments are ignored.
		_particle.enableEmission = show;
	}
	
	/// <summary>
	/// timeScale is fixed at 1 and writes are discarded.
	/// </summary>
	public float timeScale{get{ return 1f; } set{ return; }} 
	public float alpha	//這邊的 alpha 會影響到生成的每個粒子系統 , 這個屬性只做一次取出 color 然後設定到目前的色碼...並不考慮 delay 特殊效果 
	{
		get{ return this.color.a; } 
		set{ 
			// An unchanged value returns early and skips the material write.
			if(_color.a == value) return;
			_color.a = value;
			checkAndSetColor();
		} 
	} 
	
	public Color color{
		get{ return _color; }
		set{ 
			if(_color == value)  return;
			_color = value;
			checkAndSetColor();
		}
	}
	
	
	/// <summary>
	/// The timed colour overrides the base colour on the material for sec seconds; color or alpha
	/// set in that window update _color, but the material keeps showing the timed colour until
	/// Update restores _color. For example sec 0.5 at Time.time 3 reverts on the first frame at or
	/// after 3.5.
	/// </summary>
	public void setTimeColor(Color color, float sec)
	{
		//只能寫這樣  所有粒子系統同時改變 color 才可以做到
		_timeColor = color;
		_timeColorEndTime = Time.time + sec;
		checkAndSetColor();
	}
				
	/**
	 * 查看是否正確的做法是  直接看 shader 和 屬性名稱沒有版號 ..但沒辦法 手機沒辦法查 shader.find, .color=,.SetColor(key, v)   這組做法 ( https://github.com/mono/mono/blob/master/mcs/class/corlib/System.Reflection/PropertyInfo.cs , void SetValue(object value, object[] index) )
	 * **/
	private void checkAndSetColor()
	{
		// Writes go to sharedMaterial, so every renderer using the same material asset changes
		// too.
		if(string.IsNullOrEmpty(_colorKey))			return;
		
		if(_timeColorEndTime == -1)
		{
			_particleRender.sharedMaterial.SetColor(_colorKey, _color);
		}else{
			_particleRender.sharedMaterial.SetColor(_colorKey, _timeColor);
		}
	}
	
	public  void resetSpine()
	{
	}

	#endregion
	
	/**
	 * 建立指定物件
	 * */
	public static ParticleAnimationControl Create(GameObject targetGo, bool showErrLog)
	{
		// An existing component is reused without the Animation and ParticleSystem checks; a new
		// one is added only when both are already present, otherwise null is returned and, with
		// showErrLog, an error is logged.
		ParticleAnimationControl pac = targetGo.GetComponent<ParticleAnimationControl>();
		
		if(pac == null)
		{
			Animation ani = targetGo.GetComponent<Animation>();
			if(ani == null)
			{
				if(showErrLog) Debug.LogError("需要有" + typeof(Animation).Name + "才能使用" + typeof(ParticleAnimationControl).Name, targetGo);
				return null;
			}

			ParticleSystem ps = targetGo.GetComponent<ParticleSystem>();
			if(ps == null)
			{
				if(showErrLog) Debug.LogError("需要有" + typeof(ParticleSystem).Name + "才能使用" + typeof(ParticleAnimationControl).Name, targetGo);
				return null;	
			}
			
			pac = targetGo.AddComponent<ParticleAnimationControl>();
		}

		pac.initData();
		
		return pac;
	}
	#region 因為 實作了那兩個就不能實作 Unity 的 MonoBehavior .. 所以額外實作兩個 
	
	GameObject IAnimationControl.gameObject{ get{ return base.gameObject; }}
	Transform IAnimationControl.transform{ get{ return base.transform; }}
	
	#endregion
}
