using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Autofac;
using MvvmHelpers;
using SyreRa.Core.Entities.Constants;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Interfaces.Data;
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.Core.Entities.Interfaces.Services;
using SyreRa.Core.Entities.Repository;
using SyreRa.Core.Entities.Resources;
using SyreRa.Core.Entities.Responses.Authentication;
using SyreRa.Core.Entities.Responses.Comments;
using SyreRa.Core.Initializers;
using SyreRa.UI.Entities.DisplayModels.Communications;
using SyreRa.UI.Entities.Enums;
using SyreRa.UI.Entities.Interfaces;
using SyreRa.UI.Entities.Interfaces.Auth;
using SyreRa.UI.Entities.Interfaces.Common;
using SyreRa.UI.Entities.Interfaces.DeadEnds;
using SyreRa.UI.Entities.Interfaces.Navigation;
using SyreRa.UI.Entities.Interfaces.Platform;
using SyreRa.UI.Entities.PageModels.DeadEnds;
using Xamarin.Forms;

namespace SyreRa.UI.Entities.PageModels.Base
{
    /// <summary>
    /// Base of every screen view model: busy, load and error state, the banner and the offline
    /// alert shown over the page, the offline and maintenance checks, data handed between screens,
    /// dialogs, analytics and translations. The services that only some screens need (app status,
    /// auth, stored settings, local documents) are taken from the app's container when used.
    /// </summary>
    public abstract class NavigatingViewModel : BaseViewModel, INavigatingViewModel
    {
        #region Fields

        private const string OfflineIconSource = "resource://SyreRa.UI.Resources.IconExclamationCircle.svg";
        private const string MaintenanceIconSource = "resource://SyreRa.UI.Resources.IconBarricade.svg";

        private readonly IAnalyticsService _analyticsService;
        private readonly IMessageDialogService _dialogService;
        private readonly IUserDataHelper _userDataHelper;

        private ICommand _load;
        private ICommand _retry;
        private bool _loadCompleted;
        private bool _isRefreshing;
        private bool _showErrorScreen;
        private string _errorText;
        private bool _isAppOffline;
        private bool _showOfflineNotSupportedScreen;
        private string _offlineAlertViewIconSource;
        private string _offlineAlertViewHeader;
        private string _offlineAlertViewDescription;
        private List<string> _localStorageDocuments;
        private bool _isSubscribedToDocumentChanges;
        private bool _shouldShowBanner;
        private string _bannerMessage;
        private Color _bannerBackgroundColor;
        private Color _bannerTextColor;
        private Dictionary<string, string> _bannerTintColor;
        private bool _isTapToRetryDisabled;

        #endregion

        #region Constructors

        /// <summary>
        /// Every service may be null; the members that need a missing service do nothing.
        /// </summary>
        protected NavigatingViewModel(IAnalyticsService analyticsService = null,
            IMessageDialogService dialogService = null,
            IUserDataHelper userDataHelper = null,
            INavigationHelper navigationHelper = null)
        {
            _analyticsService = analyticsService;
            _dialogService = dialogService;
            _userDataHelper = userDataHelper;
            NavigationHelper = navigationHelper;

            _errorText = string.Empty;
            _localStorageDocuments = new List<string>();
            LastRefreshTime = DateTime.MinValue;
        }

        #endregion

        #region Properties

        /// <inheritdoc />
        public bool BlockExecutingAppearingCommand { get; set; }

        /// <summary>
        /// Text of the error screen.
        /// </summary>
        public string ErrorText
        {
            get => _errorText;
            protected set => SetProperty(ref _errorText, value);
        }

        /// <inheritdoc />
        public bool IsRefreshing
        {
            get => _isRefreshing;
            set => SetProperty(ref _isRefreshing, value);
        }

        /// <summary>
        /// Runs when the page appears; every screen sets it in its constructor.
        /// </summary>
        public ICommand Load
        {
            get => _load;
            protected set => SetProperty(ref _load, value);
        }

