/*
 * One change made to a time entry: when, by whom, why, and a list of change descriptions.
 */
using System;
using System.Collections.Generic;

namespace SyreRa.Core.Entities.Responses.TimeClock
{
    public class EntryChangeHistory
    {
        public int TimeEntryId { get; set; }

        public DateTime ChangeDate { get; set; }

        public string ChangeMadeByUserDisplayName { get; set; }

        public string ReasonForChange { get; set; }

        public List<string> ChangeList { get; set; }
    }
}
