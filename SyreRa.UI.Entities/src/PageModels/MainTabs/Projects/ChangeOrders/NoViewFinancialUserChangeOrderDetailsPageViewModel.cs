/*
 * Loads and shows a change order's details through the repository call made for users without
 * financial viewing rights. TransferredData supplies the change order id; when that id changes, it
 * clears the page title and resets the last-refresh time. Load uses the standard refresh window.
 * Retry hides the banner and reloads with a one-second window. A successful fetch fills the
 * display model's status, name, status text, title and line items, then records the refresh time.
 */
using System;
using System.Threading.Tasks;
using SyreRa.Core.Entities.Constants;
using SyreRa.Core.Entities.DataTransfer;
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.Core.Entities.Interfaces.Repositories.ChangeOrderServices;
using SyreRa.Core.Entities.Responses.Projects.ChangeOrders;
using SyreRa.UI.Entities.Commands;
using SyreRa.UI.Entities.DataTransfer.MainTabs.Projects.ChangeOrders;
using SyreRa.UI.Entities.DisplayModels.Projects.ChangeOrders;
using SyreRa.UI.Entities.Interfaces.Common;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.ChangeOrders;
using SyreRa.UI.Entities.Interfaces.Navigation;
using SyreRa.UI.Entities.Interfaces.Platform;

namespace SyreRa.UI.Entities.PageModels.MainTabs.Projects.ChangeOrders
{
    /// <summary>
    ///     The ViewModel for the change order details page - for users with "No View Financial" permissions
    /// </summary>
    public class NoViewFinancialUserChangeOrderDetailsPageViewModel : ChangeOrderBasePageViewModel,
        INoViewFinancialUserChangeOrderDetailsPageViewModel
    {
        #region Fields

        private readonly IChangeOrderRepository _changeOrdersService;

        private int _changeOrderId;

        private ChangeOrderDetailsResponse _changeOrderDetailsResponse;

        #endregion

        #region Constructors

        /// <inheritdoc />
        public NoViewFinancialUserChangeOrderDetailsPageViewModel(IFileDownloadService fileDownloadService,
            ICurrentProjectHelper currentProjectHelper, IChangeOrderRepository changeOrdersService,
            IShareFileService shareFileService, IAnalyticsService analyticsService, IMessageDialogService dialogService,
            IUserDataHelper userDataHelper, INavigationHelper navigationHelper)
            : base(shareFileService, fileDownloadService, currentProjectHelper, analyticsService, dialogService,
                userDataHelper, navigationHelper)
        {
            _changeOrdersService = changeOrdersService;
            Load = BaseCommand.FromTask(() => LoadDataAsync(ClientConstants.NeedsToRefreshTimeInSeconds));
            Retry = BaseCommand.FromTask(RetryLoadDataAsync);
        }

        #endregion


        #region Properties

        /// <inheritdoc />
        public override object TransferredData
        {
            set
            {
                // Payloads other than the change order data transfer are ignored, and the previous
                // id is kept.
                if (!(value is ChangeOrderDetailsPageDataTransfer dataTransfer))
                {
                    return;
                }

                // Switching to a different change order clears the old title and moves the refresh
                // time back to its minimum, so the previous order's timestamp is not carried over.
                if (_changeOrderId != dataTransfer.ChangeOrderId)
                {
                    DisplayModel.PageTitle = string.Empty;
                    LastRefreshTime = DateTime.MinValue;
                }

                _changeOrderId = dataTransfer.ChangeOrderId;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// No try block is needed here, because LoadDataInternalAsync catches its own exceptions.
        /// Busy is therefore always cleared, and load is marked complete even when the fetch was
        /// skipped or failed.
        /// </summary>
        private async Task LoadDataAsync(int secondsBeforeRefresh)
        {
            ShowErrorScreen = false;
            IsBusy = true;
            LoadCompleted = false;
            await LoadDataInternalAsync(secondsBeforeRefresh);
            IsBusy = false;
            LoadCompleted = true;
        }

        private async Task RetryLoadDataAsync()
        {
            HideBanner();
            // A one-second window, instead of the standard one, makes a retry reload unless data
            // was refreshed within the last second.
            await LoadDataAsync(1);
        }

        private async Task LoadDataInternalAsync(int secondsBeforeRefresh)
        {
            try
            {
                if (!NeedsToRefresh(TimeSpan.FromSeconds(secondsBeforeRefresh)))
                {
                    return;
                }

                _changeOrderDetailsResponse =
                    await _changeOrdersService.GetChangeOrderDetailsForNoViewFinancialUsers(_changeOrderId);

                var changeOrderDetails = _changeOrderDetailsResponse.ChangeOrderDetails;

                DisplayModel.ChangeOrderStatus = changeOrderDetails.Status;
                DisplayModel.Name = changeOrderDetails.Name;
                SetChangeOrderDetailsStatusText(changeOrderDetails);

                SetDetailsPageTitle(changeOrderDetails.Name);

                SetupLineItemsToDisplay(changeOrderDetails.ChangeOrderLineItemList);

                ShowErrorScreen = false;
                // The time is recorded only after every step succeeds, so a failed load leaves the
                // previous refresh time in place.
                LastRefreshTime = DateTime.UtcNow;
            }
            catch (Exception e)
            {
                ErrorHappened(e);
            }
        }

        #endregion
    }
}
