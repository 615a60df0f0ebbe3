/*
 * Declares one asynchronous call that yields a ProjectClientPermissions object for a project id,
 * with a secondsToRefresh value as the second argument.
 */
using System.Threading.Tasks;
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Responses.Authorization;

namespace SyreRa.Core.Entities.Interfaces.Repositories.Permissions
{
    public interface IProjectClientPermissionsRepository
    {
        Task<ProjectClientPermissions> GetClientPermissionForProjectAsync(int projectId, int secondsToRefresh);
    }
}
