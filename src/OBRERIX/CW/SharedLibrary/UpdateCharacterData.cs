/*
 * Request that sends CharacterData records under JSON key "ca", null by default. The paired result
 * holds only the inherited code.
 */
using System.Collections.Generic;
using System.ComponentModel;
using JsonFx.Json;
using OBRERIX.CW.SharedLibrary;

namespace OBRERIX.CW.SharedLibrary
{
    public class UpdateCharacterDataCommand : GameServerCommand
    {
        [JsonName("ca")]
        [DefaultValue(null)]
        public List<CharacterData> CharacterData;
    }
    public class UpdateCharacterDataResult : Result
    {
    }
}
