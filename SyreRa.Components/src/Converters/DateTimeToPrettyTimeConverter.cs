using System;
using System.Globalization;
using Xamarin.Forms;

namespace SyreRa.Components.Converters
{
    /// <summary>
    /// Shows the time of day of a date as the server gives it, for example "9:05 AM".
    /// </summary>
    public class DateTimeToPrettyTimeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is DateTime date ? date.ToString("h:mm tt", CultureInfo.InvariantCulture) : string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
