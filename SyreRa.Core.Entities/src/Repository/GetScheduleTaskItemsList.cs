using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Responses.Projects.Schedule;

namespace SyreRa.Core.Entities.Repository
{
    /// <summary>
    /// A project's schedule task list kept in memory for one due date filter.
    /// </summary>
    public class GetScheduleTaskItemsList : GenericProjectRepositoryResponse<ScheduleTaskItemsListResponse>
    {
        /// <summary>
        /// The due date filter the list was fetched with.
        /// </summary>
        public TaskItemDueDateFilterType DueDateFilterType { get; set; }
    }
}
