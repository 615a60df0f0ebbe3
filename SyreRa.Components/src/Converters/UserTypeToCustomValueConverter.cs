/*
 * Maps a user type to one of three configured objects: Builder to ContractorValue, Client to
 * ClientValue and Partner to PartnerValue.
 */
using System;
using System.Globalization;
using SyreRa.Core.Entities.Enums;
using Xamarin.Forms;

namespace SyreRa.Components.Converters
{
    public class UserTypeToCustomValueConverter : IValueConverter
    {
        public object ContractorValue { get; set; }
        public object ClientValue { get; set; }
        public object PartnerValue { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo language)
        {
            // A null value yields PartnerValue, while an unlisted UserType falls back to
            // ContractorValue.
            if (value != null)
            {
                // The unboxing cast throws if a non-null value is not a UserType.
                var userType = (UserType) value;

                switch (userType)
                {
                    case UserType.Builder:
                        return ContractorValue;

                    case UserType.Client:
                        return ClientValue;

                    case UserType.Partner:
                        return PartnerValue;

                    default:
                        return ContractorValue;
                }
            }
            
            return PartnerValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo language)
        {
            // ConvertBack hands the value back unchanged rather than mapping it to a UserType.
            return value;
        }
    }
}
