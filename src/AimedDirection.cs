/*
 * Turns an object about the z axis to face its recent direction of travel, using the average of
 * the unit steps between its last few distinct positions. Contact with colliders carrying the
 * configured tags disables the component, which stops the turning, and the component is enabled
 * again once every tracked collider has left.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AimedDirection : CacheGobjTranComponent {
    HashSet<Collider2D> _hitColliders;
    [SerializeField]
    GameTagEnum[] _hitTags;
    HashSet<string> _hitTagNames;

    // 偵測過去幾個frame的位置
    [SerializeField]
    int _withFrameCount = 2;
    [SerializeField]
    bool _disableOnColliderEnter = true;

    // 移動量記錄
    List<Vector3> _lastPoss = new List<Vector3>();
    // 為了計算方便，_withFrameCount_into1：1 就是 1 frame，0.1 就是 10 frame
    // 即是取得該角速度的單位為 1 frame（0.1f 則為 10 frame）
    float _withFrameCount_into1;

    void Start() {
        _withFrameCount_into1 = 1.0f / _withFrameCount;
        // Tag enums are turned into strings so they can be compared with Collider2D.tag.
        _hitTagNames = new HashSet<string>();
        for (int i = 0; i < _hitTags.Length; i++) {
            _hitTagNames.Add(_hitTags[i].ToString());
        }
    }

    void Update() {
        Vector3 pos = CacheTransform.position;
        // A position is added only when it differs from the last one, so standing still keeps the
        // previous heading.
        if (_lastPoss.Count <= 0 || _lastPoss[_lastPoss.Count - 1] != pos) {
            _lastPoss.Add(CacheTransform.position);
        }
        // The oldest position is dropped once the count passes _withFrameCount.
        if (_lastPoss.Count > _withFrameCount) {
            _lastPoss.RemoveAt(0);
        }

        // Averages step directions as unit vectors, then converts the result to degrees.
        float sum = 0;
        Vector2 dirSum = Vector2.zero;
        // Steps are normalized so that speed does not weight them; for example, (0,0),(1,0),(1,1)
        // gives (1,0)+(0,1) = (1,1), divided by 2 is (0.5,0.5), which becomes 45 degrees.
        for (int i = 1; i < _lastPoss.Count; i++) {
            dirSum += new Vector2(_lastPoss[i].x - _lastPoss[i - 1].x,
                _lastPoss[i].y - _lastPoss[i - 1].y).normalized;
        }
        // With two positions there is a single step and nothing to divide; with fewer, dirSum
        // stays zero and Atan2 gives 0 degrees.
        if (_lastPoss.Count > 2) {
            dirSum /= _lastPoss.Count - 1;
        }
        sum = Mathf.Atan2(dirSum.y, dirSum.x) * Mathf.Rad2Deg;
        CacheTransform.localRotation = Quaternion.Euler(0, 0, sum);
    }

    void OnCollisionEnter2D(Collision2D other) {
        onOtherEnter(other.collider);
    }
    void OnTriggerEnter2D(Collider2D other) {
        onOtherEnter(other);
    }
    /// <summary>
    /// Only colliders whose tag is listed are tracked; the first such contact disables the
    /// component.
    /// </summary>
    void onOtherEnter(Collider2D other) {
        if (!_disableOnColliderEnter)
            return;

        if (!_hitTagNames.Contains(other.tag))
            return;

        if (_hitColliders == null)
            _hitColliders = new HashSet<Collider2D>();
        _hitColliders.Add(other);

        enabled = false;
    }

    void OnCollisionExit2D(Collision2D other) {
        onOtherExit(other.collider);
    }
    void OnTriggerExit2D(Collider2D other) {
        onOtherExit(other);
    }
    /// <summary>
    /// Removing an untracked collider does nothing, but the component is enabled again whenever the
    /// set ends up empty.
    /// </summary>
    void onOtherExit(Collider2D other) {
        if (!_disableOnColliderEnter)
            return;

        if (_hitColliders == null)
            return;

        _hitColliders.Remove(other);

        if (_hitColliders.Count == 0)
            enabled = true;
    }
}
