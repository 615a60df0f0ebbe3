/*
 * Checks the settings page model after sign-in, with each test editing the seeded server data
 * through the AppRun callback before launch. The first theory shows that two users get different
 * titles, display names and contacts visibility. It also checks that branding comes from the
 * contractor record and that the three link commands open their pages through the Launcher. Other
 * tests cover an empty help centre value, which produces an alert, and the community setting,
 * which chooses between an in-app page and the browser.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Newtonsoft.Json.Linq;
using SyreRa.UI.Entities.PageModels.Settings;
using SyreRa.UI.Pages.DeadEnds;
using Xamarin.Essentials;
using Xunit;

namespace SyreRa.Tests.Jobs.Settings
{
    [Collection("Jobs")]
    public class AppSettingsTests
    {
        [Theory]
        [InlineData("dana@harborline.example", "build-it", "More", "Dana Reyes", true)]
        [InlineData("sam@harborline.example", "field-day", "Settings", "Sam Okafor", false)]
        public async Task SettingsShowTheUserTheBrandingAndTheLinks(string email, string password, string title, string name, bool contacts)
        {
            // The icon address is set only so that BrandingImageSource can be compared with it as
            // a string.
            using var run = new AppRun(data => data["contractors"][0]["Branding"]["ContractorAppIconUrl"] = "http://127.0.0.1:1/icon.png");
            var vm = (AppSettingsPageViewModel)(await OpenSettings.AsAsync(run, email, password)).BindingContext;

            Assert.Equal(title, vm.PageTitle);
            Assert.Equal(name, vm.UserDisplayName);
            Assert.Equal(contacts, vm.IsContactsVisible);
            Assert.Equal("Harbor Line Builders", vm.CurrentWorkSpaceDisplayModel.PrimaryText);
            Assert.Equal("http://127.0.0.1:1/icon.png", vm.CurrentWorkSpaceDisplayModel.BrandingImageSource);
            Assert.True(vm.IsAddToHomeScreenVisible);

            vm.NavigateToHelpCenter.Execute(null);
            // Only the help link is polled for. The other two commands are asserted right after
            // they run, so TakeLast(3) expects them in call order after the help link.
            await OpenSettings.UntilAsync(() => Launcher.Opened.LastOrDefault()?.ToString() == "http://127.0.0.1:5080/help");
            vm.NavigateToPrivacyPolicy.Execute(null);
            vm.NavigateToTermsOfUse.Execute(null);

            Assert.Equal(new[] { "http://127.0.0.1:5080/help", "http://global.example/privacy-policy/", "http://global.example/terms-of-use/" },
                Launcher.Opened.TakeLast(3).Select(u => u.ToString()));
        }

        [Fact]
        public async Task AHelpCentreAddressThatIsNoAddressShowsTheErrorMessage()
        {
            using var run = new AppRun(data => data["contractors"][0]["ZenDeskUrl"] = "");
            var vm = (AppSettingsPageViewModel)(await OpenSettings.AsAsync(run, "dana@harborline.example", "build-it")).BindingContext;
            var dialogs = (UserDialogs)UserDialogs.Instance;
            // The dialog record is reached through the static UserDialogs.Instance, so counting
            // the alerts already shown lets the assertion look only at the alert this command
            // adds.
            int shown = dialogs.Shown.Count;

            vm.NavigateToHelpCenter.Execute(null);

            await OpenSettings.UntilAsync(() => dialogs.Shown.Count > shown);
            Assert.Equal("Something went wrong: An unexpected error occurred. Please try again.", dialogs.Shown.Skip(shown).Single());
            Assert.Equal("OK", dialogs.AlertButtons.Last());
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public async Task CommunityOpensInTheAppOrInTheBrowserAsTheServerSays(bool inApp)
        {
            // Replaces the whole community settings object, so access is always granted and only
            // ShouldOpenInWebView differs between the two cases.
            using var run = new AppRun(data => data["contractors"][0]["CommunitySettings"] = new JObject
            {
                ["UserHasAccessToCommunity"] = true, ["CommunityUrl"] = "community/home", ["ShouldOpenInWebView"] = inApp
            });
            var vm = (AppSettingsPageViewModel)(await OpenSettings.AsAsync(run, "dana@harborline.example", "build-it")).BindingContext;
            Assert.True(vm.IsCommunityVisible);
            int opened = Launcher.Opened.Count;

            vm.NavigateToCommunityPage.Execute(null);

            // In-app mode must reach the community web view page. Browser mode must add exactly
            // one Launcher entry, and its address differs from the configured community path.
            if (inApp)
                await run.WaitForPageAsync<CommunityWebViewPage>();
            else
                Assert.Equal("https://community.example/sso", Launcher.Opened.Skip(opened).Single().ToString());
        }
    }
}
