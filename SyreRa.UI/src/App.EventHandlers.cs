/*
 * Handles app-wide events and messages for the App class and runs the startup sequence.
 * Worker-type changes switch the session for onboarded users only. Language changes save the
 * language to the profile when online, clear the tag and project caches, then send refresh or
 * reload messages. Back navigation is turned into a pop of the main navigation stack. Message
 * subscriptions route login results and explore selections to DeviceHelper, MainNavigationPage and
 * the recent-search helper. LoadApplicationAsync loads secrets and the Syncfusion license before
 * building the container and showing the post-login page.
 */
using Autofac;
using SyreRa.Components.Constants;
using SyreRa.Components.Controls;
using SyreRa.Components.Enums;
using SyreRa.Components.Message;
using SyreRa.Components.Navigator;
using SyreRa.Components.Web;
using SyreRa.Core.Entities.Constants;
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.Core.Entities.Interfaces.Services;
using SyreRa.Core.Entities.Messaging;
using SyreRa.Core.Entities.NetworkComms.Payloads;
using SyreRa.Core.Entities.Responses.Authentication;
using SyreRa.Core.Entities.Responses.Explore;
using SyreRa.Core.Entities.Responses.Messaging;
using SyreRa.Core.Initializers;
using SyreRa.UI.ContentViews;
using SyreRa.UI.Entities.Constants;
using SyreRa.UI.Entities.DisplayModels.Explore;
using SyreRa.UI.Initializers;
using SyreRa.UI.Resources.Services;
using SyreRa.UI.Services;
using SyreRa.UI.ViewModels;
using SyreRa.UI.WebViewRelated;
using Plugin.Geolocator.Abstractions;
using Syncfusion.Licensing;
using Xamarin.Essentials;
using Xamarin.Forms;
using Task = System.Threading.Tasks.Task;
using SyreRa.UI.MessageRelated;

namespace SyreRa.UI
{
    public partial class App
    {
        private async void OnWorkerTypeChanged(object sender, UserCompanyJobRoleTypesUpdatedEventArgs e)
        {
            // Users who have not finished onboarding keep their current session when the role type
            // changes.
            if (!MainNavigationPage.HasOnboardedUser)
            {
                return;
            }

            await DeviceHelper.SafeSwitchIfErrorSwitchingThenInitLogin();
        }

        private void OnLanguageChanged(object sender, LanguageChangedEventArgs e)
        {
            // User data is read before the background work starts; a null value later means
            // neither refresh nor reload messages are sent to a user who is not onboarded.
            var userData = _userDataHelper.GetUserData();
            Task.Run(async () =>
            {
                // The language is saved to the profile only when online, but the caches below are
                // cleared either way.
                if (DeviceHelper.IsOnline())
                {
                    await _userSettingsService.SaveUserProfileLanguage(e.AppLanguage);
                }
                
                // Cached tags and projects are dropped on every language change, before any
                // refresh message is sent.
                await _tagsCache.DeleteAllAsync();
                await _projectsCache.DeleteAllAsync();

                if (MainNavigationPage.HasOnboardedUser)
                {
                    _messagingService.SendMessageAsync(StringConstants.SyncTags, null);
                    _messagingService.SendMessageAsync(StringConstants.RefreshProjects, null);
                    _messagingService.SendMessageAsync(StringConstants.RefreshExplore, null); 
                }
                else if(userData != null)
                {
                    // Handled by the LoginSucceededReloadPage subscription below, which reloads
                    // the current page.
                    _messagingService.SendMessageAsync(StringConstants.LoginSucceededReloadPage, null);
                }
            });
        }

        //The code below is needed when we want the default xamarin behaviour for navigating to the previous page after pressing
        //On the Navigation bar back arrow, this check is here due to breaking changes with ShellContent where we can stop the back and
        //do custom navigation
        private void OnNavigatingBack(object sender, NavigationRequestedEventArgs e)
        {
            if (e.IsStopped)
            {
                return;
            }

            // The Shell request is cancelled and the page is popped from MainNavigationPage's
            // stack instead, unless the request was already stopped.
            e.Cancel();
            MainNavigationPage.Navigation.PopAsync();
        }

        private async void OnNavStopped(object sender, NavigationRequestedEventArgs e)
        {
            var userData = _userDataHelper.GetUserData();

            // A user with no stored data who leaves the flyout is sent to the base path with the
            // flyout disabled.
            if (NavigatedAwayFromFlyout() && userData == null)
            {
                await BasePage.DisableFlyoutAndGoToRelativePath(NavigationConstants.BasePath);
            }
        }

