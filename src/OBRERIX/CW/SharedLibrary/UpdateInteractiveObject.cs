/*
 * Request that sends InteractiveObject entries under JSON key "ca", null by default. The paired
 * result type holds only the inherited result code.
 */
using System.Collections.Generic;
using System.ComponentModel;
using JsonFx.Json;
using OBRERIX.CW.SharedLibrary;

namespace OBRERIX.CW.SharedLibrary
{
    public class UpdateInteractiveObjectCommand : GameServerCommand
    {
        [JsonName("ca")]
        [DefaultValue(null)]
        public List<InteractiveObject> InteractiveObjects;
    }
    public class UpdateInteractiveObjectResult : Result
    {
    }
}
