// Stand-in for the back-end server's FeatureFlag controller: the contractor's feature flags and
// the release toggles.
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Newtonsoft.Json.Linq;
using SyreRa.Core.Entities.Requests;
using SyreRa.Core.Entities.Requests.Features;
using SyreRa.Core.Entities.Responses.Features;

namespace SyreRa.Api.Controllers
{
    /// <summary>
    /// Routes of FeatureFlag/ and a/FeatureFlag/. Flags are the contractor's "Features"
    /// (FeatureId, IsEnabled); toggles are "releaseToggles" (Name, IsEnabled, optional
    /// ContractorIds).
    /// </summary>
    public static class FeatureFlagController
    {
        /// <summary>
        /// Maps the controller's routes.
        /// </summary>
        public static void Map(WebApplication app)
        {
            app.Post<BaseRequest>("FeatureFlag/GetFeatureStatus", (r, c) =>
                new FeatureData(c.ContractorId) { MobileFeatures = Features(c) });

            app.Post<GetReleaseToggleEnabledRequest>("a/FeatureFlag/GetReleaseToggleEnabled", (r, c) =>
            {
                int contractorId = c.User != null ? c.ContractorId : r.ContractorId;
                JObject toggle = c.Store.Where("releaseToggles", t => (string)t["Name"] == r.ReleaseToggleName).FirstOrDefault();
                List<int> contractors = Store.Ints(toggle, "ContractorIds");
                return new GetReleaseToggleEnabledResponse
                {
                    IsReleaseToggleEnabled = toggle != null && ((bool?)toggle["IsEnabled"] ?? false) && (!contractors.Any() || contractors.Contains(contractorId))
                };
            }, false);
        }

        /// <summary>
        /// The caller's contractor's feature flags.
        /// </summary>
        public static List<FeatureStatus> Features(Caller c) =>
            (c.Contractor["Features"] as JArray)?.ToObject<List<FeatureStatus>>() ?? new List<FeatureStatus>();
    }
}
