/*
 * Hit event with no controller, used for ground, terrace, moving terrace and fighting wall
 * contacts.
 */
using UnityEngine;

public class ColliderHitGameObjEvent : ColliderEventControl.ColliderHitEvent
{
	public ColliderHitGameObjEvent( ColliderEventControl colliderCtrl, Collider2D hitTargetCollider, Collision2D hitTargetCollision ) : base( colliderCtrl, hitTargetCollider, hitTargetCollision ) {}
}
