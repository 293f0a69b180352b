/*
 * A single black panel slides in from the left to cover the view and slides out to the right,
 * running one-shot callbacks when each slide ends. PlayFx creates the panel on its first call and
 * parents it under the shared FxGroup container. That first request is run again after a short
 * delay; later calls go straight to fadeIn or fadeOut. Those two only record the wanted end state
 * and the callback, then call checkState. checkState starts a TweenPosition unless a slide is
 * already running. onFadeEnd settles the state, runs the queued callbacks and calls checkState
 * again, so a request made mid-slide is carried out once the current slide finishes.
 */
using UnityEngine;

public class BlackScreenFx : CacheGobjTranComponent
{
    private enum StateEnum
    { FadeIning = 0, FadedIn = 1, FadeOuting = 2, FadedOut = 3, }

    /// <summary>
    /// Starts as FadedOut, so a fadeOut before any fadeIn runs its callback at once, with no tween.
    /// </summary>
    private StateEnum _state = StateEnum.FadedOut;

    /// <summary>
    /// Local x path: -2000 to 0 covers the view, 0 to 2000 leaves it.
    /// </summary>
    private static readonly Vector3 fadeInStrPos = new Vector3(-2000, 0);
    private static readonly Vector3 fadeInEndPos = Vector3.zero;
    private static readonly Vector3 fadeOutEndPos = new Vector3(2000, 0);

    public static readonly float FadeSec = 0.3f;

    /// <summary>
    /// The requested end state. checkState compares it with _state, so if several calls arrive
    /// during one slide, the last call decides the next slide.
    /// </summary>
    public bool claimFadeIn { get; private set; }
    /// <summary>
    /// Callbacks are added with += and are all run, then cleared, when the matching slide ends,
    /// or at once when the panel is already in that end state.
    /// </summary>
    private System.Action onFadeInEndInvokeOneTime;
    private System.Action onFadeOutEndInvokeOneTime;

    private TweenPosition _tween;
    private EventDelegate _tweenOnFinishEvent;

    private void fadeIn(System.Action onEndFunc)
    {
        if (onEndFunc != null) onFadeInEndInvokeOneTime += onEndFunc;

        claimFadeIn = true;
        this.checkState();
    }
    private void fadeOut(System.Action onEndFunc)
    {
        if (onEndFunc != null) onFadeOutEndInvokeOneTime += onEndFunc;

        claimFadeIn = false;
        this.checkState();
    }

    /// <summary>
    /// Either settles an already reached end state by flushing its callbacks, or starts the slide
    /// toward claimFadeIn from a fixed start position.
    /// </summary>
    void checkState()
    {
        // While a tween runs nothing changes here; onFadeEnd calls back into this method when that
        // tween finishes.
        switch (_state)
        {
            case StateEnum.FadeIning:
            case StateEnum.FadeOuting:
                return;
        }

        Vector3 startPos;
        if (claimFadeIn)
        {
            if (_state == StateEnum.FadedIn)
            {
                if (onFadeInEndInvokeOneTime != null)
                {
                    // The delegate is copied and cleared before it is invoked, so a callback that
                    // asks for another fade queues into a fresh delegate.
                    System.Action tempFunc = onFadeInEndInvokeOneTime;
                    onFadeInEndInvokeOneTime = null;
                    tempFunc();
                }
                return;
            }

            _state = StateEnum.FadeIning;
            startPos = fadeInStrPos;

            CacheTransform.localPosition = startPos;
            this.CacheGameObject.SetActive(true);

            _tween = TweenPosition.Begin(this.CacheGameObject, FadeSec, fadeInEndPos);
        }
        else
        {
            if (_state == StateEnum.FadedOut)
            {
                if (onFadeOutEndInvokeOneTime != null)
                {
                    System.Action tempFunc = onFadeOutEndInvokeOneTime;
                    onFadeOutEndInvokeOneTime = null;
                    tempFunc();
                }
                return;
            }

            _state = StateEnum.FadeOuting;
            startPos = fadeInEndPos;

            // A fade-out always starts from the covering position, wherever the panel is.
            CacheTransform.localPosition = startPos;


            _tween = TweenPosition.Begin(this.CacheGameObject, FadeSec, fadeOutEndPos);
        }


        // The finish handler is only added while _tweenOnFinishEvent is still null, so onFadeEnd
        // is registered once.
        if (_tweenOnFinishEvent == null)
        {
            _tweenOnFinishEvent = new EventDelegate(this.onFadeEnd);
            _tween.AddOnFinished(_tweenOnFinishEvent);
        }

    }
    void onFadeEnd()
    {
        if (_state == StateEnum.FadeIning)
        {
            _state = StateEnum.FadedIn;

            if (onFadeInEndInvokeOneTime != null)
            {
                System.Action tempFunc = onFadeInEndInvokeOneTime;
                onFadeInEndInvokeOneTime = null;
                tempFunc();
            }

            this.checkState();
        }
        else if (_state == StateEnum.FadeOuting)
        {
            _state = StateEnum.FadedOut;

            // On fade-out the object is deactivated before the callbacks run.
            this.CacheGameObject.SetActive(false);

            if (onFadeOutEndInvokeOneTime != null)
            {
                System.Action tempFunc = onFadeOutEndInvokeOneTime;
                onFadeOutEndInvokeOneTime = null;
                tempFunc();
            }

            // Re-checking starts the opposite slide at once if the request flipped during this
            // one. For example, fadeOut called while fading in starts the slide out right after
            // FadedIn.
            this.checkState();
        }
    }

    private static BlackScreenFx _FxInst = null;

    /// <summary>
    /// Returns without doing anything, and without running onEndFunc, when the effect object cannot
    /// be created.
    /// </summary>
    public static void PlayFx(bool playFadeIn, System.Action onEndFunc = null)
    {
        if (_FxInst == null)
        {
            GameObject fxGo = ResourceManager.CreateEffectFxGo("BlackScreenFx");
            if (fxGo == null) return;

            _FxInst = fxGo.GetComponent<BlackScreenFx>();
            _FxInst.CacheTransform.parent = FlyUpMesFx.GetFxGroupContain();	       //取得場景
            _FxInst.CacheTransform.localScale = Vector3.one;

            //需Delay的原因是，剛被Instantiate的物件沒辦法馬上取得相關角色數據。
            System.Action playFunc = () => { PlayFx(playFadeIn, onEndFunc); };
            // The callback is carried into the delayed call, so it is queued once the instance
            // handles the request.
            _FxInst.Invoke(playFunc, 0.03f);
        }
        else
        {
            if (playFadeIn) _FxInst.fadeIn(onEndFunc);
            else _FxInst.fadeOut(onEndFunc);
        }
    }


}
