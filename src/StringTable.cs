/// <summary>
/// String table ids, passed to Game.StringData.GetString as ints.
/// </summary>
public class StringTable
{
    public class StringType
    {
        public const int StringCharacter = 11;
        public const int StringUI_Common = 15;
        public const int StringMessage = 22;
    }
}
