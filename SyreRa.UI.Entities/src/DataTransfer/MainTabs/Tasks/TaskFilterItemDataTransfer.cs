/*
 * Carries a task list filter as a due date filter type plus an assignee filter item.
 */
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Responses.Tasks;

namespace SyreRa.UI.Entities.DataTransfer.MainTabs.Tasks
{
    public class TaskFilterItemDataTransfer
    {
        public TaskItemDueDateFilterType DueDateFilterType { get; set; }

        public TaskAssigneeFilterItem AssigneeFilter { get; set; }
    }
}
