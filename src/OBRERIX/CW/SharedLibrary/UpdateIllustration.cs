/*
 * Request that sends IllustrationData entries under JSON key "ca", null by default. The paired
 * result holds only the inherited code.
 */
using System.Collections.Generic;
using System.ComponentModel;
using JsonFx.Json;
using OBRERIX.CW.SharedLibrary;

namespace OBRERIX.CW.SharedLibrary
{
    public class UpdateIllustrationCommand : GameServerCommand
    {
        [JsonName("ca")]
        [DefaultValue(null)]
        public List<IllustrationData> Data;
    }
    public class UpdateIllustrationResult : Result
    {
    }
}
