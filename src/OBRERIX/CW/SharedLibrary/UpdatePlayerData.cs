/*
 * Request that sends one PlayerData object under JSON key "ca". The paired result holds only the
 * inherited code.
 */
using System.ComponentModel;
using JsonFx.Json;
using OBRERIX.CW.SharedLibrary;

namespace OBRERIX.CW.SharedLibrary
{
    public class UpdatePlayerDataCommand : GameServerCommand
    {
        [JsonName("ca")]
        [DefaultValue(null)]
        public PlayerData PlayerData;
    }
    public class UpdatePlayerDataResult : Result
    {
    }
}
