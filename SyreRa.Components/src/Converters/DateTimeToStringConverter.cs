using System;
using System.Globalization;
using Xamarin.Forms;

namespace SyreRa.Components.Converters
{
    /// <summary>
    /// Shows a date in local time, in the format the ConverterParameter gives. The format may be
    /// written plain ("MMM dd") or wrapped as f[...] ("f[MMM dd hh:mmtt]"); without one the
    /// culture's general format is used.
    /// </summary>
    public class DateTimeToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is DateTime date))
                return string.Empty;

            var format = parameter as string;
            if (format != null && format.StartsWith("f[") && format.EndsWith("]"))
                format = format.Substring(2, format.Length - 3);

            // Utc and unspecified times are taken as UTC and shown in local time.
            return date.ToLocalTime().ToString(format, culture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
