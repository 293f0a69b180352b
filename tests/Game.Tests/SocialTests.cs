/*
 * These tests drive the game's account binding, Google Play Games reporting and Tapjoy tracking
 * through the game's own managers and through screens built in code. Each test begins with Launch.
 * Launch resets the world through TestWorld, clears the LoginManager singleton by reflection, and
 * creates new MonoInstanceManager and PlayerStatus objects, so every test starts on an empty
 * device. AchievementScreen and SystemMenu assemble the screens from ScreenTree nodes under the
 * town, and the tests drive them with Tap and EngineLoop.RunFrame. Results are read from
 * PlayGamesPlatform.Reports and Tapjoy.TrackedEvents, which each test clears just before the
 * action it checks.
 */
using System;
using System.Linq;
using System.Reflection;
using GameScript.GPG;
using GooglePlayGames;
using OBRERIX.CW;
using OBRERIX.CW.SharedLibrary;
using OBRERIX.CW.UI;
using TapjoyUnity;
using UnityEngine;
using Xunit;
using static Game.Tests.ScreenTree;

namespace Game.Tests
{
    // The sign-in and analytics services as the game drives them: binding the account from
    // the system menu (against the server stand-in on loopback), achievements and the money
    // leaderboard reported to Google Play Games, tutorial steps tracked by Tapjoy.
    // (Sharing is not here: FBManager.Share and FBManager.Login have no caller in the game.)
    [Collection("Engine")]
    public class SocialTests : IDisposable
    {
        /// <summary>
        /// The server listens on a fixed port. xUnit builds a new instance of this class for each
        /// test, so each test starts and disposes its own server. The shared "Engine" collection
        /// keeps these tests from running at the same time, which matters because two servers
        /// cannot listen on the same port.
        /// </summary>
        private readonly GameServer m_Server = new GameServer("http://localhost:12475/");

        public SocialTests()
        {
            // The server is started in the constructor so that it is already listening before a
            // test body logs in or binds an account.
            m_Server.Start();
        }

        public void Dispose()
        {
            // Dispose runs after each test and frees the port for the next test's server.
            m_Server.Dispose();
        }

        [Fact]
        public void AccountBoundInTheSystemMenuIsFoundByASignInOnANewDevice()
        {
            // A player who started without platform sign-in: the title logged in a game account.
            Launch();
            // This puid is the identity that the sign-in on the second device must get back.
            string puid = CloudSaveTests.Login().Puid;
            UISystem system = SystemMenu(Town());
            // One frame lets the menu set itself up; before binding, the bind button's collider is
            // enabled, which makes it tappable.
            EngineLoop.RunFrame();
            Assert.True(Part(system, "BindAccountGroup").GetComponent<BoxCollider>().enabled);

            system.Show();
            Tap(Part(system, "BtnSystem"));
            Tap(Part(system, "BindAccountGroup"));
            // Binding goes over HTTP to m_Server and may take several frames, so the test polls
            // until LoginManager reports the account as bound.
            CloudSaveTests.RunUntil(() => LoginManager.Inst.IsAccountBinded);
            EngineLoop.RunFrame();

            // After binding, no message box is left open, the button can no longer be tapped, and
            // its label confirms the binding.
            Assert.False(Part(system, "MsgGroup").activeSelf);
            Assert.False(Part(system, "BindAccountGroup").GetComponent<BoxCollider>().enabled);
            Assert.Equal("Account bound", Part(system, "BindAccountLabel").GetComponent<UILabel>().text);

            // A new device: the title signs in to the platform, then logs in.
            Launch();
            bool? signedIn = null;
            // Assert.True on a bool? fails while it is still null, so the check also requires the
            // callback to run before the call returns.
            LoginManager.Inst.LoginThirdPartyAccount(ok => signedIn = ok);
            Assert.True(signedIn);
            AccountLoginResult again = CloudSaveTests.Login();
            // The login must find the existing account rather than create one, and it must return
            // the puid bound on the first device.
            Assert.False(again.NewAccount);
            Assert.Equal(puid, again.Puid);
        }

