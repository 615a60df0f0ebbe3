using SyreRa.Core.Entities.Responses.Comments;

namespace SyreRa.UI.Entities.DataTransfer.MainTabs.Communications.Visibility
{
    /// <summary>
    /// Represent the data transfer used to navigate on visibility page.
    /// </summary>
    public class CommentVisibilityPageDataTransfer
    {
        /// <summary>
        /// Gets/Set comment
        /// </summary>
        public Comment Comment { get; set; }

        /// <summary>
        /// Gets/sets the Id of the current project.
        /// </summary>
        public int ProjectId { get; set; }

        /// <summary>
        /// Bidder Id will being sent while marking visibility settings
        /// for the comment present in Bid or Contractor's Communication Screen.
        /// </summary>
        public int BidderId { get; set; }

        /// <summary>
        /// Gets/sets the boolean value on which page we are being currently used.
        /// Value true - Current Page is Bid Conversation Page
        /// Value false - Current Page is Conversation Thread Page.
        /// </summary>
        public bool IsBid { get; set; }
    }
}
