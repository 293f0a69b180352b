/*
 * Changes the monster's HP by addHpPerSec once per second; a negative amount drains.
 */
using UnityEngine;

/// <summary>
/// 怪物血量每秒估增
/// </summary>
public class MobBuff_Hp : BaseMobBuff<MobBuff_Hp, MobBuff_Hp.Data>
{
    public class Data : BaseMobBuffData
    {
        public int addHpPerSec;
        public Data(int addHpPerSec)
        {
            this.addHpPerSec = addHpPerSec;
        }
    }


    /// <summary>
    /// Starts at 0 and no startup hook sets it, so the first change happens on the first update
    /// rather than one second in, unlike the damage debuffs.
    /// </summary>
    float _nextAddTime;

    public override string desc
    {
        get { return "每秒鐘增減 Hp：" + this.data.addHpPerSec; }
    }

    public override int m_iAddType
    {
        get { return 1; }
    }

    protected override bool checkEquals(MobBuff_Hp buff)
    {
        return true;
    }

    protected override void _onUpdate()
    {
        if (Time.time < this._nextAddTime)
            return;
        this._nextAddTime = Time.time + 1;
        this.ownerStatus.SetHp(this.ownerStatus.m_iNowHp + this.data.addHpPerSec, true);
    }
}
