/*
 * Request that sends BuildingData entries under JSON key "ca", null by default. Its result holds
 * only the inherited code.
 */
using System.Collections.Generic;
using System.ComponentModel;
using JsonFx.Json;
using OBRERIX.CW.SharedLibrary;

namespace OBRERIX.CW.SharedLibrary
{
    public class UpdateBuildingCommand : GameServerCommand
    {
        [JsonName("ca")]
        [DefaultValue(null)]
        public List<BuildingData> Data;
    }
    public class UpdateBuildingResult : Result
    {
    }
}
