/*
 * Maps a paid flag to a subtitle style: a boxed true gets the green style, while false, null or
 * any value that isn't a bool gets the default row subtitle style.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace SyreRa.Components.Converters
{
    public class PurchaseOrderBillPaymentStatusToTextStyleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is bool isPaid)) return Application.Current.Resources["DefaultRowSubtitleTextStyle"];
            return isPaid? Application.Current.Resources["GreenSubtitleTextStyle"] : Application.Current.Resources["DefaultRowSubtitleTextStyle"] ;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
