/*
 * Checks TranslateHelper: known keys give their English text, the casing flags apply, time clock
 * error codes have messages, and every key used in the app's XAML and C# sources exists in the
 * string resources, found by scanning those sources with regular expressions.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using SyreRa.Core.Entities.Constants;
using SyreRa.Core.Entities.Resources;
using Xunit;

namespace SyreRa.Tests.Entities
{
    /// <summary>
    /// The app's strings are read from the embedded Strings.Resources, whatever the culture.
    /// </summary>
    public class TranslateHelperTests
    {
        /// <summary>
        /// A French culture is passed, yet the English text is expected.
        /// </summary>
        [Theory]
        [InlineData("Projects", "Projects")]
        [InlineData("SignIn", "Sign in")]
        [InlineData("Default_Error_Title", "Something went wrong")]
        public void KeyGivesItsText(string key, string expected)
        {
            Assert.Equal(expected, TranslateHelper.GetValue(new CultureInfo("fr-FR"), key));
        }

        [Fact]
        public void CasingFollowsTheFlags()
        {
            Assert.Equal("SIGN IN", TranslateHelper.GetValue(CultureInfo.InvariantCulture, "SignIn", allCaps: true));
            Assert.Equal("sign in", TranslateHelper.GetValue(CultureInfo.InvariantCulture, "SignIn", allLower: true));
            // With both flags set, allCaps wins.
            Assert.Equal("SIGN IN", TranslateHelper.GetValue(CultureInfo.InvariantCulture, "SignIn", allCaps: true, allLower: true));
        }

        [Theory]
        [InlineData(ValidationSupport.TIMESHEETS_USER_ALREADY_CLOCKED_IN, "You are already clocked in.")]
        [InlineData(ValidationSupport.TIMESHEETS_USER_NOT_CLOCKED_IN, "You are not clocked in.")]
        public void TimeClockErrorCodesHaveAMessage(int errorCode, string expected)
        {
            // The key is "ErrorCodeTC" followed by the numeric code.
            Assert.Equal(expected, TranslateHelper.GetValue(CultureInfo.InvariantCulture, $"ErrorCodeTC{errorCode}"));
        }

        /// <summary>
        /// Every key that a XAML file's Translate extension or the code's GetTranslation("…") asks
        /// for has its text.
        /// </summary>
        [Fact]
        public void EveryKeyThePagesAndTheCodeUseHasItsText()
        {
            // Three levels up from this file's folder is the folder holding the SyreRa.* project
            // folders.
            string root = Path.GetFullPath(Path.Combine(ThisFolder(), "..", "..", ".."));
            // Files under obj or bin folders are skipped, so generated copies are not scanned.
            var files = Directory.GetDirectories(root, "SyreRa.*").SelectMany(part => Directory.GetFiles(part, "*.*", SearchOption.AllDirectories))
                .Where(f => (f.EndsWith(".xaml") || f.EndsWith(".cs")) && !Regex.IsMatch(f, @"[\\/](obj|bin)[\\/]"));
            var strings = new ResourceManager(typeof(SyreRa.Core.Entities.Resources.Strings.Resources));
            // Group 1 holds the arguments of a {prefix:Translate …} markup extension and group 2
            // the string literal passed to GetTranslation or TranslateExtension.GetValue; for
            // markup the first argument without '=' or the one named Key is taken and stripped of
            // spaces and single quotes, so "Key='SignIn', AllCaps=True" gives SignIn. A key counts
            // as missing when the invariant culture lookup returns null.
            var missing = from file in files
                          from Match call in Regex.Matches(File.ReadAllText(file), @"\{\s*\w+:Translate\s+([^}]*)\}|(?:GetTranslation|TranslateExtension\.GetValue)\(\s*""([^""]+)""")
                          let key = call.Groups[2].Success ? call.Groups[2].Value
                              : call.Groups[1].Value.Split(',').Select(a => a.Split('=')).Where(a => a.Length == 1 || a[0].Trim() == "Key").Select(a => a.Last().Trim().Trim('\'')).FirstOrDefault()
                          where key != null && strings.GetString(key, CultureInfo.InvariantCulture) == null
                          select Path.GetFileName(file) + ": " + key;

            // Distinct reports a missing key once per file even when that file uses it several
            // times.
            Assert.Empty(missing.Distinct());
        }

        /// <summary>
        /// CallerFilePath fills in this source file's path at compile time, so the scan starts from
        /// the source tree and not from the build output.
        /// </summary>
        static string ThisFolder([CallerFilePath] string file = "") => Path.GetDirectoryName(file);
    }
}