        /// <inheritdoc />
        public bool LoadCompleted
        {
            get => _loadCompleted;
            set => SetProperty(ref _loadCompleted, value);
        }

        /// <inheritdoc />
        public INavigation Navigation { get; set; }

        /// <inheritdoc />
        public ParentPageKey ParentPage { get; set; }

        /// <summary>
        /// Run by the error screen and the update-failed banner.
        /// </summary>
        public ICommand Retry
        {
            get => _retry;
            protected set => SetProperty(ref _retry, value);
        }

        /// <inheritdoc />
        public bool IsOfflineStorageEnabled { get; set; }

        /// <inheritdoc />
        public bool ShouldContinueTimeClockTimer { get; set; }

        /// <inheritdoc />
        public bool ShowErrorScreen
        {
            get => _showErrorScreen;
            set => SetProperty(ref _showErrorScreen, value);
        }

        /// <inheritdoc />
        public bool IsAppOffline
        {
            get => _isAppOffline;
            set => SetProperty(ref _isAppOffline, value);
        }

        /// <summary>
        /// Data handed to the screen before navigation; screens that take data override it.
        /// </summary>
        public virtual object TransferredData
        {
            set { }
        }

        /// <inheritdoc />
        public bool ShowOfflineNotSupportedScreen
        {
            get => _showOfflineNotSupportedScreen;
            set => SetProperty(ref _showOfflineNotSupportedScreen, value);
        }

        /// <inheritdoc />
        public string OfflineAlertViewIconSource
        {
            get => _offlineAlertViewIconSource;
            set => SetProperty(ref _offlineAlertViewIconSource, value);
        }

        /// <inheritdoc />
        public string OfflineAlertViewHeader
        {
            get => _offlineAlertViewHeader;
            set => SetProperty(ref _offlineAlertViewHeader, value);
        }

        /// <inheritdoc />
        public string OfflineAlertViewDescription
        {
            get => _offlineAlertViewDescription;
            set => SetProperty(ref _offlineAlertViewDescription, value);
        }

        /// <summary>
        /// Ids of the local documents this screen shows. A status change of one of them reaches
        /// the screen; a screen with none has nothing to show offline.
        /// </summary>
        public List<string> LocalStorageDocuments
        {
            get => _localStorageDocuments;
            set
            {
                _localStorageDocuments = value ?? new List<string>();
                SubscribeToDocumentChanges();
            }
        }

        /// <summary>
        /// Whether the banner above the page is shown.
        /// </summary>
        public bool ShouldShowBanner
        {
            get => _shouldShowBanner;
            protected set => SetProperty(ref _shouldShowBanner, value);
        }

        /// <summary>
        /// Text of the banner.
        /// </summary>
        public string BannerMessage
        {
            get => _bannerMessage;
            protected set => SetProperty(ref _bannerMessage, value);
        }

        /// <summary>
        /// Background of the banner.
        /// </summary>
        public Color BannerBackgroundColor
        {
            get => _bannerBackgroundColor;
            protected set => SetProperty(ref _bannerBackgroundColor, value);
        }

        /// <summary>
        /// Text colour of the banner.
        /// </summary>
        public Color BannerTextColor
        {
            get => _bannerTextColor;
            protected set => SetProperty(ref _bannerTextColor, value);
        }

        /// <summary>
        /// Colour replacements for the banner icon, so it takes the banner's text colour.
        /// </summary>
        public Dictionary<string, string> BannerTintColor
        {
            get => _bannerTintColor;
            protected set => SetProperty(ref _bannerTintColor, value);
        }

        /// <summary>
        /// True when tapping the banner must not run Retry (offline and maintenance banners).
        /// </summary>
        public bool IsTapToRetryDisabled
        {
            get => _isTapToRetryDisabled;
            protected set => SetProperty(ref _isTapToRetryDisabled, value);
        }

