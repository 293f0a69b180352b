/*
 * Request that sends TutorialPair entries under JSON key "ca". The paired result holds only the
 * inherited result code.
 */
using System.Collections.Generic;
using System.ComponentModel;
using JsonFx.Json;
using OBRERIX.CW.SharedLibrary;

namespace OBRERIX.CW.SharedLibrary
{
    public class UpdateTutorialCommand : GameServerCommand
    {
        [JsonName("ca")]
        [DefaultValue(null)]
        public List<TutorialPair> Data;
    }
    public class UpdateTutorialResult : Result
    {
    }
}
