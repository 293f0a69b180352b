// Stand-in for the Unity player: creates the first scene's objects, runs frames and follows the
// game's level loads, printing each one. Scenes other than the first are engine content that is
// not written, so they load empty.
using System;
using UnityEngine;

namespace Player
{
    public static class UnityPlayer
    {
        public const string FirstSceneName = "FirstScene";

        /// <summary>
        /// The first scene holds FirstScene and MonoInstanceManager (which keeps itself across loads).
        /// </summary>
        public static bool LoadScene(string name)
        {
            if (name != FirstSceneName)
            {
                return false;
            }
            new GameObject("FirstScene").AddComponent<FirstScene>();
            new GameObject("MonoInstanceManager").AddComponent<MonoInstanceManager>();
            return true;
        }

        public static void Start()
        {
            EngineLoop.SceneLoader = LoadScene;
            EngineLoop.LoadLevelNow(FirstSceneName);
        }

        public static int Main(string[] args)
        {
            int frames = args.Length > 0 ? int.Parse(args[0]) : 600;
            Start();
            int printed = 0;
            for (int i = 0; i < frames && !EngineLoop.QuitRequested; i++)
            {
                EngineLoop.RunFrame();
                for (; printed < EngineLoop.LoadedLevels.Count; printed++)
                {
                    Console.WriteLine("Loaded level: " + EngineLoop.LoadedLevels[printed]);
                }
            }
            return 0;
        }
    }
}
