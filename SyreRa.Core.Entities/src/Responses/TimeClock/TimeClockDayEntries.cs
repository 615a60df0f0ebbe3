/*
 * Time entries grouped by day; the list starts as an empty list rather than null.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace SyreRa.Core.Entities.Responses.TimeClock
{
    public class TimeClockDayEntries
    {
        [JsonProperty("EntryDayList")]
        public List<TimeClockDayEntry> EntryDayList { get; set; } = new List<TimeClockDayEntry>();
    }
}
