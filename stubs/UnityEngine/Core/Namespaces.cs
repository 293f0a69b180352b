// Stand-in for the Unity namespaces that the game's scripts import and take nothing from:
// UnityEngine.UI (Unity UI), UnityEngine.Assertions, UnityEngine.Rendering, and Standard Assets'
// UnityStandardAssets.CrossPlatformInput. A namespace exists for the compiler only through a type,
// so each holds one of its types, empty.
namespace UnityEngine.UI
{
    public class Graphic
    {
    }
}

namespace UnityEngine.Assertions
{
    public static class Assert
    {
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        Off,
        On
    }
}

namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
    }
}
