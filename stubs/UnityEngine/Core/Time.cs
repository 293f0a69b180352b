// Stand-in for UnityEngine.Time (Unity engine): a fixed step per frame (EngineLoop.FrameStep), scaled by timeScale.
namespace UnityEngine
{
    public sealed class Time
    {
        public static float time
        {
            get { return (float)(EngineLoop.s_InFixedUpdate ? EngineLoop.s_FixedTime : EngineLoop.s_Time); }
        }

        public static float deltaTime
        {
            get { return EngineLoop.s_InFixedUpdate ? fixedDeltaTime : EngineLoop.s_DeltaTime; }
        }

        public static float unscaledDeltaTime
        {
            get { return EngineLoop.s_FrameCount > 0 ? EngineLoop.FrameStep : 0f; }
        }

        public static float fixedDeltaTime
        {
            // Always 0.02, Unity's default; it cannot be set here, unlike Unity.
            get { return 0.02f; }
        }

        public static float realtimeSinceStartup
        {
            get { return (float)EngineLoop.s_UnscaledTime; }
        }

        public static float timeSinceLevelLoad
        {
            get { return (float)(EngineLoop.s_Time - EngineLoop.s_LevelLoadTime); }
        }

        public static int frameCount
        {
            get { return EngineLoop.s_FrameCount; }
        }

        public static float timeScale
        {
            get { return EngineLoop.s_TimeScale; }
            set
            {
                if (value < 0f || value > 100f)
                {
                    Debug.LogError("Time.timeScale is out of range. Needs to be between 0 and 100.");
                    return;
                }
                EngineLoop.s_TimeScale = value;
            }
        }
    }
}
