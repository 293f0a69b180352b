using System.Linq;
using OBRERIX.CW;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // A new game and the economy rules of PlayerStatus.
    // Values are the rows of the Config tables (ItemData, LearnData, FormulaData, BuildData, WeaponData).
    [Collection("Engine")]
    public class PlayerStateTests
    {
        // The player object as the scene holds it; its Awake makes it PlayerStatus.m_Instance.
        static PlayerStatus StartPlayer()
        {
            return new GameObject("PlayerStatus").AddComponent<PlayerStatus>();
        }

        // A fresh device and a new game, as UIStart does when there is no save.
        internal static PlayerStatus NewGame()
        {
            TestWorld.Reset();
            TestWorld.LoadConfig();
            PlayerStatus player = StartPlayer();
            player.SetFirstPlayData();
            return player;
        }
    }

    [Collection("Engine")]
    public class EconomyTests
    {
        [Fact]
        public void MoneyStopsAtTheCapAndAtZero()
        {
            PlayerStatus player = PlayerStateTests.NewGame();
            player.AddMoney(999999990);
            player.AddMoney(100);
            Assert.Equal(999999999, player.Money);
            player.LessMoney(1000000000);
            Assert.Equal(0, player.Money);
        }

        [Fact]
        public void AddItemStacksAsTheItemRowSays()
        {
            PlayerStatus player = PlayerStateTests.NewGame();
            // 101 Small Potion stacks to 99.
            player.AddItem(101, 60, false);
            player.AddItem(101, 60, false);
            Assert.Equal(new[] { (101, 99) }, player.m_BackpackList.Select(b => (b.m_ItemDataNode.m_iID, b.m_iAmount)));

            // Equipment (type 4, stack 1) never stacks; an id the table lacks is not added.
            player.AddItem(611, 1, false);
            player.AddItem(611, 1, false);
            player.AddItem(9999, 1, false);
            Assert.Equal(new[] { 101, 611, 611 }, player.m_BackpackList.Select(b => b.m_ItemDataNode.m_iID));
        }

        [Fact]
        public void SkillsAreLearntAndRaisedToTheTablesLastLevel()
        {
            PlayerStatus player = PlayerStateTests.NewGame();
            player.AddMoney(1000);
            CharacterBaseNode c001 = player.GetChar("C001");

            // 10500 (skill 5, the hammer) has two levels in LearnData.
            player.LearnSkill(c001, 10500);
            Assert.Equal(1, player.GetSkillLevel("C001", 10500));
            Assert.True(c001.m_bHammer);
            Assert.False(player.HaveSkill("C001", 10500).m_bMax);

            player.LevelUpSkill(c001, 10500);
            Assert.Equal(2, player.GetSkillLevel("C001", 10500));
            Assert.True(player.HaveSkill("C001", 10500).m_bMax);

            // The table's costs (500 to learn, 300 to raise) are charged by the skill screen, not here.
            Assert.Equal(1000, player.Money);
        }

        [Fact]
        public void LevelUpWeaponTakesTheFormulaFiveCost()
        {
            PlayerStatus player = PlayerStateTests.NewGame();
            // Formula 5: grade * 100 + level * 50, so 150 from grade 1 level 1, 200 from level 2.
            player.AddMoney(349);
            player.LevelUpWeapon(1);
            Assert.Equal(2, player.GetChar("C001").m_iWeaponLevel);
            Assert.Equal(199, player.Money);

            player.LevelUpWeapon(1);
            Assert.Equal(2, player.GetChar("C001").m_iWeaponLevel);
            Assert.Equal(199, player.Money);
        }

        [Fact]
        public void BuildingUpDataRaisesALevelWithinTheLock()
        {
            PlayerStatus player = PlayerStateTests.NewGame();
            player.BuildingUpData(100);
            Assert.Equal(2, player.GetBuildingLV(100));

            // 200 may not pass level 1 until the other buildings sum to 10 levels (BuildData lockLv).
            player.BuildingUpData(200);
            Assert.Equal(1, player.GetBuildingLV(200));
        }

        [Fact]
        public void GoldEarnedReachesAnAchievementWhoseRewardIsTakenOnce()
        {
            PlayerStatus player = PlayerStateTests.NewGame();
            OBRERIX.CW.UI.UIAchievement screen = SocialTests.AchievementScreen(ScreenTree.Town());
            EngineLoop.RunFrame();
            AchievementItemNode goldAchievement = player.m_AchievementList.Single(a => a.m_iPage == 3)
                .m_AchievementItemList.Single(a => a.m_iID == 9);

            // 9 (sort 3, type 11): 10000 gold earned in all, spent or not; its reward is one 501 Star Gem.
            player.AddMoney(9999);
            player.LessMoney(9999);
            Assert.False(goldAchievement.m_bReached);
            player.AddMoney(1);
            Assert.True(goldAchievement.m_bReached);

            // Its tab lists it first while unclaimed; once claimed it moves to the last of the four rows.
            screen.Show();
            ScreenTree.Tap(ScreenTree.Part(screen, "BtnTab", 3));
            ScreenTree.Tap(ScreenTree.Part(screen, "AchievementBase", 0));
            Assert.True(goldAchievement.m_bReward);
            Assert.Equal(1, player.GetItemAmount(501));
            Assert.Equal("You got Star Gem x1.", ScreenTree.Part(screen, "LabelMessage").GetComponent<UILabel>().text);
            ScreenTree.Tap(ScreenTree.Part(screen, "AchievementBase", 3));
            Assert.Equal(1, player.GetItemAmount(501));

            // Tab 1's two entries turn row dragging off; back on tab 3's four, the rows drag again.
            ScreenTree.Tap(ScreenTree.Part(screen, "BtnTab", 1));
            Assert.False(ScreenTree.Part(screen, "AchievementBase", 0).GetComponent<UIDragScrollView>().enabled);
            ScreenTree.Tap(ScreenTree.Part(screen, "BtnTab", 3));
            Assert.True(ScreenTree.Part(screen, "AchievementBase", 0).GetComponent<UIDragScrollView>().enabled);
        }
    }
}
