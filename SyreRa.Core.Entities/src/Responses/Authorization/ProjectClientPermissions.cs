/*
 * Project-level switches for whether clients can see the schedule calendar and Gantt schedule,
 * with the project id.
 */
using SyreRa.Core.Entities.Repository;

namespace SyreRa.Core.Entities.Responses.Authorization
{
    public class ProjectClientPermissions : BaseRepositoryResponse
    {
        public bool IsScheduleCalendarVisibleToClients { get; set; }
        public bool IsGanttScheduleVisibleToClients { get; set; }
        public int ProjectId { get; set; }
    }
}
