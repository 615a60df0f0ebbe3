// Stand-in for the back-end server's Permissions controller: the signed-in user's permissions.
using Microsoft.AspNetCore.Builder;
using SyreRa.Core.Entities.Requests;

namespace SyreRa.Api.Controllers
{
    /// <summary>
    /// Routes of Permissions/. A user's permissions are its "Permissions" (UserPermissions).
    /// </summary>
    public static class PermissionsController
    {
        /// <summary>
        /// Maps the controller's routes.
        /// </summary>
        public static void Map(WebApplication app)
        {
            app.Post<BaseRequest>("Permissions/GetPermissions", (r, c) => c.Permissions);
        }
    }
}
