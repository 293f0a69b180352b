/*
 * Holds the values needed to play one animation: its name, loop and reset flags, both of which
 * default to false, and optional end and event callbacks.
 */
using UnityEngine;
using JsonFx.Json;

// 播放動畫需要的參數寫在這裡
public class PlayAnimParam
{
    public PlayAnimParam(AnimNameEnum animName, OnAnimationEndDelegate onPlayEnd = null,OnAnimationEventDelegate onAnimationEvent = null)
        : this(animName.ToString(), onPlayEnd, onAnimationEvent)
    {}

    public PlayAnimParam(string animName, OnAnimationEndDelegate onPlayEnd = null, OnAnimationEventDelegate onAnimationEvent = null)
    {
        this.animName = animName;

        this.onPlayEnd = onPlayEnd;
        this.onAnimationEvent = onAnimationEvent;
    }

    public string animName;
    
    public bool loop;

    public bool resetWhenSameAnim;

    /// <summary>
    /// Unlike onAnimationEvent, this callback can only be set through a constructor.
    /// </summary>
    public OnAnimationEndDelegate onPlayEnd { get; private set; }

    public OnAnimationEventDelegate onAnimationEvent;
}
