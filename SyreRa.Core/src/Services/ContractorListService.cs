/*
 * Fetches lists of assignable users from the server. Each method gets a base request from the HTTP
 * helper, optionally sets a project id and a role filter, and posts it to a route under
 * ControllerName, returning the user list. The two parameterless lookups send the base request
 * unchanged. The project lookups add ProjectId, and the role-filtered lookup also adds the
 * UserRole list.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Interfaces.Http;
using SyreRa.Core.Entities.Interfaces.Services;
using SyreRa.Core.Entities.Requests;
using SyreRa.Core.Entities.Requests.Projects;
using SyreRa.Core.Entities.Responses.Projects;

namespace SyreRa.Core.Services
{
    /// <summary>
    /// Lists users that work can be assigned to, all through the BelroVikMobileApp controller.
    /// </summary>
    public class ContractorListService : ServiceBase, IContractorListService
    {
        /// <summary>
        /// The only dependency; it builds and sends every request.
        /// </summary>
        private readonly IHttpHelper _httpHelper;

        public ContractorListService(IHttpHelper httpHelper)
        {
            _httpHelper = httpHelper;
        }

        protected override string ControllerName => "BelroVikMobileApp";

        public async Task<List<AssignableUser>> GetAssignableUsers()
        {
            var request = _httpHelper.GetBaseRequest<BaseRequest>();

            return await _httpHelper
                .SendRequest<List<AssignableUser>, BaseRequest>(request,
                    $"{ControllerName}/GetAssignableUsers");
        }

        public async Task<List<AssignableUser>> GetProjectContractorAndClientAssignableUsers(int projectId)
        {
            var request = _httpHelper.GetBaseRequest<ProjectBaseRequest>();
            request.ProjectId = projectId;

            return await _httpHelper
                .SendRequest<List<AssignableUser>, ProjectBaseRequest>(request,
                    $"{ControllerName}/GetProjectContractorAndClientAssignableUsers");
        }

        /// <summary>
        /// Uses a richer request type than GetProjectContractorAndClientAssignableUsers so the role
        /// list can travel with the project id. The list is assigned as given, with no null or
        /// empty check here.
        /// </summary>
        public async Task<List<AssignableUser>> GetAssignableContractorUsersWithRolesForProject(int projectId, List<UserRole> userRolesToFilter)
        {
            var request = _httpHelper.GetBaseRequest<ProjectContractorAndClientAssignableUsersRequest>();
            request.ProjectId = projectId;
            request.UserRolesToFilter = userRolesToFilter;

            return await _httpHelper
                .SendRequest<List<AssignableUser>, ProjectContractorAndClientAssignableUsersRequest>(
                    request,
                    $"{ControllerName}/GetAssignableContractorUsersWithRolesForProject");
        }

        public async Task<List<AssignableUser>> GetAssignableTradePartnerUsers()
        {
            // Sends the same bare base request as GetAssignableUsers; only the route differs.
            var request = _httpHelper.GetBaseRequest<BaseRequest>();
            
            return await _httpHelper
                .SendRequest<List<AssignableUser>, BaseRequest>(request,
                    $"{ControllerName}/GetAssignableTradePartnerUsers");
        }
    }
}
