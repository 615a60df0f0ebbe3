/*
 * Drives the settings / "More" screen: it loads branding settings and the signed-in user's info,
 * then derives display text and visibility flags for the profile, workspace card, contacts,
 * performance, community and add-to-home-screen entries. It also exposes commands that navigate to
 * other view models or hand fixed or fetched addresses to the device. TransferredData should be
 * set before Load runs, because the list it stores decides the page title and the Contacts and
 * Performance flags. LoadDataAsync fetches branding again only when none is held or the data is
 * stale, fetches community settings only when stale, and stamps LastRefreshTime only on success.
 * ClearModelData resets this state so the next load starts from nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using SyreRa.Core.Entities.Constants;
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.Core.Entities.Interfaces.Services;
using SyreRa.Core.Entities.Responses.Settings;
using SyreRa.Core.Entities.Responses.SettingsNotification;
using SyreRa.UI.Entities.Commands;
using SyreRa.UI.Entities.DisplayModels.Defaults;
using SyreRa.UI.Entities.Interfaces;
using SyreRa.UI.Entities.Interfaces.Common;
using SyreRa.UI.Entities.Interfaces.DeadEnds;
using SyreRa.UI.Entities.Interfaces.MainTabs.CeoDashboard;
using SyreRa.UI.Entities.Interfaces.MainTabs.Contacts;
using SyreRa.UI.Entities.Interfaces.Navigation;
using SyreRa.UI.Entities.Interfaces.Platform;
using SyreRa.UI.Entities.Interfaces.Settings;
using SyreRa.UI.Entities.PageModels.Auth;

namespace SyreRa.UI.Entities.PageModels.Settings
{
    /// <summary>
    /// UserInfo, UserData, ContractorUserInfo, IsBusy, LastRefreshTime, Navigation and the logging
    /// and translation helpers used below are not declared here, so they come from the base class
    /// chain.
    /// </summary>
    public class AppSettingsPageViewModel : BaseAuthViewModel, IAppSettingsPageViewModel, INavigatingViewModel
    {
        #region Fields

        private readonly IAuthService _authService;
        private readonly IDevice _device;
        private readonly ILauncherShortcut _launcher;
        private readonly ISettingsService _settingsService;
        private readonly IVersionHelper _versionHelper;
        /// <summary>
        /// Null until a fetch succeeds; LoadDataAsync and AddToHomeScreenAsync both read null as
        /// "not loaded".
        /// </summary>
        private BrandingSettingsResult _brandingSettings;
        private bool _isAddToHomeScreenVisible;
        private string _userDisplayName;
        private string _userImagePlaceHolderText;
        private string _userImageUrl;
        private string _appVersion;
        private bool _isCommunityVisible;
        /// <summary>
        /// Written only by SetCommunityUIElementAsync; NavigateToCommunityPageAsync treats null as
        /// "community unavailable".
        /// </summary>
        private CommunitySettings _communitySettings;
        private string _userEmail;
        private bool _isSwitchWorkSpaceDisplayVisible;
        private bool _isCurrentWorkSpaceDisplayVisible;
        private WorkSpaceUserDisplayModel _workSpaceDisplayModel;
        private string _pageTitle;
        private bool _isContactsVisible;
        private bool _isPerformanceVisible;
        /// <summary>
        /// Never null: it starts empty, and the type pattern in TransferredData rejects null before
        /// the field can be reassigned.
        /// </summary>
        private List<string> _moreItems;

        #endregion

        #region Constructors

        public AppSettingsPageViewModel(IAuthService authService,
            IDevice device,
            ILauncherShortcut launcher,
            ISettingsService settingsService,
            IAnalyticsService analytics,
            IMessageDialogService dialog,
            IUserDataHelper userDataHelper,
            IVersionHelper versionHelper,
            INavigationHelper navigationHelper) : base(analytics, dialog, userDataHelper, navigationHelper)
        {
            _authService = authService;
            _device = device;
            _launcher = launcher;
            _settingsService = settingsService;
            _versionHelper = versionHelper;
            _moreItems = new List<string>();

            AddToHomeScreen = BaseCommand.FromTask(o => AddToHomeScreenAsync());

            // Load and Retry run the same handler; an unassigned argument means false, and an
            // assigned non-bool argument makes the cast throw InvalidCastException.
            Load = BaseCommand.FromTask(o => LoadDataAsync(o.IsAssigned() && (bool)o));
            Retry = BaseCommand.FromTask(o => LoadDataAsync(o.IsAssigned() && (bool)o));

            NavigateToSupportPage = BaseCommand.FromTask(o => NavigateToSupportPageAsync());

            NavigateToCommunityPage = BaseCommand.FromTask(o => NavigateToCommunityPageAsync());

            NavigateToPrivacyPolicy = BaseCommand.FromTask(o => NavigateToPrivacyPolicyAsync());

            NavigateToTermsOfUse = BaseCommand.FromTask(o => NavigateToTermsOfUseAsync());

            NavigateToHelpCenter = BaseCommand.FromTask(e => NavigateToHelpCenterAsync());

            NavigateToNotificationSettings = BaseCommand.FromTask(o => NavigateToNotificationSettingsAsync());

            // Delegates to the inherited sign-out routine, passing the auth service this instance
            // holds.
            SignOut = BaseCommand.FromTask(o => SignOutAsync(_authService));

            NavigateToSwitchWorkSpace = BaseCommand.FromTask(() => NavigateToSwitchWorkSpaceAsync());

            NavigateToContactsPage = BaseCommand.FromTask(() => NavigateToContactsPageAsync());

            NavigateToPerformancePage = BaseCommand.FromTask(() => NavigateToPerformancePageAsync());
        }

        #endregion

        #region Properties

        public ICommand NavigateToHelpCenter { get; }

        public ICommand NavigateToCommunityPage { get; }

        public ICommand NavigateToSupportPage { get; }
        
        public ICommand NavigateToContactsPage { get; }

        public ICommand NavigateToPerformancePage { get; }

        public ICommand AddToHomeScreen { get; }

        public bool IsCommunityVisible
        {
            get => _isCommunityVisible;
            set
            {
                _isCommunityVisible = value;
                OnPropertyChanged(nameof(IsCommunityVisible));
            }
        }
        
        public bool IsContactsVisible
        {
            get => _isContactsVisible;
            set
            {
                _isContactsVisible = value;
                OnPropertyChanged(nameof(IsContactsVisible));
            }
        }

        public bool IsPerformanceVisible
        {
            get => _isPerformanceVisible;
            set
            {
                _isPerformanceVisible = value;
                OnPropertyChanged(nameof(IsPerformanceVisible));
            }
        }

        public string UserEmail
        {
            get => _userEmail;
            set
            {
                _userEmail = value;
                OnPropertyChanged(nameof(UserEmail));
            }
        }

        public bool IsSwitchWorkSpaceDisplayVisible
        {
            get => _isSwitchWorkSpaceDisplayVisible;
            set
            {
                _isSwitchWorkSpaceDisplayVisible = value;
                OnPropertyChanged(nameof(IsSwitchWorkSpaceDisplayVisible));
            }
        }

        public ICommand NavigateToSwitchWorkSpace { get; }

        public bool IsCurrentWorkSpaceDisplayVisible
        {
            get => _isCurrentWorkSpaceDisplayVisible;
            set
            {
                _isCurrentWorkSpaceDisplayVisible = value;
                OnPropertyChanged(nameof(IsCurrentWorkSpaceDisplayVisible));
            }
        }

        public WorkSpaceUserDisplayModel CurrentWorkSpaceDisplayModel
        {
            get => _workSpaceDisplayModel;
            set
            {
                _workSpaceDisplayModel = value;
                OnPropertyChanged(nameof(CurrentWorkSpaceDisplayModel));
            }
        }

        public bool IsAddToHomeScreenVisible
        {
            get => _isAddToHomeScreenVisible;
            private set
            {
                _isAddToHomeScreenVisible = value;
                OnPropertyChanged(nameof(IsAddToHomeScreenVisible));
            }
        }

        public ICommand NavigateToPrivacyPolicy { get; }

        public ICommand NavigateToTermsOfUse { get; }

        public ICommand SignOut { get; }

        public string UserDisplayName
        {
            get => _userDisplayName;
            private set
            {
                _userDisplayName = value;
                OnPropertyChanged(nameof(UserDisplayName));
            }
        }

        public string UserImagePlaceholderText
        {
            get => _userImagePlaceHolderText;
            private set
            {
                _userImagePlaceHolderText = value;
                OnPropertyChanged(nameof(UserImagePlaceholderText));
            }
        }

        public string PageTitle
        {
            get => _pageTitle;
            set
            {
                _pageTitle = value;
                OnPropertyChanged(nameof(PageTitle));
            }
        }

        public string UserImageUrl
        {
            get => _userImageUrl;
            set
            {
                _userImageUrl = value;
                OnPropertyChanged(nameof(UserImageUrl));
            }
        }

        public string AppVersion
        {
            get => _appVersion;
            private set
            {
                _appVersion = value;
                OnPropertyChanged(nameof(AppVersion));
            }
        }

        /// <summary>
        /// Reads UserInfo.CoConUserType, not UserData.CurrentUserType as most checks below do, and
        /// falls back to None when UserInfo is null.
        /// </summary>
        public UserType UserType => UserInfo?.CoConUserType ?? UserType.None;

        public ICommand NavigateToNotificationSettings { get; }

        /// <summary>
        /// Values other than a List&lt;string&gt;, including null, are ignored. A non-empty list
        /// such as ["ContactsPage"] sets the title to the "More" translation, and an empty list
        /// sets it to "Settings".
        /// </summary>
        public override object TransferredData
        {
            set
            {
                if (!(value is List<string> transferedData))
                {
                    return;
                }

                // Keeps the caller's list by reference, so the Clear in ClearModelData empties
                // that same list object.
                _moreItems = transferedData;
                PageTitle = GetTranslation(_moreItems?.Any() ?? false ? "More" : "Settings");
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Nulling _brandingSettings forces LoadDataAsync to fetch branding again. UserEmail
        /// becomes an empty string rather than null. The Clear mutates the list passed in through
        /// TransferredData.
        /// </summary>
        protected override Task ClearModelData()
        {
            _brandingSettings = null;
            IsAddToHomeScreenVisible = false;
            IsCommunityVisible = false;
            UserDisplayName = null;
            UserImagePlaceholderText = null;
            UserImageUrl = null;
            UserEmail = string.Empty;
            AppVersion = null;
            _communitySettings = null;
            _moreItems.Clear();
            IsContactsVisible = false;
            IsPerformanceVisible = false;
            IsSwitchWorkSpaceDisplayVisible = false;
            CurrentWorkSpaceDisplayModel = null;

            return Task.CompletedTask;
        }

        /// <summary>
        /// Takes the first character of each name, or a space when that name is blank, then
        /// upper-cases both. For example "ada" and "lovelace" give "AL", and "ada" with a blank
        /// last name gives "A " with a trailing space.
        /// </summary>
        private static string GetPlaceHolderText(string firstName, string lastName)
        {
            var firstChar = firstName.IsBlank() ? ' ' : firstName[0];
            var lastChar = lastName.IsBlank() ? ' ' : lastName[0];

            return $"{firstChar}{lastChar}".ToUpperInvariant();
        }

        /// <summary>
        /// String concatenation treats null as empty, so two null names give " ".
        /// </summary>
        private static string GetUserDisplayName(string firstName, string lastName) => firstName + " " + lastName;

        /// <summary>
        /// Does nothing until branding has loaded. Shortcut creation runs on a thread-pool task,
        /// and nothing here runs after the await.
        /// </summary>
        private async Task AddToHomeScreenAsync()
        {
            if (_brandingSettings.IsNull())
            {
                return;
            }

            LogEvent("LaunchBrowser", _brandingSettings.ContractorDeepLinkingPageUrl);
            await Task.Run(()
                    => _launcher.AddShortcut(_brandingSettings.ContractorAppIconUrl, _brandingSettings.ContractorDisplayName,
                        _brandingSettings.ContractorDeepLinkingPageUrl))
                .ConfigureAwait(false);
        }

        private async Task LoadDataAsync(bool forceRefreshOfSettings = false)
        {
            // Evaluated once, before any fetch, so the branding and community decisions below
            // share the same answer.
            var needsToRefresh = NeedsToRefresh(TimeSpan.FromSeconds(ClientConstants.NeedsToRefreshTimeInSeconds));

            try
            {
                if (_brandingSettings.IsNull() || needsToRefresh)
                {
                    // Busy and completion flags change only when a fetch happens; a load served
                    // from cached branding leaves LoadCompleted as it was.
                    LoadCompleted = false;
                    IsBusy = true;
                    _brandingSettings = (await _settingsService.GetBranding());
                }

                // Returning here skips the LastRefreshTime stamp, so the next load tries again,
                // and the finally block still clears IsBusy.
                if (_brandingSettings.IsNull() || UserInfo.IsNull())
                {
                    ShowErrorMessage("Please check your connection or try again later.");
                    return;
                }

                var firstName = UserInfo.FirstName;
                var lastName = UserInfo.LastName;

                // The workspace card shows for contractors and for anyone with several accounts;
                // the switcher needs several accounts.
                IsCurrentWorkSpaceDisplayVisible = UserData.CurrentUserType == UserType.Contractor || UserData.DoesUserHaveMultipleAccounts;

                IsSwitchWorkSpaceDisplayVisible = UserData.DoesUserHaveMultipleAccounts;

                // Contacts and Performance need both a contractor user and the matching key in the
                // list from TransferredData, so with an empty list both stay hidden.
                IsContactsVisible = UserData.CurrentUserType == UserType.Contractor && _moreItems.Contains("ContactsPage");

                IsPerformanceVisible = UserData.CurrentUserType == UserType.Contractor && _moreItems.Contains("CeoDashboardPage");

                // Shown only for single-account users with branding who are neither client-portal
                // nor trade-partner-portal users, judged by the UserType property above.
                IsAddToHomeScreenVisible = !UserData.DoesUserHaveMultipleAccounts && _brandingSettings.HasBranding
                                                                                  && UserType != UserType.ClientPortalUser
                                                                                  && UserType != UserType.TradePartnerPortalUser;

                UserDisplayName = GetUserDisplayName(firstName, lastName);
                UserImageUrl = UserInfo.PhotoName;
                UserEmail = UserInfo.Email;
                // A non-blank AvatarText from the server takes precedence over initials built from
                // the names.
                UserImagePlaceholderText = UserInfo.AvatarText.IsBlank() ? GetPlaceHolderText(firstName, lastName) : UserInfo.AvatarText;
                AppVersion = $"{GetTranslation("AppVersion")} {_versionHelper.AppVersion}";

                if (IsCurrentWorkSpaceDisplayVisible)
                {
                    // Runs after the null checks above, so BuildCurrentWorkSpaceDisplay can read
                    // _brandingSettings safely.
                    BuildCurrentWorkSpaceDisplay();
                }

                // Community settings are fetched only on a stale load, even when branding was just
                // fetched because none was held.
                if (needsToRefresh)
                {
                    await SetCommunityUIElementAsync();
                }

                // Stamped only after a successful pass; SetLastRefreshTime lets callers set this
                // value directly.
                LastRefreshTime = DateTime.UtcNow;

                ShowErrorScreen = false;
                LoadCompleted = true;
            }
            catch (Exception ex)
            {
                // Any failure, including one from the branding fetch, goes to the inherited error
                // handler; LoadCompleted stays false if it was cleared above.
                ErrorHappened(ex);
            }
            finally
            {
                IsBusy = false;
            }
        }

        private async Task NavigateToSwitchWorkSpaceAsync()
        {
        }

        private async Task NavigateToContactsPageAsync()
        {
            await NavigationHelper.NavigateAsync<IContactsPageViewModel>(Navigation);
        }

        private async Task NavigateToPerformancePageAsync()
        {
            await NavigationHelper.NavigateAsync<ICeoDashboardPageViewModel>(Navigation);
        }

        /// <summary>
        /// Failures are logged and the entry is hidden instead of being passed up. A null result
        /// also ends up here, because reading its property throws. _communitySettings can then stay
        /// null, which NavigateToCommunityPageAsync checks for.
        /// </summary>
        private async Task SetCommunityUIElementAsync()
        {
            try
            {
                _communitySettings = await _settingsService.GetCommunitySettings();
                IsCommunityVisible = _communitySettings.UserHasAccessToCommunity;
            }
            catch (Exception ex)
            {
                LogException(ex);
                IsCommunityVisible = false;
            }
        }

        /// <summary>
        /// The secondary line reads "TeamMember" for contractors and the user's display name for
        /// other user types.
        /// </summary>
        private void BuildCurrentWorkSpaceDisplay()
        {
            CurrentWorkSpaceDisplayModel = new WorkSpaceUserDisplayModel
            {
                PrimaryText = GetCurrentWorkSpaceName(),
                SecondaryText = UserData.CurrentUserType == UserType.Contractor ? GetTranslation("TeamMember") : UserInfo.DisplayName,
                BrandingImageSource = GetBrandingImageSource(_brandingSettings.ContractorAppIconUrl),
                IconImageSource = GetWorkSpaceUserIconImageSource()
            };
        }

        /// <summary>
        /// Portal users get an empty source, so no branding image is shown for them; everyone else
        /// gets the URL passed in.
        /// </summary>
        private string GetBrandingImageSource(string brandingUrl)
        {
            if (UserData.CurrentUserType == UserType.ClientPortalUser || UserData.CurrentUserType == UserType.TradePartnerPortalUser)
                return string.Empty;

            return brandingUrl;
        }

        /// <summary>
        /// Client-portal users get the user icon and trade-partner-portal users the tools icon;
        /// every other type, including contractors and None, gets the home icon.
        /// </summary>
        private string GetWorkSpaceUserIconImageSource()
        {
            if (UserData.CurrentUserType == UserType.ClientPortalUser)
            {
                return "resource://SyreRa.UI.Resources.icon-user.svg";
            }
            else if (UserData.CurrentUserType == UserType.TradePartnerPortalUser)
            {
                return "resource://SyreRa.UI.Resources.icon-tools.svg";
            }

            return "resource://SyreRa.UI.Resources.icon-home.svg";
        }

        /// <summary>
        /// Can return null when ContractorUserInfo is null. Any type other than Contractor or
        /// ClientPortalUser, including None, gets the trade-partner label.
        /// </summary>
        private string GetCurrentWorkSpaceName()
        {
            if (UserData.CurrentUserType == UserType.Contractor)
            {
                return ContractorUserInfo?.ContractorName;
            }
            else if (UserData.CurrentUserType == UserType.ClientPortalUser)
            {
                return GetTranslation("ClientPortal");
            }

            return GetTranslation("TradePartnerPortal");
        }

        private async Task NavigateToSupportPageAsync()
        {
            await NavigationHelper.NavigateAsync<ISupportPageViewModel>(Navigation);
        }

        private async Task NavigateToCommunityPageAsync()
        {
            // Ignored while a load is running or when no community URL has been loaded.
            if (IsBusy || _communitySettings == null || _communitySettings.CommunityUrl.IsBlank())
                return;

            if (_communitySettings.ShouldOpenInWebView)
            {
                // The webview route passes the fetched CommunityUrl to the target page; the other
                // branch hands a fixed address to the device.
                await NavigationHelper.NavigateAsync<ICommunityWebViewPageViewModel>(Navigation, _communitySettings.CommunityUrl);
            }
            else
            {
                _device.OpenUri(new Uri("https://community.example/sso"));
            }
        }

        /// <summary>
        /// A synchronous call wrapped as a Task so it fits BaseCommand.FromTask.
        /// </summary>
        private async Task NavigateToPrivacyPolicyAsync()
        {
            _device.OpenUri(new Uri("http://global.example/privacy-policy/"));
            await Task.CompletedTask;
        }

        private async Task NavigateToTermsOfUseAsync()
        {
            _device.OpenUri(new Uri("http://global.example/terms-of-use/"));
            await Task.CompletedTask;
        }

        private async Task NavigateToNotificationSettingsAsync()
        {
            await NavigationHelper.NavigateAsync<INotificationSettingsPageViewModel>(Navigation);
        }

        /// <summary>
        /// The URL is fetched on every tap. A failed fetch, a null value or a malformed string all
        /// throw (the Uri constructor rejects null and bad formats), and each case ends in the
        /// default error dialog.
        /// </summary>
        private async Task NavigateToHelpCenterAsync()
        {
            try
            {
                var url = await _settingsService.GetZenDeskUrl();

                _device.OpenUri(new Uri(url));
            }
            catch (Exception ex)
            {
                LogException(ex);
                await DisplayMessage(GetTranslation("Default_Error_Title"), GetTranslation("Default_Error_Body"), null);
            }
        }


        public void SetLastRefreshTime(DateTime dateTime)
        {
            LastRefreshTime = dateTime;
        }
        
        /// <summary>
        /// The explicit interface member forwards to the inherited IsBusy, so navigation code reads
        /// and sets the same busy flag that guards the commands above.
        /// </summary>
        bool INavigatingViewModel.IsBusy { get => IsBusy; set => IsBusy = value; }

        #endregion
    }
}
