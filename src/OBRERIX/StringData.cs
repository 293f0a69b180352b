namespace OBRERIX
{
    /// <summary>
    /// String table ids. In namespace OBRERIX so it does not clash with Game.StringData where a
    /// file imports OBRERIX.CW.Game statically.
    /// </summary>
    public class StringData
    {
        public enum eIndex {
            // the common UI text table
            UI = 15
        }
    }
}
