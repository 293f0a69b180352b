/// <summary>
/// Patch screen state passed to UIPatch.SwitchPatchUIStatus as an int.
/// </summary>
public enum UISwitch {
    Happen,
    UnHappen
}
