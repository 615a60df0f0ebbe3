/*
 * Declares an asynchronous lookup of media upload settings for one project and one
 * MediaAssociationType, returned as a MediaSupportedExtensionResponse, with a secondsToRefresh
 * argument.
 */
using System.Threading.Tasks;

using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Responses.Projects.Shared;

namespace SyreRa.Core.Entities.Interfaces.Repositories.Projects
{
    public interface IProjectClientServiceRepository
    {
        Task<MediaSupportedExtensionResponse> GetUserMediaUploadSettingsForProjectAsync(int projectId, MediaAssociationType fileType, int secondsToRefresh);
    }
}
