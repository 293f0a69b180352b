using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using OBRERIX.CW;
using Xunit;

namespace Game.Tests
{
    // The Config tables and the string tables, read through the game's own managers.
    // Expected values are the rows of Assets/StreamingAssets/.../config.pk/*.txt and Assets/Resources/Config.
    [Collection("Engine")]
    public class DataTests
    {
        public DataTests()
        {
            TestWorld.Reset();
            TestWorld.LoadConfig();
        }

        [Fact]
        public void MaterializateManagerFillsEveryManagerFromItsTable()
        {
            OBRERIX.CW.Game.MaterializateManager();

            // ItemData: 401 Ice Cicada is found at "Forest Path,Forest Hunt".
            Assert.Equal(new[] { "Forest Path", "Forest Hunt" }, OBRERIX.CW.Game.ItemData.GetItemPlace(401));
            // LevelData: C001 exp to leave level 3 is the running total 100 + 200 + 300.
            Assert.Equal(600, OBRERIX.CW.Game.LevelData.GetCharacterDataNode("C001", 3).m_iExp);
            // LearnData: 10500 is learnt for 500.
            Assert.Equal(500, OBRERIX.CW.Game.LearnData.GetLearGroupNode("C001", 10500).m_LearnDataNodeList[0].m_iPoint);
            // MonsterData (header table): 1002 Forest King has 1500 HP.
            Assert.Equal(1500, OBRERIX.CW.Game.MonsterData.GetMonsterDataNode(1002).m_iHp);
            // SkillData (header table): 10500 costs 20 MP.
            Assert.Equal(20, OBRERIX.CW.Game.SkillData.GetConsumeMP(10500));
            // AIData (header table): group "2" has rows 3-5.
            Assert.Equal(new[] { 3, 4, 5 }, NewAIDataManager.Inst.GetRows("2").Select(r => r.ID).OrderBy(i => i));
            // InteractiveData (header table): 1 is the model Box01.
            Assert.Equal("Box01", GameDataManager.Inst.GetData<InteractiveDataNode>(1).prefabName);
            // FormulaData: row 5 is the weapon cost formula 100, 50, 1000.
            Assert.Equal(new[] { 100f, 50f, 1000f }, OBRERIX.CW.Game.FormulaData.GetFormulaDataNode(5).m_ParamList);
            // NpcData: NPC 23 keeps store 1.
            Assert.Equal(1, OBRERIX.CW.Game.NpcData.GetNpcStoreByID(23));
            // StageData: 11103 is a boss stage with 1002.
            Assert.Equal(1002, OBRERIX.CW.Game.StageData.GetBossID(11103));
            // ChapterData: chapter 112's third stage is 11203.
            Assert.Equal(11203, OBRERIX.CW.Game.ChapterData.GetChapterDataNode(112).m_iLevelID3);
            // DropData: drop 2 starts with 300 money.
            Assert.Equal(300, OBRERIX.CW.Game.DropData.GetDropDataNode(2).m_DropList[0].m_iAmount);
            // MobGroupData: group 3 has rate 0.5.
            Assert.Equal(0.5f, OBRERIX.CW.Game.MobGroupData.GetMonsterRate(3));
            // MallData: mall item 2 gives 6000.
            Assert.Equal(6000, OBRERIX.CW.Game.MallData.m_MallDataNodeList.Single(m => m.m_iID == 2).m_iAmount);
            // TalkData: talk 1 opens with message 22/1.
            Assert.Equal("Welcome, traveller. Have a look at my goods.", OBRERIX.CW.Game.TalkData.GetTalkGroupNode(1).m_TalkNodeList[0].m_strMsg);
            // StoreData: store 1's second page sells 611 and 612.
            Assert.Equal(new[] { 611, 612 }, OBRERIX.CW.Game.StoreData.GetStoreGroupNode(1).m_PageDataList2.Select(s => s.m_iItemID));
            // BuildData: building 500 level 2 gives HP +100.
            Assert.Equal(100, OBRERIX.CW.Game.BuildingData.GetBuildingLevelDataNode(500, 2).m_iBuildingValue);
            // WeaponData: 1103 transforms with material 401.
            Assert.Equal(401, OBRERIX.CW.Game.WeaponData.GetWeaponDataNode(1103).TransformItem1);
            // IllustrationsData: 1001 is area 1110 + name 1001 from the string table.
            Assert.Equal("Forest Area Slime", OBRERIX.CW.Game.IllustrationsData.GetLevelName(1001));
            // AchievementData: 4 waits for achievement 1.
            Assert.Equal(new[] { 1 }, OBRERIX.CW.Game.AchievementData.GetAchievementDataNode(0, 4).m_FrontIDList);
            // TowerData: floor 3 is the boss room.
            Assert.Equal(1, OBRERIX.CW.Game.TowerData.GetTowerDataNode(3).m_iBossRoom);
            // Resources PreImageData and PreBaseImageData: group 1 shows Pre1, index 2 shows Base2.
            Assert.Equal("Pre1", OBRERIX.CW.Game.PreImageData.GetPrefaceGroupNode(1).m_PrefaceDataNodeList[0].m_strTextureID);
            Assert.Equal("Base2", OBRERIX.CW.Game.PrefaceBaseData.GetPrefaceBaseDataNode(2).m_strImageID);
        }

        [Fact]
        public void TablesReadDotDecimalsOnACommaDecimalDevice()
        {
            CultureInfo culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                // MonsterData 1001 has crit rate 0.05.
                GameDataManager data = new GameDataManager();
                data.init();
                Assert.Equal(0.05f, data.GetData<MonsterDataNode>(1001).m_fCritRate);
                // MobGroupData: group 3 has rate 0.5; group 1's first box has rate 0.3.
                MobGroupDataManager groups = new MobGroupDataManager();
                Assert.Equal(0.5f, groups.GetMonsterRate(3));
                Assert.Equal(0.3f, groups.GetMobGroupDataNode(1).m_RewardBoxNodeList[0].m_fRewardBoxRate);
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void GetStringGivesTheFilesTextAndMarksMissingIds()
        {
            Assert.Equal("Not enough gold.", OBRERIX.CW.Game.StringData.GetString(15, 47));
            Assert.Equal("string NULL", OBRERIX.CW.Game.StringData.GetString(15, 999999));

            // The pre-strings come from Resources in the language set when the manager was built.
            string config = Path.Combine(TestWorld.AssetsPath, "Resources", "Config");
            List<string> texts = new[] { "PreStringData.txt", "PreStringDataCN.txt", "PreStringDataEN.txt" }
                .Select(f => File.ReadAllLines(Path.Combine(config, f)).First(l => l.StartsWith("1\t3\t")).Split('\t')[2])
                .ToList();
            Assert.Contains(OBRERIX.CW.Game.StringData.GetPreString(1, 3), texts);
            Assert.Equal("string NULL", OBRERIX.CW.Game.StringData.GetPreString(1, 999));
        }
    }
}
