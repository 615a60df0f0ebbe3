/*
 * Carries the current time clock entry and whether it was updated offline;
 * UdpateTimeClockEntryRequest extends it.
 */
using SyreRa.Core.Entities.Responses.TimeClock;

namespace SyreRa.Core.Entities.Requests.TimeClock
{
    public class TimeClockEntryRequest : BaseRequest
    {
        public TimeClockEntry CurrentEntry { get; set; }

        public bool DidUpdateEntryOffline { get; set; }
    }
}
