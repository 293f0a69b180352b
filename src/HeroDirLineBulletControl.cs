/*
 * At init, fixes a velocity pointing from the bullet to where the hero is then, scaled to
 * _velocity with z cleared, and moves along it every frame. If there is no hero at init, the
 * velocity stays zero and the bullet does not move.
 */
using UnityEngine;
using OBRERIX.CW;


public class HeroDirLineBulletControl : BaseBulletControl {
    [SerializeField]
    float _velocity;

    Vector3 _velocityXY;

    protected override void _onInited() {
        base._onInited();
        if (MapUtility.HeroCtrlTrans != null) {
            _velocityXY = (MapUtility.HeroCtrlTrans.position - CacheTransform.position).normalized * _velocity;
            _velocityXY.z = 0;
        }
    }

    protected override void _onUpdate() {
        base._onUpdate();
        CacheTransform.position += _velocityXY * Time.deltaTime;
    }
}
