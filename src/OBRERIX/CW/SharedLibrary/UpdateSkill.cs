/*
 * Request that sends CharacterSkillData entries under JSON key "ca". The paired result holds only
 * the inherited result code.
 */
using System.Collections.Generic;
using System.ComponentModel;
using JsonFx.Json;
using OBRERIX.CW.SharedLibrary;

namespace OBRERIX.CW.SharedLibrary
{
    public class UpdateSkillCommand : GameServerCommand
    {
        [JsonName("ca")]
        [DefaultValue(null)]
        public List<CharacterSkillData> SkillData;
    }
    public class UpdateSkillResult : Result
    {
    }
}
