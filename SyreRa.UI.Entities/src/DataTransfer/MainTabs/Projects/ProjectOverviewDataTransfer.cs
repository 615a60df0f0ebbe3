/*
 * Hands a project's basic info to an overview page, along with whether the user has more than one
 * project.
 */
using SyreRa.Core.Entities.Responses.Projects;

namespace SyreRa.UI.Entities.DataTransfer.MainTabs.Projects
{
    public class ProjectOverviewDataTransfer
    {
        public ProjectBasicInfo ProjectBasicInfo { get; set; }

        public bool UserHasMultipleProjects { get; set; }
    }
}
