/*
 * Describes a launch point: a position relative to an owner or in world space, a launch angle and
 * speed, and a debug colour.
 */
using UnityEngine;
using OBRERIX.CW;
using System;

/// <summary>
/// 發射坐標定義
/// </summary>
[Serializable]
public class ThrowPointInfo
{
    [SerializeField]
    private Color _logPointColor;

    [Tooltip("隨機換色")]
    public bool setRandomLogColor = true;

    [Tooltip("使用世界座標系統")]
    public bool useWorldPosSystem;

    [Tooltip("座標")]
    public Vector3 localPosition;

    [Tooltip("發射角度")]
    public float angle;

    [Tooltip("發射速度，會取代子彈上的速度設定！")]
    public float speed;

    /// <summary>
    /// 依使用世界坐標系統設定，取得物件的座標值。
    /// </summary>
    /// <param name="owner"></param>
    /// <returns></returns>
    public Vector3 getPosition(Transform owner)
    {
        // With the world flag set, the stored value is returned unchanged; otherwise it is treated
        // as relative to the owner.
        return (useWorldPosSystem) ? localPosition : owner.TransformPoint(localPosition);
    }

    Vector3? __direction;
    private Vector3 _direction
    {
        get
        {
            // Outside play mode this is recomputed on every read, so inspector edits show; in play
            // the first result is kept and later angle changes are ignored.
            if (!Application.isPlaying || __direction == null)
            {
                // The angle is in degrees: 90 gives (0, 1, 0) and 180 gives (-1, 0, 0).
                __direction = new Vector3(Mathf.Cos(Mathf.Deg2Rad * angle), Mathf.Sin(Mathf.Deg2Rad * angle));
            }
            return __direction.Value;
        }
    }

    public Vector3 getDirection(bool faceRight)
    {
        if (useWorldPosSystem)
        {
            return _direction;
        }
        else
        {
            if (faceRight)
            {
                return _direction;
            }
            else
            {
                // Facing left mirrors x, so 30 degrees (0.87, 0.5) becomes (-0.87, 0.5);
                // world-space points never mirror.
                _tDir = _direction;
                _tDir.x *= -1;
                return _tDir;
            }
        }
    }
    private Vector3 _tDir;

    Vector2? _speedXY;
    public Vector2 getSpeedXY(bool faceRight)
    {
        // Speed 10 at angle 0 facing left gives (-10, 0); z is dropped.
        return getDirection(faceRight) * speed;
    }
    public Color logPointColor
    {
        get
        {
            // The first read picks a random opaque colour and clears the flag, so later reads keep
            // that colour.
            if (setRandomLogColor)
            {
                setRandomLogColor = false;
                this.logPointColor = new Color(UnityEngine.Random.Range(0f , 1f) , UnityEngine.Random.Range(0f , 1f) , UnityEngine.Random.Range(0f , 1f) , 1);
            }
            return this._logPointColor;
        }
        set
        {
            this._logPointColor = value;
        }
    }

    public void drawDebugLine(Transform parent, bool faceRight)
    {
    }
}
