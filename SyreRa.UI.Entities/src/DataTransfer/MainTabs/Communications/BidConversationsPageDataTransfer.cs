using SyreRa.Core.Entities.Enums;

namespace SyreRa.UI.Entities.DataTransfer.MainTabs.Communications
{
    /// <summary>
    /// Represents a framework for passing data while navigating to the BidConversationsPage.
    /// </summary>
    public class BidConversationsPageDataTransfer : CommunicationsBaseDataTransfer
    {
        /// <summary>
        /// Gets/sets the bidId.
        /// </summary>
        public int BidId { get; set; }

        /// <summary>
        /// Gets/sets the bid name.
        /// </summary>
        public string BidName { get; set; }

        /// <summary>
        /// Gets/sets the ProjectStatus for the bid.
        /// </summary>
        public new ProjectStatus ProjectStatus { get; set; }
    }
}
