/*
 * Fetches supported app versions, feature data and release-toggle states. Each public method
 * builds a DocumentBase under the shared document id "lc_001", with its own key and a delegate
 * that calls the version or feature service. It hands that document to the data storage service
 * and deserializes the returned raw content into the response type. The private helpers are those
 * delegates; each turns a service result that IsNull flags into an empty string. Release toggles
 * can also bypass the data storage service and call the feature service directly.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Interfaces.Data;
using SyreRa.Core.Entities.Interfaces.Repositories.Auth;
using SyreRa.Core.Entities.Interfaces.Services;
using SyreRa.Core.Entities.Repository;
using SyreRa.Core.Entities.Requests;
using SyreRa.Core.Entities.Requests.Features;
using SyreRa.Core.Entities.Responses;
using SyreRa.Core.Entities.Responses.Features;

namespace SyreRa.Core.Repositories.Auth
{
    public class LaunchRepository : BaseServiceRepository, ILaunchRepository
    {
        readonly IVersionService _versionService;
        readonly IFeatureService _featureService;
        readonly IDataStorageServices _dataStorageServices;

        public LaunchRepository(IFeatureService featureService, IVersionService service, IDataStorageServices dataStorageServices)
        {
            _versionService = service;
            _dataStorageServices = dataStorageServices;
            _featureService = featureService;
        }

        /// <summary>
        /// The request is captured by the RetrievalTask delegate, which the data storage service
        /// can run to fetch content for this document.
        /// </summary>
        public async Task<List<MobileVersion>> GetNewerVersions(VersionRequest request)
        {
            var baseDocument = new DocumentBase
            {
                DocumentId = "lc_001",
                DocumentKey = "SupportedVersions",
                RetrievalTask = async () => await GetNewVersionsInternal(request)
            };
            
            // The versions come from RawContent, which is whatever the data storage service
            // returns for this document.
            var result = await _dataStorageServices.Retrieve(baseDocument, true, true);
            return DeserializeRawContent<List<MobileVersion>>(result.RawContent);
        }

        public async Task<FeatureData> GetFeatureStatus(int contractorId)
        {
            var baseDocument = new DocumentBase
            {
                DocumentId = "lc_001",
                DocumentKey = "FeatureData",
                RetrievalTask = async () => await GetFeaturesInternal(contractorId)
            };
            
            var result = await _dataStorageServices.Retrieve(baseDocument, true, true);
            return DeserializeRawContent<FeatureData>(result.RawContent);
        }

        public async Task<bool> IsReleaseToggleEnabled(GetReleaseToggleEnabledRequest request, bool skipCallToDeviceStorage = false)
        {
            var result = "";

            // The toggle name is the document key, so each toggle gets its own entry under
            // "lc_001". The document is built even when storage is skipped, and in that case it
            // goes unused.
            var baseDocument = new DocumentBase
            {
                DocumentId = "lc_001",
                DocumentKey = request.ReleaseToggleName,
                RetrievalTask = async () => await GetReleaseToggleEnabledInternal(request)
            };
            
            // When skipCallToDeviceStorage is set, the feature service is called directly and the
            // data storage service is not involved.
            if (skipCallToDeviceStorage)
            {
                result = await GetReleaseToggleEnabledInternal(request);
            }
            else
            {
                // Unlike the version and feature lookups, the third argument here is false.
                var document = await _dataStorageServices.Retrieve(baseDocument, true, false);
                result = document.RawContent;
            }
            
            var response = DeserializeRawContent<GetReleaseToggleEnabledResponse>(result);
            // A response that does not deserialize to an object is read as a disabled toggle.
            return response?.IsReleaseToggleEnabled ?? false;
        }
        
        /// <summary>
        /// This is the RetrievalTask for GetFeatureStatus. A result that IsNull flags becomes an
        /// empty string, so the delegate hands back a string rather than null.
        /// </summary>
        async Task<string> GetFeaturesInternal(int contractorId)
        {
            var features = await _featureService.GetFeatureStatus(contractorId);
            return features.IsNull() ? string.Empty : features;
        }
        
        async Task<string> GetNewVersionsInternal(VersionRequest request)
        {
            var versions = await _versionService.GetNewerVersions(request);
            return versions.IsNull() ? string.Empty : versions;
        }
        
        async Task<string> GetReleaseToggleEnabledInternal(GetReleaseToggleEnabledRequest request)
        {
            var releaseToggleEnabledResponse = await _featureService.GetReleaseToggleEnabled(request); 
            return releaseToggleEnabledResponse.IsNull() ? string.Empty : releaseToggleEnabledResponse;
        }
    }
}
