/*
 * Checks the date helpers: how a date is written in each user date format with or without its
 * year, which calendar pattern each format maps to, how a date falls into the today, yesterday and
 * this-week groups, and how a time is given another DateTimeKind.
 */
using System;
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Extensions;
using Xunit;

namespace SyreRa.Tests.Entities
{
    /// <summary>
    /// How dates are grouped and written in the user's date format.
    /// </summary>
    public class DateTimeExtensionsTests
    {
        /// <summary>
        /// A 2019 date lies outside the current year, so its year is written even when includeYear
        /// is false; Default gives an empty string here.
        /// </summary>
        [Theory]
        [InlineData(DateFormat.Format1, false, "Tue, Mar 19 2019")]
        [InlineData(DateFormat.Format2, false, "Tue, 19 Mar 2019")]
        [InlineData(DateFormat.Default, false, "")]
        [InlineData(DateFormat.Format1, true, "Tue, Mar 19 2019")]
        public void DateOutsideThisYearShowsItsYear(DateFormat format, bool includeYear, string expected)
        {
            Assert.Equal(expected, new DateTime(2019, 3, 19).ToString(format, includeYear));
        }

        [Fact]
        public void DateInThisYearShowsTheYearOnlyWhenAsked()
        {
            // January 2 of the running year always lies in this year, so the year is left out
            // unless includeYear asks for it.
            var date = new DateTime(DateTime.Now.Year, 1, 2);

            Assert.DoesNotContain(date.Year.ToString(), date.ToString(DateFormat.Format1));
            Assert.EndsWith(date.Year.ToString(), date.ToString(DateFormat.Format1, includeYear: true));
        }

        [Theory]
        [InlineData(DateFormat.Format1, "ddd, MMM dd yyyy")]
        [InlineData(DateFormat.UnitTestFormat, "ddd, MMM dd yyyy")]
        [InlineData(DateFormat.Format2, "ddd, dd MMM yyyy")]
        [InlineData(DateFormat.Default, "ddd MMM dd yyyy")]
        public void CalendarPatternFollowsTheUserFormat(DateFormat format, string expected)
        {
            Assert.Equal(expected, DateTimeExtensions.GetCalendarDateUserFormat(format));
        }

        /// <summary>
        /// The groups never overlap: offset 0 is only today, -1 only yesterday, -2 to -7 only this
        /// week, and -8 falls in none, so this week counts back seven days from today and does not
        /// follow the calendar week.
        /// </summary>
        [Theory]
        [InlineData(0, true, false, false)]
        [InlineData(-1, false, true, false)]
        [InlineData(-2, false, false, true)]
        [InlineData(-7, false, false, true)]
        [InlineData(-8, false, false, false)]
        public void DayGroupsDoNotOverlap(int daysFromToday, bool today, bool yesterday, bool thisWeek)
        {
            // Setting 13:00 keeps each date well inside its day, so the grouping does not depend
            // on the time the test runs.
            var date = DateTime.Today.AddDays(daysFromToday).AddHours(13);

            Assert.Equal(today, date.IsToday());
            Assert.Equal(yesterday, date.IsYesterday());
            Assert.Equal(thisWeek, date.IsThisWeek());
        }

        [Fact]
        public void SpecificKindDropsFractionsAndKeepsTheClockTime()
        {
            // The 750 ms are dropped and 22:15:30 stays 22:15:30: the value is only relabelled as
            // Local, not converted from UTC.
            var date = new DateTime(2024, 3, 5, 22, 15, 30, 750, DateTimeKind.Utc);

            var result = date.ToSpecificDateTimeKind(DateTimeKind.Local);

            Assert.Equal(new DateTime(2024, 3, 5, 22, 15, 30), result);
            Assert.Equal(0, result.Millisecond);
            Assert.Equal(DateTimeKind.Local, result.Kind);
        }
    }
}
