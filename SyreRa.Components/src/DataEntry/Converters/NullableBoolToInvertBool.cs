using System;
using System.Globalization;
using Xamarin.Forms;

namespace SyreRa.Components.DataEntry.Converters
{
    /// <summary>
    /// Turns a bool? into its opposite; a null counts as false, so it gives true.
    /// </summary>
    public class NullableBoolToInvertBool : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(value is bool flag && flag);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
