namespace SyreRa.Core.Entities.Requests.Bids
{
    /// <summary>
    /// Asks for the bid request id of a bidder.
    /// </summary>
    public class BidIdRequest : BaseRequest
    {
        public int BidderId { get; set; }
    }
}
