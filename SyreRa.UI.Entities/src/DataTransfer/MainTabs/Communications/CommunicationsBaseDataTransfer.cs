using SyreRa.Core.Entities.Enums;

namespace SyreRa.UI.Entities.DataTransfer.MainTabs.Communications
{
    /// <summary>
    /// Represents base framework for passing data while navigating to the CommunicationsPage.
    /// </summary>
    public class CommunicationsBaseDataTransfer
    {
        /// <summary>
        /// Gets/sets the selected project Id.
        /// </summary>
        public int ProjectId { get; set; }

        /// <summary>
        /// Gets/sets the selected project name.
        /// </summary>
        public string ProjectName { set; get; }

        /// <summary>
        /// Gets/sets the ProjectStatus for the selected project Id.
        /// </summary>
        public ProjectStatus ProjectStatus { set; get; }
    }
}
