/*
 * Asks for time clock entries per day between two dates for the listed employee ids.
 */
using System;
using System.Collections.Generic;

namespace SyreRa.Core.Entities.Requests.TimeClock
{
    public class TimeClockDayEntriesRequest : BaseRequest
    {
        public DateTime StartDate { get; set; }

        public DateTime EndDate { get; set; }

        public List<int> EmployeeIdList { get; set; }
    }
}
