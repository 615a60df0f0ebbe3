/*
 * Turns sentinel values into null, maps a project group to a notification source type, and formats
 * numbers as rounded ints, size strings and currency text. The nullable helpers treat -1 and any
 * date in the year 1753 as having no value.
 */
using SyreRa.Core.Entities.Responses.Projects;
using System;
using System.Globalization;

namespace SyreRa.Core.Entities.Extensions
{
    public static class ConversionExtensions
    {
        public static DateTime? ToNullableDateTime(this DateTime? value)
        {
            // Any date in that year counts as empty, not one exact instant; a null input stays
            // null.
            return value?.Year == 1753
                    ? null
                    : value;
        }

        public static int? ToNullableInt(this int value)
        {
            return value == -1
                    ? null
                    : (int?)value;
        }

        public static decimal? ToNullableDecimal(this decimal value)
        {
            return value == Convert.ToDecimal(-1)
                    ? null
                    : (decimal?)value;
        }

        public static Enums.NotificationSourceType ToNotificationSourceType(this ProjectGroup projectGroup)
        {
            // A missing group defaults to 1, so null maps to All; 0 maps to None and any other id
            // to ProjectGroup.
            var projectGroupId = projectGroup?.ContractorProjectGroupId ?? 1;
            switch (projectGroupId)
            {
                case 0:
                    return Enums.NotificationSourceType.None;

                case 1:
                    return Enums.NotificationSourceType.All;

                default:
                    return Enums.NotificationSourceType.ProjectGroup;
            }
        }

        public static int ToInt(this double dbl)
        {
            // Convert.ToInt32 rounds halves to even, so 2.5 gives 2 and 3.5 gives 4; values
            // outside the int range throw.
            return Convert.ToInt32(dbl);
        }

        public static string ToMegaBytes(this int value, string format = "0.00")
        {
            // Divides by 1024, so 2048 gives "2.00"; 5 or less, including negatives, gives
            // "<0.01".
            return value <= 5
                    ? "<0.01"
                    : (value / 1024.0).ToString(format);
        }

        public static string GetCurrencyString(this decimal amount, string currencySymbol)
        {
            // The "N" format uses the current culture, so 1234.5 becomes "1,234.50" under an
            // English culture.
            var amountString = decimal.Parse(amount.ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture).ToString("N");
            if (currencySymbol.IsBlank()) return amountString;

            if (amount < 0)
            {
                // Index 1 puts the symbol after a leading minus sign, so -5 with "$" becomes
                // "-$5.00" where the culture writes the sign first.
                return amountString.Insert(1, currencySymbol);
            }

            amountString = currencySymbol + amountString;
            return amountString;
        }
    }
}
