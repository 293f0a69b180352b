// Stand-in for the DebugConsole add-on (on-screen debug console, global namespace): messages go to
// UnityEngine.Debug's log; WatchVar<T> holds a named value the console would show.
public class DebugConsole
{
    public static void Log(string message)
    {
        UnityEngine.Debug.Log(message);
    }

    public static void LogWarning(string message)
    {
        UnityEngine.Debug.LogWarning(message);
    }

    public static void LogError(string message)
    {
        UnityEngine.Debug.LogError(message);
    }
}

public class WatchVar<T>
{
    public readonly string Name;

    public T Value { get; set; }

    public WatchVar(string name)
    {
        Name = name;
    }
}
