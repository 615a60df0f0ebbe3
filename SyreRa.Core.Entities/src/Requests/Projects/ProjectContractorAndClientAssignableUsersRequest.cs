/*
 * Narrows a project's assignable contractor and client users to the listed roles.
 */
using System.Collections.Generic;
using SyreRa.Core.Entities.Enums;

namespace SyreRa.Core.Entities.Requests.Projects
{
    public class ProjectContractorAndClientAssignableUsersRequest : ProjectBaseRequest
    {
        public List<UserRole> UserRolesToFilter { get; set; }
    }
}
