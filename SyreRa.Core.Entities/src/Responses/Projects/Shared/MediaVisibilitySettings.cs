/*
 * Visibility type and default visibility flag for media, one pair for client users and one for
 * partner users; both flags start false.
 */
using SyreRa.Core.Entities.Enums;
using Newtonsoft.Json;

namespace SyreRa.Core.Entities.Responses.Projects.Shared
{
    public class MediaVisibilitySettings
    {
        public MediaVisibilityType ClientUserFileVisibilityType { get; set; }

        public MediaVisibilityType PartnerUserFileVisibilityType { get; set; }

        public bool DefaultClientUserFileVisibilityValue { get; set; } = false;

        public bool DefaultPartnerUserFileVisibilityValue { get; set; } = false;
    }
}
