// Stand-in for the back-end server's BelroVikMobileApp controller: the users that items can be
// assigned to.
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Newtonsoft.Json.Linq;
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Requests;
using SyreRa.Core.Entities.Requests.Projects;
using SyreRa.Core.Entities.Responses.Projects;

namespace SyreRa.Api.Controllers
{
    /// <summary>
    /// Routes of BelroVikMobileApp/.
    /// </summary>
    public static class BelroVikMobileAppController
    {
        const string B = "BelroVikMobileApp/";

        /// <summary>
        /// Maps the controller's routes.
        /// </summary>
        public static void Map(WebApplication app)
        {
            app.Post<BaseRequest>(B + "GetAssignableUsers", (r, c) => Staff(c).Select(Caller.AssignableOf).Concat(
                c.Users(u => Caller.TypeOf(u) == UserType.Partner && ((bool?)u["IsActive"] ?? true)).Select(Caller.AssignableOf))
                .Concat(c.Users(u => Caller.TypeOf(u) == UserType.Contact && ((bool?)u["IsActive"] ?? true)).Select(Caller.AssignableOf)).ToList());

            app.Post<BaseRequest>(B + "GetAssignableTradePartnerUsers", (r, c) =>
                c.Users(u => Caller.TypeOf(u) == UserType.Partner && ((bool?)u["IsActive"] ?? true)).Select(Caller.AssignableOf).ToList());

            app.Post<ProjectBaseRequest>(B + "GetProjectContractorAndClientAssignableUsers", (r, c) =>
                Staff(c).Concat(c.ProjectUsers(c.Project(r.ProjectId), "ClientIds")).Select(Caller.AssignableOf).ToList());

            app.Post<ProjectContractorAndClientAssignableUsersRequest>(B + "GetAssignableContractorUsersWithRolesForProject", (r, c) =>
            {
                c.Project(r.ProjectId);
                List<int> roles = (r.UserRolesToFilter ?? new List<UserRole>()).Select(role => (int)role).ToList();
                return Staff(c).Where(u => !roles.Any() || Store.Ints(u, "Roles").Intersect(roles).Any()).Select(Caller.AssignableOf).ToList();
            });
        }

        /// <summary>
        /// The contractor's active staff.
        /// </summary>
        static List<JObject> Staff(Caller c) =>
            c.Users(u => Caller.TypeOf(u) is UserType.Contractor or UserType.Admin && ((bool?)u["IsActive"] ?? true));
    }
}
