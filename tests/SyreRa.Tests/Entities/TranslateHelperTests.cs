using System.Globalization;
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
        [Theory]
        [InlineData("Projects", "Projects")]
        [InlineData("SignIn", "Sign in")]
        [InlineData("Default_Error_Title", "Default error title")]
        public void KeyGivesItsText(string key, string expected)
        {
            Assert.Equal(expected, TranslateHelper.GetValue(new CultureInfo("fr-FR"), key));
        }

        [Fact]
        public void CasingFollowsTheFlags()
        {
            Assert.Equal("SIGN IN", TranslateHelper.GetValue(CultureInfo.InvariantCulture, "SignIn", allCaps: true));
            Assert.Equal("sign in", TranslateHelper.GetValue(CultureInfo.InvariantCulture, "SignIn", allLower: true));
            Assert.Equal("SIGN IN", TranslateHelper.GetValue(CultureInfo.InvariantCulture, "SignIn", allCaps: true, allLower: true));
        }

        [Theory]
        [InlineData(ValidationSupport.TIMESHEETS_USER_ALREADY_CLOCKED_IN, "You are already clocked in.")]
        [InlineData(ValidationSupport.TIMESHEETS_USER_NOT_CLOCKED_IN, "You are not clocked in.")]
        public void TimeClockErrorCodesHaveAMessage(int errorCode, string expected)
        {
            Assert.Equal(expected, TranslateHelper.GetValue(CultureInfo.InvariantCulture, $"ErrorCodeTC{errorCode}"));
        }
    }
}
