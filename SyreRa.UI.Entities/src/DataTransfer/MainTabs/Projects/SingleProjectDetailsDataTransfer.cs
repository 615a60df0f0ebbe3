/*
 * Carries a project's basic info, project and conversation ids, comment type and a settings cog
 * flag to a project details page.
 */
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Responses.Projects;

namespace SyreRa.UI.Entities.DataTransfer.MainTabs.Projects
{
    public class SingleProjectDetailsDataTransfer
    {
        public ProjectBasicInfo ProjectInfo { get; set; }

        /// <summary>
        /// ProjectId and ConversationId start at -1 rather than 0 when the caller leaves them
        /// unset.
        /// </summary>
        public int ProjectId { get; set; } = -1;

        public int ConversationId { get; set; } = -1;

        public CommentType CommentType { get; set; }

        public bool HasSettingsCog { get; set; }
    }
}
