/*
 * Declares project reads that each return a typed result. Every member takes the same two boolean
 * flags, shouldFetchFromService and shouldReturnLocalDataFirst, so each implementation receives
 * both on every call. The member names and the other arguments match methods on
 * IProjectClientService, where several counterparts return a string rather than a typed object.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Responses.Authorization;
using SyreRa.Core.Entities.Responses.Projects;
using SyreRa.Core.Entities.Responses.Projects.Overview;

namespace SyreRa.Core.Entities.Interfaces.Repositories.Projects
{
    public interface IProjectServiceRepository
    {
        Task<List<ProjectBasicInfo>> GetProjectsForUser(int projectGroupIdToFilter, List<ProjectStatus> projectStatusFilters,
            bool shouldFetchFromService, bool shouldReturnLocalDataFirst);

        Task<List<ProjectStatusInfo>> GetProjectsForUserTotalsCount(List<int> projectIds, bool shouldFetchFromService,
            bool shouldReturnLocalDataFirst);

        /// <summary>
        /// shouldReturnLocalDataFirst defaults to false only here. C# binds default arguments from
        /// the declared type at the call site, so callers going through this interface get false
        /// even if an implementation declares another default; the other members require the flag.
        /// </summary>
        Task<List<ProjectBasicInfo>> GetProjectsWithContractor(List<ProjectStatus> projectStatusFilters,
            bool shouldFetchFromService, bool shouldReturnLocalDataFirst = false);

        Task<ProjectClientPermissions> GetClientPermissionsForProjectAsync(int projectId,
            bool shouldFetchFromService, bool shouldReturnLocalDataFirst);

        Task<ProjectCountInfo> GetProjectCountInfo(int projectId, bool shouldFetchFromService,
            bool shouldReturnLocalDataFirst);

        Task<ProjectOverview> GetProjectOverview(int projectId, int contractorId, bool shouldFetchFromService,
            bool shouldReturnLocalDataFirst);

        Task<ProjectMilestonesInfo> GetProjectMilestoneTasks(int projectId,
            bool shouldFetchFromService, bool shouldReturnLocalDataFirst);

        Task<ProjectInfo> GetProjectInfo(int projectId, bool shouldFetchFromService, bool shouldReturnLocalDataFirst);
    }
}
