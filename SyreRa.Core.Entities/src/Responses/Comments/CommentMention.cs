/*
 * Links one comment to one mentioned user by id and holds that user's display name.
 */
namespace SyreRa.Core.Entities.Responses.Comments
{
    public class CommentMention
    {
        public int CommentId { get; set; }
        public int CommentMentionId { get; set; }
        public string UserDisplayName { get; set; }
        public int UserId { get; set; }
    }
}
