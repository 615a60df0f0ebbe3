/*
 * Classifies dates relative to today and formats them by the user's chosen DateFormat. The
 * relative checks compare date parts only, so time of day is ignored.
 */
using SyreRa.Core.Entities.Enums;
using System;
using System.Globalization;

namespace SyreRa.Core.Entities.Extensions
{
    public static class DateTimeExtensions
    {
        public static bool IsToday(this DateTime date)
        {
            return DateTime.Compare(date.Date, DateTime.Today.Date) == 0;
        }

        public static bool IsYesterday(this DateTime date)
        {
            return DateTime.Compare(date.Date, DateTime.Today.Date.AddDays(-1)) == 0;
        }

        public static bool IsThisWeek(this DateTime date)
        {
            // Matches the six days before yesterday: with day N as today, days N-7 through N-2
            // match, while yesterday and today do not.
            return DateTime.Compare(date.Date, DateTime.Today.Date.AddDays(-7)) >= 0 &&
                   DateTime.Compare(date.Date, DateTime.Today.Date.AddDays(-1)) < 0;
        }

        public static bool IsThisYear(this DateTime date)
        {
            return DateTime.Today.Year == date.Year;
        }

        /// <summary>
        /// An unknown format returns an empty string at once; otherwise " yyyy" is appended when
        /// includeYear is set or the date falls outside the current year.
        /// </summary>
        public static string ToString(this DateTime date, DateFormat userDateFormat, bool includeYear = false)
        {
            var format = string.Empty;
            switch (userDateFormat)
            {
                default:
                    return string.Empty;

                case DateFormat.Format1:
                    format = "ddd, MMM dd";
                    break;

                case DateFormat.Format2:
                    format = "ddd, dd MMM";
                    break;
            }

            // Invariant culture keeps day and month names in English whatever the device culture
            // is.
            return !includeYear && DateTime.Now.Year == date.Year ? date.ToString(format, CultureInfo.InvariantCulture) : date.ToString(format + " yyyy", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// A plain static method, not an extension; every result includes the year, UnitTestFormat
        /// shares Format1's pattern, and other values get a pattern without the comma.
        /// </summary>
        public static string GetCalendarDateUserFormat(DateFormat userDateFormat)
        {
            switch (userDateFormat)
            {
                case DateFormat.Format1:
                case DateFormat.UnitTestFormat:
                    return "ddd, MMM dd yyyy";

                case DateFormat.Format2:
                    return "ddd, dd MMM yyyy";

                default:
                    return "ddd MMM dd yyyy";
            }
        }

        public static DateTime ToSpecificDateTimeKind(this DateTime date, DateTimeKind dateTimeKind = DateTimeKind.Unspecified)
        {
            // Rebuilds the value with the given kind and no time-zone conversion; milliseconds and
            // smaller parts are dropped.
            return new DateTime(date.Year, date.Month, date.Day, date.Hour, date.Minute, date.Second, dateTimeKind);
        }
    }
}
