/// <summary>
/// Enumerates where XML data is read from: Resources or an asset directory.
/// </summary>
public static class XmlDataBaseDef {
    public enum ReadFrom {
        RESOURCES = 1,
        ASSETDIR = 2,
    }
}
