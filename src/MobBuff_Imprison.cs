/*
 * A sealing debuff that blocks skill use under its desc key while it lasts. Its effect sits under
 * the scene owner instead of the monster, so the base update moves it to the monster's centre each
 * tick.
 */
using UnityEngine;

/// <summary>
/// 型態Debuff：封印
/// </summary>
public class MobBuff_Imprison : BaseMobBuff<MobBuff_Imprison, BaseMobBuffData>
{
    public MobBuff_Imprison()
    {
    }

    protected override string _buffEffectName
    {
        get { return "FX_Dot05"; }
    }
    protected override bool _buffEffectParentIsNull
    {
        get { return true; }
    }

    public override string desc
    {
        get { return "封印狀態"; }
    }

    /// <summary>
    /// Always true: a new one replaces the current one and restarts the duration.
    /// </summary>
    protected override bool checkEquals(MobBuff_Imprison buff)
    {
        return true;
    }

    public override int m_iAddType
    {
        get { return 0; }
    }

    protected override void _onStartup()
    {
        this.ownerCtrl.canUseSkillVal.setData(this.desc, 0, false);
        base._onStartup();
    }

    protected override void _onDestroy()
    {
        this.ownerCtrl.canUseSkillVal.removeData(this.desc);
        base._onDestroy();
    }
}
