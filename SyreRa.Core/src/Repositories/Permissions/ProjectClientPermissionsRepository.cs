/*
 * Keeps one project's client visibility permissions in memory and reuses them until a different
 * project is requested or the refresh window has passed. GetClientPermissionForProjectAsync checks
 * the held entry first; otherwise GetClientPermissionsFromServiceAsync queries the service and
 * stamps the result with the current UTC time, and that result replaces the held entry.
 */
using System;
using System.Threading.Tasks;
using SyreRa.Core.Entities.Interfaces.Repositories.Permissions;
using SyreRa.Core.Entities.Interfaces.Services;
using SyreRa.Core.Entities.Repository;
using SyreRa.Core.Entities.Responses.Authorization;
using Xamarin.Essentials;

namespace SyreRa.Core.Repositories.Permissions
{
    public class ProjectClientPermissionsRepository : BaseServiceRepository, IProjectClientPermissionsRepository
    {
        readonly IProjectClientService _permissionService;
        ProjectClientPermissions _existingProjectClientPermissions;
        public ProjectClientPermissionsRepository(IProjectClientService permissionService)
        {
            _permissionService = permissionService;
            // Starts with a freshly constructed entry whose ProjectId and LastRefreshTime are the
            // type's defaults, so whether it is ever served depends on those values and
            // NeedsToRefresh.
            _existingProjectClientPermissions = new ProjectClientPermissions();
        }

        public async Task<ProjectClientPermissions> GetClientPermissionForProjectAsync(int projectId, int secondsToRefresh)
        {
            // The cached entry is returned only when all three checks hold; asking for project 7
            // while project 5 is held falls through, fetches project 7 and discards project 5's
            // entry.
            if (_existingProjectClientPermissions is not null && (projectId == _existingProjectClientPermissions.ProjectId) && NeedsToRefresh(_existingProjectClientPermissions.LastRefreshTime, secondsToRefresh) is not true)
            {
                return _existingProjectClientPermissions;
            }

            _existingProjectClientPermissions = await GetClientPermissionsFromServiceAsync(projectId);
            return _existingProjectClientPermissions;
        }

        async Task<ProjectClientPermissions> GetClientPermissionsFromServiceAsync(int projectId)
        {
            var permissionResult = await _permissionService.GetClientPermissionsForProjectAsync(projectId);
            // Only the two visibility flags are copied from the service result, and the UTC
            // timestamp is what NeedsToRefresh later measures against.
            var repositoryToReturn = new ProjectClientPermissions
            {
                IsScheduleCalendarVisibleToClients = permissionResult.IsScheduleCalendarVisibleToClients, 
                IsGanttScheduleVisibleToClients = permissionResult.IsGanttScheduleVisibleToClients,
                ProjectId = projectId,
                LastRefreshTime = DateTime.UtcNow
            };
            return repositoryToReturn;
        }
    }
}
