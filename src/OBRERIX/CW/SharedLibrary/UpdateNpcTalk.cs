/*
 * Request that sends NpcTalkData entries under JSON key "ca". The paired result holds only the
 * inherited code.
 */
using System.Collections.Generic;
using System.ComponentModel;
using JsonFx.Json;

namespace OBRERIX.CW.SharedLibrary
{
    public class UpdateNpcTalkCommand : GameServerCommand
    {
        [JsonName("ca")]
        [DefaultValue(null)]
        public List<NpcTalkData> Data;
    }
    public class UpdateNpcTalkResult : Result
    {
    }
}
