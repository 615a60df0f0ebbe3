namespace SyreRa.Core.Entities.Requests.Bids
{
    /// <summary>
    /// Lists the bidder conversations of one bid request.
    /// </summary>
    public class BidBidderConversationListRequest : BaseRequest
    {
        public int BidRequestId { get; set; }
    }
}
