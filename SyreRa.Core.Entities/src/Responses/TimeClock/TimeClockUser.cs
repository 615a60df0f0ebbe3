/*
 * GenericListItem for a user, adding GMT offset and a daylight-saving flag.
 */
namespace SyreRa.Core.Entities.Responses.TimeClock
{
    public class TimeClockUser : GenericListItem
    {
        public int GMTOffset { get; set; }

        public bool ObservesDST { get; set; }
    }
}
