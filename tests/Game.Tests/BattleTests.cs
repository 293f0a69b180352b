using System.Collections.Generic;
using OBRERIX.CW;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    [Collection("Engine")]
    public class BattleTests
    {
        private const int Physical = 10100, Magic = 10200, Poison = 10300;   // hero skills, data rows id + level 1

        [Fact]
        public void HeroHitLowersMonsterHpByFormulaRowOne()
        {
            AssertHit(Physical, 1f, 7, false);
            AssertHit(Magic, 1f, 7, false);
            Assert.Equal(0, AssertHit(Physical, 0.01f, 7, false));   // the damage rounds to 0: at least 1 is taken
            AssertHit(Physical, 1f, CritSeed(), true);  // crit multiplier
        }

        [Fact]
        public void MonsterAiPicksPriorityRowElseWeightedRowsWhoseRequestsPass()
        {
            BattleWorld.Begin(11);
            HeroControl hero = BattleWorld.Hero();
            NewMonsterControl monster = BattleWorld.Monster(1003, 10f, true);   // AI group "3": rows 6-9
            BattleWorld.Frames(1.2f);
            var picks = new HashSet<int> { monster.aiControl.nowAiRow.row.ID };
            for (int i = 0; i < 40; i++)
            {
                monster.aiControl.checkAndChangeAIRow(true);
                picks.Add(monster.aiControl.nowAiRow.row.ID);
            }
            // Hero far: the priority row (hero closer than 3) and the row needing HP <= 10% fail.
            Assert.Equal(new HashSet<int> { 7, 9 }, picks);

            // The hero comes within 3 of the monster: the priority row is taken.
            for (int i = 0; i < 300 && monster.aiControl.nowAiRow.row.ID != 6; i++)
            {
                Vector3 p = monster.transform.position;
                hero.transform.position = new Vector3(p.x - 2f, p.y, 0f);
                EngineLoop.RunFrame();
            }
            Assert.Equal(6, monster.aiControl.nowAiRow.row.ID);
        }

        [Fact]
        public void MonsterSkillWaitsForItsCooldown()
        {
            BattleWorld.Begin(3);
            BattleWorld.Hero();
            NewMonsterControl monster = BattleWorld.Monster(1004, 5f, true);   // AI group "4": its one row uses skill 1 when it is ready
            BattleWorld.Frames(0.1f);
            BaseBattleSkillData skill = monster.getSkillData(0, true);   // 50001: CD 2 s, animation AP1_1 0.5 s
            var starts = new List<float>();
            for (int i = 0; i < 600; i++)
            {
                EngineLoop.RunFrame();
                if (skill.lastExecuteTime > 0f && (starts.Count == 0 || starts[starts.Count - 1] != skill.lastExecuteTime))
                {
                    starts.Add(skill.lastExecuteTime);
                }
            }
            Assert.True(starts.Count >= 2, "runs: " + starts.Count);
            for (int i = 1; i < starts.Count; i++)
            {
                Assert.True(starts[i] - starts[i - 1] >= skill.skillData.m_fCDTime, string.Join(", ", starts));
            }
        }

        [Fact]
        public void PoisonCutsItsShareEachSecondUntilItEndsAndASecondPoisonReplacesIt()
        {
            BattleWorld.Begin(5);
            HeroControl hero = BattleWorld.Hero(Poison);   // 10301: poison 100%, 2.5 s, 50% of the hit per second
            NewMonsterControl monster = BattleWorld.Monster(1001, 2.5f, false);
            BattleWorld.Frames(0.5f);
            MonsterStatus status = monster.monsterStatus;

            int cut1 = StrikeAndGetDamage(hero, monster, Poison) / 2;
            IBaseMobBuff first = status.buffs[0];
            int hp = status.m_iNowHp;
            BattleWorld.Frames(1.1f);
            Assert.Equal(hp - cut1, status.m_iNowHp);

            int cut2 = StrikeAndGetDamage(hero, monster, Poison) / 2;
            Assert.Equal(1, status.buffs.Count);
            Assert.NotSame(first, status.buffs[0]);
            hp = status.m_iNowHp;
            BattleWorld.Frames(3f);
            Assert.Equal(hp - 2 * cut2, status.m_iNowHp);
            Assert.Equal(0, status.buffs.Count);
            Assert.False(status.haveBuff(typeof(MobBuff_Poison)));
        }

        [Fact]
        public void HeroInsideSureEncounterPointStartsFightWithinWalls()
        {
            BattleWorld.Begin(9);
            GameObject[] walls = BattleWorld.FightingWalls();
            HeroControl hero = BattleWorld.Hero();
            BattleWorld.Point(4, BattleWorld.HeroX);   // mob group 4: rate 100
            BattleWorld.Frames(0.3f);
            Assert.False(GameGlobal.m_bFighting);   // a standing hero meets nothing

            hero.Walk(1);
            BattleWorld.Frames(0.2f);
            Assert.True(GameGlobal.m_bFighting);
            float x = hero.transform.position.x;
            Assert.True(walls[0].GetComponent<BoxCollider2D>().enabled && walls[1].GetComponent<BoxCollider2D>().enabled);
            float left = Mathf.Min(walls[0].transform.position.x, walls[1].transform.position.x);
            float right = Mathf.Max(walls[0].transform.position.x, walls[1].transform.position.x);
            Assert.True(left < x && x < right, left + " < " + x + " < " + right);
            Assert.Equal(left, GameCameraFollow.Inst.minFightingX);
            Assert.Equal(right, GameCameraFollow.Inst.maxFightingX);
            GameGlobal.m_bFighting = false;
        }

        [Fact]
        public void HitBoxGivesItsRewardAndIsSavedAsTriggered()
        {
            const long saveId = 424242;
            PlayerStatus player = BattleWorld.Begin(13);
            GameGlobal.OnStartBattle();   // the stage's map objects set up again
            HeroControl hero = BattleWorld.Hero(Physical);
            InteractiveControl box = BattleWorld.MapObject(1, saveId, 2.5f);   // Hit "1" -> Reward from drop 3
            BattleWorld.Frames(0.5f);
            Assert.False(box.hadExecuted);

            BattleWorld.Strike(hero, Physical);
            BattleWorld.Frames(0.2f);
            Assert.True(box.hadExecuted);
            bool money = player.m_iGetMoney == 80;
            bool potion = player.m_RewardItemNode.Exists(n => n.m_iID == 102 && n.m_iAmount == 1);
            Assert.True(money ^ potion);

            // Saved with the cleared stage; on the next visit the save is read and the stage's box comes up opened.
            MonoSingletonA<InteractiveManager>.Inst.SaveInteractiveModifyData();
            Application.LoadLevel("ST101");
            EngineLoop.RunFrame();
            GameGlobal.OnStartBattle();
            CSaveLoadData.LoadInteractiveData();
            Assert.True(MonoSingletonA<InteractiveManager>.Inst.CheckIsTriggered(saveId));
            Assert.True(BattleWorld.MapObject(1, saveId, 2.5f).hadExecuted);
        }

        // One hero hit on the Forest King (1002: defences 20/15) with the given seed; the HP lost must be
        // row 1's damage (at least 1). Returns the formula's damage before that minimum.
        private static int AssertHit(int skill, float damageAmount, int seed, bool crit)
        {
            PlayerStatus player = BattleWorld.Begin(seed);
            HeroControl hero = BattleWorld.Hero(skill);
            ColliderData cd = hero.m_TestCollData[0].GetComponent<ColliderData>();
            cd.m_fDamageAmount = damageAmount;
            NewMonsterControl monster = BattleWorld.Monster(1002, 2.5f, false);
            BattleWorld.Frames(0.5f);
            SkillDataNode node = OBRERIX.CW.Game.SkillData.GetSkillDataNode(skill + 1);
            MonsterStatus status = monster.monsterStatus;
            int atk = player.m_iAtk + player.m_iOtherAddAtk, matk = player.m_iMAtk + player.m_iOtherAddMAtk;
            float critRate = player.m_fCritRate + player.m_fOtherAddCritRate;

            Random.InitState(seed);
            int damage = StrikeAndGetDamage(hero, monster, skill);

            Random.InitState(seed);
            List<float> p = OBRERIX.CW.Game.FormulaData.GetFormulaDataNode(1).m_ParamList;
            int roll = Random.Range((int)p[0], (int)p[1]);
            bool magic = node.m_iType == 2;
            float a = magic ? p[4] : p[2], c = magic ? p[5] : p[3];
            int b = (magic ? matk + monster.row.m_iMDef : atk + monster.row.m_iDef) + roll;
            int d = magic ? matk : atk;
            int expected = (int)((int)((atk * a + matk * c) / b * d * (1f + node.m_fHuntAddition)) * damageAmount);
            bool isCrit = expected > 0 && Random.Range(0f, 100f) < critRate;
            if (isCrit)
            {
                expected = (int)(expected * (1f + p[6]));
            }
            Assert.Equal(crit, isCrit);
            Assert.Equal(crit, status.getLastHurtData(cd).isCritical);
            Assert.Equal(System.Math.Max(1, expected), damage);
            return expected;
        }

        // The hero's CTO animation event, then frames until its hit box has touched the monster.
        private static int StrikeAndGetDamage(HeroControl hero, NewMonsterControl monster, int skill)
        {
            int before = monster.monsterStatus.m_iNowHp;
            BattleWorld.Strike(hero, skill);
            BattleWorld.Frames(0.1f);
            return before - monster.monsterStatus.m_iNowHp;
        }

        // A seed whose damage roll is followed by a crit roll under the hero's crit rate.
        private static int CritSeed()
        {
            PlayerStatus player = BattleWorld.Begin(0);
            float rate = player.m_fCritRate + player.m_fOtherAddCritRate;
            List<float> p = OBRERIX.CW.Game.FormulaData.GetFormulaDataNode(1).m_ParamList;
            for (int seed = 1; ; seed++)
            {
                Random.InitState(seed);
                Random.Range((int)p[0], (int)p[1]);
                if (Random.Range(0f, 100f) < rate)
                {
                    return seed;
                }
            }
        }
    }
}
