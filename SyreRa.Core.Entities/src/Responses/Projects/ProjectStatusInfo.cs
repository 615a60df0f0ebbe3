/*
 * Per-project totals of updates, overdue items and pending approvals, with the project id and
 * name.
 */
namespace SyreRa.Core.Entities.Responses.Projects
{
    public class ProjectStatusInfo
    {
        public int ProjectId { get; set; }

        public string ProjectName { get; set; }

        public int TotalApprovalsCount { get; set; }

        public int TotalOverdueCount { get; set; }

        public int TotalUpdateCount { get; set; }
    }
}
