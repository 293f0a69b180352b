/*
 * Acts as a role's attack hit box. Awake sets an unlimited active time, one damage hit and layer
 * 19, and init stores the owning role. SetEnable(true) loads the skill data (skillIndex is
 * 1-based) and adds a HitCollider on first use, then activates the object. FixedUpdate re-sends
 * SetData as a monster attack once per second, with facing taken from the role.
 */
using UnityEngine;

public class HitAtkCollider : ColliderData
{
    public int skillIndex = 1;

    BaseRoleControl _roleControl;

    BaseBattleSkillData _skillData;

    HitCollider _hitCollider;

    float _resetHitColliderTime;

    void Awake()
    {
        m_fActiveTime = float.MaxValue;
        m_iDamageTime = 1;
        m_fDamageAmount = 1;
        CacheGameObject.layer = 19;
    }

    public void init(BaseRoleControl roleControl)
    {
        _roleControl = roleControl;
    }

    public void SetEnable(bool enable)
    {
        if (enable)
        {
            // Without init or skill data, enabling returns early and leaves the object's active
            // state unchanged.
            if (_roleControl == null)
            {
                return;
            }

            if (_skillData == null)
            {
                _skillData = _roleControl.getSkillData(skillIndex - 1, true);
                if (_skillData == null)
                {
                    return;
                }
            }

            if (_hitCollider == null)
            {
                _hitCollider = CacheGameObject.AddComponent<HitCollider>();
            }

            CacheGameObject.SetActive(true);
            enabled = true;
        }
        else
        {
            // Deactivating stops FixedUpdate. On reactivation the refresh time has usually passed,
            // so SetData runs on the first step.
            CacheGameObject.SetActive(false);
        }
    }

    void FixedUpdate()
    {
        if (_hitCollider == null)
        {
            return;
        }


        if (Time.time >= _resetHitColliderTime)
        {
            // _resetHitColliderTime starts at 0, so the first FixedUpdate after the HitCollider is
            // added sends SetData at once.
            _resetHitColliderTime = Time.time + 1;
            //將(module)值設給SetData
            _hitCollider.SetData(this._hitCollider.gameObject, this, _skillData.skillData, HitCollider.AttackerEnum.Monster, !_roleControl.faceRight);
        }
    }
}
