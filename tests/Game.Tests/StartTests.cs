/*
 * Drives the game's start-up through its scenes: the first scene, Logo and its version check, the
 * title with patching, and then Continue, Restart or cloud Load, plus the back key. Each test
 * resets the shared engine state through TestWorld and EngineLoop and then steps frames until a
 * screen control or a level request shows the expected outcome. The helpers set up a world:
 * WriteSave leaves a save and starts a new session, and PatchFromUntilError builds a partial patch
 * source. WithSignInPageAsVersionFile, PatchFromUntilError and Offline change statics and put them
 * back in finally blocks, so a failing assertion does not leak that state into later tests.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using OBRERIX.CW;
using OBRERIX.CW.UI;
using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The Engine collection runs these tests one at a time with the other engine test classes,
    /// because they all share the static engine, singletons and device folders.
    /// </summary>
    [Collection("Engine")]
    public class StartTests
    {
        [Fact]
        public void FirstSceneAsksForLogo()
        {
            // Reset first so LoadedLevels holds only the requests made by this start.
            EngineLoop.Reset();
            UnityPlayer.Start();
            EngineLoop.RunFrames(2);
            // After two frames the first scene must have asked for Logo, in that order.
            Assert.Equal(new[] { UnityPlayer.FirstSceneName, "Logo" }, EngineLoop.LoadedLevels);
        }

        [Fact]
        public void DebugPageOnThisMachineGoesThroughLogoAndTitleToANewGame()
        {
            // A fresh device: the debug start page's patch source "this machine" (the fourth
            // choice), an account, and its local-server button; the scenes come as the engine
            // loads them.
            TestWorld.Reset();
            // The originals are read before anything changes, so the finally block can put the
            // scene loader back and clear the input.
            GUI.ClearInput();
            AssetBundlesManager bundles = AssetBundlesManager.Singleton;
            LoginManager login = DataSingleton<LoginManager>.Inst;
            Func<string, bool> loader = EngineLoop.SceneLoader;
            // The patch URL and the local-server flag are cleared so that only the debug page's
            // buttons can set the values checked below.
            bundles.m_PatchUrl = string.Empty;
            login.LoginLocalServer = false;
            GameGlobal.m_bGamePassReturnToStart = false;
            // Builds only Logo and Start, and returns true for just those two names; a request
            // such as ST500 is still recorded but builds nothing.
            EngineLoop.SceneLoader = name =>
            {
                if (name == "Logo")
                {
                    TitleScene.Logo();
                }
                else if (name == "Start")
                {
                    TitleScene.Build();
                }
                return name == "Logo" || name == "Start";
            };
            try
            {
                // The same address LoginManager uses under LoginLocalServer; the using block shuts
                // it down even when an assertion fails.
                using (GameServer server = new GameServer("http://localhost:12475/"))
                {
                    server.Start();
                    new GameObject("DebugSetting").AddComponent<DebugSetting>();
                    // One frame lets the debug page lay out its controls before any input is
                    // simulated.
                    EngineLoop.RunFrame();
                    // Each press gets its own frame so the page sees three separate clicks; the
                    // third one lands on the choice checked against m_PatchUrl_Local.
                    for (int i = 0; i < 3; i++)
                    {
                        GUI.PressButton("切換PatchServer");
                        EngineLoop.RunFrame();
                    }
                    // The typed account is kept under PreviousAccountKey, as the assertion below
                    // reads back.
                    GUI.SetTextField("Account:", "town01");
                    EngineLoop.RunFrame();
                    GUI.PressButton("連本機Server");
                    EngineLoop.RunFrame();
                    Assert.Equal(bundles.m_PatchUrl_Local, bundles.m_PatchUrl);
                    Assert.True(login.LoginLocalServer);
                    Assert.Equal("town01", PlayerPrefs.GetString(DebugSetting.PreviousAccountKey));

                    // Logo: with no save, the version check must pass before the preface, skipped.
                    GameObject story = TitleScene.Control("cFormLogo", "StartMoveGroup");
                    Assert.True(TitleScene.RunUntil(() => story.activeSelf, 200), "the version check did not pass");
                    Assert.Equal("1.0", login.LatestAppVersion);
                    // Sends a press-down only; DontRequireReceiver keeps SendMessage quiet if no
                    // component handles OnPress.
                    TitleScene.Control("cFormLogo", "BtnSkip").SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
                    // Three frames let Logo request Start, so the recorded order is Logo then
                    // Start.
                    EngineLoop.RunFrames(3);
                    Assert.Equal(new[] { "Logo", "Start" }, EngineLoop.LoadedLevels);

                    // The title's Start logs in to the server stand-in, then the patch runs.
                    TitleScene.Press("cFormStart", "BtnStart");
                    // StartGruop, spelled as the scene names it, is shown only once the patch has
                    // ended; this wait uses the 20 s cap.
                    CloudSaveTests.RunUntil(() => TitleScene.Control("cFormStart", "StartGruop").activeSelf);
                    Assert.False(string.IsNullOrEmpty(login.Token));
                    // The patch has registered config.pk.
                    Assert.NotNull(OBRERIX.CW.Game.AssetBundle.GetAssetBundle("config.pk"));

                    // Restart, then the confirm button of its dialog, must start a new game that
                    // asks for ST500.
                    TitleScene.Press("cFormStart", "BtnReStart");
                    TitleScene.Press("cFormStart", "Button-ErrorMessage");
                    Assert.True(TitleScene.RunUntil(() => EngineLoop.LoadedLevels.Contains("ST500"), 1000), "ST500 was not loaded");
                }
            }
            finally
            {
                // Restored to the local source, not to the empty value read above, so later tests
                // patch from local files.
                bundles.m_PatchUrl = bundles.m_PatchUrl_Local;
                login.ShowLogMessage = false;
                // Later tests get the engine's own scene loader back.
                EngineLoop.SceneLoader = loader;
                GUI.ClearInput();
            }
        }

        [Fact]
        public void LogoVersionCheckThatFailsOrReadsAWebPageShowsNoInternetOverHttps()
        {
            // No save: the unreachable CDN, then a local source whose version file is a network's
            // sign-in page.
            foreach (bool localServer in new[] { false, true })
            {
                TestWorld.Reset();
                // Clears the private static _Inst so the next Inst access builds a fresh
                // LoginManager; otherwise the first pass's state, such as IsForceUseHttp, would
                // carry into the second.
                typeof(DataSingleton<LoginManager>).GetField("_Inst", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
                LoginManager login = DataSingleton<LoginManager>.Inst;
                // With false the check goes to the unreachable CDN; with true it reads the local
                // source, which the helper replaces with a sign-in page.
                login.LoginLocalServer = localServer;
                GameGlobal.m_bGamePassReturnToStart = false;
                WithSignInPageAsVersionFile(() =>
                {
                    TitleScene.Logo();
                    GameObject error = TitleScene.Control("cFormLogo", "ErrorMessageGroup");
                    Assert.True(TitleScene.RunUntil(() => error.activeSelf, 200), "no error shown");
                });
                // Both failures must show the same message, GetPreString(1, 3).
                Assert.Equal(StringDataManager.Singleton.GetPreString(1, 3), TitleScene.Control("cFormLogo", "LabelErrorMessage").GetComponent<UILabel>().text);
                // Neither failure may make the login manager switch to plain HTTP.
                Assert.False(login.IsForceUseHttp);
            }
        }

        /// <summary>
        /// Runs act with the local patch source's version file, as the game reads it under
        /// LoginLocalServer, being a network's sign-in page in the device folder.
        /// </summary>
        static void WithSignInPageAsVersionFile(System.Action act)
        {
            AssetBundlesManager bundles = AssetBundlesManager.Singleton;
            // The field is written through reflection here; the shipped value is kept so the
            // finally block can put it back for later tests.
            FieldInfo local = typeof(AssetBundlesManager).GetField("m_PatchUrl_Local");
            string shipped = bundles.m_PatchUrl_Local;
            // A page of HTML stands where the game expects a version number, which the Logo and
            // the upload must treat as a failure.
            File.WriteAllText(Path.Combine(EngineLoop.PersistentDataPath, "AppVersion.txt"), "<html><body><p>Sign in<br></body></html>");
            local.SetValue(bundles, EngineLoop.PersistentDataPath + "/");
            try
            {
                act();
            }
            finally
            {
                local.SetValue(bundles, shipped);
            }
        }

        [Fact]
        public void PatchFromLocalSourceRegistersConfigAndShowsTitleChoices()
        {
            // Reset returns the device folder, used below to find the written patch list.
            string device = TestWorld.Reset();
            // Kept to prove the patch registers a new bundle and does not just leave the old one.
            AssetBundle before = OBRERIX.CW.Game.AssetBundle.GetAssetBundle("config.pk");
            OBRERIX.CW.Game.AssetBundle.m_PatchUrl = OBRERIX.CW.Game.AssetBundle.m_PatchUrl_Local;
            TitleScene.Build();
            EngineLoop.RunFrames(2);

            // The patch is shown directly, with no login before it.
            TitleScene.Patch.Show();
            Assert.True(TitleScene.RunUntil(() => TitleScene.Control("cFormStart", "StartGruop").activeSelf, 3000), "PatchEnd was not called");

            AssetBundle config = OBRERIX.CW.Game.AssetBundle.GetAssetBundle("config.pk");
            Assert.NotNull(config);
            Assert.NotSame(before, config);
            Assert.False(TitleScene.Control("cFormPatch", "Group").activeSelf);
            // The patch writes its file list into the device's PatchData folder.
            Assert.True(File.Exists(Path.Combine(device, "PatchData", "PatchFiles_Android_1.0_1.txt")));
            // Takes the first non-empty line that does not start with '#', drops a trailing '\r'
            // from CRLF text and splits on tabs; for a row "1\t3\tText", GetString(1, 3) must now
            // return "Text".
            string[] row = ((TextAsset)config.LoadAsset("StringDataEN.txt")).text.Split('\n')
                .First(l => l.Length > 0 && l[0] != '#').TrimEnd('\r').Split('\t');
            Assert.Equal(row[2], OBRERIX.CW.Game.StringData.GetString(int.Parse(row[0]), int.Parse(row[1])));
            // The stage table is filled from the new config too.
            Assert.NotEmpty(OBRERIX.CW.Game.StageData.m_StageDataNodeList);
        }

        [Fact]
        public void PatchSourceWithoutVersionFileShowsErrorAndRegistersNothing()
        {
            TestWorld.Reset();
            AssetBundle before = OBRERIX.CW.Game.AssetBundle.GetAssetBundle("config.pk");
            // Only PatchConfig.txt is copied, so the version file is missing.
            PatchFromUntilError(new[] { "PatchConfig.txt" }, () =>
            {
                // The message is GetPreString(1, 31), and config.pk is still the bundle from
                // before the patch.
                Assert.Equal(StringDataManager.Singleton.GetPreString(1, 31), TitleScene.Control("cFormPatch", "Label-ErrorMessage").GetComponent<UILabel>().text);
                Assert.Same(before, OBRERIX.CW.Game.AssetBundle.GetAssetBundle("config.pk"));
            });
        }

        [Fact]
        public void PatchSourceMissingABundleFolderShowsErrorAndRetryPatchesEveryFolder()
        {
            TestWorld.Reset();
            AssetBundle before = OBRERIX.CW.Game.AssetBundle.GetAssetBundle("config.pk");
            // Only the first folder (Config) is there: listing the second one fails.
            string[] names = { "PatchConfig.txt", "PatchVersion_Android.txt", "PatchFiles_Android_1.0_1.txt" };
            // Every file under Android/Config, including subfolders.
            string[] config = Directory.GetFiles(Path.Combine(EngineLoop.StreamingAssetsPath, "Android", "Config"), "*", SearchOption.AllDirectories);
            string[] all = Directory.GetFiles(Path.Combine(EngineLoop.StreamingAssetsPath, "Android"), "*", SearchOption.AllDirectories);
            // Paths are made relative to StreamingAssetsPath, for example Android/Config/..., so
            // the copies keep the same layout inside PatchSource.
            PatchFromUntilError(names.Concat(config.Select(f => Path.GetRelativePath(EngineLoop.StreamingAssetsPath, f))).ToArray(), () =>
            {
                // After the error the missing folders are filled in; overwrite is true because the
                // Config files are already there.
                string source = Path.Combine(EngineLoop.PersistentDataPath, "PatchSource");
                foreach (string file in all)
                {
                    string to = Path.Combine(source, Path.GetRelativePath(EngineLoop.StreamingAssetsPath, file));
                    Directory.CreateDirectory(Path.GetDirectoryName(to));
                    File.Copy(file, to, true);
                }
                // The error dialog's button starts the patch again, which must now go through
                // every folder and register a new config.pk.
                TitleScene.Press("cFormPatch", "Button-ErrorMessage");
                Assert.True(TitleScene.RunUntil(() => TitleScene.Control("cFormStart", "StartGruop").activeSelf, 3000), "the retried patch did not end");
                Assert.NotSame(before, OBRERIX.CW.Game.AssetBundle.GetAssetBundle("config.pk"));
            });
        }

        /// <summary>
        /// Patches from a source that holds only the named files of the local patch source, and
        /// waits for the patch screen's error; the title's start group stays hidden.
        /// </summary>
        static void PatchFromUntilError(string[] names, System.Action check)
        {
            string source = Path.Combine(EngineLoop.PersistentDataPath, "PatchSource");
            Directory.CreateDirectory(source);
            foreach (string name in names)
            {
                // Creates each file's subfolder first, since File.Copy does not create folders.
                Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(source, name)));
                // Without overwrite, File.Copy throws if the file already exists, so the source
                // folder must not already hold these names.
                File.Copy(Path.Combine(EngineLoop.StreamingAssetsPath, name), Path.Combine(source, name));
            }
            // The source ends with '/', in the same form as the local source's URL.
            OBRERIX.CW.Game.AssetBundle.m_PatchUrl = source + "/";
            try
            {
                TitleScene.Build();
                EngineLoop.RunFrames(2);
                TitleScene.Patch.Show();
                GameObject error = TitleScene.Control("cFormPatch", "Group-ErrorMessage");
                // Waits up to 600 for the patch screen's error group.
                Assert.True(TitleScene.RunUntil(() => error.activeSelf, 600), "no error shown");
                // A failed patch must not reveal the title choices.
                Assert.False(TitleScene.Control("cFormStart", "StartGruop").activeSelf);
                check();
            }
            finally
            {
                // Put back to the local source, not to whatever value was there before.
                OBRERIX.CW.Game.AssetBundle.m_PatchUrl = OBRERIX.CW.Game.AssetBundle.m_PatchUrl_Local;
            }
        }

        [Fact]
        public void ContinueLoadsTheSaveAndAsksForTheMap()
        {
            // The earlier session's player object is kept to compare with the one that Continue
            // loads.
            PlayerStatus earlier = WriteSave(4321);
            Offline(() =>
            {
                TitleScene.Build();
                TitleScene.PressStartAndPatch();
                TitleScene.Press("cFormStart", "BtnContinuation");

                PlayerStatus next = PlayerStatus.m_Instance;
                // Continue builds a new PlayerStatus from the save, not the object left over from
                // the earlier session.
                Assert.NotSame(earlier, next);
                Assert.Equal(4321, next.Money);
                Assert.Equal("C001", next.m_strUseCharID);
                // 101 x 5 is the item WriteSave added; 611 comes from the new-game data.
                Assert.Equal(new[] { (101, 5) }, next.m_BackpackList.Select(b => (b.m_ItemDataNode.m_iID, b.m_iAmount)));
                Assert.Equal(new[] { 611 }, next.m_EquippackList.Select(e => e.m_ItemDataNode.m_iID));
                // Characters and their skills are flattened into (char, level, weapon level,
                // skill, skill level) tuples, so the order and every value must match.
                Assert.Equal(
                    earlier.m_CharList.SelectMany(c => c.m_SkillList.Select(k => (c.m_strCharID, c.m_iLevel, c.m_iWeaponLevel, k.m_iSkillID, k.m_iLevel))),
                    next.m_CharList.SelectMany(c => c.m_SkillList.Select(k => (c.m_strCharID, c.m_iLevel, c.m_iWeaponLevel, k.m_iSkillID, k.m_iLevel))));
                Assert.Equal(
                    earlier.m_BuildingDataList.Select(b => (b.m_iID, b.m_iLv, b.m_bOpen, b.m_iType)),
                    next.m_BuildingDataList.Select(b => (b.m_iID, b.m_iLv, b.m_bOpen, b.m_iType)));
                // Continue asks for the map, ST000.
                Assert.True(TitleScene.RunUntil(() => EngineLoop.LoadedLevels.Contains("ST000"), 1000), "ST000 was not loaded");
            });
        }

        [Fact]
        public void RestartConfirmedStartsANewGameAndTheFirstTutorial()
        {
            WriteSave(4321);
            Offline(() =>
            {
                TitleScene.Build();
                TitleScene.PressStartAndPatch();
                TitleScene.Press("cFormStart", "BtnReStart");
                TitleScene.Press("cFormStart", "Button-ErrorMessage");

                Assert.Equal("C001", PlayerStatus.m_Instance.m_strUseCharID);
                // Restart discards the save, so the 4321 money is gone and the new-game equipment
                // 611 is back.
                Assert.Equal(0, PlayerStatus.m_Instance.Money);
                Assert.Contains(PlayerStatus.m_Instance.m_EquippackList, e => e.m_ItemDataNode.m_iID == 611);
                Assert.True(TitleScene.RunUntil(() => EngineLoop.LoadedLevels.Contains("ST500"), 1000), "ST500 was not loaded");
            });
        }

        [Fact]
        public void LogoTellsThePrefaceOfflineAndAsksForTitle()
        {
            // A device that has played before: the version check cannot reach its host, and with
            // a save the game goes on without it. Played to the end: five pages of 6 s each.
            TestWorld.Reset();
            // A Save flag of 1 marks a device that has played before, so a failed version check
            // does not block the Logo.
            PlayerPrefs.SetInt("Save", 1);
            GameGlobal.m_bGamePassReturnToStart = false;
            TitleScene.Logo();
            GameObject story = TitleScene.Control("cFormLogo", "StartMoveGroup");
            Assert.True(TitleScene.RunUntil(() => story.activeSelf, 200), "the preface did not start");
            Assert.False(TitleScene.Control("cFormLogo", "ErrorMessageGroup").activeSelf);
            // Page 0's picture is loaded into the base texture and shown.
            Assert.NotNull(TitleScene.Control("cFormLogo", "MoveImageBase").GetComponent<UITexture>().mainTexture);
            Assert.True(TitleScene.Control("cFormLogo", "MoveImage").activeSelf, "page 0's picture was not loaded");
            Assert.True(TitleScene.RunUntil(() => EngineLoop.LoadedLevels.Count > 0, 3000), "Start was not asked for");
            Assert.Equal(new[] { "Start" }, EngineLoop.LoadedLevels);
            // Five pages of 6 s each mean at least 30 s of game time before Start is requested.
            Assert.True(Time.time >= 5 * 6f, "the pages were cut short");

            // Skip on press-down leaves at once.
            TestWorld.Reset();
            PlayerPrefs.SetInt("Save", 1);
            TitleScene.Logo();
            story = TitleScene.Control("cFormLogo", "StartMoveGroup");
            Assert.True(TitleScene.RunUntil(() => story.activeSelf, 200), "the preface did not start");
            // The preface is skipped on press-down alone; one frame later Start has been
            // requested.
            TitleScene.Control("cFormLogo", "BtnSkip").SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
            EngineLoop.RunFrame();
            Assert.Equal(new[] { "Start" }, EngineLoop.LoadedLevels);
        }

        [Fact]
        public void LoadConfirmedOnANewDeviceBringsTheServerSaveAndStartsTheGame()
        {
            // The server outlives TestWorld.Reset below, so the upload from the first device is
            // still there for the second one.
            using (GameServer server = new GameServer("http://localhost:12475/"))
            {
                server.Start();
                LoginManager.Inst.LoginLocalServer = true;
                // The first phone: signed in, played, uploaded from the system menu (its version
                // check reads the local patch source's version file).
                CloudSaveTests.NewDevice();
                PlayerStatus player = PlayerStatus.m_Instance;
                player.SetFirstPlayData();
                player.AddMoney(2345);
                // 150 experience brings C001 to level 2, as read back on the new device.
                player.AddExp(player.GetChar("C001"), 150);
                player.AddCharacterData("C002");
                player.AddItem(101, 60, false);
                player.AddItem(402, 5, false);
                // AddEquip's type 1 rolls 612's bonuses; with the new-game 611 there are two
                // entries, and Equips captures both with their rolls.
                player.AddEquip(1, 612, false);
                new NBCommandAddNewbieSchedule("Teaching3").Execute();
                new NBCommandAddNewbieSchedule("Teaching1004").Execute();
                string[] equips = Equips(player);
                Assert.Equal(2, equips.Length);
                // A null callback, since only the sign-in matters here.
                LoginManager.Inst.LoginThirdPartyAccount(null);
                CloudSaveTests.Login();
                // The earlier game has left its stage: the system menu uploads only outside a battle.
                GameGlobal.OnEndBattle(true);
                UISystem system = SocialTests.SystemMenu(ScreenTree.Town());
                EngineLoop.RunFrame();
                system.Show();
                ScreenTree.Tap(ScreenTree.Part(system, "BtnSystem"));
                // A version file that is a network's sign-in page stops the upload with an alert.
                WithSignInPageAsVersionFile(() => ScreenTree.Tap(ScreenTree.Part(system, "UploadGroup")));
                Assert.Equal(OBRERIX.CW.Game.StringData.GetString(15, 306), ScreenTree.Part(system, "LabelMsg").GetComponent<UILabel>().text);
                Assert.False(ScreenTree.Part(system, "UploadMask").activeSelf);
                // BtnBreak dismisses the alert; the next tap reads the real version file and asks
                // for confirmation with 15, 310.
                ScreenTree.Tap(ScreenTree.Part(system, "BtnBreak"));
                ScreenTree.Tap(ScreenTree.Part(system, "UploadGroup"));
                Assert.Equal(OBRERIX.CW.Game.StringData.GetString(15, 310), ScreenTree.Part(system, "LabelMsg").GetComponent<UILabel>().text);
                ScreenTree.Tap(ScreenTree.Part(system, "BtnOk"));
                // After the upload finishes, one more frame lets the menu show its done message,
                // 15, 319.
                CloudSaveTests.RunUntil(() => UploadSaveDataManager.Inst.IsUploadFinish);
                EngineLoop.RunFrame();
                Assert.Equal(OBRERIX.CW.Game.StringData.GetString(15, 319), ScreenTree.Part(system, "LabelMsg").GetComponent<UILabel>().text);

                // A new phone: Start signs in and patches; Load, then confirm.
                TestWorld.Reset();
                OBRERIX.CW.Game.AssetBundle.m_PatchUrl = OBRERIX.CW.Game.AssetBundle.m_PatchUrl_Local;
                TitleScene.Build();
                EngineLoop.RunFrames(2);
                TitleScene.Press("cFormStart", "BtnStart");
                CloudSaveTests.RunUntil(() => TitleScene.Control("cFormStart", "StartGruop").activeSelf);
                TitleScene.Press("cFormStart", "BtnLoad");
                TitleScene.Press("cFormStart", "Button-ErrorMessage");
                // Waits until the loaded game asks for its first level.
                CloudSaveTests.RunUntil(() => EngineLoop.LoadedLevels.Count > 0);

                // What only the server's save holds; that game had not done Teaching1, so
                // StartGame begins it.
                player = PlayerStatus.m_Instance;
                Assert.Equal(2345, player.Money);
                Assert.Equal(new[] { "C001", "C002" }, player.m_CharList.Select(c => c.m_strCharID));
                Assert.Equal(150, player.GetChar("C001").m_iExp);
                Assert.Equal(2, player.GetChar("C001").m_iLevel);
                // A single add of 60 fits within 101's stack, so it is one entry.
                Assert.Equal(new[] { "101x60", "402x5" }, player.m_BackpackList.Select(b => b.m_ItemDataNode.m_iID + "x" + b.m_iAmount));
                Assert.Equal(equips, Equips(player));
                // Teaching1 is not in the finished list, which is why the first tutorial, ST500,
                // is requested.
                Assert.Equal(new[] { "Teaching3", "Teaching1004" }, OBRERIX.CW.Game.NewbieCommand.GetFinishNewbieIDList());
                // Loading the server's save marks this device as having a save.
                Assert.Equal(1, PlayerPrefs.GetInt("Save"));
                Assert.Equal(new[] { "ST500" }, EngineLoop.LoadedLevels);
            }
        }

        [Fact]
        public void EscapeQuitsAtTheTitleAndTakesAStageBackToTheMap()
        {
            // The title: the game quits and asks for no level.
            PressEscapeIn("Start", () => TitleScene.Build());
            Assert.True(EngineLoop.QuitRequested, "the game did not quit");
            Assert.Equal(new[] { "Start" }, EngineLoop.LoadedLevels);

            // A stage: the movie events are saved and the map is asked for through the loading screen.
            PressEscapeIn("ST0001", () => TitleScene.LoadingForm());
            Assert.False(EngineLoop.QuitRequested);
            Assert.True(File.Exists(Path.Combine(EngineLoop.PersistentDataPath, "SaveData", "MovieEventData.SD")), "the movie events were not saved");
            Assert.True(TitleScene.Control("cFormLoading", "Group").activeSelf, "the loading screen is not shown");
            Assert.True(TitleScene.RunUntil(() => EngineLoop.LoadedLevels.Count > 1, 1000), "no level was asked for");
            Assert.Equal(new[] { "ST0001", "ST000" }, EngineLoop.LoadedLevels);
        }

        /// <summary>
        /// A game in play enters the scene (its objects built by the given builder), and a person
        /// presses the back key once.
        /// </summary>
        private static void PressEscapeIn(string scene, Action buildScene)
        {
            TestWorld.Reset();
            TestWorld.LoadConfig();
            GameGlobal.m_bGamePassReturnToStart = false;
            TitleScene.GameInPlay();
            // Loads the scene at once, so it is the first entry in LoadedLevels.
            EngineLoop.LoadLevelNow(scene);
            buildScene();
            // Two frames let the scene's objects start before the key is sent.
            EngineLoop.RunFrames(2);
            // The key is held for exactly one frame and then released, so it counts as a single
            // press.
            Input.SetKey(KeyCode.Escape, true);
            EngineLoop.RunFrame();
            Input.SetKey(KeyCode.Escape, false);
        }

        /// <summary>
        /// A save left on a fresh device by an earlier session (a new game with some money, an item
        /// and the first tutorial done), written by the game's own save code; then a new session starts.
        /// </summary>
        private static PlayerStatus WriteSave(int money)
        {
            TestWorld.Reset();
            TestWorld.LoadConfig();
            // Named GameSetting, as NewDevice also names it.
            PlayerStatus player = new GameObject("GameSetting").AddComponent<PlayerStatus>();
            player.SetFirstPlayData();
            player.AddMoney(money);
            player.AddItem(101, 5, false);
            // Only the basis data and the backpack are written; everything else comes from the
            // new-game data on load.
            CSaveLoadData.SaveBasisData();
            CSaveLoadData.SaveBackpackData();
            // Marks the first tutorial as done, so Continue goes to the map and not to ST500.
            PlayerPrefs.SetInt("Teaching1", 1);
            // Starts a new session; the returned player is the earlier session's object, which
            // ContinueLoadsTheSaveAndAsksForTheMap compares against.
            EngineLoop.Reset();
            OBRERIX.CW.Game.AssetBundle.m_PatchUrl = OBRERIX.CW.Game.AssetBundle.m_PatchUrl_Local;
            return player;
        }

        // Equipment with its rolled bonuses (612 is rolled by AddEquip's type 1).
        private static string[] Equips(PlayerStatus player)
        {
            // Each entry becomes "id,hp,mp,def,mdef", so comparing the arrays compares the rolled
            // bonuses as well as the ids.
            return player.m_EquippackList.Select(b => string.Join(",", b.m_ItemDataNode.m_iID, b.m_iIncreaseHP,
                b.m_iIncreaseMP, b.m_iIncreaseDef, b.m_iIncreaseMDef)).ToArray();
        }

        /// <summary>
        /// The device offline: Start with a save goes straight to the patch (no account binding)
        /// and Continue skips its server login, so nothing reaches for the game's fixed hosts.
        /// </summary>
        private static void Offline(Action run)
        {
            // The old reachability is put back in the finally block so later tests see the network
            // as before.
            NetworkReachability old = EngineLoop.InternetReachability;
            EngineLoop.InternetReachability = NetworkReachability.NotReachable;
            try
            {
                run();
            }
            finally
            {
                EngineLoop.InternetReachability = old;
            }
        }
    }
}
