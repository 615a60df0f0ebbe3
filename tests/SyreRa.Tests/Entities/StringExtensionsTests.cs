/*
 * Checks the string helpers: locating a one-character insertion or deletion between two texts,
 * classifying larger edits, swapping a range of text, blank checks, taking a file name from a
 * content disposition header and splitting URL query parameters.
 */
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Extensions;
using Xunit;

namespace SyreRa.Tests.Entities
{
    /// <summary>
    /// The text rules the message editor's @-mentions and the download names rest on.
    /// </summary>
    public class StringExtensionsTests
    {
        /// <summary>
        /// For an Add the position is where the character now sits in the new text, for a Remove
        /// where it sat in the old text; "abc" to "aXbc" gives Add at 1 with 'X'.
        /// </summary>
        [Theory]
        [InlineData("@jo", "@joe", StringCompareChangeType.Add, 3, 'e')]
        [InlineData("", "@", StringCompareChangeType.Add, 0, '@')]
        [InlineData("abc", "aXbc", StringCompareChangeType.Add, 1, 'X')]
        [InlineData("@joe", "@jo", StringCompareChangeType.Remove, 3, 'e')]
        [InlineData("a@b", "ab", StringCompareChangeType.Remove, 1, '@')]
        public void SingleCharacterEditIsLocated(string oldText, string newText, StringCompareChangeType change, int position, char character)
        {
            var result = oldText.GetTextChangedDetails(newText);

            Assert.Equal(change, result.StringCompareChangeType);
            Assert.Equal(position, result.StartingPosition);
            Assert.Equal(character, result.ChangedCharacter);
        }

        /// <summary>
        /// Same length with one different character is a Replace; a length change of more than one
        /// is ManyChanges, and no position is checked.
        /// </summary>
        [Theory]
        [InlineData("abc", "abc", StringCompareChangeType.NoChange)]
        [InlineData("abc", "abd", StringCompareChangeType.Replace)]
        [InlineData("abc", "abcde", StringCompareChangeType.ManyChanges)]
        [InlineData("abcde", "a", StringCompareChangeType.ManyChanges)]
        public void OtherEditsAreOnlyClassified(string oldText, string newText, StringCompareChangeType change)
        {
            Assert.Equal(change, oldText.GetTextChangedDetails(newText).StringCompareChangeType);
        }

        /// <summary>
        /// length characters from position are removed and insert goes in their place: "abcdef" at
        /// 2 with length 1 drops 'c' and gives "abXYdef"; a length past the end removes the rest,
        /// so "abc" at 1 with 5 gives "aZ".
        /// </summary>
        [Theory]
        [InlineData("abcdef", 2, "XY", 1, "abXYdef")]
        [InlineData("Hi @jo!", 3, "John ", 3, "Hi John !")]
        [InlineData("abc", 1, "Z", 5, "aZ")]
        public void ReplacedStringSwapsTheGivenRange(string text, int position, string insert, int length, string expected)
        {
            Assert.Equal(expected, text.GetReplacedString(position, insert, length));
        }

        [Theory]
        [InlineData(null, true)]
        [InlineData("", true)]
        [InlineData(" \t", true)]
        [InlineData("a", false)]
        public void BlankMeansNullEmptyOrWhitespace(string text, bool blank)
        {
            Assert.Equal(blank, text.IsBlank());
            Assert.Equal(!blank, text.IsNotBlank());
        }

        /// <summary>
        /// A quoted filename is unquoted and lower-cased; a header with no filename gives its own
        /// text with ".png" added.
        /// </summary>
        [Theory]
        [InlineData("attachment; filename=\"Plan.PDF\"", "plan.pdf")]
        [InlineData("inline", "inline.png")]
        public void FileNameComesFromTheContentDisposition(string header, string expected)
        {
            Assert.Equal(expected, header.GetFilename());
        }

        [Fact]
        public void UrlParametersKeepLaterEqualSigns()
        {
            // Only the part after '?' is read, and each pair splits at its first '=', so y keeps
            // "2=3".
            var parameters = "a/b?x=1&y=2=3".GetUrlParameters();

            Assert.Equal(2, parameters.Count);
            Assert.Equal("1", parameters["x"]);
            Assert.Equal("2=3", parameters["y"]);
        }
    }
}
