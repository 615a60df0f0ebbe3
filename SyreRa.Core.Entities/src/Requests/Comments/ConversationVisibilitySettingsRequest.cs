using SyreRa.Core.Entities.Enums;

namespace SyreRa.Core.Entities.Requests.Comments
{
    /// <summary>
    /// Asks who can see a conversation, for an existing comment or a new one.
    /// </summary>
    public class ConversationVisibilitySettingsRequest : BaseRequest
    {
        public int AssociationId { get; set; }
        public CommentType CommentType { get; set; }
        public int ExistingCommentId { get; set; }
        public bool IsNewComment { get; set; }
        public int ProjectId { get; set; }
        public bool ShouldGetMentionsUserList { get; set; }
    }
}
