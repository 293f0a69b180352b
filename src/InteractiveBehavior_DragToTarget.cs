/*
 * Lets the player pick up an interactive object by clicking it, carry it bobbing beside the hero,
 * and set it down by clicking a point on the map. A three-state machine (Free, Carrying, Dropping)
 * drives _onUpdate: Carrying chases getCarringPos, Dropping eases toward the clicked world point
 * through moveToTargetPos, and endDrop returns to Free. Physics flags, layer and description
 * visibility go into the control's keyed value holders under one key. A static flag allows only
 * one carried object at a time across all instances. _param "1" makes the object executable on
 * pickup and "2" executes it on landing, and every drop opens a short execute window.
 */
using System;
using UnityEngine;
using System.Timers;

public class InteractiveBehavior_DragToTarget : BaseInteractiveBehavior
{
    /// <summary>
    /// Key for every value this class writes to the control's holders, so removeData with the same
    /// key undoes those entries.
    /// </summary>
    const string _SetTriggerAndKinematicDesc = "DragToTarget 類別需求";
    /// <summary>
    /// 是否已有物件正被英雄搬運中
    /// </summary>
    static bool _HeroCarring = false;

    /// <summary>
    /// Raised once per successful pickup, after state and physics flags have switched to carrying.
    /// </summary>
    public event Action onDragEvent;

    /// <summary>
    /// 當前的狀態
    /// </summary>
    DragStatic _static = DragStatic.Free;

    enum DragStatic
    {
        /// <summary>
        /// 自由狀態，等待被點擊
        /// </summary>
        Free,
        /// <summary>
        /// 跟隨著英雄的位置移動中
        /// </summary>
        Carrying,
        /// <summary>
        /// 移動到放下的位置中
        /// </summary>
        Dropping,
    }

    /// <summary>
    /// 拖曳時的浮動最低移動速率
    /// </summary>
    [SerializeField]
    float _floatSpeedMin = 5f;
    /// <summary>
    /// 拖曳時的浮動最大移動速率
    /// </summary>
    [SerializeField]
    float _floatSpeedMax = 30f;
    /// <summary>
    /// 達到最大移動速率的距離平方
    /// </summary>
    [SerializeField]
    float _maxFlotSpeedDistanceSqrt = 9f;
    /// <summary>
    /// 搬運移動中的座標
    /// </summary>
    Vector3 _tCarryingPos = Vector3.zero;
    /// <summary>
    /// 拖曳時浮動的最大座標值
    /// </summary>
    [SerializeField]
    float _floatMaxY = 0.5f;
    /// <summary>
    /// 拖曳時浮動的每秒移動差值
    /// </summary>
    [SerializeField]
    float _floatDy = 1f;

    /// <summary>
    /// 落下的目地位置
    /// </summary>
    Vector3 _dropPosition;

    /// <summary>
    /// Counts down by one per update, and while it is positive _onUpdate keeps setCanExecute true.
    /// endDrop sets it to 30, so a dropped object stays executable for 30 updates.
    /// </summary>
    int _canExecuteTimer = 0;
    /// <summary>
    /// Set on first pickup and not cleared here. It keeps mode "2" landing execution from firing
    /// for an object that was never carried.
    /// </summary>
    bool _hadDraged = false;

    /// <summary>
    /// Subscribes to scene change, battle end, trigger entries and mouse clicks, then writes the
    /// free-state baseline at level 0: dynamic body, solid collider, enabled, on the layer that
    /// ignores the player.
    /// </summary>
    protected override void _onInited()
    {
        //切換場景時跟著移動到新的場景區塊
        OBRERIX.CW.UI.UIMove.OnChangeScene += UIMove_OnChangeScene;

        //戰鬥結束時重置搬運狀態
        GameGlobal.OnEndBattleEvent += UIClearing_onBattleEnd;

        //摸撞到地板取消摸物件的狀態
        _control.viewColliderCtrlProxy.onTriggerEnter_ground += _control_viewColliderCtrl_onTriggerEnter;
        _control.viewColliderCtrlProxy.onTriggerEnter_terrace += _control_viewColliderCtrl_onTriggerEnter;
        _control.viewColliderCtrlProxy.onTriggerEnter_interactive += _control_viewColliderCtrlProxy_onTriggerEnter_interactive;

        _control.isKinematicVal.setData(_SetTriggerAndKinematicDesc, 0, false);
        _control.isTriggerVal.setData(_SetTriggerAndKinematicDesc, 0, false);
        _control.colliderEnabledVal.setData(_SetTriggerAndKinematicDesc, 0, true);
        _control.layerVal.setData(_SetTriggerAndKinematicDesc, 0, GameLayerEnum.InteractiveIgnorePlayer);

        _control.viewColliderCtrlProxy.addOnMouseClickEvent(onMouseClick);

        base._onInited();
    }

