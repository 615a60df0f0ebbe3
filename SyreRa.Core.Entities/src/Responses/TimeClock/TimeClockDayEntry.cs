/*
 * One day's time entries with their date and the day's total time in milliseconds.
 */
using System;
using System.Collections.Generic;

namespace SyreRa.Core.Entities.Responses.TimeClock
{
    public class TimeClockDayEntry
    {
        public DateTime EntryDate { get; set; }

        public List<TimeClockEntry> EntryList { get; set; }

        public long TimeTotalInMilliseconds { get; set; }
    }
}
