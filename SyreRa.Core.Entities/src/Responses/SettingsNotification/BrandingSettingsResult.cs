/*
 * Contractor branding: app icon URL, deep-linking page URL, display name, skin id and a flag
 * saying whether branding applies.
 */
namespace SyreRa.Core.Entities.Responses.SettingsNotification
{
    public class BrandingSettingsResult
    {
        public string ContractorAppIconUrl { get; set; }

        public string ContractorDeepLinkingPageUrl { get; set; }

        public string ContractorDisplayName { get; set; }

        public bool HasBranding { get; set; }

        public int SkinId { get; set; }
    }
}
