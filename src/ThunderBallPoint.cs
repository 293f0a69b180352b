/*
 * Spawns monsters of _thunderMonsterID at random points inside this object's BoxCollider2D area at
 * random intervals, but only while its own scene part is the current one. Each spawned monster
 * gets a DelayToUseBlowUpSkille timer, which counts down _blowUpSec per frame and then gives the
 * monster a use-skill motion built from its skill data at index 0, once, before disabling itself.
 * The collider only marks the area: in play mode Awake disables it and stores its rect. In edit
 * mode the component only renames its object.
 */
using OBRERIX.CW;
using UnityEngine;

/// <summary>
/// 這支 script 是放在地圖中使用，顯示定點雷球會掉落的範圍。
/// </summary>
[ExecuteInEditMode]
[AddComponentMenu("工具/定點雷球出現範圍物件")]
[RequireComponent(typeof(BoxCollider2D))]
public class ThunderBallPoint : CacheGobjTranComponent
{

    [TooltipAttribute("雷球怪物ID")]
    [SerializeField]
    private int _thunderMonsterID = 16;

    [SerializeField]
    private FloatRangeVal _bornSpaceSec = new FloatRangeVal(3, 5);

    [SerializeField]
    private IntRangeVal _bornCount = new IntRangeVal(1, 2);
    [SerializeField]
    private float _blowUpSec = 3f;



    BoxCollider2D _collider;

    Rect _bornArea;

    float _nextBornTime;

    Transform _sceneRoot;

    static float _CreateAtCameraAreaScale = 3f;


    void Awake()
    {

        if (Application.isPlaying)
        {
            _collider = GetComponent<BoxCollider2D>();
            _collider.enabled = false;
            _collider.isTrigger = true;
            // The rect is read only once, so moving the object later does not move the spawn area.
            _bornArea = ColliderUtility.GetColliderRect(_collider);
            _sceneRoot = MapUtility.GetSceneOwner(CacheTransform);
        }
        else
        {
            this.name = typeof(ThunderBallPoint).Name;
        }
    }


    void OnEnable()
    {
        if (Application.isPlaying)
        {
            // Each enable rolls a new first delay, 3 to 5 seconds with the defaults.
            _nextBornTime = Time.time + _bornSpaceSec.randomVal();
        }
    }


    void Update()
    {

        if (!Application.isPlaying)
        {
            return;
        }

        var tNowPart = MapUtility.GetNowScenePartGo();

        if (tNowPart == null)
        {
            return;
        }

        // Scene parts are compared by name. Without a scene owner this check is skipped.
        if (_sceneRoot != null)
        {
            if (MapUtility.GetNowScenePartGo().name != _sceneRoot.name)
            {
                return;
            }
        }

        if (Time.time >= _nextBornTime)
        {
            // The next wave is scheduled before spawning, so a wave that spawns nothing still
            // waits a full interval.
            _nextBornTime = Time.time + _bornSpaceSec.randomVal();

            NewMonsterControl tNMC = null;

            // The count is rolled once per wave, 1 or 2 with the inclusive defaults.
            for (int tBornCount = _bornCount.randomVal(), i = 0; i < tBornCount; i++)
            {
                Vector3 tpos = new Vector3(UnityEngine.Random.Range(_bornArea.xMin, _bornArea.xMax)
                    , UnityEngine.Random.Range(_bornArea.yMin, _bornArea.yMax)
                    , 0
                );

                if (GameCameraFollow.Inst != null)
                {

                    if (_CreateAtCameraAreaScale > 0)
                    {
                        // A point for which the camera check returns true is skipped without a
                        // retry, so a wave can spawn fewer monsters than it rolled.
                        if (GameCameraFollow.Inst.limitPosAtCameraTakeArea(ref tpos, _CreateAtCameraAreaScale))
                        {
                            continue;
                        }
                    }

                }
                    tNMC = NewMonsterControl.GetPreCreateMonster(null,_thunderMonsterID,false);

                // With no monster available, the rest of the wave is abandoned.
                if (tNMC == null)
                {
                    break;
                }

                tNMC.CacheTransform.parent = MapUtility.GetMonsterContainTrans(true);
                tNMC.setPosition(tpos,true);
                tNMC.CacheGameObject.AddComponent<DelayToUseBlowUpSkille>().init(tNMC, _blowUpSec);
            }
        }
    }
}


public class DelayToUseBlowUpSkille : CacheGobjTranComponent
{
    NewMonsterControl _ctrl;
    float _blowUpSec;

    public DelayToUseBlowUpSkille() { }

    public void init(NewMonsterControl ctrl, float delaySec)
    {
        _ctrl = ctrl;
        _blowUpSec = delaySec;
    }

    void Update()
    {
        // A delay of zero or less, whether already used or given to init, does nothing, so the
        // skill fires at most once.
        if (_blowUpSec <= 0)
        {
            return;
        }

        _blowUpSec -= Time.deltaTime;

        if (_blowUpSec <= 0)
        {
            MapObjMotion_UseSkill tMotion = null;
            MapObjMotion_UseSkill.CreateMotion(_ctrl, out tMotion, new MapObjMotion_UseSkill.Data(_ctrl.getSkillData(0, true), null));
            _ctrl.initiativeMotion = tMotion;
            this.enabled = false;
        }
    }
}
