/*
 * Returns the overlay image file name for a special file type: the ThreeSixty overlay image for
 * ThreeSixty, and an empty string for None or any other value.
 */
using System;
using System.Globalization;
using SyreRa.Core.Entities.Enums;
using Xamarin.Forms;

namespace SyreRa.Components.Converters
{
    public class SpecialFileTypeToOverlayImageConverter :  IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The unboxing cast throws when the value is null or not a SpecialFileType, so the
            // binding must supply the enum.
            var specialFileType = (SpecialFileType)value;
            switch (specialFileType)
            {
                case SpecialFileType.ThreeSixty:
                    return "ThreeSixtyOverlay.png";

                case SpecialFileType.None:
                    return string.Empty;
            }

            return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

    }
}
