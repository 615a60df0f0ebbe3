/*
 * Checks the extensions that turn the server's placeholder values into null and that format
 * numbers for display, fixing the culture around each formatting call.
 */
using System;
using System.Globalization;
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Responses.Projects;
using Xunit;

namespace SyreRa.Tests.Entities
{
    /// <summary>
    /// The server's "no value" markers and the number formats shown to the user.
    /// </summary>
    public class ConversionExtensionsTests
    {
        /// <summary>
        /// Swaps CurrentCulture only for the call and restores the previous culture in finally, so
        /// a throwing call cannot leave later tests running in another culture.
        /// </summary>
        static string InCulture(CultureInfo culture, Func<string> format)
        {
            var previous = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = culture;
            try
            {
                return format();
            }
            finally
            {
                CultureInfo.CurrentCulture = previous;
            }
        }

        [Fact]
        public void Year1753MeansNoDate()
        {
            // Only 1753-01-01 is expected to become null; other dates and null pass through
            // unchanged.
            DateTime? noDate = new DateTime(1753, 1, 1);
            DateTime? date = new DateTime(2024, 3, 5);

            Assert.Null(noDate.ToNullableDateTime());
            Assert.Equal(date, date.ToNullableDateTime());
            Assert.Null(((DateTime?)null).ToNullableDateTime());
        }

        /// <summary>
        /// Only -1 is the marker: -2 and 0 are kept, for int and decimal alike.
        /// </summary>
        [Theory]
        [InlineData(-1, null)]
        [InlineData(-2, -2)]
        [InlineData(0, 0)]
        public void MinusOneMeansNoNumber(int value, int? expected)
        {
            Assert.Equal(expected, value.ToNullableInt());
            Assert.Equal((decimal?)expected, ((decimal)value).ToNullableDecimal());
        }

        /// <summary>
        /// 2.5 goes down to 2 and 3.5 goes up to 4. -1.6 is not a tie, so it rounds to -2.
        /// </summary>
        [Theory]
        [InlineData(2.5, 2)]
        [InlineData(3.5, 4)]
        [InlineData(-1.6, -2)]
        public void DoublesRoundHalfToEven(double value, int expected)
        {
            Assert.Equal(expected, value.ToInt());
        }

        /// <summary>
        /// 1536 divided by 1024 gives 1.50. 5 KB would show as 0.00 in this format, so it is
        /// expected as &lt;0.01 instead.
        /// </summary>
        [Theory]
        [InlineData(5, "<0.01")]
        [InlineData(2048, "2.00")]
        [InlineData(1536, "1.50")]
        public void KilobytesShowAsMegabytes(int kilobytes, string expected)
        {
            Assert.Equal(expected, InCulture(CultureInfo.InvariantCulture, () => kilobytes.ToMegaBytes("0.00")));
        }

        /// <summary>
        /// The minus sign comes ahead of the symbol, as in -$1,234.50, and an empty symbol leaves
        /// just the number with two places.
        /// </summary>
        [Theory]
        [InlineData(1234.5, "$", "$1,234.50")]
        [InlineData(-1234.5, "$", "-$1,234.50")]
        [InlineData(7, "", "7.00")]
        public void CurrencySymbolGoesAfterTheMinusSign(decimal amount, string symbol, string expected)
        {
            Assert.Equal(expected, InCulture(CultureInfo.InvariantCulture, () => amount.GetCurrencyString(symbol)));
        }

        [Fact]
        public void ACommaDecimalCultureKeepsTheAmount()
        {
            // Under de-DE the result must equal the amount's N format in that culture, so the
            // grouping and decimal marks follow the culture and the value is not misread.
            var german = new CultureInfo("de-DE");

            Assert.Equal(1234.5m.ToString("N", german), InCulture(german, () => 1234.5m.GetCurrencyString("")));
        }

        [Theory]
        [InlineData(null, NotificationSourceType.All)]
        [InlineData(0, NotificationSourceType.None)]
        [InlineData(1, NotificationSourceType.All)]
        [InlineData(42, NotificationSourceType.ProjectGroup)]
        public void ProjectGroupGivesTheNotificationSource(int? groupId, NotificationSourceType expected)
        {
            // A null group and id 1 both give All, id 0 gives None, and any other id gives
            // ProjectGroup.
            var group = groupId == null ? null : new ProjectGroup { ContractorProjectGroupId = groupId.Value };

            Assert.Equal(expected, group.ToNotificationSourceType());
        }
    }
}
