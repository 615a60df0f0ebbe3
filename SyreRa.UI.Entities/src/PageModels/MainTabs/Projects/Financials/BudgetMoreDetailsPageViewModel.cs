/*
 * Lists the individual budget lines behind one accounting-code budget item, sorted by name, and
 * opens change order details for lines of that type. The item arrives through TransferredData, as
 * BudgetDetailsPageViewModel passes it, and stays stored across clears. The Load command empties
 * the list and title, then refills them from that item and from the helper's currency symbol.
 */
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

using MvvmHelpers;

using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.Core.Entities.Responses.Projects.Financials;
using SyreRa.UI.Entities.Commands;
using SyreRa.UI.Entities.DataTransfer.MainTabs.Projects.ChangeOrders;
using SyreRa.UI.Entities.Interfaces.Common;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.ChangeOrders;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Financials;
using SyreRa.UI.Entities.Interfaces.Navigation;
using SyreRa.UI.Entities.PageModels.Base;

namespace SyreRa.UI.Entities.PageModels.MainTabs.Projects.Financials
{
    public class BudgetMoreDetailsPageViewModel : NavigatingViewModel, IBudgetMoreDetailsPageViewModel
    {
        #region Fields

        private readonly IProjectFinancialsHelper _projectFinancialsHelper;
        /// <summary>
        /// Set only by TransferredData and never cleared, so every load reads the last item passed
        /// in.
        /// </summary>
        private AccountingCodeBudgetLineItem _transferredBudgetItem;
        private string _userCurrencySymbol;

        #endregion Fields

        #region Constructors

        public BudgetMoreDetailsPageViewModel (IProjectFinancialsHelper projectFinancialsHelper, IAnalyticsService analyticsService, IMessageDialogService dialogService, IUserDataHelper userDataHelper, INavigationHelper navigationHelper)
                : base(analyticsService, dialogService, userDataHelper, navigationHelper)
        {
            _projectFinancialsHelper = projectFinancialsHelper;

            Load = BaseCommand.FromTask(LoadDataAsync);
            // The collection is created once and afterwards only cleared and refilled, so the view
            // keeps the same instance.
            BudgetLineItemsList = new ObservableRangeCollection<BudgetLineItem>();
            PopOutWhenViewFinancialsPermissionDenied = BaseCommand.FromTask(PopOutWhenViewFinancialsPermissionDeniedAsync);
            NavigateToBudgetLineItemDetail = BaseCommand.FromTask<BudgetLineItem>(NavigateToBudgetLineItemDetailAsync);
        }

        #endregion Constructors

        #region Properties

        public override object TransferredData
        {
            set
            {
                // Values of any other type, and null, are ignored, and the previous item stays.
                if (!(value is AccountingCodeBudgetLineItem accountingCodeBudgetLineItem))
                {
                    return;
                }

                _transferredBudgetItem = accountingCodeBudgetLineItem;
            }
        }

        public ObservableRangeCollection<BudgetLineItem> BudgetLineItemsList { get; set; }

        public ICommand PopOutWhenViewFinancialsPermissionDenied { get; }

        public string UserCurrencySymbol
        {
            get { return _userCurrencySymbol; }
            set
            {
                _userCurrencySymbol = value;
                OnPropertyChanged(nameof(UserCurrencySymbol));
            }
        }

        public ICommand NavigateToBudgetLineItemDetail { get; }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Clears the shown list and text but keeps the stored item.
        /// </summary>
        protected override Task ClearModelData ()
        {
            return ResetUIAsync();
        }

        /// <summary>
        /// Uses the same reset-then-fill pattern as the details page: a failure, such as no item
        /// having been transferred, shows the error screen, and IsBusy is cleared either way.
        /// </summary>
        private async Task LoadDataAsync ()
        {
            try
            {
                LoadCompleted = false;
                IsBusy = true;

                await ResetUIAsync();

                await SetUIElementsAsync();

                LoadCompleted = true;
                ShowErrorScreen = false;
            }
            catch (System.Exception exc)
            {
                ErrorHappened(exc);
                ShowErrorScreen = true;
            }
            finally
            {
                IsBusy = false;
            }
            await Task.CompletedTask;
        }

        /// <summary>
        /// Only change order lines lead anywhere, using the line's AssociationId as the change
        /// order id; lines of other types do nothing.
        /// </summary>
        private async Task NavigateToBudgetLineItemDetailAsync (BudgetLineItem lineItem)
        {
            if (lineItem.BudgetLineType == BudgetLineType.ChangeOrder)
            {
                var changeOrderDetailsDataTransfer = new ChangeOrderDetailsPageDataTransfer
                {
                    ChangeOrderId = lineItem.AssociationId
                };

                await NavigationHelper.NavigateAsync<IChangeOrderDetailsPageViewModel>(Navigation, changeOrderDetailsDataTransfer);
            }

            await Task.CompletedTask;
        }

        private async Task PopOutWhenViewFinancialsPermissionDeniedAsync ()
        {
            NavigationHelper.SendDataToModel<IBudgetMoreDetailsPageViewModel, IProjectOverviewPageViewModel>(true);
            await NavigationHelper.PopToAsync<IProjectOverviewPageViewModel>(Navigation);
        }

        private async Task ResetUIAsync ()
        {
            // Clearing first keeps repeated loads from adding the same lines twice.
            BudgetLineItemsList.Clear();
            Title = UserCurrencySymbol = string.Empty;

            await Task.CompletedTask;
        }

        private async Task SetUIElementsAsync ()
        {
            // OrderBy is stable, so lines with equal names keep their order from the item's list.
            BudgetLineItemsList.AddRange(_transferredBudgetItem.BudgetLineList.OrderBy(item => item.DisplayName));
            var titlePrefix = GetTranslation("Details");
            // E.g. a translated prefix of "Details" and an item named "Framing" give "Details -
            // Framing".
            Title = $"{titlePrefix} - {_transferredBudgetItem.DisplayName}";
            UserCurrencySymbol = _projectFinancialsHelper.UserCurrencySymbol;
            await Task.CompletedTask;
        }

        #endregion Methods
    }
}
