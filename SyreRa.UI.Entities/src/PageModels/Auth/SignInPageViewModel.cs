/*
 * Runs the sign-in screen: the constructor wires each command to a private handler, and the view
 * drives the flow through them. LoadAsync resets the form from persisted data, then sends the app
 * to the maintenance page when it is offline or the site is in maintenance, and otherwise may
 * force an update. SignInAsync validates the input, authenticates, checks offline usage, saves the
 * email, updates user data and registers the push device before replacing the main page. The
 * environment selector builds its list from the EnvironmentConfigurations enum and stores the
 * chosen name under the "EnvironmentConfig" key, which LoadAsync reads back for its label.
 * ReceiveData can clear the shared _checkForForceAppUpdate flag that LoadAsync consults.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using SyreRa.Components.DisplayModels;
using SyreRa.Core.Entities.Constants;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Interfaces;
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.UI.Entities.Commands;
using SyreRa.UI.Entities.Extensions;
using SyreRa.UI.Entities.Interfaces.Auth;
using SyreRa.UI.Entities.Interfaces.Common;
using SyreRa.UI.Entities.Interfaces.DeadEnds;
using SyreRa.UI.Entities.Interfaces.Platform;
using SyreRa.UI.Entities.PageModels.Base;
using SyreRa.Core.Entities.Interfaces.Repositories.Projects;
using SyreRa.Core.Entities.Responses;
using Xamarin.Forms;
using System.Collections.Generic;
using SyreRa.Core.Entities.Enums;
using SyreRa.UI.Entities.Interfaces.Navigation;

namespace SyreRa.UI.Entities.PageModels.Auth
{
    using Core.Entities.Interfaces.Data;
    using Core.Entities.Interfaces.Repositories;
    using Core.Entities.Interfaces.Http;
    using Core.Entities.Interfaces.Services;
    using DisplayModels.Defaults;

    /// <summary>
    /// Holds the sign-in and password-reset form state in one view model; ShowResetScreen decides
    /// which of the two the view shows.
    /// </summary>
    public class SignInPageViewModel : BaseAuthViewModel, ISignInPageViewModel
    {
        #region Private

        private readonly IAuthService _authService;
        private readonly IConnectivity _connectivity;
        private string _emailAddress;
        private readonly IFeatureHelper _featureHelper;
        private bool _isSigningIn;
        private string _password;
        private readonly IPermissionsHelper _permissionsHelper;
        private readonly IPersistedDataWrapper _persistedDataWrapper;
        private bool _showPassword;
        private bool _showResetScreen;
        private readonly IVersionHelper _versionHelper;
        private readonly IDevice _device;
        /// <summary>
        /// Set only between opening the environment selector and handling a selection, so the
        /// handler can unsubscribe itself from this instance.
        /// </summary>
        private DefaultFilterPageDisplayModel _environmentFilterPageModel;
        private readonly INavigationHelper _navigationHelper;
        private readonly IHttpHelper _httpHelper;
        private readonly IProjectServiceRepository _projectService;
        private string _selectedEnvironmentLabel;
        /// <summary>
        /// Starts true, so every load runs the forced-update check until ReceiveData clears it.
        /// </summary>
        private bool _checkForForceAppUpdate = true;

        #endregion

        #region Constructor
        public SignInPageViewModel(IAnalyticsService analyticsService,
            IMessageDialogService dialogService,
            IUserDataHelper userDataHelper,
            IAuthService authService,
            IConnectivity connectivity,
            IFeatureHelper featureHelper,
            IPermissionsHelper permissionsHelper,
            IPersistedDataWrapper persistedDataWrapper,
            IVersionHelper versionHelper, IDevice device, INavigationHelper navigationHelper, IHttpHelper httpHelper, IProjectServiceRepository projectService) : base(analyticsService,
            dialogService,
            userDataHelper, navigationHelper)
        {
            _authService = authService;
            _connectivity = connectivity;
            _featureHelper = featureHelper;
            _permissionsHelper = permissionsHelper;
            _persistedDataWrapper = persistedDataWrapper;
            _versionHelper = versionHelper;
            _navigationHelper = navigationHelper;
            _device = device;
            _httpHelper = httpHelper;
            _projectService = projectService;

            // The commands wrap private async methods; exceptions in Load, ResetPassword and
            // SignIn are caught inside those methods.
            Load = BaseCommand.FromTask(async o => await LoadAsync());
            ResetPassword = BaseCommand.FromTask(async o => await ResetPasswordAsync());
            SignIn = BaseCommand.FromTask(async o => await SignInAsync());
            // Both toggle commands flip a flag through its private setter, which raises the change
            // notification for the view.
            TogglePassword = BaseCommand.FromAction(o => ShowPassword = !ShowPassword);
            SwitchScreenContext = BaseCommand.FromAction(o => ShowResetScreen = !ShowResetScreen);
            NavigateToEnvSelectPage = BaseCommand.FromTask(async o => await NavigateToEnvironmentFilterPageAsync());
        }
        #endregion

        public ICommand NavigateToEnvSelectPage { get; }
        /// <summary>
        /// Read straight from ClientConstants on each access rather than stored in the view model.
        /// </summary>
        public bool IsEnvironmentSelectorVisible => ClientConstants.IsEnvironmentSelectorVisible;

        /// <summary>
        /// Data passed in through this property is discarded.
        /// </summary>
        public override object TransferredData
        {
            set
            {

            }
        }

        #region Public

        #region Properties

        public string EmailAddress
        {
            get => _emailAddress;
            set
            {
                _emailAddress = value;
                OnPropertyChanged(nameof(EmailAddress));
            }
        }

        public string SelectedEnvironmentLabel
        {
            get => _selectedEnvironmentLabel;
            set
            {
                _selectedEnvironmentLabel = value;
                OnPropertyChanged(nameof(SelectedEnvironmentLabel));
            }
        }

        public bool IsSigningIn
        {
            get => _isSigningIn;
            set
            {
                _isSigningIn = value;
                OnPropertyChanged(nameof(IsSigningIn));
            }
        }

        public string Password
        {
            get => _password;
            set
            {
                _password = value;
                OnPropertyChanged(nameof(Password));
            }
        }

        public ICommand ResetPassword { get; }

        public bool ShowPassword
        {
            get => _showPassword;
            private set
            {
                _showPassword = value;
                OnPropertyChanged(nameof(ShowPassword));
            }
        }

        public bool ShowResetScreen
        {
            get => _showResetScreen;
            private set
            {
                _showResetScreen = value;
                OnPropertyChanged(nameof(ShowResetScreen));
            }
        }

        public ICommand SignIn { get; }

        public ICommand SwitchScreenContext { get; }

        public ICommand TogglePassword { get; }

        /// <summary>
        /// Rebuilt from the enum each time the selector opens, so selections made on an earlier
        /// list do not carry over.
        /// </summary>
        public List<SelectableItemDisplayModel> EnvironmentFilterTypes { get; set; }

        #endregion

        #region Methods

        private void SetEnvironmentFilterItems()
        {
            // Produces one item per enum value, with TypeId set to the numeric value and
            // Description set to the value's name.
            EnvironmentFilterTypes = System.Enum
                .GetValues(typeof(EnvironmentConfigurations))
                .Cast<EnvironmentConfigurations>()
                .Select(c => new SelectableItemDisplayModel
                {
                    TypeId = (int)c,
                    Description = c.ToString()
                })
                .ToList();
        }

        private async Task NavigateToEnvironmentFilterPageAsync()
        {
            SetEnvironmentFilterItems();
            // The stored key is the enum name written by PersistEnvironmentConfig, so comparing it
            // with Description marks the item for the current environment; an empty key leaves
            // every item unselected.
            if (!string.IsNullOrEmpty(GetEnvironmentConfigKey()))
            {
                foreach (var item in EnvironmentFilterTypes)
                {
                    if (item.Description == GetEnvironmentConfigKey())
                    {
                        item.IsSelected = true;
                    }
                }
            }

            // The filter page gets the same list instance, so the IsSelected flags set above
            // appear on it.
            _environmentFilterPageModel = new DefaultFilterPageDisplayModel
            {
                SelectableItems = EnvironmentFilterTypes,
                PageTitle = GetTranslation("EnvironmentSelectorText")
            };
            // Subscribed before navigating so the selection made on the filter page reaches this
            // view model.
            _environmentFilterPageModel.FilterItemSelected += EnvironmentFilterPageModel_FilterItemSelected;

            await _navigationHelper.NavigateToReadOnlyPageAsync<DefaultFilterPageDisplayModel>(Navigation, _environmentFilterPageModel);
        }
        
        private void EnvironmentFilterPageModel_FilterItemSelected(object sender, SelectableItemDisplayModel e)
        {
            // Description holds an enum name from SetEnvironmentFilterItems, so Enum.Parse turns
            // it back into the value.
            var selectedEnvironmentConfig = (EnvironmentConfigurations)System.Enum.Parse(typeof(EnvironmentConfigurations), e.Description);
            // ClientConstants is changed first, then the HTTP client URL is updated, then the name
            // is persisted for later loads.
            ClientConstants.ModifyEnvironment(selectedEnvironmentConfig);
            _httpHelper.ModifyClientUrl();
            PersistEnvironmentConfig(selectedEnvironmentConfig);

            // Unsubscribing and clearing the field releases the display model once a selection has
            // been handled.
            _environmentFilterPageModel.FilterItemSelected -= EnvironmentFilterPageModel_FilterItemSelected;
            _environmentFilterPageModel = null;
            // Sets the base class's LastRefreshTime to DateTime.MinValue after the environment
            // changes.
            LastRefreshTime = DateTime.MinValue;
        }

        private string GetEnvironmentConfigKey()
        {
            // Returns an empty string when no environment has been stored; callers treat empty as
            // no selection.
            return _persistedDataWrapper.GetObject("EnvironmentConfig", string.Empty);
        }

        private void PersistEnvironmentConfig(EnvironmentConfigurations config)
        {
            _persistedDataWrapper.PersistObject("EnvironmentConfig", Enum.GetName(typeof(EnvironmentConfigurations), config));
        }

        /// <summary>
        /// Clears the credentials and password visibility but leaves the environment choice and the
        /// persisted login email alone.
        /// </summary>
        protected override Task ClearModelData()
        {
            EmailAddress = string.Empty;
            Password = string.Empty;
            ShowPassword = false;

            return Task.CompletedTask;
        }

        /// <summary>
        /// Picks the message by connectivity, showing a connection failure when offline and a retry
        /// prompt otherwise, then calls SignOut on the auth service in every case.
        /// </summary>
        private async Task HandleLoginException()
        {
            if (!_connectivity.IsConnected)
            {
                await DisplayMessage(GetTranslation("Default_Error_Title"), GetTranslation("ConnectionFailure"));
            }
            else
            {
                await DisplayMessage(GetTranslation("Default_Error_Title"), GetTranslation("PleaseTryAgain"));
            }

            await _authService.SignOut(false);
        }

        private bool IsEmailAddressValid()
        {
            return EmailAddress.IsPopulated() &&
                   System.Text.RegularExpressions.Regex.IsMatch(EmailAddress.Trim(),
                       @"\A(?:[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?)\Z",
                       System.Text.RegularExpressions.RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// Checks run in order: offline, then maintenance, then forced update; each of the first
        /// two returns early, and any exception is logged and swallowed so the sign-in page stays
        /// shown.
        /// </summary>
        private async Task LoadAsync()
        {
            try
            {
                LoadCompleted = true;

                HideBanner();
                ShowOfflineNotSupportedScreen = false;

                _device.ClearCookies();
                ResetUI();

                // Display the selected environment
                if (!string.IsNullOrEmpty(GetEnvironmentConfigKey()))
                {
                    // Joins the translated prefix and the stored environment name with a single
                    // space.
                    SelectedEnvironmentLabel = GetTranslation("SelectedEnvironmentText") + " " + GetEnvironmentConfigKey();
                }

                // If the app is not connected to the internet, the app will navigate to the Maintenance page
                if (!_connectivity.IsConnected)
                {
                    // The message is sent to the maintenance view model before it becomes the main
                    // page, so it has its text when shown.
                    NavigationHelper.SendDataToModel<IExtendedSplashScreenViewModel, IMaintenancePageViewModel>(GetTranslation("AppOffline"));
                    NavigationHelper.SetMainPage<IMaintenancePageViewModel>(Application.Current, false, null, true);

                    return;
                }

                // If the user is connected to the internet, but the site is in maintenance mode
                // the app will navigate to the Maintenance page without checking the version number
                var isInMaintenanceMode = await IsSiteUnderMaintenanceMode();
                // Returning here skips the version check entirely.
                if (isInMaintenanceMode)
                {
                    NavigationHelper.SendDataToModel<IExtendedSplashScreenViewModel, IMaintenancePageViewModel>(GetTranslation("MaintenanceText"));
                    NavigationHelper.SetMainPage<IMaintenancePageViewModel>(Application.Current, false, null, true);
                    return;
                }

                // The forced-update check runs only while this flag is set; ReceiveData clears
                // the flag once the update page reports false while the environment selector is
                // visible.
                if (_checkForForceAppUpdate)
                {
                    // If the user is connected to the internet, and the site is NOT in maintenance mode,
                    // the app will check if the current version is breaking and force the user to update the app, if necessary
                    var isLatestVersionBreaking = await _versionHelper.IsLatestVersionBreaking();

                    if (isLatestVersionBreaking)
                    {
                        // Replaces the main page with the forced-update page when the version
                        // helper reports the latest version as breaking.
                        NavigationHelper.SetMainPage<IForceAppUpdatePageViewModel>(Application.Current, true);
                        _checkForForceAppUpdate = true;
                    }
                }
            }
            catch (Exception ex)
            {
                LogException(ex);
            }
        }

        /// <summary>
        /// Sends the entered email without running IsEmailAddressValid; a false result shows the
        /// invalid-email message, and an exception goes through HandleLoginException, which also
        /// signs out.
        /// </summary>
        private async Task ResetPasswordAsync()
        {
            try
            {
                var success = await _authService.ResetPassword(EmailAddress);

                if (success)
                {
                    await DisplayMessage(GetTranslation("EmailSent"), GetTranslation("EmailSuccessBody"));
                }
                else
                {
                    await DisplayMessage(GetTranslation("ValidationFailed"), GetTranslation("InvalidEmail"));
                }
            }
            catch (Exception e)
            {
                LogException(e);
                await HandleLoginException();
            }
        }

        private void ResetUI()
        {
            // Pre-fills the email saved under "LoginEmail", which SignInAsync writes only after
            // authentication and the offline check succeed.
            EmailAddress = _persistedDataWrapper.GetValueOrDefault("LoginEmail", string.Empty);

            LoadCompleted = true;
            IsBusy = false;
            IsRefreshing = false;
            IsSigningIn = false;

            // Flipping the flag before setting it false raises two change notifications and always
            // leaves it false; the reset-screen flag below is handled the same way.
            ShowPassword = !ShowPassword;
            ShowPassword = false;

            ShowResetScreen = !ShowResetScreen;
            ShowResetScreen = false;
        }

        private async Task SignInAsync()
        {
            // Validation runs before the try block, so invalid input shows a message without
            // touching IsSigningIn.
            if (!IsEmailAddressValid() || Password.IsBlank())
            {
                await DisplayMessage(GetTranslation("InvalidEmailAddressOrPassword"), GetTranslation("PleaseTryAgain"));
                return;
            }

            try
            {
                IsSigningIn = true;

                var isAuthenticated = await _authService.SignIn(EmailAddress, Password);
                // UserData is read right after SignIn returns and is later passed to
                // UpdateUserData.
                var user = UserData;

                if (!isAuthenticated)
                {
                    await DisplayMessage(GetTranslation("InvalidEmailAddressOrPassword"), GetTranslation("PleaseTryAgain"));
                    return;
                }

                // A false result ends sign-in here, before the email is persisted or user data is
                // updated.
                var offlineCheckResult = await PerformInitialCheckForOfflineUsageAsync(false);

                if (!offlineCheckResult)
                {
                    return;
                }

                _persistedDataWrapper.PersistValue("LoginEmail", EmailAddress);

                await UpdateUserData(_authService, _featureHelper, _permissionsHelper, user);

                // When nothing is stored, the default device has a null token and the default
                // MobileDeviceType.
                var device = _persistedDataWrapper.GetObject("RegisteredMobileDevice", new MobileDeviceInformation(null, default(MobileDeviceType)));

                // Registration is attempted only when push notifications are allowed, a device
                // record is assigned and it has a token.
                var isPushNotificationDeviceValid = ClientConstants.CanRegisterForPushNotifications &&
                                                    device.IsAssigned() && device.HasDeviceToken;

                if (isPushNotificationDeviceValid)
                {
                    // The flag is inverted from the registration result, so it stays true only
                    // when registration reports false, and that case stops sign-in with an error
                    // below.
                    isPushNotificationDeviceValid = !await _authService.RegisterDevice(device.DeviceToken, device.DeviceType);
                }

                if (isPushNotificationDeviceValid)
                {
                    ShowErrorMessage("Please check your connection or try again later.");
                    return;
                }

                // Reached only after authentication, the offline check and any device registration
                // have succeeded.
                await SetApplicationMainPage(_authService, _persistedDataWrapper, _projectService, true);
            }
            catch (Exception ex)
            {
                LogException(ex);
                // Falls back to an empty string when the exception has no stack trace.
                LogEvent("LoginException", "StackTrace", ex.StackTrace ?? "");
                await HandleLoginException();
            }
            finally
            {
                // Runs on every exit from the try block, including its early returns, so the busy
                // state always clears.
                IsSigningIn = false;
            }
        }

        public override void ReceiveData<T>(object dataToReceive)
        {
            // Only a false bool sent as IForceAppUpdatePageViewModel data while the selector is
            // visible changes anything; other types, true values or a hidden selector leave the
            // flag as it is.
            if (typeof(T) == typeof(IForceAppUpdatePageViewModel) && dataToReceive is bool && !(bool)dataToReceive && ClientConstants.IsEnvironmentSelectorVisible)
            {
                _checkForForceAppUpdate = false;
            }
        }
        #endregion

        #endregion
    }
}
