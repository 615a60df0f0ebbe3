/*
 * Time clock state: the current entry, activity and entry-type lookups, projects, the week's and
 * day's logged time, and the actual GMT offset in milliseconds.
 */
using SyreRa.Core.Entities.Responses.Projects;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace SyreRa.Core.Entities.Responses.TimeClock
{
    public class TimeClockData
    {
        /// <summary>
        /// The lists arrive in JSON as ActivityList, EntryTypeList and ProjectList.
        /// </summary>
        [JsonProperty("ActivityList")]
        public List<MappedType> Activities { get; set; }

        public TimeClockEntry CurrentEntry { get; set; }

        [JsonProperty("EntryTypeList")]
        public List<MappedType> EntryTypes { get; set; }

        [JsonProperty("ProjectList")]
        public List<ProjectBasicInfo> Projects { get; set; }
        public long LoggedTimeForTheWeek { get; set; }
        public long LoggedTimeForTheDay { get; set; }
        public long ActualGMTOffSetMilliSeconds { get; set; }
    }
}
