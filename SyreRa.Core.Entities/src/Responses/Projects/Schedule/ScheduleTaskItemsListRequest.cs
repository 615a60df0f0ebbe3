/*
 * Asks for a project's schedule task items, filtered by a TaskItemDueDateFilterType, on top of
 * whatever BaseRequest carries.
 */
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Requests;

namespace SyreRa.Core.Entities.Responses.Projects.Schedule
{
    public class ScheduleTaskItemsListRequest : BaseRequest
    {
        public int ProjectId { get; set; }
        public TaskItemDueDateFilterType WorkItemDateFilterType { get; set; }
    }
}
