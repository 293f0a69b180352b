/*
 * Spawns effect prefabs loaded from the "Fx" asset bundle and toggles groups of objects when
 * called. PlayFxPointOnScene and PlayFxPoint differ only in where each clone is parented: under
 * the first active object tagged "Scene", or under this object. Both then activate every
 * m_TouchOpen object. For each m_TouchClose object they play its TweenAlpha if it has one, or
 * deactivate it otherwise. CreatFX loads the prefab, sets its local transform, gives its renderers
 * a sorting layer and order, schedules its destruction and applies any enabled tween settings from
 * the entry.
 */
using UnityEngine;
using OBRERIX.CW;
using System.Collections.Generic;
using System;

/// <summary>
/// Settings for one spawned effect, read by CreatFX.
/// </summary>
[Serializable]
public class TouchEffect
{
    /// <summary>
    /// Each member's name is passed as a sorting layer name, so the names must match layers defined
    /// in the project.
    /// </summary>
    public enum SortingLayer
    {
        Default = 0,
        Background,
        Character,
        Foreground,
        UI,
    }

    /// <summary>
    /// Loaded as this name plus ".prefab"; "Spark" asks the bundle for "Spark.prefab".
    /// </summary>
    public string m_strEffectName = string.Empty;
    public SortingLayer m_strLayerName;
    public int m_iOrder;

    /// <summary>
    /// Seconds before the clone is destroyed; zero leaves it alive.
    /// </summary>
    public float m_fSurviveTime;

    public bool m_bUseTweenPosition;
    /// <summary>
    /// Initial local position, rotation in degrees and scale. A scale left at zero spawns the clone
    /// at zero size.
    /// </summary>
    public Vector3 m_vecPosition = Vector3.zero;
    public AnimationCurve m_PositionCurve;
    public float m_fPosDuration;
    public float m_fPosDelay;

    public bool m_bUseTweenRotation;
    public Vector3 m_vecRotation = Vector3.zero;
    public AnimationCurve m_RotationCurve;
    public float m_fRotDuration;
    public float m_fRotDelay;

    public bool m_bUseTweenScale;
    public Vector3 m_vecScale = Vector3.zero;
    public AnimationCurve m_ScaleCurve;
    public float m_fScaleDuration;
    public float m_fScaleDelay;

    public bool m_bUseTweenAlpha;
    public UnityEngine.AnimationCurve m_AlphaCurve;
    public float m_vecAlphaFrom;
    public float m_vecAlphaTo;
    public float m_fAlphaDuration;
    public float m_fAlphaDelay;

    /// <summary>
    /// These from/to values are used only when the matching tween flag is on.
    /// </summary>
    public Vector3 m_vecPosFrom = Vector3.zero;
    public Vector3 m_vecPosTo = Vector3.zero;

    public Vector3 m_vecRotFrom = Vector3.zero;
    public Vector3 m_vecRotTo = Vector3.zero;

    public Vector3 m_vecScaleFrom = Vector3.zero;
    public Vector3 m_vecScaleTo = Vector3.zero;
}

public class PlayerTouchEffect : MonoBehaviour
{
    public List<GameObject> m_TouchOpen = new List<GameObject>();
    public List<GameObject> m_TouchClose = new List<GameObject>();
    public List<TouchEffect> m_TouchEffect = new List<TouchEffect>();

    // Use this for initialization
    void Start()
    {

    }