    protected override void _onDestroy()
    {
        _control.viewColliderCtrlProxy.onTriggerEnter_ground -= _control_viewColliderCtrl_onTriggerEnter;
        _control.viewColliderCtrlProxy.onTriggerEnter_terrace -= _control_viewColliderCtrl_onTriggerEnter;
        _control.viewColliderCtrlProxy.onTriggerEnter_interactive -= _control_viewColliderCtrlProxy_onTriggerEnter_interactive;

        OBRERIX.CW.UI.UIMove.OnChangeScene -= UIMove_OnChangeScene;
        GameGlobal.OnEndBattleEvent -= UIClearing_onBattleEnd;

        _control.viewColliderCtrlProxy.removeOnMouseClickEvent(onMouseClick);

        _control.isKinematicVal.removeData(_SetTriggerAndKinematicDesc);
        _control.isTriggerVal.removeData(_SetTriggerAndKinematicDesc);
        // Releases the shared flag only if this instance is the one carrying, so destroying some
        // other object does not free it.
        if (_static == DragStatic.Carrying)
        {
            _HeroCarring = false;
        }
        base._onDestroy();
    }

    /// <summary>
    /// 戰鬥結束時中斷搬運狀態
    /// </summary>
    /// <param name="win"></param>
    void UIClearing_onBattleEnd(bool win)
    {
        // Only the shared flag is cleared. This instance's _static is untouched, so a carried
        // object keeps following the hero.
        _HeroCarring = false;
    }

    /// <summary>
    /// While carrying, moves the object under the new scene part by reparenting its parent, then
    /// snaps it to the carry point so it stays with the hero.
    /// </summary>
    void UIMove_OnChangeScene(string obj)
    {
        if (_static != DragStatic.Carrying)
        {
            return;
        }

        var targetPartGo = MapUtility.GetNowScenePartGo();
        if (targetPartGo == null)
        {
            return;
        }
        
        CacheTransform.parent.parent = targetPartGo.transform;
        CacheTransform.position = getCarringPos();
    }

    #region Carring Behavior

    /// <summary>
    /// Pickup is ignored unless the state is Free, no instance is carrying, and the player-type
    /// check passes. It then zeroes the execute timer, hides the description, and sets kinematic
    /// trigger at level 2 so physics does not push against the scripted carry movement.
    /// </summary>
    void onMouseClick(MouseHitColliderEvent evt)
    {
        if (_static != DragStatic.Free)
        {
            return;
        }

        if (_HeroCarring)
        {
            return;
        }

        if (!checkPlayerTypeRequest())
        {
            return;
        }

        _static = DragStatic.Carrying;
        _canExecuteTimer = 0;

        _control.playInteractiveAudio();

        _control.animCtrl.playAnimation(new PlayAnimParam(InteractiveAnimNameEnum.hit.ToString(), null) { loop = true });
        _control.hideDesc.setData(_SetTriggerAndKinematicDesc, 2, true);

        _HeroCarring = true;

        _control.isKinematicVal.setData(_SetTriggerAndKinematicDesc, 2, true);
        _control.isTriggerVal.setData(_SetTriggerAndKinematicDesc, 2, true);
        _hadDraged = true;

        if (_param == "1")
        {
            //點一下馬上執行
            _control.setCanExecute = true;
        }
        if (onDragEvent != null)
        {
            onDragEvent();
        }
    }

