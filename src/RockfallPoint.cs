/*
 * While a collider is inside its box trigger, spawns falling rock objects along the box's top edge
 * at random intervals. Start checks the prefab and collider and caches the box rectangle. Update
 * counts a delay down every frame. When the delay has run out and something is inside, it picks a
 * new delay, can shake the camera, and spawns a random number of rocks. Each rock gets an
 * AutoDestroyTimer, so it is removed after _destroySec seconds.
 */
using UnityEngine;
using OBRERIX.CW;

/// <summary>落石出現範圍，在所在位置範圍內隨機產生落石，並設定落石活動區域。可用來指定UE編輯器上的落石出現範圍。</summary>
[RequireComponent(typeof(BoxCollider2D))]
[AddComponentMenu("工具/落石出現範圍物件"), ExecuteInEditMode]
public class RockfallPoint : CacheGobjTranComponent
{
    [SerializeField, Tooltip("互動物件ID")]
    private int _interactiveID = 322379;
    [SerializeField]
    private InteractiveControl _rockfallPrefab;
    [SerializeField]
    private float _destroySec = 10;
    /// <summary>
    /// Ranges sampled with randomVal at each drop: how many rocks to spawn, and how many seconds
    /// until the next drop.
    /// </summary>
    [SerializeField]
    private IntRangeVal _createCount = new IntRangeVal(1, 1);
    [SerializeField]
    private FloatRangeVal _playSpaceSec = new FloatRangeVal(0.3f, 1);
    [SerializeField]
    private float _shakeCameraSec = 1;
    [SerializeField]
    private float _shakeCameraPower = 0.3f;

    private const string _RockfallInteractiveName = "IA-067";

    private Transform _sceneOwner;
    private BoxCollider2D _collider;
    private Rect _colliderRect;
    /// <summary>
    /// Set by any collider entering and cleared by any collider leaving, with no tag check.
    /// </summary>
    private bool _heroEnter;
    private float _delayToPlaySec;

    private void Start()
    {
        // 編輯器模式中給立即名稱
        if (!Application.isPlaying)
        {
            name = typeof(RockfallPoint).Name;
            return;
        }

        if (_rockfallPrefab == null)
        {
            Debug.LogError("沒有落石互動物件 Prefab 參照", this);
            CacheGameObject.SetActive(false);
            return;
        }

        _collider = GetComponent<BoxCollider2D>();
        if (_collider == null)
        {
            Debug.LogError("沒有指定落石範圍", this);
            CacheGameObject.SetActive(false);
            return;
        }

        _sceneOwner = MapUtility.GetSceneOwner(CacheTransform);
        _collider.isTrigger = true;
        _colliderRect = ColliderUtility.GetColliderRect(_collider);
        CacheGameObject.layer = 19;
    }

    void Update()
    {
        if (!Application.isPlaying)
            return;

        // The countdown runs even while nothing is inside, so the first drop after an entry
        // happens on the next frame.
        _delayToPlaySec -= Time.deltaTime;
        if (_heroEnter && _delayToPlaySec <= 0)
        {
            // The next drop waits a fresh random span, by default between 0.3 and 1 second.
            _delayToPlaySec = _playSpaceSec.randomVal();

            if (Application.isEditor)
            {
                // In the editor the rectangle is read again, so moving or resizing the box during
                // play takes effect.
                _colliderRect = ColliderUtility.GetColliderRect(_collider);
            }

            if (GameCameraFollow.Inst != null && _shakeCameraSec > 0 && _shakeCameraPower > 0)
            {
                GameCameraFollow.Inst.playShakeFx(_shakeCameraSec, _shakeCameraPower);
            }

            int createCount = _createCount.randomVal();
            // Reused for every rock; Set overwrites all three components.
            var pos = Vector3.zero;
            for (int i = 0; i < createCount; ++i)
            {
                InteractiveControl rockfall = Instantiate<InteractiveControl>(_rockfallPrefab);
                rockfall.CacheGameObject.AddComponent<AutoDestroyTimer>().init(_destroySec);
                rockfall.InitDataAtAwake(_interactiveID, 0, null, HitCollider.AttackerEnum.Hero);
                rockfall.startup(false);
                rockfall.CacheTransform.parent = _sceneOwner;
                // With xMin -2, xMax 3 and yMax 5, a rock starts at an x between -2 and 3, with y
                // at 5.
                pos.Set(UnityEngine.Random.Range(_colliderRect.xMin, _colliderRect.xMax), _colliderRect.yMax, 0);
                rockfall.setPosition(pos, true);
                rockfall.ExecuteInteractive(null);
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        _heroEnter = true;
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        _heroEnter = false;
    }
}

/// <summary>倒數物件計時器</summary>
public class AutoDestroyTimer : CacheGobjTranComponent
{
    /// <summary>
    /// If init is never called this stays at zero, and the object is destroyed on the first physics
    /// step.
    /// </summary>
    private float _destroySec;

    public void init(float sec)
    {
        _destroySec = sec;
    }

    void FixedUpdate()
    {
        _destroySec -= Time.deltaTime;
        if (_destroySec <= 0)
        {
            // Disabling first stops further countdown calls before the object is actually removed.
            enabled = false;
            Destroy(CacheGameObject);
        }
    }
}
