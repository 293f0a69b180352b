/*
 * Caches the UI camera, the main camera and the NGUI UIRoot in static fields. Each is looked up on
 * first use, and again whenever the cached reference reads as null, e.g. after the object was
 * destroyed. Map positions are converted to UI positions by projecting through the main camera to
 * screen space, then back out through the UI camera. It also reports the size of the UI root's
 * visible area.
 */
using UnityEngine;


/// <summary>
/// 螢幕用的
/// </summary>
public class ScreenUtility
{
    static Camera __UiCamera;
    public static Camera UiCamera {
        get {
            if (__UiCamera == null) {
                // Layer 5 is Unity's built-in UI layer; when no camera is found the error only
                // logs, and the getter still returns null.
                __UiCamera = NGUITools.FindCameraForLayer(5);
                if (__UiCamera == null) {
                    Debug.LogError("找不到 UI Camera，UI Layer != 5");
                }
            }
            return __UiCamera;
        }
    }

    static Camera __MapCamera;//這裡是 Camera.main
    public static Camera MapCamera {
        get {
            if (__MapCamera == null) {
                __MapCamera = Camera.main;
            }
            return __MapCamera;
        }
    }

    static UIRoot __root;
    public static UIRoot Root {
        get {
            if (__root == null) {
                __root = Object.FindObjectOfType(typeof(UIRoot)) as UIRoot;
            }
            return __root;
        }
    }

    ///<summary>
    ///取得世界座標相對UI上的座標 (在畫布父物件上的座標)
    ///</summary>
    ///<param name="mapWorldPosition">與相機相對位置(在該相機看到該點的位置,作為點要轉到的點,EX:攝影機看到怪物點轉到UI上顯示的座標)</param>
    ///<param name="uiPanel">與哪個面板相對,作為原點(回傳的座標)</param>
    public static Vector3 MapPosToUILocalPos(Vector3 mapWorldPosition, Transform uiPanel)
    {
        if(uiPanel == null) { 
            // A null panel returns the input unchanged, still in map world space.
            return mapWorldPosition;
        }

        Vector3 v1 = MapCamera.WorldToScreenPoint(mapWorldPosition);
        Vector3 v2 = UiCamera.ScreenToWorldPoint(v1);

        // Converting into the panel's local space makes the result usable as a child's
        // localPosition; z is zeroed to keep it on the panel plane.
        Vector3 v4 = uiPanel.InverseTransformPoint(v2);
        v4.z = 0;
        return v4;
    }

    ///<summary>取得世界座標相對UI上的世界座標(這裡需要注意:與Canvas的父物件有連動性(需要與canvas作同樣的縮放,否則這個座標轉不回來))</summary>
    ///<param name="mapWorldPosition">需要轉換的物件原先位置</param>
    public static Vector3 MapPosToUIWorldPos(Vector3 mapWorldPosition)
    {
        // Only the map camera is checked; the UI camera is used unconditionally.
        if (MapCamera == null) {
            return mapWorldPosition;
        }
        Vector3 v1 = MapCamera.WorldToScreenPoint(mapWorldPosition);
        Vector3 v2 = UiCamera.ScreenToWorldPoint(v1);
        v2.z = 0;
        return v2;
    }

    static float _ScreenWidthHeightRatio;
    /// <summary>
    /// 取得 UI 在畫布下的大小
    /// </summary>
    public static Vector2 GetUIContainLocalSize()
    {
        if (Root == null) {
            return Vector2.zero;//找不到畫布
        }

        if (_ScreenWidthHeightRatio == 0) {
            // Cached the first time it is still zero, so later screen size changes are not picked
            // up. Example: a 1920×1080 screen with activeHeight 720 gives a local size of about
            // 1280×720.
            _ScreenWidthHeightRatio = ((float)Screen.width / (float)Screen.height);
        }

        Vector2 localSize = new Vector2(_ScreenWidthHeightRatio * Root.activeHeight, Root.activeHeight);
        return localSize;
    }

    public static Vector2 GetUIContainWorldSize()
    {
        if (Root == null) {
            return Vector2.zero;//找不到畫布
        }
        Vector2 localSize = GetUIContainLocalSize();
        // Scales by the root's own localScale only; scales of any parents of the root are not
        // included.
        Vector2 worldSize = new Vector2(localSize.x * Root.transform.localScale.x, localSize.y * Root.transform.localScale.y);
        return worldSize;
    }
}
