/*
 * A freezing debuff that keeps the monster from recovering from its hurt state and removes
 * cutHpPerSec HP every second until it expires; the hurt-state block is keyed by desc and removed
 * on destroy.
 */
using UnityEngine;

/// <summary>
/// 型態Debuff：冷凍
/// </summary>
public class MobBuff_Freeze : BaseMobBuff<MobBuff_Freeze, MobBuff_Freeze.Data>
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

    protected override string _buffEffectName { get { return "FX_Dot02"; } }

    public override string desc
    {
        get { return "冷凍狀態"; }
    }

    /// <summary>
    /// Always true, so any new freeze replaces the current one along with its damage value and
    /// timer.
    /// </summary>
    protected override bool checkEquals(MobBuff_Freeze buff)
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
        // The first tick comes one second after start, then one per second measured from each
        // tick.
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

    protected override void _onDestroy()
    {
        this.ownerCtrl.canRecoveHurtStateVal.removeData(this.desc);
        base._onDestroy();
    }
}
