/*
 * Turns skill and weapon data into monster buffs by choosing a buff class from a numeric type code
 * and calling its CreateBuff. Mob2Mob handles pickups: type 4 gives an HP-over-time buff, and type
 * 5 gives one ability multiplier buff for each nonzero stat. The two hero-hit handlers roll a
 * percentage trigger chance, derive per-second damage from the hit's damage, and map codes 1 to 6
 * to MobBuff_Palsy, _Freeze, _Fire, _Poison, _Imprison and _Reduce. Unknown debuff codes are
 * logged as errors, and CreateBuff's own null and replacement rules apply to every buff made here.
 */
using UnityEngine;

/// <summary>
/// 自動 Buff 產生器
/// </summary>
public class MobBuffFactory
{
    /// <summary>
    /// 產生與生物間產生獎勵物品用
    /// </summary>
    public static void AutoCreateBuff_Mob2Mob(OBRERIX.CW.MonsterStatus targetMob, OBRERIX.CW.SkillDataNode skillData)
    {
        // Type codes other than 4 and 5 create nothing. For type 4, m_iHP is the per-second HP
        // change, so a negative value drains, and zero makes no buff.
        if (skillData.m_iType == 4)
        {
            // 加減HP是獎勵物品
            if (skillData.m_iHP != 0)
                BaseMobBuff<MobBuff_Hp, MobBuff_Hp.Data>.CreateBuff(targetMob, skillData.m_fEffectTime, new MobBuff_Hp.Data(skillData.m_iHP));
        }
        else if (skillData.m_iType == 5)
        {
            // 但dpsHickup:在吃掉特定生物產生能力的變化
            if (skillData.m_iAtk != 0)
                BaseMobBuff<MobBuff_AddAbility, MobBuff_AddAbility.Data>.CreateBuff(targetMob, skillData.m_fEffectTime,
                    new MobBuff_AddAbility.Data(MobBuff_AddAbility.AbilityEnum.Atk, (skillData.m_iAtk + 100f) * 0.01f));
            
            // Each stat is a percentage turned into a multiplier by (value + 100) * 0.01, so 20
            // gives 1.2 and -30 gives 0.7. Every nonzero stat makes its own MobBuff_AddAbility,
            // and since those replace only buffs of the same ability, buffs for different stats
            // coexist.
            if (skillData.m_iMAtk != 0)
                BaseMobBuff<MobBuff_AddAbility, MobBuff_AddAbility.Data>.CreateBuff(targetMob, skillData.m_fEffectTime,
                    new MobBuff_AddAbility.Data(MobBuff_AddAbility.AbilityEnum.MAtk, (skillData.m_iMAtk + 100f) * 0.01f));

            if (skillData.m_iDef != 0)
                BaseMobBuff<MobBuff_AddAbility, MobBuff_AddAbility.Data>.CreateBuff(targetMob, skillData.m_fEffectTime,
                    new MobBuff_AddAbility.Data(MobBuff_AddAbility.AbilityEnum.Def, (skillData.m_iDef + 100f) * 0.01f));
            
            if (skillData.m_iMDef != 0)
                BaseMobBuff<MobBuff_AddAbility, MobBuff_AddAbility.Data>.CreateBuff(targetMob, skillData.m_fEffectTime,
                    new MobBuff_AddAbility.Data(MobBuff_AddAbility.AbilityEnum.MDef, (skillData.m_iMDef + 100f) * 0.01f));

            // Crit rate is a float in the skill data but goes through the same +100 percent
            // conversion.
            if (skillData.m_fCritRate != 0)
                BaseMobBuff<MobBuff_AddAbility, MobBuff_AddAbility.Data>.CreateBuff(targetMob, skillData.m_fEffectTime,
                    new MobBuff_AddAbility.Data(MobBuff_AddAbility.AbilityEnum.CritRate, (skillData.m_fCritRate + 100) * 0.01f));
        }
    }

    /// <summary>
    /// 產生於受傷時產生負面 BUFF
    /// </summary>
    public static void AutoCreateDeBuff_Mob2Hero(BattleHurtData hurtData)
    {
        ;
    }

