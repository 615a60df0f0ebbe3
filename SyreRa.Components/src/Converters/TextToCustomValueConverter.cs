/*
 * Returns EmptyTextValue for null, for blank text and for any value that isn't a string, and
 * returns PopulatedTextValue otherwise.
 */
using System;
using System.Globalization;
using SyreRa.Core.Entities.Extensions;
using Xamarin.Forms;

namespace SyreRa.Components.Converters
{
    public class TextToCustomValueConverter : IValueConverter
    {
        public object EmptyTextValue { get; set; }
        public object PopulatedTextValue { get; set; }
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var textValue = value as string;
            
            // Null is tested first, so the blank check only ever receives a real string.
            if (textValue==null || textValue.IsBlank()) return EmptyTextValue;

            return PopulatedTextValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
