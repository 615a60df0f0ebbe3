/*
 * Media settings for a project, added to BaseRepositoryResponse: the file extensions the server
 * accepts, user visibility settings for media, available labels, and whether labelled photos
 * exist. The JSON attributes map the server fields ServerSupportFileExtensions,
 * UserFileVisibilitySettingsResponseDTO and MobileLabelDTOList, so C# names can change but those
 * strings cannot.
 */
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Repository;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace SyreRa.Core.Entities.Responses.Projects.Shared
{
    public class MediaSupportedExtensionResponse : BaseRepositoryResponse
    {
        /// <summary>
        /// indicates that the project has photos with associated tags/labels
        /// </summary>
        public bool HasPhotosWithLabels { get; set; }

        [JsonProperty(PropertyName = "ServerSupportFileExtensions")]
        public List<string> SupportedMediaExtensions { get; set; }

        [JsonProperty(PropertyName = "UserFileVisibilitySettingsResponseDTO")]
        public MediaVisibilitySettings MediaVisibilityUserSettings { get; set; }

        [JsonProperty(PropertyName = "MobileLabelDTOList")]
        public List<MediaLabels> MediaLabelsList { get; set; }

        public int ProjectId { get; set; }

        public MediaAssociationType MediaAssociationType { get; set; }
    }
}
