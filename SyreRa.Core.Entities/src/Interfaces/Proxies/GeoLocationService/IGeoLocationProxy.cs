using SyreRa.Core.Entities.Responses.GeoLocationService;

using System.Threading.Tasks;

using Xamarin.Essentials;

namespace SyreRa.Core.Entities.Interfaces.Proxies.GeoLocationService
{
    /// <summary>
    /// Represents the proxy that is used for determining current device lat and lon.
    /// </summary>
    public interface IGeoLocationProxy
    {
        /// <summary>
        /// Calculates the distance between two locations and convert it to the desired measurement
        /// of units (miles or kilometers) using the Haverstine distance algorithm.
        /// </summary>
        /// <returns>The distance between locations.</returns>
        /// <param name="latitudeStart">Latitude start.</param>
        /// <param name="longitudeStart">Longitude start.</param>
        /// <param name="latitudeEnd">Latitude end.</param>
        /// <param name="longitudeEnd">Longitude end.</param>
        /// <param name="units">Units.</param>
        double CalculateDistance(double latitudeStart, double longitudeStart, double latitudeEnd, double longitudeEnd, DistanceUnits units = DistanceUnits.Miles);

        /// <summary>
        /// Gets the last known location.
        /// </summary>
        /// <returns>The last known location.</returns>
        Task<Location> GetLastKnownLocationAsync();

        /// <summary>
        /// Gets the position based on the GPS data of the device.
        /// </summary>
        /// <returns>The position.</returns>
        /// <param name="accuracy">Accuracy.</param>
        Task<Location> GetPositionAsync(GeolocationAccuracy accuracy = GeolocationAccuracy.Default);

        /// <summary>
        /// Gets the location status regarding accuracy, etc.
        /// </summary>
        /// <returns>The location status.</returns>
        Task<GeoLocationStatus> GetLocationStatusAsync();
    }
}
