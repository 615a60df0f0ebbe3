using SyreRa.Core.Entities.Enums;

namespace SyreRa.Core.Entities.Requests.Comments
{
    /// <summary>
    /// Sets whether one comment is visible; the endpoint called decides whether that is to
    /// clients or to partners.
    /// </summary>
    public class UpdateCommentVisibilityRequest : BaseRequest
    {
        public int AssociationId { get; set; }
        public int CommentOId { get; set; }
        public CommentType CommentType { get; set; }
        public int ProjectId { get; set; }
        public bool SetIsVisibleTo { get; set; }
    }
}
