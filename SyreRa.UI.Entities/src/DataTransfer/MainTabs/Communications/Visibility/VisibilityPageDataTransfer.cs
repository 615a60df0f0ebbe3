using SyreRa.Core.Entities.Responses.Comments;

namespace SyreRa.UI.Entities.DataTransfer.MainTabs.Communications.Visibility
{
    /// <summary>
    /// Represents data transfer object used when navigating to VisibilityPage.
    /// </summary>
    public class VisibilityPageDataTransfer
    {
        /// <summary>
        /// The flag to track if the user is navigating from NewMessagePage.
        /// </summary>
        public bool IsFromComposeNewMessagePage { get; set; }

        /// <summary>
        /// The message visibility settings to be shown on Visibility page.
        /// </summary>
        public ConversationVisibilitySettings VisibilitySettings { get; set; }

        /// <summary>
        /// Flag to track if the message is visible to client. TRUE if message is visible to client.
        /// </summary>
        public bool IsMessageVisibleToClient { get; set; }

        /// <summary>
        /// Flag to track if the message is visible to partner. TRUE if message is visible to partner.
        /// </summary>
        public bool IsMessageVisibleToPartner { get; set; }
    }
}
