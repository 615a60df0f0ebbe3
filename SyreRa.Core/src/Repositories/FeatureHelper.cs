/*
 * Caches per-contractor feature flag lists fetched from the launch repository and answers whether
 * a given feature is enabled for a contractor. IsFeatureEnabled fetches only when no cached entry
 * exists for that contractor, then matches the feature by the enum's integer value.
 * LoadFeatureData replaces any existing entry for the contractor, storing a FeatureData built from
 * just the contractor ID when the repository returns no feature list. Release toggle checks go
 * straight to the repository and are not cached.
 */
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.Core.Entities.Interfaces.Repositories.Auth;
using SyreRa.Core.Entities.Interfaces.Services;
using SyreRa.Core.Entities.Requests.Features;
using SyreRa.Core.Entities.Responses.Features;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
namespace SyreRa.Core.Repositories
{
    public class FeatureHelper : IFeatureHelper
    {
        /// <summary>
        /// Holds at most one entry per contractor, matched on RelatedContractorId; entries are
        /// replaced only when LoadFeatureData runs again for that contractor.
        /// </summary>
        private readonly List<FeatureData> _features;

        private readonly IFeatureService _featureService;

        private readonly IAnalyticsService _analyticsService;
        private readonly ILaunchRepository _launchRepository;

        public FeatureHelper(IFeatureService featureService, ILaunchRepository launchRepository, IAnalyticsService analyticsService)
        {
            _analyticsService = analyticsService;

            _featureService = featureService;
            _launchRepository = launchRepository;
            _features       = new List<FeatureData>();
        }

        public async Task<bool> IsFeatureEnabled(FeatureType featureType, int contractorId)
        {
            // Fetches only on a cache miss for this contractor, so a cached entry is reused as is.
            // If the load fails or is skipped, the lookup below finds nothing and the method
            // returns false.
            if (_features.IsEmpty() || _features.All(f => f.RelatedContractorId != contractorId)) await LoadFeatureData(contractorId);
            var featureStatuses = _features.FirstOrDefault(f => f.RelatedContractorId == contractorId);

            // The enum's numeric values must equal the FeatureId values the repository returns, or
            // no feature will ever match.
            var featureId = (int)featureType;

            // A missing entry, a null feature list, an unknown ID and a disabled feature all give
            // false.
            return featureStatuses?.MobileFeatures?.Any(status => status.FeatureId == featureId && status.IsEnabled) ?? false;
        }

        public async Task<bool> IsReleaseToggleEnabled(GetReleaseToggleEnabledRequest request, bool skipCallToDeviceStorage = false)
        {
            return await _launchRepository.IsReleaseToggleEnabled(request, skipCallToDeviceStorage);
        }

        public async Task LoadFeatureData(int contractorId)
        {
            try
            {
                // An ID of -1 is skipped with no fetch, leaving the cache unchanged.
                if (contractorId != -1)
                {
                    var featureData = await _launchRepository.GetFeatureStatus(contractorId);

                    // Both branches remove the old entry before adding, which keeps one entry per
                    // contractor.
                    if (featureData?.MobileFeatures == null)
                    {
                        RemoveFeatureData(contractorId);
                        _features.Add(new FeatureData(contractorId));
                    }
                    else
                    {
                        RemoveFeatureData(contractorId);
                        // Stamped with the requested ID because every lookup matches on
                        // RelatedContractorId, whatever the response carried.
                        featureData.RelatedContractorId = contractorId;
                        _features.Add(featureData);
                    }
                }
            }
            catch (Exception e)
            {
                // Exceptions are logged and swallowed, so callers never see a loading failure.
                _analyticsService.LogException(e);
            }
        }

        private void RemoveFeatureData(int contractorId)
        {
            if (_features.Any(f => f.RelatedContractorId == contractorId)) _features.RemoveAll(f => f.RelatedContractorId == contractorId);
        }
    }
}
