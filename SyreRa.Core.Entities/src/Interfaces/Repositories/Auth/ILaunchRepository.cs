using SyreRa.Core.Entities.Requests;
using SyreRa.Core.Entities.Requests.Features;

using SyreRa.Core.Entities.Responses;

using System.Threading.Tasks;

namespace SyreRa.Core.Entities.Interfaces.Repositories.Auth
{
    ///<inheritdoc/>
    public interface ILaunchRepository
    {
        /// <summary>
        /// Check with the API that we have the latest version on the device.
        /// </summary>
        /// <returns>The result of the API call as a mobile version list.</returns>
        /// <param name="request">Request.</param>
        Task<System.Collections.Generic.List<SyreRa.Core.Entities.Responses.MobileVersion>> GetNewerVersions(VersionRequest request);

        /// <summary>
        /// Gets the feature status.
        /// </summary>
        /// <returns>The feature status.</returns>
        /// <param name="contractorId">Contractor identifier.</param>
        Task<SyreRa.Core.Entities.Responses.Features.FeatureData> GetFeatureStatus(int contractorId);

        /// <summary>
        /// Checks to see if the release toggle is enabled.
        /// </summary>
        /// <returns>Whether the release toggle is enabled.</returns>
        /// <param name="request">Object containing the values required for the request.</param>
        /// <param name="skipCallToDeviceStorage">Skip the render call if storage is not configured.</param>
        Task<bool> IsReleaseToggleEnabled(GetReleaseToggleEnabledRequest request, bool skipCallToDeviceStorage = false);
    }
}
