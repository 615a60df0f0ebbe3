/*
 * Declares project reads for the current user, covering lists, counts, groups, conversations,
 * people, tasks, items, history, permissions and upload settings. Several members come in pairs:
 * the plain version returns a typed object, and the V2 version takes the same arguments but
 * returns a string. A caller switching between the two must handle the result differently.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Responses.Authentication;
using SyreRa.Core.Entities.Responses.Authorization;
using SyreRa.Core.Entities.Responses.Events;
using SyreRa.Core.Entities.Responses.Projects;
using SyreRa.Core.Entities.Responses.Projects.Shared;

namespace SyreRa.Core.Entities.Interfaces.Services
{
    public interface IProjectClientService
    {
        Task<ProjectCountInfo> GetProjectCountInfo(int projectId);

        Task<string> GetProjectCountInfoV2(int projectId);

        /// <summary>
        /// Takes a contractor id with the project id and returns a string, not the ProjectOverview
        /// type that the repository interface returns.
        /// </summary>
        Task<string> GetProjectOverview(int projectId, int contractorId);

        Task<List<ProjectBasicInfo>> GetProjectsForUser(int projectGroupIdToFilter, List<ProjectStatus> projectStatusFilters);

        Task<string> GetProjectsForUserV2(int projectGroupIdToFilter, List<ProjectStatus> projectStatusFilters);

        Task<List<ProjectBasicInfo>> GetProjectsWithContractor(List<ProjectStatus> projectStatusFilters);

        Task<string> GetProjectsWithContractorV2(List<ProjectStatus> projectStatusFilters);

        Task<List<ProjectStatusInfo>> GetProjectsForUserTotalsCount(List<int> projectIds);

        Task<string> GetProjectsForUserTotalsCountV2(List<int> projectIds);

        Task<List<ProjectGroup>> GetProjectGroups();

        Task<List<ProjectAndLatestConversations>> GetLatestConversationItems(int projectGroupIdToFilter,
           List<ProjectStatus> projectStatusFilters);

        Task<List<AssignableUser>> GetAssignablePartnersForProject(int projectId, bool includeInactiveUsers);

        Task<List<PublishedScheduleTaskBasicInfo>> GetTasksForProject(int projectId);

        Task<List<TodoItemBasicInfo>> GetToDoItemInfoForProject(int projectId, List<ToDoStatus> toDoItemStatusFilterList, List<ToDoItemType> toDoItemTypeFilterList);

        Task<List<ProjectEntity>> GetEntitiesInfoForProject(int projectId,
           List<ItemType> itemTypeFilterList);

        Task<List<UserInfo>> GetUsersForProject(int projectId);

        Task<string> GetProjectMilestoneTasks(int projectId);

        /// <summary>
        /// Keyed by an association id and an EventAssociationType rather than by a project id.
        /// </summary>
        Task<List<EventHistoryItem>> GetProjectFeatureEventHistoryListAsync(int associationId, EventAssociationType associationType);

        Task<ProjectClientPermissions> GetClientPermissionsForProjectAsync(int projectId);

        Task<string> GetClientPermissionsForProjectAsyncV2(int projectId);

        Task<MediaSupportedExtensionResponse> GetUserMediaUploadSettingsForProjectAsync(int projectId,
          MediaAssociationType fileType);

        Task<string> GetProjectInfo(int projectId);
    }
}
