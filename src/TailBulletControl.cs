/*
 * Runs a three-step tail strike. init places the bullet above the view, on the chosen side of the
 * hero, aims it at a point near the hero and extends that line to an end point. Sting moves toward
 * the end, halving speed every frame once ground has been touched. Stop waits _stopSec. Leave
 * reverses the direction and speeds up, with no further step. A ground listener is added in Awake.
 */
using UnityEngine;

public class TailBulletControl : BaseBulletControl {

    enum Step {
        Sting,
        Stop,
        Leave,
    }

    [SerializeField]
    SpriteRenderer[] _tails;

    [SerializeField]
    float _speed;
    [SerializeField]
    float _stopSec;
    float _maxSpeed;

    Vector3 _strPos;
    Vector3 _endPos;
    Vector3 _offsetPos;
    Vector3 _nowPos;

    ColliderEventControl _colliderEventCtrl;

    bool _hitedGround = false;
    Step _step = Step.Sting;

    protected override void _onAwake() {
        if (!Application.isPlaying) {
            return;
        }

        CacheGameObject.layer = 0;

        _colliderEventCtrl = CacheGameObject.AddComponent<ColliderEventControl>();
        _colliderEventCtrl.onTriggerEnter_ground += _colliderEventCtrl_onTriggerEnter_ground;

    }

    /// <summary>
    /// init must run before the first update that moves the bullet. It resets the step to Sting,
    /// but not _stopSec or _hitedGround, which the update loop changes.
    /// </summary>
    public void init(bool fromRight, int tailOrder) {

        for (int i = 0; i < _tails.Length; i++) {
            _tails[i].sortingOrder = tailOrder;
        }

        _maxSpeed = _speed;

        Vector3 cameraPos = GameCameraFollow.Inst.CacheTransform.position;
        // Without a hero, the camera position is used instead.
        Vector3 heroPos = MapUtility.HeroCtrlTrans == null ? cameraPos : MapUtility.HeroCtrlTrans.position;

        float wide = GameCameraFollow.Inst.takeWidth * 0.5f;
        float height = GameCameraFollow.Inst.takeHeight * 0.5f;

        _strPos = Vector3.zero;

        if (fromRight) {
            _strPos.x = Random.Range(heroPos.x, heroPos.x + wide);
        } else {
            _strPos.x = Random.Range(heroPos.x - wide, heroPos.x);
        }
        // Starts half a view height above the higher of camera and hero. For example, camera y 0,
        // hero y 3 and takeHeight 20 give y 13.
        _strPos.y = Mathf.Max(cameraPos.y, heroPos.y) + height; ;

        CacheTransform.position = _strPos;
        _nowPos = _strPos;


        Vector3 endDir = heroPos;

        if (fromRight) {
            // Coming from the right, the aim point is shifted by -15 to 5 on x; coming from the
            // left, by -5 to 15.
            endDir.x += Random.Range(-15f, 5f);
        } else {
            endDir.x += Random.Range(-5f, 15f);
        }

        float a = Mathf.Atan2((endDir.y - _strPos.y), (endDir.x - _strPos.x));

        float angle = a * 57.29578f;


        CacheTransform.localRotation = Quaternion.Euler(0, 0, angle);

        // 平行四邊形
        _endPos.y = endDir.y - 5;
        // Continues the aim line down to 5 below the aim point. From (0, 10) aimed at (5, 5), a is
        // -45°, so cos/sin is -1, the end y is 0 and x = 0 - 10 × (-1) = 10.
        _endPos.x = (_strPos.x) - (_strPos.y - _endPos.y) * Mathf.Cos(a) / Mathf.Sin(a);

        _offsetPos = (_endPos - _strPos).normalized;

        _step = Step.Sting;
    }


    protected override void _onUpdate() {
        if (!Application.isPlaying) {
            return;
        }
        if (_step == Step.Sting) {

            // Halving every frame makes the speed fall fast. 40 goes below 0.001 after 16 frames,
            // which ends Sting.
            if (_hitedGround) {
                _speed *= 0.5f;
            }

            Vector3 offsetPos = _offsetPos * _speed * Time.deltaTime;
            _nowPos += offsetPos;

            // Each axis is clamped so the bullet never passes the end point. Reaching it exactly
            // ends the step.
            if (offsetPos.x > 0) {
                if (_nowPos.x > _endPos.x) {
                    _nowPos.x = _endPos.x;
                }
            } else {
                if (_nowPos.x < _endPos.x) {
                    _nowPos.x = _endPos.x;
                }
            }
            if (offsetPos.y > 0) {
                if (_nowPos.y > _endPos.y) {
                    _nowPos.y = _endPos.y;
                }
            } else {
                if (_nowPos.y < _endPos.y) {
                    _nowPos.y = _endPos.y;
                }
            }

            CacheTransform.position = _nowPos;

            if (_speed <= 0.001f || _nowPos == _endPos) {
                _step = Step.Stop;
            }

        } else if (_step == Step.Stop) {

            _stopSec -= Time.deltaTime;

            if (_stopSec <= 0) {
                _step = Step.Leave;
                // The direction is reversed and speed restarts at 0 for the way out.
                _offsetPos *= -1;
                _speed = 0;
            }

        } else if (_step == Step.Leave) {

            if (_speed < _maxSpeed) {
                // Speed rises by 5 per frame, not per second, so a maximum of 30 is reached after
                // 6 frames whatever the frame rate.
                _speed += 5;
                if (_speed >= _maxSpeed) {
                    _speed = _maxSpeed;
                }
            }

            _nowPos += _offsetPos * _speed * Time.deltaTime;

            CacheTransform.position = _nowPos;
        }
    }

    void _colliderEventCtrl_onTriggerEnter_ground(ColliderHitGameObjEvent obj) {
        if (!Application.isPlaying) {
            return;
        }
        _hitedGround = true;
    }



}
