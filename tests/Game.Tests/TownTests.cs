using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using OBRERIX.CW;
using OBRERIX.CW.UI;
using UnityEngine;
using Xunit;
using Random = UnityEngine.Random;

namespace Game.Tests
{
    /// <summary>
    /// Issue 9: a town NPC's talk, the debug start page and the game's log file.
    /// </summary>
    [Collection("Engine")]
    public class TownTests
    {
        private const string Town = "ST0001";

        [Fact]
        public void NpcShowsTalkMarkWhenHeroEntersAndTapOpensItsTalk()
        {
            Func<string, bool> loader = EngineLoop.SceneLoader;
            bool uncontrollable = GameGlobal.m_bUncontrollable;
            try
            {
                TalkToNpc();
            }
            finally
            {
                EngineLoop.SceneLoader = loader;
                GameGlobal.m_bUncontrollable = uncontrollable;
                GameGlobal.m_bOneTalk = false;
                GameGlobal.m_strNpcName = string.Empty;
                Input.SetTouches();
            }
        }

        private static void TalkToNpc()
        {
            PlayerStatus player = EventWorld.NewGame();
            Random.InitState(1);
            GameGlobal.m_bOneTalk = false;
            GameGlobal.m_bCantTouchOpenUI = false;
            EngineLoop.SceneLoader = name => name == Town && BuildTown();
            Application.LoadLevel(Town);
            EngineLoop.RunFrames(30);   // the hero lands
            NpcData npc = UnityEngine.Object.FindObjectOfType<NpcData>();
            UITalk talk = OBRERIX.CW.Game.UI.Get<UITalk>();
            Assert.False(npc.m_goTalkImage.activeSelf);

            // The hero walks into the NPC's trigger: physics reports it on the next fixed step.
            GameObject.FindWithTag("Player").transform.position = npc.transform.position + new Vector3(0f, 0.05f, 0f);
            EngineLoop.RunFrame();
            Assert.True(npc.m_goTalkImage.activeSelf, "no talk mark");
            Assert.Equal("N023", GameGlobal.m_strNpcName);

            // A tap on the NPC opens its talk (NPC 23's list holds talk 1).
            Vector3 screen = Camera.main.WorldToScreenPoint(npc.transform.position);
            Input.SetTouches(new Touch { position = new Vector2(screen.x, screen.y), phase = TouchPhase.Began });
            EngineLoop.RunFrame();
            Assert.True(player.m_bNpcTalk);
            EventWorld.Tap(talk, "Background");   // shows the whole line at once
            TalkLabels(talk, out string name, out string line);
            Assert.Equal("Welcome, traveller. Have a look at my goods.", line);   // talk 1's first line (message 1)
            Assert.Equal("Merchant", name);
        }

        [Fact]
        public void DebugPageTakesLocalPatchAndAccountThenLoadsLogo()
        {
            TestWorld.Reset();
            GUI.ClearInput();
            AssetBundlesManager bundles = AssetBundlesManager.Singleton;
            LoginManager login = DataSingleton<LoginManager>.Inst;
            string patch = bundles.m_PatchUrl, account = login.Account;
            bool showLog = login.ShowLogMessage, forceLoad = login.ForceLoadFromServer;
            Func<string, bool> loader = EngineLoop.SceneLoader;
            bundles.m_PatchUrl = string.Empty;
            EngineLoop.SceneLoader = null;
            try
            {
                new GameObject("DebugSetting").AddComponent<DebugSetting>();
                EngineLoop.RunFrame();
                for (int i = 0; i < 3; i++)   // default, in-house, outside, this machine
                {
                    GUI.PressButton("切換PatchServer");
                    EngineLoop.RunFrame();
                }
                GUI.SetTextField("Account:", "town01");
                EngineLoop.RunFrame();
                GUI.PressButton("登入");
                EngineLoop.RunFrame();

                Assert.Equal(bundles.m_PatchUrl_Local, bundles.m_PatchUrl);
                Assert.Equal("town01", login.Account);
                Assert.Equal("town01", PlayerPrefs.GetString(DebugSetting.PreviousAccountKey));
                Assert.Contains("Logo", EngineLoop.LoadedLevels);
            }
            finally
            {
                bundles.m_PatchUrl = patch;
                login.Account = account;
                login.ShowLogMessage = showLog;
                login.ForceLoadFromServer = forceLoad;
                EngineLoop.SceneLoader = loader;
                GUI.ClearInput();
            }
        }

        [Fact]
        public void LoggedMessageIsDumpedToTheLogFileAfterTheInterval()
        {
            string device = TestWorld.Reset();
            string marker = Guid.NewGuid().ToString("N");
            DataSingleton<LogManager>.Inst.AddLog(LogManager.LogType.Normal, ClientLogMessage.MessageType.Error, "town {0} {1}", marker, 7);

            // The log file lives where the device folder was when LogManager started; look in the test devices.
            string root = Path.GetDirectoryName(device);
            string found = null;
            Stopwatch clock = Stopwatch.StartNew();
            while (found == null && clock.Elapsed < TimeSpan.FromSeconds(5))
            {
                Thread.Sleep(50);
                foreach (string file in Directory.GetFiles(root, "log_*.txt", SearchOption.AllDirectories))
                {
                    foreach (string text in ReadShared(file))
                    {
                        if (text.Contains(marker))
                        {
                            found = text;
                        }
                    }
                }
            }
            Assert.NotNull(found);
            Assert.Matches(@"^\[\d{4}-\d\d-\d\d \d\d:\d\d:\d\d\.\d\d\]\[Error\]town " + marker + " 7$", found);
        }

