/*
 * Asks the server's Version endpoint which newer app versions exist and returns its reply as a
 * string.
 */
using SyreRa.Core.Entities.Interfaces.Http;
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Entities.Requests;
using SyreRa.Core.Entities.Responses;
using SyreRa.Core.Entities.Interfaces.Services;
using System;
using System.Threading.Tasks;

namespace SyreRa.Core.Services
{
    public class VersionService : ServiceBase, IVersionService
    {
        #region Fields

        private readonly IAnalyticsService _analyticsService;
        private readonly IHttpHelper _httpHelper;

        #endregion

        #region Constructor (Dependency Injection)

        public VersionService(IAnalyticsService analyticsService, IHttpHelper httpHelper)
        {
            _analyticsService = analyticsService;
            _httpHelper = httpHelper;
        }

        #endregion

        #region Implementations

        protected override string ControllerName => "Version";

        public async Task<string> GetNewerVersions(VersionRequest request)
        {
            try
            {
                // The caller supplies the full request because GetBaseRequest isn't used here, and
                // the third argument is false where every other service here passes true.
                var result = await _httpHelper.SendRequest<VersionRequest>(request, ControllerName + "/GetNewerVersions", false);
                return result;
            }
            catch (Exception ex)
            {
                // Any exception is logged and swallowed, so a failure comes back as an empty
                // string.
                _analyticsService.LogException(ex);
            }

            return string.Empty;
        }

        #endregion
    }
}