    /// <summary>
    /// 直接掛在場景物件
    /// </summary>
    public void PlayFxPointOnScene()
    {
        for (int i = 0; i < m_TouchEffect.Count; ++i)
        {
            CreatFX(m_TouchEffect[i], false);
        }
        for (int i = 0; i < m_TouchOpen.Count; ++i)
        {
            m_TouchOpen[i].SetActive(true);
        }
        for (int i = 0; i < m_TouchClose.Count; ++i)
        {
            // An object with a TweenAlpha is faded and is not deactivated by this method.
            TweenAlpha mTweenAlpha = m_TouchClose[i].GetComponent<TweenAlpha>();
            if (mTweenAlpha != null)
            {
                mTweenAlpha.Play();
            }
            else
            {
                m_TouchClose[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// 掛在物件上
    /// </summary>
    public void PlayFxPoint()
    {
        for (int i = 0; i < m_TouchEffect.Count; ++i)
        {
            CreatFX(m_TouchEffect[i], true);
        }
        for (int i = 0; i < m_TouchOpen.Count; ++i)
        {
            m_TouchOpen[i].SetActive(true);
        }
        for (int i = 0; i < m_TouchClose.Count; ++i)
        {
            TweenAlpha mTweenAlpha = m_TouchClose[i].GetComponent<TweenAlpha>();
            if(mTweenAlpha != null)
            {
                mTweenAlpha.Play();
            }
            else
            {
                m_TouchClose[i].SetActive(false);
            }
        }
    }

    void CreatFX(TouchEffect _TouchEffect , bool bOnGameObject)
    {
        GameObject mEffectObj = Game.AssetBundle.Load("Fx", _TouchEffect.m_strEffectName + ".prefab") as GameObject;
        // A failed load logs an error and spawns nothing for this entry; the remaining entries
        // still run.
        if (mEffectObj == null)
        {
            Debug.LogError("抓不到特效");
            return;
        }
        GameObject goClone = GameObject.Instantiate(mEffectObj, Vector3.zero, Quaternion.identity) as GameObject;
        goClone.name = mEffectObj.name;
        if (bOnGameObject)
        {
            goClone.transform.parent = this.gameObject.transform;
        }
        else
        {
            // If no Scene-tagged object is active, the clone stays at the hierarchy root, where
            // its local values are world values.
            GameObject[] goSceneArray = GameObject.FindGameObjectsWithTag("Scene");
            for (int i = 0; i < goSceneArray.Length; ++i)
            {
                if (goSceneArray[i].activeSelf == true)
                {
                    goClone.transform.parent = goSceneArray[i].transform;
                    break;
                }
            }
        }
        goClone.transform.localPosition = _TouchEffect.m_vecPosition;
        goClone.transform.localRotation = Quaternion.Euler(_TouchEffect.m_vecRotation.x, _TouchEffect.m_vecRotation.y, _TouchEffect.m_vecRotation.z);
        goClone.transform.localScale = _TouchEffect.m_vecScale;
        goClone.SetActive(true);

        // The list includes the clone's root, which was activated just above so that its active
        // children are found.
        Transform[] TransformArray = goClone.GetComponentsInChildren<Transform>();
        for (int i = 0; i < TransformArray.Length; ++i)
        {
            Renderer mRenderer = TransformArray[i].GetComponent<Renderer>();
            if (mRenderer != null)
            {
                mRenderer.sortingLayerName = _TouchEffect.m_strLayerName.ToString();
                mRenderer.sortingOrder = _TouchEffect.m_iOrder;
            }
            else
            {
                SpriteRenderer mSPriteRenderer = TransformArray[i].GetComponent<SpriteRenderer>();
                if (mSPriteRenderer != null)
                {
                    mSPriteRenderer.sortingLayerName = _TouchEffect.m_strLayerName.ToString();
                    mSPriteRenderer.sortingOrder = _TouchEffect.m_iOrder;
                }
            }
        }

        if (_TouchEffect.m_fSurviveTime != 0)
        {
            // Destruction is scheduled before the tweens start, so a tween longer than the survive
            // time is cut off.
            GameObject.Destroy(goClone, _TouchEffect.m_fSurviveTime);
        }

        if (_TouchEffect.m_bUseTweenPosition == true)
        {
            // When this flag is set, the clone's root must carry this tween component, or the
            // assignments below throw.
            TweenPosition mTweenPosition = goClone.GetComponent<TweenPosition>();
            mTweenPosition.from = _TouchEffect.m_vecPosFrom;
            mTweenPosition.to = _TouchEffect.m_vecPosTo;
            mTweenPosition.animationCurve = _TouchEffect.m_PositionCurve;
            mTweenPosition.duration = _TouchEffect.m_fPosDuration;
            mTweenPosition.delay = _TouchEffect.m_fPosDelay;
            mTweenPosition.Play();
        }
        if (_TouchEffect.m_bUseTweenRotation == true)
        {
            TweenRotation mTweenRotaion = goClone.GetComponent<TweenRotation>();
            mTweenRotaion.from = _TouchEffect.m_vecRotFrom;
            mTweenRotaion.to = _TouchEffect.m_vecRotTo;
            mTweenRotaion.animationCurve = _TouchEffect.m_RotationCurve;
            mTweenRotaion.duration = _TouchEffect.m_fRotDuration;
            mTweenRotaion.delay = _TouchEffect.m_fRotDelay;
            mTweenRotaion.Play();
        }
        if (_TouchEffect.m_bUseTweenScale == true)
        {
            TweenScale mTweenScale = goClone.GetComponent<TweenScale>();
            mTweenScale.from = _TouchEffect.m_vecScaleFrom;
            mTweenScale.to = _TouchEffect.m_vecScaleTo;
            mTweenScale.animationCurve = _TouchEffect.m_ScaleCurve;
            mTweenScale.duration = _TouchEffect.m_fScaleDuration;
            mTweenScale.delay = _TouchEffect.m_fScaleDelay;
            mTweenScale.Play();
        }
        if (_TouchEffect.m_bUseTweenAlpha == true)
        {
            TweenAlpha mTweenAlpha = goClone.GetComponent<TweenAlpha>();
            mTweenAlpha.from = _TouchEffect.m_vecAlphaFrom;
            mTweenAlpha.to = _TouchEffect.m_vecAlphaTo;
            mTweenAlpha.animationCurve = _TouchEffect.m_AlphaCurve;
            mTweenAlpha.duration = _TouchEffect.m_fAlphaDuration;
            mTweenAlpha.delay = _TouchEffect.m_fAlphaDelay;
            mTweenAlpha.Play();
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
