/*
 * Places an edge-of-screen marker that points toward a target lying outside the UI area.
 * Subclasses supply the target through _targetPos and pass init a callback, which OnDestroy
 * invokes. Start caches half the UI container size and then runs one update, so the marker is
 * placed before the first physics step. Each FixedUpdate maps the target into the parent's local
 * UI space and hides the marker when the target is inside that area. Otherwise it clamps the
 * marker to the border and rotates it to face the target.
 */
using System;
using UnityEngine;

public abstract class BaseTagFx : CacheGobjTranComponent
{
    /// <summary>
    /// Position far outside any UI area, used to hide the marker without deactivating it.
    /// </summary>
    static readonly Vector3 _HidePos = new Vector3(100000, 0, 0);

    [SerializeField]
    private bool _showWhenLeft = true;
    [SerializeField]
    private bool _showWhenBtm = true;
    [SerializeField]
    private bool _showWhenRight = true;
    [SerializeField]
    private bool _showWhenTop = true;

    protected abstract Vector3 _targetPos { get; }
    Action<BaseTagFx> _onDestroyFunc;
    /// <summary>
    /// Last mapped target position. An unchanged value skips the whole update, so a hidden or
    /// placed marker keeps its state until the target moves.
    /// </summary>
    Vector3 _lastUiPos;
    Vector2 _halfUIContentSize;

    bool _showing = false;

    protected BaseTagFx()
    {
    }

    protected virtual bool init(Action<BaseTagFx> onDestroyFunc)
    {
        _onDestroyFunc = onDestroyFunc;
        return true;
    }

    protected virtual void Start()
    {
        _halfUIContentSize = ScreenUtility.GetUIContainLocalSize() * 0.5f;
        FixedUpdate();
    }

    void hideTag()
    {
        CacheTransform.localPosition = _HidePos;
    }

    protected virtual void FixedUpdate()
    {
        Vector3 uiPos = ScreenUtility.MapPosToUILocalPos(_targetPos, CacheTransform.parent);

        if (_lastUiPos == uiPos) { return; }
        _lastUiPos = uiPos;

        // Example with a half size of (640, 360): a target at (900, 500) lies right and above, so
        // it is clamped to (640, 360) and turned 45 degrees. A target at (0, 500) passes only the
        // top test and gets 90 degrees.
        if (uiPos.x > _halfUIContentSize.x)
        {
            if (!_showWhenRight) { hideTag(); return; }

            uiPos.x = _halfUIContentSize.x;

            if (uiPos.y > _halfUIContentSize.y)
            {
                if (!_showWhenTop) { hideTag(); return; }

                uiPos.y = _halfUIContentSize.y;
                CacheTransform.localRotation = Quaternion.Euler(0, 0, 45);
            }
            else if (uiPos.y < -_halfUIContentSize.y)
            {
                if (!_showWhenBtm) { hideTag(); return; }

                uiPos.y = -_halfUIContentSize.y;
                CacheTransform.localRotation = Quaternion.Euler(0, 0, -45);
            }
            else
            {
                CacheTransform.localRotation = Quaternion.Euler(0, 0, 0);
            }
        }
        else if (uiPos.x < -_halfUIContentSize.x)
        {
            if (!_showWhenLeft) { hideTag(); return; }

            uiPos.x = -_halfUIContentSize.x;

            if (uiPos.y > _halfUIContentSize.y)
            {
                if (!_showWhenTop) { hideTag(); return; }

                uiPos.y = _halfUIContentSize.y;
                CacheTransform.localRotation = Quaternion.Euler(0, 0, 135);
            }
            else if (uiPos.y < -_halfUIContentSize.y)
            {
                if (!_showWhenBtm) { hideTag(); return; }

                uiPos.y = -_halfUIContentSize.y;
                CacheTransform.localRotation = Quaternion.Euler(0, 0, -135);
            }
            else
            {
                CacheTransform.localRotation = Quaternion.Euler(0, 0, 180);
            }
        }
        else if (uiPos.y > _halfUIContentSize.y)
        {
            if (!_showWhenTop) { hideTag(); return; }

            uiPos.y = _halfUIContentSize.y;
            CacheTransform.localRotation = Quaternion.Euler(0, 0, 90);
        }
        else if (uiPos.y < -_halfUIContentSize.y)
        {
            if (!_showWhenBtm) { hideTag(); return; }

            uiPos.y = -_halfUIContentSize.y;
            CacheTransform.localRotation = Quaternion.Euler(0, 0, -90);
        }
        else
        {
            // The target is inside the UI area, so no edge marker is needed.
            hideTag();
            return;
        }

        CacheTransform.localPosition = uiPos;
    }

    protected virtual void OnDestroy()
    {
        if (_onDestroyFunc != null)
        {
            _onDestroyFunc(this);
        }
    }
}
