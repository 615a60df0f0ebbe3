/*
 * Gathers location and map utilities: permission checks and prompts, the current position and its
 * accuracy, distance and mile-to-meter conversion, pin creation, and a map region that fits a set
 * of pins. The alias makes the short name Position mean the app's response type rather than the
 * map library's.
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
    public interface ILocationHelper
    {
        double Accuracy { get; }

        /// <summary>
        /// Takes two app positions but returns the map library's Position, written in full because
        /// the alias claims the short name.
        /// </summary>
        Xamarin.Forms.Maps.Position CalculateMidPoint(Position start, Position end);

        Task<PermissionStatus> CheckLocationPermissions();

        double ConvertMilesToMeters(double miles);

        Task<Position> GetCurrentUserLocation(bool shouldForceRequestLocationPermission = false);

        CustomPinDisplayModel GetCustomPin(object pinId, string pinName, Position pinPosition, string pinImageSource);

        double GetDistanceTo(Position start, Position end, DistanceUnits units = DistanceUnits.Miles);

        MapSpan GetVisibleRegion(IReadOnlyCollection<CustomPinDisplayModel> pins);

        bool IsPositionValid(Position position);

        Task<PermissionStatus> PromptUserForLocationPermission();
    }
}
