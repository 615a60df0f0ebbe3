using System;
using System.Globalization;
using Xamarin.Forms;

namespace SyreRa.Components.Converters
{
    /// <summary>
    /// Turns a bool? into a bool; a null counts as false.
    /// </summary>
    public class NullableBoolToBool : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool flag && flag;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