        // The dump may be writing the file while it is read.
        private static string[] ReadShared(string file)
        {
            try
            {
                using (var stream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                using (var reader = new StreamReader(stream))
                {
                    return reader.ReadToEnd().Split('\n', StringSplitOptions.RemoveEmptyEntries);
                }
            }
            catch (IOException)
            {
                return new string[0];
            }
        }

        private static void TalkLabels(UITalk talk, out string name, out string line)
        {
            name = line = null;
            foreach (UILabel label in talk.GetComponentsInChildren<UILabel>(true))
            {
                if (label.name == "LabelNameLeft")
                {
                    name = label.text;
                }
                else if (label.name == "LabelTalk")
                {
                    line = label.text.TrimEnd('\r');
                }
            }
        }

        /// <summary>
        /// The town scene's objects for the talk: ground, main camera, the hero C001, NPC 23 (its
        /// trigger, the collider a tap hits on the Touch layer, the hidden talk mark), the HUD
        /// (cFormControl, the parts its Start, Show and Hide reach) and the talk box (cFormTalk).
        /// </summary>
        private static bool BuildTown()
        {
            GameObject ground = new GameObject("Ground");
            ground.layer = (int)GameLayerEnum.Ground;
            ground.transform.position = new Vector3(0f, -1f, 0f);
            ground.AddComponent<BoxCollider2D>().size = new Vector2(200f, 2f);
            EventWorld.MainCamera();
            Camera.main.transform.position = new Vector3(0f, 1f, -10f);
            // The hero C001; the player's status holds it as the scene's move screen records it on waking.
            PlayerStatus.m_Instance.m_goPlayer = BattleWorld.Hero().gameObject;

            GameObject npc = new GameObject("N023");
            npc.SetActive(false);
            npc.layer = LayerMask.NameToLayer("Touch");
            npc.transform.position = new Vector3(6f, 0.5f, 0f);
            BoxCollider2D near = npc.AddComponent<BoxCollider2D>();
            near.isTrigger = true;
            near.size = new Vector2(3f, 3f);
            npc.AddComponent<BoxCollider>();
            NpcData data = npc.AddComponent<NpcData>();
            data.m_iNpcID = 23;
            data.m_goTalkImage = EventWorld.Child(npc, "TalkImage");
            data.m_goTalkImage.AddComponent<UISprite>();
            data.m_goTalkImage.SetActive(false);
            npc.SetActive(true);

            GameObject hud = EventWorld.Form("cFormControl");
            GameObject group = EventWorld.Child(hud, "Group");
            foreach (string name in new[] { "PlayerGroup", "PlayerHead", "PlayerHpBar", "PlayerHpIllusionBar", "PlayerMpBar",
                "BtnAtk", "BtnTalk", "BtnDefense", "BtnSprint", "BtnBigSkill", "BtnRightEffect", "BtnUpEffect", "BtnLfetEffect",
                "BtnDownEffect", "ItemBase1", "ItemBase2", "CDMask1", "CDMask2", "BossGroup", "TwoBossGroup" })
            {
                EventWorld.Child(group, name).AddComponent<UISprite>();
            }
            foreach (string name in new[] { "LabelPlayerLV", "LabelAmount1", "LabelAmount2" })
            {
                EventWorld.Child(group, name).AddComponent<UILabel>();
            }
            EventWorld.Child(group, "ItemIcon1").AddComponent<UITexture>();
            EventWorld.Child(group, "ItemIcon2").AddComponent<UITexture>();
            hud.AddComponent<UIControl>();

            GameObject form = EventWorld.Form("cFormTalk");
            GameObject box = EventWorld.Child(form, "Group");
            EventWorld.Child(box, "LabelTalk").AddComponent<UILabel>().gameObject.AddComponent<AudioSource>();
            EventWorld.Child(box, "NextPage").AddComponent<UISprite>();
            GameObject background = EventWorld.Child(box, "Background");
            background.AddComponent<UISprite>();
            background.AddComponent<BoxCollider>();
            EventWorld.Child(box, "LabelNameLeft").AddComponent<UILabel>();
            EventWorld.Child(box, "NameBaseLeft").AddComponent<UISprite>();
            EventWorld.Child(box, "LabelNameRight").AddComponent<UILabel>();
            EventWorld.Child(box, "NameBaseRight").AddComponent<UISprite>();
            EventWorld.Child(box, "BtnSkip").AddComponent<UISprite>();
            EventWorld.Child(box, "TalkHead1").AddComponent<UITexture>();
            EventWorld.Child(box, "TalkHead2").AddComponent<UITexture>();
            box.SetActive(false);
            form.AddComponent<UITalk>();
            return true;
        }
    }
}
