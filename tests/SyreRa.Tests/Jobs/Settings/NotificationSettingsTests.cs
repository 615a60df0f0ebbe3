/*
 * Exercises notification settings. Each test waits for the sign-in page, gives the push listener a
 * device token, signs in and opens the notification page through OpenAsync. The first test changes
 * the pause switch, project group and trigger types, then checks that the shown values survive
 * both a settings reset and a relaunch. The theory checks how taps on the types page combine.
 */
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Microsoft.Extensions.DependencyInjection;
using SyreRa.Android.GoogleServices;
using SyreRa.Api;
using SyreRa.UI.Entities.PageModels.Settings;
using SyreRa.UI.Pages.Auth;
using SyreRa.UI.Pages.Settings;
using Xunit;

namespace SyreRa.Tests.Jobs.Settings
{
    [Collection("Jobs")]
    public class NotificationSettingsTests
    {
        [Fact]
        public async Task PauseProjectGroupAndTypesAreSavedAndReadBackAfterAResetAndARestart()
        {
            using var run = new AppRun();
            await run.WaitForPageAsync<SignInPage>();
            // The token must exist before the notification page opens, because OpenAsync waits for
            // HasDeviceToken. Each test passes its own token value.
            new FcmListenerService().OnNewToken("push-token-3");
            var vm = await OpenAsync(run, await OpenSettings.AsAsync(run, "dana@harborline.example", "build-it"));
            // A fresh user starts active, with All for both the project group and the trigger
            // types.
            Assert.Equal((true, "All", "All"), (vm.AreNotificationsActive, vm.SelectedProjectGroupName, vm.SelectedNotificationTriggerTypeNames));

            vm.ToggleAreNotificationsActive.Execute(false);
            vm.NavigateToProjectSettingsPage.Execute(null);
            var projects = await run.PageAsync<ProjectSettingsPage, ProjectSettingsPageViewModel>();
            Assert.Equal(new[] { "None", "All", "Residential", "Remodels" }, projects.ProjectGroups.Select(g => g.Description));
            // Choosing a group returns to the notification page, which is awaited before the types
            // page is opened from the same view model.
            projects.UpdateGroup.Execute(projects.ProjectGroups.Single(g => g.Description == "Remodels"));
            await run.WaitForPageAsync<NotificationSettingsPage>();
            vm.NavigateToTypeSettingsPage.Execute(null);
            var types = await run.PageAsync<TypesSettingsPage, TypesSettingsPageViewModel>();
            types.ToggleType.Execute(types.NotificationTriggerTypes.Single(t => t.Description == "Assigned only"));
            types.ToggleType.Execute(types.NotificationTriggerTypes.Single(t => t.Description == "At mentions only"));
            types.UpdateTypes.Execute(null);
            await run.WaitForPageAsync<NotificationSettingsPage>();
            // Chosen types are shown joined by a comma with no space.
            var shown = (false, "Remodels", "Assigned only,At mentions only");
            Assert.Equal(shown, (vm.AreNotificationsActive, vm.SelectedProjectGroupName, vm.SelectedNotificationTriggerTypeNames));

            vm.ResetNotificationSettings.Execute(null);
            await OpenSettings.UntilAsync(() => ((UserDialogs)UserDialogs.Instance).Shown.LastOrDefault() == "Success: Notification settings reset");
            // The values are unchanged after the reset's success alert, so the reset leaves the
            // pause state, group and types shown on this page as they were.
            Assert.Equal(shown, (vm.AreNotificationsActive, vm.SelectedProjectGroupName, vm.SelectedNotificationTriggerTypeNames));

            run.Relaunch();
            // No sign-in is repeated after the relaunch; the settings page is reached from the
            // tabs by the stored user.
            vm = await OpenAsync(run, await OpenSettings.TabAsync(run));
            Assert.Equal(shown, (vm.AreNotificationsActive, vm.SelectedProjectGroupName, vm.SelectedNotificationTriggerTypeNames));
        }

        /// <summary>
        /// Traced: Assigned only then All leaves All; None then Where responded leaves Where
        /// responded; tapping All alone turns the default All off, and the empty choice saves as
        /// None.
        /// </summary>
        [Theory]
        [InlineData(new[] { "Assigned only", "All" }, "All")]
        [InlineData(new[] { "None", "Where responded" }, "Where responded")]
        [InlineData(new[] { "All" }, "None")]
        public async Task AllAndNoneStandAloneAndNoChoiceSavesNone(string[] taps, string saved)
        {
            using var run = new AppRun();
            await run.WaitForPageAsync<SignInPage>();
            new FcmListenerService().OnNewToken("push-token-4");
            var vm = await OpenAsync(run, await OpenSettings.AsAsync(run, "sam@harborline.example", "field-day"));
            vm.NavigateToTypeSettingsPage.Execute(null);
            var types = await run.PageAsync<TypesSettingsPage, TypesSettingsPageViewModel>();

            foreach (string tap in taps)
                types.ToggleType.Execute(types.NotificationTriggerTypes.Single(t => t.Description == tap));
            types.UpdateTypes.Execute(null);

            await run.WaitForPageAsync<NotificationSettingsPage>();
            Assert.Equal(saved, vm.SelectedNotificationTriggerTypeNames);
        }

        private static async Task<NotificationSettingsPageViewModel> OpenAsync(AppRun run, AppSettingsPage settings)
        {
            ((AppSettingsPageViewModel)settings.BindingContext).NavigateToNotificationSettings.Execute(null);
            var vm = await run.PageAsync<NotificationSettingsPage, NotificationSettingsPageViewModel>();
            // Waits for both the token flag and the loaded type names, because asserting before
            // either is set would read default values.
            await OpenSettings.UntilAsync(() => vm.HasDeviceToken && vm.SelectedNotificationTriggerTypeNames != null);
            return vm;
        }
    }
}
