using System;
using System.Threading.Tasks;
using SyreRa.Core.Entities.Interfaces.Proxies.GeoLocationService;
using SyreRa.Core.Entities.Responses.GeoLocationService;
using NLog;
using Xamarin.Essentials;

namespace SyreRa.Core.Proxies.GeoLocationService
{
    /// <summary>
    /// Represents concrete implementation of IGeoLocationProxy interface.
    /// This class can only be accessed via DI and implements all the functionality
    /// of Geo location with Xamarin essentials.
    /// Cannot be accessed explicitly via new.
    /// </summary>
    /// <see cref="IGeoLocationProxy"/>
    public class GeoLocationProxy : IGeoLocationProxy
    {
        /// <summary>
        /// This is a field shared across calls, so concurrent GetLocationStatusAsync calls can
        /// overwrite each other's result.
        /// </summary>
        GeoLocationStatus _geoLocationStatus;
        
        /// <summary>
        /// Calculates the distance between two Geolocations.  Specified in the 
        /// unit requested.  Location Accuracy not factored into distance returned.
        /// Implementation just called Xamarin.Essentials.CalculateDistance method
        /// and didn't try to unit test since it calls Platform specific implementation
        /// of the methods..
        /// Sample unit test for this logic will be from
        /// <example>
        /// calculated = Xamarin.Essentials.Location.CalculateDistance(latitudeStart, longitudeStart, latitudeEnd, longitudeEnd);
        /// Assert.AreEqual(expectedDistanceInMiles, Math.Round((calculated * 0.00062137f), 2));
        ///
        /// calculated = Xamarin.Essentials.Location.CalculateDistance(latitudeStart, longitudeStart, latitudeEnd, longitudeEnd, DistanceUnits.Miles);
        /// Assert.AreEqual(expectedDistanceInMiles, Math.Round(calculated, 2));
        ///  
        /// calculated = Xamarin.Essentials.Location.CalculateDistance(latitudeStart, longitudeStart, latitudeEnd, longitudeEnd, DistanceUnits.Kilometers);
        /// Assert.AreEqual(expectedDistanceInKilometers, Math.Round(calculated, 2));
        /// </example>
        /// </summary>
        /// <param name="latitudeStart"> Start latitude </param>
        /// <param name="longitudeStart"> Start longitude </param>
        /// <param name="latitudeEnd"> End Latitude </param>
        /// <param name="longitudeEnd"> End Longitude </param>
        /// <param name="units"> Distance Units </param>
        public double CalculateDistance(double latitudeStart, double longitudeStart, double latitudeEnd, double longitudeEnd, DistanceUnits units = DistanceUnits.Miles)
        {
            return Location.CalculateDistance(latitudeStart, longitudeStart, latitudeEnd, longitudeEnd, units);
        }

        public async Task<Location> GetLastKnownLocationAsync()
        {
            // Exceptions from the platform, such as missing permission, are not caught here.
            return await Geolocation.GetLastKnownLocationAsync();
        }

        public async Task<Location> GetPositionAsync(GeolocationAccuracy accuracy = GeolocationAccuracy.Default)
        {
            try
            {
                // The five-second timeout bounds how long a fix is awaited.
                var request = new GeolocationRequest(accuracy, TimeSpan.FromSeconds(5));
                return await Geolocation.GetLocationAsync(request);
            }
            catch (Exception)
            {
                // Any failure, including timeout or missing permission, appears as null, the same
                // as no location.
                return null;
            }
        }
        
        public async Task<GeoLocationStatus> GetLocationStatusAsync()
        {
            _geoLocationStatus = new GeoLocationStatus();
            Exception exception = null;
            
            try
            {
                //https://docs.microsoft.com/en-us/xamarin/essentials/geolocation?tabs=android
                // The call throws when location is unsupported, off or not permitted. A null
                // result only means that no fix is cached yet, which says nothing of the three.
                await Geolocation.GetLastKnownLocationAsync();
                _geoLocationStatus.IsGeoLocationSupported = true;
                _geoLocationStatus.IsGeoLocationFeatureEnabled = true;
                _geoLocationStatus.IsPermissionGranted = true;
            }
            catch (FeatureNotSupportedException fnsEx)
            {
                _geoLocationStatus.IsGeoLocationSupported = false;
                exception = fnsEx;
            }
            catch (FeatureNotEnabledException fneEx)
            {
                // A disabled location service still counts as supported.
                _geoLocationStatus.IsGeoLocationSupported = true;
                _geoLocationStatus.IsGeoLocationFeatureEnabled = false;
                exception = fneEx;
            }
            catch (PermissionException pEx)
            {
                _geoLocationStatus.IsPermissionGranted = false;
                _geoLocationStatus.IsGeoLocationSupported = true;
                _geoLocationStatus.IsGeoLocationFeatureEnabled = true;
                exception = pEx;
            }
            catch (Exception ex)
            {
                // Unexpected errors return null and not a status object, so callers must check for
                // null.
                _geoLocationStatus = null;
                exception = ex;
            }
            finally
            {
                if(exception != null)
                {
                    // Only the logging runs in finally; the status is returned after it, and a
                    // failure in logging would propagate.
                    LogManager.GetCurrentClassLogger().Error(exception);
                }
            }

            return _geoLocationStatus;
        }
    }
}
