/*
 * Picks a label style from the application resources for a progress percentage: 0 gets the default
 * informative style, 100 or more gets the complete style, and any other double, including a
 * negative one such as -5, gets the blue percent style.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace SyreRa.Components.Converters
{
    public class PercentageToLabelStyleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null) return  Application.Current.Resources["DefaultInformativeTextStyle"];

            // Only a boxed double gets past here, so a boxed int such as 50 returns the default
            // style.
            if (!(value is double percent)) return Application.Current.Resources["DefaultInformativeTextStyle"];

            switch (percent)
            {
                case 0:
                    return Application.Current.Resources["DefaultInformativeTextStyle"];
                case double complete when complete >= 100:
                    return Application.Current.Resources["ProgressBarCompleteTextStyle"];
                default:
                    return Application.Current.Resources["ProgressPercentBlueLabelStyle"];
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
