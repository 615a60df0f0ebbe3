/*
 * Wraps the backend's schedule endpoints in async methods. Each method gets a request from
 * IHttpHelper.GetBaseRequest, sets its parameters and sends it to a route made of the overridden
 * ControllerName plus an action name. The helper passed to the constructor is the only state and
 * is shared by every call, so the methods can be called in any order. Some methods return the raw
 * reply string from the untyped SendRequest overload, while others ask the helper for a typed
 * result. GetProjectWorkDaySchedule and GetProjectWorkDayScheduleInString call the same route and
 * differ only in that.
 */
using SyreRa.Core.Entities.Interfaces.Http;
using SyreRa.Core.Entities.Interfaces.Services;
using SyreRa.Core.Entities.Requests;
using SyreRa.Core.Entities.Requests.Projects;
using SyreRa.Core.Entities.Requests.Projects.Schedule;
using SyreRa.Core.Entities.Responses.Projects;
using SyreRa.Core.Entities.Responses.Projects.Schedule;
using SyreRa.Core.Entities.Responses.Schedule;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SyreRa.Core.Services
{
    public class ScheduleService : ServiceBase, IScheduleService
    {
        private readonly IHttpHelper _httpHelper;

        public ScheduleService(IHttpHelper httpHelper)
        {
            _httpHelper = httpHelper;
        }

        /// <summary>
        /// Replaces the base prefix, so every request from this class goes to
        /// Schedule/&lt;action&gt;; for example, GetAssignableUsers posts to
        /// Schedule/GetAssignableUsers.
        /// </summary>
        protected override string ControllerName
        {
            get
            {
                return "Schedule";
            }
        }

        /// <summary>
        /// The reply body comes back unparsed, so callers must deserialise the task detail
        /// themselves.
        /// </summary>
        public async Task<string> GetScheduleTaskDetails(int taskId, int projectId)
        {
            ScheduleTaskDetailRequest request = _httpHelper.GetBaseRequest<ScheduleTaskDetailRequest>();
            request.TaskId = taskId;
            request.ProjectId = projectId;

            return await _httpHelper.SendRequest(request, ControllerName + "/GetScheduleTaskDetail", true);
        }

        public async Task<ScheduleTaskPublishOperationResult> UpdatePublishedScheduleTask(UpdateScheduleTaskItemRequest data)
        {
            // Only the five fields copied below come from the caller's object, placed on a fresh
            // base request so that any values GetBaseRequest sets are kept; other fields of data
            // are not sent.
            var request = _httpHelper.GetBaseRequest<UpdateScheduleTaskItemRequest>();

            request.ScheduleTask = data.ScheduleTask;
            request.ProjectId = data.ProjectId;
            request.UpdateDependentTasks = data.UpdateDependentTasks;
            request.IsPublishScheduleRequired = data.IsPublishScheduleRequired;
            request.AddTaskBelowOId = data.AddTaskBelowOId;

            return await _httpHelper.SendRequest<ScheduleTaskPublishOperationResult, UpdateScheduleTaskItemRequest>(request, ControllerName + "/UpdatePublishedScheduleTaskV2", true);
        }

        public async Task<List<AssignableUser>> GetAssignableUsers()
        {
            BaseRequest request = _httpHelper.GetBaseRequest<BaseRequest>();

            return await _httpHelper.SendRequest<List<AssignableUser>, BaseRequest>(request, ControllerName + "/GetAssignableUsers", true);
        }

        /// <summary>
        /// Calls the same route as GetProjectWorkDaySchedule below, but returns the reply as a raw
        /// string instead of a ProjectWorkDayScheduleResponse.
        /// </summary>
        public async Task<string> GetProjectWorkDayScheduleInString(int projectId)
        {
            var request = _httpHelper.GetBaseRequest<ProjectWorkDayScheduleRequest>();
            request.ProjectId = projectId;

            return await _httpHelper.SendRequest(request, ControllerName + "/GetProjectWorkDaySchedule", true);
        }

        public async Task<ProjectWorkDayScheduleResponse> GetProjectWorkDaySchedule(int projectId)
        {
            var request = _httpHelper.GetBaseRequest<ProjectWorkDayScheduleRequest>();
            request.ProjectId = projectId;

            return await _httpHelper.SendRequest<ProjectWorkDayScheduleResponse, ProjectWorkDayScheduleRequest>(request, ControllerName + "/GetProjectWorkDaySchedule", true);
        }

        public async Task<string> GetLastPublishedTaskInfo(int projectId)
        {
            // ProjectOverviewRequest is reused as the request type, and ProjectId is the only
            // field set on it.
            var request = _httpHelper.GetBaseRequest<ProjectOverviewRequest>();
            request.ProjectId = projectId;
            return await _httpHelper.SendRequest(request, ControllerName + "/GetLastPublishedTaskInfo", true);
        }

        public async Task<ScheduleTaskItemsListResponse> GetAllScheduleTaskItemsIncludingMileStones(int projectId)
        {
            var request = _httpHelper.GetBaseRequest<PublishedScheduleTaskBasicInfoListRequest>();
            request.ProjectId = projectId;

            return await _httpHelper.SendRequest<ScheduleTaskItemsListResponse, PublishedScheduleTaskBasicInfoListRequest>(request, ControllerName + "/GetAllScheduleTaskItemsIncludingMileStones", true);
        }

        /// <summary>
        /// sequenceNumber is passed to the server unchanged; picking the closest task happens on
        /// the server side, not here.
        /// </summary>
        public async Task<string> GetClosestScheduleTask(int projectId, int sequenceNumber)
        {
            var request = _httpHelper.GetBaseRequest<ClosestScheduleTaskRequest>();
            request.ProjectId = projectId;
            request.SequenceNumber = sequenceNumber;
            return await _httpHelper.SendRequest(request, ControllerName + "/GetClosestScheduleTask", true);
        }
    }
}
