using System.Collections.Generic;
using SyreRa.Core.Entities.Enums;

namespace SyreRa.Core.Entities.Repository
{
    /// <summary>
    /// A list of a project's assignable contractor users kept in memory for a set of roles.
    /// </summary>
    public class GetProjectAssignableUserWithRoles : GetProjectAssignableUser
    {
        /// <summary>
        /// The roles the list was fetched for.
        /// </summary>
        public List<UserRole> UserRolesToFilter { get; set; }
    }
}