        [Fact]
        public void ReachedAchievementIsReportedToPlayGamesOnceWhenTheScreenOpens()
        {
            PlayerStatus player = NewGame();
            // The platform sign-in comes first, so the achievement screen has a signed-in session
            // to report to; no callback is needed.
            LoginManager.Inst.LoginThirdPartyAccount(null);
            GameObject town = Town();
            UIAchievement screen = AchievementScreen(town);
            // One frame lets the town and the screen set themselves up before the experience is
            // added.
            EngineLoop.RunFrame();
            // Achievement 1 (sort 0): C001 reaches level 5 (100 + 200 + 300 + 400 exp).
            player.AddExp(player.GetChar("C001"), 1000);
            // Clearing the reports here leaves only what opening the screen sends.
            PlayGamesPlatform.Reports.Clear();

            // The city's button opens the screen; opened again later, nothing is sent twice.
            Tap(Part(town.transform, "BtnAchievement"));
            // Show is called a second time after the tap; the assertions below prove the second
            // opening sent nothing more.
            screen.Show();

            // Exactly one progress report is expected: the first achievement's id with the value
            // 100.
            Assert.Equal(new[] { ("progress", GPGSetting.achievement_1_the_kirinfirst, 100.0) },
                PlayGamesPlatform.Reports.Select(r => (r.Kind, r.Id, r.Value)));
            // The player's upload list holds only achievement 1 after both openings.
            Assert.Equal(new[] { 1 }, player.m_UploadedGoogleAchievement);
        }

        [Fact]
        public void OnlyANewMoneyRecordIsReportedToTheLeaderboard()
        {
            PlayerStatus player = NewGame();
            PlayGamesPlatform.Reports.Clear();

            // 500 is a record; 450 after spending is not; 550 beats it. The game's one board is leaderboard_1.
            player.AddMoney(500);
            // Spending 100 leaves 400, and adding 50 gives 450, which is below the 500 record, so
            // no score is sent; adding 100 more gives 550, which is reported.
            player.LessMoney(100);
            player.AddMoney(50);
            player.AddMoney(100);

            Assert.Equal(new[] { ("score", GPGSetting.leaderboard_1_ranking, 500.0), ("score", GPGSetting.leaderboard_1_ranking, 550.0) },
                PlayGamesPlatform.Reports.Select(r => (r.Kind, r.Id, r.Value)));
        }

        [Fact]
        public void AFinishedTutorialStepIsTrackedOnceUnderItsStepName()
        {
            NewGame();
            // Clearing here drops any events sent while the new game was being set up.
            Tapjoy.TrackedEvents.Clear();

            new NBCommandAddNewbieSchedule("Teaching3").Execute();
            new NBCommandAddNewbieSchedule("Teaching1004").Execute();
            // Running Teaching3 a second time must not add a third event.
            new NBCommandAddNewbieSchedule("Teaching3").Execute();

            // The step names are compared exactly as stored. Each event carries the value 1, and
            // the events come in the order the commands ran.
            Assert.Equal(new[] { ("新手教學", "3.技能介面教學", 1L), ("新手教學", "(獨立)5.販售介面教學", 1L) },
                Tapjoy.TrackedEvents.Select(e => (e.Category, e.Name, e.Value)));
        }

        // A new game on a fresh device, signed in to nothing yet.
        static PlayerStatus NewGame()
        {
            Launch();
            PlayerStatus player = PlayerStatus.m_Instance;
            // SetFirstPlayData gives the player the starting data of a new game, which the money
            // and experience traces above count from.
            player.SetFirstPlayData();
            return player;
        }

