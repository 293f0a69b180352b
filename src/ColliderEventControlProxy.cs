/*
 * Re-publishes the mouse-click and trigger enter/exit events of a replaceable
 * ColliderEventControl. Callers subscribe once to this proxy and keep their handlers while
 * setControl swaps the control underneath. setControl detaches every forwarding method from the
 * old control before attaching them to the new one. Trigger events are forwarded whenever a
 * control is set. The click forwarder is attached only while the proxy holds at least one click
 * handler, which the add and remove methods keep in step.
 */
using System;
using UnityEngine;

public class ColliderEventControlProxy
{
    /// <summary>
    /// Private, so click handlers go only through addOnMouseClickEvent and removeOnMouseClickEvent.
    /// Whether it is null decides whether onMouseClickFunc should be attached to the control.
    /// </summary>
    private event System.Action<MouseHitColliderEvent> onMouseClick;
    public void addOnMouseClickEvent(System.Action<MouseHitColliderEvent> handle)
    {
        // Attaches to the control only when the first handler arrives, while the list is still
        // empty. Later handlers just join the existing list, so this path never subscribes to the
        // control twice. With no control yet, setControl performs the attachment later.
        if (onMouseClick == null && control != null)
        {
            control.onMouseClick += onMouseClickFunc;
        }

        onMouseClick += handle;
    }

    public void removeOnMouseClickEvent(System.Action<MouseHitColliderEvent> handle)
    {
        onMouseClick -= handle;

        // Once the last handler is removed the delegate is null, so the proxy detaches from the
        // control's click event and stops receiving clicks nobody listens to.
        if (onMouseClick == null && control != null)
        {
            control.onMouseClick -= onMouseClickFunc;
        }
    }

    /// <summary>
    /// Subscribers attach to these directly; they live on the proxy, so handlers stay attached
    /// across control changes.
    /// </summary>
    public event System.Action<ColliderHitHeroEvent> onTriggerEnter_player;
    public event System.Action<ColliderHitMonsterEvent> onTriggerEnter_monster;
    public event System.Action<ColliderHitInteractiveEvent> onTriggerEnter_interactive;
    public event System.Action<ColliderHitGameObjEvent> onTriggerEnter_moveTerrace;
    public event System.Action<ColliderHitGameObjEvent> onTriggerEnter_terrace;
    public event System.Action<ColliderHitGameObjEvent> onTriggerEnter_ground;
    public event System.Action<ColliderHitGameObjEvent> onTriggerEnter_fightingWall;
    public event System.Action<ColliderHitHeroEvent> onTriggerExit_player;
    public event System.Action<ColliderHitMonsterEvent> onTriggerExit_monster;
    public event System.Action<ColliderHitInteractiveEvent> onTriggerExit_interactive;
    public event System.Action<ColliderHitGameObjEvent> onTriggerExit_moveTerrace;
    public event System.Action<ColliderHitGameObjEvent> onTriggerExit_terrace;
    public event System.Action<ColliderHitGameObjEvent> onTriggerExit_ground;
    public event System.Action<ColliderHitGameObjEvent> onTriggerExit_fightingWall;

    /// <summary>
    /// Current source of events; while it is null nothing is forwarded. Only setControl changes it.
    /// </summary>
    public ColliderEventControl control
    {
        get;
        private set;
    }

    public void setControl(ColliderEventControl control)
    {
        // Skips the detach and reattach work when the control is unchanged, including null to
        // null.
        if (this.control == control)
        {
            return;
        }

        // Detaches while this.control still refers to the old control; after the assignment below
        // that reference would be lost and the old control would keep calling into this proxy.
        // Removing the click forwarder is harmless even if it was never attached, since removing
        // an absent delegate leaves the event unchanged.
        if (this.control != null)
        {
            this.control.onMouseClick -= onMouseClickFunc;
            this.control.onTriggerEnter_player -= onTriggerEnter_playerFunc;
            this.control.onTriggerEnter_monster -= onTriggerEnter_monsterFunc;
            this.control.onTriggerEnter_interactive -= onTriggerEnter_interactiveFunc;
            this.control.onTriggerEnter_moveTerrace -= onTriggerEnter_moveTerraceFunc;
            this.control.onTriggerEnter_terrace -= onTriggerEnter_terraceFunc;
            this.control.onTriggerEnter_ground -= onTriggerEnter_groundFunc;
            this.control.onTriggerEnter_fightingWall -= onTriggerEnter_fightingWallFunc;
            this.control.onTriggerExit_player -= onTriggerExit_playerFunc;
            this.control.onTriggerExit_monster -= onTriggerExit_monsterFunc;
            this.control.onTriggerExit_interactive -= onTriggerExit_interactiveFunc;
            this.control.onTriggerExit_moveTerrace -= onTriggerExit_moveTerraceFunc;
            this.control.onTriggerExit_terrace -= onTriggerExit_terraceFunc;
            this.control.onTriggerExit_ground -= onTriggerExit_groundFunc;
            this.control.onTriggerExit_fightingWall -= onTriggerExit_fightingWallFunc;
        }

        this.control = control;


        if (this.control != null)
        {
            // Click forwarding follows the same rule as addOnMouseClickEvent: attach only if some
            // handler is already waiting on the proxy.
            if (onMouseClick != null)
            {
                this.control.onMouseClick += onMouseClickFunc;
            }
            this.control.onTriggerEnter_player += onTriggerEnter_playerFunc;
            this.control.onTriggerEnter_monster += onTriggerEnter_monsterFunc;
            this.control.onTriggerEnter_interactive += onTriggerEnter_interactiveFunc;
            this.control.onTriggerEnter_moveTerrace += onTriggerEnter_moveTerraceFunc;
            this.control.onTriggerEnter_terrace += onTriggerEnter_terraceFunc;
            this.control.onTriggerEnter_ground += onTriggerEnter_groundFunc;
            this.control.onTriggerEnter_fightingWall += onTriggerEnter_fightingWallFunc;
            this.control.onTriggerExit_player += onTriggerExit_playerFunc;
            this.control.onTriggerExit_monster += onTriggerExit_monsterFunc;
            this.control.onTriggerExit_interactive += onTriggerExit_interactiveFunc;
            this.control.onTriggerExit_moveTerrace += onTriggerExit_moveTerraceFunc;
            this.control.onTriggerExit_terrace += onTriggerExit_terraceFunc;
            this.control.onTriggerExit_ground += onTriggerExit_groundFunc;
            this.control.onTriggerExit_fightingWall += onTriggerExit_fightingWallFunc;
        }
    }

