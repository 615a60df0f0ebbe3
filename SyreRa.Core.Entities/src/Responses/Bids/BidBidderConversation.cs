/*
 * One bidder's latest conversation entry on a bid: bidder id and name, time and text, and whether
 * any conversation exists.
 */
using System;

namespace SyreRa.Core.Entities.Responses.Bids
{
    public class BidBidderConversation
    {
        public int BidderId { get; set; }
        public string BidderDisplayName { get; set; }
        public DateTime ConversationDateTime { get; set; }
        public string ConversationDescription { get; set; }
        public bool HasConversation { get; set; }
    }
}
