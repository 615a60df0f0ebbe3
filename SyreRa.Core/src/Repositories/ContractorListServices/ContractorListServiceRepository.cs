/*
 * Keeps in-memory, single-entry caches of assignable users fetched from the contractor list
 * service, one per kind of query, and serves each from its cache while the stored snapshot still
 * matches the request. Each public method asks a Requires...Refresh check whether its snapshot is
 * missing or stale. It is stale if it was built for another contractor or another inactive-user
 * setting, if NeedsToRefresh says it is too old, or, for project queries, if it was built for
 * another project or role set. On a refresh the method fetches the users and a Build... method
 * drops inactive ones when asked. The Build... method then stamps the snapshot with the contractor
 * id, the flag and the UTC time before it is stored in the property. The checks build on each
 * other: the roles check extends the project check, which extends the base check.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.Core.Entities.Interfaces.Repositories.ContractorListServices;
using SyreRa.Core.Entities.Interfaces.Services;
using SyreRa.Core.Entities.Repository;
using SyreRa.Core.Entities.Responses.Projects;
using SyreRa.Core.Entities.Extensions;

namespace SyreRa.Core.Repositories.ContractorListServices
{
    public class ContractorListServiceRepository : BaseServiceRepository, IContractorListServiceRepository
    {
        private readonly IContractorListService _contractorListService;
        private readonly IUserDataHelper _userDataHelper;

        /// <summary>
        /// The all-users list and the trade-partner list use separate properties, so they never
        /// overwrite each other. Each property holds one snapshot, and a request with a different
        /// contractor or flag replaces it.
        /// </summary>
        private GetAssignableUsers AssignableContractorAndPartnerUserListResponse { get; set; }
        private GetProjectAssignableUser ProjectAssignableUserListResponse { get; set; }
        private GetProjectAssignableUserWithRoles ProjectAssignableContractorUserWithRolesResponse { get; set; }
        private GetAssignableUsers AssignablePartnerUsersListResponse { get; set; }

        public ContractorListServiceRepository(IContractorListService contractorListService, IUserDataHelper userDataHelper)
        {
            _contractorListService = contractorListService;
            _userDataHelper = userDataHelper;
        }

        public async Task<List<AssignableUser>> GetAssignableUsersList(int secondsToRefresh, bool excludeInactiveUsers)
        {
            // Example: a list cached with excludeInactiveUsers true and then requested with false
            // is fetched again, because the stored InactiveUsersExcluded no longer matches. A
            // cached list is never refiltered in place.
            if (RequiresAssignableUsersToRefresh(secondsToRefresh, excludeInactiveUsers, AssignableContractorAndPartnerUserListResponse))
            {
                var assignableUsers = await _contractorListService.GetAssignableUsers();
                var repository = BuildGetAssignableUsersRepositoryObject(excludeInactiveUsers, assignableUsers);
                AssignableContractorAndPartnerUserListResponse = repository;
                return repository.Result;
            }
            return AssignableContractorAndPartnerUserListResponse.Result;
        }

        public async Task<List<AssignableUser>> GetAssignableTradePartnerUsers(int secondsToRefresh, bool excludeInactiveUsers)
        {
            if (RequiresAssignableUsersToRefresh(secondsToRefresh, excludeInactiveUsers, AssignablePartnerUsersListResponse))
            {
                var assignableUsers = await _contractorListService.GetAssignableTradePartnerUsers();
                var repository = BuildGetAssignableUsersRepositoryObject(excludeInactiveUsers, assignableUsers);
                AssignablePartnerUsersListResponse = repository;
                return repository.Result;
            }
            return AssignablePartnerUsersListResponse.Result;
        }

        public async Task<List<AssignableUser>> GetProjectContractorAndClientAssignableUsers(int secondsToRefresh, int projectId, bool excludeInActiveUsers)
        {
            if (RequiresProjectUsersRepoRefresh(secondsToRefresh, projectId, excludeInActiveUsers, ProjectAssignableUserListResponse))
            {
                var assignableUsers = await _contractorListService.GetProjectContractorAndClientAssignableUsers(projectId);
                var repository = BuildGetProjectAssignableUsersRepositoryObject(projectId, excludeInActiveUsers, assignableUsers);
                this.ProjectAssignableUserListResponse = repository;
                return repository.Result;
            }
            return ProjectAssignableUserListResponse.Result;
        }

        public async Task<List<AssignableUser>> GetAssignableContractorUsersWithRolesForProject(int secondsToRefresh, int projectId, bool excludeInActiveUsers, List<UserRole> userRolesToFilter)
        {
            // Unlike the methods above, this one does not return inside the branch. It stores the
            // new snapshot and returns it through the property in both cases.
            if (RequiresProjectUsersWithRolesRefresh(secondsToRefresh, projectId, excludeInActiveUsers, userRolesToFilter))
            {
                var assignableUsers = await _contractorListService.GetAssignableContractorUsersWithRolesForProject(projectId, userRolesToFilter);
                var repository = BuildGetProjectAssignableUsersWithRolesRepositoryObject(projectId, excludeInActiveUsers, userRolesToFilter, assignableUsers);
                ProjectAssignableContractorUserWithRolesResponse = repository;
            }
            return ProjectAssignableContractorUserWithRolesResponse.Result;
        }

        private bool RequiresAssignableUsersToRefresh(int secondsToRefresh, bool excludeInactiveUsers, GetAssignableUsers getAssignableUsers)
        {
            // When IsNull() reports no snapshot, || stops there, so the member reads after it run
            // only when a snapshot exists. The contractor comparison reads the current user's data
            // on every call, so switching users invalidates each cache at its next use.
            return getAssignableUsers.IsNull() || _userDataHelper.GetUserData().ContractorId != getAssignableUsers.ContractorId || getAssignableUsers.InactiveUsersExcluded != excludeInactiveUsers || NeedsToRefresh(getAssignableUsers.LastRefreshTime, secondsToRefresh);
        }

        private bool RequiresProjectUsersRepoRefresh(int secondsToRefresh, int projectId, bool excludeInActiveUsers, GetProjectAssignableUser getProjectAssignableUserResponse)
        {
            // The ProjectId comparison comes after the base checks, so it is also reached only
            // when a snapshot exists.
            return RequiresAssignableUsersToRefresh(secondsToRefresh, excludeInActiveUsers, getProjectAssignableUserResponse) || getProjectAssignableUserResponse.ProjectId != projectId;
        }

        private bool RequiresProjectUsersWithRolesRefresh(int secondsToRefresh, int projectId, bool excludeInActiveUsers, List<UserRole> userRolesToFilter)
        {
            // The requested and cached role lists count as equal only when their intersection is
            // as large as both lists, whatever their order. Example: requested [A, B] against
            // cached [A, B, C] gives an intersection of 2. That equals the request's 2 but not the
            // cache's 3, so the method refreshes. Intersect yields distinct values, so a request
            // that repeats a role, such as [A, A], never matches and refreshes on every call.
            return RequiresProjectUsersRepoRefresh(secondsToRefresh, projectId, excludeInActiveUsers, ProjectAssignableContractorUserWithRolesResponse) || userRolesToFilter.Intersect(ProjectAssignableContractorUserWithRolesResponse.UserRolesToFilter).Count() != userRolesToFilter.Count || userRolesToFilter.Intersect(ProjectAssignableContractorUserWithRolesResponse.UserRolesToFilter).Count() != ProjectAssignableContractorUserWithRolesResponse.UserRolesToFilter.Count;
        }

        private GetAssignableUsers BuildGetAssignableUsersRepositoryObject(bool excludeInactiveUsers, List<AssignableUser> assignableUsers)
        {
            if (excludeInactiveUsers)
            {
                // Where builds a new list, so only the filtered copy is cached. Without the flag,
                // the list object from the service is stored as received.
                assignableUsers = assignableUsers.Where(i => i.IsActive).ToList();
            }

            var getAssignableUsersRepo = new GetAssignableUsers()
            {
                Result = assignableUsers,
                LastRefreshTime = System.DateTime.UtcNow,
                ContractorId = _userDataHelper.GetUserData().ContractorId,
                InactiveUsersExcluded = excludeInactiveUsers
            };
            return getAssignableUsersRepo;
        }
        
        private GetProjectAssignableUser BuildGetProjectAssignableUsersRepositoryObject(int projectId, bool excludeInactiveUsers, List<AssignableUser> assignableUsers)
        {
            if (excludeInactiveUsers)
            {
                assignableUsers = assignableUsers.Where(i => i.IsActive).ToList();
            }

            var getProjectAssignableUsersRepo = new GetProjectAssignableUser()
            {
                Result = assignableUsers,
                LastRefreshTime = System.DateTime.UtcNow,
                ContractorId = _userDataHelper.GetUserData().ContractorId,
                InactiveUsersExcluded = excludeInactiveUsers,
                ProjectId = projectId
            };
            return getProjectAssignableUsersRepo;
        }
        
        private GetProjectAssignableUserWithRoles BuildGetProjectAssignableUsersWithRolesRepositoryObject(int projectId, bool excludeInactiveUsers, List<UserRole> userRolesToFilter, List<AssignableUser> assignableUsers)
        {
            if (excludeInactiveUsers)
            {
                assignableUsers = assignableUsers.Where(i => i.IsActive).ToList();
            }

            var getProjectAssignableUsersWithRolesRepo = new GetProjectAssignableUserWithRoles()
            {
                Result = assignableUsers,
                LastRefreshTime = System.DateTime.UtcNow,
                ContractorId = _userDataHelper.GetUserData().ContractorId,
                InactiveUsersExcluded = excludeInactiveUsers,
                ProjectId = projectId,
                UserRolesToFilter = userRolesToFilter
            };
            return getProjectAssignableUsersWithRolesRepo;
        }
    }
}
