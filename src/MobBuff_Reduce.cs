/*
 * Shrinks the monster and scales its attack and defence while active. It adds a 0.5 view-scale
 * entry keyed by desc and registers abilityScale under this instance in the Atk, MAtk, Def and
 * MDef multiplier collections; crit rate is untouched. _onDestroy removes the same five entries.
 */
using UnityEngine;

/// <summary>
/// 型態Debuff：體積縮小
/// </summary>
public class MobBuff_Reduce : BaseMobBuff<MobBuff_Reduce, MobBuff_Reduce.Data>
{
    public class Data : BaseMobBuffData
    {
        public float abilityScale;
        public Data(float abilityScale)
        {
            this.abilityScale = abilityScale;
        }
    }

    public override string desc
    {
        get { return "縮小狀態"; }
    }

    protected override bool checkEquals(MobBuff_Reduce buff)
    {

        return true;
    }

    public override int m_iAddType
    {
        get { return 0; }
    }

    /// <summary>
    /// CreateBuff destroys an older Reduce before this runs, so the desc-keyed view-scale entry set
    /// here belongs to the new buff and survives the old one's removal.
    /// </summary>
    protected override void _onStartup()
    {
        this.ownerCtrl.viewScaleVal.AddVal(this.desc, 0.5f);
        this.ownerStatus.m_AtkMulValData.AddVal(this, this.data.abilityScale);
        this.ownerStatus.m_MAtkMulValData.AddVal(this, this.data.abilityScale);
        this.ownerStatus.m_DefMulValData.AddVal(this, this.data.abilityScale);
        this.ownerStatus.m_MDefMulValData.AddVal(this, this.data.abilityScale);
        base._onStartup();
    }

    protected override void _onDestroy()
    {
        this.ownerCtrl.viewScaleVal.RemoveVal(this.desc);
        this.ownerStatus.m_AtkMulValData.RemoveVal(this);
        this.ownerStatus.m_MAtkMulValData.RemoveVal(this);
        this.ownerStatus.m_DefMulValData.RemoveVal(this);
        this.ownerStatus.m_MDefMulValData.RemoveVal(this);
        base._onDestroy();
    }
}
