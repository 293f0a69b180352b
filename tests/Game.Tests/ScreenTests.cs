using OBRERIX.CW;
using OBRERIX.CW.UI;
using UnityEngine;
using Xunit;
using static Game.Tests.ScreenTree;

namespace Game.Tests
{
    // Issue 5: the town screens (store, sell, skill) run on their object trees, pressed as a
    // player presses them. Values are the rows of ItemData, StoreData (store 1), LearnData.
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
    }
}
