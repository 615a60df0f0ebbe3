using SyreRa.Core.Entities.Responses.Authorization;

using System.Threading.Tasks;

namespace SyreRa.Core.Entities.Interfaces.Repositories
{
    /// <summary>
    /// Represents a repository that will store the current permissions for the user based on the current contractor and project.
    /// </summary>
    public interface IPermissionsHelper
    {
        /// <summary>
        /// Gets the user permissions for the user on the current project and contractor.
        /// </summary>
        SyreRa.Core.Entities.Responses.Authorization.UserPermissions Permissions { get; }

        /// <summary>
        /// Clears the permissions.
        /// </summary>
        void ClearPermissions();

        /// <summary>
        /// Updates the permissions.
        /// </summary>
        /// <returns>The permissions.</returns>
        Task UpdatePermissions();
    }
}
