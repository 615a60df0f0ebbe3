/*
 * Wraps the server's WorkItems endpoints for task lists, assignee filters and schedule tasks. Each
 * method gets a base request from the HTTP helper, sets its filter fields and sends it to
 * "WorkItems/<action>". It returns the helper's result unchanged. Two SendRequest overloads are
 * used: one yields the named response type, the other yields a string for the caller to handle.
 */
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Interfaces.Http;
using SyreRa.Core.Entities.Requests.Tasks;
using SyreRa.Core.Entities.Responses.Projects.Schedule;
using SyreRa.Core.Entities.Responses.Tasks;
using SyreRa.Core.Entities.Interfaces.Services;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SyreRa.Core.Services
{
    public class TasksService : ServiceBase, ITasksService
    {
        #region Fields

        private readonly IHttpHelper _httpHelper;

        #endregion

        #region Constructor (Dependency Injection)

        public TasksService(IHttpHelper httpHelper)
        {
            _httpHelper = httpHelper;
        }

        #endregion

        #region Implementations

        protected override string ControllerName => "WorkItems";

        /// <summary>
        /// All three filter arguments are copied onto the request as given; no validation happens
        /// here.
        /// </summary>
        public async Task<TaskItemsResponse> GetTaskItemsList(int assigneeId, UserType userType, TaskItemDueDateFilterType dueDateFilter)
        {
            var request = _httpHelper.GetBaseRequest<TaskItemsRequest>();
            request.AssigneeId = assigneeId;
            request.AssigneeUserType = userType;
            request.TaskItemDueDate = dueDateFilter;

            var response = await _httpHelper.SendRequest<TaskItemsResponse, TaskItemsRequest>(request, ControllerName + "/GetWorkItems", true);
            return response;
        }

        /// <summary>
        /// Sends only the base request; no filter fields are added.
        /// </summary>
        public async Task<List<TaskAssigneeFilterItem>> GetTaskAssigneeFilterItems()
        {
            var request = _httpHelper.GetBaseRequest<TaskAssigneeFilterItemsRequest>();

            var response = await _httpHelper.SendRequest<List<TaskAssigneeFilterItem>, TaskAssigneeFilterItemsRequest>(request, ControllerName + "/GetWorkItemAssignableUsers", true);
            return response;
        }

        public async Task<ScheduleTaskItemsListResponse> GetScheduleTaskItemsList(int projectId, TaskItemDueDateFilterType dueDateFilter)
        {
            var request = _httpHelper.GetBaseRequest<ScheduleTaskItemsListRequest>();
            request.ProjectId = projectId;
            request.WorkItemDateFilterType = dueDateFilter;

            var response = await _httpHelper.SendRequest<ScheduleTaskItemsListResponse, ScheduleTaskItemsListRequest>(request, ControllerName + "/GetScheduleTaskItems", true);
            return response;
        }

        /// <summary>
        /// Same request and action as GetScheduleTaskItemsList, but returns the string form instead
        /// of a typed response.
        /// </summary>
        public async Task<string> GetScheduleTaskItemsListInString(int projectId, TaskItemDueDateFilterType dueDateFilter)
        {
            var request = _httpHelper.GetBaseRequest<ScheduleTaskItemsListRequest>();
            request.ProjectId = projectId;
            request.WorkItemDateFilterType = dueDateFilter;

            var response = await _httpHelper.SendRequest<ScheduleTaskItemsListRequest>(request, ControllerName + "/GetScheduleTaskItems", true);
            return response;
        }

        /// <summary>
        /// Reuses the schedule request type but sets only ProjectId; WorkItemDateFilterType keeps
        /// whatever value GetBaseRequest gave it.
        /// </summary>
        public async Task<string> GetCanUpdateSchedulePermission(int projectId)
        {
            var request = _httpHelper.GetBaseRequest<ScheduleTaskItemsListRequest>();
            request.ProjectId = projectId;

            var response = await _httpHelper.SendRequest<ScheduleTaskItemsListRequest>(request, ControllerName + "/GetCanUpdateSchedulePermission", true);
            return response;
        }
        #endregion
    }
}
