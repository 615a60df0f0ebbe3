using System;
using System.Threading.Tasks;
using System.Windows.Input;
using SyreRa.Core.Entities.Constants;
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.Core.Entities.Interfaces.Services;
using SyreRa.UI.Entities.Commands;
using SyreRa.UI.Entities.Interfaces.Auth;
using SyreRa.UI.Entities.Interfaces.Common;
using SyreRa.UI.Entities.Interfaces.DeadEnds;
using SyreRa.UI.Entities.Interfaces.Navigation;
using SyreRa.UI.Entities.PageModels.Base;
using Xamarin.Forms;

namespace SyreRa.UI.Entities.PageModels.DeadEnds
{
    /// <summary>
    /// Blocks the app while the installed version is older than the latest breaking one: the user
    /// can only open the store, or, with the environment selector, sign out and pick another
    /// environment.
    /// </summary>
    public class ForceAppUpdatePageViewModel : NavigatingViewModel, IForceAppUpdatePageViewModel
    {
        #region Fields

        private readonly IDevice _device;
        private readonly IVersionHelper _versionHelper;
        private readonly IAuthService _authService;

        #endregion

        #region Constructors

        public ForceAppUpdatePageViewModel(IDevice device,
            IVersionHelper versionHelper,
            IAuthService authService,
            IAnalyticsService analyticsService,
            IMessageDialogService dialogService,
            IUserDataHelper userDataHelper,
            INavigationHelper navigationHelper)
            : base(analyticsService, dialogService, userDataHelper, navigationHelper)
        {
            _device = device;
            _versionHelper = versionHelper;
            _authService = authService;

            Load = BaseCommand.FromTask(LoadAsync);
            OpenStore = BaseCommand.FromAction(_ => _device.OpenUri(new Uri(_device.StoreUrl)));
            SignOut = BaseCommand.FromTask(SignOutAsync);
        }

        #endregion

        #region Properties

        /// <inheritdoc />
        public bool IsEnvironmentSelectorVisible => ClientConstants.IsEnvironmentSelectorVisible;

        /// <inheritdoc />
        public ICommand OpenStore { get; }

        /// <inheritdoc />
        public ICommand SignOut { get; }

        #endregion

        #region Private Methods

        /// <summary>
        /// Checks the version again (the page loads on resume too, so after an update from the
        /// store the app goes on through the splash screen). A failed check keeps the page.
        /// </summary>
        private async Task LoadAsync()
        {
            LoadCompleted = true;
            IsBusy = false;
            ShowErrorScreen = false;

            try
            {
                if (!await _versionHelper.IsLatestVersionBreaking())
                    NavigationHelper.SetMainPage<IExtendedSplashScreenViewModel>(Application.Current);
            }
            catch (Exception e)
            {
                LogException(e);
            }
        }

        /// <summary>
        /// Signs out and opens the sign-in page, telling it not to check the version again, so
        /// another environment can be chosen.
        /// </summary>
        private async Task SignOutAsync()
        {
            await _authService.SignOut(false);

            NavigationHelper.SendDataToModel<IForceAppUpdatePageViewModel, ISignInPageViewModel>(false);
            NavigationHelper.SetMainPage<ISignInPageViewModel>(Application.Current, true);

            await NavigationHelper.ClearData();
        }

        #endregion
    }
}
