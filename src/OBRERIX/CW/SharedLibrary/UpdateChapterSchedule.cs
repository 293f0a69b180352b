/*
 * Request that sends ChapterSchedule entries under JSON key "ca", null by default. The paired
 * result holds only the inherited code.
 */
using System.Collections.Generic;
using System.ComponentModel;
using JsonFx.Json;
using OBRERIX.CW.SharedLibrary;

namespace OBRERIX.CW.SharedLibrary
{
    public class UpdateChapterScheduleCommand : GameServerCommand
    {
        [JsonName("ca")]
        [DefaultValue(null)]
        public List<ChapterSchedule> ChapterScheduleList;
    }
    public class UpdateChapterScheduleResult : Result
    {
    }
}
