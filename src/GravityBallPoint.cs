/*
 * Uses its BoxCollider2D's rectangle as a spawn area. In play mode, at random intervals, it spawns
 * a random number of gravity-ball bullets at random points in it, but only while the current scene
 * part has this object's scene-owner name. Points within 10 units of the hero are pushed away.
 * Each bullet gets an effectively endless EffectData life span and a DelayToRemoveGravityBall that
 * ends it after _lifeSec. In edit mode it only renames the object.
 */
using UnityEngine;

[AddComponentMenu("工具/重力球出現範圍物件")]
[ExecuteInEditMode, RequireComponent(typeof(BoxCollider2D))]
public class GravityBallPoint : CacheGobjTranComponent
{


    /// <summary>
    /// The squared value lets distance checks skip a square root.
    /// </summary>
    private const float _MinHeroDis = 10;
    private static readonly float _MinHeroDis_Sqr = _MinHeroDis * _MinHeroDis;

    private GameObject _tmpObj;
    [SerializeField, Tooltip("產生時間間隔")]
    private FloatRangeVal _bornSpaceSec = new FloatRangeVal(3, 5);
    [SerializeField, Tooltip("產生數量")]
    private IntRangeVal _bornCount = new IntRangeVal(1, 2);
    [SerializeField, Tooltip("幾秒鐘消失")]
    private float _lifeSec = 3;

    private BoxCollider2D _collider;

    private Rect _bornArea;

    private float _nextBornTime;

    private Transform _sceneRoot;

    void Awake()
    {
        if (Application.isPlaying)
        {
            // The collider is disabled because only its bounds are used, as _bornArea.
            _collider = GetComponent<BoxCollider2D>();
            _collider.enabled = false;
            _collider.isTrigger = true;

            _bornArea = ColliderUtility.GetColliderRect(_collider);
            _sceneRoot = MapUtility.GetSceneOwner(CacheTransform);

            // Child object passed to SetData as the bullets' owner.
            _tmpObj = new GameObject();
            _tmpObj.transform.parent = CacheTransform;
        }
        else
        {
            name = typeof(GravityBallPoint).Name;
        }
    }

    void OnEnable()
    {
        if (Application.isPlaying)
        {
            // The first spawn waits a random interval from the moment of enabling.
            _nextBornTime = Time.time + _bornSpaceSec.randomVal();
        }
    }

    static readonly Quaternion _ZeroRotation = Quaternion.Euler(0, 0, 0);
    void Update()
    {
        if (!Application.isPlaying) return;
        if (MapUtility.GetNowScenePartGo() == null) return;

        if (_sceneRoot != null && MapUtility.GetNowScenePartGo().name != _sceneRoot.name) return;//存在的場景不是在同一個就不產生

        if (Time.time >= _nextBornTime)
        {
            _nextBornTime = Time.time + _bornSpaceSec.randomVal();

            Vector3? heroPos = null;
            if (MapUtility.HeroCtrlTrans != null)
            {
                heroPos = MapUtility.HeroCtrlTrans.position;
            }

            //產生出來的
            var tmpProdCount = _bornCount.randomVal();

            for (int i = 0; i < tmpProdCount; i++)
            {
                Vector3 newPos = new Vector3(
                UnityEngine.Random.Range(_bornArea.xMin, _bornArea.xMax),
                UnityEngine.Random.Range(_bornArea.yMin, _bornArea.yMax), 0);

                //不要跟玩家重疊
                if (heroPos != null)
                {
                    // Too close to the hero: try 10 units above, then right, then left, then
                    // below, taking the first that stays inside the area. If none fits, the point
                    // is left as it is. Example: hero (0,0), yMax 20 gives y = 10.
                    if ((newPos - heroPos.Value).sqrMagnitude <= _MinHeroDis_Sqr)
                    {
                        if (heroPos.Value.y + _MinHeroDis <= _bornArea.yMax)
                        {
                            newPos.y = heroPos.Value.y + _MinHeroDis;
                        }
                        else if (heroPos.Value.x + _MinHeroDis <= _bornArea.xMax)
                        {
                            newPos.x = heroPos.Value.x + _MinHeroDis;
                        }
                        else if (heroPos.Value.x - _MinHeroDis >= _bornArea.xMin)
                        {
                            newPos.x = heroPos.Value.x - _MinHeroDis;
                        }
                        else if (heroPos.Value.y - _MinHeroDis >= _bornArea.yMin)
                        {
                            newPos.y = heroPos.Value.y - _MinHeroDis;
                        }
                    }
                }

                var obj = ResourceManager.CreateEffectFxGo("BB005_FXE211-B");
                var ctrl = obj.GetComponent<BaseBulletControl>();

                BaseBattleSkillData.SettingBullet(true, ctrl, newPos, _ZeroRotation, _sceneRoot);

                // Any failure disables the whole spawner, not just this bullet.
                if (ctrl == null)
                {
                    Debug.LogError("建立子彈失敗！", this);
                    enabled = false;
                    Destroy(obj);
                }
                else if (ctrl.effectData == null)
                {
                    Debug.LogError("子彈需要 EffectData !", this);
                    enabled = false;
                    Destroy(obj);
                }
                else
                {
                    //不要
                    ctrl.effectData.m_fLifeSpan = float.MaxValue;

                    // Registers the bullet as a monster attack with the fixed skill collider data
                    // it passes in.
                    ctrl.SetData(_tmpObj, GetMonsterSkillColliderDataUtility.GetSkillColliderData(211399, 3208), 3208, HitCollider.AttackerEnum.Monster, true);
                    // Removal happens through the added component, since the life span was set to
                    // float.MaxValue.
                    ctrl.CacheGameObject.AddComponent<DelayToRemoveGravityBall>().init(ctrl.effectData, _lifeSec);
                }
            }
        }
    }
}


/// <summary>
/// Counts _lifeSec down each frame and calls DestroyBullet once when it reaches 0, then disables
/// itself. A starting value of 0 or less means it never removes the bullet.
/// </summary>
public class DelayToRemoveGravityBall : CacheGobjTranComponent
{
    EffectData _ctrl;
    float _lifeSec;

    public void init(EffectData ctrl, float delaySec)
    {
        _ctrl = ctrl;
        _lifeSec = delaySec;
    }

    void Update()
    {
        if (_lifeSec <= 0) return;//Inf

        _lifeSec -= Time.deltaTime;

        if (_lifeSec <= 0)
        {
            _ctrl.DestroyBullet();
            enabled = false;
        }
    }
}
