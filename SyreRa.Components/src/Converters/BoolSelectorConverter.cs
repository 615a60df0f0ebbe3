using System;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;

namespace SyreRa.Components.Converters
{
    /// <summary>
    /// Multi-binding converter that selects by bools: it gives the ConverterParameter when every
    /// bound value is true, and otherwise leaves the target to the binding's FallbackValue.
    /// </summary>
    public class BoolSelectorConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values != null && values.Length > 0 && values.All(value => value is bool flag && flag))
                return parameter;

            return BindableProperty.UnsetValue;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
