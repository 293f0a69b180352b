// Stand-in for UnityEngine.Screen, QualitySettings and LayerMask (Unity engine): fixed screen, stored quality level, the game's layer table.
namespace UnityEngine
{
    public sealed class Screen
    {
        static int s_SleepTimeout = SleepTimeout.SystemSetting;

        public static int width
        {
            get { return 1280; }
        }

        public static int height
        {
            get { return 720; }
        }

        public static int sleepTimeout
        {
            get { return s_SleepTimeout; }
            set { s_SleepTimeout = value; }
        }
    }

    public sealed class QualitySettings
    {
        static readonly string[] s_Names = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
        static int s_Level = 2;

        public static int GetQualityLevel()
        {
            return s_Level;
        }

        public static void SetQualityLevel(int index, bool applyExpensiveChanges)
        {
            s_Level = index < 0 ? 0 : (index >= s_Names.Length ? s_Names.Length - 1 : index);
        }
    }

    public struct LayerMask
    {
        // The game's project layers (as its GameLayerEnum in src/Constant.cs names them; "___" there is a space),
        // and "Touch" (NpcData's tap ray, not in the enum) in the first free slot.
        static readonly string[] s_Layers =
        {
            "Default", "TransparentFX", "Ignore Raycast", "Touch", "Water", "UI", "", "",
            "Bombs", "Player", "Enemies", "Pickups", "Ground", "Terrace", "Npc", "SystemCtrl",
            "NpcHitTerrace", "JustHitNpc", "JamGroundCollider", "JustHitPlayer", "HitPlayerAndNpc", "BackgroundNpc",
            "MovieEvent", "InteractiveHitAll", "InteractiveIgnorePlayer", "HeroDetectRange", "LocalLoadTrigger", "BreakHitObject",
            "Unkillable", "FloorLastOneWayPlatforms", "MonsterHurtRange", "HeroAutoStopEvent"
        };

        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName))
            {
                return -1;
            }
            for (int i = 0; i < s_Layers.Length; i++)
            {
                if (s_Layers[i] == layerName)
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
