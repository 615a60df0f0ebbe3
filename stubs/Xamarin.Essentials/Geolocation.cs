// Stand-in for Xamarin.Essentials.Geolocation: the device's position is the one a run sets, or the
// ESSENTIALS_LOCATION environment variable ("latitude,longitude[,accuracy in meters]").
using System;
using System.Globalization;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Reads the device's position.
    /// </summary>
    public static class Geolocation
    {
        private static Location _deviceLocation = Parse(Environment.GetEnvironmentVariable("ESSENTIALS_LOCATION"));

        /// <summary>
        /// Where the device is; null when it has no position.
        /// </summary>
        public static Location DeviceLocation
        {
            get => _deviceLocation;
            set => _deviceLocation = value;
        }

        /// <summary>
        /// The device's position, or null when it has none.
        /// </summary>
        public static Task<Location> GetLastKnownLocationAsync() => Task.FromResult(_deviceLocation);

        /// <summary>
        /// The device's position, or null when it has none.
        /// </summary>
        public static Task<Location> GetLocationAsync(GeolocationRequest request) => Task.FromResult(_deviceLocation);

        private static Location Parse(string text)
        {
            var parts = text?.Split(',');
            if (parts == null || parts.Length < 2)
            {
                return null;
            }

            return new Location(double.Parse(parts[0], CultureInfo.InvariantCulture), double.Parse(parts[1], CultureInfo.InvariantCulture))
            {
                Accuracy = parts.Length > 2 ? double.Parse(parts[2], CultureInfo.InvariantCulture) : null
            };
        }
    }
}
