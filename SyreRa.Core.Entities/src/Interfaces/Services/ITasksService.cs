/*
 * Declares asynchronous task queries: a task list filtered by assignee, user type and due date,
 * the assignee filter choices, and schedule tasks for a project.
 */
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Responses.Projects.Schedule;
using SyreRa.Core.Entities.Responses.Tasks;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SyreRa.Core.Entities.Interfaces.Services
{
    public interface ITasksService
    {
        Task<TaskItemsResponse> GetTaskItemsList(int assigneeId, UserType userType, TaskItemDueDateFilterType dueDateFilter);
        Task<List<TaskAssigneeFilterItem>> GetTaskAssigneeFilterItems();
        Task<ScheduleTaskItemsListResponse> GetScheduleTaskItemsList(int projectId, TaskItemDueDateFilterType dueDateFilter);
        /// <summary>
        /// Takes the same inputs as GetScheduleTaskItemsList but returns a string rather than a
        /// typed response.
        /// </summary>
        Task<string> GetScheduleTaskItemsListInString(int projectId, TaskItemDueDateFilterType dueDateFilter);
        Task<string> GetCanUpdateSchedulePermission(int projectId);
    }
}
