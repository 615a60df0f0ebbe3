/*
 * Asks the FeatureFlag controller for flag states. Both methods use the single-type SendRequest
 * overload, which returns the server's reply as a string rather than a typed object.
 */
using System.Threading.Tasks;
using SyreRa.Core.Entities;
using SyreRa.Core.Entities.Interfaces.Http;
using SyreRa.Core.Entities.Interfaces.Services;
using SyreRa.Core.Entities.Requests;
using SyreRa.Core.Entities.Requests.Features;

namespace SyreRa.Core.Services
{
    public class FeatureService : ServiceBase, IFeatureService
    {
        private readonly IHttpHelper _httpHelper;

        public FeatureService(IHttpHelper httpHelper)
        {
            _httpHelper = httpHelper;
        }
        
        protected override string ControllerName => "FeatureFlag";
        
        public async Task<string> GetFeatureStatus(int contractorId)
        {
            var request = _httpHelper.GetBaseRequest<BaseRequest>();
            // The contractor id is the only field set on top of the base request.
            request.ContractorId = contractorId;

            return await _httpHelper
                .SendRequest<BaseRequest>(request, $"{ControllerName}/GetFeatureStatus");
        }

        public async Task<string> GetReleaseToggleEnabled(GetReleaseToggleEnabledRequest request)
        {
            // Sends the caller-built request as is, without GetBaseRequest. It goes to a literal
            // route with an "a/" prefix, and an extra false argument is passed to SendRequest.
            return await _httpHelper
                .SendRequest<GetReleaseToggleEnabledRequest>(request, "a/FeatureFlag/GetReleaseToggleEnabled", false);
        }
    }
}
