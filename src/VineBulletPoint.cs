/*
 * Launches a vine or tornado bullet effect at random intervals, but only while its own scene part
 * is current. Each bullet travels horizontally across _width on either side of this object and is
 * removed when it reaches the far end or stops. Awake fills in default monster and skill IDs once
 * per serialized instance, based on the bullet type, and in edit mode also renames the object.
 * Update picks a direction, creates the effect, configures it with the skill collider data for
 * _monsterID and _skillID, and attaches CheckToDestroyVine. A missing bullet component or
 * EffectData logs an error, destroys the effect and disables the spawner.
 */
using OBRERIX.CW;
using UnityEngine;

/// <summary>
/// 這支 script 是放在地圖中使用，顯示藤蔓點狀隨機出現的範圍。
/// (藤蔓目前只做生成，因為他是玩家施法後，刪除模式是範圍鎖定)
/// </summary>
[AddComponentMenu("工具/藤蔓出現範圍物件")]
[ExecuteInEditMode]
public class VineBulletPoint : CacheGobjTranComponent
{
    public enum BulletTypeEnum
    {
        Vine = 1,
        Tornado
    }



    public enum BornTypeEnum
    {
        ToRight = 1,
        ToLeft,
        TwoWay
    }



    [SerializeField]
    [HideInInspector]
    private bool _hadSetDefaultMonsterIdAndSkillId = false;

    [SerializeField]
    private VineBulletPoint.BulletTypeEnum _bulletType = BulletTypeEnum.Vine;

    [SerializeField]
    private VineBulletPoint.BornTypeEnum _bornType = BornTypeEnum.ToRight;

    [SerializeField]
    private int _monsterID;

    [SerializeField]
    private int _skillID;

    /// <summary>
    /// Half the travel span: the start and end points sit _width on either side of this object.
    /// </summary>
    [SerializeField]
    private float _width = 5f;

    [SerializeField]
    private FloatRangeVal _bornSpaceSec = new FloatRangeVal(1, 2);


    GameObject _tmpObj;

    Transform _sceneRoot;

    static readonly Quaternion _ZeroRotation = Quaternion.Euler(0, 0, 0);

    private float _nextBornTime;
    /// <summary>
    /// Kept between spawns so TwoWay can alternate.
    /// </summary>
    bool _toRight;


    Vector3 _tThisPos, _tStrPos, _tEndPos;


    void Awake()
    {
        if (Application.isPlaying)
        {
            // The position is captured once, so later movement of this object is not followed.
            _tThisPos = CacheTransform.position;
            _sceneRoot = MapUtility.GetSceneOwner(CacheTransform);
            // Creates an empty child object that is passed as the first argument of each bullet's
            // SetData.
            _tmpObj = new GameObject();
            _tmpObj.transform.parent = CacheTransform;
        }
        else
        {
            this.name = typeof(VineBulletPoint).Name;
        }


        if (!_hadSetDefaultMonsterIdAndSkillId)
        {
            _hadSetDefaultMonsterIdAndSkillId = true;

            // The defaults depend on _bulletType at that first Awake. Changing the type later
            // leaves the IDs unchanged.
            if (this._bulletType == BulletTypeEnum.Tornado)
            {
                _monsterID = 421399;
                _skillID = 3707;
            }
            else if (this._bulletType == BulletTypeEnum.Vine)
            {
                _monsterID = 122399;
                _skillID = 3155;
            }
            else
            {
                Debug.LogError("例外的子彈類型，無法設定預設值：" + this._bulletType, this);
            }

        }

    }


    void OnEnable()
    {
        if (Application.isPlaying)
        {
            _nextBornTime = Time.time + _bornSpaceSec.randomVal();
        }
    }


