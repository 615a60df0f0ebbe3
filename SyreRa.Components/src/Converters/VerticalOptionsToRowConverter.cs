/*
 * Converts a LayoutOptions value to a grid row index according to its alignment: Start gives 0,
 * Center gives 1 and End gives 2.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace SyreRa.Components.Converters
{
    public class VerticalOptionsToRowConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any other value, including null, throws ArgumentException instead of getting a row.
            if (!(value is LayoutOptions layoutOptions)) throw new ArgumentException($"Value [{value}]must be of type LayoutOptions");

            // Only Alignment is read, so EndAndExpand also gives row 2, and Fill takes the default
            // and gives 0.
            switch (layoutOptions.Alignment)
            {
                case LayoutAlignment.Start:
                    return 0;
                case LayoutAlignment.Center:
                    return 1;
                case LayoutAlignment.End:
                    return 2;
                default:
                    return 0;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
