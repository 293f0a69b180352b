/*
 * Homing bullet. The starting heading is read from the z rotation, plus 180 when the bullet is
 * mirrored on x. Each frame the bullet turns toward the hero by at most _maxTurnAngle degrees per
 * second, in the shorter direction, and moves _velocity units per second along its heading. The
 * hero is the target only when there is no owner or the owner is a NewMonsterControl; otherwise
 * _target logs an error and returns null every frame, and the bullet does not move.
 */
using UnityEngine;
using OBRERIX.CW;


public class FollowBulletControl : BaseBulletControl {
    [SerializeField]
    float _velocity = 50;
    [SerializeField]
    float _maxTurnAngle = 200;

    float _nowAngle;

    bool _targetIsHero;
    Transform _target {
        get {
            if (_targetIsHero) {
                return MapUtility.HeroCtrlTrans;
            } else {
                Debug.LogError("非玩家目標尚未決定目標規則", this);
                return null;
            }
        }
    }

    protected override void _onInited() {
        if (!Application.isPlaying) {
            return;
        }
        _targetIsHero = ownerCtrl == null || ownerCtrl is NewMonsterControl;

        _nowAngle = CacheTransform.localRotation.eulerAngles.z;
        if (CacheTransform.localScale.x < 0) {
            _nowAngle += 180;
        }
    }

    protected override void _onUpdate() {
        if (!Application.isPlaying) {
            return;
        }
        if (_target == null) {
            return;
        }

        Vector3 targetPos = _target.position;
        Vector3 cacheTransPos = CacheTransform.position;

        // Converts radians to degrees and shifts negative results into 0 to 360.
        float angle = Mathf.Atan2((targetPos.y - cacheTransPos.y), (targetPos.x - cacheTransPos.x)) * 57.29578f;
        if (angle < 0) {
            angle += 360;
        }

        if (angle == _nowAngle) {
            //完成。不動。
        } else {
            //往左(逆時針時針)需要轉的角度
            float leftTurn = 360 - _nowAngle + angle;
            // Counter-clockwise distance. With heading 350 and target 10 it is 360 - 350 + 10 =
            // 20. The clockwise distance is 360 - 10 + 350 = 700, reduced to 340, so the heading
            // increases.
            if (leftTurn > 360) {
                leftTurn -= 360;
            }

            //往右(順時針時針)需要轉的角度
            float rightTurn = 360 - angle + _nowAngle;
            if (rightTurn > 360f) {
                rightTurn -= 360;
            }
            // The heading decreases (clockwise) only when the counter-clockwise turn is longer,
            // and it is wrapped back into 0 to 360 after the step.
            if (leftTurn > rightTurn) {
                _nowAngle -= _maxTurnAngle * Time.deltaTime;
                if (_nowAngle < 0) {
                    _nowAngle += 360;
                }
            } else {
                _nowAngle += _maxTurnAngle * Time.deltaTime;
                if (_nowAngle > 360) {
                    _nowAngle -= 360;
                }
            }


        }
        // Converts the heading to radians. The step length is speed times frame time, split into x
        // and y by cos and sin.
        float r = _nowAngle * 0.017453292F;
        float s = _velocity * Time.deltaTime;
        Vector3 offsetPos = new Vector3(Mathf.Cos(r) * s, Mathf.Sin(r) * s, 0f);

        CacheTransform.position += offsetPos;
    }
}
