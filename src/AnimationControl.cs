/*
 * Wraps a Unity Animation component so that callers play clips by name and learn when each play
 * ends. Create fetches or adds the component and runs initData, which maps clip names to their
 * AnimationState objects and hooks the sibling UnityAnimationEventHandler. playAnimation checks
 * the name against that map, ends any pending play with onPlayEnd(true), starts the clip and
 * stores Time.time plus the clip length. Update polls each frame and, once that time has passed
 * and the Animation has stopped, clears the current parameters before calling their onPlayEnd with
 * false. Clip events are forwarded first to the current parameters' handler, then to the
 * component-wide onAnimationEvent.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 播放動畫的輔助元件
/// </summary>
[RequireComponent(typeof(Animation))]
public class AnimationControl : CacheGobjTranComponent, IAnimationControl
{
    #region - Fields -

    /// <summary>
    /// Set only by initData, so it stays null until Create has run on this component.
    /// </summary>
    Animation _animation;

    // 動畫表 屬性名稱 -> 動畫狀況屬性
    Dictionary<string, AnimationState> _animMap_name_state = new Dictionary<string, AnimationState>();

    /// <summary>
    /// The parameters of the play in progress; null means idle, which is what nowAnimName and
    /// isPlaying report. playAnimation compares it by reference, not by clip name.
    /// </summary>
    PlayAnimParam _playingAnimParam;
    bool _cancelPlay = false;

    /// <summary>
    /// Time.time at which the current clip's length runs out, with -1 meaning no end is pending.
    /// For example, a 2.5 s clip started at Time.time 10 gives 12.5.
    /// </summary>
    float _onAnimEndTime = -1f;

    TweenFloatValue _tweenAlpha;

    /// <summary>
    /// Created on the first missing name, so each unknown clip name is warned about only once per
    /// component.
    /// </summary>
    HashSet<string> _showedAnimNameErr;

    // 自訂影響色彩
    Color _color;
    /// <summary>
    /// setTimeColor writes this and the end time as Time.time + sec.
    /// </summary>
    Color _timeColor;
    float _timeColorEndTime;

    #endregion - Fields -

    #region - Public Prop -

    /// <summary>
    /// 播放動畫事件。此事件用於整個動畫控制元件發生動畫撥發事件時，但來自於動畫段落資料的動畫事件則使用事件 _animParam.onAnimationEvent 接收。
    /// </summary>
    public event OnAnimationEventDelegate  onAnimationEvent;

    /// <summary>
    /// 傳回現在動畫名稱
    /// </summary>
    public string   nowAnimName
    {
        get
        {
            return (_playingAnimParam == null ? null : _playingAnimParam.animName);
        }
    }

    /// <summary>
    /// 傳回是否正在撥放動畫
    /// </summary>
    public bool isPlaying
    {
        get
        {
            return _playingAnimParam != null;
        }
    }

    #endregion - Public Prop -

    #region - Public Methods -

    /// <summary>
    /// 檢查指定動畫用的 AnimationClip 是否存在關鍵格事件
    /// </summary>
    public bool HaveKeyFrameEvent(string animName, string keyEventName)
    {
        return false;
    }

    #endregion - Public Methods -

    #region - Private Methods -

    /// <summary>
    /// Removing the handler before adding it means repeated calls from Create leave one
    /// subscription. The map holds only the states present at call time, so clips added later are
    /// unknown to hadAnimationName until initData runs again.
    /// </summary>
    void initData()
    {
        // 取得 animation
        _animation = GetComponent<Animation>();

        UnityAnimationEventHandler evn = CacheGameObject.GetComponent<UnityAnimationEventHandler>();
        if (evn != null)
        {
            evn.onEvent -= this.UnityAnimEvenHandler_onEvent;
            evn.onEvent += this.UnityAnimEvenHandler_onEvent;
        }

        // 建立名稱 - 狀態 的關係表
        if (_animation != null)
        {
            foreach (AnimationState state in _animation)
            {
                // The indexer replaces an existing entry, so calling initData twice on the same
                // component does not throw.
                _animMap_name_state[state.name] = state;
            }
        }
    }

    /// <summary>
    /// Both conditions are needed: the time test waits for the clip length, and the Animation's own
    /// isPlaying confirms playback has stopped.
    /// </summary>
    void Update()
    {
        if (_onAnimEndTime != -1f && Time.time >= _onAnimEndTime && !_animation.isPlaying)
        {
            // The sentinel is reset first, so each play ends only once.
            _onAnimEndTime = -1f;

            // When there is no end callback, _playingAnimParam is cleared directly so isPlaying
            // returns false after the clip ends.
            if (_playingAnimParam.onPlayEnd == null)
            {
                _playingAnimParam = null;
            }
            else
            {
                string animName = _playingAnimParam.animName;
                OnAnimationEndDelegate onEnd = _playingAnimParam.onPlayEnd;
                // The field is cleared before the callback, so onEnd can call playAnimation and
                // keep its new parameters. With the sentinel already -1, that call also skips the
                // interrupt notice. The third argument is false here, while playAnimation passes
                // true on failure or interruption.
                _playingAnimParam = null;

                onEnd(this, animName, false);
            }
        }
    }

    void UnityAnimEvenHandler_onEvent(string animName, string functionName, string functionData)
    {
        if (_playingAnimParam != null && _playingAnimParam.onAnimationEvent != null)
        {
            _playingAnimParam.onAnimationEvent(this, animName, functionName, functionData);
        }

        if (onAnimationEvent != null)
        {
            onAnimationEvent(this, animName, functionName, functionData);
        }
    }

    #region - IAnimationControl Methods -

    /// <summary>
    /// The enum member's name is used as the clip name.
    /// </summary>
    public bool hadAnimationName(AnimNameEnum animEnum)
    {
        return hadAnimationName(animEnum.ToString());
    }

    /// <summary>
    /// Returns false when there is no Animation, when the name is null or empty, or when initData
    /// did not map it.
    /// </summary>
    public bool hadAnimationName(string animName)
    {
        if (_animation == null)
        {
            return false;
        }

        if (string.IsNullOrEmpty(animName))
        {
            return false;
        }
        return _animMap_name_state.ContainsKey(animName);
    }

    /// <summary>
    /// 播放指定的動畫
    /// </summary>
    /// <param name="param">播放動畫的參數。</param>
    public bool playAnimation(PlayAnimParam param)
    {
        bool canPlay = true;

        if (_animation == null)
        {
            Debug.LogWarning("沒有 Animation 還要求撥放動作：" + param.animName, this);
            canPlay = false;
        }

        // Passing the same parameter object again returns true and leaves the clip running. A
        // different object with the same name restarts it.
        if (_playingAnimParam != null && ((object)_playingAnimParam == (object)param))
        {//停止撥放同一個動畫
            return true;
        }

        if (canPlay && !hadAnimationName(param.animName))
        {
            if (_showedAnimNameErr == null)
            {
                _showedAnimNameErr = new HashSet<string>();
            }

            if (!_showedAnimNameErr.Contains(param.animName))
            {
                _showedAnimNameErr.Add(param.animName);
                Debug.LogWarning("沒有指定動作：" + param.animName, this);
            }

            canPlay = false;
        }

        // On failure the caller hears through onPlayEnd(true) and a false return, and the current
        // play is left unchanged.
        if (!canPlay)
        {
            if (param.onPlayEnd != null)
            {
                param.onPlayEnd(this, param.animName, true) ;
            }

            return false;
        }

        // 開始改變現在播放中的動畫

        if (_onAnimEndTime != -1f)
        {
            // Only a play whose end is still pending is reported as interrupted. A play that
            // Update already finished is not reported again.
            if (_playingAnimParam != null && _playingAnimParam.onPlayEnd != null)
            {
                _playingAnimParam.onPlayEnd(this, _playingAnimParam.animName, true);
            }
        }


        _animation.Play(param.animName);
        // The indexer cannot miss here, because hadAnimationName has already confirmed the key.
        AnimationState state = _animMap_name_state[param.animName];
        _onAnimEndTime = Time.time + state.clip.length;

        _playingAnimParam = param;
        return true;
    }

    #endregion - IAnimationControl Methods -

    #region - INowShowControl Methods -

    public void setShow(bool show, bool useTween, bool stopTweenWhanSameValTweening = false, float setAlphaValWhenHide = 0f)
    {
    }

    #endregion - INowShowControl Methods -

    #region - IHaveAlpha Methods -

    /// <summary>
    /// 動畫播放速度設定
    /// </summary>
    /// <value>固定為 1。</value>
    public float timeScale
    {
        set
        {
        }
        get
        {
            return 1f;
        }
    }

    /// <summary>
    /// 取得/設定不透明度
    /// </summary>
    /// <value>0-1，小的為越透明。</value>
    public float alpha
    {
        set
        {
            // Only the alpha channel of _color changes, and the getter reads it back through
            // color.
            if (_color.a == value) { return; }

            _color.a = value;
        }
        get
        {
            return color.a;
        }
    }

    /// <summary>
    /// 取得/設定目前影響顏色
    /// </summary>
    public Color color
    {
        get
        {
            return _color;
        }
        set
        {
            if (_color == value) { return; }

            _color = value;
        }
    }

    /// <summary>
    /// 設定目前暫存色彩，且 sec 秒後恢復為 _color。
    /// </summary>
    /// <param name="color"></param>
    /// <param name="sec"></param>
    public void setTimeColor(Color color, float sec)
    {
        // This stores the color and the time sec seconds from now.
        _timeColor = color;
        _timeColorEndTime = Time.time + sec;
    }

    /// <summary>
    /// 檢查現在色彩並套用
    /// </summary>
    void checkAndSetColor()
    {
    }
    #endregion - IHaveAlpha Methods -
    #endregion - Private Methods-

    #region - IResetableComponent Methods -
    public void resetSpine()
    {
    }
    #endregion - IResetableComponent Methods -

    #region - IResetableComponent Methods -

    /// <summary>
    /// 建立或取得特別元件。
    /// </summary>
    /// <param name="targetGo">要取得或加入元件的物件。</param>
    /// <param name="showErrLog">缺少 Animation 時是否顯示錯誤訊息。</param>
    /// <returns></returns>
    static public AnimationControl Create(GameObject targetGo, bool showErrLog)
    {
        // An existing AnimationControl is reused. A new one is added only if the object already
        // has an Animation; otherwise null is returned.
        AnimationControl ctrl = targetGo.GetComponent<AnimationControl>();
        if (ctrl == null)
        {
            if (targetGo.GetComponent<Animation>() == null)
            {
                if (showErrLog)
                {
                    Debug.LogError("需要有" + typeof(Animation).Name + "才能使用" + typeof(AnimationControl).Name, targetGo);
                }
                return null;
            }

            ctrl = targetGo.AddComponent<AnimationControl>();
        }
        // initData runs every time Create is called, even when the component already exists, and
        // it removes its earlier event subscription before subscribing again.
        ctrl.initData();
        return ctrl ;
    }
    #endregion - IResetableComponent Methods -

    #region - IAnimationControl Members


    /// <summary>
    /// Explicit interface members that return the base component's object and transform.
    /// </summary>
    GameObject IAnimationControl.gameObject
    {
        get { return base.gameObject; }
    }

    Transform IAnimationControl.transform
    {
        get { return base.transform; }
    }

    #endregion
}
