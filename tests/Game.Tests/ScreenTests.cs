using OBRERIX.CW;
using OBRERIX.CW.UI;
using UnityEngine;
using Xunit;
using static Game.Tests.ScreenTree;

namespace Game.Tests
{
    // The town screens (store, sell, skill, the map and a chapter's stages) run on their
    // object trees, pressed as a player presses them. Values are the rows of ItemData, StoreData
    // (store 1), LearnData, BuildData, ChapterData and StageData.
    [Collection("Engine")]
    public class ScreenTests
    {
        // A new game on a fresh device, as the title's New Game makes it.
        static PlayerStatus NewGame()
        {
            TestWorld.Reset();
            TestWorld.LoadConfig();
            PlayerStatus player = new GameObject("GameSetting").AddComponent<PlayerStatus>();
            player.SetFirstPlayData();
            return player;
        }

        // Store 1 (NPC 23's) opened with this much gold, once the item shop (building 300) is up
        // and its first-visit tutorial has been played. Its first cell is 101 Small Potion.
        static UIStore OpenStore(PlayerStatus player, int gold)
        {
            player.BuildingOpenCheck();
            PlayerPrefs.SetInt("Teaching1003", 1);
            player.AddMoney(gold);
            UIStore store = Store(Town());
            EngineLoop.RunFrame();
            store.Show(1);
            return store;
        }

        [Fact]
        public void BuyingAnItemTakesItsPriceAndPutsItInTheBackpack()
        {
            PlayerStatus player = NewGame();
            UIStore store = OpenStore(player, 1000);

            DoubleTap(Part(store, "ItemBackgroud"));
            Assert.Equal("1", Part(store, "LabelAmount").GetComponent<UILabel>().text);
            Tap(Part(store, "BtnOK"));
            Tap(Part(store, "BtnBuy"));
            Tap(Part(store, "BtnYes"));

            Assert.Equal(1000 - OBRERIX.CW.Game.ItemData.GetItemDataNode(101).m_iBuyMoney, player.Money);
            Assert.Equal(1, player.GetItemAmount(101));
        }

        [Fact]
        public void BuyingWithTooLittleGoldIsRefusedAndChangesNothing()
        {
            PlayerStatus player = NewGame();
            UIStore store = OpenStore(player, 50);

            DoubleTap(Part(store, "ItemBackgroud"));

            Assert.Equal(OBRERIX.CW.Game.StringData.GetString(15, 47), Part(store, "LabelTip").GetComponent<UILabel>().text);
            Assert.False(Part(store, "EnterGroup").activeSelf);
            Assert.False(Part(store, "BtnBuy").activeSelf);
            Assert.Equal(50, player.Money);
            Assert.Empty(player.m_BackpackList);
        }

        [Fact]
        public void SellingAPickedItemPaysItsSaleMoneyAndTakesItFromTheBackpack()
        {
            PlayerStatus player = NewGame();
            player.AddItem(101, 1, false);
            PlayerPrefs.SetInt("Teaching1004", 1);
            UISell sell = Sell(Town());
            EngineLoop.RunFrame();
            sell.Show();

            DoubleTap(Part(sell, "ItemBackgroud"));
            Tap(Part(sell, "BtnOK"));
            Tap(Part(sell, "BtnSell"));
            Tap(Part(sell, "BtnYes"));

            Assert.Equal(OBRERIX.CW.Game.ItemData.GetItemDataNode(101).m_iSaleMoney, player.Money);
            Assert.False(player.CheckItemHave(101));
        }

        [Fact]
        public void MapBuildingOpensTheWarriorsFirstChapterAndItsStage()
        {
            EventWorld.NewGame();
            PlayerPrefs.SetInt("Teaching1", 1);   // the tutorials of the stage and the map were played
            PlayerPrefs.SetInt("Teaching2", 1);
            GameObject root = Town();
            UIMap map = Map(root, 100, 200);
            UIStage stage = Stage(root);
            EventWorld.LoadingForm();
            EngineLoop.RunFrame();

            // Map slot 1 is building 200, which opens the warrior's chapter (slot 0 of the chapters left off, 111).
            Tap(Part(map, "BtnMap", 1));
            Assert.True(Part(stage, "Group").activeSelf, "the stage page did not open");
            for (int i = 0; i < 3; i++)
            {
                Assert.Contains("Forest Path " + (i + 1), Part(stage, "LabelName", i).GetComponent<UILabel>().text);
            }
            EngineLoop.RunFrames(60);   // the page scrolls open

            // Its first stage, then Go: the battle starts in the stage's scene.
            Tap(Part(stage, "BtnLevel", 0));
            Assert.Equal("Watch out in Forest Path 1.", Part(stage, "LabelStage").GetComponent<UILabel>().text);
            Tap(Part(stage, "BtnGo"));
            Assert.Equal(11101, GameGlobal.m_iStageID);
            Assert.Equal(111, GameGlobal.m_iChapterID);
            Assert.True(EventWorld.RunUntil(() => EngineLoop.LoadedLevels.Contains("ST11101"), 300), "ST11101 was not loaded");
        }

