/// <summary>
/// String table ids, passed to Game.StringData.GetString as ints. Table 11 holds the character
/// names; the others use ids no literal table id in the code uses.
/// </summary>
public class StringType
{
    public const int Equip = 9;
    public const int EquipInfo = 10;
    public const int IDList = 11;
    public const int MobName = 17;
    public const int MobHelp = 18;
    public const int MobImageTip = 19;
}
