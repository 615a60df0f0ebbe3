/*
 * Loads the current user's permissions from the Permissions controller. The caller chooses whether
 * a failure surfaces as an exception or as a logged error with a null result.
 */
using System;
using System.Threading.Tasks;
using SyreRa.Core.Entities.Interfaces.Http;
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Entities.Interfaces.Services;
using SyreRa.Core.Entities.Requests;
using SyreRa.Core.Entities.Responses.Authorization;

namespace SyreRa.Core.Services
{
    public class PermissionsService : ServiceBase, IPermissionsService
    {
        private readonly IAnalyticsService _analyticsService;
        private readonly IHttpHelper _httpHelper;

        public PermissionsService(IAnalyticsService analyticsService, IHttpHelper httpHelper)
        {
            _analyticsService = analyticsService;
            _httpHelper = httpHelper;
        }
        protected override string ControllerName => "Permissions";
        
        public async Task<UserPermissions> GetPermissions(bool catchException = true)
        {
            var request = _httpHelper.GetBaseRequest<BaseRequest>();

            try
            {
                return await _httpHelper.SendRequest<UserPermissions, BaseRequest>(request,
                    $"{ControllerName}/GetPermissions");
            }
            catch (Exception e)
            {
                if (!catchException)
                {
                    // With catchException false, the original exception is rethrown unchanged, so
                    // its stack trace is kept.
                    throw;
                }

                // On the default path the error is logged through analytics and control falls
                // through to return null, so callers must handle a null UserPermissions.
                _analyticsService.LogException(e);
            }

            return null;
        }
    }
}
