/*
 * While enabled, puts the object on the layer that hits everything and executes the interaction
 * whenever the player enters its trigger and passes the player-type check.
 */
using UnityEngine;
using System.Timers;

public class InteractiveBehavior_OverlapPlayer : BaseInteractiveBehavior
{
    protected override void _onEnable()
    {
        _control.layerVal.setData("OverlapPlayer 需求", 0, GameLayerEnum.InteractiveHitAll);
        _control.viewColliderCtrlProxy.onTriggerEnter_player += HandleonOverlapPlayer;
    }

    protected override void _onDisable()
    {
        _control.layerVal.removeData("OverlapPlayer 需求");
        _control.viewColliderCtrlProxy.onTriggerEnter_player -= HandleonOverlapPlayer;
    }

    void HandleonOverlapPlayer(ColliderHitHeroEvent evt)
    {
        if (!checkPlayerTypeRequest())
        {
            return;
        }

        _control.ExecuteInteractive(null);
    }
}
