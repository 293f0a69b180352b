/*
 * Hit event carrying the NewMonsterControl of a Monster, Boss or MonsterBox collider; for a
 * MonsterBox it is taken from the parent.
 */
using UnityEngine;

public class ColliderHitMonsterEvent : ColliderEventControl.ColliderHitEvent<NewMonsterControl>
{
	public ColliderHitMonsterEvent( ColliderEventControl colliderCtrl, Collider2D hitTargetCollider, Collision2D hitTargetCollision, NewMonsterControl ctrl ) : base( colliderCtrl, hitTargetCollider, hitTargetCollision, ctrl ) {}
}
