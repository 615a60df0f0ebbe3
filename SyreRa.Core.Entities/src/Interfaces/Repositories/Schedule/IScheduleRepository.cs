/*
 * Declares schedule reads for a project, each taking shouldFetchFromService and
 * shouldReturnLocalDataFirst. The first three members default the second flag to false, while
 * GetProjectWorkDaySchedule requires it.
 */
using System.Threading.Tasks;

using SyreRa.Core.Entities.Requests.Projects;
using SyreRa.Core.Entities.Responses.Projects;
using SyreRa.Core.Entities.Responses.Projects.Schedule;

namespace SyreRa.Core.Entities.Interfaces.Repositories.Schedule
{
    public interface IScheduleRepository
    {
        Task<PublishedScheduleTaskBasicInfo> GetLastPublishedTaskInfo(int projectId, bool shouldFetchFromService, bool shouldReturnLocalDataFirst = false);
        Task<ScheduleTaskDetailItem> GetScheduleTaskDetails(int taskId, int projectId, bool shouldFetchFromService, bool shouldReturnLocalDataFirst = false);
        /// <summary>
        /// sequenceNumber is passed with the project id to pick the task, and the result has the
        /// same type as GetLastPublishedTaskInfo.
        /// </summary>
        Task<PublishedScheduleTaskBasicInfo> GetClosestScheduleTask(
            int projectId, int sequenceNumber, bool shouldFetchFromService, bool shouldReturnLocalDataFirst = false);
        Task<ProjectWorkDayScheduleResponse> GetProjectWorkDaySchedule(
            int projectId, bool shouldFetchFromService, bool shouldReturnLocalDataFirst);
    }
}
