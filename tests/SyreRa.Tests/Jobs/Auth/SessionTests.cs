/*
 * Runs session journeys against the test server: maintenance and retry, a forced update for a
 * newer breaking version, a stored session the restarted server rejects, sign-out wiping the
 * session and device registration while keeping the login email, a second user signing in after
 * sign-out, and maintenance met on the way back to sign-in. Each journey signs in, changes the
 * server's Store or relaunches, and waits for the page the app should land on.
 */
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Autofac;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using SyreRa.Android.GoogleServices;
using SyreRa.Api;
using SyreRa.Core.Entities.Interfaces.Data;
using SyreRa.Core.Initializers;
using SyreRa.Tests.Jobs.Projects;
using SyreRa.UI.Entities.Interfaces;
using SyreRa.UI.Entities.PageModels;
using SyreRa.UI.Entities.PageModels.DeadEnds;
using SyreRa.UI.Entities.PageModels.Settings;
using SyreRa.UI.Pages;
using SyreRa.UI.Pages.Auth;
using SyreRa.UI.Pages.DeadEnds;
using SyreRa.UI.Pages.Settings;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;
using static SyreRa.Tests.Jobs.Auth.Poll;

namespace SyreRa.Tests.Jobs.Auth
{
    [Collection("Jobs")]
    public class SessionTests
    {
        /// <summary>
        /// Runs once without and once with a stored session, so retry is checked from both launch
        /// paths.
        /// </summary>
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public async Task RetryKeepsTheMaintenancePageUntilMaintenanceIsLifted(bool signedIn)
        {
            // Without offline storage a stored session can't go on from stored data.
            using var run = new AppRun(data => data["releaseToggles"][0]["IsEnabled"] = false);
            Store store = run.Server.Services.GetRequiredService<Store>();
            if (signedIn)
                await run.SignInAsync<MainTabPage>("dana@harborline.example", "build-it");
            // Maintenance is switched on in the server store before the relaunch, so the app meets
            // it on start.
            store.SetValue("maintenance", true);
            run.Relaunch();
            var page = await run.WaitForPageAsync<MaintenancePage>();
            var model = Vm<MaintenancePageViewModel>(page);
            Assert.Equal(T("MaintenanceText"), model.Message);

            // A retry while maintenance still holds leads to a new MaintenancePage, told apart
            // from the first by reference.
            await AppRun.TapWhenEnabledAsync(model.Retry);
            await Until(() => run.CurrentPage is MaintenancePage again && again != page, "the maintenance page again");

            // With maintenance lifted, retry leads to the tabs when a session is stored and to
            // sign-in otherwise.
            store.SetValue("maintenance", false);
            await AppRun.TapWhenEnabledAsync(model.Retry);
            if (signedIn)
                await run.WaitForPageAsync<MainTabPage>();
            else
                await run.WaitForPageAsync<SignInPage>();
        }

        [Fact]
        public async Task ANewerBreakingVersionSendsTheStoredUserToTheForcedUpdate()
        {
            using var run = new AppRun();
            await run.SignInAsync<MainTabPage>("dana@harborline.example", "build-it");
            // A version record marked BreaksPrevious with VersionCode 2 is added after sign-in, so
            // only the relaunch sees it.
            run.Server.Services.GetRequiredService<Store>().Items("versions")
                .Add(new JObject { ["AppTypeId"] = 1, ["OSTypeId"] = 2, ["VersionCode"] = 2, ["BreaksPrevious"] = true });

            run.Relaunch();
            var page = await run.WaitForPageAsync<ForceAppUpdatePage>();
            // The two upgrade labels are found by their ids and read in order.
            Assert.Equal(new[] { "Update required", "A new version of the app is available. Please update to keep using it." }, new[] { "upgradeTextDisplay1", "upgradeTextDisplay2" }.Select(id => ((Label)run.Find(id)).Text));
            // Opened links are cleared so only the store link from this tap is checked.
            Launcher.Opened.Clear();
            Vm<ForceAppUpdatePageViewModel>(page).OpenStore.Execute(null);

            // The store command opens a Google Play address.
            Assert.Contains(Launcher.Opened, uri => uri.Host == "play.google.com");
        }

        [Fact]
        public async Task AStoredSessionTheRestartedServerNoLongerHoldsLeadsToSignInAndSigningInAgainListsTheProjects()
        {
            using var run = new AppRun();
            await run.SignInAsync<MainTabPage>("dana@harborline.example", "build-it");

            // The restarted server no longer knows the stored session, so the app lands on sign-in
            // instead of the tabs.
            run.RelaunchWithARestartedServer();

            var projects = await ProjectTabTests.SignInToProjectsAsync(run, "dana@harborline.example", "build-it");
            // Signing in again gives the listing with its Active and Prospect groups.
            Assert.Equal("Active: Cedar St Kitchen, Park Residence | Prospect: Hillside ADU", ProjectTabTests.Listed(projects));
        }

