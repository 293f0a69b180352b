/*
 * Request that sends a string-to-integer map under JSON key "ca", null by default. The paired
 * result holds only the inherited code.
 */
using System.Collections.Generic;
using System.ComponentModel;
using JsonFx.Json;
using OBRERIX.CW.SharedLibrary;

namespace OBRERIX.CW.SharedLibrary
{
    public class UpdateLastChapterCommand : GameServerCommand
    {
        [JsonName("ca")]
        [DefaultValue(null)]
        public Dictionary<string, int> ChapterList;
    }
    public class UpdateLastChapterResult : Result
    {
    }
}
