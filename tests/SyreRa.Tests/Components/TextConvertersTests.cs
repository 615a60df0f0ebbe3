/*
 * Runs the text converters over ordinary, blank, null and non-string values, pinning the defined
 * result each one gives for input that a binding may hand it.
 */
using System.Globalization;
using SyreRa.Components.Chat;
using SyreRa.Components.Converters;
using Xunit;

namespace SyreRa.Tests.Components
{
    /// <summary>
    /// The text converters the list rows and headers rest on: casing, length cut-off, blank text.
    /// </summary>
    public class TextConvertersTests
    {
        [Theory]
        [InlineData(CasingType.UpperCase, "Change Orders", "CHANGE ORDERS")]
        [InlineData(CasingType.LowerCase, "Change Orders", "change orders")]
        [InlineData(CasingType.None, "Change Orders", "Change Orders")]
        [InlineData(CasingType.UpperCase, "istanbul", "ISTANBUL")]
        [InlineData(CasingType.UpperCase, " ", " ")]
        [InlineData(CasingType.UpperCase, null, null)]
        public void CasingFollowsTheOptionWithInvariantRules(CasingType casing, string text, string expected)
        {
            var converter = new StringToCasedStringConverter { CasingTypeOption = casing };

            Assert.Equal(expected, converter.Convert(text, typeof(string), null, new CultureInfo("tr-TR")));
        }

        /// <summary>
        /// The cutoff of 10 is inclusive: "ten chars!" has 10 characters and gives small, while
        /// "eleven char" has 11 and gives large. The 11-digit number still gives small, so it is
        /// not measured as text.
        /// </summary>
        [Theory]
        [InlineData("short", "small")]
        [InlineData("ten chars!", "small")]
        [InlineData("eleven char", "large")]
        [InlineData(null, "small")]
        [InlineData(12345678901, "small")]
        public void StringLengthPicksByCutoffInclusive(object value, string expected)
        {
            var converter = new StringLengthToCustomValueConverter { CutoffValue = 10, ValueWhenLessOrEqual = "small", ValueWhenMore = "large" };

            Assert.Equal(expected, converter.Convert(value, typeof(string), null, CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Both converters must agree: whitespace-only text, empty text, null and a non-string
        /// value all give the empty value.
        /// </summary>
        [Theory]
        [InlineData("Notes", "has")]
        [InlineData(" \t", "empty")]
        [InlineData("", "empty")]
        [InlineData(null, "empty")]
        [InlineData(42, "empty")]
        public void StringHasValueTreatsWhitespaceAsEmpty(object value, string expected)
        {
            var hasValue = new StringHasValueToCustomValueConverter { ValueWhenHasValue = "has", ValueWhenNullOrEmpty = "empty" };
            var text = new TextToCustomValueConverter { PopulatedTextValue = "has", EmptyTextValue = "empty" };

            Assert.Equal(expected, hasValue.Convert(value, typeof(string), null, CultureInfo.InvariantCulture));
            Assert.Equal(expected, text.Convert(value, typeof(string), null, CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Only a boxed true gives the true value. The string "true" gives the false value, so text
        /// is not parsed.
        /// </summary>
        [Theory]
        [InlineData(true, "visible")]
        [InlineData(false, "hidden")]
        [InlineData(null, "hidden")]
        [InlineData("true", "hidden")]
        public void ConditionShowsTrueValueOnlyForTrue(object condition, string expected)
        {
            var converter = new IfConditionTrueDisplayConverter { TrueValue = "visible", FalseValue = "hidden" };

            Assert.Equal(expected, converter.Convert(condition, typeof(string), null, CultureInfo.InvariantCulture));
        }
    }
}
