/*
 * Declares schedule reads and one publish update for a project. Task details, the last published
 * task, the closest task and the text form of the work day schedule come back as strings.
 * GetProjectWorkDaySchedule returns the typed response, and the update returns a
 * ScheduleTaskPublishOperationResult.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using SyreRa.Core.Entities.Requests.Projects;
using SyreRa.Core.Entities.Requests.Projects.Schedule;
using SyreRa.Core.Entities.Responses.Projects;
using SyreRa.Core.Entities.Responses.Projects.Schedule;
using SyreRa.Core.Entities.Responses.Schedule;

namespace SyreRa.Core.Entities.Interfaces.Services
{
    public interface IScheduleService
    {
        Task<string> GetScheduleTaskDetails(int taskId, int projectId);

        Task<ScheduleTaskPublishOperationResult> UpdatePublishedScheduleTask(UpdateScheduleTaskItemRequest data);

        Task<List<AssignableUser>> GetAssignableUsers();

        Task<string> GetProjectWorkDayScheduleInString(int projectId);
        Task<ProjectWorkDayScheduleResponse> GetProjectWorkDaySchedule(int projectId);

        Task<string> GetLastPublishedTaskInfo(int projectId);

        Task<ScheduleTaskItemsListResponse> GetAllScheduleTaskItemsIncludingMileStones(int projectId);

        Task<string> GetClosestScheduleTask(int projectId, int sequenceNumber);
    }
}
