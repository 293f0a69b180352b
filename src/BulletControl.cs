/*
 * Drives a straight-line bullet through the velocity of a kinematic Rigidbody2D, mirrored on x
 * when the bullet faces left. It can also react to ground triggers by stopping, playing an effect,
 * or destroying itself. initFunc applies the first velocity, OnEnable restores it after
 * re-enabling, and setVelocity changes it while keeping the current horizontal direction.
 */
using UnityEngine;
using OBRERIX.CW;

public class BulletControl : BaseBulletControl {

    ColliderEventControl _colliderEventCtrl;

    /// <summary>
    /// 當先艙牆壁時做不做一些表演
    /// </summary>
    [SerializeField]
    bool _removeOnHitGround = false;
    [SerializeField]
    bool _stopWhenHitGround = false;
    [SerializeField]
    string _fxNameWhenHitGround;

    public Vector2 velocity;

    Rigidbody2D __rigidbody;
    /// <summary>
    /// Returns null while velocity is zero, so still bullets never get a body. Otherwise it reuses
    /// an existing Rigidbody2D or adds a kinematic one, and keeps it from then on.
    /// </summary>
    Rigidbody2D _rigidbody {
        get {
            if (__rigidbody == null) {
                if (velocity.x == 0 && velocity.y == 0) {
                    return null;
                }

                __rigidbody = GetComponent<Rigidbody2D>();
                if (__rigidbody == null) {
                    __rigidbody = CacheGameObject.AddComponent<Rigidbody2D>();
                    __rigidbody.isKinematic = true;
                }
            }
            return __rigidbody;
        }
    }

    bool _inited = false;
    Vector2 _tSetVelocity;

    /// <summary>
    /// The field keeps the raw value, but the body keeps its current horizontal sign. If the body
    /// moves right and the new x is -3, the body gets +3.
    /// </summary>
    public void setVelocity(Vector2 velocity) {
        this.velocity = velocity;
        if (_rigidbody == null) {
            return;
        }
        if (_rigidbody.velocity.x > 0 && velocity.x < 0) {
            velocity.x *= -1;
        } else if (_rigidbody.velocity.x < 0 && velocity.x > 0) {
            velocity.x *= -1;
        }
        _rigidbody.velocity = velocity;
    }

    protected override void _onAwake() {
        if (!Application.isPlaying) {
            return;
        }
        // Only when a ground reaction is configured does it replace the layer that the base Awake
        // set and start listening for ground triggers.
        if (_removeOnHitGround || _stopWhenHitGround || !string.IsNullOrEmpty(_fxNameWhenHitGround)) {
            CacheGameObject.layer = (int)LayerEnum.DEFAULT;
            _colliderEventCtrl = CacheGameObject.AddComponent<ColliderEventControl>();
            _colliderEventCtrl.onTriggerEnter_ground += _colliderEventCtrl_onTriggerEnter_ground;
        }
    }

    void _colliderEventCtrl_onTriggerEnter_ground(ColliderHitGameObjEvent obj) {
        if (!Application.isPlaying) {
            return;
        }
        if (_stopWhenHitGround) {
            velocity = Vector2.zero;
            _rigidbody.velocity = velocity;
        }
        if (!string.IsNullOrEmpty(_fxNameWhenHitGround)) {
            BaseMapObjControl.PlayFx(CacheTransform, MapUtility.GetSceneOwner(CacheTransform), _fxNameWhenHitGround, true, CacheTransform.position);
        }
        // Destroying comes after the effect, so the effect is placed at the bullet's last
        // position.
        if (_removeOnHitGround) {
            Destroy(CacheGameObject);
        }
    }

    /// <summary>
    /// Facing left negates x. For example, a velocity of (10, 2) becomes (-10, 2).
    /// </summary>
    protected override void _onInited() {
        if (!Application.isPlaying) {
            return;
        }
        _inited = true;
        if (_rigidbody != null) {
            _tSetVelocity = velocity;
            if (!faceRight) {
                _tSetVelocity.x *= -1;
            }
            _rigidbody.velocity = _tSetVelocity;
        }
    }

    /// <summary>
    /// _inited is false until initFunc runs, so the first enable does nothing. Later re-enables
    /// rebuild the mirrored velocity from the stored field.
    /// </summary>
    void OnEnable() {
        if (!Application.isPlaying) {
            return;
        }
        if (_inited && _rigidbody != null) {
            _tSetVelocity = velocity;
            if (!faceRight) {
                _tSetVelocity.x *= -1;
            }
            _rigidbody.velocity = _tSetVelocity;
        }
    }
}
