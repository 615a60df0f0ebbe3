// Stand-in for the back-end server's Version controller: app versions newer than the caller's.
using System.Linq;
using Microsoft.AspNetCore.Builder;
using SyreRa.Core.Entities.Requests;
using SyreRa.Core.Entities.Responses;

namespace SyreRa.Api.Controllers
{
    /// <summary>
    /// Routes of Version/. Versions are kept in "versions" (MobileVersion).
    /// </summary>
    public static class VersionController
    {
        /// <summary>
        /// Maps the controller's routes.
        /// </summary>
        public static void Map(WebApplication app)
        {
            app.Post<VersionRequest>("Version/GetNewerVersions", (r, c) =>
                c.Store.Where("versions").Select(v => v.ToObject<MobileVersion>())
                    .Where(v => v.AppTypeId == r.AppType && v.OSTypeId == r.OSType && v.VersionCode > r.CurrentVersionCode)
                    .OrderBy(v => v.VersionCode).ToList(), false);
        }
    }
}
