using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Requests.Features;
using System.Threading.Tasks;

namespace SyreRa.Core.Entities.Interfaces.Repositories
{
    /// <summary>
    /// Helper that checks if specific features on the web is enabled for the contractor.
    /// This class enables the mobile app to hide and show features.
    /// For mvp, release toggles are checked only if they are not available on device.
    /// </summary>
    public interface IFeatureHelper
    {
        /// <summary>
        /// Determines whether feature is enabled is enabled for the given feature type and the contractor.
        /// </summary>
        /// <returns><c>true</c> if this instance is feature enabled; otherwise, <c>false</c>.</returns>
        /// <param name="featureType">Feature type.</param>
        /// <param name="contractorId">Contractor identifier.</param>
        Task<bool> IsFeatureEnabled(FeatureType featureType, int contractorId);

        /// <summary>
        /// Determines whether a release toggle is enabled.
        /// </summary>
        /// <returns><c>true</c> if a release toggle is enabled; otherwise, <c>false</c>.</returns>
        /// <param name="getReleaseToggleEnabledRequest">Object containing the values required for the request.</param>
        /// <param name="skipCallToDeviceStorage">Skip the render call if storage is not configured.</param>
        Task<bool> IsReleaseToggleEnabled(GetReleaseToggleEnabledRequest getReleaseToggleEnabledRequest,
            bool skipCallToDeviceStorage = false);

        /// <summary>
        /// Loads the feature response for a bunch of features per contractor for a user.
        /// </summary>
        /// <returns>The feature data.</returns>
        /// <param name="contractorId">Contractor identifier.</param>
        Task LoadFeatureData(int contractorId);
    }
}
