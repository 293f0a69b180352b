/*
 * Same scheme as the monster-death remover, but it waits for the parent BaseMapObjControl and
 * reacts to onEndSkill. The end of any skill schedules destruction: immediately when there are no
 * particle systems, otherwise ten seconds after emission is stopped. A parent is looked for at
 * most once per second, and without one the component warns and removes itself.
 */
using UnityEngine;
using OBRERIX.CW;

[AddComponentMenu("工具/當怪物使用技能完刪除（使用此工具的物件要放在怪物下）")]
public class DestroyOnSkillEnd : MonoBehaviour {
    BaseMapObjControl _ctrl;
    ParticleSystem[] _particles;

    float _destroyTime = -1;
    float _checkTime = 0;

    void Update() {
        if (_ctrl == null && Time.time - _checkTime > 1f) {
            _checkTime = Time.time;
            _ctrl = gameObject.GetComponentInParent<BaseMapObjControl>();
            if (_ctrl == null) {
                Debug.LogWarning("不在怪物物件下！", gameObject);
                Destroy(this);
                return;
            } else {
                _particles = GetComponentsInChildren<ParticleSystem>(true);
                _ctrl.onEndSkill += _ctrl_onEndSkill;
            }
        }
        if (_destroyTime != -1 && Time.time >= _destroyTime) {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// The skill argument is ignored. A second skill end before destruction pushes the ten-second
    /// deadline forward again.
    /// </summary>
    void _ctrl_onEndSkill(BaseBattleSkillData skill) {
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
    /// Unsubscribing stops the controller from calling back into a destroyed component.
    /// </summary>
    void OnDestroy() {
        if (_ctrl != null) {
            _ctrl.onEndSkill -= _ctrl_onEndSkill;
        }
    }
}
