/*
 * Startup view model shown while the app launches: it checks offline usage, moves the account
 * store to secure storage, applies any persisted environment choice, validates the user, then
 * either forces an update or refreshes user data and picks the main page through the base class.
 * Navigation data arrives through TransferredData as a SplashScreenDataTransfer carrying options
 * and a refresh flag, which ClearModelData resets. The Load command drives LoadAsync, and if
 * anything in it throws, the exception is reported and the app is sent to the maintenance page
 * with the AppOffline message.
 */
using SyreRa.Core.Entities.Constants;
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Interfaces.Data;
using SyreRa.Core.Entities.Interfaces.Http;
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.Core.Entities.Interfaces.Repositories.Projects;
using SyreRa.Core.Entities.Interfaces.Services;
using SyreRa.Core.Entities.Responses.Authentication;
using SyreRa.UI.Entities.Commands;
using SyreRa.UI.Entities.DataTransfer.AppInit;
using SyreRa.UI.Entities.Interfaces;
using SyreRa.UI.Entities.Interfaces.Auth;
using SyreRa.UI.Entities.Interfaces.Common;
using SyreRa.UI.Entities.Interfaces.DeadEnds;
using SyreRa.UI.Entities.Interfaces.Navigation;
using SyreRa.UI.Entities.PageModels.Base;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace SyreRa.UI.Entities.PageModels.Auth
{
    public class ExtendedSplashScreenViewModel : BaseAuthViewModel, IExtendedSplashScreenViewModel, INavigatingViewModel
    {
        private readonly IAuthService _authService;
        private readonly IUserDataHelper _userDataHelper;
        private readonly IFeatureHelper _featureHelper;
        private readonly IPermissionsHelper _permissionsHelper;
        private readonly IPersistedDataWrapper _persistedDataWrapper;
        private readonly IVersionHelper _versionHelper;
        private readonly IConnectivity _connectivity;
        /// <summary>
        /// Both fields are filled from a SplashScreenDataTransfer and reset to false and null by
        /// any other payload or by ClearModelData.
        /// </summary>
        private bool _isRefreshing;
        private Dictionary<string, object> _options;

        private IHttpHelper _httpHelper;
        private readonly IProjectServiceRepository _projectService;

        public ExtendedSplashScreenViewModel(
            IAnalyticsService analyticsService,
            IMessageDialogService dialogService,
            IUserDataHelper userDataHelper,
            IAuthService authService,
            IConnectivity connectivity,
            IFeatureHelper featureHelper,
            IPermissionsHelper permissionsHelper,
            IVersionHelper versionHelper,
            INavigationHelper navigationHelper,
            IPersistedDataWrapper persistedDataWrapper,
            IHttpHelper httpHelper,
            IProjectServiceRepository projectServiceRepository)
            : base(analyticsService, dialogService, userDataHelper, navigationHelper)
        {
            _authService = authService;
            _userDataHelper = userDataHelper;
            _featureHelper = featureHelper;
            _permissionsHelper = permissionsHelper;
            _persistedDataWrapper = persistedDataWrapper;
            _connectivity = connectivity;
            _versionHelper = versionHelper;
            _httpHelper = httpHelper;
            _projectService = projectServiceRepository;
            // The Load command runs the whole startup sequence in LoadAsync.
            Load = BaseCommand.FromTask(async _ => await LoadAsync());
        }

        public override object TransferredData
        {
            set
            {
                // Any payload that is not a SplashScreenDataTransfer, null included, clears the
                // options and refresh flag rather than keeping earlier values.
                if (value is SplashScreenDataTransfer data)
                {
                    _options = data.Options;
                    _isRefreshing = data.IsFromRefresh;
                }
                else
                {
                    _options = null;
                    _isRefreshing = false;
                }
            }
        }

        /// <summary>
        /// The type argument is ignored; the payload is handled by the TransferredData setter.
        /// </summary>
        public override void ReceiveData<T>(object dataToReceive)
        {
            TransferredData = dataToReceive;
        }

        protected override Task ClearModelData()
        {
            _options = null;
            _isRefreshing = false;

            return Task.CompletedTask;
        }

        /// <summary>
        /// Explicit interface implementation that forwards INavigatingViewModel.IsBusy to the base
        /// busy flag, so both names read and write the same state.
        /// </summary>
        bool INavigatingViewModel.IsBusy { get => base.IsBusy; set => base.IsBusy = value; }

        private async Task LoadAsync()
        {
            // Flags are reset first so that no busy indicator, error screen or offline screen
            // shows while the checks run.
            LoadCompleted = true;
            IsBusy = false;
            ShowErrorScreen = false;
            ShowOfflineNotSupportedScreen = false;

            HideBanner();

            try
            {
                if (await PerformInitialCheckForOfflineUsageAsync(false))
                {
                    // Migration runs before the environment setting is read from persisted storage
                    // and before the user is validated.
                    await _persistedDataWrapper.MigrateAccountStoreToSecureStorage();

                    SetEnvironmentParameter();

                    if (await IsUserValidatedAsync(false))
                    {
                        // A breaking newer version sends the user to the forced update page and
                        // skips refreshing user data.
                        if (await _versionHelper.IsLatestVersionBreaking())
                        {
                            NavigationHelper.SetMainPage<IForceAppUpdatePageViewModel>(Application.Current, false, null, true);
                            return;
                        }

                        //Update user data
                        UserData authData = _userDataHelper.GetUserData();
                        await UpdateUserData(_authService, _featureHelper, _permissionsHelper, authData);

                        await SetApplicationMainPage(_authService, _persistedDataWrapper, _projectService);
                    }
                }
                // Every path through the try block that does not throw ends here, so the
                // maintenance page below is reached only after an exception.
                return;
            }
            catch (Exception e)
            {
                ErrorHappened(e);
                ShowErrorScreen = false;
            }

            // The AppOffline text is handed to the maintenance page model before that page is made
            // the main page.
            NavigationHelper.SendDataToModel<IExtendedSplashScreenViewModel, IMaintenancePageViewModel>(GetTranslation("AppOffline"));
            NavigationHelper.SetMainPage<IMaintenancePageViewModel>(Application.Current, false, null, true);
        }

        private void SetEnvironmentParameter()
        {
            // The stored environment is applied only when the environment selector is visible;
            // otherwise ClientConstants is left unchanged.
            if (ClientConstants.IsEnvironmentSelectorVisible)
            {
                var environmentSelectedValue = _persistedDataWrapper.GetObject("EnvironmentConfig", string.Empty);
                if (!string.IsNullOrEmpty(environmentSelectedValue))
                {
                    // Enum.Parse throws on a stored name that matches no EnvironmentConfigurations
                    // member, which LoadAsync catches and turns into the maintenance page.
                    EnvironmentConfigurations selectedEnvironment = (EnvironmentConfigurations)Enum.Parse(typeof(EnvironmentConfigurations), environmentSelectedValue);
                    ClientConstants.ModifyEnvironment(selectedEnvironment);
                    // The client URL is refreshed right after the environment changes so that it
                    // follows the new selection.
                    _httpHelper.ModifyClientUrl();
                }
            }
        }
    }
}
