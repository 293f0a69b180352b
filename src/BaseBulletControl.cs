/*
 * Base component for bullets that shoot out of a skill or object. In play mode Awake puts the
 * object on the bullet layer and tag and adds a HitCollider. SetData forwards hit data to that
 * HitCollider at once, or, when a start delay is set, parks it in a BulletSetDataPack that Update
 * hands over once the delay has run down. Update also removes the HitCollider once the EffectData
 * reports it is destroying. initFunc stores the facing and owner. Subclasses extend behaviour
 * through the _on* hooks, which the Unity messages here call, rather than through the messages
 * themselves.
 */
using UnityEngine;
using OBRERIX.CW;


/// <summary>
/// 基本子彈類型 (圓形或線型)
/// 線形子彈用 BulletControl
/// 圓形子彈用 FollowBulletControl
/// </summary>
[ExecuteInEditMode]
public abstract class BaseBulletControl : CacheGobjTranComponent {

    public class BulletSetDataPack {
        public GameObject goCollider;
        public ColliderData _ColliderData;
        public int iSkillID;
        public HitCollider.AttackerEnum iType;
        public bool bFace;

        public BulletSetDataPack(GameObject goCollider, ColliderData _ColliderData, int iSkillID, HitCollider.AttackerEnum iType, bool bFace) {
            this.goCollider = goCollider;
            this._ColliderData = _ColliderData;
            this.iSkillID = iSkillID;
            this.iType = iType;
            this.bFace = bFace;
        }
    }

    /// <summary>
    /// Holds the arguments of a SetData call made while the start delay is still running; it stays
    /// null if SetData is never called during the delay.
    /// </summary>
    BulletSetDataPack _bulletDataPack;

    /// <summary>
    /// A separate flag makes GetComponent run only once, even when no EffectData exists and the
    /// cached value is null.
    /// </summary>
    bool _hadGetEffectData = false;
    EffectData __effectData;
    public EffectData effectData {
        get {
            if (!_hadGetEffectData) {
                _hadGetEffectData = true;
                __effectData = GetComponent<EffectData>();
            }
            return __effectData;
        }
    }

	/// <summary>
	/// 子彈做不做掃描子彈打到目標刪除子彈
	/// </summary>
	[SerializeField]
	bool _removeOnHitTarget = false;

    public BaseMapObjControl ownerCtrl { get; private set; }

    public bool faceRight { get; private set; }

    public void initFunc(bool faceRight, BaseMapObjControl ctrl = null) {
        this.faceRight = faceRight;
        ownerCtrl = ctrl;
        _onInited();
    }

    protected virtual void _onInited() { }

    HitCollider _hitData;
    [SerializeField][Tooltip("延遲秒數後再啟動攻擊碰撞")]
    float _hitDataDelay;
    public void SetData(GameObject goCollider, ColliderData _ColliderData, SkillDataNode skillData, HitCollider.AttackerEnum iType, bool bFace) {
        SetData(goCollider, _ColliderData, skillData.ID, iType, bFace);
    }
    /// <summary>
    /// With a positive delay the data only waits here, and a later call replaces it. Otherwise
    /// _hitData must exist, and it is only added by Awake in play mode.
    /// </summary>
    public void SetData(GameObject goCollider, ColliderData _ColliderData, int iSkillID, HitCollider.AttackerEnum iType, bool bFace) {
        if (_hitDataDelay > 0) {
            _bulletDataPack = new BulletSetDataPack(goCollider, _ColliderData, iSkillID, iType, bFace);
        } else { 
            _hitData.SetData(goCollider, _ColliderData, iSkillID, iType, bFace);
        }
    }

    void Awake() {
		if (Application.isPlaying) {
			CacheGameObject.layer = (int)LayerEnum.BULLET;
			CacheGameObject.tag = GameTagEnum.Bullet.ToString();
			_hitData = CacheGameObject.AddComponent <HitCollider>();
		}
        _onAwake();
    }
    protected virtual void _onAwake() { }

    void Start() {
        _onStart();
    }
    protected virtual void _onStart() { }

    void Update() {
        // The delay counts down by frame time. For example, 0.5 s at 60 fps drops to zero or below
        // after about 30 frames, and the parked data is applied once. From then on the delay is no
        // longer positive, so this block and the delayed path of SetData are skipped.
        if (_hitData != null && _hitDataDelay > 0) {
            _hitDataDelay -= Time.deltaTime;
            if (_hitDataDelay <= 0 && _bulletDataPack != null) {
                _hitData.SetData(_bulletDataPack.goCollider, _bulletDataPack._ColliderData, _bulletDataPack.iSkillID, _bulletDataPack.iType, _bulletDataPack.bFace);
            }
        }

        // The field is nulled right after Destroy so the removal happens only once.
        if (effectData != null && effectData.destroying && _hitData != null) {
            Destroy(_hitData);
            _hitData = null;
        }

        _onUpdate();
    }
    protected virtual void _onUpdate() { }

    /// <summary>
    /// The object is destroyed only in play mode and only when the remove-on-hit flag is set.
    /// Otherwise a hit leaves the bullet in place.
    /// </summary>
    public void onHurtPlayer() {
		if (Application.isPlaying) {

			if (_removeOnHitTarget) {
				Destroy(CacheGameObject);
			}
		}
    }
}
