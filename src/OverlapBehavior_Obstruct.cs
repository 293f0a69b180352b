/*
 * While the behavior is enabled, it makes the interactive object a solid, kinematic, non-trigger
 * obstacle on the InteractiveHitAll layer by writing the control's priority values under one key.
 * On disable, the same key is rewritten at priority -1, and the collider value is true only when
 * the param is "1".
 */
using UnityEngine;

public class OverlapBehavior_Obstruct : BaseInteractiveBehavior {

    private bool _disableColliderWhenExecuted = false;

    //=========================================================================

    protected override void _onInited() {
        // Any param other than exactly "1" leaves the flag false.
        if (_param == "1") {
            _disableColliderWhenExecuted = true;
        }
        base._onInited();   
    }

    //=========================================================================

    protected override void _onEnable() {
        _control.colliderEnabledVal.setData("Obstruct 需求", 1, true);
        _control.layerVal.setData("Obstruct 需求", 1, GameLayerEnum.InteractiveHitAll);
        _control.isTriggerVal.setData("Obstruct 需求", 1, false);
        _control.isKinematicVal.setData("Obstruct 需求", 1, true);
    }

    protected override void _onDisable() {
        base._onDisable();
        if (_disableColliderWhenExecuted) {
            _control.colliderEnabledVal.setData("Obstruct 需求", 1, true); 
        } else {
            _control.colliderEnabledVal.setData("Obstruct 需求", 1, false);
        }
        _control.layerVal.setData("Obstruct 需求", -1, GameLayerEnum.InteractiveHitAll);
        _control.isTriggerVal.setData("Obstruct 需求", -1, false);
        _control.isKinematicVal.setData("Obstruct 需求", -1, true);
    }

    //=========================================================================
}
