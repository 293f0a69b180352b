/*
 * Holds the result of one hit on a monster: who struck (a hero or an interactive skill object),
 * the victim, the skill and collider records, the damage amount, the crit values and the effect
 * position. Both constructors set only the attacker and victim fields, then finish through
 * initVal, which copies the rest and records the hit time. realAddHp is a write-once slot for the
 * HP change actually applied. hitFlyVelocity works out the knockback on first read from the
 * collider data and the attacker and victim positions, then caches it for later reads.
 */
using UnityEngine;
using OBRERIX.CW;

public class BattleHurtData
{
    /// <summary>
    /// 表演時長
    /// </summary>
    public float hurtTime { get; private set; }

    /// <summary>
    /// 攻擊者類型
    /// </summary>
    public HitCollider.AttackerEnum attackerEnum { get; private set; }

    /// <summary>
    /// 攻擊者
    /// </summary>
    public Behaviour attacker { get; private set; }

    /// <summary>
    /// 攻擊者(玩家)
    /// </summary>
    public HeroControl heroAttacker { get; private set; }

    /// <summary>
    /// 受擊者
    /// </summary>
    public Behaviour victim { get; private set; }

    /// <summary>
    /// 受擊者(怪物)
    /// </summary>
    public NewMonsterControl monsterVictim { get; private set; }

    /// <summary>
    /// 執行次數
    /// </summary>
    public int executeCount { get; private set; }

    /// <summary>
    /// 技能資料
    /// </summary>
    public SkillDataNode skillData { get; private set; }

    /// <summary>
    /// 擊中的碰撞資料
    /// </summary>
    public ColliderData colliderData { get; private set; }

    /// <summary>
    /// 傷害類型
    /// </summary>
    public int hurtType
    {
        // Reads the skill record's type, so skillData must have been supplied at construction.
        get { return skillData.m_iType; }
    }

    /// <summary>
    /// 攻擊數量
    /// </summary>
    public int hurtHp;

    /// <summary>
    /// 提升攻擊力的比率
    /// </summary>
    public float critRate { get; private set; }

    /// <summary>
    /// 實際變動的血量值
    /// </summary>
    /// <value>The real add hp.</value>
    private int _realAddHp = int.MinValue;

    public int minHurtedHp;

    /// <summary>
    /// 特效位置
    /// </summary>
    public Vector3 effectPos { get; private set; }

    /// <summary>
    /// 實際變動的血量
    /// </summary>
    /// <value>The real add hp.</value>
    public int realAddHp
    {
        // int.MinValue marks "not set yet"; reads before the first assignment return 0 instead of
        // the marker.
        get { return _realAddHp == int.MinValue ? 0 : _realAddHp; }
        set
        {
            // Only the first assignment is kept; later ones log an error and are dropped.
            // Assigning int.MinValue itself leaves the slot unset, so a following assignment still
            // goes through.
            if (_realAddHp != int.MinValue)
            {
                Debug.LogError("重複設定實際變動血量值");
                return;
            }
            _realAddHp = value;
        }
    }

    /// <summary>
    /// 暴擊
    /// </summary>
    public bool isCritical { get; private set; }

    /// <summary>
    /// 建構子
    /// </summary>
    /// <param name="heroAttacker">攻擊者(玩家)</param>
    /// <param name="monsterVictim">受攻者(怪物)</param>
    /// <param name="skillData">技能資料</param>
    /// <param name="colliderData">技能碰撞資料</param>
    /// <param name="executeCount">執行次數</param>
    /// <param name="hurtHp">攻擊數量</param>
    /// <param name="critRate">暴擊倍率</param>
    /// <param name="isCritical">會心?</param>
    /// <param name="effectPos">特效位置</param>
    public BattleHurtData(HeroControl heroAttacker, NewMonsterControl monsterVictim, SkillDataNode skillData, ColliderData colliderData, int executeCount, int hurtHp, float critRate, bool isCritical, Vector3 effectPos)
    {
        // For hero attacks, the generic attacker and the typed heroAttacker are the same object;
        // hitFlyVelocity needs heroAttacker to be non-null before it applies any knockback.
        this.attackerEnum = HitCollider.AttackerEnum.Hero;
        this.heroAttacker = heroAttacker;
        this.attacker = heroAttacker;
        this.monsterVictim = monsterVictim;
        this.victim = monsterVictim;
        initVal(skillData, colliderData, executeCount, hurtHp, critRate, isCritical, effectPos);
    }

