/*
 * Asks for the history of one time entry, keyed by its id.
 */
namespace SyreRa.Core.Entities.Requests.TimeClock
{
    public class TimeClockEntryHistoryRequest : BaseRequest
    {
        public int TimeEntryId { get; set; }
    }
}
