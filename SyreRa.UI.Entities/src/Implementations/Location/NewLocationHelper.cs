/*
 * Provides the same map helpers as LocationHelper without stored state: the permission check
 * prompts straight away when location is not yet granted, and the device fix carries its accuracy
 * on the returned position instead of a property. Pins, distances, midpoints and the visible
 * region are computed the same way, with distances in miles from the geolocation proxy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SyreRa.Components.DisplayModels;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Interfaces.Proxies.GeoLocationService;
using SyreRa.Core.Entities.Responses;
using SyreRa.UI.Entities.Interfaces.Location;
using Xamarin.Essentials;
using ResponsePosition = SyreRa.Core.Entities.Responses.Position;
using Position = Xamarin.Forms.Maps.Position;
using Xamarin.Forms.Maps;
using SyreRa.UI.Entities.Constants;

namespace SyreRa.UI.Entities.Implementations.Location
{
    public class NewLocationHelper : INewLocationHelper
    {
        /// <summary>
        /// Default radius 0.185 × 1.05 = 0.19425 miles, kept when there is one pin or all pins are
        /// closer together than that.
        /// </summary>
        private const double DefaultDistanceFromCenter = 0.185;
        private const double DefaultZoomFactor = 1.05;
        private const double MileToMeterConversion = 1609.34;
        private readonly IGeoLocationProxy _geoLocationProxy;

        public NewLocationHelper(IGeoLocationProxy geoLocationProxy)
        {
            _geoLocationProxy = geoLocationProxy;
        }

        public Position CalculateMidPoint(ResponsePosition start, ResponsePosition end)
        {
            // Averages each coordinate, e.g. (10, 20) and (12, 24) give (11, 22).
            var deltaLat = (start.Latitude + end.Latitude) / 2;
            var deltaLong = (start.Longitude + end.Longitude) / 2;
            return new Position(deltaLat, deltaLong);
        }

        public async Task<PermissionStatus> CheckLocationPermissionsAsync()
        {
            try
            {
                var status = await Permissions.CheckStatusAsync<Permissions.LocationWhenInUse>();

                // An already granted permission returns without prompting; any other status
                // triggers exactly one request, whose result is returned as-is, including Denied.
                if (status == PermissionStatus.Granted)
                    return status;

                status = await Permissions.RequestAsync<Permissions.LocationWhenInUse>();

                return status;
            }
            catch (Exception)
            {
                // Exceptions from checking or requesting are reported as Unknown.
                return PermissionStatus.Unknown;
            }
        }

        public async Task<ResponsePosition> GetCurrentUserLocation()
        {
            try
            {
                // Does not check permission itself and uses the platform's default accuracy; any
                // exception or missing position yields null.
                var devicePosition = await _geoLocationProxy.GetPositionAsync(GeolocationAccuracy.Default);

                if (devicePosition == null)
                    return null;

                double accuracy = 0;

                if (devicePosition.Accuracy.HasValue)
                {
                    accuracy = (double)devicePosition.Accuracy.Value;
                }

                // A fix without an accuracy value is returned with Accuracy 0.
                return new ResponsePosition(devicePosition.Latitude, devicePosition.Longitude) { Accuracy = accuracy };
            }
            catch (Exception)
            {
                return null;
            }
        }

        public double ConvertMilesToMeters(double miles)
        {
            return miles * MileToMeterConversion;
        }

        public CustomPinDisplayModel GetCustomPin(object pinId, string pinName, ResponsePosition pinPosition, string pinImageSource)
        {
            // A null pinId gives a null Id; the coordinates are copied into a new position.
            return new CustomPinDisplayModel
            {
                Address = string.Empty,
                Id = pinId?.ToString(),
                ImageSource = pinImageSource,
                Label = pinName,
                Position = new ResponsePosition(pinPosition.Latitude, pinPosition.Longitude),
                Type = CustomPinType.Regular
            };
        }

        /// <summary>
        /// Coordinates are passed in degrees. The argument order is start latitude, start
        /// longitude, end latitude, end longitude.
        /// </summary>
        public double GetDistanceTo(ResponsePosition start, ResponsePosition end, DistanceUnits units = DistanceUnits.Miles)
        {
            return _geoLocationProxy.CalculateDistance(start.Latitude, start.Longitude, end.Latitude, end.Longitude, units);
        }

        public MapSpan GetVisibleRegion(IReadOnlyCollection<CustomPinDisplayModel> pins)
        {
            double high = 0;
            double distance = DefaultDistanceFromCenter * DefaultZoomFactor;
            var start = pins.FirstOrDefault();
            // When IsAssigned is false for the first pin, the map falls back to a fixed coordinate
            // pair.
            var center = start.IsAssigned() ? new Position(start.Position.Latitude, start.Position.Longitude) : new Position(40.713276, 40.713276);

            if (pins.Count > 1)
            {
                // Measures every ordered pair, each pin with itself included, keeping the farthest
                // pair's distance and its midpoint as the center.
                foreach (var stopStart in pins)
                {
                    var pos1 = new ResponsePosition(stopStart.Position.Latitude, stopStart.Position.Longitude);

                    foreach (var stopEnd in pins)
                    {
                        var pos2 = new ResponsePosition(stopEnd.Position.Latitude, stopEnd.Position.Longitude);
                        var dist = GetDistanceTo(pos1, pos2);

                        if (dist > high)
                        {
                            high = dist;
                            center = CalculateMidPoint(pos1, pos2);
                        }
                    }

                    // The radius grows to the farthest distance times 1.05 when that beats the
                    // default, e.g. pins 2 miles apart give 2.1 miles.
                    distance = Math.Max(distance, high * DefaultZoomFactor);
                }

                return MapSpan.FromCenterAndRadius(center, Distance.FromMiles(distance));
            }

            return MapSpan.FromCenterAndRadius(center, Distance.FromMiles(distance));
        }

        public bool IsPositionValid(ResponsePosition position)
        {
            if (position == null)
            {
                return false;
            }

            // Rounds each coordinate to the nearest integer, so a value such as -0.7 or -1.4 makes
            // the position invalid.
            return !(Convert.ToInt32(position.Longitude) == -1) && !(Convert.ToInt32(position.Latitude) == -1);
        }
    }
}
