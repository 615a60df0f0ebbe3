/*
 * Turns project queries into HTTP calls through an injected IHttpHelper. Each method asks the
 * helper for a base request of the matching type, copies its arguments onto it and awaits
 * SendRequest against a route of the form controller/action. It returns either a typed result or
 * the string from the one-type-argument SendRequest overload, which the V2 methods and a few
 * others use. The helper is the only state shared between calls, so the methods can run in any
 * order. The two permission methods decide locally from the request's CurrentUserType and skip the
 * network for users who are not project clients.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Interfaces.Http;
using SyreRa.Core.Entities.Interfaces.Services;
using SyreRa.Core.Entities.Requests;
using SyreRa.Core.Entities.Requests.Projects;
using SyreRa.Core.Entities.Requests.Projects.Shared;
using SyreRa.Core.Entities.Responses.Authentication;
using SyreRa.Core.Entities.Responses.Authorization;
using SyreRa.Core.Entities.Responses.Events;
using SyreRa.Core.Entities.Responses.Projects;
using SyreRa.Core.Entities.Responses.Projects.Shared;

namespace SyreRa.Core.Services
{
    public class ProjectClientService : ServiceBase, IProjectClientService
    {
        /// <summary>
        /// Single dependency shared by every method, used both to build each request and to send
        /// it; being readonly, it is set only in the constructor.
        /// </summary>
        private readonly IHttpHelper _httpHelper;

        /// <summary>
        /// There is no null check, so a null helper is stored as is and the first method call then
        /// throws NullReferenceException at GetBaseRequest.
        /// </summary>
        public ProjectClientService(IHttpHelper httpHelper)
        {
            _httpHelper = httpHelper;
        }

        /// <summary>
        /// Prefix for routes that read ControllerName directly, for example
        /// "Projects/GetUserFileUploadSettings".
        /// </summary>
        protected override string ControllerName => "Projects";

        public async Task<MediaSupportedExtensionResponse> GetUserMediaUploadSettingsForProjectAsync(
                    int projectId, MediaAssociationType fileType)
        {
            // GetBaseRequest runs before any field is set, so whatever it fills in stays unless
            // overwritten; here only ProjectId and UserFileAssociationType are overwritten.
            var request = _httpHelper.GetBaseRequest<MediaSupportedExtensionRequest>();
            request.ProjectId = projectId;
            request.UserFileAssociationType = fileType;

            return
                await
                    _httpHelper.SendRequest<MediaSupportedExtensionResponse, MediaSupportedExtensionRequest>(
                        request, $"{ControllerName}/GetUserFileUploadSettings");
        }

        public async Task<ProjectClientPermissions> GetClientPermissionsForProjectAsync(int projectId)
        {
            var request = _httpHelper.GetBaseRequest<ProjectOverviewRequest>();
            // The user type is read from the base request, so the decision rests on what the
            // helper put there, and only ProjectClient users reach the server.
            if (request.CurrentUserType == UserType.ProjectClient)
            {
                request.ProjectId = projectId;
                request.ContractorId = request.ContractorId;
                return
                    await
                        _httpHelper.SendRequest<ProjectClientPermissions, ProjectOverviewRequest>(request,
                            ControllerName + "/GetClientPermissionsForProject");
            }
            // Any other user type gets this locally built result with both schedule views hidden
            // and no request sent, so callers receive the same type on either path.
            return new ProjectClientPermissions
            {
                IsScheduleCalendarVisibleToClients = false,
                IsGanttScheduleVisibleToClients = false
            };
        }

        /// <summary>
        /// Same gating as GetClientPermissionsForProjectAsync and the same route, but the server
        /// path returns the string from the one-type-argument SendRequest overload.
        /// </summary>
        public async Task<string> GetClientPermissionsForProjectAsyncV2(int projectId)
        {
            var request = _httpHelper.GetBaseRequest<ProjectOverviewRequest>();
            if (request.CurrentUserType == UserType.ProjectClient)
            {
                request.ProjectId = projectId;
                request.ContractorId = request.ContractorId;
                return
                    await
                        _httpHelper.SendRequest<ProjectOverviewRequest>(request,
                            ControllerName + "/GetClientPermissionsForProject");
            }
            // Users who are not project clients get string.Empty and no request is sent.
            return string.Empty;
        }

        public async Task<List<AssignableUser>> GetAssignablePartnersForProject(int projectId,
            bool includeInactiveUsers)
        {
            var request = _httpHelper.GetBaseRequest<ProjectAssignablePartnerListRequest>();
            request.ProjectId = projectId;
            request.IncludeInactiveUsers = includeInactiveUsers;

            // base.ControllerName calls ServiceBase's own implementation because base. skips the
            // override, so this route prefix does not come from the "Projects" value above; the
            // same holds for every route written with base.ControllerName.
            return
                await
                    _httpHelper.SendRequest<List<AssignableUser>, ProjectAssignablePartnerListRequest>(request,
                        $"{base.ControllerName}/GetProjectAssignablePartnerList");
        }

        public async Task<List<ProjectEntity>> GetEntitiesInfoForProject(int projectId,
            List<ItemType> itemTypeFilterList)
        {
            var request = _httpHelper.GetBaseRequest<ProjectEntitiesInfoListRequest>();
            request.ProjectId = projectId;
            // The filter list is assigned as is, so a null or empty list reaches the server
            // unchanged and is interpreted there.
            request.ItemTypeList = itemTypeFilterList;

            return
                await
                    _httpHelper.SendRequest<List<ProjectEntity>, ProjectEntitiesInfoListRequest>(request,
                        $"{base.ControllerName}/GetProjectEntitiesInfoList");
        }

        public async Task<List<ProjectAndLatestConversations>> GetLatestConversationItems(int projectGroupIdToFilter,
            List<ProjectStatus> projectStatusFilters)
        {
            var request = _httpHelper.GetBaseRequest<ProjectAndLatestConversationRequest>();
            request.ProjectStatusFilterList = projectStatusFilters;
            request.ProjectGroupIdToFilter = projectGroupIdToFilter;
            // Zero means no group filter: 0 gives FilterProjectGroup false, while 12 gives true
            // together with ProjectGroupIdToFilter 12. The ID itself is sent in both cases.
            request.FilterProjectGroup = projectGroupIdToFilter != 0;
            return
                await
                    _httpHelper
                        .SendRequest<List<ProjectAndLatestConversations>, ProjectAndLatestConversationRequest>(request,
                            $"{base.ControllerName}/GetProjectAndLatestConversationList");
        }

        public async Task<ProjectCountInfo> GetProjectCountInfo(int projectId)
        {
            var request = _httpHelper.GetBaseRequest<ProjectCountInfoRequest>();
            request.ProjectId = projectId;
            return
                await
                    _httpHelper.SendRequest<ProjectCountInfo, ProjectCountInfoRequest>(request,
                        $"{base.ControllerName}/GetProjectCountInfo");
        }
        /// <summary>
        /// Same request and route as GetProjectCountInfo; only the return differs, being the string
        /// from the one-type-argument SendRequest overload.
        /// </summary>
        public async Task<string> GetProjectCountInfoV2(int projectId)
        {
            var request = _httpHelper.GetBaseRequest<ProjectCountInfoRequest>();
            request.ProjectId = projectId;
            return
                await
                    _httpHelper.SendRequest<ProjectCountInfoRequest>(request,
                        $"{base.ControllerName}/GetProjectCountInfo");
        }


        public async Task<List<ProjectGroup>> GetProjectGroups()
        {
            // A plain BaseRequest with no extra fields, so the groups are scoped only by what
            // GetBaseRequest puts in it.
            var request = _httpHelper.GetBaseRequest<BaseRequest>();

            return
                await
                    _httpHelper.SendRequest<List<ProjectGroup>, BaseRequest>(request,
                        $"{base.ControllerName}/GetContractorProjectGroups");
        }

        public async Task<string> GetProjectOverview(int projectId, int contractorId)
        {
            var request = _httpHelper.GetBaseRequest<ProjectOverviewRequest>();
            request.ProjectId = projectId;
            // Unlike the permission methods, the contractor ID comes from the caller and
            // overwrites any value GetBaseRequest set.
            request.ContractorId = contractorId;
            // The route has a "b/" prefix and takes its action name from nameof, giving
            // "b/Projects/GetProjectOverview", so renaming the method changes the route.
            return
                await
                    _httpHelper
                        .SendRequest<ProjectOverviewRequest>(request, $"b/{ControllerName}/{nameof(GetProjectOverview)}");
        }

        public async Task<List<ProjectBasicInfo>> GetProjectsForUser(int projectGroupIdToFilter,
            List<ProjectStatus> projectStatusFilters)
        {
            var request = _httpHelper.GetBaseRequest<ProjectsListRequest>();
            request.ProjectStatusFilterList = projectStatusFilters;
            request.ProjectGroupIdToFilter = projectGroupIdToFilter;
            // Same zero rule as GetLatestConversationItems: 0 turns the group filter off, and any
            // other value turns it on for that group.
            request.FilterProjectGroup = projectGroupIdToFilter != 0;
            return
                await
                    _httpHelper
                        .SendRequest<List<ProjectBasicInfo>, ProjectsListRequest>(request,
                            $"{base.ControllerName}/GetProjectsForUserBasicInfoList");
        }

        /// <summary>
        /// String-returning twin of GetProjectsForUser with the same route and the same
        /// group-filter rule.
        /// </summary>
        public async Task<string> GetProjectsForUserV2(int projectGroupIdToFilter,
            List<ProjectStatus> projectStatusFilters)
        {
            var request = _httpHelper.GetBaseRequest<ProjectsListRequest>();
            request.ProjectStatusFilterList = projectStatusFilters;
            request.ProjectGroupIdToFilter = projectGroupIdToFilter;
            request.FilterProjectGroup = projectGroupIdToFilter != 0;
            return
                await
                    _httpHelper
                        .SendRequest<ProjectsListRequest>(request,
                            $"{base.ControllerName}/GetProjectsForUserBasicInfoList");
        }

        public async Task<List<ProjectStatusInfo>> GetProjectsForUserTotalsCount(List<int> projectIds)
        {
            var request = _httpHelper.GetBaseRequest<ProjectsStatusInfoRequest>();
            // The whole ID list goes into one request, so several projects are covered by a single
            // call.
            request.ProjectIdList = projectIds;

            return
                await
                    _httpHelper.SendRequest<List<ProjectStatusInfo>, ProjectsStatusInfoRequest>(request,
                        $"{base.ControllerName}/GetProjectsForUserTotalsCountInfoList");
        }
        public async Task<string> GetProjectsForUserTotalsCountV2(List<int> projectIds)
        {
            var request = _httpHelper.GetBaseRequest<ProjectsStatusInfoRequest>();
            request.ProjectIdList = projectIds;

            return
                await
                    _httpHelper.SendRequest<ProjectsStatusInfoRequest>(request,
                        $"{base.ControllerName}/GetProjectsForUserTotalsCountInfoList");
        }

        public async Task<List<ProjectBasicInfo>> GetProjectsWithContractor(List<ProjectStatus> projectStatusFilters)
        {
            var request = _httpHelper.GetBaseRequest<ProjectsListRequest>();
            // Only the status filters are set; the group filter fields keep whatever
            // GetBaseRequest gave them.
            request.ProjectStatusFilterList = projectStatusFilters;

            return
                await
                    _httpHelper.SendRequest<List<ProjectBasicInfo>, ProjectsListRequest>(request,
                        $"{base.ControllerName}/GetProjectsWithContractorBasicInfoList");
        }

        public async Task<string> GetProjectsWithContractorV2(List<ProjectStatus> projectStatusFilters)
        {
            var request = _httpHelper.GetBaseRequest<ProjectsListRequest>();
            request.ProjectStatusFilterList = projectStatusFilters;

            return
                await
                    _httpHelper.SendRequest<ProjectsListRequest>(request,
                        $"{base.ControllerName}/GetProjectsWithContractorBasicInfoList");
        }

        public async Task<List<PublishedScheduleTaskBasicInfo>> GetTasksForProject(int projectId)
        {
            var request = _httpHelper.GetBaseRequest<PublishedScheduleTaskBasicInfoListRequest>();
            request.ProjectId = projectId;

            return
                await
                    _httpHelper
                        .SendRequest<List<PublishedScheduleTaskBasicInfo>, PublishedScheduleTaskBasicInfoListRequest>(
                            request, $"{base.ControllerName}/GetPublishedScheduleTaskBasicInfoList");
        }

        public async Task<List<TodoItemBasicInfo>> GetToDoItemInfoForProject(int projectId,
            List<ToDoStatus> toDoItemStatusFilterList, List<ToDoItemType> toDoItemTypeFilterList)
        {
            var request = _httpHelper.GetBaseRequest<TodoItemBasicInfoListRequest>();
            request.ProjectId = projectId;
            request.ToDoItemStatusList = toDoItemStatusFilterList;
            request.ToDoItemTypeList = toDoItemTypeFilterList;

            return
                await
                    _httpHelper.SendRequest<List<TodoItemBasicInfo>, TodoItemBasicInfoListRequest>(request,
                        $"{base.ControllerName}/GetTodoItemBasicInfoList");
        }

        public async Task<List<UserInfo>> GetUsersForProject(int projectId)
        {
            var request = _httpHelper.GetBaseRequest<ProjectClientListRequest>();
            request.ProjectId = projectId;

            return
                await
                    _httpHelper.SendRequest<List<UserInfo>, ProjectClientListRequest>(request,
                        $"{base.ControllerName}/GetProjectClientList");
        }

        public async Task<string> GetProjectMilestoneTasks(int projectId)
        {
            // Reuses ProjectOverviewRequest but sets only ProjectId, so ContractorId keeps the
            // value from GetBaseRequest.
            var request = _httpHelper.GetBaseRequest<ProjectOverviewRequest>();
            request.ProjectId = projectId;
            return
                 await
                     _httpHelper.SendRequest<ProjectOverviewRequest>(request,
                         $"{ControllerName}/{nameof(GetProjectMilestoneTasks)}");
        }

        public async Task<string> GetProjectInfo(int projectId)
        {
            var request = _httpHelper.GetBaseRequest<ProjectOverviewRequest>();
            request.ProjectId = projectId;
            // Same request shape as GetProjectMilestoneTasks; the nameof route gives
            // "Projects/GetProjectInfo".
            return
                 await
                     _httpHelper.SendRequest<ProjectOverviewRequest>(request,
                         $"{ControllerName}/{nameof(GetProjectInfo)}");
        }

        public async Task<List<EventHistoryItem>> GetProjectFeatureEventHistoryListAsync(int associationId,
            EventAssociationType associationType)
        {
            // Keyed by association rather than by project ID: AssociationId and
            // EventAssociationType together pick the item whose history is fetched.
            var request = _httpHelper.GetBaseRequest<ProjectFeatureEventHistoryRequest>();
            request.AssociationId = associationId;
            request.EventAssociationType = associationType;
            return
                await _httpHelper.SendRequest<List<EventHistoryItem>, ProjectFeatureEventHistoryRequest>(request,
                    $"{ControllerName}/GetProjectFeatureEventHistory");
        }
    }
}
