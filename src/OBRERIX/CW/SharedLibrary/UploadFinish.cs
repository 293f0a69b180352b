/*
 * Request derived from Command rather than GameServerCommand, carrying only a token string under
 * JSON key "ba". Its result adds nothing.
 */
using System.ComponentModel;
using JsonFx.Json;
using OBRERIX.CW.SharedLibrary;

namespace OBRERIX.CW.SharedLibrary
{
    public class UploadFinishCommand : Command
    {
        [JsonName("ba")]
        [DefaultValue(null)]
        public string Token;
    }
    public class UploadFinishResult : Result
    {
    }
}
