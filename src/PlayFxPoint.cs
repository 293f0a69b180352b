/*
 * Spawns copies of each configured effect prefab at its points when a collider stays inside this
 * object's trigger, with timing rules deciding when that can happen. Start makes every attached 2D
 * collider a trigger and switches them all off. FixedUpdate switches them back on once the first
 * delay has passed, or once the spacing delay since the last play has passed. OnTriggerStay2D then
 * calls playFx, which switches them off again, so each open window plays at most once. With first
 * delay 2, spacing 1 and count 3, plays can start 2 s after Start, come at least 1 s apart, and
 * the component disables itself after the third.
 */
using UnityEngine;
using UnityEngine.Serialization;

/// <summary>在所在位置播放特效，可用來指定UE編輯器上的特效播放範圍。</summary>
[RequireComponent(typeof(BoxCollider2D))]
[AddComponentMenu("工具/播放特效範圍物件"), ExecuteInEditMode]
public class PlayFxPoint : CacheGobjTranComponent
{
    /// <summary>觸發方式</summary>
    public enum TriggerTypeEnum
    {
        WhenHeroTouch = 0x1,
    }

    [SerializeField, Tooltip("觸發方式")]
    private TriggerTypeEnum _triggerType = TriggerTypeEnum.WhenHeroTouch;
    [SerializeField, Tooltip("播放次數，0 為無限次")]
    private int _playCount;
    [SerializeField, Tooltip("第一次播放特效間隔秒數")]
    private float _firstDelaySec;
    [SerializeField, Tooltip("兩次特效中間撥放間隔秒數")]
    private float _spaceDelaySec = 1;
    [SerializeField, Tooltip("設定所有產生點的特效物件")]
    private EffectData _setAllEffectPrefab;
    [SerializeField, Tooltip("更換所有產生點顏色")]
    private bool _resetAllPointColor;
    [SerializeField, Tooltip("特效產生位置")]
    private PlayFx_ThrowPointInfo[] _playEffectPoints;
    /// <summary>所有角色傷害區域</summary>
    private Collider2D[] _colliders;
    /// <summary>開始時間</summary>
    private float _startTime;
    /// <summary>已播放次數</summary>
    private int _playedCount;
    /// <summary>上次播放特效時間</summary>
    private float _lastPlayTime = float.MinValue;
    /// <summary>場景擁有者</summary>
    private Transform _sceneOwner;

    private void Start()
    {
        // 編輯器模式中給立即名稱
        if (!Application.isPlaying)
        {
            // In edit mode Start only renames the object, so _colliders stays unset; the other
            // callbacks return early outside play mode for that reason.
            name = typeof(PlayFxPoint).Name;
            return;
        }

        if (_playEffectPoints.Length == 0)
        {
            CacheGameObject.SetActive(false);
            return;
        }

        _sceneOwner = MapUtility.GetSceneOwner(CacheTransform);
        _startTime = Time.time;
        _colliders = GetComponents<Collider2D>();
        for (int i = 0; i < _colliders.Length; ++i)
        {
            _colliders[i].isTrigger = true;
        }
        // The colliders stay off until FixedUpdate sees the first delay elapse.
        setColliderEnable(false);

        if (_triggerType == TriggerTypeEnum.WhenHeroTouch)
        {
            CacheGameObject.layer = 19;
        }
    }

    /// <summary>播放特效</summary>
    private void playFx()
    {
        if (!Application.isPlaying)
        {
            return;
        }

        _playedCount++;
        _lastPlayTime = Time.time;
        // Closing the colliders here makes the stay callback fire once per open window instead of
        // on every physics step.
        setColliderEnable(false);

        for (int i = 0; i < _playEffectPoints.Length; ++i)
        {
            PlayFx_ThrowPointInfo info = _playEffectPoints[i];
            if (info == null)
                continue;

            var fx = Instantiate<EffectData>(info.effectPrefab);
            // Clones are parented to the scene owner rather than to this object, so they do not
            // move with it.
            fx.CacheTransform.parent = _sceneOwner;
            fx.CacheTransform.position = info.getPosition(CacheTransform);
            fx.CacheTransform.localScale = new Vector3(info.scale, info.scale, 1);
        }
    }

    /// <summary>設定所有角色傷害區域開關</summary>
    /// <param name="enabled"></param>
    private void setColliderEnable(bool enabled)
    {
        for (int i = 0; i < _colliders.Length; ++i)
        {
            _colliders[i].enabled = enabled;
        }
    }

    private void FixedUpdate()
    {
        if (!Application.isPlaying)
        {
            return;
        }

        // A count of zero never ends. Once the limit is reached the colliders remain off, because
        // playFx closed them and this method no longer runs.
        if (_playCount > 0 && _playedCount >= _playCount)
        {
            enabled = false;
            return;
        }

        if (_playedCount == 0)
        {
            if (Time.time - _startTime >= _firstDelaySec)
            {
                setColliderEnable(true);
            }
        }
        else if (Time.time - _lastPlayTime >= _spaceDelaySec)
        {
            setColliderEnable(true);
        }
    }

    private void OnTriggerStay2D(Collider2D other)
    {
        if (!Application.isPlaying)
        {
            return;
        }

        if (_triggerType == TriggerTypeEnum.WhenHeroTouch)
        {
            playFx();
        }
    }
}
