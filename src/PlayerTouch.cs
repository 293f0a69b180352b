/*
 * Acts once, when the first Player-tagged collider enters its trigger. It switches off its own
 * BoxCollider2D and can shake the camera. When m_bStop is set, it stops the hero's animations and
 * hooks PlayMoveEnd to the finish of a chosen tween on the last listed object; PlayMoveEnd clears
 * GameGlobal.m_bUncontrollable. Effects come from a PlayerTouchEffect, either on this object in
 * scene mode or on each listed object, and each listed object also has all its tweens played.
 */
using UnityEngine;
using OBRERIX.CW;
using System.Collections.Generic;

public class PlayerTouch : MonoBehaviour {
    public enum TouchType
    {
        OnScene = 0,
        OnObject,
    };
    public enum EndTweenEnum
    {
        None = 0,
        TweenPosition,
        TweenRotation,
        TweenScale,
        TweenAlpha
    };

    /// <summary>
    /// OnScene uses the PlayerTouchEffect on this object; OnObject walks m_goaMoveObj.
    /// </summary>
    public TouchType m_TouchType;
    public bool m_bStop;
    public EndTweenEnum m_EndTweenType;
    /// <summary>
    /// The shake runs only when both duration and power are non-zero.
    /// </summary>
    public float m_fCameraSec;
    public float m_fCameraPower;

    /// <summary>
    /// When m_bStop is set with a tween type other than None, this list must hold at least one
    /// object, since Start reads its last entry.
    /// </summary>
    public List<GameObject> m_goaMoveObj = new List<GameObject>();

	void Start () {
        if(m_bStop)
        {
            if(m_EndTweenType == EndTweenEnum.TweenPosition)
            {
                // Only the last object's tween of the selected kind signals the end. If that
                // component is missing, the callback is never registered and PlayMoveEnd never
                // runs.
                TweenPosition mTweenposition = m_goaMoveObj[m_goaMoveObj.Count - 1].GetComponent<TweenPosition>();
                if(mTweenposition != null)
                {
                    mTweenposition.AddOnFinished(new EventDelegate.Callback(PlayMoveEnd));
                }
            }
            else if (m_EndTweenType == EndTweenEnum.TweenRotation)
            {
                TweenRotation mTweenRotation = m_goaMoveObj[m_goaMoveObj.Count - 1].GetComponent<TweenRotation>();
                if (mTweenRotation != null)
                {
                    mTweenRotation.AddOnFinished(new EventDelegate.Callback(PlayMoveEnd));
                }
            }
            else if(m_EndTweenType == EndTweenEnum.TweenScale)
            {
                TweenScale mTweenScale = m_goaMoveObj[m_goaMoveObj.Count - 1].GetComponent<TweenScale>();
                if (mTweenScale != null)
                {
                    mTweenScale.AddOnFinished(new EventDelegate.Callback(PlayMoveEnd));
                }
            }
            else if(m_EndTweenType == EndTweenEnum.TweenAlpha)
            {
                TweenAlpha mTweenAlpha = m_goaMoveObj[m_goaMoveObj.Count - 1].GetComponent<TweenAlpha>();
                if (mTweenAlpha != null)
                {
                    mTweenAlpha.AddOnFinished(new EventDelegate.Callback(PlayMoveEnd));
                }
            }
        }
	}

    void OnTriggerEnter2D(Collider2D other)
    {
        if(other.CompareTag("Player"))
        {
            // Turning the collider off first keeps later entries from triggering again.
            gameObject.GetComponent<BoxCollider2D>().enabled = false;
            if (m_fCameraSec != 0 && m_fCameraPower != 0)
            {
                if(GameCameraFollow.Inst != null)
                    GameCameraFollow.Inst.playShakeFx(m_fCameraSec, m_fCameraPower);
            }
            if(m_bStop)
            {
                // The Player-tagged object must carry HeroControl when m_bStop is set.
                HeroControl mHeroControl = other.gameObject.GetComponent<HeroControl>();
                mHeroControl.StopAllAnimation();
            }
            if(m_TouchType == TouchType.OnScene)
            {
                PlaySceneFX();
            }
            else if(m_TouchType == TouchType.OnObject)
            {
                for(int i = 0 ; i < m_goaMoveObj.Count ; ++i)
                {
                    // On each object the effects start before the tweens, in list order.
                    PlayFX(m_goaMoveObj[i]);
                    PlayTween(m_goaMoveObj[i]);
                }
            }
        }
    }

    void PlaySceneFX()
    {
        PlayerTouchEffect mPlayerTouchEffect = GetComponent<PlayerTouchEffect>();
        if(mPlayerTouchEffect != null)
        {
            mPlayerTouchEffect.PlayFxPointOnScene();
        }
    }

    void PlayFX(GameObject go)
    {
        PlayerTouchEffect mPlayerTouchEffect = go.GetComponent<PlayerTouchEffect>();
        if (mPlayerTouchEffect != null)
        {
            mPlayerTouchEffect.PlayFxPoint();
        }
    }

    void PlayTween(GameObject go)
    {
        // Every tween kind present on the object is played, whatever m_EndTweenType says.
        TweenPosition mTweenPos = go.GetComponent<TweenPosition>();
        if(mTweenPos != null)
        {
            mTweenPos.Play();
        }
        TweenRotation mTweenRot = go.GetComponent<TweenRotation>();
        if(mTweenRot != null)
        {
            mTweenRot.Play();
        }
        TweenScale mTweenScale = go.GetComponent<TweenScale>();
        if(mTweenScale != null)
        {
            mTweenScale.Play();
        }
        TweenAlpha mTweenAlpha = go.GetComponent<TweenAlpha>();
        if (mTweenAlpha != null)
        {
            mTweenAlpha.Play();
        }
    }

    void PlayMoveEnd()
    {
        if(m_bStop)
        {
            GameGlobal.m_bUncontrollable = false;
        }
    }

	// Update is called once per frame
	void Update () {
	
	}
}
