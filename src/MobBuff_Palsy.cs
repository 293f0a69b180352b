/*
 * Keeps the monster from recovering from its hurt state, keyed by desc, and shows an effect
 * attached to the monster for the buff's duration.
 */
using UnityEngine;


/// <summary>
/// 型態Debuff：麻痺
/// </summary>
public class MobBuff_Palsy : BaseMobBuff<MobBuff_Palsy, BaseMobBuffData>
{
    public MobBuff_Palsy() : base()
    {
    }

    protected override string _buffEffectName { get { return "FX_Dot01"; } }

    public override string desc
    {
        get { return "麻痺狀態"; }
    }

    /// <summary>
    /// Always true, so a new one replaces the current one and restarts the duration.
    /// </summary>
    protected override bool checkEquals(MobBuff_Palsy buff)
    {
        return true;
    }

    public override int m_iAddType
    {
        get { return 0; }
    }

    protected override void _onStartup()
    {
        this.ownerCtrl.canRecoveHurtStateVal.setData(this.desc, 0, false); // 直接設為不可恢復受傷狀態
        base._onStartup();
    }

    protected override void _onDestroy()
    {
        this.ownerCtrl.canRecoveHurtStateVal.removeData(this.desc);
        base._onDestroy();
    }
}
