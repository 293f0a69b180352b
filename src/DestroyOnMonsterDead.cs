/*
 * Removes its object some time after the monster above it dies. Update looks for a MonsterStatus
 * in the parents at most once per second until it finds one. If there is none, it warns and
 * removes only this component; if there is one, it subscribes to onDead. On death the object is
 * destroyed in the next Update when there are no particle systems. Otherwise emission is stopped
 * and destruction waits ten seconds, so live particles can fade.
 */
using UnityEngine;
using OBRERIX.CW;

[AddComponentMenu("工具/當怪物陣亡時刪除（使用此工具的物件要放在怪物下）")]
public class DestroyOnMonsterDead : MonoBehaviour {
    MonsterStatus _status;
    ParticleSystem[] _particles;

    float _destroyTime = -1;
    float _checkTime = 0;

    void Update() {
        // _checkTime starts at 0, so in a scene that has just started the first lookup waits until
        // game time passes one second.
        if (_status == null && Time.time - _checkTime > 1f) {
            _checkTime = Time.time;
            _status = gameObject.GetComponentInParent<MonsterStatus>();
            if (_status == null) {
                Debug.LogWarning("不在怪物物件下！", gameObject);
                Destroy(this);
                return;
            } else {
                _particles = GetComponentsInChildren<ParticleSystem>(true);
                _status.onDead += Status_onDead;
            }
        }
        // -1 means no destruction is scheduled yet.
        if (_destroyTime != -1 && Time.time >= _destroyTime) {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// 怪物陣亡處理
    /// </summary>
    void Status_onDead() {
        if (_particles == null || _particles.Length == 0) {
            _destroyTime = Time.time;
        } else {
            for (int i = 0; i < _particles.Length; i++) {
                _particles[i].enableEmission = false;
            }
            _destroyTime = Time.time + 10;
        }
    }
    /// <summary>
    /// Unsubscribing stops a living monster from calling back into a destroyed component.
    /// </summary>
    void OnDestroy() {
        if (_status != null) {
            _status.onDead -= Status_onDead;
        }
    }
}
