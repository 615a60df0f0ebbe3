using System;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;

namespace SyreRa.Components.Converters
{
    /// <summary>
    /// Builds one label text from several bound values: placed into the ConverterParameter when it
    /// is a format string ("{0} {1}"), otherwise joined in order. Null and unset values count as
    /// empty.
    /// </summary>
    public class LabelStringFormatMultiConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var parts = (values ?? new object[0])
                .Select(value => value == null || value == BindableProperty.UnsetValue ? string.Empty : value)
                .ToArray();

            return parameter is string format
                ? string.Format(culture, format, parts)
                : string.Concat(parts);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
