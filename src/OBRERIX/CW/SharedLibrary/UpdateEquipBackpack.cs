/*
 * Request that sends ItemData values keyed by string under JSON key "ca". The paired result holds
 * only the inherited code.
 */
using System.Collections.Generic;
using System.ComponentModel;
using JsonFx.Json;

namespace OBRERIX.CW.SharedLibrary
{
    public class UpdateEquipBackpackCommand : GameServerCommand
    {
        [JsonName("ca")]
        [DefaultValue(null)]
        public Dictionary<string, ItemData> backpacks;
    }
    public class UpdateEquipBackpackResult : Result
    {
    }
}
