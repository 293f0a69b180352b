/*
 * Hit event carrying the HeroControl found on a collider tagged Player, raised on enter and exit.
 */
using UnityEngine;
using OBRERIX.CW;

public class ColliderHitHeroEvent : ColliderEventControl.ColliderHitEvent<HeroControl>
{
	public ColliderHitHeroEvent( ColliderEventControl colliderCtrl, Collider2D hitTargetCollider, Collision2D hitTargetCollision, HeroControl ctrl ) : base( colliderCtrl, hitTargetCollider, hitTargetCollision, ctrl ) {}
}
