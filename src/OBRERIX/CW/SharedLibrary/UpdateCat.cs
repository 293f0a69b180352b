/*
 * Request that carries a list of integers under JSON key "ca". Its result type adds nothing to the
 * base result code.
 */
using System.Collections.Generic;
using System.ComponentModel;
using JsonFx.Json;
using OBRERIX.CW.SharedLibrary;

namespace OBRERIX.CW.SharedLibrary
{
    public class UpdateCatCommand : GameServerCommand
    {
        [JsonName("ca")]
        [DefaultValue(null)]
        public List<int> Data;
    }
    public class UpdateCatResult : Result
    {
    }
}
