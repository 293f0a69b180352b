// Stand-in for UnityEngine.Application (Unity engine): paths and version from EngineLoop's settings, level loading, log event.
using System;

namespace UnityEngine
{
    public sealed class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        static int s_TargetFrameRate = -1;

        public static bool isPlaying
        {
            // This is fixed at true. In Unity, isPlaying is false in the editor outside play mode.
            get { return true; }
        }

        public static bool isEditor
        {
            // This is fixed at false. In Unity, isEditor is true when running inside the editor.
            get { return false; }
        }

        public static RuntimePlatform platform
        {
            get { return EngineLoop.Platform; }
        }

        public static SystemLanguage systemLanguage
        {
            get { return EngineLoop.Language; }
        }

        public static NetworkReachability internetReachability
        {
            get { return EngineLoop.InternetReachability; }
        }

        public static string dataPath
        {
            get { return EngineLoop.DataPath.Replace('\\', '/'); }
        }

        public static string persistentDataPath
        {
            get { return EngineLoop.PersistentDataPath.Replace('\\', '/'); }
        }

        public static string streamingAssetsPath
        {
            get { return EngineLoop.StreamingAssetsPath.Replace('\\', '/'); }
        }

        public static string version
        {
            get { return EngineLoop.Version; }
        }

        public static int targetFrameRate
        {
            get { return s_TargetFrameRate; }
            set { s_TargetFrameRate = value; }
        }

        public static string loadedLevelName
        {
            get { return EngineLoop.s_LoadedLevelName; }
        }

        public static int loadedLevel
        {
            get { return EngineLoop.s_LoadedLevel; }
        }

        // Takes effect at the end of the current frame.
        public static void LoadLevel(string name)
        {
            EngineLoop.RequestLoadLevel(name);
        }

        public static AsyncOperation LoadLevelAsync(string levelName)
        {
            return EngineLoop.LoadLevelAsync(levelName);
        }

        // Records the URL (EngineLoop.OpenedUrls); nothing is opened.
        public static void OpenURL(string url)
        {
            EngineLoop.OpenedUrls.Add(url);
        }

        // Sets EngineLoop.QuitRequested; OnApplicationQuit is sent at the end of the frame.
        public static void Quit()
        {
            EngineLoop.QuitRequested = true;
        }

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            LogCallback handler = logMessageReceived;
            if (handler != null)
            {
                handler(condition, stackTrace, type);
            }
        }

        internal static void ResetSettings()
        {
            s_TargetFrameRate = -1;
        }
    }
}