    /// <summary>
    /// 建構子
    /// </summary>
    /// <param name="interactiveAttacker">攻擊者(技能物件)</param>
    /// <param name="monsterVictim">受擊者(怪物)</param>
    /// <param name="skillData">技能資料</param>
    /// <param name="colliderData">技能碰撞資料</param>
    /// <param name="executeCount">執行次數</param>
    /// <param name="hurtHp">攻擊數量</param>
    /// <param name="critRate">暴擊倍率</param>
    /// <param name="isCritical">會心?</param>
    /// <param name="effectPos">特效位置</param>
    public BattleHurtData(InteractiveControl interactiveAttacker, NewMonsterControl monsterVictim, SkillDataNode skillData, ColliderData colliderData, int executeCount, int hurtHp, float critRate, bool isCritical, Vector3 effectPos)
    {
        this.attackerEnum = HitCollider.AttackerEnum.Interactive;
        // With no hero, hitFlyVelocity returns zero for collider types 1 and 2 whenever this
        // constructor is used.
        this.heroAttacker = null;
        this.attacker = interactiveAttacker;
        this.monsterVictim = monsterVictim;
        this.victim = monsterVictim;
        initVal(skillData, colliderData, executeCount, hurtHp, critRate, isCritical, effectPos);
    }

    private void initVal(SkillDataNode skillData, ColliderData colliderData, int executeCount, int hurtHp, float critRate, bool isCritical, Vector3 effectPos)
    {
        // Stores the game time of the hit (Time.time at construction), not a length of time.
        hurtTime = Time.time;
        this.skillData = skillData;
        this.colliderData = colliderData;
        this.executeCount = executeCount;
        this.hurtHp = hurtHp;
        this.critRate = critRate;
        this.isCritical = isCritical;
        this.effectPos = effectPos;
    }

    /// <summary>
    /// Null until hitFlyVelocity is first read; after that it holds the cached result.
    /// </summary>
    private Vector2? __hitFlyVelocity;

    /// <summary>
    /// 受擊怪物擊飛量
    /// X：[玩家攻擊]為正值表示從左到右的初速度
    /// Y：[玩家攻擊]為正值表示從上到下的初速度
    /// </summary>
    public Vector2 hitFlyVelocity
    {
        get
        {
            // Computed once. The cache is set to zero first, so every early return below also
            // caches zero, and later reads return it without logging again.
            if (!__hitFlyVelocity.HasValue)
            {
                Vector2 flyVelocity = Vector2.zero;
                __hitFlyVelocity = flyVelocity;

                // Collider type 0 means no knockback. Type 1 takes m_HitFlyOut and type 2 takes
                // m_HitFlyUp; any other type logs an error and yields zero.
                if (this.colliderData.m_iType == 0)
                {
                    return __hitFlyVelocity.Value;
                }
                else if (this.colliderData.m_iType == 1)
                {
                    if (this.heroAttacker != null)
                    {
                        flyVelocity = this.colliderData.m_HitFlyOut;
                    }
                    else
                    {
                        //非玩家攻擊時
                        Debug.LogError("待補非玩家攻擊時狀況");
                        return __hitFlyVelocity.Value;
                    }
                }
                else if (this.colliderData.m_iType == 2)
                {
                    if (this.heroAttacker != null)
                    {
                        flyVelocity = this.colliderData.m_HitFlyUp;
                    }
                    else
                    {
                        //非玩家攻擊時
                        Debug.LogError("待補非玩家攻擊時狀況");
                        return __hitFlyVelocity.Value;
                    }
                }
                else
                {
                    Debug.LogError("例外的擊飛類型：" +  this.colliderData.m_iType);
                    return __hitFlyVelocity.Value;
                }

                // Only the sign of x changes, so the push points away from the attacker: x is made
                // non-positive when the attacker is at or to the right of the victim, and
                // non-negative otherwise. Example: m_HitFlyOut (3, 2), attacker at x 5 and victim
                // at x 2 gives (-3, 2).
                if (this.attacker.transform.position.x >= this.victim.transform.position.x)
                {
                    if (flyVelocity.x > 0)
                    {
                        flyVelocity.x *= -1;
                    }
                }
                else
                {
                    if (flyVelocity.x < 0)
                    {
                        flyVelocity.x *= -1;
                    }
                }

                //0518 頭目抵抗力降低
                if (this.monsterVictim != null)
                {
                    // Both components are scaled by the victim's knockdown scale. Continuing the
                    // example, a scale of 0.5 turns (-3, 2) into (-1.5, 1). A null monsterVictim
                    // skips the scaling.
                    flyVelocity *= this.monsterVictim.row.m_fKnockDownScale;
                }

                __hitFlyVelocity = flyVelocity;
            }

            return __hitFlyVelocity.Value;
        }
    }
}
