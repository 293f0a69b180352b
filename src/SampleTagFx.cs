/*
 * Edge marker that follows any transform and destroys itself once that transform is gone; this is
 * checked before the base update reads _targetPos.
 */
using System;
using UnityEngine;

public class SampleTagFx : BaseTagFx
{
    Transform _target;
    protected override Vector3 _targetPos { get { return _target.position; } }

    public SampleTagFx()
    {
    }

    public bool init(Transform target, Action<BaseTagFx> onDestroyFunc)
    {
        if (target == null) { return false; }

        _target = target;

        return base.init(onDestroyFunc);
    }


    protected override void FixedUpdate()
    {
        if (_target == null)
        {
            GameObject.Destroy(CacheGameObject);
            return;
        }

        base.FixedUpdate();
    }
}
