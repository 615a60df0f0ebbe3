/*
 * Defines the members that every page view model shares: change notification, load and retry
 * commands, busy, refresh and error state, the Xamarin.Forms navigation stack, offline and
 * maintenance checks, data passing between view models, and properties that drive the offline
 * alert view and banners.
 */
using SyreRa.Core.Entities.Constants;
using SyreRa.UI.Entities.Enums;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace SyreRa.UI.Entities.Interfaces
{
    public interface INavigatingViewModel
    {
        event PropertyChangedEventHandler PropertyChanged;

        #region Public properties
        /// <summary>
        /// A settable switch that lets a caller suppress the appearing command for this view model.
        /// </summary>
        bool BlockExecutingAppearingCommand { get; set; }
        string ErrorText { get; }
        bool IsBusy { get; set; }
        bool IsRefreshing { get; set; }
        ICommand Load { get; }
        bool LoadCompleted { get; set; }
        INavigation Navigation { get; set; }
        ParentPageKey ParentPage { get; set; }
        ICommand Retry { get; }
        #endregion

        #region Services
        bool IsOfflineStorageEnabled { get; set; }
        #endregion

        #region Public methods
        Task ClearData();
        Task ReceiveBroadcast(string message);
        Task<bool> PerformInitialCheckForOfflineUsageAsync(bool shouldRaiseAppStatusEvent = true);
        Task<bool> IsUserValidatedAsync(bool isCalledFromRetryPage = false);
        Task<bool> IsSiteUnderMaintenanceMode();
        /// <summary>
        /// T must be a class that implements this interface, which is the same constraint that
        /// IBaseAppView&lt;T&gt; uses.
        /// </summary>
        void ReceiveData<T>(object dataToReceive) where T : class, INavigatingViewModel;
        #endregion

        bool ShouldContinueTimeClockTimer { get; set; }
        bool ShowErrorScreen { get; set; }
        bool IsAppOffline { get; set; }
        /// <summary>
        /// Write-only, so data can be handed in but not read back through this interface.
        /// </summary>
        object TransferredData { set; }

        bool ShowOfflineNotSupportedScreen { get; set; }
        string OfflineAlertViewIconSource { get; set; }
        string OfflineAlertViewHeader { get; set; }
        string OfflineAlertViewDescription { get; set; }
        List<string> LocalStorageDocuments { get; set; }

        void HandleBannerProperties(BannerType bannerType);
        /// <summary>
        /// Takes a maintenance flag, which lines up with the bool that IsSiteUnderMaintenanceMode
        /// returns.
        /// </summary>
        void HandleOfflineAlertViewProperties(bool isUnderMaintenance);
    }
}
