using SyreRa.Core.Entities.Enums;

namespace SyreRa.UI.Entities.DataTransfer.MainTabs.Communications
{
    /// <summary>
    /// Represents a framework for passing data while navigating to the ConversationsPage.
    /// </summary>
    public class ConversationsPageDataTransfer : CommunicationsBaseDataTransfer
    {
        /// <summary>
        /// Gets/sets if the page is in single project user.
        /// </summary>
        public bool IsSingleProjectUser { get; set; }

        /// <summary>
        /// Gets/sets the selected item type.
        /// </summary>
        public ItemType SelectedType { get; set; }
    }
}
