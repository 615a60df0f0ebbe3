/*
 * Formats elapsed work time as hours:minutes text for a time clock, rounding each span to the
 * nearest minute before splitting it into total hours and minutes.
 */
using System;
using SyreRa.UI.Entities.Interfaces.DisplayConversion;

namespace SyreRa.UI.Entities.Implementations.DisplayConversion
{
    public class DateTimeHelper : IDateTimeHelper
    {
        public string GetLoggedTimeClockFormattedHoursHoursAndMinutes(DateTime startDateUtc)
        {
            var nowDateUtc = DateTime.UtcNow;
            var timeString = GetTimeClockFormattedHoursAndMinutes(startDateUtc, nowDateUtc);

            // GetFormattedString renders zero elapsed time as "0:00"; only this entry point widens
            // it to "00:00".
            if (timeString.Equals("0:00"))
                timeString = "00:00";

            return timeString;
        }

        public string GetTimeClockFormattedHoursAndMinutes(DateTime startDate, DateTime endDate)
        {
            var loggedTimeSpan = RoundTimeSpanToNearestMinute(endDate.Subtract(startDate));
            return GetFormattedString(loggedTimeSpan);
        }

        public string GetTimeClockFormattedHoursAndMinutes(long numberOfMilliseconds)
        {
            var loggedTimeSpan = RoundTimeSpanToNearestMinute(TimeSpan.FromMilliseconds(numberOfMilliseconds));
            return GetFormattedString(loggedTimeSpan);
        }

        public string GetTimeClockFormattedHoursAndMinutes(long numberOfMilliseconds, DateTime startDateUtc, long actualGmtOffset)
        {
            var nowDateUtc = DateTime.UtcNow;
            var generalTodayLocalTimeDate = nowDateUtc.AddMilliseconds(actualGmtOffset);
            var generalStartLocalTimeDate = startDateUtc.AddMilliseconds(actualGmtOffset);

            // Both instants are shifted by the offset in milliseconds so the day test is made in
            // local time; only DayOfYear is compared, and a start on another local day shows
            // "--:--".
            if (generalTodayLocalTimeDate.DayOfYear != generalStartLocalTimeDate.DayOfYear)
            {
                return "--:--";
            }

            var loggedTimeSpan = nowDateUtc.Subtract(startDateUtc);
            var currentTimeSpan = TimeSpan.FromMilliseconds(numberOfMilliseconds);
            // Adds the previously logged milliseconds to the time since start, e.g. 7,200,000 ms
            // plus 45 min 10 s elapsed gives 2:45:10, which rounds down to "2:45".
            var actualTimeSpan = RoundTimeSpanToNearestMinute(loggedTimeSpan.Add(currentTimeSpan));
            return GetFormattedString(actualTimeSpan);
        }

        public TimeSpan GetTimeClockFormattedHoursAndMinutesTimeSpan(DateTime startDate, DateTime endDate)
        {
            var timeSpanOfWork = RoundTimeSpanToNearestMinute(endDate.Subtract(startDate));
            var minutes = timeSpanOfWork.Minutes;
            var totalHours = timeSpanOfWork.Days * 24 + timeSpanOfWork.Hours;
            // Rebuilds the span from whole hours and minutes, so milliseconds left over after
            // rounding are dropped.
            return TimeSpan.FromHours(totalHours) + TimeSpan.FromMinutes(minutes);
        }

        private static string GetFormattedString(TimeSpan timeSpan)
        {
            var minutes = timeSpan.Minutes;
            var totalHours = timeSpan.Days * 24 + timeSpan.Hours;
            // Days are folded into the hour count, so 1 day 2 h 6 min gives "26:06"; hours take at
            // least one digit, minutes always two.
            return String.Format("{0:D1}", totalHours) + ":" + minutes.ToString("00");
        }

        private static TimeSpan RoundTimeSpanToNearestMinute(TimeSpan timeSpan)
        {
            // Seconds above 30 round up and 30 or fewer round down, with milliseconds left alone;
            // e.g. 5 min 40 s becomes 6 min, and 5 min 30 s becomes 5 min.
            return timeSpan.Seconds > 30 ? timeSpan.Add(TimeSpan.FromSeconds(60 - timeSpan.Seconds)) : timeSpan.Subtract(TimeSpan.FromSeconds(timeSpan.Seconds));
        }
    }
}
