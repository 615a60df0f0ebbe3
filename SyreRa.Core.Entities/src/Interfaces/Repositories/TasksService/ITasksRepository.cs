/*
 * Declares a schedule task items read filtered by a TaskItemDueDateFilterType, plus a boolean
 * check of permission to update the schedule. Both take shouldFetchFromService and
 * shouldReturnLocalDataFirst, and only the permission check defaults the second flag to false.
 */
using System.Threading.Tasks;

using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Responses.Projects.Schedule;

namespace SyreRa.Core.Entities.Interfaces.Repositories.TasksService
{
    public interface ITasksRepository
    {
        Task<ScheduleTaskItemsListResponse> GetScheduleTaskItemsList(
            int projectId, TaskItemDueDateFilterType dueDateFilter, bool shouldFetchFromService, bool shouldReturnLocalDataFirst);

        Task<bool> GetCanUpdateSchedulePermission(int projectId, bool shouldFetchFromService, bool shouldReturnLocalDataFirst = false);
    }
}
