using System;
using OBRERIX.CW;
using OBRERIX.CW.UI;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Does the engine's part for the title scene ("Start"): builds its objects from code with the
    /// names the screens bind (UIStart, UIPatch, UILoading, each on a "cForm" root) and the camera,
    /// and presses controls the way NGUI's camera does.
    /// </summary>
    public static class TitleScene
    {
        public static UIStart Start { get; private set; }
        public static UIPatch Patch { get; private set; }
        public static UILoading Loading { get; private set; }

        public static void Build()
        {
            // Kept from the first scene (DontDestroyOnLoad): the parent of MonoInstance objects.
            new GameObject("MonoInstanceManager").AddComponent<MonoInstanceManager>();

            GameObject camera = new GameObject("Main Camera");
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>();
            camera.AddComponent<AudioSource>();

            GameObject start = Form("cFormStart");
            Button(start, "BtnStart").AddComponent<TweenAlpha>();
            Label(start, "Label-Puid");
            Label(start, "Label-Version");
            GameObject group = Child(start, "StartGruop");
            Button(group, "BtnContinuation").AddComponent<ImageData>().m_iIndex = 0;
            Button(group, "BtnLoad").AddComponent<ImageData>().m_iIndex = 1;
            Button(group, "BtnReStart").AddComponent<ImageData>().m_iIndex = 2;
            Button(group, "BtnDecoration1");
            Button(group, "BtnDecoration2");
            group.SetActive(false);
            ErrorDialog(start);
            Start = start.AddComponent<UIStart>();

            GameObject patch = Form("cFormPatch");
            group = Child(patch, "Group");
            foreach (string name in new[] { "LabelCount", "LabelPatchFile", "LabelPatchVer", "LabelProgress", "LabelPath", "LabelPatchTip" })
            {
                Label(group, name);
            }
            Sprite(group, "PatchBar");
            Sprite(group, "SpritePatching");
            Sprite(group, "SpriteLoading").AddComponent<TweenAlpha>();
            group.SetActive(false);
            ErrorDialog(patch);
            Patch = patch.AddComponent<UIPatch>();

            LoadingForm();
        }

        /// <summary>
        /// The loading screen a scene holds ("cFormLoading", its group hidden), which UILoading.show runs.
        /// </summary>
        public static UILoading LoadingForm()
        {
            GameObject loading = Form("cFormLoading");
            GameObject group = Child(loading, "Group");
            Sprite(group, "LoadBar");
            Label(group, "LabelWord");
            Label(group, "LabelMsg");
            group.SetActive(false);
            Loading = loading.AddComponent<UILoading>();
            return Loading;
        }

        /// <summary>
        /// A game in play, as UIStart and a new game leave it: "GameSetting" holding Game (which keeps
        /// it across level loads and adds the hidden debug console) and a new game's PlayerStatus.
        /// </summary>
        public static PlayerStatus GameInPlay()
        {
            GameObject setting = new GameObject("GameSetting");
            setting.tag = "GameSetting";
            setting.AddComponent<OBRERIX.CW.Game>();
            PlayerStatus player = setting.AddComponent<PlayerStatus>();
            player.SetFirstPlayData();
            return player;
        }

        /// <summary>
        /// The logo scene ("Logo"): the camera and UILogo's form — the error dialog, the preface
        /// (a base image, picture slots, the black page change, the tip line, Skip) hidden until
        /// the story starts, and BlackBase with its sound. Tweens wait disabled until the screen
        /// plays them; their finish callbacks are wired as the scene wires them.
        /// </summary>
        public static UILogo Logo()
        {
            GameObject camera = new GameObject("Main Camera");
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>();

            GameObject form = Form("cFormLogo");
            GameObject error = Child(form, "ErrorMessageGroup");
            Label(error, "LabelErrorMessage");
            Button(error, "BtnOk");
            Button(error, "BtnNo");
            error.SetActive(false);

            GameObject story = Child(form, "StartMoveGroup");
            TweenPosition pan = Tween<TweenPosition>(Texture(story, "MoveImageBase"), 1f);
            for (int i = 0; i < 3; i++)
            {
                GameObject image = Texture(story, "MoveImage");
                image.AddComponent<PreImageUse>();
                Tween<TweenPosition>(image, 1f);
                Tween<TweenRotation>(image, 1f);
                Tween<TweenScale>(image, 1f);
                Tween<TweenAlpha>(image, 1f);
            }
            TweenAlpha black = Tween<TweenAlpha>(Sprite(story, "ChangeBlack"), 0.5f);
            black.from = 0f;
            TweenAlpha tip = Tween<TweenAlpha>(Label(story, "LabelTip"), 1f);
            tip.from = 0f;
            Button(story, "BtnSkip");
            story.SetActive(false);
            Sprite(form, "BlackBase").AddComponent<AudioSource>();

            UILogo logo = form.AddComponent<UILogo>();
            pan.AddOnFinished(logo.PlayEnd);
            black.AddOnFinished(logo.ChangePrefaceEnd);
            tip.AddOnFinished(logo.PlayWordEnd);
            return logo;
        }

        /// <summary>
        /// A touch on a control: NGUI reaches only active objects whose collider is enabled, and
        /// sends them OnClick, which their UIEventListener hands on.
        /// </summary>
        public static void Press(string formName, string controlName)
        {
            Transform control = Find(GameObject.Find(formName).transform, controlName);
            Assert.True(control != null, controlName + " is not in " + formName);
            Assert.True(control.gameObject.activeInHierarchy, controlName + " is not shown");
            BoxCollider collider = control.GetComponent<BoxCollider>();
            Assert.True(collider == null || collider.enabled, controlName + " cannot be touched");
            control.gameObject.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        }

        public static GameObject Control(string formName, string controlName)
        {
            Transform t = Find(GameObject.Find(formName).transform, controlName);
            return t == null ? null : t.gameObject;
        }

        /// <summary>
        /// Runs frames until the condition holds; false if it never does within maxFrames.
        /// </summary>
        public static bool RunUntil(Func<bool> done, int maxFrames)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (done())
                {
                    return true;
                }
                EngineLoop.RunFrame();
            }
            return done();
        }

        /// <summary>
        /// Title Start with a local save while offline: the startup patch runs and the title shows
        /// Continue / Load / Restart.
        /// </summary>
        public static void PressStartAndPatch()
        {
            EngineLoop.RunFrames(2);
            Press("cFormStart", "BtnStart");
            Assert.True(Control("cFormPatch", "Group").activeSelf, "the patch screen is not shown");
            Assert.True(RunUntil(() => Control("cFormStart", "StartGruop").activeSelf, 3000), "the patch did not end");
        }

        static Transform Find(Transform t, string name)
        {
            if (t.name == name)
            {
                return t;
            }
            for (int i = 0; i < t.childCount; i++)
            {
                Transform found = Find(t.GetChild(i), name);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        static GameObject Form(string name)
        {
            GameObject go = new GameObject(name);
            go.tag = "cForm";
            go.AddComponent<UIPanel>();
            return go;
        }

        static GameObject Child(GameObject parent, string name)
        {
            GameObject go = new GameObject(name);
            go.transform.parent = parent.transform;
            return go;
        }

        static GameObject Label(GameObject parent, string name)
        {
            GameObject go = Child(parent, name);
            go.AddComponent<UILabel>();
            return go;
        }

        static GameObject Sprite(GameObject parent, string name)
        {
            GameObject go = Child(parent, name);
            go.AddComponent<UISprite>();
            return go;
        }

        static GameObject Texture(GameObject parent, string name)
        {
            GameObject go = Child(parent, name);
            go.AddComponent<UITexture>();
            return go;
        }

        static T Tween<T>(GameObject go, float duration) where T : UITweener
        {
            T tween = go.AddComponent<T>();
            tween.duration = duration;
            tween.enabled = false;
            return tween;
        }

        static GameObject Button(GameObject parent, string name)
        {
            GameObject go = Sprite(parent, name);
            go.AddComponent<BoxCollider>();
            return go;
        }

        static void ErrorDialog(GameObject form)
        {
            GameObject group = Child(form, "Group-ErrorMessage");
            Label(group, "Label-ErrorMessage");
            Button(group, "Button-ErrorMessage");
            Button(group, "Button-ErrorMessage2");
            group.SetActive(false);
        }
    }
}
