/* 
* 將 NGUI 的 Tweener 功能獨立出來 , 實現在浮點數的緩動
*/


using System;
using UnityEngine;

/// <summary>
/// Tween a float value.
/// </summary>

[AddComponentMenu("NGUI/Tween/TweenFloatValue")]
public class TweenFloatValue : UITweener
{
    public float from;
    public float to;

    public Action<float> OnValueChanged;        // 隨 CurrentValue 改變時被呼叫
    public string OnValueChangedFunName;        // 隨 CurrentValue 改變時被呼叫

    float mCurrentValue;

    /// <summary>
    /// Each assignment calls OnValueChanged and, when eventReceiver and OnValueChangedFunName are
    /// set, sends that method a message carrying this tweener.
    /// </summary>
    public float CurrentValue
    {
        get { return mCurrentValue; }
        protected set
        {
            mCurrentValue = value;

            if (OnValueChanged != null) OnValueChanged(CurrentValue);
            if (eventReceiver != null && !string.IsNullOrEmpty(OnValueChangedFunName)) eventReceiver.SendMessage(OnValueChangedFunName, this, SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Blends linearly: with from 10 and to 20, a factor of 0.25 gives 12.5.
    /// </summary>
    protected override void OnUpdate(float factor, bool isFinished) { CurrentValue = from * (1f - factor) + to * factor; }

    /// <summary>
    /// Start the tweening operation.
    /// </summary>
    static public TweenFloatValue Begin(GameObject go, float duration, float strValue, float newValue, Action<float> onValueChanged = null)
    {
        var comp = UITweener.Begin<TweenFloatValue>(go, duration);
        // Writes the field directly so the start value triggers no callbacks before they are
        // assigned.
        comp.mCurrentValue = strValue;
        comp.from = comp.CurrentValue;
        comp.to = newValue;
        comp.OnValueChanged = onValueChanged;
        // A duration of zero or less jumps straight to newValue, firing the callback once, and
        // stops the tweener.
        if (duration <= 0)
        {
            comp.Sample(1f, true);
            comp.enabled = false;
        }
        return comp;
    }
}