        [Fact]
        public async Task SignOutUnregistersTheDeviceWipesTheSessionAndKeepsTheEmail()
        {
            using var run = new AppRun();
            await run.WaitForPageAsync<SignInPage>();
            // The push token arrives before sign-in, so the device is registered for the user only
            // once signing in completes.
            new FcmListenerService().OnNewToken("push-token-9");
            var tabs = (MainTabPage)await run.SignInAsync<MainTabPage>("dana@harborline.example", "build-it");
            var persisted = CoreInitializer.Container.Resolve<IPersistedDataWrapper>();
            // A stored filter value shows whether sign-out resets persisted settings.
            persisted.PersistValue("ProjectGroupFilter", 2);
            Store store = run.Server.Services.GetRequiredService<Store>();
            // Registration is asynchronous, so the store is polled for user 1's device.
            await Until(() => store.Where("devices", d => (int)d["UserId"] == 1).Any(), "device registered");

            // The tabs are built asynchronously; the last one is the settings tab, selected once
            // every tab name has its page.
            await Until(() => tabs.Children.Count > 0 && tabs.Children.Count == tabs.Model.TabPageNames.Count, "tabs");
            tabs.CurrentPage = tabs.Children.Last();
            var settings = await run.WaitForPageAsync<AppSettingsPage>();
            await AppRun.TapWhenEnabledAsync(Vm<AppSettingsPageViewModel>(settings).SignOut);

            var signIn = await run.WaitForPageAsync<SignInPage>();
            // Sign-out removes the device record, clears the auth data and resets the filter to
            // its default of 0, but keeps the login email for the next sign-in.
            Assert.Empty(store.Where("devices", d => (int)d["UserId"] == 1));
            Assert.Null(persisted.GetAuthData());
            Assert.Equal(0, persisted.GetValueOrDefault("ProjectGroupFilter", 0));
            Assert.Equal("dana@harborline.example", persisted.GetValueOrDefault("LoginEmail", string.Empty));
            // The AppDBHolder folder under local app data must be gone or empty, so no offline
            // data outlives the session.
            string localStore = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), "AppDBHolder");
            Assert.False(Directory.Exists(localStore) && Directory.EnumerateFileSystemEntries(localStore).Any());
            // A relaunch after sign-out stays on sign-in.
            run.Relaunch();
            await run.WaitForPageAsync<SignInPage>();
        }

        [Fact]
        public async Task AfterSignOutAnotherUserSignsInWithoutARestart()
        {
            using var run = new AppRun();
            await run.SignInAsync<MainTabPage>("dana@harborline.example", "build-it");
            await AppRun.TapWhenEnabledAsync((await SettingsAsync(run)).SignOut);

            await run.SignInAsync<MainTabPage>("sam@harborline.example", "field-day");
            // The stored auth data now belongs to the second user, id 2, with no relaunch in
            // between.
            Assert.Equal(2, CoreInitializer.Container.Resolve<IPersistedDataWrapper>().GetAuthData().UserId);
        }

        /// <summary>
        /// This test gives no push token, so both sign-outs run with no token on the device.
        /// </summary>
        [Fact]
        public async Task ASecondSignOutOnADeviceWithoutAPushTokenReachesSignIn()
        {
            using var run = new AppRun();
            await run.SignInAsync<MainTabPage>("sam@harborline.example", "field-day");
            await AppRun.TapWhenEnabledAsync((await SettingsAsync(run)).SignOut);
            await run.SignInAsync<MainTabPage>("sam@harborline.example", "field-day");

            // The second sign-out still ends on sign-in with no auth data left.
            await AppRun.TapWhenEnabledAsync((await SettingsAsync(run)).SignOut);
            await run.WaitForPageAsync<SignInPage>();
            Assert.Null(CoreInitializer.Container.Resolve<IPersistedDataWrapper>().GetAuthData());
        }

        [Fact]
        public async Task TheSignInPageUnderMaintenanceShowsTheMaintenancePage()
        {
            using var run = new AppRun();
            await run.SignInAsync<MainTabPage>("dana@harborline.example", "build-it");
            var settings = await SettingsAsync(run);
            // Maintenance is switched on only after the settings page is open, so sign-out meets
            // it on the way to sign-in.
            run.Server.Services.GetRequiredService<Store>().SetValue("maintenance", true);

            await AppRun.TapWhenEnabledAsync(settings.SignOut);
            var page = await run.WaitForPageAsync<MaintenancePage>();
            Assert.Equal(T("MaintenanceText"), Vm<MaintenancePageViewModel>(page).Message);
        }

        /// <summary>
        /// Opens the settings tab of the main tabs on screen.
        /// </summary>
        private static async Task<AppSettingsPageViewModel> SettingsAsync(AppRun run)
        {
            // Waits until every tab name has its page before choosing the last tab, which holds
            // the settings.
            var tabs = await run.WaitForPageAsync<MainTabPage>();
            await Until(() => tabs.Children.Count > 0 && tabs.Children.Count == tabs.Model.TabPageNames.Count, "tabs");
            tabs.CurrentPage = tabs.Children.Last();
            return Vm<AppSettingsPageViewModel>(await run.WaitForPageAsync<AppSettingsPage>());
        }
    }
}
