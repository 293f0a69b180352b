/*
 * Turns the role between facing right and left by setting its Y rotation to 0 or 180 degrees. A
 * turn may be handed to an external handler that plays an animation; the role then stays in
 * turnRounding, blocks flight and waits for onTurnRoundEnd or a three-second timeout before
 * applying the rotation. Without a handler, or when the handler returns false, the rotation is
 * applied at once.
 */
using System;
using UnityEngine;

public partial class BaseRoleControl
{
    /// <summary>
    /// 外部設定所有轉身動畫執行委派
    /// </summary>
    /// <param name="strTurnRoundHandle">String turn round handle.</param>
    public void setTurnAnimHandle(Func<bool> strTurnRoundHandle)
    {
        // A second handler replaces the first with only a warning.
        if (_onStrTurnRound != null)
            Debug.LogWarning("重複設定外部處理轉身方法！會覆蓋掉上次設定的方法！");

        _onStrTurnRound = strTurnRoundHandle;
    }
    /// <summary>
    /// Returns true when it has started an animated turn, which defers the rotation until
    /// onTurnRoundEnd.
    /// </summary>
    private Func<bool> _onStrTurnRound;




    /// <summary>
    /// 正在轉向
    /// </summary>
    public bool turnRounding { get; private set; }

    public override bool faceRight {
        get { return _faceRight; }
        set {
            // Requests are dropped, not queued, when turning is disabled, when the direction is
            // already set, or while a turn is in progress.
            if (!canTurnRount)
                return;

            //看向相同的方向，退出
            if (_faceRight == value)
                return;

            if (turnRounding)
                return;

            // The facing flag changes at once, but the rotation is applied only by
            // onTurnRoundEndFunc.
            _faceRight = value;
            turnRounding = true;

            bool tmJustSetRotation = true;
            if (_onStrTurnRound != null)
            {
                if (_onStrTurnRound())
                    tmJustSetRotation = false;
            }

            if (tmJustSetRotation)
            {
                turnRounding = false;
                setCantFly(false, _CantFlyKey);
            }
            else
            {
                // The timeout is checked in onUpdate__TurnRound. Flight is blocked only when the
                // role is not already flying.
                _turnRoundTimeOut = Time.time + 3f;
                if(!isFlying)
                    setCantFly(true, _CantFlyKey);
            }

            // The start event fires on both paths, and always before the end event.
            if (onStrTurnRound != null)
                onStrTurnRound();


            // The instant path ends here with hadPlayAnim false, so the spine is not reset.
            if(tmJustSetRotation)
                onTurnRoundEndFunc(false);
        }
    }
    public event Action onStrTurnRound;
    public event Action onEndTurnRound;

    /// <summary>
    /// 轉身完畢
    /// </summary>
    public void onTurnRoundEnd()
    {
        // Called from outside when the animation finishes; passing true resets the spine after the
        // rotation.
        onTurnRoundEndFunc(true);
    }

    private void onTurnRoundEndFunc(bool hadPlayAnim)
    {
        turnRounding = false;
        setCantFly(false, _CantFlyKey);
        justSetRotation(hadPlayAnim);

        if (onEndTurnRound != null)
            onEndTurnRound();
    }

    [SerializeField]
    private bool _faceRight = true;

    void onAwake__TurnRound()
    {
        var tmScale = CacheTransform.localScale;
        // A role mirrored by negative scale while facing left is converted to a 180-degree
        // rotation. Example: scale.x -1 becomes 1, with Y rotation 180.
        if (!faceRight && tmScale.x < 0f)
        {
            var tmAngle = CacheTransform.localRotation.eulerAngles;
            tmAngle.y = 180f;
            CacheTransform.localRotation = Quaternion.Euler(tmAngle);

            tmScale.x *= -1f;
            CacheTransform.localScale = tmScale;
        }

        justSetRotation(false);
    }
    void onUpdate__TurnRound()
    {
        // In play mode only the timeout is checked. In the editor the rotation is synced to
        // _faceRight on every update.
        if (Application.isPlaying)
        {
            if (turnRounding && _turnRoundTimeOut != 0f && Time.time >= _turnRoundTimeOut)
            {
                Debug.LogWarning("轉向逾時");
                // Zero marks that no timeout is pending, so the warning fires once.
                _turnRoundTimeOut = 0f;
                onTurnRoundEndFunc(true);
            }
            return;
        }

        justSetRotation(false);
    }

    private float _turnRoundTimeOut;

    void justSetRotation(bool hadPlayAnim)
    {
        var tmAngle = CacheTransform.localRotation.eulerAngles;
        bool tmCheck = false;
        // Facing right resets any non-zero Y angle to 0, but facing left rotates only from exactly
        // 0. Other angles are left as they are.
        if (_faceRight && tmAngle.y != 0f)
        {
            tmAngle.y = 0f;
            tmCheck = true;
        }
        else if (!_faceRight && tmAngle.y == 0f)
        {
            tmAngle.y = 180f;
            tmCheck = true;
        }

        if (tmCheck)
        {
            CacheTransform.localRotation = Quaternion.Euler(tmAngle);

            if (hadPlayAnim)
                animCtrl.resetSpine();
        }
    }
}