    void Update()
    {
        // The timer is checked first, so scene lookups happen only when a spawn is due.
        if (!Application.isPlaying || Time.time < _nextBornTime)
        {
            return;
        }

        if (MapUtility.GetNowScenePartGo() == null)
        {
            return;
        }

        if (_sceneRoot != null)
        {
            if (MapUtility.GetNowScenePartGo().name != _sceneRoot.name)
            {
                return;
            }
        }

        // The next spawn is scheduled before the bullet is created, so a failed creation does not
        // retry every frame.
        _nextBornTime = Time.time + _bornSpaceSec.randomVal();

        if (_bornType == BornTypeEnum.ToRight)
        {
            _toRight = true;
        }
        else if (_bornType == BornTypeEnum.ToLeft)
        {
            _toRight = false;
        }
        else if (_bornType == BornTypeEnum.TwoWay)
        {
            // TwoWay flips the direction on each spawn, and since _toRight starts false, the first
            // bullet goes right.
            _toRight = !_toRight;
        }
        else
        {
            Debug.LogError("例外設定！" + this._bornType);
        }

        if (_toRight)
        {
            // At x 10 with _width 5, a rightward bullet starts at 5 and ends at 15.
            _tStrPos.Set(_tThisPos.x - _width, _tThisPos.y, 0);
            _tEndPos.Set(_tThisPos.x + _width, _tThisPos.y, 0);
        }
        else
        {
            _tStrPos.Set(_tThisPos.x + _width, _tThisPos.y, 0);
            _tEndPos.Set(_tThisPos.x - _width, _tThisPos.y, 0);
        }


        GameObject tBulletGO = null;
        if (_bulletType == BulletTypeEnum.Vine)
        {
            tBulletGO = ResourceManager.CreateEffectFxGo("BB004_FXE202-B");
        }
        else if (_bulletType == BulletTypeEnum.Tornado)
        {
            tBulletGO = ResourceManager.CreateEffectFxGo("BB015_FXE201-C");
        }
        else
        {
            Debug.LogError("例外的子彈類型：" + _bulletType);
            return;
        }

        if (tBulletGO == null)
        {
            return;
        }

        BaseBulletControl tBullet = tBulletGO.GetComponent<BaseBulletControl>();
        // The first argument is true when the bullet moves right.
        BaseBattleSkillData.SettingBullet(_tStrPos.x < _tEndPos.x, tBullet, _tStrPos, _ZeroRotation, _sceneRoot);

        if (tBullet == null)
        {
            Debug.LogError("建立子彈失敗！", this);
            this.enabled = false;
            Destroy(tBulletGO);
            return;
        }


        if (tBullet.effectData == null)
        {
            Debug.LogError("子彈需要 EffectData !", this);
            this.enabled = false;
            Destroy(tBulletGO);
            return;
        }


        // The lifespan is pushed to float.MaxValue, leaving removal to CheckToDestroyVine.
        tBullet.effectData.m_fLifeSpan = float.MaxValue;
        tBullet.SetData(_tmpObj, GetMonsterSkillColliderDataUtility.GetSkillColliderData(_monsterID, this._skillID), this._skillID, HitCollider.AttackerEnum.Monster, _tStrPos.x < _tEndPos.x);
        // toLeft is true when the start point lies to the right of the end point.
        tBullet.CacheGameObject.AddComponent<CheckToDestroyVine>().init(tBullet.effectData,_tEndPos.x, _tStrPos.x > _tEndPos.x);
        
        if (tBullet is BulletControl)
        {
            var tBulletCtrl = tBullet as BulletControl;
            // Halves the speed of BulletControl bullets.
            tBulletCtrl.setVelocity(tBulletCtrl.velocity * 0.5f);
        }
    }
}

/// <summary>
/// Ends a bullet when it passes targetX in its direction of travel or when its Rigidbody2D has
/// exactly zero velocity on both axes.
/// </summary>
public class CheckToDestroyVine : CacheGobjTranComponent
{

    Rigidbody2D _rigidbody;
    EffectData _bulletEffect;
    float _targetX;
    bool _toLeft;

    public CheckToDestroyVine() { }
    public void init(EffectData bulletEffect, float targetX, bool toLeft)
    {
        _bulletEffect = bulletEffect;
        // The Rigidbody2D is read from the EffectData's object. Without one, only the position
        // check applies.
        _rigidbody = bulletEffect.GetComponent<Rigidbody2D>();
        _targetX = targetX;
        _toLeft = toLeft;
    }

    void Update()
    {
        if (_toLeft)
        {
            // The comparisons include equality, so reaching targetX exactly also ends the bullet.
            if (CacheTransform.position.x <= _targetX)
            {
                _bulletEffect.DestroyBullet();
                this.enabled = false;
            }
        }
        else
        {
            if (CacheTransform.position.x >= _targetX)
            {
                _bulletEffect.DestroyBullet();
                this.enabled = false;
            }
        }

        if (_rigidbody != null)
        {
            if (_rigidbody.velocity.x == 0)
            {
                if (_rigidbody.velocity.y == 0)
                {
                    _bulletEffect.DestroyBullet();
                    this.enabled = false;
                }
            }
        }
    }
}
