using SyreRa.Core.Entities.Enums;

namespace SyreRa.UI.Entities.DataTransfer.MainTabs.Communications
{
    /// <summary>
    /// Represents a framework for passing data to the on navigating to conversation thread page. 
    /// </summary>
    public class ConversationThreadPageDataTransfer
    {
        /// <summary>
        /// Project Id from Conversation Page.
        /// </summary>
        public int ProjectId { get; set; }

        /// <summary>
        /// Thread Id from Conversation Page.
        /// </summary>
        public int ThreadId { get; set; }

        /// <summary>
        /// Comment Type to fetch the conversation.
        /// </summary>
        public CommentType CType { get; set; }

        /// <summary>
        /// Conversation Thread Name/Title.
        /// </summary>
        public string ThreadName { get; set; }

        /// <summary>
        /// Conversation Thread's Project Status.
        /// </summary>
        public ProjectStatus ProjectStatus { get; set; }
    }
}
