/*
 * Converts map pins and positions both ways between the component's own display-model types and
 * the Xamarin.Forms.Maps types. This lets code work with plain models while the map works with its
 * own pin class. Each pin conversion hands its position to the matching position converter below.
 */
using System;
using SyreRa.Components.DisplayModels;
using SyreRa.Components.Maps;
using SyreRa.Core.Entities.Responses;
using Xamarin.Forms;
using XMaps = Xamarin.Forms.Maps;

namespace SyreRa.Components.Extensions
{
    public static class MapsExtensions
    {
        public static CustomPin ConvertToCustomPin(this CustomPinDisplayModel model)
        {
            // The int Type is cast straight to XMaps.PinType, so it should hold the number of a
            // defined enum member; the cast itself never checks this.
            return new CustomPin
            {
                Address = model.Address,
                MarkerId = model.Id,
                ImageSource = model.ImageSource,
                Label = model.Label,
                PinColor = model.PinColor,
                Type = (XMaps.PinType)model.Type,
                Position = model.Position.ConvertToMapsPosition()
            };
        }

        public static CustomPinDisplayModel ConvertToCustomPinDisplayModel(this CustomPin model)
        {
            // Casting MarkerId to string throws InvalidCastException if a non-string object was
            // stored there; null passes through.
            return new CustomPinDisplayModel
            {
                Address = model.Address,
                Id = (string)model.MarkerId,
                ImageSource = model.ImageSource,
                Label = model.Label,
                PinColor = model.PinColor,
                Type = (int)model.Type,
                Position = model.Position.ConvertToPosition()
            };
        }

        /// <summary>
        /// Only latitude and longitude are carried over; both position types are built from those
        /// two values alone.
        /// </summary>
        public static XMaps.Position ConvertToMapsPosition(this Position position)
        {
            return new XMaps.Position(position.Latitude, position.Longitude);
        }

        public static Position ConvertToPosition(this XMaps.Position position)
        {
            return new Position(position.Latitude, position.Longitude);
        }
    }
}