        /// <summary>
        /// The app started on a new empty device: the first scene's MonoInstanceManager and
        /// GameSetting (its PlayerStatus), and the process's fresh LoginManager pointed at the
        /// server stand-in by the game's own setting.
        /// </summary>
        static void Launch()
        {
            TestWorld.Reset();
            TestWorld.LoadConfig();
            // This nulls the private static _Inst of DataSingleton<LoginManager>, so the next
            // LoginManager.Inst builds a new instance. Without it, the bind state and sign-in from
            // an earlier Launch would carry over.
            typeof(DataSingleton<LoginManager>).GetField("_Inst", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            // This has to come after the reset above; set earlier, it would land on the instance
            // that is about to be discarded.
            LoginManager.Inst.LoginLocalServer = true;
            new GameObject("MonoInstanceManager").AddComponent<MonoInstanceManager>();
            new GameObject("GameSetting").AddComponent<PlayerStatus>();
        }

        /// <summary>
        /// The achievement screen under the town's UI root: four tabs, four rows in the wrap
        /// content (each part carrying its row index), and the reward message.
        /// </summary>
        internal static UIAchievement AchievementScreen(GameObject root)
        {
            GameObject form = ScreenTree.Node(root, "cFormAchievement", typeof(UIPanel));
            form.tag = "cForm";
            GameObject group = ScreenTree.Hidden(form, "Group");
            ScreenTree.Node(group, "BlackBase", typeof(UISprite), typeof(BoxCollider));
            GameObject touch = ScreenTree.Hidden(group, "TouchEffectGroup");
            ScreenTree.Node(touch, "TouchEffect1", typeof(UISprite), typeof(TweenAlpha));
            ScreenTree.Node(touch, "TouchEffect2", typeof(UISprite), typeof(TweenAlpha), typeof(TweenScale));
            // Each of the four tabs gets three nodes that share a name with the other tabs and
            // differ only by their index, 0 to 3.
            for (int i = 0; i < 4; i++)
            {
                ScreenTree.Node(group, "BtnTab", typeof(UISprite), typeof(BoxCollider)).AddComponent<BtnIndex>().m_iIndex = i;
                ScreenTree.Node(group, "BtnTabOn", typeof(UISprite)).AddComponent<BtnIndex>().m_iIndex = i;
                ScreenTree.Node(group, "RewardTip", typeof(UISprite)).AddComponent<ImageData>().m_iIndex = i;
            }
            ScreenTree.Node(group, "BtnReturn", typeof(UISprite), typeof(BoxCollider));
            ScreenTree.Node(group, "ScrollBar", typeof(UIScrollBar));
            GameObject view = ScreenTree.Node(group, "ScrollView", typeof(UIPanel), typeof(UIScrollView));
            GameObject wrap = ScreenTree.Node(view, "UIWrapContent", typeof(UIWrapContent), typeof(UIGrid), typeof(UIScrollWrapBounds));
            // Rows are placed 100 units apart going down; for example, row i = 2 sits at y = -200.
            // Every part of a row carries the same index as the row.
            for (int i = 0; i < 4; i++)
            {
                GameObject row = ScreenTree.Node(wrap, "AchievementBase", typeof(UISprite), typeof(BoxCollider), typeof(UIDragScrollView), typeof(AudioSource));
                row.AddComponent<AchievementBaseData>().m_iIndex = i;
                row.transform.localPosition = new Vector3(0f, -100f * i, 0f);
                foreach (string name in new[] { "SelectBox", "GetImage", "PromptBox", "ScheduleBar", "CompleteImage" })
                {
                    ScreenTree.Node(row, name, typeof(UISprite)).AddComponent<ImageData>().m_iIndex = i;
                }
                foreach (string name in new[] { "RewardIcon", "AchievementImage" })
                {
                    ScreenTree.Node(row, name, typeof(UITexture)).AddComponent<ImageData>().m_iIndex = i;
                }
                foreach (string name in new[] { "LabelRewardCount", "LabelAchievementName", "LabelTip", "LabelNow", "LabelTotal", "LabelMoney" })
                {
                    ScreenTree.Node(row, name, typeof(UILabel)).AddComponent<LabelData>().m_iIndex = i;
                }
            }
            // The reward message is a hidden node, like Group and TouchEffectGroup, with its
            // label, its OK button and a hidden pressed sprite.
            GameObject message = ScreenTree.Hidden(group, "GetItemMessage");
            ScreenTree.Node(message, "LabelMessage", typeof(UILabel));
            ScreenTree.Node(message, "BtnOK", typeof(UISprite), typeof(BoxCollider));
            ScreenTree.Hidden(message, "BtnOKDown", typeof(UISprite));
            // UIAchievement is added last, so the whole tree is in place when the component is
            // attached to the form.
            return form.AddComponent<UIAchievement>();
        }

        /// <summary>
        /// The system menu: its background with the settings button, the treasure counters, the
        /// message box and the settings panel (volume and quality choices, bind, upload, links).
        /// </summary>
        internal static UISystem SystemMenu(GameObject root)
        {
            GameObject form = ScreenTree.Node(root, "cFormSystem", typeof(UIPanel));
            form.tag = "cForm";
            GameObject group = ScreenTree.Hidden(form, "Group");
            GameObject background = ScreenTree.Node(group, "SystemBackground", typeof(UISprite), typeof(TweenAlpha), typeof(TweenPosition));
            foreach (string name in new[] { "BtnSystem", "BtnLeave", "BtnReturn" })
            {
                ScreenTree.Node(background, name, typeof(UISprite), typeof(BoxCollider));
            }
            GameObject box = ScreenTree.Node(group, "TreasureBoxGroup");
            foreach (string name in new[] { "LabelCopper", "LabelSilver", "LabelGold" })
            {
                ScreenTree.Node(box, name, typeof(UILabel));
            }

            GameObject msg = ScreenTree.Hidden(group, "MsgGroup");
            ScreenTree.Node(msg, "MsgBlackBase", typeof(UISprite));
            ScreenTree.Node(msg, "MsgBase", typeof(UISprite));
            ScreenTree.Node(msg, "LabelMsg", typeof(UILabel));
            // Each message button has a hidden sibling whose name ends in "Down", added just after
            // it.
            foreach (string name in new[] { "BtnOk", "BtnClose", "BtnBreak" })
            {
                ScreenTree.Node(msg, name, typeof(UISprite), typeof(BoxCollider));
                ScreenTree.Hidden(msg, name + "Down", typeof(UISprite));
            }

            GameObject setting = ScreenTree.Hidden(group, "SettingGroup");
            ScreenTree.Node(setting, "EmailLabel", typeof(UILabel));
            ScreenTree.Node(setting, "BtnCloseSetting", typeof(UISprite), typeof(BoxCollider));
            // Music and sound get two choices each and quality gets three, giving seven index
            // triples in all. The index runs from 0 within each kind.
            foreach ((string kind, int count) in new[] { ("MusicVolume", 2), ("SoundVolume", 2), ("Quality", 3) })
            {
                for (int i = 0; i < count; i++)
                {
                    ScreenTree.Node(setting, "BtnCheck" + kind, typeof(UISprite), typeof(BoxCollider)).AddComponent<BtnIndex>().m_iIndex = i;
                    ScreenTree.Node(setting, "BtnSelect" + kind, typeof(UISprite)).AddComponent<BtnIndex>().m_iIndex = i;
                    ScreenTree.Node(setting, "LabelSelect" + kind, typeof(UILabel)).AddComponent<LabelData>().m_iIndex = i;
                }
            }
            // The bind test reads the collider of BindAccountGroup and the text of
            // BindAccountLabel, both built here.
            foreach (string name in new[] { "BindAccount", "Upload" })
            {
                GameObject button = ScreenTree.Node(setting, name + "Group", typeof(UISprite), typeof(BoxCollider));
                ScreenTree.Node(button, name + "Sprite", typeof(UISprite));
                ScreenTree.Node(button, name + "Label", typeof(UILabel));
            }
            ScreenTree.Hidden(setting, "UploadMask", typeof(UISprite));
            ScreenTree.Node(setting, "BtnFB", typeof(UISprite), typeof(BoxCollider));
            ScreenTree.Node(setting, "BtnWeibo", typeof(UISprite), typeof(BoxCollider));
            // As with the achievement screen, UISystem is attached only after the whole menu tree
            // exists.
            return form.AddComponent<UISystem>();
        }
    }
}
