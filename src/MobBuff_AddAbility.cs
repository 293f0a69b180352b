/*
 * Multiplies one monster stat for the buff's duration. It registers a factor under its own
 * instance in the owner's matching multiplier collection and removes that entry on destroy. The
 * data names the stat and the factor, and a new buff replaces an older one only for the same stat.
 */
using UnityEngine;

/// <summary>
/// 增減怪物能力
/// </summary>
public class MobBuff_AddAbility : BaseMobBuff<MobBuff_AddAbility, MobBuff_AddAbility.Data>
{
    /// <summary>
    /// Values start at 3, so Atk through CritRate are 3 to 7; m_iAddType exposes that number.
    /// </summary>
    public enum AbilityEnum
    {
        /// <summary>
        /// 物理攻擊
        /// </summary>
        Atk = 3,
        /// <summary>
        /// 魔法攻擊
        /// </summary>
        MAtk,
        /// <summary>
        /// 物理防禦
        /// </summary>
        Def,
        /// <summary>
        /// 魔法防禦
        /// </summary>
        MDef,
        /// <summary>
        /// 暴擊
        /// </summary>
        CritRate,
    }


    public class Data : BaseMobBuffData
    {
        public AbilityEnum abilityType;
        public float addVal;
        public Data(AbilityEnum abilityType, float addVal)
        {
            this.abilityType = abilityType;
            this.addVal = addVal;
        }
    }

    /// <summary>
    /// The owner's multiplier collection chosen in init; stays null when the ability has no match,
    /// which _onDestroy checks for.
    /// </summary>
    TotalValueData<object> _targetMulField;

    public override string desc
    {
        get { return this.data.abilityType.ToString() + " 能力增減：" + this.data.addVal; }
    }

    public override int m_iAddType
    {
        get { return (int)data.abilityType; }
    }

    protected override bool checkEquals(MobBuff_AddAbility buff)
    {
        if (buff.data.abilityType == this.data.abilityType)
            return true;
        return false;
    }
    /// <summary>
    /// Picks the collection from the ability type, then adds addVal keyed by this instance. Removal
    /// therefore takes out only this buff's entry, even though an older buff for the same stat is
    /// still registered while init runs.
    /// </summary>
    protected override bool init()
    {
        if (this.data.abilityType == AbilityEnum.Atk)
            _targetMulField = this.ownerStatus.m_AtkMulValData;
        else if (this.data.abilityType == AbilityEnum.MAtk)
            _targetMulField = this.ownerStatus.m_MAtkMulValData;
        else if (this.data.abilityType == AbilityEnum.Def)
            _targetMulField = this.ownerStatus.m_DefMulValData;
        else if (this.data.abilityType == AbilityEnum.MDef)
            _targetMulField = this.ownerStatus.m_MDefMulValData;
        else if (this.data.abilityType == AbilityEnum.CritRate)
            _targetMulField = this.ownerStatus.m_CritRateMulValData;

        // An unmatched enum value logs an error and returns false; CreateBuff then destroys the
        // buff and returns null.
        if (_targetMulField == null)
        {
            Debug.LogError("例外的能力類型：" + this.data.abilityType.ToString());
            return false;
        }

        _targetMulField.AddVal(this, this.data.addVal);
        return true;
    }

    protected override void _onDestroy()
    {
        if (_targetMulField != null)
        {
            _targetMulField.RemoveVal(this);
        }
    }
}
