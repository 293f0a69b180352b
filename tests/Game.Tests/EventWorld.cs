using System;
using System.IO;
using OBRERIX.CW;
using OBRERIX.CW.UI;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Does the engine's part for the event tests: the game's objects as UIStart makes them,
    /// the MovieEventXml bundle registered as the patch does, the screens' trees (names from
    /// shared/screen-names.txt on "cForm" roots), the tower scene "ST1001", and a person's input.
    /// </summary>
    public static class EventWorld
    {
        public const string TowerScene = "ST1001";

        /// <summary>
        /// A new game as UIStart makes it: "GameSetting" holds Game (which adds the hidden debug
        /// console) and PlayerStatus; the tower scene is one the engine knows.
        /// </summary>
        public static PlayerStatus NewGame()
        {
            TestWorld.Reset();
            TestWorld.LoadConfig();
            GUI.ClearInput();
            EngineLoop.SceneLoader = name => name == TowerScene && BuildTowerFloor();
            new GameObject("MonoInstanceManager").AddComponent<MonoInstanceManager>();
            return TitleScene.GameInPlay();
        }

        public static void LoadMovieEvents()
        {
            TestWorld.LoadBundle("MovieEventXml");
        }

        public static void MainCamera()
        {
            GameObject camera = new GameObject("Main Camera");
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>();
            camera.AddComponent<AudioSource>();
        }

        /// <summary>
        /// The scene's "MovieActors" with its "Camera" actor; the TweenPosition's onFinished is
        /// wired to OnTweenPositionEnd as in the scene. Must exist before UIMovieEvent wakes.
        /// </summary>
        public static MovieEventCamera MovieActors()
        {
            GameObject camera = Child(new GameObject("MovieActors"), "Camera");
            camera.AddComponent<Camera>();
            TweenPosition tween = camera.AddComponent<TweenPosition>();
            tween.enabled = false;
            MovieEventCamera movieCamera = camera.AddComponent<MovieEventCamera>();
            tween.AddOnFinished(movieCamera.OnTweenPositionEnd);
            return movieCamera;
        }

        public static UIMovieEvent MovieEventForm()
        {
            GameObject form = Form("cFormMovieEvent");
            GameObject talk = Child(form, "TalkGroup");
            Child(talk, "LabelTalk").AddComponent<UILabel>().gameObject.AddComponent<AudioSource>();
            Child(talk, "NextPage");
            Child(talk, "Background");
            Child(talk, "LabelNameLeft").AddComponent<UILabel>();
            Child(talk, "NameBaseLeft").AddComponent<UISprite>();
            Child(talk, "LabelNameRight").AddComponent<UILabel>();
            Child(talk, "NameBaseRight").AddComponent<UISprite>();
            Child(talk, "TalkHead1").AddComponent<UITexture>();
            Child(talk, "TalkHead2").AddComponent<UITexture>();
            talk.SetActive(false);
            Child(form, "BtnSkip").SetActive(false);
            Child(form, "BackgroundAudio").AddComponent<AudioSource>();
            GameObject black = Child(form, "BlackGroup");
            foreach (string name in new[] { "TextureBlack", "TextureBlackEnter", "TextureBlackExit" })
            {
                Child(black, name).AddComponent<UISprite>().gameObject.AddComponent<TweenAlpha>().enabled = false;
            }
            Child(black, "LabelBlackWord").AddComponent<UILabel>().gameObject.AddComponent<TweenAlpha>().enabled = false;
            black.SetActive(false);
            GameObject fade = Child(form, "FadeInOutTextureGroup");
            Child(fade, "TextureLoad").AddComponent<UITexture>().gameObject.AddComponent<TweenAlpha>().enabled = false;
            fade.SetActive(false);
            GameObject movie = Child(form, "MovieTextureGroup");
            foreach (string name in new[] { "MovieTexture", "MovieSpriteBlackScreen", "PointLeft", "PointRight", "PointTop", "PointDown" })
            {
                Child(movie, name).AddComponent<UISprite>();
            }
            Child(movie, "MovieTextureLoad").AddComponent<UITexture>();
            movie.SetActive(false);
            return form.AddComponent<UIMovieEvent>();
        }

        /// <summary>
        /// The town's talk box (cFormTalk): its parts under a hidden "Group"; Background takes the taps.
        /// </summary>
        public static UITalk TalkForm()
        {
            GameObject form = Form("cFormTalk");
            GameObject box = Child(form, "Group");
            Child(box, "LabelTalk").AddComponent<UILabel>().gameObject.AddComponent<AudioSource>();
            Child(box, "NextPage").AddComponent<UISprite>();
            GameObject background = Child(box, "Background");
            background.AddComponent<UISprite>();
            background.AddComponent<BoxCollider>();
            Child(box, "LabelNameLeft").AddComponent<UILabel>();
            Child(box, "NameBaseLeft").AddComponent<UISprite>();
            Child(box, "LabelNameRight").AddComponent<UILabel>();
            Child(box, "NameBaseRight").AddComponent<UISprite>();
            Child(box, "BtnSkip").AddComponent<UISprite>();
            Child(box, "TalkHead1").AddComponent<UITexture>();
            Child(box, "TalkHead2").AddComponent<UITexture>();
            box.SetActive(false);
            return form.AddComponent<UITalk>();
        }

        /// <summary>The stage's move screen (cFormMove), its fade group hidden.</summary>
        public static UIMove MoveForm()
        {
            GameObject move = Form("cFormMove");
            Child(move, "Group").SetActive(false);
            return move.AddComponent<UIMove>();
        }

        public static UILoading LoadingForm()
        {
            GameObject form = Form("cFormLoading");
            GameObject group = Child(form, "Group");
            Child(group, "LoadBar").AddComponent<UISprite>();
            Child(group, "LabelWord").AddComponent<UILabel>();
            Child(group, "LabelMsg").AddComponent<UILabel>();
            group.SetActive(false);
            return form.AddComponent<UILoading>();
        }

        /// <summary>
        /// The tower scene's objects: screens, the floors' monster points under "FightingHide" and
        /// TowerControl. UIAside opens the stage's cutscene, whose end starts the floor.
        /// </summary>
        private static bool BuildTowerFloor()
        {
            MainCamera();
            LoadingForm();
            MovieEventForm();
            MoveForm();
            GameObject aside = Form("cFormAside");
            GameObject group = Child(aside, "Group");
            Child(group, "BaseImage");
            Child(group, "LabelStory").AddComponent<UILabel>();
            Child(group, "CharacterImage");
            GameObject end = Child(group, "EndGruop");
            Child(end, "LabelEnd").AddComponent<UILabel>();
            group.SetActive(false);
            aside.AddComponent<UIAside>();
            GameObject hide = new GameObject("FightingHide");
            hide.tag = "FightingHide";
            for (int i = 1; i <= 3; i++)
            {
                Child(hide, "MP" + i).AddComponent<MonsterPoint>().m_iPointID = i;
            }
            new GameObject("TowerControl").AddComponent<TowerControl>();
            return true;
        }

        public static GameObject Form(string name)
        {
            GameObject form = new GameObject(name);
            form.tag = "cForm";
            return form;
        }

        public static GameObject Child(GameObject parent, string name)
        {
            GameObject go = new GameObject(name);
            go.transform.parent = parent.transform;
            return go;
        }

        /// <summary>
        /// A touch: NGUI reaches only shown objects and sends them OnClick.
        /// </summary>
        public static void Tap(UILayer form, string name)
        {
            GameObject control = null;
            foreach (Transform t in form.GetComponentsInChildren<Transform>(true))
            {
                if (t.name == name)
                {
                    control = t.gameObject;
                }
            }
            Assert.True(control != null && control.activeInHierarchy, name + " is not shown");
            control.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        }

        /// <summary>
        /// LeftShift + ` as Game.Update reads it. The console's first Start closes it again unless
        /// the debug page chose the log window, so a person presses twice the first time.
        /// </summary>
        public static void OpenConsole()
        {
            for (int i = 0; i < 2 && !OBRERIX.CW.Game.g_Console.isVisible; i++)
            {
                Input.SetKey(KeyCode.LeftShift, true);
                Input.SetKey(KeyCode.BackQuote, true);
                EngineLoop.RunFrame();
                Input.SetKey(KeyCode.LeftShift, false);
                Input.SetKey(KeyCode.BackQuote, false);
                EngineLoop.RunFrames(2);
            }
            Assert.True(OBRERIX.CW.Game.g_Console.isVisible, "the console did not open");
        }

        /// <summary>
        /// Types into the console's empty command field, then presses its command button ("命令").
        /// </summary>
        public static void Type(string command)
        {
            GUI.SetTextField(string.Empty, command);
            EngineLoop.RunFrame();
            GUI.PressButton("命令");
            EngineLoop.RunFrame();
        }

        public static bool RunUntil(Func<bool> done, int maxFrames)
        {
            for (int i = 0; i < maxFrames && !done(); i++)
            {
                EngineLoop.RunFrame();
            }
            return done();
        }
    }
}
