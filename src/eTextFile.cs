/// <summary>
/// String table ids (Game.StringData.GetString).
/// </summary>
public enum eTextFile {
    // the common UI text table
    UIWord = 15
}
