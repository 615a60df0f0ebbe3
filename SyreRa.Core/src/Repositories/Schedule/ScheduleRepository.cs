/*
 * Fetches schedule data as raw strings from the schedule service through the data storage service,
 * using the same pattern as the other storage-backed repositories. Each public method builds a
 * DocumentBase from an id built by ScheduleRepositoryConstants, a delegate that calls one Internal
 * method, and a key, then calls Retrieve with the caller's two flags and deserializes RawContent
 * into the requested type. The Internal methods turn a null service string into an empty one.
 * GetClosestScheduleTask differs in that it never returns null, falling back to an empty
 * PublishedScheduleTaskBasicInfo.
 */
using System;
using System.Threading.Tasks;
using SyreRa.Core.Entities.Constants.Repository;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Interfaces.Data;
using SyreRa.Core.Entities.Interfaces.Repositories.Schedule;
using SyreRa.Core.Entities.Interfaces.Services;
using SyreRa.Core.Entities.Repository;
using SyreRa.Core.Entities.Requests.Projects;
using SyreRa.Core.Entities.Responses.Projects;
using SyreRa.Core.Entities.Responses.Projects.Schedule;

namespace SyreRa.Core.Repositories.Schedule
{
    public class ScheduleRepository : BaseServiceRepository, IScheduleRepository
    {
        readonly IDataStorageServices _dataStorageServices;
        readonly IScheduleService _scheduleService;
        public ScheduleRepository(IScheduleService scheduleService, IDataStorageServices dataStorageServices)
        {
            _scheduleService = scheduleService;
            _dataStorageServices = dataStorageServices;
        }

        /// <summary>
        /// The document id is built from the project id, so each project's last published task is
        /// held separately.
        /// </summary>
        public async Task<PublishedScheduleTaskBasicInfo> GetLastPublishedTaskInfo(int projectId, bool shouldFetchFromService, bool shouldReturnLocalDataFirst)
        {
            var baseDocument = new DocumentBase
            {
                DocumentId = ScheduleRepositoryConstants.GetLastPublishedTaskInfo(projectId),
                RetrievalTask = async () => await GetLastPublishedTaskInfoInternal(projectId),
                DocumentKey = "LastPublishedTaskInfo"
            };
            var result = await _dataStorageServices.Retrieve(baseDocument, shouldFetchFromService, shouldReturnLocalDataFirst);
            return DeserializeRawContent<PublishedScheduleTaskBasicInfo>(result.RawContent);
        }

        /// <summary>
        /// The document id is built from taskId alone, while the delegate sends both taskId and
        /// projectId to the service.
        /// </summary>
        public async Task<ScheduleTaskDetailItem> GetScheduleTaskDetails(int taskId, int projectId, bool shouldFetchFromService, bool shouldReturnLocalDataFirst)
        {
            var baseDocument = new DocumentBase
            {
                DocumentId = ScheduleRepositoryConstants.GetScheduleTaskDetails(taskId),
                RetrievalTask = async () => await GetScheduleTaskDetailsInternal(taskId, projectId),
                DocumentKey = "ScheduleTaskDetails"
            };
            var result = await _dataStorageServices.Retrieve(baseDocument, shouldFetchFromService, shouldReturnLocalDataFirst);
            return DeserializeRawContent<ScheduleTaskDetailItem>(result.RawContent);
        }

        /// <summary>
        /// The id combines project and sequence number, so each sequence position of a project has
        /// its own document.
        /// </summary>
        public async Task<PublishedScheduleTaskBasicInfo> GetClosestScheduleTask(int projectId, int sequenceNumber, bool shouldFetchFromService, bool shouldReturnLocalDataFirst)
        {
            var baseDocument = new DocumentBase
            {
                DocumentId = ScheduleRepositoryConstants.GetClosestScheduleTask(projectId, sequenceNumber),
                RetrievalTask = async () => await GetClosestScheduleTaskInternal(projectId, sequenceNumber),
                DocumentKey = "ClosestScheduleTask"
            };
            var result = await _dataStorageServices.Retrieve(baseDocument, shouldFetchFromService, shouldReturnLocalDataFirst);
            // When deserialization yields null, a new empty PublishedScheduleTaskBasicInfo is
            // returned instead, so callers of this method get a non-null object.
            return DeserializeRawContent<PublishedScheduleTaskBasicInfo>(result.RawContent) ?? new PublishedScheduleTaskBasicInfo();
        }

        /// <summary>
        /// Built per project, like the last published task document.
        /// </summary>
        public async Task<ProjectWorkDayScheduleResponse> GetProjectWorkDaySchedule(int projectId, bool shouldFetchFromService, bool shouldReturnLocalDataFirst)
        {
            var baseDocument = new DocumentBase
            {
                DocumentId = ScheduleRepositoryConstants.GetProjectWorkDaySchedule(projectId),
                RetrievalTask = async () => await GetProjectWorkDayScheduleInternal(projectId),
                DocumentKey = "ProjectWorkDaySchedule"
            };
            var result = await _dataStorageServices.Retrieve(baseDocument, shouldFetchFromService, shouldReturnLocalDataFirst);
            return DeserializeRawContent<ProjectWorkDayScheduleResponse>(result.RawContent);
        }
        /// <summary>
        /// A null service string becomes string.Empty before it reaches storage.
        /// </summary>
        async Task<string> GetLastPublishedTaskInfoInternal(int projectId)
        {
            var lastPublishedTaskInfo = await _scheduleService.GetLastPublishedTaskInfo(projectId);
            return lastPublishedTaskInfo.IsNull() ? string.Empty : lastPublishedTaskInfo;
        }

        /// <summary>
        /// Both ids are forwarded to the service in the order taskId, projectId.
        /// </summary>
        async Task<string> GetScheduleTaskDetailsInternal(int taskId, int projectId)
        {
            var scheduleTaskDetails = await _scheduleService.GetScheduleTaskDetails(taskId, projectId);
            return scheduleTaskDetails.IsNull() ? string.Empty : scheduleTaskDetails;
        }

        /// <summary>
        /// Forwards project and sequence number unchanged.
        /// </summary>
        async Task<string> GetClosestScheduleTaskInternal(int projectId, int sequenceNumber)
        {
            var closestScheduleTask = await _scheduleService.GetClosestScheduleTask(projectId, sequenceNumber);
            return closestScheduleTask.IsNull() ? string.Empty : closestScheduleTask;
        }

        /// <summary>
        /// Uses the service's string-returning variant, since storage expects raw text that the
        /// public method deserializes.
        /// </summary>
        async Task<string> GetProjectWorkDayScheduleInternal(int projectId)
        {
            var projectWorkDaySchedule = await _scheduleService.GetProjectWorkDayScheduleInString(projectId);
            return projectWorkDaySchedule.IsNull() ? string.Empty : projectWorkDaySchedule;
        }
    }
}
