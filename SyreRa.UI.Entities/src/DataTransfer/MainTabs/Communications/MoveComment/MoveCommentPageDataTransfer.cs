using SyreRa.Core.Entities.Responses.Comments;

namespace SyreRa.UI.Entities.DataTransfer.MainTabs.Communications.MoveComment
{
    /// <summary>
    /// Data Transfer Model to get nav params on Conversations Page.
    /// </summary>
    public class MoveCommentPageDataTransfer
    {
        /// <summary>
        /// Gets or sets the comment.
        /// </summary>
        public Comment Comment { get; set; }

        /// <summary>
        /// Gets Or Sets the Project Id.
        /// </summary>
        public int ProjectId { get; set; }
    }
}
