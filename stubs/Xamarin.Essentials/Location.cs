// Stand-in for Xamarin.Essentials.Location (a position on earth, and the distance between two).
using System;

namespace Xamarin.Essentials
{
    /// <summary>
    /// A position reported by the device, with the accuracy it was read at.
    /// </summary>
    public class Location
    {
        #region Constants

        private const double EarthRadiusKilometers = 6371.0;
        private const double MilesPerKilometer = 0.621371192;

        #endregion

        #region Constructors

        /// <summary>
        /// Creates a location at the given latitude and longitude.
        /// </summary>
        public Location(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Latitude in degrees.
        /// </summary>
        public double Latitude { get; set; }

        /// <summary>
        /// Longitude in degrees.
        /// </summary>
        public double Longitude { get; set; }

        /// <summary>
        /// Horizontal accuracy in meters, when known.
        /// </summary>
        public double? Accuracy { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Great-circle (haversine) distance between two coordinates, in the given units.
        /// </summary>
        public static double CalculateDistance(double latitudeStart, double longitudeStart, double latitudeEnd, double longitudeEnd, DistanceUnits units)
        {
            var dLat = ToRadians(latitudeEnd - latitudeStart);
            var dLon = ToRadians(longitudeEnd - longitudeStart);
            var a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2)
                + Math.Cos(ToRadians(latitudeStart)) * Math.Cos(ToRadians(latitudeEnd)) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
            var kilometers = EarthRadiusKilometers * 2 * Math.Asin(Math.Sqrt(a));
            return units == DistanceUnits.Miles ? kilometers * MilesPerKilometer : kilometers;
        }

        private static double ToRadians(double degrees) => degrees * Math.PI / 180.0;

        #endregion
    }
}
