/*
 * Extracts the new text from a TextChangedEventArgs for a command binding, and ConvertBack wraps a
 * string back into event args.
 */
using System;
using System.Globalization;
using SyreRa.Core.Entities.Extensions;
using Xamarin.Forms;

namespace SyreRa.Components.Converters
{
    public class TextChangedToCommandConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var args = value as TextChangedEventArgs;
            // The as cast yields null for input that isn't event args, and the IsNull check then
            // returns null.
            return args.IsNull() ? null : args.NewTextValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var str = value as string;
            // The rebuilt args carry the same string as both the old and the new text.
            return str.IsBlank() ? null : new TextChangedEventArgs(str,str)  ;
        }
    }
}
