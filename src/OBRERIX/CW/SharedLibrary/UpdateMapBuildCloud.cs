/*
 * Request that sends MapBuildCloudData entries under JSON key "ca". The paired result holds only
 * the inherited code.
 */
using System.Collections.Generic;
using System.ComponentModel;
using JsonFx.Json;

namespace OBRERIX.CW.SharedLibrary
{
    public class UpdateMapBuildCloudCommand : GameServerCommand
    {
        [JsonName("ca")]
        [DefaultValue(null)]
        public List<MapBuildCloudData> data;
    }
    public class UpdateMapBuildCloudResult : Result
    {
    }
}
