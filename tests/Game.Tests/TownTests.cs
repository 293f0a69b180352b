using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using OBRERIX.CW;
using OBRERIX.CW.UI;
using Spine;
using Spine.Unity;
using UnityEngine;
using Xunit;
using Random = UnityEngine.Random;

namespace Game.Tests
{
    /// <summary>
    /// A town NPC's talk and wandering, the cats, a stage's tutorial point and the game's
    /// log file.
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

            // Talk 1's last line ends in event 1/1: the NPC's store (store 1) opens.
            UIStore store = UnityEngine.Object.FindObjectOfType<UIStore>();
            EventWorld.Tap(talk, "Background");   // the hero's line
            EventWorld.Tap(talk, "Background");   // shown whole
            Assert.False(ScreenTree.Part(store, "Group").activeSelf);
            EventWorld.Tap(talk, "Background");   // the talk ends
            Assert.False(player.m_bNpcTalk);
            Assert.True(ScreenTree.Part(store, "ItemBackgroud").activeInHierarchy, "the store did not open");   // its first item
        }

        /// <summary>
        /// A cat the hero touches in stage 11101 hides and shows the HUD's "found" label; clearing the
        /// stage records and saves it; on the next start the town shows that cat with its call and hides
        /// the others.
        /// </summary>
        [Fact]
        public void CatTouchedInAStageIsSavedAndShownInTown()
        {
            PlayerStatus player = BattleWorld.Begin(1);
            UIControl hud = Hud();
            HeroControl hero = BattleWorld.Hero();
            player.m_goPlayer = hero.gameObject;   // as the stage's move screen records it on waking
            EngineLoop.RunFrames(30);   // the hero lands and shows the HUD

            GameObject cat = Spined("Cat3", new Vector3(5f, 0.05f, 0f), "idle", "sit", "walk");
            BoxCollider2D body = cat.AddComponent<BoxCollider2D>();
            body.isTrigger = true;
            body.size = new Vector2(0.8f, 0.8f);
            CatControl control = cat.AddComponent<CatControl>();
            control.m_iNumber = 3;
            control.m_fWalkVelocity = 1f;
            control.m_strIdleName = "idle";
            control.m_strSitIdleName = "sit";
            control.m_strWalkName = "walk";
            cat.SetActive(true);
            EngineLoop.RunFrames(20);
            Assert.True(cat.activeSelf);

            // The hero walks into the cat: physics reports it on the next fixed step.
            hero.transform.position = cat.transform.position;
            EngineLoop.RunFrame();
            Assert.False(cat.activeSelf);
            Assert.Equal(3, player.m_iGetCatNumber);
            UILabel found = Find(hud, "LabelPoint").GetComponent<UILabel>();
            Assert.True(found.gameObject.activeSelf);
            Assert.Equal("You found a cat!", found.text);

            player.SaveStageSchedule();   // the stage is cleared, as the clearing screen does
            Assert.Equal(new[] { 3 }, player.m_CatList);

            // The game starts again on this device and continues its save (UIStart), then the town's cats wake.
            EngineLoop.Reset();
            new GameObject("PlayerStatus").AddComponent<PlayerStatus>();
            CSaveLoadData.LoadCatData();
            TestWorld.LoadBundle("SoundPack");
            GameObject[] cats = new GameObject[2];
            for (int i = 0; i < 2; i++)
            {
                cats[i] = new GameObject("Cat" + (3 + i));
                cats[i].AddComponent<AudioSource>();
                cats[i].AddComponent<CityCatControl>().m_iIndex = 3 + i;
            }
            EngineLoop.RunFrame();
            Assert.True(cats[0].activeSelf, "the collected cat is not shown");
            Assert.Equal("Cat3", cats[0].GetComponent<AudioSource>().clip.name);   // its call
            Assert.False(cats[1].activeSelf, "a cat not collected is shown");
        }

        /// <summary>
        /// A town NPC walks to random points up to m_fMaxWalk either side of where it started,
        /// facing the way it walks, and rests between walks.
        /// </summary>
        [Fact]
        public void NpcWandersAroundItsPlaceFacingTheWayItWalks()
        {
            TestWorld.Reset();
            Random.InitState(5);
            GameObject go = Spined("N024", new Vector3(5f, 0f, 0f), "idle", "walk");
            NpcControl npc = go.AddComponent<NpcControl>();
            npc.m_fWalkVelocity = 2f;
            npc.m_strIdleName = "idle";
            npc.m_strWalkName = "walk";
            go.SetActive(true);
            Skeleton skeleton = go.GetComponent<SkeletonAnimation>().skeleton;

            int left = 0, right = 0, rest = 0;
            float x = go.transform.position.x;
            for (int i = 0; i < 3000; i++)   // a minute
            {
                EngineLoop.RunFrame();
                float dx = go.transform.position.x - x;
                x = go.transform.position.x;
                Assert.InRange(x, 5f - npc.m_fMaxWalk - 0.5f, 5f + npc.m_fMaxWalk + 0.5f);
                if (dx < 0f)
                {
                    Assert.True(skeleton.FlipX, "walks left facing right");
                    left++;
                }
                else if (dx > 0f)
                {
                    Assert.False(skeleton.FlipX, "walks right facing left");
                    right++;
                }
                else
                {
                    rest++;
                }
            }
            Assert.True(left > 50 && right > 50 && rest > 50, "left " + left + ", right " + right + ", rest " + rest);
        }

        /// <summary>
        /// NewbiePoint_MoveAndJump covers the screen from its Start; a second after the hero enters, the
        /// move tip shows on UINewbie and the pad is raised above the cover; at 3 s the jump tip raises
        /// Jump; pressing Jump lifts the cover and lowers both; at 6 s the tip closes.
        /// </summary>
        [Fact]
        public void MoveAndJumpPointShowsTipsAndCoversTheScreenUntilJumpIsPressed()
        {
            PlayerStatus player = BattleWorld.Begin(1);
            UIControl hud = Hud();
            UINewbie newbie = NewbieForm();
            HeroControl hero = BattleWorld.Hero();
            player.m_goPlayer = hero.gameObject;   // as the stage's move screen records it on waking
            EngineLoop.RunFrames(30);   // the hero lands and shows the HUD

            GameObject go = new GameObject("NewbiePoint_MoveAndJump");
            go.SetActive(false);
            go.transform.position = new Vector3(6f, 2f, 0f);
            BoxCollider2D box = go.AddComponent<BoxCollider2D>();
            box.isTrigger = true;
            box.size = new Vector2(4f, 10f);
            NewbiePoint_MoveAndJump point = go.AddComponent<NewbiePoint_MoveAndJump>();
            point.m_DirectionArrow = EventWorld.Child(go, "DirectionArrow");
            point.m_DirectionArrow.SetActive(false);
            go.SetActive(true);
            EngineLoop.RunFrame();
            GameObject tip = Find(newbie, "TipGroup"), cover = Find(newbie, "SpriteCover");
            UILabel label = Find(newbie, "LabelNewbieTip").GetComponent<UILabel>();
            UIWidget pad = Find(hud, "BtnControl").GetComponent<UIWidget>(), jump = Find(hud, "BtnJump").GetComponent<UIWidget>();
            Assert.False(tip.activeSelf);
            Assert.True(cover.activeSelf);   // the point's Start covers the screen already

            hero.transform.position = new Vector3(6f, hero.transform.position.y, 0f);
            BattleWorld.Frames(1.1f);
            Assert.True(tip.activeSelf && cover.activeSelf, "no tip or cover after the hero entered");
            Assert.Equal("Use the pad to walk right.", label.text);
            Assert.True(point.m_DirectionArrow.activeSelf);
            Assert.Equal(100, pad.depth);

            BattleWorld.Frames(2f);
            Assert.Equal("Tap Jump to jump.", label.text);
            Assert.Equal(100, jump.depth);
            Assert.True(cover.activeSelf);

            jump.gameObject.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
            jump.gameObject.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
            Assert.False(cover.activeSelf, "pressing Jump did not lift the cover");
            Assert.Equal(0, jump.depth);
            Assert.Equal(0, pad.depth);
            Assert.True(tip.activeSelf);

            BattleWorld.Frames(3.1f);
            Assert.False(tip.activeSelf, "the tip did not close");
        }

        /// <summary>
        /// NewbiePoint_InteractiveContact raises its walls and turns its own trigger off when the hero
        /// enters; the exit that follows must not remove it, or the walls would block the path for good.
        /// </summary>
        [Fact]
        public void InteractiveContactPointKeepsTeachingAfterTheHeroEnters()
        {
            PlayerStatus player = BattleWorld.Begin(1);
            Hud();
            NewbieForm();
            HeroControl hero = BattleWorld.Hero();
            player.m_goPlayer = hero.gameObject;
            EngineLoop.RunFrames(30);   // the hero lands

            GameObject walls = new GameObject("WallGroup");
            walls.SetActive(false);
            GameObject go = new GameObject("NewbiePoint_InteractiveContact");
            go.SetActive(false);
            go.transform.position = new Vector3(6f, 2f, 0f);
            BoxCollider2D box = go.AddComponent<BoxCollider2D>();
            box.isTrigger = true;
            box.size = new Vector2(4f, 10f);
            NewbiePoint_InteractiveContact point = go.AddComponent<NewbiePoint_InteractiveContact>();
            point.m_WallGroup = walls;
            point.m_InteractiveObj = new GameObject("IA-001");
            point.m_InteractiveObj.AddComponent<PolygonCollider2D>();
            go.SetActive(true);
            EngineLoop.RunFrame();

            hero.transform.position = new Vector3(6f, hero.transform.position.y, 0f);
            BattleWorld.Frames(0.5f);
            Assert.True(point != null, "the point removed itself when its trigger was turned off");
            Assert.True(walls.activeSelf);
            Assert.Equal(1, point.m_iNowStep);
        }

        [Fact]
        public void LoggedMessageIsDumpedToTheLogFileAfterTheInterval()
        {
            string device = TestWorld.Reset();
            string marker = Guid.NewGuid().ToString("N");
            DataSingleton<LogManager>.Inst.AddLog(LogManager.LogType.Normal, ClientLogMessage.MessageType.Error, "town {0} {1}", marker, 7);
            // With no args, braces (data or exception text) are logged as written.
            DataSingleton<LogManager>.Inst.AddLog(LogManager.LogType.Normal, ClientLogMessage.MessageType.Error, "town {\"id\":\"" + marker + "\"}");

            // The log file lives where the device folder was when LogManager started; look in the test devices.
            string root = Path.GetDirectoryName(device);
            string found = null, plain = null;
            Stopwatch clock = Stopwatch.StartNew();
            while ((found == null || plain == null) && clock.Elapsed < TimeSpan.FromSeconds(5))
            {
                Thread.Sleep(50);
                foreach (string file in Directory.GetFiles(root, "log_*.txt", SearchOption.AllDirectories))
                {
                    foreach (string text in ReadShared(file))
                    {
                        if (text.Contains(marker))
                        {
                            if (text.Contains("{"))
                            {
                                plain = text;
                            }
                            else
                            {
                                found = text;
                            }
                        }
                    }
                }
            }
            Assert.NotNull(found);
            Assert.Matches(@"^\[\d{4}-\d\d-\d\d \d\d:\d\d:\d\d\.\d\d\]\[Error\]town " + marker + " 7$", found);
            Assert.EndsWith("[Error]town {\"id\":\"" + marker + "\"}", plain);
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
        /// The HUD (cFormControl) with the parts its Start, Show and Hide reach, the buttons and effects
        /// the tutorial points raise, the seven buff icons, and the "found" label (its fade and rise tweens).
        /// </summary>
        internal static UIControl Hud()
        {
            GameObject hud = EventWorld.Form("cFormControl");
            GameObject group = EventWorld.Child(hud, "Group");
            foreach (string name in new[] { "PlayerGroup", "PlayerHead", "PlayerHpBar", "PlayerHpIllusionBar", "PlayerMpBar",
                "BtnAtk", "BtnTalk", "BtnDefense", "BtnSprint", "BtnBigSkill", "ItemBase1", "ItemBase2", "CDMask1", "CDMask2",
                "BossGroup", "TwoBossGroup", "BtnControl", "BtnJump" })
            {
                EventWorld.Child(group, name).AddComponent<UISprite>();
            }
            foreach (string name in new[] { "BtnRightEffect", "BtnUpEffect", "BtnLfetEffect", "BtnDownEffect", "BtnAtkEffect",
                "BtnJumpEffect", "BtnSkillEffect", "BtnBigSkillEffect", "BossHead" })
            {
                GameObject effect = EventWorld.Child(group, name);
                effect.AddComponent<UITexture>();
                effect.AddComponent<TweenAlpha>().enabled = false;
            }
            foreach (string name in new[] { "LabelPlayerLV", "LabelAmount1", "LabelAmount2" })
            {
                EventWorld.Child(group, name).AddComponent<UILabel>();
            }
            for (int i = 0; i < 7; i++)
            {
                GameObject buff = EventWorld.Child(group, "BuffIcon");
                buff.AddComponent<UISprite>();
                buff.AddComponent<TweenAlpha>().enabled = false;
                buff.AddComponent<BuffData>().m_iIndex = i;
            }
            EventWorld.Child(group, "ItemIcon1").AddComponent<UITexture>();
            EventWorld.Child(group, "ItemIcon2").AddComponent<UITexture>();
            GameObject point = EventWorld.Child(hud, "LabelPoint");
            point.AddComponent<UILabel>();
            point.AddComponent<TweenAlpha>().enabled = false;
            point.AddComponent<TweenPosition>().enabled = false;
            point.SetActive(false);
            return hud.AddComponent<UIControl>();
        }

        /// <summary>
        /// The tutorial screen (cFormNewbie): its talk, title and prompt parts under "Group"; the in-stage
        /// tip and the screen cover beside it, hidden.
        /// </summary>
        private static UINewbie NewbieForm()
        {
            GameObject form = EventWorld.Form("cFormNewbie");
            GameObject group = EventWorld.Child(form, "Group");
            GameObject title = EventWorld.Child(group, "LabelGroup");
            EventWorld.Child(title, "LabelNewbieTitle").AddComponent<UILabel>();
            EventWorld.Child(title, "LabelNewbieTitleLine").AddComponent<UISprite>();
            EventWorld.Child(group, "ScreenBackground").AddComponent<UISprite>();
            GameObject talk = EventWorld.Child(group, "TalkGroup");
            EventWorld.Child(talk, "LabelTalk").AddComponent<UILabel>().gameObject.AddComponent<AudioSource>();
            EventWorld.Child(talk, "LabelNameLeft").AddComponent<UILabel>();
            foreach (string name in new[] { "NextPage", "NameBaseLeft", "TalkBackground", "TalkBackgroundCover" })
            {
                EventWorld.Child(talk, name).AddComponent<UISprite>();
            }
            GameObject prompt = EventWorld.Child(group, "PromptGroup");
            EventWorld.Child(prompt, "PromptFocus").AddComponent<UISprite>();
            EventWorld.Child(prompt, "PromptArrow").AddComponent<UISprite>();
            EventWorld.Child(prompt, "LabelDoubleClick").AddComponent<UILabel>();
            EventWorld.Child(group, "BtnSkip").AddComponent<UISprite>();
            group.SetActive(false);
            GameObject tip = EventWorld.Child(form, "TipGroup");
            EventWorld.Child(tip, "LabelNewbieTipBack").AddComponent<UILabel>();
            EventWorld.Child(tip, "LabelNewbieTip").AddComponent<UILabel>();
            tip.SetActive(false);
            EventWorld.Child(form, "SpriteCover").AddComponent<UISprite>().gameObject.SetActive(false);
            return form.AddComponent<UINewbie>();
        }

        /// <summary>An inactive object with a Spine skeleton holding the given animations.</summary>
        private static GameObject Spined(string name, Vector3 position, params string[] animations)
        {
            GameObject go = new GameObject(name);
            go.SetActive(false);
            go.transform.position = position;
            SkeletonData data = new SkeletonData();
            foreach (string animation in animations)
            {
                data.Animations.Add(new Spine.Animation(animation, null, 1f));
            }
            SkeletonAnimation.AddToGameObject(go, SkeletonDataAsset.Create(data)).loop = true;
            return go;
        }

        private static GameObject Find(UILayer form, string name)
        {
            foreach (Transform t in form.GetComponentsInChildren<Transform>(true))
            {
                if (t.name == name)
                {
                    return t.gameObject;
                }
            }
            throw new InvalidOperationException(name);
        }

        /// <summary>
        /// The town scene's objects for the talk: ground, main camera, the hero C001, NPC 23 (its
        /// trigger, the collider a tap hits on the Touch layer, the hidden talk mark), the HUD
        /// (cFormControl, the parts its Start, Show and Hide reach), the store and the talk box (cFormTalk).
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

            Hud();
            PlayerStatus.m_Instance.BuildingOpenCheck();   // the item shop (building 300) is up, as after the first stage
            PlayerPrefs.SetInt("Teaching1003", 1);   // the store's first-visit tutorial was played
            ScreenTree.Store(ScreenTree.Town());

            EventWorld.TalkForm();
            return true;
        }
    }
}
