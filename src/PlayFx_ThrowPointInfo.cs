/*
 * Holds inspector settings for a throw point that plays an effect: the effect prefab to spawn and
 * its scale, which defaults to 1.
 */
using System;
using UnityEngine;

/// <summary>
/// OnThhrowTrigger.ThrowType editor info
/// </summary>
[Serializable]
public class PlayFx_ThrowPointInfo : ThrowPointInfo
{
    #region inspector sets

    [Tooltip("特效物件")]
    public EffectData effectPrefab;

    [Tooltip("特效比例值")]
    public float scale = 1f;

    #endregion
}
