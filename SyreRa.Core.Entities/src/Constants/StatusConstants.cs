/*
 * String names for connectivity and site states; each value equals its constant's name.
 */
namespace SyreRa.Core.Entities.Constants
{
    public class StatusConstants
    {
        public const string RestrictedInternet = "RestrictedInternet";
        public const string LocalOnly =  "LocalOnly";
        public const string Offline =  "Offline";
        public const string Online =  "Online";
        public const string SiteUnderMaintenance =  "SiteUnderMaintenance";
    }
}
