/*
 * Change history of a time entry, read from MobileTimeEntryChangesHistoryList, plus whether the
 * entry was manual.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace SyreRa.Core.Entities.Responses.TimeClock
{
    public class EntryHistoryList
    {
        [JsonProperty("MobileTimeEntryChangesHistoryList")]
        public List<EntryChangeHistory> HistoryList { get; set; }

        public bool IsManualEntry { get; set; }
    }
}
