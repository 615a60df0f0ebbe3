using System;
using System.Collections.Generic;
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Responses.Projects;

namespace SyreRa.Core.Entities.Requests.Comments
{
    /// <summary>
    /// Posts a new comment on the item given by AssociationId and CommentType, with its
    /// visibility, partners, mentions and attachments.
    /// </summary>
    public class UpdateCommentRequest : BaseRequest
    {
        public int AssociationId { get; set; }
        public CommentType CommentType { get; set; }
        public int ProjectId { get; set; }
        public string CommentText { get; set; }
        public DateTime CommentDateTime { get; set; }
        public bool IsUrgent { get; set; }
        public bool IsVisibleToClient { get; set; }
        public bool IsVisibleToPartner { get; set; }
        public bool ShareAllCommentsWithPartners { get; set; }
        public int[] CommentContractorPartnerIdList { get; set; }
        public List<AssignableUser> AtMentionedUserList { get; set; }
        public FileAttachmentRequest[] FileAttachmentList { get; set; }
    }
}
