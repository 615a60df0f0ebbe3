/*
 * Request body that carries the project, the comment and its association, the partner ids to add
 * and to remove, and the flags for sharing comments with partners.
 */
using System.Collections.Generic;
using SyreRa.Core.Entities.Enums;

namespace SyreRa.Core.Entities.Requests.Comments
{
    /// <summary>
    /// Adds and removes the partners who see a comment thread.
    /// </summary>
    public class UpdateCommentPartnerRequest : BaseRequest
    {
        public bool AnyCommentVisibleToPartners { get; set; }
        public int AssociationId { get; set; }
        public string AssociationPageUrl { get; set; }
        public List<int> CommentContractorPartnerIdToAddList { get; set; }
        public List<int> CommentContractorPartnerIdToRemoveList { get; set; }
        public int CommentOId { get; set; }
        public CommentType CommentType { get; set; }
        public int ProjectId { get; set; }
        public bool ShareAllCommentsWithPartners { get; set; }
    }
}
