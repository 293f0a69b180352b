/*
 * Acts as a pole that accepts specific interactive objects, listed by ID in _param. It holds the
 * last listed object to enter its trigger. On each update, once that object and the pole can both
 * execute, it executes the object and records its ID. When the number of recorded IDs equals the
 * number of listed IDs, the pole executes itself.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class InteractiveBehavior_TotemPole : BaseInteractiveBehavior
{
    string[] _targetStonIDs;
    /// <summary>
    /// Because this is a set, executing the same ID twice counts only once toward completion.
    /// </summary>
    HashSet<string> _putedStonIDs;

    private Rigidbody2D _rigidbody;
    //被觸碰到的目標
    InteractiveControl _overlapTarget;

    protected override void _onInited()
    {
        base._onInited();
        _targetStonIDs = _param.Split(',');
        if (_targetStonIDs == null || _targetStonIDs.Length == 0)
        {
            setHadError("圖騰柱沒有參數！");
        }
        _putedStonIDs = new HashSet<string>();
    }
    protected override void _onEnable()
    {
        _control.viewColliderCtrlProxy.onTriggerEnter_interactive += _control_onMapObjectEnterTrigger;
        _control.viewColliderCtrlProxy.onTriggerExit_interactive += _control_onMapObjectExitTrigger;
    }
    protected override void _onDisable()
    {
        _control.viewColliderCtrlProxy.onTriggerEnter_interactive -= _control_onMapObjectEnterTrigger;
        _control.viewColliderCtrlProxy.onTriggerExit_interactive -= _control_onMapObjectExitTrigger;
    }

    void _control_onMapObjectEnterTrigger(ColliderHitInteractiveEvent evt)
    {
        if (evt.hitTarget == null)
        {
            return;
        }
        //強制先轉換
        string targetId = evt.hitTarget.row.ID.ToString();
        if (string.IsNullOrEmpty(targetId))
        {
            return;
        }
        // IDs are matched as strings against the split _param entries, so "07" in _param never
        // matches ID 7.
        int m = Array.IndexOf(_targetStonIDs, targetId);
        if (m == -1)
        {
            return;
        }
        // Only one target is held, and a later listed object that enters replaces it.
        _overlapTarget = evt.hitTarget;
    }
    void _control_onMapObjectExitTrigger(ColliderHitInteractiveEvent evt)
    {
        if (evt.hitTarget == _overlapTarget)
        {
            _overlapTarget = null;
        }
    }

    protected override void _onUpdate()
    {
        base._onUpdate();

        if (_overlapTarget == null)
        {
            return;
        }
        if (_overlapTarget.hadExecuted)
        {
            return;
        }

        //檢查被放置的目標是否可執行
        if (!_overlapTarget.setCanExecute)
        {
            return;
        }

        //檢查自己的執行狀態
        if (!_control.setCanExecute)
        {
            return;
        }

        _overlapTarget.ExecuteInteractive(null);
        _putedStonIDs.Add(_overlapTarget.row.ID.ToString());

        // With _param "3,5", completion needs both 3 and 5 to have been executed here.
        if (_putedStonIDs.Count == _targetStonIDs.Length)
        {
            Debug.LogWarning("字岩全放上後對應的顯示待補");
            _control.ExecuteInteractive(null);
        }
    }

}
