/*
 * Pairs a bidder id with the bid request id.
 */
namespace SyreRa.Core.Entities.Responses.Bids
{
    public class BidIdResponse
    {
        public int BidderId { get; set; }
        public int BidRequestId { get; set; }
    }
}
