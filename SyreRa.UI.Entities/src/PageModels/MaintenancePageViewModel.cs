/*
 * Backs the page shown when the app is in maintenance or offline. A message string arrives through
 * ReceiveData or TransferredData and is shown with an icon picked by comparing it against
 * translated texts. Load hides the banner, clears the offline-not-supported screen and reads the
 * persisted offline-storage flag. Retry returns to the extended splash screen only when the app is
 * online, and NavigateToSignInPage replaces the main page with sign-in.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using SyreRa.Core.Entities.Constants;
using SyreRa.Core.Entities.Interfaces.Data;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.UI.Entities.Commands;
using SyreRa.UI.Entities.Interfaces.Auth;
using SyreRa.UI.Entities.Interfaces.DeadEnds;
using SyreRa.UI.Entities.Interfaces.Navigation;
using SyreRa.UI.Entities.PageModels.Base;
using MvvmHelpers;
using Xamarin.Forms;

namespace SyreRa.UI.Entities.PageModels
{
    public sealed class MaintenancePageViewModel : NavigatingViewModel, IMaintenancePageViewModel
    {
        #region Fields

        string _message;
        string _imageIcon;

        readonly IAppStatusHelper _appStatusHelper;

        #endregion
        #region .ctors

        /// <summary>
        /// Only the navigation helper reaches the base class; the persisted-data wrapper is
        /// captured solely by the Load closure.
        /// </summary>
        public MaintenancePageViewModel(
            IPersistedDataWrapper persistedDataWrapper,
            IAppStatusHelper appStatusHelper,
            INavigationHelper navigationHelper) : base(navigationHelper: navigationHelper)
        {
            Load = BaseCommand.FromAction(o =>
            {                
                LoadCompleted = true;
                HideBanner();
                ShowOfflineNotSupportedScreen = false;
                // Re-read on every Load, so a change to the persisted flag shows on the next load.
                IsOfflineStorageEnabled = persistedDataWrapper.GetObject<bool>("IsOfflineStorageEnabled");
            });

            _appStatusHelper = appStatusHelper;

            Retry = BaseCommand.FromTask(async o => await RetryAsync());
            NavigateToSignInPage = BaseCommand.FromTask(async o => await SignOutAsync());
            
            IsBusy = false;
            LoadCompleted = true;
            ShowErrorScreen = false;
        }

        #endregion
        #region Properties

        public bool IsEnvironmentSelectorVisible => ClientConstants.IsEnvironmentSelectorVisible;

        public ICommand NavigateToSignInPage { get; }

        /// <summary>
        /// Only a string updates the page; any other value leaves the current Message and icon in
        /// place.
        /// </summary>
        public override object TransferredData
        {
            set
            {
                if (value is string message)
                {
                    Message = message;
                    SetIcon();
                }
            }
        }

        public string Message
        {
            get => _message;
            private set
            {
                _message = value;
                OnPropertyChanged(nameof(Message));
            }
        }

        public string ImageIcon
        {
            get => _imageIcon;
            private set
            {
                _imageIcon = value;
                OnPropertyChanged(nameof(ImageIcon));
            }
        }

        /// <summary>
        /// When the message matches neither translation, ImageIcon keeps its previous value.
        /// </summary>
        void SetIcon()
        {
            if (Message == GetTranslation("AppOffline"))
                ImageIcon = "resource://SyreRa.UI.Resources.IconExclamationCircle.svg";
            else if (Message == GetTranslation("MaintenanceText"))
                ImageIcon = "resource://SyreRa.UI.Resources.IconBarricade.svg";
        }

        #endregion

        #region Methods

        /// <summary>
        /// The type argument is not used; every value is routed through the TransferredData setter.
        /// </summary>
        public override void ReceiveData<T>(object dataToReceive)
        {
            TransferredData = dataToReceive;
        }

        protected override Task ClearModelData()
        {
            return Task.CompletedTask;
        }

        #endregion
        #region Commands

        /// <summary>
        /// Does nothing while the app status helper reports offline, so the user stays on this
        /// page.
        /// </summary>
        async Task RetryAsync()
        {
            if (_appStatusHelper.IsOffline)
                return;

            ShowOfflineNotSupportedScreen = false;

            NavigationHelper.SetMainPage<IExtendedSplashScreenViewModel>(
                Application.Current,
                true,
                null,
                false,
                null);
            await Task.CompletedTask;
        }

        /// <summary>
        /// Only replaces the main page with sign-in; no other state is cleared here.
        /// </summary>
        async Task SignOutAsync()
        {
            NavigationHelper.SetMainPage<ISignInPageViewModel>(
                Application.Current,
                true,
                null,
                true,
                null);
            await Task.CompletedTask;
        }

        #endregion
    }
}
