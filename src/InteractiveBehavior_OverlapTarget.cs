/*
 * Executes the interaction when an interactive object whose nid equals the number in _param enters
 * this object's trigger. The subscription spans initialisation to destroy, not enable to disable.
 */
using UnityEngine;
using System;

/// <summary>
/// 和特定互動物件重疊時會被觸發
/// </summary>
public class InteractiveBehavior_OverlapTarget : BaseInteractiveBehavior
{
    int _targetMapObjID;

    protected override void _onInited()
    {
        base._onInited();

        _targetMapObjID = Convert.ToInt32(_param);
        _control.viewColliderCtrlProxy.onTriggerEnter_interactive += _control_onOverlapMapObject;
    }
    protected override void _onDestroy()
    {
        _control.viewColliderCtrlProxy.onTriggerEnter_interactive -= _control_onOverlapMapObject;
    }

    void _control_onOverlapMapObject(ColliderHitInteractiveEvent evt)
    {
        if (evt.hitTarget.nid != _targetMapObjID)
        {
            return;
        }

        _control.ExecuteInteractive(null);
    }
}
