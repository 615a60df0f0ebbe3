/*
 * Filters projects by a status list, with FilterProjectGroup marking whether
 * ProjectGroupIdToFilter is to be applied.
 */
using System.Collections.Generic;
using SyreRa.Core.Entities.Enums;

namespace SyreRa.Core.Entities.Requests.Projects
{
    public class ProjectAndLatestConversationRequest : BaseRequest
    {
        public bool FilterProjectGroup { get; set; }
        public int ProjectGroupIdToFilter { get; set; }
        public List<ProjectStatus> ProjectStatusFilterList { get; set; }
    }
}
