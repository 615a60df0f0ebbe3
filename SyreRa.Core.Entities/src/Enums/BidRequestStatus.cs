namespace SyreRa.Core.Entities.Enums
{
    /// <summary>
    /// Draft, Sent and Deleted hold 0 to 2, and Closed is 3. The numbers are fixed, so do not
    /// reorder or renumber them.
    /// </summary>
    public enum BidRequestStatus
    {
        /// <summary>
        /// Denotes that Bid is in Draft mode and not Sent to anyone
        /// </summary>
        Draft = 0,

        /// <summary>
        /// Denotes that Bid is in Sent mode and is awaiting for bids
        /// </summary>
        Sent = 1,

        /// <summary>
        /// Denotes that Bid is in Deleted mode
        /// </summary>
        Deleted = 2,

        /// <summary>
        /// Denotes that Winning Bid is Accepted and hence Closed
        /// </summary>
        Closed = 3,

        /// <summary>
        /// Denotes that Bid has been Canceled after Sent
        /// </summary>
        Canceled = 4
    }
}
