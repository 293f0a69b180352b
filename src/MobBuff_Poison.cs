/*
 * Removes cutHpPerSec HP once per second, starting one second after startup, and shows an effect
 * attached to the monster; unlike fire and freeze it changes no other monster state.
 */
using UnityEngine;

/// <summary>
/// 型態Debuff：中毒
/// </summary>
public class MobBuff_Poison : BaseMobBuff<MobBuff_Poison, MobBuff_Poison.Data>
{
    public class Data : BaseMobBuffData
    {
        public int cutHpPerSec;
        public Data(int cutHpPerSec)
        {
            this.cutHpPerSec = cutHpPerSec;
        }
    }

    float _nextAddHpTime;

    protected override string _buffEffectName { get { return "FX_Dot04"; } }

    public override string desc
    {
        get { return "中毒狀態"; }
    }

    /// <summary>
    /// Always true: a new poison replaces the old one and brings its own per-second damage.
    /// </summary>
    protected override bool checkEquals(MobBuff_Poison buff)
    {
        return true;
    }

    public override int m_iAddType
    {
        get { return 0; }
    }

    protected override void _onStartup()
    {
        this._nextAddHpTime = Time.time + 1;
        base._onStartup();
    }

    protected override void _onUpdate()
    {
        if (Time.time >= this._nextAddHpTime)
        {
            this._nextAddHpTime = Time.time + 1f;
            this.ownerStatus.SetHp(this.ownerStatus.m_iNowHp - this.data.cutHpPerSec, false);
        }
        base._onUpdate();
    }
}
