using System;
using System.Globalization;
using Xamarin.Forms;

namespace SyreRa.Components.Chat
{
    /// <summary>
    /// Shows <see cref="TrueValue"/> for a true condition and <see cref="FalseValue"/> otherwise.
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
            return value is bool condition && condition ? TrueValue : FalseValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
