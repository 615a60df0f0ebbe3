/*
 * Declares the schedule task items read with a secondsToRefresh argument instead of boolean flags,
 * plus a synchronous ResetData, the one member that returns no Task.
 */
using System.Threading.Tasks;

using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Responses.Projects.Schedule;

namespace SyreRa.Core.Entities.Interfaces.Repositories.TasksService
{
    public interface ITasksServiceRepository
    {
        void ResetData();
        Task<ScheduleTaskItemsListResponse> GetScheduleTaskItemsList(int projectId, TaskItemDueDateFilterType dueDateFilter, int secondsToRefresh);
    }
}
