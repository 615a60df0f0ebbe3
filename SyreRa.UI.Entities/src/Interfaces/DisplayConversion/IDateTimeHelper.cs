using System;

namespace SyreRa.UI.Entities.Interfaces.DisplayConversion
{
    /// <summary>
    /// Formats time clock durations as hours and minutes, for example 90 minutes gives 1h 30m.
    /// </summary>
    public interface IDateTimeHelper
    {

        /// <summary>
        /// Gets the time difference in the following way 1h 30m between the start date and current time on the device.
        /// </summary>
        string GetLoggedTimeClockFormattedHoursHoursAndMinutes(DateTime startDateUtc);

        /// <summary>
        /// Gets the time difference in the following way 1h 30m from start date until the end date.
        /// </summary>
        string GetTimeClockFormattedHoursAndMinutes(DateTime startDate, DateTime endDate);

        /// <summary>
        /// Gets the time difference in the following way 1h 30m from passed milliseconds.
        /// </summary>
        string GetTimeClockFormattedHoursAndMinutes(long numberOfMilliseconds);

        /// <summary>
        /// Calculates and sums the time difference in the following way 1h 30m between the passed loggedTime and the start date until current time on the device.
        /// </summary>
        string GetTimeClockFormattedHoursAndMinutes(long loggedTime, DateTime startDateUtc, long actualGmtOffset);

        /// <summary>
        /// Gets the time difference in the following way 1h30m from start date until the end date.
        /// </summary>
        TimeSpan GetTimeClockFormattedHoursAndMinutesTimeSpan(DateTime startDate, DateTime endDate);
    }
}
