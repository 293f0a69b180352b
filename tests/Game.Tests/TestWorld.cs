using System;
using System.IO;
using System.Runtime.CompilerServices;
using OBRERIX.CW;
using UnityEngine;

namespace Game.Tests
{
    /// <summary>
    /// Does the engine's part for the tests: a fresh world and device, and the Config bundle
    /// registered the way the startup patch registers it.
    /// </summary>
    public static class TestWorld
    {
        public static readonly string AssetsPath = FindAssets();

        public static readonly string ConfigBundleUrl =
            "file://" + Path.Combine(AssetsPath, "StreamingAssets/Android/Config/1/Android/config.pk");

        private static bool s_ConfigLoaded;

        /// <summary>
        /// Destroys every object and points the device's storage at a new empty folder.
        /// </summary>
        public static string Reset()
        {
            EngineLoop.Reset();
            EngineLoop.DataPath = AssetsPath;
            EngineLoop.StreamingAssetsPath = Path.Combine(AssetsPath, "StreamingAssets");
            string device = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(device);
            EngineLoop.PersistentDataPath = device;
            return device;
        }

        /// <summary>
        /// The managers parse once, when first touched, so this runs once per test run.
        /// </summary>
        public static void LoadConfig()
        {
            if (s_ConfigLoaded)
            {
                return;
            }
            WWW www = WWW.LoadFromCacheOrDownload(ConfigBundleUrl, 1);
            OBRERIX.CW.Game.AssetBundle.AddAssetBundle("config.pk", www.assetBundle);
            OBRERIX.CW.Game.StringData.LoadStringData();
            OBRERIX.CW.Game.MaterializateManager();
            s_ConfigLoaded = true;
        }

        /// <summary>
        /// A shipped bundle folder of the local patch source, registered as the startup patch
        /// registers its bundle.
        /// </summary>
        public static void LoadBundle(string folder)
        {
            string name = folder.ToLower() + ".pk";
            string url = "file://" + Path.Combine(AssetsPath, "StreamingAssets/Android", folder, "1/Android", name);
            OBRERIX.CW.Game.AssetBundle.AddAssetBundle(name, WWW.LoadFromCacheOrDownload(url, 1).assetBundle);
        }

        /// <summary>
        /// Looked for above this source file, then above the test binaries.
        /// </summary>
        private static string FindAssets([CallerFilePath] string source = "")
        {
            foreach (string start in new[] { Path.GetDirectoryName(source), AppContext.BaseDirectory })
            {
                for (DirectoryInfo dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
                {
                    if (Directory.Exists(Path.Combine(dir.FullName, "Assets")) && File.Exists(Path.Combine(dir.FullName, "Game.sln")))
                    {
                        return Path.Combine(dir.FullName, "Assets");
                    }
                }
            }
            throw new DirectoryNotFoundException("Assets");
        }
    }
}
