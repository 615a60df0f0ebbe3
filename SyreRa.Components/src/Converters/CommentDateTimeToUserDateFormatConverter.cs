using System;
using System.Globalization;
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Extensions;
using Xamarin.Forms;

namespace SyreRa.Components.Converters
{
    /// <summary>
    /// Shows a comment's date in the user's date format, which the ConverterParameter holds: a
    /// label whose text names the DateFormat.
    /// </summary>
    public class CommentDateTimeToUserDateFormatConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is DateTime date))
                return string.Empty;

            Enum.TryParse((parameter as Label)?.Text, out DateFormat format);
            return date.ToString(format);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
