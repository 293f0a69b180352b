/*
 * A burning debuff that, for its duration, forces the monster's AI onto a stroll row, blocks skill
 * use, adds an animation scale entry of 2 and removes cutHpPerSec HP once per second. Every state
 * change is keyed by the buff or its desc, and _onDestroy undoes each one.
 */
using UnityEngine;

/// <summary>
/// 型態Debuff：火烤
/// </summary>
public class MobBuff_Fire : BaseMobBuff<MobBuff_Fire, MobBuff_Fire.Data>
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

    protected override string _buffEffectName { get { return "FX_Dot03"; } }

    public override string desc
    {
        get { return "燃燒狀態"; }
    }

    protected override bool checkEquals(MobBuff_Fire buff)
    {
        return true;
    }

    public override int m_iAddType
    {
        get { return 0; }
    }

    protected override void _onStartup()
    {
        if (this.ownerCtrl.aiControl != null)
        {
            // Builds a dynamic AIIntent_Stroll row with key "0" and forces it with this buff as
            // the owner, so removeForceAiRow(this) in _onDestroy releases exactly this override;
            // monsters without an AI control skip it.
            var aiRowData = AIDataRow.CreateDynamicRowData<AIIntent_Stroll>(this.ownerCtrl.aiControl.aiGroup, "0");
            var aiRow = AIRow.Create(this.ownerCtrl.aiControl, aiRowData, false);
            this.ownerCtrl.aiControl.setForceAiRow(this, aiRow);
        }
        this.ownerCtrl.canUseSkillVal.setData(this.desc, 0, false); // 先封印
        this.ownerCtrl.animScaleVal.AddVal(this.desc, 2f);
        // The first damage lands one second after start. Each tick reschedules from the current
        // time, so a late frame delays later ticks instead of dealing several at once.
        this._nextAddHpTime = Time.time + 1;
        base._onStartup();
    }

    protected override void _onUpdate()
    {
        if(Time.time >= this._nextAddHpTime)
        {
            this._nextAddHpTime = Time.time + 1f;
            this.ownerStatus.SetHp(this.ownerStatus.m_iNowHp - this.data.cutHpPerSec, false);
        }
        base._onUpdate();
    }

    protected override void _onDestroy()
    {
        if (this.ownerCtrl.aiControl != null)
        {
            this.ownerCtrl.aiControl.removeForceAiRow(this);
        }
        this.ownerCtrl.canUseSkillVal.removeData(this.desc);
        this.ownerCtrl.animScaleVal.RemoveVal(this.desc);
        base._onDestroy();
    }
}
