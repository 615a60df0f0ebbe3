using System;
using System.Globalization;
using Xamarin.Forms;

namespace SyreRa.Components.Converters
{
    /// <summary>
    /// Writes the time from a date until now in words, in its largest whole unit: "Just now",
    /// "5 minutes ago", "1 hour ago", "3 days ago", "2 months ago". Utc and unspecified times are
    /// taken as UTC; a value that isn't a date gives an empty text.
    /// </summary>
    public class DateTimeToPrettyElapsedTimeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is DateTime date))
                return string.Empty;

            var elapsed = DateTime.UtcNow - (date.Kind == DateTimeKind.Local ? date.ToUniversalTime() : date);
            if (elapsed.TotalMinutes < 1)
                return "Just now";
            if (elapsed.TotalHours < 1)
                return Ago((int)elapsed.TotalMinutes, "minute");
            if (elapsed.TotalDays < 1)
                return Ago((int)elapsed.TotalHours, "hour");
            if (elapsed.TotalDays < 30)
                return Ago((int)elapsed.TotalDays, "day");
            if (elapsed.TotalDays < 365)
                return Ago((int)(elapsed.TotalDays / 30), "month");
            return Ago((int)(elapsed.TotalDays / 365), "year");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        private static string Ago(int count, string unit) => $"{count} {unit}{(count == 1 ? string.Empty : "s")} ago";
    }
}
