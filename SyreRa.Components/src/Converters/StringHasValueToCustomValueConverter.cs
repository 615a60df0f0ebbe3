/*
 * Returns one of two configured objects depending on whether the bound string has visible content.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace SyreRa.Components.Converters
{
    public class StringHasValueToCustomValueConverter : IValueConverter
    {
        public object ValueWhenHasValue { get; set; }
        public object ValueWhenNullOrEmpty { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null and values that aren't strings take the empty branch.
            if (!(value is string)) 
            {
                return ValueWhenNullOrEmpty;
            }

            var str = value as string;
            // Whitespace-only text counts as empty, so "  " yields ValueWhenNullOrEmpty, while "
            // a" yields ValueWhenHasValue.
            return string.IsNullOrWhiteSpace(str) ? ValueWhenNullOrEmpty : ValueWhenHasValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
