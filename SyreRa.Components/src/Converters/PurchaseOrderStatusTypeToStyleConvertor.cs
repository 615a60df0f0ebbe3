/*
 * Maps a purchase order status to a coloured subtitle style from the application resources. The
 * not-mailed-but-considered-sent state is orange; mailed, delivered and completed are green;
 * voided and manually closed are red. None is gray and the not-received issue state is blue.
 * Partially closed, unlisted statuses and input that isn't a status get the default row subtitle
 * style.
 */
using System;
using System.Globalization;
using SyreRa.Core.Entities.Enums;
using Xamarin.Forms;

namespace SyreRa.Components.Converters
{
    public class PurchaseOrderStatusTypeToStyleConvertor : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is PurchaseOrderStatusType processStatusType)) return Application.Current.Resources["DefaultRowSubtitleTextStyle"];

            switch (processStatusType)
            {
                case PurchaseOrderStatusType.OpenNotMailedConsideredSent:
                    return Application.Current.Resources["OrangeSubtitleTextStyle"];

                case PurchaseOrderStatusType.OpenMailed:
                case PurchaseOrderStatusType.Completed:
                case PurchaseOrderStatusType.OpenDelivered:
                    return Application.Current.Resources["GreenSubtitleTextStyle"];

                case PurchaseOrderStatusType.Voided:
                case PurchaseOrderStatusType.ManuallyClosed:
                    return Application.Current.Resources["RedSubtitleTextStyle"];

                case PurchaseOrderStatusType.None:
                    return Application.Current.Resources["GraySubtitleTextStyle"];

                // Case order does not affect matching in a C# switch, so the blue case below this
                // section still applies, and the default label only takes values that no case
                // lists.
                case PurchaseOrderStatusType.PartiallyClosed:
                    default:
                    return Application.Current.Resources["DefaultRowSubtitleTextStyle"];

                case PurchaseOrderStatusType.OpenCordialCommerceIssueNotReceived:
                    return Application.Current.Resources["BlueSubtitleTextStyle"];
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
