/*
 * Declares a narrower set of the location helpers found in ILocationHelper: no accuracy value, no
 * permission prompt, a parameterless location lookup and an Async-suffixed permission check.
 */
using SyreRa.Components.DisplayModels;
using SyreRa.Core.Entities.Responses;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms.Maps;
using Position = SyreRa.Core.Entities.Responses.Position;

namespace SyreRa.UI.Entities.Interfaces.Location
{
    public interface INewLocationHelper
    {
        #region Public Methods

        Task<Position> GetCurrentUserLocation();

        double ConvertMilesToMeters(double miles);

        CustomPinDisplayModel GetCustomPin(object pinId, string pinName, Position pinPosition, string pinImageSource);

        MapSpan GetVisibleRegion(IReadOnlyCollection<CustomPinDisplayModel> pins);

        double GetDistanceTo(Position start, Position end, DistanceUnits units = DistanceUnits.Miles);

        bool IsPositionValid(Position position);

        Task<PermissionStatus> CheckLocationPermissionsAsync();

        /// <summary>
        /// Returns Xamarin.Forms.Maps.Position, written in full because the alias maps the short
        /// name Position to the app's response type.
        /// </summary>
        Xamarin.Forms.Maps.Position CalculateMidPoint(Position start, Position end);

        #endregion
    }
}
