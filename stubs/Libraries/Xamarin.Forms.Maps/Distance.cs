// Stand-in for Xamarin.Forms.Maps.Distance (a length on the map).
namespace Xamarin.Forms.Maps
{
    /// <summary>
    /// A length, kept in meters.
    /// </summary>
    public struct Distance
    {
        private const double MetersPerMile = 1609.344;

        /// <summary>
        /// Creates a length of the given meters.
        /// </summary>
        public Distance(double meters)
        {
            Meters = meters;
        }

        /// <summary>The length in meters.</summary>
        public double Meters { get; }

        /// <summary>The length in miles.</summary>
        public double Miles => Meters / MetersPerMile;

        /// <summary>
        /// A length of the given miles.
        /// </summary>
        public static Distance FromMiles(double miles) => new Distance(miles * MetersPerMile);
    }
}
