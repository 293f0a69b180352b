/// <summary>
/// String ids of the player character names in table 11 (StringType.IDList).
/// </summary>
public enum CommonStringKey {
    PLAYERCHARNAME_CHLOIE = 4,
    PLAYERCHARNAME_CAROL = 5,
    PLAYERCHARNAME_MARK = 6,
    PLAYERCHARNAME_MASS = 7
}
