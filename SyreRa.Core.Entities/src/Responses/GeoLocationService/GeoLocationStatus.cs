/*
 * Three geolocation flags: whether it is supported, whether the feature is enabled and whether
 * permission is granted.
 */
namespace SyreRa.Core.Entities.Responses.GeoLocationService
{
    public class GeoLocationStatus
    {
        public bool IsGeoLocationSupported { get; set; }
        public bool IsGeoLocationFeatureEnabled { get; set; }
        public bool IsPermissionGranted { get; set; }
    }
}