    /// <summary>
    /// The timer block runs before the state check, so it also runs in Free.
    /// </summary>
    protected override void _onUpdate()
    {
        base._onUpdate();

        // setCanExecute is written on every update, so a true value set elsewhere (such as a mode
        // "1" pickup) lasts only until the next update unless the timer is positive.
        if (_canExecuteTimer > 0)
        {
            _canExecuteTimer--;
            _control.setCanExecute = true;
        }
        else
        {
            _control.setCanExecute = false;
        }

        if (_static == DragStatic.Free)
        {
            return;
        }

        if (_static == DragStatic.Carrying)
        {
            // If the player stops meeting the type requirement, the carry ends wherever the object
            // is.
            if (!this.checkPlayerTypeRequest())
            {
                endDrop();
                return;
            }

            // A left click while shown and not over UI picks the drop point. Otherwise the object
            // keeps chasing the bobbing carry point.
            if (_control.isShowing && Input.GetMouseButtonDown(0) && !MouseHitColliderEvent.CheckHitUI(Input.mousePosition))
            {
                Vector3 mousePosition = Input.mousePosition;
                // Depth is the camera's distance to the z = 0 plane (a camera at z = -10 gives
                // 10), so the converted point lies on that plane.
                mousePosition.z = -ScreenUtility.MapCamera.transform.position.z;
                _dropPosition = ScreenUtility.MapCamera.ScreenToWorldPoint(mousePosition);
                _dropPosition.z = 0;

                _static = DragStatic.Dropping;
                // The shared flag is released as the drop starts, so another object can be picked
                // up while this one is still moving.
                _HeroCarring = false;

                _control.isKinematicVal.setData(_SetTriggerAndKinematicDesc, 2, true);
                _control.isTriggerVal.setData(_SetTriggerAndKinematicDesc, 2, true);
            }
            else
            {
                moveToTargetPos(getCarringPos());
            }
        }
        else if (_static == DragStatic.Dropping)
        {
            // While hidden, the drop pauses in place.
            if (!_control.isShowing)
            {
                return;
            }

            // Arrival ends the drop. A ground, terrace or interactive trigger can end it earlier.
            if (moveToTargetPos(_dropPosition))
            {
                endDrop();
            }
        }
        else
        {
            UnityEngine.Debug.LogError("例外的狀態列舉：" + _static);
        }
    }

    /// <summary>
    /// 結束拖曳並恢復碰撞設定
    /// </summary>
    void endDrop()
    {
        // Shows the description, re-registers the click handler, opens a 30-update execute window,
        // releases the shared flag, and sets the level-2 entries to a non-kinematic trigger on the
        // player-ignoring layer.
        _static = DragStatic.Free;
        _control.hideDesc.removeData(_SetTriggerAndKinematicDesc);

        //先清除再重新加入，可以避免重復的狀況
        _control.viewColliderCtrlProxy.removeOnMouseClickEvent(onMouseClick);
        _control.viewColliderCtrlProxy.addOnMouseClickEvent(onMouseClick);

        _canExecuteTimer = 30;
        _HeroCarring = false;
        _control.layerVal.setData(_SetTriggerAndKinematicDesc, 2, GameLayerEnum.InteractiveIgnorePlayer);

        _control.isKinematicVal.setData(_SetTriggerAndKinematicDesc, 2, false);
        _control.isTriggerVal.setData(_SetTriggerAndKinematicDesc, 2, true);
    }

    /// <summary>
    /// 碰到互動物件時，與碰到地板相同處理
    /// </summary>
    void _control_viewColliderCtrlProxy_onTriggerEnter_interactive(ColliderHitInteractiveEvent obj)
    {
        _control_viewColliderCtrl_onTriggerEnter();
    }
    /// <summary>
    /// 碰到地板或平台時的處理
    /// </summary>
    void _control_viewColliderCtrl_onTriggerEnter(ColliderHitGameObjEvent obj = null)
    {
        // Handles contact with ground, terrace or another interactive object (called without an
        // event). It is ignored while carrying and ends a drop first. It then plays idle, removes
        // this key's layer entries, and sets level-0 kinematic and trigger to true.
        if (_static == DragStatic.Carrying)
        {
            return;
        }

        if (_static == DragStatic.Dropping)
        {
            endDrop();
        }

        _control.animCtrl.playAnimation(new PlayAnimParam(InteractiveAnimNameEnum.idle.ToString(), null) { loop = true });
        _control.layerVal.removeData(_SetTriggerAndKinematicDesc);
        _control.isKinematicVal.setData(_SetTriggerAndKinematicDesc, 0, true);
        _control.isTriggerVal.setData(_SetTriggerAndKinematicDesc, 0, true);
        
        //碰地就是結束拖曳，提前拉出執行事件
        if (_hadDraged)
        {
            // Mode "2" makes the object executable and executes it on landing after any carry.
            if (_param == "2")
            {
                _control.setCanExecute = true;
                _control.ExecuteInteractive(null);
            }
        }
    }

