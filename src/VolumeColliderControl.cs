/*
 * Wraps the 2D colliders on one GameObject as a monster volume box tied to an owning map object,
 * and caches their center offset and range relative to that owner.
 */
using UnityEngine;

public class VolumeColliderControl : CacheGobjTranComponent
{

	public BaseMapObjControl ownerCtrl { get; private set; }

	public Collider2D[] colliders { get; private set; }

	#region 計算屬性

	private Vector2? _collidersCenterOffsetByOwner;

	/// <summary>
	/// Computed once and stored in the facing-right frame, then flipped on each read while the
	/// owner faces left. E.g. an offset of -0.5 measured while facing left is stored as 0.5 and
	/// read as 0.5 once the owner faces right.
	/// </summary>
	public Vector2 collidersCenterOffsetByOwner {
		get {
			Vector2 res;
			if (!_collidersCenterOffsetByOwner.HasValue) {
				res = ColliderUtility.GetCentersDistance (colliders);
				res.x += CacheTransform.position.x - ownerCtrl.CacheTransform.position.x;
				res.y += CacheTransform.position.y - ownerCtrl.CacheTransform.position.y;
				if (!ownerCtrl.faceRight) {
					res.x *= -1;
				}
				_collidersCenterOffsetByOwner = res;
			}
			else {
				res = _collidersCenterOffsetByOwner.Value;
			}
			if (!ownerCtrl.faceRight) {
				res.x *= -1;
			}
			return res;
		}
	}

	private Rect? _collidersRangeByOwner;

	/// <summary>
	/// Cached on first read and never recomputed, so later collider changes are not reflected.
	/// </summary>
	public Rect collidersRangeByOwner {
		get {
			if (!_collidersRangeByOwner.HasValue) {
				_collidersRangeByOwner = ColliderUtility.GetCollidersRange (colliders);
			}
			return _collidersRangeByOwner.Value;
		}
	}

	#endregion

	/// <summary>
	/// Returns null without a target, an owner or any Collider2D. Otherwise it turns every collider
	/// into a trigger, adds the component and tags the object MonsterBox.
	/// </summary>
	public static VolumeColliderControl Create (GameObject colliderGo, BaseMapObjControl ownerCtrl)
	{
		if (colliderGo == null || ownerCtrl == null) {
			return null;
		}
		Collider2D[] colliders = colliderGo.GetComponents<Collider2D> ();
		if (colliders == null || colliders.Length == 0) {
			return null;
		}
		for (int i = 0; i < colliders.Length; ++i) {
			colliders [i].isTrigger = true;
		}
		VolumeColliderControl vcc = colliderGo.AddComponent<VolumeColliderControl> ();
		vcc.ownerCtrl = ownerCtrl;
		vcc.colliders = colliders;
		vcc.CacheGameObject.tag = GameTagEnum.MonsterBox.ToString ();
		return vcc;
	}

}
