/*
 * Checks the static parse and format helpers of the numeric and time cells, and the max-length
 * behavior. Every call passes the invariant culture, so '.' is the decimal point whatever culture
 * the machine uses.
 */
using System;
using System.Globalization;
using SyreRa.Components.Behaviors;
using SyreRa.Components.DataEntry;
using Xamarin.Forms;
using Xunit;

namespace SyreRa.Tests.Components
{
    /// <summary>
    /// The input rules of the data-entry cells that the add/edit pages (costs, quantities, tax
    /// rates, time entries) rest on.
    /// </summary>
    public class DataEntryRulesTests
    {
        /// <summary>
        /// 100.004 is above the 100 maximum but is expected to pass as 100, so the range check is
        /// met once the value is rounded to two places. 1.2345 at three places gives 1.235.
        /// </summary>
        [Theory]
        [InlineData("12.5", true, true, 2, 12.5)]
        [InlineData("-3", true, true, 2, -3)]
        [InlineData(" 7 ", false, false, 2, 7)]
        [InlineData("1.2345", true, false, 3, 1.235)]
        [InlineData("100.004", true, false, 2, 100)]
        public void AcceptedNumbersAreRoundedToTheirPlaces(string text, bool isDecimal, bool allowsNegative, int roundPlaces, double expected)
        {
            Assert.True(NumericEntryFieldCell.TryParseEntry(text, isDecimal, allowsNegative, -1000m, 100m, roundPlaces, CultureInfo.InvariantCulture, out var value));
            Assert.Equal((decimal)expected, value);
        }

        /// <summary>
        /// Each row breaks one rule: a point with isDecimal off, a minus with negatives off, 100.01
        /// over the maximum, -1000.5 under the minimum, a group separator, or a letter.
        /// </summary>
        [Theory]
        [InlineData("12.5", false, true)]
        [InlineData("-3", true, false)]
        [InlineData("-", true, false)]
        [InlineData("100.01", true, true)]
        [InlineData("-1000.5", true, true)]
        [InlineData("1,000", true, true)]
        [InlineData("12a", true, true)]
        public void TextBreakingTheRulesIsRefused(string text, bool isDecimal, bool allowsNegative)
        {
            Assert.False(NumericEntryFieldCell.TryParseEntry(text, isDecimal, allowsNegative, -1000m, 100m, 2, CultureInfo.InvariantCulture, out _));
        }

        /// <summary>
        /// Unfinished text, null included, is expected to succeed with a null value instead of
        /// being refused. A lone "-" counts as unfinished here only because negatives are on.
        /// </summary>
        [Theory]
        [InlineData("")]
        [InlineData("-")]
        [InlineData(".")]
        [InlineData("-.")]
        [InlineData(null)]
        public void NumberStillBeingTypedIsAcceptedAsEmpty(string text)
        {
            Assert.True(NumericEntryFieldCell.TryParseEntry(text, true, true, -1000m, 100m, 2, CultureInfo.InvariantCulture, out var value));
            Assert.Null(value);
        }

        /// <summary>
        /// A null format is expected to give two places, so 2.456 shows as 2.46.
        /// </summary>
        [Theory]
        [InlineData(12.5, "0.##", "12.5")]
        [InlineData(3.0, "0.###", "3")]
        [InlineData(2.456, null, "2.46")]
        [InlineData(null, "0.##", "")]
        public void ValuesAreShownInTheDecimalFormat(double? value, string format, string expected)
        {
            Assert.Equal(expected, NumericEntryFieldCell.FormatValue((decimal?)value, format, CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// A null format is expected to fall back to a 12-hour clock, so 13:05 shows as 1:05 PM. A
        /// null time gives an empty string whatever the format.
        /// </summary>
        [Theory]
        [InlineData(13, 5, "HH:mm", "13:05")]
        [InlineData(13, 5, null, "1:05 PM")]
        [InlineData(23, 59, "HH:mm", "23:59")]
        [InlineData(0, 0, "h:mm tt", "12:00 AM")]
        public void TimesAreShownInTheTimeFormat(int hours, int minutes, string format, string expected)
        {
            Assert.Equal(expected, TimePickerFieldCell.FormatTime(new TimeSpan(hours, minutes, 0), format, CultureInfo.InvariantCulture));
            Assert.Equal(string.Empty, TimePickerFieldCell.FormatTime(null, format, CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Setting Text in code is cut back too: 14 characters keep only the first 13.
        /// </summary>
        [Theory]
        [InlineData("1234567890123", "1234567890123")]
        [InlineData("12345678901234", "1234567890123")]
        [InlineData("", "")]
        public void EntryIsCutBackToItsMaxLength(string typed, string kept)
        {
            var entry = new Entry();
            entry.Behaviors.Add(new MaxLengthCheckValidator { MaxLength = 13 });

            entry.Text = typed;

            Assert.Equal(kept, entry.Text);
        }
    }
}