        /// <summary>
        /// When the screen's data was last fetched (UTC); DateTime.MinValue forces the next load.
        /// </summary>
        protected DateTime LastRefreshTime { get; set; }

        /// <summary>
        /// Builds pages and moves between them.
        /// </summary>
        protected INavigationHelper NavigationHelper { get; }

        /// <summary>
        /// The signed-in user's session data, or null when nobody is signed in.
        /// </summary>
        protected UserData UserData => _userDataHelper?.GetUserData();

        /// <summary>
        /// The signed-in user's profile, or null.
        /// </summary>
        protected UserInfo UserInfo => _userDataHelper?.GetUserInfo();

        /// <summary>
        /// The contractor settings of the signed-in user, or null.
        /// </summary>
        protected ContractorUserInfo ContractorUserInfo => _userDataHelper?.GetContractorUserInfo();

        #endregion

        #region INavigatingViewModel Methods

        /// <summary>
        /// Resets the shared state, so the next load starts from scratch, then lets the screen
        /// clear its own data.
        /// </summary>
        public async Task ClearData()
        {
            LastRefreshTime = DateTime.MinValue;
            BlockExecutingAppearingCommand = false;
            LoadCompleted = false;
            IsBusy = false;
            ShowErrorScreen = false;
            ErrorText = string.Empty;
            HideBanner();

            await ClearModelData();
        }