        private async void InitExploreMessageSubscriptions()
        {
            _messagingService.SubscribeAsync(StringConstants.SelectedExploreDM, _ =>
            {
                var message = MessagingHelper.GetCommonMessageData(_);
                // Payloads that are not ExploreDataDisplayPayload are ignored.
                if (message is ExploreDataDisplayPayload exploreDM)
                {
                    MainNavigationPage.SetSelectedExploreDM(exploreDM.TagTypeId, exploreDM.TagName, 
                        exploreDM.ProjectId, exploreDM.ProjectType);
                }
            });

            _messagingService.SubscribeAsync(StringConstants.RecentItemSubmitted, _ =>
            {
                Tag tagResponse = MessagingHelper.GetCommonMessageData(_) as Tag;
                if (tagResponse != null)
                {
                    // Only Tag payloads become recent activity entries.
                    _recentSearchesHelper.AddRecentSearch(new RecentActivityDisplayModel(tagResponse));
                }
			});
        }

        private void SubscribeToMessagesAsync()
        {
            // Both login messages go through DeviceHelper's safe switch: this one reinitializes
            // login at once, the next reloads the current page.
            _messagingService.SubscribeAsync(
                StringConstants.LoginSucceeded,
                async t => { await DeviceHelper.SafeSwitchIfErrorSwitchingThenInitLoginImmediate(); }
            );

            _messagingService.SubscribeAsync(
                StringConstants.LoginSucceededReloadPage,
                async t => { await DeviceHelper.SafeSwitchIfErrorSwitchingThenReloadCurrent(); }
            );

            _messagingService.SubscribeAsync(
                StringConstants.FinishedGeoLocatingUser,
                _ =>
                {
                    var common = MessagingHelper.GetCommonMessageData(_);
                    var location = common as Position;

                    return Task.CompletedTask;
                });

            InitExploreMessageSubscriptions();
        }

        private void OnLoggedOut(object sender, System.EventArgs e)
        {
        }

        private void OnFlyoutClosed(object sender, NavigationEventArgs e)
        {
            // Nothing is published when the new state equals the visibility value read from the
            // master page's back button behavior, or when no user is logged in.
            if (e.CurrentState == Shell.GetBackButtonBehavior((BindableObject)App.Current.MainPage.MasterDetailView.Master)
                .GetValue(Shell.VisibilityProperty) as string)
                return;
            if (!MainNavigationPage.IsLoggedIn())
                return;
            // The selection toggle is published unless the state is the path already being
            // navigated to; an empty NavigatingToPath always publishes.
            if (string.IsNullOrEmpty(NavigatingToPath) || NavigatingToPath != e.CurrentState)
            {
                BasePage.PublishToggleSelect(e.CurrentState);
            }
        }


        private async Task SyncfusionInitCheckAsync()
        {
            var licenseKey = _appSettingsService.GetSetting(SecretConstants.SyncfusionLicense);
            var jsonVersion = _appSettingsService.GetSetting(SecretConstants.SyncfusionJsonVersion);

            // Both the license key and the JSON version must be present to register. If the
            // version is Version.NoInternet, secrets are fetched again with the true flag. If
            // either value is missing, they are fetched without it. After either fetch the check
            // runs again.
            if (licenseKey.HasValue() && jsonVersion.HasValue())
            {
                if (jsonVersion != Version.NoInternet)
                {
                    SyncfusionLicenseProvider.RegisterLicense(licenseKey);
                    return;
                }

                _appSettings.LoadingJsonSecrets();
                await _appSettings.GetJsonSecrets(true);
                SyncfusionInitCheckAsync();
            }
            else
            {
                _appSettings.LoadingJsonSecrets();
                await _appSettings.GetJsonSecrets();
                SyncfusionInitCheckAsync();
            }
        }

        private async Task LoadApplicationAsync()
        {
            // Secrets and the Syncfusion license are handled before platform dependencies and the
            // container build; the flags and local components come after the build.
            CoreInitializer.LoadStartUpDependanciesFromApplication();
            
            _appSettings.LoadingJsonSecrets();
            await _appSettings.GetJsonSecrets();
            await SyncfusionInitCheckAsync();
            DependancyServiceHelper.RegisterPlatformDependancies();
            InitializerHelper.ContainerBuild();

            _initializing = false;
            _localSetupDone = true;

            AccessibilityTagsConstants.SetUpLocalizedTags();

            //Container Build must come before anything else,first ready LocalSetup and atlast DataSetup
            SetupLocalDependentComponents();

            // The shell is bound to the navigation model before the post-login page is shown.
            MainNavigationPage.Shell.BindingContext = MainNavigationPage.Model;

            MainNavigationPage.NavigateToPostLogin();
        }

        public bool NavigatedAwayFromFlyout() => BasePage.NavigatedAwayFromFlyout();
    }
}
