/*
 * Carries the time entry to clock out of, the entry to switch to, and whether the switch was made
 * offline.
 */
using SyreRa.Core.Entities.Responses.TimeClock;

namespace SyreRa.Core.Entities.Requests.TimeClock
{
    public class SwitchTimeEntryRequest : BaseRequest
    {
        public TimeClockEntry TimeEntryToClockOut { get; set; }

        public TimeClockEntry TimeEntryToSwitch { get; set; }

        public bool DidSwitchEntryOffline { get; set; }
    }
}
