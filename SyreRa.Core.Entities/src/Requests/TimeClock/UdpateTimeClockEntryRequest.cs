/*
 * Adds a reason for the change and an overlap-adjustment flag to TimeClockEntryRequest.
 */
namespace SyreRa.Core.Entities.Requests.TimeClock
{
    public class UdpateTimeClockEntryRequest : TimeClockEntryRequest
    {
        public string ReasonForChange { get; set; }

        public bool AdjustOverlappingEntry { get; set; }
        
        /// <summary>
        /// Kept apart from the inherited DidUpdateEntryOffline, so setting one leaves the other
        /// unchanged.
        /// </summary>
        public bool DidUpdateTimeEntryOffline { get; set; }
    }
}
