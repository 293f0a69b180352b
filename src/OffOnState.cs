/// <summary>
/// 開關狀態, stored as an int in PlayerPrefs and table flags.
/// </summary>
public enum OffOnState {
    Off = 0,
    On = 1
}
