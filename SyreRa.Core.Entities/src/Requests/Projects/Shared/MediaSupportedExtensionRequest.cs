/*
 * Asks which file extensions are supported for one media association type in one project.
 */
using SyreRa.Core.Entities.Enums;

namespace SyreRa.Core.Entities.Requests.Projects.Shared
{
    public class MediaSupportedExtensionRequest : BaseRequest
    {
        public int ProjectId { get; set; }
        public MediaAssociationType UserFileAssociationType { get; set; }
    }
}
