/*
 * Upper- or lower-cases a bound string according to CasingTypeOption, and passes blank input and
 * other casing options through unchanged. ConvertBack returns its input, so the casing works in
 * one direction only.
 */
using System;
using System.Globalization;
using SyreRa.Core.Entities.Extensions;
using Xamarin.Forms;

namespace SyreRa.Components.Converters
{
    public class StringToCasedStringConverter : IValueConverter
    {
        public CasingType CasingTypeOption { get; set; }
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var str = value as string;

            // Returns the original value rather than str, so the binding receives its input
            // exactly as given.
            if (str.IsBlank()) return value;

            switch (CasingTypeOption)
            {
                case  CasingType.UpperCase:
                    // Invariant casing makes the result independent of the culture argument.
                    return str.ToUpperInvariant();
                    
                case CasingType.LowerCase:
                    return str.ToLowerInvariant();
                    
                default:
                    return str;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
