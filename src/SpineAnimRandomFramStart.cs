/*
 * Adds a random start offset to one chosen animation each time it becomes the current one. Update
 * polls until a SpineAnimationControl appears and then disables itself, so setup runs only once,
 * even when that control lacks the animation. If the animation exists, its length is cached and a
 * handler is attached to the control's animation-change event.
 */
using UnityEngine;

public class SpineAnimRandomFramStart : MonoBehaviour {
    [SerializeField]
    private AnimNameEnum _randomFrameAnimNameEnum;
    private string _randomFrameAnimName;
    private SpineAnimationControl _ctrl;
    private float _animSec;

    void Update() {
        if (_ctrl == null) {
            _ctrl = GetComponent<SpineAnimationControl>();
            if (_ctrl == null) {
                return;
            }

            this.enabled = false;

            _randomFrameAnimName = _randomFrameAnimNameEnum.ToString();
            if (!_ctrl.hadAnimationName(_randomFrameAnimNameEnum)) {
                return;
            }

            _animSec = _ctrl.GetAnimationSec(_randomFrameAnimName);

            _ctrl.onChangeAnimName += _ctrl_onChangeAnimName;
        }
    }

    void _ctrl_onChangeAnimName(SpineAnimationControl obj) {
        if (_ctrl.nowAnimName == _randomFrameAnimName) {
            // Random.Range with float bounds includes both ends, so the offset lies anywhere from
            // 0 to the animation's full length in seconds and is passed to addUpdateSec.
            float delaySec = Random.Range(0, _animSec);
            _ctrl.addUpdateSec(delaySec);
        }
    }
}
