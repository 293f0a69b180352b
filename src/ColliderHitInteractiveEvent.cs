/*
 * Hit event carrying the InteractiveControl of a collider tagged MapObject, for the interactive
 * enter and exit events.
 */
using UnityEngine;

public class ColliderHitInteractiveEvent : ColliderEventControl.ColliderHitEvent<InteractiveControl>
{
	public ColliderHitInteractiveEvent( ColliderEventControl colliderCtrl, Collider2D hitTargetCollider, Collision2D hitTargetCollision, InteractiveControl ctrl ) : base( colliderCtrl, hitTargetCollider, hitTargetCollision, ctrl ) {}
}
