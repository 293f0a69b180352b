using System.Collections.Generic;
using OBRERIX.CW;
using OBRERIX.CW.UI;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // Cutscenes, tutorials, the debug console and the tower.
    [Collection("Engine")]
    public class EventTests
    {
        /// <summary>
        /// Cutscene 100001 (MovieEventXml bundle): SaveMovieID, a camera zoom and follow, a dialogue
        /// of talk 1 (two lines), OpenUI (NPC 23's store), a delay, then NextMovieID ends the show.
        /// </summary>
        [Fact]
        public void CutsceneRecordsItsIdAndEndsAfterTheDialogue()
        {
            PlayerStatus player = EventWorld.NewGame();
            EventWorld.LoadMovieEvents();
            EventWorld.MainCamera();
            MovieEventCamera movieCamera = EventWorld.MovieActors();
            EngineLoop.RunFrame();
            UIMovieEvent ui = EventWorld.MovieEventForm();
            player.BuildingOpenCheck();   // the item shop (building 300) is up, as after the first stage
            PlayerPrefs.SetInt("Teaching1003", 1);   // the store's first-visit tutorial was played
            UIStore store = ScreenTree.Store(ScreenTree.Town());
            EngineLoop.RunFrame();
            int ended = 0;
            ui.onEndMovie += () => ended++;

            ui.show("100001", 3);
            Assert.Contains("100001", player.m_MovieEventIDList);
            Assert.True(GameGlobal.m_bPlayMovie);

            // Each line types out; a tap shows it whole, the next tap goes on.
            UILabel talk = ui.GetComponentInChildren<UILabel>(true);
            EventWorld.Tap(ui, "Background");
            Assert.Equal(OBRERIX.CW.Game.StringData.GetString(22, 1), talk.text);
            EventWorld.Tap(ui, "Background");
            EventWorld.Tap(ui, "Background");
            Assert.Equal(OBRERIX.CW.Game.StringData.GetString(22, 2), talk.text);
            Assert.False(ScreenTree.Part(store, "Group").activeSelf);
            EventWorld.Tap(ui, "Background");
            Assert.Equal(0, ended);
            Assert.True(ScreenTree.Part(store, "ItemBackgroud").activeInHierarchy, "the store did not open");   // its first item

            // The delay (0.5 s), then the end; the camera left its zoom and followed the target.
            Assert.True(EventWorld.RunUntil(() => ended == 1, 60), "the cutscene did not end");
            Assert.False(GameGlobal.m_bPlayMovie);
            Assert.Equal(-5f, movieCamera.transform.position.z, 2);
            Assert.True(movieCamera.transform.position.x > 2f, "the camera did not follow after its zoom");
        }

        /// <summary>
        /// Cutscene 100002 ends in BackStart: after its delay the move screen leaves the stage (stage
        /// cleared, HP refilled) and the loading screen takes the game back to its start, "Logo".
        /// </summary>
        [Fact]
        public void CutsceneEndingInBackStartLeavesForTheStart()
        {
            PlayerStatus player = EventWorld.NewGame();
            EventWorld.LoadMovieEvents();
            EventWorld.MainCamera();
            EventWorld.MovieActors();
            EngineLoop.RunFrame();
            UIMovieEvent ui = EventWorld.MovieEventForm();
            EventWorld.LoadingForm();
            EventWorld.MoveForm();
            EngineLoop.RunFrame();
            GameGlobal.m_iStageID = 11101;   // in a stage
            GameGlobal.m_iStageIndex = 1;
            player.m_iNowHp = 1;
            try
            {
                ui.show("100002", 3);
                EngineLoop.RunFrame();
                Assert.Equal(11101, GameGlobal.m_iStageID);

                Assert.True(EventWorld.RunUntil(() => EngineLoop.LoadedLevels.Contains("Logo"), 300), "Logo was not loaded");
                Assert.True(GameGlobal.m_bGamePassReturnToStart);
                Assert.Equal(0, GameGlobal.m_iStageID);
                Assert.Equal(player.m_iMaxHp, player.m_iNowHp);
            }
            finally
            {
                // The script never reaches EndShow, so the movie flag stays set as the game leaves it.
                GameGlobal.m_bGamePassReturnToStart = false;
                GameGlobal.m_bPlayMovie = false;
            }
        }

        /// <summary>
        /// The monster container found (or made) for a battle is dropped when the battle ends, so
        /// the next battle's "MonsterGroup" is found.
        /// </summary>
        [Fact]
        public void MonsterContainerIsLookedUpAgainAfterABattle()
        {
            TestWorld.Reset();
            Transform made = MapUtility.GetMonsterContainTrans(true);
            GameObject next = new GameObject("MonsterGroup");
            next.tag = "MonsterGroup";
            Assert.Same(made, MapUtility.GetMonsterContainTrans(true));

            GameGlobal.OnEndBattle(true);
            Assert.Same(next.transform, MapUtility.GetMonsterContainTrans(true));
        }

        [Fact]
        public void FirstTutorialRunsToItsStageAndIsMarkedDone()
        {
            EventWorld.NewGame();
            EventWorld.LoadingForm();
            EngineLoop.RunFrame();

            OBRERIX.CW.Game.NewbieCommand.StartNewbie("Teaching1", true);

            NewbieDataNode node = OBRERIX.CW.Game.NewbieCommand.GetNewbieDataNode();
            Assert.Equal(node.commands.Count, node.m_iNowIndex);
            Assert.Equal(1, PlayerPrefs.GetInt("Teaching1"));
            Assert.Equal("Teaching1", PlayerPrefs.GetString("Newbie"));
            Assert.Equal("Teaching1", PlayerStatus.m_Instance.m_strPlayNewbie);
            Assert.Equal("Teaching2", OBRERIX.CW.Game.NewbieCommand.GetNextNewbieID());
            Assert.Equal(500, GameGlobal.m_iStageID);
            Assert.True(EventWorld.RunUntil(() => EngineLoop.LoadedLevels.Contains("ST500"), 300), "ST500 was not loaded");
        }

        /// <summary>
        /// A new hero (C003) joins: closing the system menu's message about it, as the map shows it,
        /// starts that hero's tutorial, whose stage is 501 in the scene ST501.
        /// </summary>
        [Fact]
        public void NewHeroMessageStartsItsTutorialStage()
        {
            PlayerStatus player = EventWorld.NewGame();
            EventWorld.LoadingForm();
            UISystem system = SocialTests.SystemMenu(ScreenTree.Town());
            EngineLoop.RunFrame();

            player.AddCharacterData("C003");
            system.Show();
            system.SetMsg(string.Format(OBRERIX.CW.Game.StringData.GetString(15, 178), OBRERIX.CW.Game.StringData.GetString(11, 3)), (int)MSGType.MTYPE_Alert);
            ScreenTree.Tap(ScreenTree.Part(system, "BtnBreak"));

            Assert.Equal("C003", player.m_strUseCharID);
            Assert.Equal(501, GameGlobal.m_iStageID);
            Assert.True(EventWorld.RunUntil(() => EngineLoop.LoadedLevels.Contains("ST501"), 300), "ST501 was not loaded");
        }

        [Fact]
        public void ConsoleRunsTypedCommands()
        {
            PlayerStatus player = EventWorld.NewGame();
            EngineLoop.RunFrame();
            EventWorld.OpenConsole();
            List<string> log = new List<string>();
            Application.LogCallback onLog = (message, stack, type) => log.Add(message);
            Application.logMessageReceived += onLog;
            try
            {
                int money = player.Money;
                EventWorld.Type("addmoney 500");
                Assert.Equal(money + 500, player.Money);

                EventWorld.Type("nosuch");
                Assert.Contains("no command", log);
                Assert.Equal(money + 500, player.Money);
            }
            finally
            {
                Application.logMessageReceived -= onLog;
            }
        }

        /// <summary>
        /// Into the tower and on to floor 2 with the console's "tower" command; each floor is the
        /// scene ST1001, started by its opening cutscene's end (UIAside, UIMovieEvent, UIMove).
        /// </summary>
        [Fact]
        public void TowerFloorsCarryHpAndMp()
        {
            PlayerStatus player = EventWorld.NewGame();
            EventWorld.LoadingForm();
            EngineLoop.RunFrame();
            EventWorld.OpenConsole();

            EventWorld.Type("tower 0");
            Assert.True(EventWorld.RunUntil(() => player.m_iTowerLevel == 1, 300), "floor 1 did not start");
            Assert.True(GameObject.Find("MP1") != null && GameObject.Find("MP2") == null);
            Assert.Equal(player.m_iMaxHp, player.m_iNowHp);

            player.m_iNowHp = 100;
            player.m_iNowMp = 10;
            EventWorld.OpenConsole();
            EventWorld.Type("tower 2");
            Assert.True(EventWorld.RunUntil(() => player.m_iTowerLevel == 2, 300), "floor 2 did not start");

            Assert.True(GameObject.Find("MP2") != null && GameObject.Find("MP1") == null);
            Assert.Equal(100, player.m_iNowHp);
            Assert.Equal(10, player.m_iNowMp);
            Assert.Equal(1002, GameGlobal.m_iStageID);
        }
    }
}
