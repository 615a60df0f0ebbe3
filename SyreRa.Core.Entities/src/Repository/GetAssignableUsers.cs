using System.Collections.Generic;
using SyreRa.Core.Entities.Responses.Projects;

namespace SyreRa.Core.Entities.Repository
{
    /// <summary>
    /// A list of assignable users kept in memory for one contractor, filtered or not for inactive
    /// users.
    /// </summary>
    public class GetAssignableUsers : GenericBaseRepositoryResponse<List<AssignableUser>>
    {
        /// <summary>
        /// True when inactive users were left out of <see cref="GenericBaseRepositoryResponse{T}.Result"/>.
        /// </summary>
        public bool InactiveUsersExcluded { get; set; }
    }
}