    /// <summary>
    /// 產生於受傷時產生負面 BUFF
    /// </summary>
    public static void AutoCreateDeBuff_Hero2Mob(BattleHurtData hurtData)
    {
        // Nothing happens for a hit without a monster victim or on one already dead.
        if (hurtData.monsterVictim == null)
            return;
        if (hurtData.monsterVictim.isDead)
            return;
        var skillData = hurtData.skillData;
        // Type 0 or a zero rate means the skill carries no debuff.
        if (skillData.m_iAdditionType == 0)
            return; // 無產生 debuff
        if (skillData.m_fAdditionRate == 0)
            return; // 無機機率
        // Rates of 100 or more always apply. Below that, Random.Range(1, 101) draws an integer
        // from 1 to 100 and the debuff lands when the roll is not above the rate, so a rate of 30
        // hits on 1 through 30.
        if (skillData.m_fAdditionRate < 100)
        {
            int rndVal = Random.Range(1, 101);
            if (rndVal > skillData.m_fAdditionRate)
                return; // 沒有命中
        }

        // Palsy and Imprison take no data; Reduce gets m_iAdditionParam / 100 as its ability
        // scale, so 50 gives 0.5.
        if (skillData.m_iAdditionType == 1)
            BaseMobBuff<MobBuff_Palsy, BaseMobBuffData>.CreateBuff(hurtData.monsterVictim.monsterStatus, skillData.m_fAdditionTime, null);
        else if (skillData.m_iAdditionType == 2)
            BaseMobBuff<MobBuff_Freeze, MobBuff_Freeze.Data>.CreateBuff(hurtData.monsterVictim.monsterStatus, skillData.m_fAdditionTime,
                // 冷凍：每1秒扣血（技能傷害上有m_iAdditionParam％）
                new MobBuff_Freeze.Data((int)((float)hurtData.hurtHp * (float)hurtData.skillData.m_iAdditionParam * 0.01f)));
        else if (skillData.m_iAdditionType == 3)
            BaseMobBuff<MobBuff_Fire, MobBuff_Fire.Data>.CreateBuff(hurtData.monsterVictim.monsterStatus, skillData.m_fAdditionTime,
                // 火烤：每1秒扣血（技能傷害上有m_iAdditionParam％）
                new MobBuff_Fire.Data((int)((float)hurtData.hurtHp * (float)hurtData.skillData.m_iAdditionParam * 0.01f)));
        else if (skillData.m_iAdditionType == 4)
        {
            // Per-second damage is hurtHp times m_iAdditionParam percent, truncated toward zero:
            // 250 damage with a param of 8 gives 20 per second. Freeze and fire above use the same
            // formula.
            float testCutHpVal = (float)hurtData.hurtHp * (float)hurtData.skillData.m_iAdditionParam * 0.01f;
            BaseMobBuff<MobBuff_Poison, MobBuff_Poison.Data>.CreateBuff(hurtData.monsterVictim.monsterStatus, skillData.m_fAdditionTime,
                // 中毒：每1秒扣血（技能傷害上有m_iAdditionParam％）
                new MobBuff_Poison.Data((int)testCutHpVal));
        }
        else if (skillData.m_iAdditionType == 5)
            BaseMobBuff<MobBuff_Imprison, BaseMobBuffData>.CreateBuff(hurtData.monsterVictim.monsterStatus, skillData.m_fAdditionTime, null);
        else if (skillData.m_iAdditionType == 6)
            BaseMobBuff<MobBuff_Reduce, MobBuff_Reduce.Data>.CreateBuff(hurtData.monsterVictim.monsterStatus, skillData.m_fAdditionTime,
                // 縮小：（技能傷害上有m_iAdditionParam％）
                new MobBuff_Reduce.Data((float)hurtData.skillData.m_iAdditionParam * 0.01f));
        else
            Debug.LogError("例外的 Debuff 類型：" + hurtData.skillData.m_iAdditionType);
    }
    /// <summary>
    /// 後台武器狀態統一用
    /// </summary>
    /// <param name="weaponData"></param>
    /// <param name="monsterStatus"></param>
    /// <param name="iHurtValue"></param>
    public static void AutoCreateDeBuff_HeroToMob(OBRERIX.CW.WeaponDataNode weaponData, OBRERIX.CW.MonsterStatus monsterStatus, int iHurtValue)
    {
        // Weapon variant of the same mapping, with no victim or death check; a null monsterStatus
        // makes CreateBuff return null.
        if (weaponData.BuffType == 0)
            return; // 無產生 debuff
        if (weaponData.BuffTriggerProbability == 0)
            return; // 無機機率
        // Both arguments are integers, so this is the integer overload: an integer from 1 to 100
        // stored as a float. There is no separate 100 shortcut, but a probability of 100 still
        // always hits because no roll exceeds it.
        float rndVal = Random.Range(1, 101);
        if (rndVal > weaponData.BuffTriggerProbability)
            return; // 沒有命中

        // Damage buffs use iHurtValue times BuffValue percent, truncated, so 400 with 5 gives 20
        // per second; Reduce uses BuffValue / 100.
        if (weaponData.BuffType == 1)
        {
            // 麻痺
            BaseMobBuff<MobBuff_Palsy, BaseMobBuffData>.CreateBuff(monsterStatus, weaponData.BuffTime, null);
        }
        else if (weaponData.BuffType == 2)
        {
            // 冷凍：每1秒扣血（武器傷害上有BuffValue％）
            BaseMobBuff<MobBuff_Freeze, MobBuff_Freeze.Data>.CreateBuff(monsterStatus, weaponData.BuffTime, 
                new MobBuff_Freeze.Data((int)((float)iHurtValue * (float)weaponData.BuffValue * 0.01f)));
        }
        else if (weaponData.BuffType == 3)
        {
            // 火烤：每1秒扣血（武器傷害上有BuffValue％）
            BaseMobBuff<MobBuff_Fire, MobBuff_Fire.Data>.CreateBuff(monsterStatus, weaponData.BuffTime,
                new MobBuff_Fire.Data((int)((float)iHurtValue * (float)weaponData.BuffValue * 0.01f)));
        }
        else if (weaponData.BuffType == 4)
        {
            // 中毒：每1秒扣血（武器傷害上有BuffValue％）
            BaseMobBuff<MobBuff_Poison, MobBuff_Poison.Data>.CreateBuff(monsterStatus, weaponData.BuffTime,
                new MobBuff_Poison.Data((int)((float)iHurtValue * (float)weaponData.BuffValue * 0.01f)));
        }
        else if (weaponData.BuffType == 5)
        {
            // 封印
            BaseMobBuff<MobBuff_Imprison, BaseMobBuffData>.CreateBuff(monsterStatus, weaponData.BuffTime, null);
        }
        else if (weaponData.BuffType == 6)
        {
            // 縮小（武器傷害上有BuffValue％）
            BaseMobBuff<MobBuff_Reduce, MobBuff_Reduce.Data>.CreateBuff(monsterStatus, weaponData.BuffTime,
                new MobBuff_Reduce.Data((float)weaponData.BuffValue * 0.01f));
        }
        else
            Debug.LogError("例外的 Debuff 類型：" + weaponData.BuffType);
    }
}
