// Stand-in for Xamarin.Forms.Maps.Position (a latitude/longitude pair on a map).
namespace Xamarin.Forms.Maps
{
    /// <summary>
    /// A point on the map.
    /// </summary>
    public struct Position
    {
        /// <summary>
        /// Creates a point at the given latitude and longitude, in degrees.
        /// </summary>
        public Position(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        /// <summary>Latitude in degrees.</summary>
        public double Latitude { get; }

        /// <summary>Longitude in degrees.</summary>
        public double Longitude { get; }
    }
}
