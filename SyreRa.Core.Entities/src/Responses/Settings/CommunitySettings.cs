/*
 * Community access flag, its URL, and whether to open it in a web view.
 */
namespace SyreRa.Core.Entities.Responses.Settings
{
    public class CommunitySettings
    {
        public bool UserHasAccessToCommunity { get; set; }

        public string CommunityUrl { get; set; }

        public bool ShouldOpenInWebView { get; set; }
    }
}
