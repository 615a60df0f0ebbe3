using SyreRa.Core.Entities.Enums;

namespace SyreRa.Core.Entities.Requests.Comments
{
    /// <summary>
    /// Moves a comment or question from its current item to a target item.
    /// </summary>
    public class MoveMessageRequest : BaseRequest
    {
        public int CurrentItemId { get; set; }
        public ItemType CurrentItemType { get; set; }
        public bool IsVisibleToClient { get; set; }
        public bool IsVisibleToPartner { get; set; }
        public MessageEntityType MessageEntityType { get; set; }
        public int CommentOrQuestionId { get; set; }
        public int ProjectId { get; set; }
        public int TargetItemId { get; set; }
        public MoveMessageTargetType TargetItemType { get; set; }
    }
}
