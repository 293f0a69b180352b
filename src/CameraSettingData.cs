/*
 * Serializable plain data, so Unity can save these camera fields and edit them in the Inspector.
 */
using UnityEngine;


[System.Serializable]
public class CameraSettingData
{
    public Vector3      maxFollowSpeed;
    public bool         forceTargetAtMoveArea;
    public float        takeHeight;
    public Rect         minMarginRect;
    public Rect         maxMarginRect;
}
