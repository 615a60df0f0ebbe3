/*
 * Lists projects by status filter, with FilterProjectGroup marking whether ProjectGroupIdToFilter
 * is to be applied.
 */
using System.Collections.Generic;
using SyreRa.Core.Entities.Enums;

namespace SyreRa.Core.Entities.Requests.Projects
{
    public class ProjectsListRequest : BaseRequest
    {
        public List<ProjectStatus> ProjectStatusFilterList { get; set; }
        public bool FilterProjectGroup { get; set; }
        public int ProjectGroupIdToFilter { get; set; }
    }
}
