using System.Collections.Generic;
using SyreRa.Core.Entities.Requests.Comments;
using SyreRa.Core.Entities.Responses.Projects;

namespace SyreRa.Core.Entities.Requests.Bids
{
    /// <summary>
    /// Posts a comment on a bid request, to one bidder or to all bidders.
    /// </summary>
    public class UpdateBidCommentRequest : BaseRequest
    {
        public int ProjectId { get; set; }
        public int BidRequestId { get; set; }
        public int BidderId { get; set; }
        public bool SendToAllBidders { get; set; }
        public string CommentText { get; set; }
        public bool IsVisibleToClient { get; set; }
        public bool IsVisibleToPartner { get; set; }
        public List<FileAttachmentRequest> FileAttachmentList { get; set; }
        public List<AssignableUser> AtMentionedUserList { get; set; }
    }
}