        /// <summary>
        /// App status messages ("Online", "Offline", "LocalOnly", "RestrictedInternet",
        /// "SiteUnderMaintenance") go to HandleAppStatusChanged.
        /// </summary>
        public virtual Task ReceiveBroadcast(string message)
        {
            HandleAppStatusChanged(message);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Brings the app status up to date. Online and not under maintenance: true. Otherwise,
        /// with offline storage on and a stored session, the screen goes on from stored data under
        /// a banner: true. Otherwise the maintenance page is shown with the offline or maintenance
        /// message: false.
        /// </summary>
        public async Task<bool> PerformInitialCheckForOfflineUsageAsync(bool shouldRaiseAppStatusEvent = true)
        {
            var appStatusHelper = ResolveService<IAppStatusHelper>();
            if (appStatusHelper == null)
                return true;

            await appStatusHelper.UpdateAppStatusAsync(ResolveService<IAuthService>(), shouldRaiseAppStatusEvent);

            var isUnderMaintenance = appStatusHelper.IsSiteUnderMaintenance;
            if (!appStatusHelper.IsOffline && !isUnderMaintenance)
            {
                IsAppOffline = false;
                HideBanner();
                return true;
            }

            IsAppOffline = true;

            var persistedDataWrapper = ResolveService<IPersistedDataWrapper>();
            var isOfflineStorageEnabled = persistedDataWrapper?.GetObject("IsOfflineStorageEnabled", false) ?? false;
            if (isOfflineStorageEnabled && persistedDataWrapper.GetAuthData() != null)
            {
                HandleBannerProperties(isUnderMaintenance ? BannerType.SiteUnderMaintenance : BannerType.OfflineWithData);
                return true;
            }

            var message = GetTranslation(isUnderMaintenance ? "MaintenanceText" : "AppOffline");
            NavigationHelper?.SendDataToModel<INavigatingViewModel, IMaintenancePageViewModel>(message);
            NavigationHelper?.SetMainPage<IMaintenancePageViewModel>(Application.Current, false, null, true);

            return false;
        }

        /// <summary>
        /// Refreshes the session token. A session that cannot go on (no stored user, expired or
        /// rejected token) leads to the sign-in page. A failure along the way leads to the retry
        /// page, unless the call comes from that page, which stays open for another try.
        /// </summary>
        public async Task<bool> IsUserValidatedAsync(bool isCalledFromRetryPage = false)
        {
            var authService = ResolveService<IAuthService>();
            if (authService == null)
                return false;

            UserData user;
            try
            {
                user = await authService.RefreshToken();
            }
            catch (Exception e)
            {
                LogException(e);

                if (!isCalledFromRetryPage)
                    NavigationHelper?.SetMainPage<IRetrySignInPageViewModel>(Application.Current, false, null, true);

                return false;
            }

            if (user != null)
                return true;

            NavigationHelper?.SetMainPage<ISignInPageViewModel>(Application.Current, ClientConstants.IsEnvironmentSelectorVisible, null, true);
            return false;
        }

        /// <summary>
        /// Asks the back-end; a failed call counts as not under maintenance.
        /// </summary>
        public async Task<bool> IsSiteUnderMaintenanceMode()
        {
            var authService = ResolveService<IAuthService>();
            if (authService == null)
                return false;

            try
            {
                return await authService.IsSiteUnderMaintenanceMode();
            }
            catch (Exception e)
            {
                LogException(e);
                return false;
            }
        }

        /// <summary>
        /// Data sent by the screen of type T; screens that take data override it.
        /// </summary>
        public virtual void ReceiveData<T>(object dataToReceive) where T : class, INavigatingViewModel
        {
        }

        /// <summary>
        /// Shows the banner for the given state above the page.
        /// </summary>
        public void HandleBannerProperties(BannerType bannerType)
        {
            switch (bannerType)
            {
                case BannerType.SiteUnderMaintenance:
                    SetBanner(GetTranslation("MaintenanceText"), "OfflineAlertBackgroundColor", "#F9B333", "Color25", "#171719", true);
                    break;
                case BannerType.UpdateFailed:
                    SetBanner(GetTranslation("UpdateFail_ConnectionLost_Body"), "UpdateFailedBackgroundColor", "#8D0909", "PrimaryWhite", "#FFFFFF", false);
                    break;
                default:
                    SetBanner(GetTranslation("DeviceOffline"), "OfflineAlertBackgroundColor", "#F9B333", "Color25", "#171719", true);
                    break;
            }
        }

        /// <inheritdoc />
        public void HandleOfflineAlertViewProperties(bool isUnderMaintenance)
        {
            OfflineAlertViewIconSource = isUnderMaintenance ? MaintenanceIconSource : OfflineIconSource;
            OfflineAlertViewHeader = GetTranslation(isUnderMaintenance ? "MaintenanceTitle" : "DeviceOffline");
            OfflineAlertViewDescription = GetTranslation(isUnderMaintenance ? "MaintenanceText" : "AppOffline");
        }

        #endregion

        #region Overridable Methods

        /// <summary>
        /// Clears the screen's own data when the user signs out.
        /// </summary>
        protected virtual Task ClearModelData()
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Follows the app status: offline or maintenance shows the banner, and the offline alert
        /// when the screen has nothing stored to show; back online hides both.
        /// </summary>
        public virtual void HandleAppStatusChanged(object statusConstants)
        {
            switch (statusConstants as string)
            {
                case StatusConstants.Offline:
                case StatusConstants.LocalOnly:
                    IsAppOffline = true;
                    HandleBannerProperties(BannerType.OfflineWithData);
                    break;
                case StatusConstants.SiteUnderMaintenance:
                    IsAppOffline = true;
                    HandleBannerProperties(BannerType.SiteUnderMaintenance);
                    break;
                case StatusConstants.Online:
                case StatusConstants.RestrictedInternet:
                    IsAppOffline = false;
                    HideBanner();
                    break;
                default:
                    return;
            }

            ShowOfflineNotSupportedScreen = IsOfflineStorageEnabled && LocalStorageDocuments.IsEmpty() && IsAppOffline;
            HandleOfflineAlertViewProperties(statusConstants as string == StatusConstants.SiteUnderMaintenance);
        }

        /// <summary>
        /// Called when one of the screen's local documents changed (status is the DocumentBase):
        /// new data from the back-end hides the banner, a failed update shows the update-failed
        /// banner. Screens override it to reload.
        /// </summary>
        public virtual void HandleDocumentStatusChanged(object status)
        {
            if (!(status is DocumentBase document))
                return;

            if (document.DidRetrievalTaskFailed && document.IsLocalDataAvailable)
                HandleBannerProperties(BannerType.UpdateFailed);
            else if (document.IsNewDataAvailableFromFetchSync && !IsAppOffline)
                HideBanner();
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Looks the key up in the app's strings for the current culture; a missing key gives an
        /// empty string.
        /// </summary>
        protected static string GetTranslation(string key, bool allCaps = false, bool allLower = false)
        {
            return TranslateHelper.GetValue(CultureInfo.CurrentUICulture, key, allCaps, allLower);
        }

        /// <summary>
        /// True when the interval has passed since LastRefreshTime.
        /// </summary>
        protected bool NeedsToRefresh(TimeSpan interval)
        {
            return DateTime.UtcNow - LastRefreshTime >= interval;
        }

        /// <summary>
        /// Hides the banner.
        /// </summary>
        protected void HideBanner()
        {
            ShouldShowBanner = false;
        }

        /// <summary>
        /// Shows the error screen with the default error text and logs the exception. A screen
        /// that keeps stored data with offline storage on stays visible under the update-failed
        /// banner instead.
        /// </summary>
        protected void ErrorHappened(Exception exception)
        {
            if (exception != null)
                LogException(exception);

            ErrorText = GetTranslation("DefaultErrorMessage");

            if (IsOfflineStorageEnabled && LocalStorageDocuments.HasItems())
            {
                HandleBannerProperties(BannerType.UpdateFailed);
                return;
            }

            ShowErrorScreen = true;
        }

        /// <summary>
        /// Shows the error screen with the given text.
        /// </summary>
        protected void ShowErrorMessage(string message)
        {
            ErrorText = message;
            ShowErrorScreen = true;
        }

        /// <summary>
        /// Shows a message with one button; the default button text is OK.
        /// </summary>
        protected Task DisplayMessage(string title, string message, string confirmationButtonText = null)
        {
            return _dialogService?.ShowMessage(title, message, confirmationButtonText) ?? Task.CompletedTask;
        }

        /// <summary>
        /// Returns the option the user picked, or null without a dialog service.
        /// </summary>
        protected Task<string> DisplayActionSheet(string title, params string[] options)
        {
            return _dialogService?.DisplayActionSheet(title, options) ?? Task.FromResult<string>(null);
        }

        /// <summary>
        /// Returns true when the user confirms.
        /// </summary>
        protected Task<bool> ConfirmAsync(string title, string message, string confirmationButtonText, string cancelText)
        {
            return _dialogService?.ConfirmAsync(title, message, confirmationButtonText, cancelText) ?? Task.FromResult(false);
        }

        /// <summary>
        /// Logs an analytics event with at most one property.
        /// </summary>
        protected void LogEvent(string eventName, string key = null, string value = null)
        {
            _analyticsService?.LogEvent(eventName, key, value);
        }

        /// <summary>
        /// Logs an analytics event with its properties.
        /// </summary>
        protected void LogEvent(string eventName, Dictionary<string, string> properties)
        {
            _analyticsService?.LogEvent(eventName, properties);
        }

        /// <summary>
        /// Logs an exception to analytics.
        /// </summary>
        protected void LogException(Exception exception, Dictionary<string, string> properties = null)
        {
            _analyticsService?.LogException(exception, properties);
        }

        /// <summary>
        /// Opens the 360 photo viewer (the web page that shows the panorama) for the file.
        /// </summary>
        protected async Task NavigateTo360ViewerAsync(int projectOrContractorId, int fileOid, bool useMainPageNavigation)
        {
            var pathAndQueries = string.Format(CultureInfo.InvariantCulture,
                "shared/ShowNativeMobilePhoto.aspx?projectoid={0}&fileoid={1}", projectOrContractorId, fileOid);
            var url = ClientConstants.SyreRaBaseUri.AbsoluteUri + "mobile/" + pathAndQueries;

            if (useMainPageNavigation)
                await NavigationHelper.NavigateModalAsync<IPhotoDisplayPageViewModel>(Navigation, url, false);
            else
                await NavigationHelper.NavigateAsync<IPhotoDisplayPageViewModel>(Navigation, url);
        }

        /// <summary>
        /// Opens the attachment at the index of the list: a photo in the carousel of the list's
        /// photos, a file in the file viewer, or, on Android, whose web view shows no documents,
        /// as a download. An index outside the list does nothing.
        /// </summary>
        protected async Task HandleFileAttachmentInteractionAsync((int fileAttachmentIndex, List<FileAttachment> fileAttachmentList) attachment,
            IFileDownloadService fileDownloadService, IShareFileService shareFileService)
        {
            var (index, attachments) = attachment;
            if (attachments == null || index < 0 || index >= attachments.Count)
                return;

            var selectedAttachment = attachments[index];

            if (selectedAttachment.IsPhoto)
            {
                var photos = attachments.Where(a => a.IsPhoto).ToList();
                var carousel = new ImageCarouselDisplayModel
                {
                    Images = photos,
                    SelectedImageIndex = photos.IndexOf(selectedAttachment)
                };

                await NavigationHelper.NavigateToReadOnlyPageAsync(Navigation, carousel);
                return;
            }

            if (Device.RuntimePlatform == Device.Android)
            {
                await fileDownloadService.StartFileDownloadAsync(selectedAttachment.FileAttachmentUrl, selectedAttachment.FileAttachmentName);
                return;
            }

            var fileViewer = new FileDisplayWebViewPageViewModel(shareFileService, selectedAttachment.FileAttachmentUrl, UserData?.ValidationToken);
            await NavigationHelper.NavigateToReadOnlyPageAsync(Navigation, fileViewer);
        }

        #endregion

        #region Private Methods

        private void SetBanner(string message, string backgroundKey, string backgroundHex, string textKey, string textHex, bool isTapToRetryDisabled)
        {
            BannerMessage = message;
            BannerBackgroundColor = GetResourceColor(backgroundKey, backgroundHex);
            BannerTextColor = GetResourceColor(textKey, textHex);
            BannerTintColor = new Dictionary<string, string> { { "#000000", textHex } };
            IsTapToRetryDisabled = isTapToRetryDisabled;
            ShouldShowBanner = true;
        }

        /// <summary>
        /// The app's colour resource, or the given colour when the app or the key is missing.
        /// </summary>
        private static Color GetResourceColor(string key, string fallbackHex)
        {
            if (Application.Current?.Resources != null
                && Application.Current.Resources.TryGetValue(key, out var value)
                && value is Color color)
                return color;

            return Color.FromHex(fallbackHex);
        }

        private static T ResolveService<T>() where T : class
        {
            var container = CoreInitializer.Container;
            return container != null && container.TryResolve(out T service) ? service : null;
        }

        /// <summary>
        /// Subscribed once, when the screen first names its documents.
        /// </summary>
        private void SubscribeToDocumentChanges()
        {
            if (_isSubscribedToDocumentChanges || _localStorageDocuments.IsEmpty())
                return;

            var dataStorageServices = ResolveService<IDataStorageServices>();
            if (dataStorageServices == null)
                return;

            dataStorageServices.DocumentsChangeStatus += OnDocumentsChangeStatus;
            _isSubscribedToDocumentChanges = true;
        }

        private void OnDocumentsChangeStatus(object sender, DocumentBase document)
        {
            if (document?.DocumentId == null || !LocalStorageDocuments.Contains(document.DocumentId))
                return;

            HandleDocumentStatusChanged(document);
        }

        #endregion
    }
}
