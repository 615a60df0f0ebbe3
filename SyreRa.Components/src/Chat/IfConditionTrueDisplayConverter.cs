using System;
using System.Globalization;
using Xamarin.Forms;

namespace SyreRa.Components.Chat
{
    /// <summary>
    /// Shows <see cref="TrueValue"/> for a true condition and <see cref="FalseValue"/> otherwise.
    /// A ConverterParameter, when given, is shown for a true condition instead, and nothing for a
    /// false one, so one converter can serve a colour and a piece of text.
    /// </summary>
    public class IfConditionTrueDisplayConverter : IValueConverter
    {
        /// <summary>
        /// Value shown when the bound condition is true.
        /// </summary>
        public object TrueValue { get; set; }

        /// <summary>
        /// Value shown when the bound condition is false, null or not a bool.
        /// </summary>
        public object FalseValue { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var isTrue = value is bool condition && condition;

            if (parameter != null)
                return isTrue ? parameter : null;

            return isTrue ? TrueValue : FalseValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
