/*
 * Tests the offline, maintenance, error and session checks that a screen's view model inherits,
 * using a TestScreenViewModel and test helpers for app status, auth and persisted data registered
 * in the static container. Each test sets a flag on a helper, then calls one check or broadcasts a
 * message. It asserts the screen flags, the localized texts, and which pages
 * RecordingNavigationHelper was asked to open with what data.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using Autofac;
using SyreRa.Core.Entities.Constants;
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Interfaces.Data;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.Core.Entities.Interfaces.Services;
using SyreRa.Core.Entities.Resources;
using SyreRa.Core.Entities.Responses.Authentication;
using SyreRa.Core.Entities.Shared;
using SyreRa.Core.Initializers;
using SyreRa.UI.Entities.Interfaces.Auth;
using SyreRa.UI.Entities.Interfaces.DeadEnds;
using Xunit;

namespace SyreRa.Tests.UIEntities
{
    /// <summary>
    /// The offline, maintenance and error paths every screen shares.
    /// </summary>
    [Collection("UIEntities")]
    public class NavigatingViewModelTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test starts with fresh helpers and
        /// flags.
        /// </summary>
        readonly TestAppStatusHelper _appStatus = new TestAppStatusHelper();
        readonly TestAuthService _auth = new TestAuthService();
        readonly TestPersistedData _persistedData = new TestPersistedData();
        readonly RecordingNavigationHelper _navigation = new RecordingNavigationHelper();
        readonly TestScreenViewModel _screen;

        public NavigatingViewModelTests()
        {
            var builder = new ContainerBuilder();
            builder.RegisterInstance(_appStatus).As<IAppStatusHelper>();
            builder.RegisterInstance(_auth).As<IAuthService>();
            builder.RegisterInstance(_persistedData).As<IPersistedDataWrapper>();
            // The container is static, which is why this class shares a collection with the other
            // tests that replace it; tests in one collection run one at a time.
            CoreInitializer.Container = builder.Build();
            // Only sets the configuration if none is set yet, so a value set by earlier tests is
            // kept.
            ClientConstants.BuildConfiguration ??= new MSBuildConfiguration { Configuration = BuildConfigurations.Debug, Platform = BuildPlatforms.Android };

            _screen = new TestScreenViewModel(_navigation);
        }

        public void Dispose()
        {
            // Clears the static container so the next test can't resolve this test's helpers.
            CoreInitializer.Container = null;
        }

        /// <summary>
        /// Reads the resource for the current UI culture, so the text assertions hold whatever
        /// culture the tests run under.
        /// </summary>
        static string Text(string key) => TranslateHelper.GetValue(CultureInfo.CurrentUICulture, key);

        [Fact]
        public void ErrorShowsTheErrorScreen()
        {
            _screen.Fail(new InvalidOperationException());

            Assert.True(_screen.ShowErrorScreen);
            Assert.NotEmpty(_screen.ErrorText);
            // With offline storage off and nothing stored, an error falls back to the default
            // error message on a full error screen.
            Assert.Equal(Text("DefaultErrorMessage"), _screen.ErrorText);
        }

        [Fact]
        public void ErrorKeepsStoredDataUnderTheUpdateFailedBanner()
        {
            _screen.IsOfflineStorageEnabled = true;
            // Offline storage enabled together with a stored document turns the same error into a
            // banner over the kept data, with retry allowed.
            _screen.LocalStorageDocuments = new List<string> { "ProjectList" };

            _screen.Fail(new InvalidOperationException());

            Assert.False(_screen.ShowErrorScreen);
            Assert.True(_screen.ShouldShowBanner);
            Assert.False(_screen.IsTapToRetryDisabled);
            Assert.Equal(Text("UpdateFail_ConnectionLost_Body"), _screen.BannerMessage);
        }

        [Fact]
        public async Task GoingOfflineWithNothingStoredShowsTheOfflineAlertUntilOnline()
        {
            // Storage enabled but no stored documents: going offline leaves nothing to show, so
            // the offline alert covers the screen and retry is disabled.
            _screen.IsOfflineStorageEnabled = true;

            await _screen.ReceiveBroadcast("Offline");

            Assert.True(_screen.IsAppOffline);
            Assert.True(_screen.ShouldShowBanner);
            Assert.True(_screen.IsTapToRetryDisabled);
            Assert.True(_screen.ShowOfflineNotSupportedScreen);

            await _screen.ReceiveBroadcast("Online");

            Assert.False(_screen.IsAppOffline);
            Assert.False(_screen.ShouldShowBanner);
            Assert.False(_screen.ShowOfflineNotSupportedScreen);
        }

        [Fact]
        public async Task MaintenanceShowsTheMaintenanceTexts()
        {
            await _screen.ReceiveBroadcast("SiteUnderMaintenance");

            Assert.True(_screen.IsAppOffline);
            // Maintenance marks the app offline and swaps in the maintenance title and message.
            Assert.Equal(Text("MaintenanceText"), _screen.BannerMessage);
            Assert.Equal(Text("MaintenanceTitle"), _screen.OfflineAlertViewHeader);
        }

        [Fact]
        public async Task OnlineCheckLetsTheScreenGoOn()
        {
            Assert.True(await _screen.PerformInitialCheckForOfflineUsageAsync(false));
            Assert.Empty(_navigation.MainPages);
        }

        [Fact]
        public async Task OfflineWithoutStoredSessionOpensTheMaintenancePage()
        {
            // Offline with no persisted offline flag or session, the check refuses to go on and
            // opens the maintenance page.
            _appStatus.IsOffline = true;

            Assert.False(await _screen.PerformInitialCheckForOfflineUsageAsync(false));
            Assert.Equal(new[] { typeof(IMaintenancePageViewModel) }, _navigation.MainPages);
            // SentData pairs the target view model type with the data passed to it, here the
            // offline text.
            Assert.Equal((typeof(IMaintenancePageViewModel), (object)Text("AppOffline")), Assert.Single(_navigation.SentData));
        }

        [Fact]
        public async Task MaintenanceOpensTheMaintenancePageWithItsMessage()
        {
            _appStatus.IsSiteUnderMaintenance = true;

            Assert.False(await _screen.PerformInitialCheckForOfflineUsageAsync(false));
            Assert.Equal((object)Text("MaintenanceText"), Assert.Single(_navigation.SentData).Data);
        }

        [Fact]
        public async Task OfflineWithStoredSessionGoesOnUnderTheBanner()
        {
            _appStatus.IsOffline = true;
            // Both the persisted flag and stored AuthData are needed before an offline start may
            // go on under the banner.
            _persistedData.PersistObject("IsOfflineStorageEnabled", true);
            _persistedData.AuthData = new UserData(null) { UserId = 7 };

            Assert.True(await _screen.PerformInitialCheckForOfflineUsageAsync(false));
            Assert.True(_screen.ShouldShowBanner);
            Assert.Empty(_navigation.MainPages);
        }

        [Fact]
        public async Task ValidSessionNeedsNoPage()
        {
            // A refresh that returns a user counts as a valid session.
            _auth.RefreshedUser = new UserData(null) { UserId = 7 };

            Assert.True(await _screen.IsUserValidatedAsync());
            Assert.Empty(_navigation.MainPages);
        }

        [Fact]
        public async Task EndedSessionOpensSignIn()
        {
            // With no refreshed user the session has ended, and sign-in opens.
            Assert.False(await _screen.IsUserValidatedAsync());
            Assert.Equal(new[] { typeof(ISignInPageViewModel) }, _navigation.MainPages);
        }

        [Fact]
        public async Task FailedValidationOpensRetryUnlessAlreadyThere()
        {
            _auth.RefreshFailure = new InvalidOperationException();

            // When called from the retry page, a failed refresh opens nothing, so that page
            // doesn't open itself again.
            Assert.False(await _screen.IsUserValidatedAsync(isCalledFromRetryPage: true));
            Assert.Empty(_navigation.MainPages);

            Assert.False(await _screen.IsUserValidatedAsync());
            Assert.Equal(new[] { typeof(IRetrySignInPageViewModel) }, _navigation.MainPages);
        }

        [Fact]
        public async Task ClearedScreenLoadsAgain()
        {
            _screen.MarkRefreshed();
            // Just refreshed, the screen is not stale within five minutes.
            Assert.False(_screen.IsStale(TimeSpan.FromMinutes(5)));

            // ClearData resets the refresh time, making the screen stale again, and calls the
            // clear hook once.
            await _screen.ClearData();

            Assert.True(_screen.IsStale(TimeSpan.FromMinutes(5)));
            Assert.Equal(1, _screen.ClearCount);
        }
    }
}