    /// <summary>
    /// Each forwarder checks for null first because invoking an event with no subscribers throws a
    /// NullReferenceException; the event argument is passed on as received.
    /// </summary>
    private void onMouseClickFunc(MouseHitColliderEvent evt)
    {
        if (onMouseClick != null)
        {
            onMouseClick(evt);
        }
    }

    private void onTriggerEnter_playerFunc(ColliderHitHeroEvent evt)
    {
        if (onTriggerEnter_player != null)
        {
            onTriggerEnter_player(evt);
        }
    }

    private void onTriggerEnter_monsterFunc(ColliderHitMonsterEvent evt)
    {
        if (onTriggerEnter_monster != null)
        {
            onTriggerEnter_monster(evt);
        }
    }

    private void onTriggerEnter_interactiveFunc(ColliderHitInteractiveEvent evt)
    {
        if (onTriggerEnter_interactive != null)
        {
            onTriggerEnter_interactive(evt);
        }
    }

    /// <summary>
    /// moveTerrace, terrace, ground and fightingWall all carry ColliderHitGameObjEvent, so only the
    /// event a handler is attached to tells them apart.
    /// </summary>
    private void onTriggerEnter_moveTerraceFunc(ColliderHitGameObjEvent evt)
    {
        if (onTriggerEnter_moveTerrace != null)
        {
            onTriggerEnter_moveTerrace(evt);
        }
    }

    private void onTriggerEnter_terraceFunc(ColliderHitGameObjEvent evt)
    {
        if (onTriggerEnter_terrace != null)
        {
            onTriggerEnter_terrace(evt);
        }
    }

    private void onTriggerEnter_groundFunc(ColliderHitGameObjEvent evt)
    {
        if (onTriggerEnter_ground != null)
        {
            onTriggerEnter_ground(evt);
        }
    }

    private void onTriggerEnter_fightingWallFunc(ColliderHitGameObjEvent evt)
    {
        if (onTriggerEnter_fightingWall != null)
        {
            onTriggerEnter_fightingWall(evt);
        }
    }

    /// <summary>
    /// Exit forwarders mirror the enter ones one for one, each wired in setControl to the control
    /// event of the same name.
    /// </summary>
    private void onTriggerExit_playerFunc(ColliderHitHeroEvent evt)
    {
        if (onTriggerExit_player != null)
        {
            onTriggerExit_player(evt);
        }
    }

    private void onTriggerExit_monsterFunc(ColliderHitMonsterEvent evt)
    {
        if (onTriggerExit_monster != null)
        {
            onTriggerExit_monster(evt);
        }
    }

    private void onTriggerExit_interactiveFunc(ColliderHitInteractiveEvent evt)
    {
        if (onTriggerExit_interactive != null)
        {
            onTriggerExit_interactive(evt);
        }
    }

    private void onTriggerExit_moveTerraceFunc(ColliderHitGameObjEvent evt)
    {
        if (onTriggerExit_moveTerrace != null)
        {
            onTriggerExit_moveTerrace(evt);
        }
    }

    private void onTriggerExit_terraceFunc(ColliderHitGameObjEvent evt)
    {
        if (onTriggerExit_terrace != null)
        {
            onTriggerExit_terrace(evt);
        }
    }

    private void onTriggerExit_groundFunc(ColliderHitGameObjEvent evt)
    {
        if (onTriggerExit_ground != null)
        {
            onTriggerExit_ground(evt);
        }
    }

    private void onTriggerExit_fightingWallFunc(ColliderHitGameObjEvent evt)
    {
        if (onTriggerExit_fightingWall != null)
        {
            onTriggerExit_fightingWall(evt);
        }
    }
}
