/*
 * Wraps a wall GameObject and caches two things from it. It fetches its BoxCollider2D on first
 * use. It also keeps a collider rectangle that is recomputed only when the transform's position
 * differs from the position recorded at the last computation.
 */
using UnityEngine;

/// <summary>戰鬥牆資料結構</summary>
public class FightingWallData
{
	BoxCollider2D _collider;
    /// <summary>建立時位置，用來驗證是否有更新 colliderRect</summary>
    Vector3 _posOnCreateRect;
    /// <summary>
    /// Null until colliderRect is first read, so the getter can tell "never computed" apart from a
    /// real rectangle.
    /// </summary>
    Rect? _colliderRect;

	public GameObject wallGo { get; private set; }
	public Transform wallTrans { get; private set; }


	public FightingWallData (GameObject wallGo)
	{
		this.wallGo = wallGo;
		this.wallTrans = wallGo.transform;
	}

	/// <summary>活著</summary>
	public bool isEnabled
	{
		get {
			if (!wallGo.activeInHierarchy) {
				return false;
			}
            if (collider == null) {
                return false;
            }
            if (!collider.enabled) {
                return false;
            }
			return true;
		}
	}

	/// <summary>碰撞器</summary>
	public BoxCollider2D collider {
		get {
			if (_collider == null) {
				_collider = wallGo.GetComponent<BoxCollider2D>();
			}
			return _collider;
		}
	}

    /// <summary>更新 Transform position 時，及時的取得碰撞大小</summary>
    public Rect colliderRect
    {
        get {
            // Only position is compared, so a rotation or scale change on its own keeps returning
            // the previously computed rectangle.
            if (_colliderRect == null || wallTrans.position != _posOnCreateRect) {
                _colliderRect = ColliderUtility.GetColliderRect(collider);//以碰撞器取得方框
                _posOnCreateRect = wallTrans.position;
            }
            return _colliderRect.Value;
        }
    }

}
