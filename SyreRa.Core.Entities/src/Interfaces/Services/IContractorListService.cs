/*
 * Declares lookups of assignable users, each returned as a list of AssignableUser. One call covers
 * all users, and others cover a project's contractor and client users, a project's contractor
 * users narrowed by a list of UserRole values, and trade partner users.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Responses.Projects;

namespace SyreRa.Core.Entities.Interfaces.Services
{
    public interface IContractorListService
    {
        Task<List<AssignableUser>> GetAssignableUsers();
        Task<List<AssignableUser>> GetProjectContractorAndClientAssignableUsers(int projectId);
        Task<List<AssignableUser>> GetAssignableContractorUsersWithRolesForProject(int projectId, List<UserRole> userRolesToFilter);
        Task<List<AssignableUser>> GetAssignableTradePartnerUsers();
    }
}