    /// <summary>
    /// Uses the hero position shifted 1 on x (sign from GameGlobal.m_bFace) and 2 up, or the
    /// object's own position when there is no hero, plus the bob offset. Each call advances the
    /// bob.
    /// </summary>
    Vector3 getCarringPos()
    {
        if (MapUtility.HeroCtrlTrans == null)
        {
            _tCarryingPos = CacheTransform.position;
        }
        else
        {
            _tCarryingPos = MapUtility.HeroCtrlTrans.position;
            if (GameGlobal.m_bFace)
            {
                _tCarryingPos.x++;
                _tCarryingPos.y += 2;
            }
            else
            {
                _tCarryingPos.x--;
                _tCarryingPos.y += 2;
            }
        }

        // The bob moves _floatDy units per second and flips sign at ±_floatMaxY. With the defaults
        // 1 and 0.5 it swings about -0.5 to 0.5, taking roughly one second each way, and the flip
        // rewrites the serialized field.
        _tFloatY += _floatDy * Time.deltaTime;

        if (_floatDy > 0 && _tFloatY >= _floatMaxY)
        {
            _floatDy *= -1;
        }
        else if (_floatDy < 0 && _tFloatY <= -_floatMaxY)
        {
            _floatDy *= -1;
        }

        _tCarryingPos.y += _tFloatY;

        return _tCarryingPos;
    }

    float _tFloatY;

    /// <summary>
    /// 移動到指定位置
    /// </summary>
    /// <param name="targetPos"></param>
    /// <returns>回傳是否到達位置</returns>
    bool moveToTargetPos(Vector3 targetPos)
    {
        // At or beyond squared distance _maxFlotSpeedDistanceSqrt (default 9, so 3 units) the
        // speed is the maximum. Closer, it is lerped: at 1.5 units, 2.25 / 9 = 0.25, giving 5 + 25
        // × 0.25 = 11.25 units per second.
        Vector3 nowPos = CacheTransform.position;
        float mag = (targetPos - nowPos).sqrMagnitude;
        float speed;
        if (mag >= _maxFlotSpeedDistanceSqrt)
        {
            speed = _floatSpeedMax;
        }
        else
        {
            speed = Mathf.Lerp(_floatSpeedMin, _floatSpeedMax, mag / _maxFlotSpeedDistanceSqrt);
        }

        bool xReachTarget = false;
        bool yReachTarget = false;
        Vector3 moveV = (targetPos - nowPos).normalized * speed * Time.deltaTime;
        // An axis whose step would pass the target is trimmed to land exactly on it and marked
        // reached. Arrival is reported only when both axes are trimmed in the same call, and z is
        // not trimmed.
        if (nowPos.x > targetPos.x && nowPos.x + moveV.x < targetPos.x)
        {
            moveV.x = targetPos.x - nowPos.x;
            xReachTarget = true;
        }
        else if (nowPos.x < targetPos.x && nowPos.x + moveV.x > targetPos.x)
        {
            moveV.x = targetPos.x - nowPos.x;
            xReachTarget = true;
        }
        if (nowPos.y > targetPos.y && nowPos.y + moveV.y < targetPos.y)
        {
            moveV.y = targetPos.y - nowPos.y;
            yReachTarget = true;
        }
        else if (nowPos.y < targetPos.y && nowPos.y + moveV.y > targetPos.y)
        {
            moveV.y = targetPos.y - nowPos.y;
            yReachTarget = true;
        }

        CacheTransform.position += moveV;
        return (xReachTarget && yReachTarget);
    }

    #endregion
}
