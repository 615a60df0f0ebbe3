using System.Collections.Generic;
using System.Threading.Tasks;
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Responses.Projects;

namespace SyreRa.Core.Entities.Interfaces.Repositories.ContractorListServices
{
    /// <summary>
    /// Interface for the list of methods that interact with a ContractorList Service.
    /// </summary>
    public interface IContractorListServiceRepository
    {
        /// <summary>
        /// Gets the list of assignable users.
        /// </summary>
        /// <param name="secondsToRefresh">The number of seconds to refresh.</param>
        /// <param name="excludeInactiveUsers">exclude user users as well</param>
        /// <returns>A list of assignable users.</returns>
        Task<List<AssignableUser>> GetAssignableUsersList(int secondsToRefresh, bool excludeInactiveUsers = true);

        /// <summary>
        /// Gets the assignable users.
        /// This method gets the project specific contractor users and client users and partner users
        /// </summary>
        /// <param name="secondsToRefresh">The number of seconds to refresh.</param>
        /// <param name="excludeInActiveUsers">Boolean to exclude inactive users</param>
        /// <param name="projectId">Project id.</param>
        /// <returns>A list of users that are active and can be assigned.</returns>
        Task<List<AssignableUser>> GetProjectContractorAndClientAssignableUsers(int secondsToRefresh, int projectId, bool excludeInActiveUsers = true);

        /// <summary>
        /// Gets the assignable project contractor users with particular user roles.
        /// This method gets the project specific contractor users filtered by user role.
        /// </summary>
        /// <param name="secondsToRefresh">The number of seconds to refresh.</param>
        /// <param name="projectId">Project id.</param>
        /// <param name="excludeInActiveUsers">Boolean to exclude inactive users.</param>
        /// <param name="userRolesToFilter">List of UserRoles to filter./</param>
        Task<List<AssignableUser>> GetAssignableContractorUsersWithRolesForProject(int secondsToRefresh, int projectId,
            bool excludeInActiveUsers, List<UserRole> userRolesToFilter);

        /// <summary>
        /// Gets the assignable trade partner users.
        /// </summary>
        /// <param name="secondsToRefresh">The number of seconds to refresh.</param>
        /// <param name="excludeInactiveUsers">exclude inactive users when being called</param>
        Task<List<AssignableUser>> GetAssignableTradePartnerUsers(int secondsToRefresh, bool excludeInactiveUsers);
    }
}
