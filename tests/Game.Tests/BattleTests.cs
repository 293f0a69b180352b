using System.Collections.Generic;
using OBRERIX.CW;
using Spine;
using Spine.Unity;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    [Collection("Engine")]
    public class BattleTests
    {
        private const int Physical = 10100, Magic = 10200, Poison = 10300;   // hero skills, data rows id + level 1
        private const int Down = 10900, Up = 11100, Big = 11000;   // C001's skills learnt later: down, up and big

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
        public void EncounterWarningEndsAndSpawnsTheMobGroupsMonster()
        {
            BattleWorld.Begin(11);
            BattleWorld.FxBundle("FX_Born");
            BattleWorld.MonsterBundle(1001);
            GameObject[] walls = BattleWorld.FightingWalls();
            BattleWorld.Warning();
            HeroControl hero = BattleWorld.Hero();
            BattleWorld.Point(4, BattleWorld.HeroX);   // mob group 4: rate 100, one wave of one 1001
            BattleWorld.Frames(0.3f);
            hero.Walk(1);
            BattleWorld.Frames(0.2f);
            Assert.True(GameGlobal.m_bFighting);
            GameObject image = GameObject.Find("WarningImage");
            Assert.True(image != null && image.activeInHierarchy, "the warning is not shown");
            Transform mobs = GameObject.FindGameObjectWithTag("MonsterGroup").transform;
            Assert.Equal(0, mobs.childCount);   // nothing spawns while the warning plays

            BattleWorld.Frames(1.2f);   // the image fades in, then out
            Assert.False(image.activeSelf);
            Assert.Equal(1, mobs.childCount);
            NewMonsterControl monster = mobs.GetChild(0).GetComponent<NewMonsterControl>();
            Assert.True(monster != null && monster.gameObject.activeInHierarchy);
            Assert.Equal(1001, monster.monsterID);
            float x = monster.transform.position.x;
            float left = Mathf.Min(walls[0].transform.position.x, walls[1].transform.position.x);
            float right = Mathf.Max(walls[0].transform.position.x, walls[1].transform.position.x);
            Assert.True(left < x && x < right, left + " < " + x + " < " + right);
            BattleWorld.Frames(0.5f);
            Assert.Equal(1, mobs.childCount);   // the wave had one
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

        [Fact]
        public void ChestHitWithItsItemAtHandTakesTheItemAndStartsItsFight()
        {
            PlayerStatus player = BattleWorld.Begin(43);
            GameGlobal.OnStartBattle();
            GameObject[] walls = BattleWorld.FightingWalls();
            HeroControl hero = BattleWorld.Hero(Physical);
            InteractiveControl chest = BattleWorld.MapObject(2, 434343, 2.5f);   // UseItem "301,1" -> Monster "4"
            BattleWorld.Frames(0.6f);

            BattleWorld.Strike(hero, Physical);   // without the coin the hit only plays its hit animation
            BattleWorld.Frames(0.2f);
            Assert.False(chest.hadExecuted);

            player.AddItem(301, 1, false);
            BattleWorld.Strike(hero, Physical);
            BattleWorld.Frames(2f);
            Assert.True(chest.hadExecuted);
            Assert.False(player.UseQuestItemByID(301, 1));   // the coin is taken (from the backpack when the stage ends)
            Assert.True(GameGlobal.m_bFighting, "the fight did not start");
            Assert.True(walls[0].GetComponent<BoxCollider2D>().enabled);
            GameGlobal.m_bFighting = false;
        }

        [Fact]
        public void ThunderBallPointDropsItsDefaultMonsterWhichBlowsUpWithItsSkill()
        {
            BattleWorld.Begin(47);
            BattleWorld.MonsterBundle(16);
            BattleWorld.Terraces();
            MapUtility.ClearTerraceData();
            GameObject scene = GameObject.Find("Scene_01");   // the stage's shown sub-scene
            BattleWorld.Hero();
            GameObject area = new GameObject("ThunderBallPoint");
            area.SetActive(false);
            area.transform.parent = scene.transform;
            area.transform.position = new Vector3(2f, 3f, 0f);
            area.AddComponent<BoxCollider2D>().size = new Vector2(4f, 1f);
            area.AddComponent<ThunderBallPoint>();   // the scene's point with its default monster id
            area.SetActive(true);

            NewMonsterControl ball = null;
            Assert.True(EventWorld.RunUntil(() => (ball = Object.FindObjectOfType<NewMonsterControl>()) != null, 400), "no ball fell");
            Assert.Equal(16, ball.monsterID);
            BaseBattleSkillData blowUp = ball.getSkillData(0, true);
            BattleWorld.Frames(3.5f);
            Assert.Equal(3001, blowUp.skillData.ID);
            Assert.True(blowUp.lastExecuteTime > 0f, "the ball did not blow up");
        }

        [Fact]
        public void MonsterSkillHitCutsHeroHpUnlessDefendedAndTheLastHpKillsHero()
        {
            PlayerStatus player = BattleWorld.Begin(3);
            BattleWorld.FxBundle("M1001_Hit");
            HeroControl hero = BattleWorld.Hero();
            player.GetCharacter();             // the stage's UIMove picks the hero body as it wakes (hiding it)
            hero.gameObject.SetActive(true);   // and the stage shows it
            NewMonsterControl monster = BattleWorld.Monster(1004, -1.5f, true, "M1001_Hit");   // skill 1 whenever ready, its box on the hero
            int hits = 0;
            monster.transform.Find("CD-01").GetComponent<HitCollider>().OnAfterHitHeroEvent += () => hits++;
            System.Action nextHit = () =>
            {
                int n = hits;
                for (int i = 0; i < 300 && hits == n; i++)
                {
                    EngineLoop.RunFrame();
                }
                Assert.Equal(n + 1, hits);
            };

            int hp = player.m_iNowHp;
            nextHit();
            Assert.Contains(hp - player.m_iNowHp, MonsterHitDamages(monster.row, player, 50001));

            player.m_bUseDefenseSkill = true;   // the hero's defence blocks the whole hit
            hp = player.m_iNowHp;
            nextHit();
            Assert.Equal(hp, player.m_iNowHp);

            player.m_bUseDefenseSkill = false;
            player.m_iNowHp = 1;
            nextHit();
            Assert.Equal(0, player.m_iNowHp);
            Assert.True(GameGlobal.m_bPlayerDead);
            GameGlobal.m_bPlayerDead = false;
        }

        [Fact]
        public void MonsterStaggersFallsAtZeroKoGetsUpAndDiesAtZeroHp()
        {
            PlayerStatus player = BattleWorld.Begin(7);
            HeroControl hero = BattleWorld.Hero(Physical);   // 10101 takes 1 KO per unit of the box's damage amount
            ColliderData cd = hero.m_TestCollData[0].GetComponent<ColliderData>();
            NewMonsterControl monster = BattleWorld.Monster(1005, 2.5f, false);   // 600 HP
            BattleWorld.Frames(0.5f);

            // A plain hit: hurt for HurtTime, KO 10 -> 9.
            StrikeAndGetDamage(hero, monster, Physical);
            Assert.True(monster.isHurting && !monster.isFalling);
            Assert.Equal(9f, monster.koVal);
            BattleWorld.Frames(NewMonsterControl.HurtTime);
            Assert.False(monster.isHurting);

            // A hit taking the rest of its KO knocks it down; FallAtGround after landing it is up with KO full.
            cd.m_fDamageAmount = 9f;
            StrikeAndGetDamage(hero, monster, Physical);
            Assert.True(monster.isFalling);
            Assert.Equal(0f, monster.koVal);
            BattleWorld.Frames(NewMonsterControl.FallAtGround + 0.2f);
            Assert.False(monster.isFalling || monster.isHurting);
            Assert.Equal(10f, monster.koVal);

            // HP 0: dead once, its exp counted for the player; it falls, fades and is removed.
            cd.m_fDamageAmount = 100f;
            int exp = player.m_iNowGetExp;
            StrikeAndGetDamage(hero, monster, Physical);
            Assert.True(monster.isDead && monster.isFalling);
            Assert.Equal(0, monster.monsterStatus.m_iNowHp);
            Assert.Equal(exp + monster.row.m_iExp, player.m_iNowGetExp);
            BattleWorld.Frames(5f);
            Assert.True(monster == null);
            Assert.Equal(exp + monster.row.m_iExp, player.m_iNowGetExp);
        }

        [Fact]
        public void CameraShakesWithSlowMotionOnAHitAndFollowsHeroWithinTheFightingWalls()
        {
            BattleWorld.Begin(17);
            BattleWorld.FightingWalls();
            HeroControl hero = BattleWorld.Hero(Physical);
            hero.m_fRunVelocity = 8f;   // the prefab's run speed
            ColliderData cd = hero.m_TestCollData[0].GetComponent<ColliderData>();
            cd.m_fShakeCameraSec = 0.3f;   // its slow motion: 0.2 s (real time) at time scale 0
            cd.m_fShakeCameraPower = 0.2f;
            BattleWorld.Monster(1005, 2.5f, false);
            GameCameraFollow cam = GameCameraFollow.Inst;
            BattleWorld.Frames(0.5f);
            Vector3 still = cam.transform.position;
            BattleWorld.Strike(hero, Physical);
            BattleWorld.Frames(0.1f);
            Assert.Equal(0f, Time.timeScale);
            Assert.NotEqual(still, cam.transform.position);
            BattleWorld.Frames(0.6f);
            Assert.Equal(1f, Time.timeScale);
            Assert.Equal(still, cam.transform.position);

            // Out of a fight it keeps the running hero within its margins.
            hero.Walk(4);
            BattleWorld.Frames(2f);
            Assert.True(hero.transform.position.x < -10f);
            Assert.InRange(cam.transform.position.x - hero.transform.position.x, -3f, 3f);

            // In a fight it stops half a view inside each wall while the hero runs on to the wall.
            MonsterPoint.StartFighting(4, false);
            float half = cam.takeWidth / 2f;
            BattleWorld.Frames(4f);
            Assert.Equal(cam.minFightingX + half, cam.transform.position.x, 3);
            Assert.InRange(hero.transform.position.x, cam.minFightingX, cam.transform.position.x - 3f);
            hero.Walk(2);
            BattleWorld.Frames(6f);
            Assert.Equal(cam.maxFightingX - half, cam.transform.position.x, 3);
            Assert.InRange(hero.transform.position.x, cam.transform.position.x + 3f, cam.maxFightingX);
            GameGlobal.m_bFighting = false;
        }

        [Fact]
        public void TerraceReachNeedsJumpHeightAndForAHigherOneSkySpeed()
        {
            BattleWorld.Begin(19);
            GameObject[] t = BattleWorld.Terraces(new Vector2(4f, 3f), new Vector2(12f, 8f));   // tops 3 and 8 above the ground, 4 apart
            GameObject ground = GameObject.Find("Ground");
            MapUtility.ClearTerraceData();
            SceneTerracesData scene = MapUtility.GetNowSceneTerracesData();
            System.Func<int, float, float, string> path = (target, jump, sky) =>
            {
                List<TerraceLinkData> fromLocal, fromGround;
                scene.getTerracePath(ground, t[target], jump, sky, false, out fromLocal, out fromGround);
                return fromGround == null ? null : string.Join(" ", fromGround.ConvertAll(l => (l.localIsGround ? "ground" : l.localTerrace.terraceGo.name) + ">" + l.remoteTerrace.terraceGo.name));
            };
            Assert.Null(path(0, 35f, 0f));   // jump height 2.9
            Assert.Equal("ground>Terrace1", path(0, 40f, 0f));   // 3.6
            Assert.Equal("ground>Terrace2", path(1, 70f, 0f));   // 8.01
            // Jump 60 (6.5) reaches Terrace2 only from Terrace1, and that higher one asks 0.21 x 24.9 + 2.57 = 7.8 of sky speed.
            Assert.Equal("ground>Terrace1 Terrace1>Terrace2", path(1, 60f, 8f));
            Assert.Null(path(1, 60f, 7f));
        }

        [Fact]
        public void DestroyedMonsterCleansUpEveryBuff()
        {
            BattleWorld.Begin(23);
            NewMonsterControl monster = BattleWorld.Monster(1001, 2.5f, false);
            BattleWorld.Frames(0.2f);
            MonsterStatus status = monster.monsterStatus;
            int def = status.m_iDef;
            BaseMobBuff<MobBuff_Freeze, MobBuff_Freeze.Data>.CreateBuff(status, 10f, new MobBuff_Freeze.Data(0));   // no recovery from hurt
            BaseMobBuff<MobBuff_Reduce, MobBuff_Reduce.Data>.CreateBuff(status, 10f, new MobBuff_Reduce.Data(0.5f));   // defence halved
            Assert.False(monster.canRecoveHurtStateVal.getDataByMaxPriority());
            Assert.NotEqual(def, status.m_iDef);

            Object.Destroy(monster.gameObject);
            EngineLoop.RunFrame();
            Assert.True(monster.canRecoveHurtStateVal.getDataByMaxPriority());
            Assert.Equal(def, status.m_iDef);
        }

        [Fact]
        public void LearntDownUpAndBigSkillsCostTheirRowsMpAndTheIllusionsBigSkillShowsTheCutIn()
        {
            PlayerStatus player = BattleWorld.Begin(29);
            BattleWorld.FxBundle("C001_FXE110");   // the illusion's effect
            TownTests.Hud();
            OBRERIX.CW.UI.UICutIn cutIn = BattleWorld.CutIn();
            HeroControl hero = BattleWorld.Hero(Down, Up, Big);
            BattleWorld.Body("SC001", "HidePlayer");
            player.GetCharacter();             // the stage's UIMove picks the hero bodies as it wakes (hiding them)
            hero.gameObject.SetActive(true);   // and the stage shows C001
            NewMonsterControl monster = BattleWorld.Monster(1005, 2.5f, false);
            GameGlobal.OnStartBattle();
            BattleWorld.Frames(0.5f);   // the hero lands and shows the HUD
            CharacterBaseNode c001 = player.GetChar("C001");
            foreach (int skill in new[] { Down, Up, Big })
            {
                player.LearnSkill(c001, skill);   // as the skill screen's Learn does
            }
            Animator animator = hero.GetComponent<Animator>();
            MonsterStatus status = monster.monsterStatus;

            // Down + attack, up + attack, up + defence: each costs its level-1 row's MP and its hit uses that row.
            // The animator's state behaviours (DownAtk, UpAtk, GatherAtk) end each move at its clip's end.
            var moves = new (KeyCode, KeyCode, int, string, StateMachineBehaviour)[]
            {
                (KeyCode.S, KeyCode.LeftArrow, Down, "AtkDown", ScriptableObject.CreateInstance<DownAtk>()),
                (KeyCode.W, KeyCode.LeftArrow, Up, "AtkUp", ScriptableObject.CreateInstance<UpAtk>()),
                (KeyCode.W, KeyCode.DownArrow, Big, "GatherAtk", ScriptableObject.CreateInstance<GatherAtk>()),
            };
            foreach (var (dir, button, skill, state, end) in moves)
            {
                player.AddMp(player.m_iMaxMp);
                int mp = player.m_iNowMp;
                Press(dir, button);
                Assert.True(animator.GetBool(state), state);
                Assert.Equal(mp - OBRERIX.CW.Game.SkillData.GetConsumeMP(skill + 1), player.m_iNowMp);
                BattleWorld.Strike(hero, skill);
                BattleWorld.Frames(0.1f);
                Assert.Equal(skill + 1, status.getLastHurtData(ColliderOf(hero, skill)).skillData.ID);
                end.OnStateUpdate(animator, new AnimatorStateInfo(1f), 0);
                BattleWorld.Frames(0.5f);
            }

            // Once the stage that opens the illusion is cleared: down + defence changes the hero, and the big skill button shows the cut-in.
            c001.m_bCanUnreal = true;
            Press(KeyCode.S, KeyCode.DownArrow);
            Assert.True(player.m_bChange);
            ScriptableObject.CreateInstance<ChangeEnd>().OnStateUpdate(animator, new AnimatorStateInfo(1f), 0);
            BattleWorld.Frames(1.5f);
            Assert.True(GameObject.Find("BtnBigSkill").activeSelf);
            Press(KeyCode.DownArrow);
            Assert.True(cutIn.transform.Find("Group/SC001").gameObject.activeInHierarchy);
            GameGlobal.m_bChangeBigSkill = false;
        }

        [Fact]
        public void HeroChosenOnTheChangeScreenTakesOverAndHitsWithItsOwnSkillRows()
        {
            PlayerStatus player = BattleWorld.Begin(31);
            player.AddCharacterData("C002");   // as the console's addchar or a new game's data gives it
            BattleWorld.FxBundle("C002_FXE110F");   // the change's effect
            TownTests.Hud();
            OBRERIX.CW.UI.UIChangeCharacter change = ScreenTree.ChangeCharacter(new GameObject("UI Root"));
            HeroControl c001 = BattleWorld.Hero();
            HeroControl c002 = BattleWorld.Body("C002", "Player", 20100);
            BattleWorld.Body("SC002", "HidePlayer");
            player.GetCharacter();
            c001.gameObject.SetActive(true);
            NewMonsterControl monster = BattleWorld.Monster(1005, 2.5f, false);
            BattleWorld.Frames(0.5f);

            player.m_iNothingnessStatus = 1;   // in the nothingness without the shuttle, slot 1 is locked on opening
            change.Show();
            player.m_iNothingnessStatus = 0;   // that is over when the screen opens again
            change.Show();
            ScreenTree.Tap(ScreenTree.Part(change, "BtnCharacter", 1));
            ScreenTree.Tap(ScreenTree.Part(change, "BtnYes"));
            BattleWorld.Frames(1.5f);
            Assert.Equal("C002", player.m_strUseCharID);
            Assert.True(c002.gameObject.activeSelf && !c001.gameObject.activeSelf);

            Press(KeyCode.LeftArrow);
            Assert.True(c002.GetComponent<Animator>().GetBool("Atk"));
            int hp = monster.monsterStatus.m_iNowHp;
            BattleWorld.Strike(c002, 20100);
            BattleWorld.Frames(0.1f);
            Assert.True(monster.monsterStatus.m_iNowHp < hp);
            Assert.Equal(20101, monster.monsterStatus.getLastHurtData(ColliderOf(c002, 20100)).skillData.ID);
        }

        [Fact]
        public void BattleItemsRestoreTheirSkillRowsHpAndMpWaitForTheCooldownAndTheTonicRaisesAttack()
        {
            PlayerStatus player = BattleWorld.Begin(37);
            OBRERIX.CW.UI.UIControl hud = TownTests.Hud();
            HeroControl hero = BattleWorld.Hero();
            player.m_goPlayer = hero.gameObject;   // as the stage's move screen records it on waking
            player.AddItem(101, 3, false);
            player.AddItem(102, 2, false);
            player.AddItem(201, 1, false);
            CharacterBaseNode c001 = player.GetChar("C001");
            System.Func<int, int> slot = id => player.m_BackpackList.FindIndex(b => b.m_ItemDataNode.m_iID == id);
            c001.m_iBattleItem1 = slot(101);   // as the backpack's Use puts battle items in the two slots
            c001.m_iBattleItem2 = slot(102);
            BattleWorld.Frames(0.5f);   // the hero lands and shows the HUD

            // 101: HP back by its skill row, then nothing until the row's cooldown has passed.
            SkillDataNode potion = OBRERIX.CW.Game.SkillData.GetSkillDataNode(OBRERIX.CW.Game.ItemData.GetItemDataNode(101).m_iSkillID);
            player.m_iNowHp = 10;
            EventWorld.Tap(hud, "ItemIcon1");
            Assert.Equal(10 + potion.m_iHP, player.m_iNowHp);
            Assert.Equal(2, player.m_BackpackList[slot(101)].m_iAmount);
            EventWorld.Tap(hud, "ItemIcon1");
            Assert.Equal(2, player.m_BackpackList[slot(101)].m_iAmount);
            BattleWorld.Frames(potion.m_fCDTime + 0.1f);
            EventWorld.Tap(hud, "ItemIcon1");
            Assert.Equal(10 + 2 * potion.m_iHP, player.m_iNowHp);

            // 102: MP back.
            SkillDataNode ether = OBRERIX.CW.Game.SkillData.GetSkillDataNode(OBRERIX.CW.Game.ItemData.GetItemDataNode(102).m_iSkillID);
            player.m_iNowMp = 0;
            EventWorld.Tap(hud, "ItemIcon2");
            Assert.Equal(ether.m_iMP, player.m_iNowMp);

            // 201 put in the second slot: its row's share of the level's attack, for its duration.
            BattleWorld.Frames(ether.m_fCDTime + 0.1f);
            c001.m_iBattleItem2 = slot(201);
            EventWorld.Tap(hud, "ItemIcon2");
            Assert.Equal((int)(OBRERIX.CW.Game.LevelData.GetCharacterDataNode("C001", c001.m_iLevel).m_iAtk * 0.1f), player.m_iBuffAddAtk);
            Assert.Single(player.m_BuffList);
        }

        [Fact]
        public void SerpentBossRunsItsTableIntentCarryingTheFightingWallsAndUsesItsSkills()
        {
            BattleWorld.Begin(41);
            GameObject[] walls = BattleWorld.FightingWalls();
            BattleWorld.Hero();
            NewMonsterControl boss = BattleWorld.Monster(322399, -10f, true);   // AI group "322399": intent BB012
            BaseBattleSkillData bite = boss.getSkillData(0, true);   // 3301, on the prefab's "SD-01"
            GameGlobal.m_bFighting = true;   // as the stage's boss point starts the fight
            BattleWorld.Frames(4.5f);

            Assert.IsType<AIIntent_BB012>(boss.aiControl.nowAiRow.intent);
            Assert.True(boss.transform.position.x > -9f, "the serpent does not run: " + boss.transform.position.x);
            float wall = boss.transform.position.x + 6f;   // 6 ahead of the running serpent (as of the last physics step)
            Assert.InRange(walls[0].transform.position.x, wall - 0.3f, wall);
            Assert.Equal(walls[0].transform.position.x, GameCameraFollow.Inst.minFightingX);
            Assert.True(bite.lastExecuteTime > 0f, "its first skill was not used");
            GameGlobal.m_bFighting = false;
        }

        [Fact]
        public void StingBossTailSkillEndsOnceEveryTailHasStungOrAtOnceWithNoTail()
        {
            BattleWorld.Begin(3);
            BattleWorld.Hero();
            NewMonsterControl boss = BattleWorld.Monster(511399, -10f, false);
            boss.GetComponent<SkeletonAnimation>().skeleton.Data.Animations.Add(new Spine.Animation("AP211_farskill1", null, 0.5f));
            SkillColliderData sd = boss.transform.Find("SD-01").GetComponent<SkillColliderData>();
            sd.name = "SD-211";   // skill 3501's action
            sd.m_eSkillType = SkillTypeEnum.BB014StingHero;
            sd.generalFloat1 = 1f;   // stings 1 s apart, each 0.5 s long
            sd.generalGameObjs1 = new[] { Tail(boss), Tail(boss) };
            sd.generalGameObjs2 = new GameObject[0];
            BattleWorld.Frames(0.5f);
            BaseBattleSkillData sting = boss.getSkillData(0, true);

            sting.ExecuteSkill();
            BattleWorld.Frames(1.2f);   // the first sting has ended, the second is on
            Assert.True(sting.executeing, "the skill ended before the second tail stung");
            BattleWorld.Frames(0.5f);
            Assert.False(sting.executeing);

            foreach (GameObject tail in sd.generalGameObjs1)
            {
                tail.SetActive(false);
            }
            sting.ExecuteSkill();
            BattleWorld.Frames(0.1f);
            Assert.False(sting.executeing);
        }

        [Fact]
        public void SpineControlEndsAReplacedRequestAsCancelledAndReadsKeyEventsPerAnimation()
        {
            BattleWorld.Begin(1);
            GameObject body = new GameObject("Body");
            EventTimeline cto = new EventTimeline(1);
            cto.SetFrame(0, new Spine.Event(0.1f, new EventData("CTO")));
            var keys = new ExposedList<Timeline>();
            keys.Add(cto);
            SkeletonData data = new SkeletonData();
            data.Animations.Add(new Spine.Animation(AnimNameEnum.AP101_attidle.ToString(), null, 1f));
            data.Animations.Add(new Spine.Animation("AP1_1", keys, 0.5f));
            SkeletonAnimation.AddToGameObject(body, SkeletonDataAsset.Create(data));
            IAnimationControl ctrl = MultiAnimationControl.CheckAndCreate(body, true);
            Assert.Same(ctrl, MultiAnimationControl.CheckAndCreate(body, true));   // a body set up again
            BattleWorld.Frames(0.1f);

            Assert.False(ctrl.HaveKeyFrameEvent(AnimNameEnum.AP101_attidle.ToString(), "CTO"));
            Assert.True(ctrl.HaveKeyFrameEvent("AP1_1", "CTO"));

            // A second request for the playing animation takes over: the first ends cancelled, the
            // second ends when the animation does.
            var ends = new List<(string, bool)>();
            ctrl.playAnimation(new PlayAnimParam("AP1_1", (c, n, cancelled) => ends.Add(("first", cancelled))));
            ctrl.playAnimation(new PlayAnimParam("AP1_1", (c, n, cancelled) => ends.Add(("second", cancelled))));
            BattleWorld.Frames(0.7f);
            Assert.Equal(new[] { ("first", true), ("second", false) }, ends);
        }

        // A tail of the sting boss: its own Spine skeleton with the sting and the idle.
        private static GameObject Tail(NewMonsterControl boss)
        {
            GameObject tail = new GameObject("Tail");
            tail.transform.parent = boss.transform;
            SkeletonData data = new SkeletonData();
            data.Animations.Add(new Spine.Animation("AP211_farskill1", null, 0.5f));
            data.Animations.Add(new Spine.Animation(AnimNameEnum.AP101_attidle.ToString(), null, 1f));
            SkeletonAnimation.AddToGameObject(tail, SkeletonDataAsset.Create(data));
            SpineAnimationControl.Create(tail, true);
            return tail;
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

        // Every damage formula row 1 gives for a monster's physical skill on the hero, by the monster's table
        // attack: any roll, with or without a crit, at least 1.
        private static List<int> MonsterHitDamages(MonsterDataNode monster, PlayerStatus hero, int skill)
        {
            List<float> p = OBRERIX.CW.Game.FormulaData.GetFormulaDataNode(1).m_ParamList;
            float hunt = OBRERIX.CW.Game.SkillData.GetSkillDataNode(skill).m_fHuntAddition;
            var damages = new List<int>();
            for (int roll = (int)p[0]; roll < (int)p[1]; roll++)
            {
                int b = monster.m_iAtk + hero.m_iDef + hero.m_iOtherAddDef + roll;
                int d = (int)((monster.m_iAtk * p[2] + monster.m_iMAtk * p[3]) / b * monster.m_iAtk * (1f + hunt));
                damages.Add(System.Math.Max(1, d));
                damages.Add(System.Math.Max(1, (int)(d * (1f + p[6]))));
            }
            return damages;
        }

        // Keys pressed together for a frame, then let go.
        private static void Press(params KeyCode[] keys)
        {
            foreach (KeyCode key in keys)
            {
                Input.SetKey(key, true);
                EngineLoop.RunFrame();
            }
            foreach (KeyCode key in keys)
            {
                Input.SetKey(key, false);
            }
            EngineLoop.RunFrame();
        }

        private static ColliderData ColliderOf(HeroControl hero, int skill)
        {
            return hero.transform.Find("TCD-" + skill).GetComponent<ColliderData>();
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