        [Fact]
        public void LearningASkillSpendsItsCostAndTheSkillIsLearnt()
        {
            PlayerStatus player = NewGame();
            // 10500 (row 5 of C001's list) needs hero level 3 and 10100 at level 2; it costs 500.
            CharacterBaseNode hero = player.GetChar("C001");
            player.AddExp(hero, 300);
            player.LevelUpSkill(hero, 10100);
            player.AddMoney(1000);
            UISkill skill = Skill(Town());
            EngineLoop.RunFrame();
            skill.Show();
            EngineLoop.RunFrame();

            // Choosing the skill plays its preview; the hero's animator state calls back at the
            // clip's end (the ShowSkill behaviour of the engine's controller).
            Tap(Part(skill, "SkillBase", 5));
            ShowSkill clipEnd = ScriptableObject.CreateInstance<ShowSkill>();
            clipEnd.m_strEndEvent = "idle";
            clipEnd.OnStateUpdate(Part(skill, "C001").GetComponent<Animator>(), new AnimatorStateInfo(1f), 0);
            Tap(Part(skill, "BtnLearn"));

            Assert.Equal(1000 - OBRERIX.CW.Game.LearnData.GetLearGroupNode("C001", 10500).m_LearnDataNodeList[0].m_iPoint, player.Money);
            Assert.Equal(1, player.GetSkillLevel("C001", 10500));
        }
    
        // The building screen as the smith's talk opens it (NPC 24's talk 2 ends with event 1, 3),
        // with the icons of the shipped BuildIcon and Item bundles. Its first row is building 100
        // (level 1 of 3, which asks 1000 gold and five 401 Ice Cicada for level 2).
        static UIBuilding OpenBuilding(int gold, int iceCicadas)
        {
            PlayerStatus player = NewGame();
            TestWorld.LoadBundle("BuildIcon");
            TestWorld.LoadBundle("Item");
            PlayerPrefs.SetInt("Teaching6", 1);
            player.AddMoney(gold);
            player.AddItem(401, iceCicadas, false);
            GameObject root = Town();
            UIBuilding building = Building(root);
            UITalk talk = EventWorld.TalkForm();
            EngineLoop.RunFrame();

            talk.Show(2, 0, 24, 0);   // as NpcData.TouchOpen shows NPC 24's talk
            Tap(Part(talk, "Background"));   // the whole line at once
            Tap(Part(talk, "Background"));   // the talk ends and runs its event
            Assert.True(Part(building, "Group").activeSelf, "the talk did not open the building screen");
            Assert.Equal("Shop", Part(building, "LabelName").GetComponent<UILabel>().text);
            Assert.NotNull(Part(building, "BuildingImage").GetComponent<UITexture>().mainTexture);
            return building;
        }

        [Fact]
        public void LevellingABuildingUpTakesItsMaterialsAndMoney()
        {
            UIBuilding building = OpenBuilding(1000, 5);
            PlayerStatus player = PlayerStatus.m_Instance;

            Tap(Part(building, "BtnLevelUp"));
            building.FX();   // the level-up effect's animation refreshes the details

            Assert.Equal(2, player.GetBuildingLV(100));
            Assert.Equal(0, player.Money);
            Assert.Equal(0, player.GetItemAmount(401));
            Assert.Equal("2", Part(building, "LabelNowLv").GetComponent<UILabel>().text);
        }

        [Fact]
        public void LevelUpIsRefusedWithoutItsMaterialsOrMoney()
        {
            UIBuilding building = OpenBuilding(1000, 4);
            Assert.False(Part(building, "BtnLevelUp").activeSelf);
            Assert.True(Part(building, "BtnLevelUpClose").activeSelf);
            Assert.Equal("[FF0011]4[-]", Part(building, "LabelHave").GetComponent<UILabel>().text);

            building = OpenBuilding(999, 5);
            Tap(Part(building, "BtnLevelUp"));
            Assert.True(Part(building, "ErrorMessageGroup").activeInHierarchy);
            Assert.Equal(1, PlayerStatus.m_Instance.GetBuildingLV(100));
            Assert.Equal(999, PlayerStatus.m_Instance.Money);
            Assert.Equal(5, PlayerStatus.m_Instance.GetItemAmount(401));
        }
    }
}
