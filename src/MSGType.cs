/// <summary>
/// Message box types of UISystem.SetMsg (UIMap passes 2 for an alert).
/// </summary>
public enum MSGType {
    MTYPE_Msg = 0,
    MTYPE_Thank = 1,
    MTYPE_Alert = 2,
    MTYPE_YesNo = 3,
    MTYPE_UpdateApp = 4
}
