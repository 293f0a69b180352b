/*
 * Counts monsters and interactive objects inside this object's trigger and executes the
 * interaction whenever the count is set to the target from _param or higher. Enter events add one
 * and exit events subtract one, and the subscriptions exist only while enabled.
 */
using System;
using UnityEngine;

public class InteractiveBehavior_OverlapCount : BaseInteractiveBehavior
{
    int _targetCount;

    /// <summary>
    /// 記載當前疊合數量
    /// </summary>
    int __nowCount;
    /// <summary>
    /// The check runs on every assignment, decrements included, so each change that leaves the
    /// count at or above target executes again. With target 2, an exit taking 3 to 2 executes.
    /// </summary>
    int _nowCount
    {
        get
        {
            return __nowCount;
        }
        set
        {
            __nowCount = value;
            if (__nowCount >= _targetCount)
            {
                _control.ExecuteInteractive(null);
            }
        }
    }

    protected override void _onInited()
    {
        base._onInited();
        _targetCount = Convert.ToInt32(_param);

        // A target of zero or less executes immediately during initialisation.
        if (_targetCount <= 0)
        {
            _control.ExecuteInteractive(null);
            return;
        }
    }

    protected override void _onEnable()
    {
        _control.viewColliderCtrlProxy.onTriggerEnter_monster += _control_onMonsterEnterTrigger;
        _control.viewColliderCtrlProxy.onTriggerEnter_interactive += _control_onMapObjectEnterTrigger;

        _control.viewColliderCtrlProxy.onTriggerExit_monster += _control_onMonsterExitTrigger;
        _control.viewColliderCtrlProxy.onTriggerExit_interactive += _control_onMapObjectExitTrigger;
    }

    protected override void _onDisable()
    {
        _control.viewColliderCtrlProxy.onTriggerEnter_monster -= _control_onMonsterEnterTrigger;
        _control.viewColliderCtrlProxy.onTriggerEnter_interactive -= _control_onMapObjectEnterTrigger;

        _control.viewColliderCtrlProxy.onTriggerExit_monster -= _control_onMonsterExitTrigger;
        _control.viewColliderCtrlProxy.onTriggerExit_interactive -= _control_onMapObjectExitTrigger;
    }

    void _control_onMonsterEnterTrigger(ColliderHitMonsterEvent hitEvt)
    {
        _nowCount++;
    }
    void _control_onMapObjectEnterTrigger(ColliderHitInteractiveEvent hitEvt)
    {
        _nowCount++;
    }
    void _control_onMonsterExitTrigger(ColliderHitMonsterEvent hitEvt)
    {
        _nowCount--;
    }
    void _control_onMapObjectExitTrigger(ColliderHitInteractiveEvent hitEvt)
    {
        _nowCount--;
    }
}
