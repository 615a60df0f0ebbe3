/*
 * Returns one of two configured objects by comparing a string's length with CutoffValue; null and
 * values that aren't strings count as short.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace SyreRa.Components.Converters
{
    public class StringLengthToCustomValueConverter : IValueConverter
    {
        public object ValueWhenLessOrEqual { get; set; }
        public object ValueWhenMore { get; set; }
        public int CutoffValue { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var str = value as string;
            if (str != null)
            {
                // The cutoff is inclusive: with CutoffValue 10, a 10-character string gives
                // ValueWhenLessOrEqual and an 11-character one gives ValueWhenMore; with the
                // default 0, only the empty string counts as short.
                return str.Length <= CutoffValue ? ValueWhenLessOrEqual : ValueWhenMore;
            }

            return ValueWhenLessOrEqual;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
