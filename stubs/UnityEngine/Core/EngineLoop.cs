// Stand-in for the Unity player's main loop (no Unity type; stand-in only): registry of live objects, frames, coroutines, Invoke, level loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class EngineLoop
    {
        // The time one frame takes (unscaled); Time.deltaTime is this times Time.timeScale.
        public const float FrameStep = 0.02f;

        // --- settings (the player's; Reset leaves them) ---
        static string s_DataPath;
        static string s_PersistentDataPath;
        static string s_StreamingAssetsPath;

        // The game's Assets folder; default: the nearest "Assets" folder above the current directory or the program.
        public static string DataPath
        {
            get
            {
                if (s_DataPath == null)
                {
                    s_DataPath = FindAssets(Directory.GetCurrentDirectory()) ?? FindAssets(AppContext.BaseDirectory)
                        ?? Path.Combine(Directory.GetCurrentDirectory(), "Assets");
                }
                return s_DataPath;
            }
            set { s_DataPath = value; }
        }

        // The device's writable folder (PlayerPrefs live here); created on first use.
        public static string PersistentDataPath
        {
            get
            {
                if (s_PersistentDataPath == null)
                {
                    string root = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                    if (string.IsNullOrEmpty(root))
                    {
                        root = Path.GetTempPath();
                    }
                    // Unity builds this path from the company and product names; here it is always
                    // UnityStandIn/Game under local application data, or under the temp folder
                    // when that is empty, whatever the game.
                    s_PersistentDataPath = Path.Combine(root, "UnityStandIn", "Game");
                }
                Directory.CreateDirectory(s_PersistentDataPath);
                return s_PersistentDataPath;
            }
            set { s_PersistentDataPath = value; }
        }

        public static string StreamingAssetsPath
        {
            // On Android Unity gives a jar: URL inside the package for this; here it is always a
            // plain folder under DataPath, even though Platform defaults to Android.
            get { return s_StreamingAssetsPath ?? (DataPath + "/StreamingAssets"); }
            set { s_StreamingAssetsPath = value; }
        }

        public static string Version = "1.0";
        /// <summary>
        /// Unity reports the platform it actually runs on; here Platform, InternetReachability and
        /// Language are fixed values until a caller sets them, and nothing probes the host.
        /// </summary>
        public static RuntimePlatform Platform = RuntimePlatform.Android;
        public static NetworkReachability InternetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static SystemLanguage Language = SystemLanguage.English;

        // Creates the objects of the named scene; returns false for a scene it does not know (that scene is empty).
        public static Func<string, bool> SceneLoader;

        // Physics hooks its step here: runs right after each FixedUpdate.
        public static event Action AfterFixedUpdate;

        public static bool QuitRequested { get; internal set; }
        public static readonly List<string> LoadedLevels = new List<string>();
        public static readonly List<string> OpenedUrls = new List<string>();

        // --- state ---
        internal static double s_Time;
        internal static double s_FixedTime;
        internal static double s_UnscaledTime;
        internal static double s_LevelLoadTime;
        internal static float s_DeltaTime;
        internal static int s_FrameCount;
        internal static bool s_InFixedUpdate;
        internal static float s_TimeScale = 1f;
        internal static string s_LoadedLevelName = string.Empty;
        internal static int s_LoadedLevel;
        internal static string s_PendingLevel;
        static bool s_InFrame;
        static bool s_QuitSent;

        static readonly List<GameObject> s_GameObjects = new List<GameObject>();
        static readonly List<Behaviour> s_Behaviours = new List<Behaviour>();
        static readonly List<Component> s_PendingStarts = new List<Component>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
        static readonly List<KeyValuePair<Object, double>> s_Destroys = new List<KeyValuePair<Object, double>>();
        static readonly List<AsyncOperation> s_AsyncLoads = new List<AsyncOperation>();
        static readonly Dictionary<string, int> s_LevelIndex = new Dictionary<string, int>();

        sealed class InvokeEntry
        {
            public MonoBehaviour Owner;
            public string Name;
            public double Time;
            public float Repeat;
            public bool Cancelled;
        }

        static string FindAssets(string start)
        {
            for (DirectoryInfo d = string.IsNullOrEmpty(start) ? null : new DirectoryInfo(start); d != null; d = d.Parent)
            {
                string candidate = Path.Combine(d.FullName, "Assets");
                if (Directory.Exists(candidate))
                {
                    return candidate;
                }
            }
            return null;
        }

        // --- registry ---
        internal static void Register(GameObject go)
        {
            s_GameObjects.Add(go);
        }

        internal static void RegisterBehaviour(Behaviour b)
        {
            s_Behaviours.Add(b);
        }

        // Live GameObjects in creation order (safe to use while objects are created or destroyed).
        internal static IEnumerable<GameObject> LiveGameObjects()
        {
            for (int i = 0; i < s_GameObjects.Count; i++)
            {
                GameObject go = s_GameObjects[i];
                if (!go.m_Destroyed)
                {
                    yield return go;
                }
            }
        }

        internal static void QueueStart(Component c)
        {
            s_PendingStarts.Add(c);
        }

        // --- frames ---
        public static void RunFrames(int n)
        {
            for (int i = 0; i < n; i++)
            {
                RunFrame();
            }
        }

        // One frame: Starts, FixedUpdate (+AfterFixedUpdate), Update, coroutines, Invokes, LateUpdate, OnGUI,
        // end-of-frame coroutines, destroys, then a pending level load.
        public static void RunFrame()
        {
            if (s_InFrame)
            {
                throw new InvalidOperationException("EngineLoop.RunFrame called from inside a frame.");
            }
            s_InFrame = true;
            try
            {
                s_FrameCount++;
                // Unity measures real elapsed time each frame; here every frame advances exactly
                // FrameStep whatever the wall clock, so with timeScale 0.5 scaled time grows 0.01
                // a frame while unscaled time grows 0.02.
                s_DeltaTime = FrameStep * s_TimeScale;
                s_Time += s_DeltaTime;
                s_UnscaledTime += FrameStep;
                Input.BeginFrame();
                Compact();

                RunStarts();
                double fixedStep = Time.fixedDeltaTime;
                // Because frame time is constant, the FixedUpdate count per frame is fixed too:
                // with fixedDeltaTime 0.02, timeScale 1 gives one a frame, 2 gives two, and 0.5
                // gives one every other frame (0.01 is not enough, 0.02 is). The 1e-7 slack keeps
                // float drift from skipping a step.
                while (fixedStep > 0 && s_FixedTime + fixedStep <= s_Time + 1e-7)
                {
                    s_FixedTime += fixedStep;
                    s_InFixedUpdate = true;
                    try
                    {
                        CallAll("FixedUpdate");
                        Action hook = AfterFixedUpdate;
                        if (hook != null)
                        {
                            try
                            {
                                hook();
                            }
                            catch (Exception e)
                            {
                                Debug.LogException(e);
                            }
                        }
                    }
                    finally
                    {
                        s_InFixedUpdate = false;
                    }
                }
                CallAll("Update");
                RunCoroutines();
                RunInvokes();
                CallAll("LateUpdate");
                CallAll("OnGUI");
                RunEndOfFrameCoroutines();
                RunDestroys();
                RunAsyncLoads();
                if (s_PendingLevel != null)
                {
                    string level = s_PendingLevel;
                    s_PendingLevel = null;
                    LoadLevelNow(level);
                }
                // Unity's player stops after Application.Quit; here OnApplicationQuit is sent
                // once, at the end of the frame that sees the request, and frames keep running for
                // as long as the caller keeps calling RunFrame.
                if (QuitRequested && !s_QuitSent)
                {
                    s_QuitSent = true;
                    SendToAll("OnApplicationQuit", null, false);
                }
            }
            finally
            {
                s_InFrame = false;
            }
        }

        static void Compact()
        {
            s_GameObjects.RemoveAll(go => go.m_Destroyed);
            s_Behaviours.RemoveAll(b => b.m_Destroyed);
            s_Coroutines.RemoveAll(c => c.m_Done);
            s_Invokes.RemoveAll(e => e.Cancelled);
        }

        static void RunStarts()
        {
            // Starts queued by other Starts run in this same pass.
            for (int i = 0; i < s_PendingStarts.Count; i++)
            {
                Component c = s_PendingStarts[i];
                if (c.m_Destroyed || c.m_Started || !c.m_OnEnableCalled)
                {
                    continue;
                }
                c.m_Started = true;
                Messages.Send(c, "Start");
            }
            s_PendingStarts.Clear();
        }

        static void CallAll(string message)
        {
            foreach (Behaviour b in s_Behaviours.ToArray())
            {
                if (b.m_Destroyed || !b.m_OnEnableCalled || !b.m_Started)
                {
                    continue;
                }
                if (Messages.Find(b.GetType(), message) != null)
                {
                    Messages.Call(b, message, null, false);
                }
            }
        }

        // Sends a message with an optional argument to every Behaviour on an active object.
        static void SendToAll(string message, object arg, bool hasArg)
        {
            foreach (Behaviour b in s_Behaviours.ToArray())
            {
                if (b.m_Destroyed || !b.m_Awoken || !b.m_GameObject.activeInHierarchy)
                {
                    continue;
                }
                if (Messages.Find(b.GetType(), message) != null)
                {
                    Messages.Call(b, message, arg, hasArg);
                }
            }
        }

        // --- coroutines ---
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            Coroutine c = new Coroutine();
            c.m_Owner = owner;
            c.m_Root = routine;
            c.m_MethodName = methodName;
            c.m_Stack.Push(routine);
            s_Coroutines.Add(c);
            Step(c);
            return c;
        }

        // Runs the coroutine until its next wait (nested IEnumerators run as sub-coroutines, on the same stack).
        static void Step(Coroutine c)
        {
            while (!c.m_Done)
            {
                if (Object.IsDead(c.m_Owner))
                {
                    c.m_Done = true;
                    return;
                }
                IEnumerator top = c.m_Stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e, c.m_Owner);
                    Finish(c);
                    return;
                }
                if (c.m_Done)
                {
                    return;
                }
                if (!more)
                {
                    c.m_Stack.Pop();
                    if (c.m_Stack.Count == 0)
                    {
                        Finish(c);
                        return;
                    }
                    continue;
                }
                object yielded = top.Current;
                IEnumerator nested = yielded as IEnumerator;
                if (nested != null && !c.m_Stack.Contains(nested))
                {
                    c.m_Stack.Push(nested);
                    continue;
                }
                c.m_Waiting = yielded;
                c.m_WaitFrame = s_FrameCount;
                WaitForSeconds wait = yielded as WaitForSeconds;
                if (wait != null)
                {
                    c.m_WaitUntil = s_Time + wait.m_Seconds;
                }
                Coroutine other = yielded as Coroutine;
                if (other != null && !other.m_Done)
                {
                    other.m_Waiters.Add(c);
                }
                return;
            }
        }

        // Natural end: coroutines waiting on this one resume at once.
        static void Finish(Coroutine c)
        {
            c.m_Done = true;
            foreach (Coroutine w in c.m_Waiters.ToArray())
            {
                if (!w.m_Done && w.m_Waiting == c)
                {
                    w.m_Waiting = null;
                    Step(w);
                }
            }
            c.m_Waiters.Clear();
        }

        static bool Ready(Coroutine c)
        {
            object w = c.m_Waiting;
            if (w is WaitForEndOfFrame)
            {
                return false;
            }
            Coroutine other = w as Coroutine;
            if (other != null)
            {
                return other.m_Done && s_FrameCount > c.m_WaitFrame;
            }
            AsyncOperation op = w as AsyncOperation;
            if (op != null)
            {
                return op.m_IsDone;
            }
            if (w is WaitForSeconds)
            {
                return s_FrameCount > c.m_WaitFrame && s_Time + 1e-6 >= c.m_WaitUntil;
            }
            return s_FrameCount > c.m_WaitFrame;
        }

        static bool OwnerGone(Coroutine c)
        {
            return Object.IsDead(c.m_Owner) || !c.m_Owner.m_GameObject.activeInHierarchy;
        }

        static void RunCoroutines()
        {
            foreach (Coroutine c in s_Coroutines.ToArray())
            {
                if (c.m_Done)
                {
                    continue;
                }
                if (OwnerGone(c))
                {
                    c.m_Done = true;
                    continue;
                }
                if (Ready(c))
                {
                    c.m_Waiting = null;
                    Step(c);
                }
            }
        }

        static void RunEndOfFrameCoroutines()
        {
            foreach (Coroutine c in s_Coroutines.ToArray())
            {
                if (c.m_Done || !(c.m_Waiting is WaitForEndOfFrame))
                {
                    continue;
                }
                if (OwnerGone(c))
                {
                    c.m_Done = true;
                    continue;
                }
                c.m_Waiting = null;
                Step(c);
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (Coroutine c in s_Coroutines)
            {
                if (!c.m_Done && ReferenceEquals(c.m_Owner, owner) && match(c))
                {
                    c.m_Done = true;
                }
            }
        }

        // --- Invoke ---
        internal static void AddInvoke(MonoBehaviour owner, string name, float time, float repeat)
        {
            if (Messages.Find(owner.GetType(), name) == null)
            {
                Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + name + " couldn't be called.");
                return;
            }
            s_Invokes.Add(new InvokeEntry { Owner = owner, Name = name, Time = s_Time + time, Repeat = repeat });
        }

        internal static void CancelInvokes(MonoBehaviour owner, string name)
        {
            foreach (InvokeEntry e in s_Invokes)
            {
                if (ReferenceEquals(e.Owner, owner) && (name == null || e.Name == name))
                {
                    e.Cancelled = true;
                }
            }
        }

        internal static bool IsInvoking(MonoBehaviour owner, string name)
        {
            foreach (InvokeEntry e in s_Invokes)
            {
                if (!e.Cancelled && ReferenceEquals(e.Owner, owner) && (name == null || e.Name == name))
                {
                    return true;
                }
            }
            return false;
        }

        static void RunInvokes()
        {
            foreach (InvokeEntry e in s_Invokes.ToArray())
            {
                if (e.Cancelled)
                {
                    continue;
                }
                if (Object.IsDead(e.Owner))
                {
                    e.Cancelled = true;
                    continue;
                }
                if (s_Time + 1e-6 < e.Time)
                {
                    continue;
                }
                if (e.Repeat > 0f)
                {
                    e.Time += e.Repeat;
                }
                else
                {
                    e.Cancelled = true;
                }
                Messages.Call(e.Owner, e.Name, null, false);
            }
        }

        // --- destroy ---
        internal static void ScheduleDestroy(Object obj, float delay)
        {
            s_Destroys.Add(new KeyValuePair<Object, double>(obj, delay > 0f ? s_Time + delay : double.MinValue));
        }

        static void RunDestroys()
        {
            // Destroys requested by OnDestroy calls made here are handled in the same pass.
            for (int i = 0; i < s_Destroys.Count; i++)
            {
                KeyValuePair<Object, double> entry = s_Destroys[i];
                if (entry.Value != double.MinValue && s_Time + 1e-6 < entry.Value)
                {
                    continue;
                }
                s_Destroys.RemoveAt(i);
                i--;
                Object.DestroyNow(entry.Key);
            }
        }

        // --- levels ---
        internal static void RequestLoadLevel(string name)
        {
            s_PendingLevel = name;
        }

        internal static AsyncOperation LoadLevelAsync(string name)
        {
            AsyncOperation op = new AsyncOperation();
            op.m_Level = name;
            s_AsyncLoads.Add(op);
            return op;
        }

        // Progress climbs 0.3 a frame to 0.9; then, once allowSceneActivation is set, the level loads.
        static void RunAsyncLoads()
        {
            foreach (AsyncOperation op in s_AsyncLoads.ToArray())
            {
                // Unity's progress tracks real loading; here the first three passes give 0.3, 0.6
                // and 0.9. The level loads on the fourth pass, or on the first later pass that
                // finds allowSceneActivation true.
                if (op.m_Progress < 0.9f)
                {
                    op.m_Progress = Math.Min(0.9f, op.m_Progress + 0.3f);
                    continue;
                }
                if (!op.allowSceneActivation)
                {
                    continue;
                }
                s_AsyncLoads.Remove(op);
                LoadLevelNow(op.m_Level);
                op.m_Progress = 1f;
                op.m_IsDone = true;
            }
        }

        // Stand-in only: loads a level at once (the player uses it for the first scene).
        // Destroys every root object not kept by DontDestroyOnLoad, asks SceneLoader for the scene's objects,
        // then sends OnLevelWasLoaded(index).
        public static void LoadLevelNow(string name)
        {
            foreach (GameObject go in new List<GameObject>(LiveGameObjects()))
            {
                if (!go.m_Destroyed && ReferenceEquals(go.m_Transform.m_Parent, null) && !go.m_DontDestroyOnLoad)
                {
                    Object.DestroyNow(go);
                }
            }
            int index;
            // Unity's level index is the scene's build index; here an index is handed out in order
            // of first load. The first name loaded gets 0 and the next new name gets 1, and
            // reloading a name keeps its index until Reset.
            if (!s_LevelIndex.TryGetValue(name, out index))
            {
                index = s_LevelIndex.Count;
                s_LevelIndex[name] = index;
            }
            s_LoadedLevelName = name;
            s_LoadedLevel = index;
            s_LevelLoadTime = s_Time;
            LoadedLevels.Add(name);
            Func<string, bool> loader = SceneLoader;
            bool known = false;
            if (loader != null)
            {
                try
                {
                    known = loader(name);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            // Unity refuses to load a scene that is not in the build and keeps the current one;
            // here the old roots are already destroyed, so the level simply comes up empty with
            // only a plain log line.
            if (!known)
            {
                Debug.Log("Level '" + name + "' has no objects in this player; it is empty.");
            }
            SendToAll("OnLevelWasLoaded", index, true);
        }

        // --- tests ---
        // Destroys every object at once and clears frames, time, coroutines, Invokes, pending loads and Input.
        // Paths, Version, Platform, SceneLoader are left as set.
        public static void Reset()
        {
            foreach (GameObject go in new List<GameObject>(LiveGameObjects()))
            {
                if (!go.m_Destroyed && ReferenceEquals(go.m_Transform.m_Parent, null))
                {
                    Object.DestroyNow(go);
                }
            }
            s_GameObjects.Clear();
            s_Behaviours.Clear();
            s_PendingStarts.Clear();
            foreach (Coroutine c in s_Coroutines)
            {
                c.m_Done = true;
            }
            s_Coroutines.Clear();
            s_Invokes.Clear();
            s_Destroys.Clear();
            s_AsyncLoads.Clear();
            s_LevelIndex.Clear();
            s_PendingLevel = null;
            s_Time = 0;
            s_FixedTime = 0;
            s_UnscaledTime = 0;
            s_LevelLoadTime = 0;
            s_DeltaTime = 0f;
            s_FrameCount = 0;
            s_TimeScale = 1f;
            s_LoadedLevelName = string.Empty;
            s_LoadedLevel = 0;
            QuitRequested = false;
            s_QuitSent = false;
            LoadedLevels.Clear();
            OpenedUrls.Clear();
            Application.ResetSettings();
            Input.ResetAll();
        }
    }
}
