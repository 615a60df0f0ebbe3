/*
 * Minimal bid request summary: id, current status and title.
 */
using SyreRa.Core.Entities.Enums;

namespace SyreRa.Core.Entities.Responses.Bids
{
    public class BidRequestBasicInfo
    {
        public int BidRequestId { get; set; }
        public BidRequestStatus BidRequestStatus { get; set; }
        public string Title { get; set; }
    }
}
