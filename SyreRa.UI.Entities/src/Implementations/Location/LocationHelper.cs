/*
 * Answers location questions for the map screens: it works out the effective location permission
 * from the platform permission plus the geolocation proxy's status, fetches the device position
 * when allowed, and builds pins, distances and a visible map region. CheckLocationPermissions
 * stores the proxy's availability and enabled flags in fields, and GetCurrentUserLocation reads
 * those fields right after calling it, so the check must run first. A persisted
 * "LastLocationSetting" value records an Android denial so that a later check reports Denied
 * instead of Unknown. The accuracy of the last fetched fix is kept in Accuracy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SyreRa.Components.DisplayModels;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Interfaces.Data;
using SyreRa.Core.Entities.Interfaces.Proxies.GeoLocationService;
using SyreRa.Core.Entities.Responses;
using SyreRa.Core.Entities.Responses.GeoLocationService;
using SyreRa.UI.Entities.Interfaces.Location;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Position = SyreRa.Core.Entities.Responses.Position;
using XEPosition = Xamarin.Forms.Maps.Position;
using SyreRa.UI.Entities.Constants;

namespace SyreRa.UI.Entities.Implementations.Location
{
    public class LocationHelper : ILocationHelper
    {
        /// <summary>
        /// Default radius in miles before any pin distances count: 0.185 × 1.05 = 0.19425 miles,
        /// kept for a single pin or when all pins sit closer together than that.
        /// </summary>
        private const double DefaultDistanceFromCenter = 0.185;
        private const double DefaultZoomFactor = 1.05;
        private const double MileToMeterConversion = 1609.34;
        private readonly IGeoLocationProxy _geoLocationProxy;
        private readonly IPersistedDataWrapper _persistedData;
        /// <summary>
        /// Set only by CheckLocationPermissions from the proxy's status; both stay false until the
        /// proxy returns a non-null status, and otherwise keep their previous values.
        /// </summary>
        private bool _isLocationAvailable;
        private bool _isGeolocationEnabled;

        public LocationHelper(IPersistedDataWrapper persistedData, IGeoLocationProxy geoLocationProxy)
        {
            _persistedData = persistedData;
            _geoLocationProxy = geoLocationProxy;
        }

        /// <summary>
        /// Updated by GetCurrentLocation: the fix's accuracy when it has one, 0 when the proxy
        /// returns no position, unchanged otherwise.
        /// </summary>
        public double Accuracy { get; private set; }
        private bool IsAndroid => Device.RuntimePlatform == Device.Android;
        private bool IsiOS => Device.RuntimePlatform == Device.iOS;

        public XEPosition CalculateMidPoint(Position start, Position end)
        {
            // Plain average of the coordinates, e.g. (10, 20) and (12, 24) give (11, 22).
            var deltaLat = (start.Latitude + end.Latitude) / 2;
            var deltaLong = (start.Longitude + end.Longitude) / 2;
            return new XEPosition(deltaLat, deltaLong);
        }

        public async Task<PermissionStatus> CheckLocationPermissions()
        {
            try
            {
                var permissionStatus = await Permissions.CheckStatusAsync<Permissions.LocationWhenInUse>();
                // A non-null proxy status replaces the platform result entirely, mapping its
                // permission flag to Granted or Denied.
                var locationStatus = await _geoLocationProxy.GetLocationStatusAsync();
                if (locationStatus != null)
                {
                    _isLocationAvailable = locationStatus.IsGeoLocationSupported && locationStatus.IsGeoLocationFeatureEnabled;
                    _isGeolocationEnabled = locationStatus.IsGeoLocationFeatureEnabled;
                    permissionStatus = locationStatus.IsPermissionGranted ? PermissionStatus.Granted : PermissionStatus.Denied;
                }

                // Unknown can reach this switch only when the proxy returned null, since a
                // non-null status yields Granted or Denied.
                switch (permissionStatus)
                {
                    // On iOS a granted permission counts only while location is supported and
                    // switched on; otherwise the caller sees Disabled.
                    case PermissionStatus.Granted when (IsiOS):
                        return _isLocationAvailable && _isGeolocationEnabled ? PermissionStatus.Granted : PermissionStatus.Disabled;

                    case PermissionStatus.Granted when (IsAndroid):
                        return !_isLocationAvailable ? permissionStatus : _isGeolocationEnabled ? PermissionStatus.Granted : PermissionStatus.Disabled;

                    case PermissionStatus.Unknown when (IsiOS):
                        return _isLocationAvailable && !_isGeolocationEnabled ? PermissionStatus.Disabled : permissionStatus;

                    // Reports Unknown, which lets GetCurrentUserLocation prompt again, while
                    // location is unavailable and off and no earlier denial has been persisted; in
                    // every other case the result stays Denied.
                    case PermissionStatus.Denied when (IsAndroid):
                        return !_isLocationAvailable && !_isGeolocationEnabled &&
                               !_persistedData.GetValueOrDefault("LastLocationSetting", "").Equals("Denied")
                            ? PermissionStatus.Unknown
                            : (_isLocationAvailable && _isGeolocationEnabled ? PermissionStatus.Denied : permissionStatus);
                    default:
                        return permissionStatus;
                }
            }
            catch (Exception)
            {
                // Any failure from the platform or proxy check is reported as Unknown rather than
                // thrown.
                return PermissionStatus.Unknown;
            }
        }

        public double ConvertMilesToMeters(double miles)
        {
            // Example: 2 miles × 1609.34 = 3218.68 meters.
            return miles * MileToMeterConversion;
        }

        public async Task<Position> GetCurrentUserLocation(bool shouldForceRequestLocationPermission = false)
        {
            // Runs first so the availability fields are current for the branches below.
            var checkPermissions = await CheckLocationPermissions();
            switch (checkPermissions)
            {
                case PermissionStatus.Granted:
                    return await GetCurrentLocation();

                case PermissionStatus.Unknown:
                    // iOS prompts only when forced and location is supported and switched on;
                    // Android prompts whenever forced.
                    if (IsiOS && _isLocationAvailable && _isGeolocationEnabled && shouldForceRequestLocationPermission)
                    {
                        var requestLocationPermissions = await PromptUserForLocationPermission();
                        if (requestLocationPermissions == PermissionStatus.Granted && _isGeolocationEnabled && _isLocationAvailable)
                        {
                            return await GetCurrentLocation();
                        }
                    }
                    else if (IsAndroid && shouldForceRequestLocationPermission)
                    {
                        var permissionsRequest = await PromptUserForLocationPermission();
                        if (permissionsRequest == PermissionStatus.Granted && _isGeolocationEnabled && _isLocationAvailable)
                        {
                            return await GetCurrentLocation();
                        }

                        // Recording the denial makes the next Android check return Denied instead
                        // of Unknown, so the user is not prompted again.
                        if (permissionsRequest == PermissionStatus.Denied)
                        {
                            _persistedData.PersistValue("LastLocationSetting", "Denied"); //user denied, we need to record this
                        }
                        return null;
                    }

                    // Unknown without a successful prompt yields null; Disabled, Denied and other
                    // statuses fall through to null below.
                    return await Task.FromResult<Position>(null);
            }

            return null;
        }

        public CustomPinDisplayModel GetCustomPin(object pinId, string pinName, Position pinPosition, string pinImageSource)
        {
            // Copies the coordinates into a new Position; a null pinId gives a null Id.
            return new CustomPinDisplayModel
            {
                Address = string.Empty,
                Id = pinId?.ToString(),
                ImageSource = pinImageSource,
                Label = pinName,
                Position = new Position(pinPosition.Latitude, pinPosition.Longitude),
                Type = CustomPinType.Regular
            };
        }

        /// <summary>
        /// Coordinates are passed to the proxy in degrees exactly as stored. The proxy's argument
        /// order is start latitude, start longitude, end latitude, end longitude.
        /// </summary>
        public double GetDistanceTo(Position start, Position end,
            DistanceUnits units = DistanceUnits.Miles)
        {
            return _geoLocationProxy.CalculateDistance(start.Latitude, start.Longitude, end.Latitude, end.Longitude, units);
        }

        public MapSpan GetVisibleRegion(IReadOnlyCollection<CustomPinDisplayModel> pins)
        {
            double high = 0;
            double distance = DefaultDistanceFromCenter * DefaultZoomFactor;
            var start = pins.FirstOrDefault();
            // When IsAssigned is false for the first pin, the map centers on a fixed fallback
            // coordinate pair.
            var center = start.IsAssigned() ? new XEPosition(start.Position.Latitude, start.Position.Longitude) : new XEPosition(40.713276, 40.713276);

            // Every ordered pair of pins, each pin with itself included, is measured, so n pins
            // cost n² distance calls to the proxy; the center ends on the midpoint of the farthest
            // pair.
            if (pins.Count > 1)
            {
                foreach (var stopStart in pins)
                {
                    var pos1 = new Position { Latitude = stopStart.Position.Latitude, Longitude = stopStart.Position.Longitude };

                    foreach (var stopEnd in pins)
                    {
                        var pos2 = new Position { Latitude = stopEnd.Position.Latitude, Longitude = stopEnd.Position.Longitude };

                        var dist = GetDistanceTo(pos1, pos2);

                        if (dist > high)
                        {
                            high = dist;
                            center = CalculateMidPoint(pos1, pos2);
                        }
                    }

                    // The radius is the larger of the default and the farthest distance times
                    // 1.05, e.g. pins 2 miles apart give a 2.1 mile radius around their midpoint.
                    distance = Math.Max(distance, high * DefaultZoomFactor);
                }

                return MapSpan.FromCenterAndRadius(center, Distance.FromMiles(distance));
            }

            return MapSpan.FromCenterAndRadius(center, Distance.FromMiles(distance));
        }

        public bool IsPositionValid(Position position)
        {
            if (position == null)
            {
                return false;
            }

            // Convert.ToInt32 rounds to the nearest integer, so any coordinate that rounds to -1,
            // such as -0.7 or -1.4, marks the position invalid.
            return !(Convert.ToInt32(position.Longitude) == -1) && !(Convert.ToInt32(position.Latitude) == -1);
        }

        /// <summary>
        /// Shows the platform permission prompt; an exception while asking returns Unknown.
        /// </summary>
        public async Task<PermissionStatus> PromptUserForLocationPermission()
        {
            try
            {
                var locationPermissionRequest = await Permissions.RequestAsync<Permissions.LocationWhenInUse>();
                return locationPermissionRequest;
            }
            catch (Exception)
            {
                return PermissionStatus.Unknown;
            }
        }

        private async Task<Position> GetCurrentLocation()
        {
            try
            {
                // Asks the proxy for its best accuracy; an exception returns null without changing
                // Accuracy.
                var devicePosition = await _geoLocationProxy.GetPositionAsync(GeolocationAccuracy.Best);
                if (devicePosition != null)
                {
                    if (devicePosition.Accuracy.HasValue)
                    {
                        Accuracy = (double) devicePosition.Accuracy.Value;
                    }

                    return new Position(devicePosition.Latitude, devicePosition.Longitude);
                }

                Accuracy = 0;
                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
