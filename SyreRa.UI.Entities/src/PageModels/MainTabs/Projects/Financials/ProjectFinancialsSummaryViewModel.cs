/*
 * Shows a project's financial summary using data pushed to it by the financials landing page model
 * rather than loaded by its own Load command. ReceiveData accepts two kinds of message from that
 * model. A LoadDataResponse sets the busy state and, while loading, blanks the figures. A
 * ProjectFinancialsDataTransfer is checked, cached in _financialsSummaryData and copied into the
 * bindable properties by SetUIElementPropertiesAsync. Retry sends a retry request back to the
 * landing page model, whose answer arrives again through ReceiveData. The two tile commands open
 * change orders or selections for the current project, and do nothing while busy.
 */
using System;
using System.Windows.Input;
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Interfaces.Data;
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.UI.Entities.Commands;
using SyreRa.UI.Entities.DataTransfer.MainTabs.Projects.Financials;
using SyreRa.UI.Entities.DataTransfer.MainTabs.Projects.SpecsAndSelections;
using SyreRa.UI.Entities.Enums;
using SyreRa.UI.Entities.Interfaces.Common;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Financials;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.ChangeOrders;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Selections;
using SyreRa.UI.Entities.Interfaces.Navigation;
using SyreRa.UI.Entities.PageModels.Base;
using SyreRa.Core.Entities.Responses.Projects.Financials;

namespace SyreRa.UI.Entities.PageModels.MainTabs.Projects.Financials
{
    public class ProjectFinancialsSummaryViewModel : NavigatingViewModel, IProjectFinancialsSummaryViewModel
    {
        private string _amountDueLabelText;
        private decimal _amountDue;
        private decimal _basePrice;
        private string _basePriceLabelText;
        private decimal _budgetAdjustmentsTotal;
        private string _changeOrderLabelText;
        private decimal _changeOrdersTotal;
        /// <summary>
        /// Last summary copied to the screen. ResetUIAsync clears it, and ProcessReceivedDataAsync
        /// falls back to it when handed a null transfer.
        /// </summary>
        private ProjectFinancialsSummaryBudgetData _financialsSummaryData;
        private bool _isBudgetAdjustmentsLabelVisible;
        private bool _isInvoiceDataVisible;
        private bool _isCostToCompleteFeatureEnabled;
        private bool _showCostToComplete;
        private bool _isChangeOrdersLabelVisible;
        private bool _isSelectionsLabelVisible;
        private string _invoicedAmountLabelText;
        private decimal _invoicedAmount;
        private decimal _selectionsTotal;
        private decimal _totalPayments;
        private decimal _totalPrice;
        private string _totalPriceLabelText;
        private string _userCurrencySymbol;
        private string _costToCompleteLabel;
        private decimal _costToComplete;
        private decimal _remainingBalance;
        
        private readonly ICurrentProjectHelper _currentProjectHelper;
        private readonly IPersistedDataWrapper _persistedDataWrapper;

        /// <summary>
        /// Recomputed each time a summary is processed, and used only to gate ShowCostToComplete.
        /// </summary>
        private bool _isCurrentUserCanViewBudgetTab;

        public ProjectFinancialsSummaryViewModel(IPersistedDataWrapper persistedDataWrapper, ICurrentProjectHelper currentProjectHelper, IAnalyticsService analyticsService, IMessageDialogService dialogService, IUserDataHelper userDataHelper, INavigationHelper navigationHelper) : base(analyticsService, dialogService, userDataHelper, navigationHelper)
        {
            _currentProjectHelper = currentProjectHelper;
            _persistedDataWrapper = persistedDataWrapper;

            // LoadTabDataAsync does no work, so the figures only ever arrive through ReceiveData.
            Load = BaseCommand.FromTask(async () => await LoadTabDataAsync());

            Retry = BaseCommand.FromTask(async () => await RetryLoadingTabDataAsync());

            NavigateToSelections = BaseCommand.FromTask(async () => await NavigateToSelectionsAsync());
            NavigateToChangeOrders = BaseCommand.FromTask(async () => await NavigateToChangeOrdersAsync());
        }

        #region Public Properties

        public string AmountDueLabelText
        {
            get => _amountDueLabelText;
            set
            {
                _amountDueLabelText = value;
                OnPropertyChanged(nameof(AmountDueLabelText));
            }
        }

        public decimal AmountDue
        {
            get => _amountDue;
            set
            {
                _amountDue = value;
                OnPropertyChanged(nameof(AmountDue));
            }
        }

        public decimal BasePrice
        {
            get => _basePrice;
            set
            {
                _basePrice = value;
                OnPropertyChanged(nameof(BasePrice));
            }
        }

        public string BasePriceLabelText
        {
            get => _basePriceLabelText;
            set
            {
                _basePriceLabelText = value;
                OnPropertyChanged(nameof(BasePriceLabelText));
            }
        }

        public decimal BudgetAdjustmentsTotal
        {
            get => _budgetAdjustmentsTotal;
            set
            {
                _budgetAdjustmentsTotal = value;
                OnPropertyChanged(nameof(BudgetAdjustmentsTotal));
            }
        }

        public string ChangeOrderLabelText
        {
            get => _changeOrderLabelText;
            set
            {
                _changeOrderLabelText = value;
                OnPropertyChanged(nameof(ChangeOrderLabelText));
            }
        }

        public decimal ChangeOrdersTotal
        {
            get => _changeOrdersTotal;
            set
            {
                _changeOrdersTotal = value;
                OnPropertyChanged(nameof(ChangeOrdersTotal));
            }
        }

        public bool IsBudgetAdjustmentsLabelVisible
        {
            get => _isBudgetAdjustmentsLabelVisible;
            set
            {
                _isBudgetAdjustmentsLabelVisible = value;
                OnPropertyChanged(nameof(IsBudgetAdjustmentsLabelVisible));
            }
        }

        public bool IsInvoiceDataVisible
        {
            get => _isInvoiceDataVisible;
            set
            {
                _isInvoiceDataVisible = value;
                OnPropertyChanged(nameof(IsInvoiceDataVisible));
            }
        }

        public bool IsCostToCompleteFeatureEnabled
        {
            get => _isCostToCompleteFeatureEnabled;
            set
            {
                _isCostToCompleteFeatureEnabled = value;
                OnPropertyChanged(nameof(IsCostToCompleteFeatureEnabled));
            }
        }

        public bool ShowCostToComplete
        {
            get => _showCostToComplete;
            set
            {
                _showCostToComplete = value;
                OnPropertyChanged(nameof(ShowCostToComplete));
            }
        }

        public decimal InvoicedAmount
        {
            get => _invoicedAmount;
            set
            {
                _invoicedAmount = value;
                OnPropertyChanged(nameof(InvoicedAmount));
            }
        }

        public string InvoicedAmountLabelText
        {
            get => _invoicedAmountLabelText;
            set
            {
                _invoicedAmountLabelText = value;
                OnPropertyChanged(nameof(InvoicedAmountLabelText));
            }
        }

        public bool IsChangeOrdersLabelVisible
        {
            get => _isChangeOrdersLabelVisible;
            set
            {
                _isChangeOrdersLabelVisible = value;
                OnPropertyChanged(nameof(IsChangeOrdersLabelVisible));
            }
        }

        public bool IsSelectionsLabelVisible
        {
            get => _isSelectionsLabelVisible;
            set
            {
                _isSelectionsLabelVisible = value;
                OnPropertyChanged(nameof(IsSelectionsLabelVisible));
            }
        }

        public ICommand NavigateToChangeOrders { get; }
        public ICommand NavigateToSelections { get; }

        public decimal SelectionsTotal
        {
            get => _selectionsTotal;
            set
            {
                _selectionsTotal = value;
                OnPropertyChanged(nameof(SelectionsTotal));
            }
        }

        public decimal TotalPayments
        {
            get => _totalPayments;
            set
            {
                _totalPayments = value;
                OnPropertyChanged(nameof(TotalPayments));
            }
        }

        public decimal TotalPrice
        {
            get => _totalPrice;
            set
            {
                _totalPrice = value;
                OnPropertyChanged(nameof(TotalPrice));
            }
        }

        public string TotalPriceLabelText
        {
            get => _totalPriceLabelText;
            set
            {
                _totalPriceLabelText = value;
                OnPropertyChanged(nameof(TotalPriceLabelText));
            }
        }

        public string UserCurrencySymbol
        {
            get => _userCurrencySymbol;
            set
            {
                _userCurrencySymbol = value;
                OnPropertyChanged(nameof(UserCurrencySymbol));
            }
        }

        public string CostToCompleteLabel
        {
            get => _costToCompleteLabel;
            set
            {
                _costToCompleteLabel = value;
                OnPropertyChanged(nameof(CostToCompleteLabel));
            }
        }

        public decimal CostToComplete
        {
            get => _costToComplete;
            set
            {
                _costToComplete = value;
                OnPropertyChanged(nameof(CostToComplete));
            }
        }
        
        public decimal RemainingBalance
        {
            get => _remainingBalance;
            set
            {
                _remainingBalance = value;
                OnPropertyChanged(nameof(RemainingBalance));
            }
        }

        #endregion

        #region Protected Methods

        #region FOR UNIT TESTING ONLY
        protected override System.Threading.Tasks.Task ClearModelData()
        {
            // Clears the figures, labels and visibility flags and drops the cached summary.
            return ResetUIAsync();
        }
        #endregion
        #endregion
        /// <summary>
        /// Runs when the Change Orders tile is tapped.
        /// </summary>
        private async System.Threading.Tasks.Task NavigateToChangeOrdersAsync()
        {
            // Taps while the summary is loading are ignored.
            if (IsBusy)
            {
                return;
            }

            // Sets LastRefreshTime to DateTime.MinValue before leaving the tab, which the
            // selections tile does not do.
            LastRefreshTime = DateTime.MinValue;

            await
                NavigationHelper.NavigateAsync<IChangeOrderListPageViewModel>(
                    Navigation, _currentProjectHelper.ProjectId);
        }

        /// <summary>
        /// Runs when the Selections tile is tapped.
        /// </summary>
        private async System.Threading.Tasks.Task NavigateToSelectionsAsync()
        {
            if (IsBusy)
            {
                return;
            }

            // Selections take a data transfer object with the detail flag off, whereas change
            // orders take only the project id.
            var dataTransfer = new SelectionsWebViewPageDataTransfer
            {
                ProjectId = _currentProjectHelper.ProjectId,
                IsLoadingForSelectionDetail = false
            };

            await
                NavigationHelper.NavigateAsync<ISelectionListPageViewModel>(
                    Navigation, dataTransfer);
        }

        private async System.Threading.Tasks.Task LoadTabDataAsync()
        {
            await System.Threading.Tasks.Task.CompletedTask;
        }

        private async System.Threading.Tasks.Task ProcessReceivedDataAsync(ProjectFinancialsDataTransfer dataReceived)
        {
            // Indicate that loading from the API has reached completion
            LoadCompleted = true;
            // Set before any check, so the failing paths below also leave the tab marked complete
            // and not busy.
            IsBusy = false;

            // With nothing received and nothing cached there is nothing to show, so only the
            // generic message appears.
            if (dataReceived.IsNull() && _financialsSummaryData.IsNull())
            {
                ShowErrorMessage("Please check your connection or try again later.");
                return;
            }

            // A failed response, or one without financial data, goes to ErrorHappened with its
            // exception and leaves the cached summary unchanged.
            if (dataReceived.IsAssigned() && (dataReceived.ResponseType == LoadDataResponse.Fail || dataReceived.FinancialData == null))
            {
                ErrorHappened(dataReceived.Exception);
                return;
            }

            // Reached with new financial data, or with a null transfer and a cached summary, which
            // is then shown again.
            _financialsSummaryData = dataReceived?.FinancialData ?? _financialsSummaryData;

            // Clients see the budget only when the summary allows it for clients. Client team
            // users always do, and any other user type never does.
            _isCurrentUserCanViewBudgetTab = (UserData.CurrentUserType == UserType.Client && _financialsSummaryData.IsBudgetVisibleToClients) ||
                                        (UserData.CurrentUserType == UserType.ClientTeam);

            await SetUIElementPropertiesAsync();

            // Stamped only after the properties are set, so failed loads keep the previous refresh
            // time.
            LastRefreshTime = DateTime.UtcNow;

            ShowErrorScreen = false;
        }

        /// <summary>
        /// Gets the data sent from another screen/model.
        /// </summary>
        public override void ReceiveData<T>(object dataToReceive)
        {
            // Only messages tagged with the landing page model type are handled; for any other
            // type both branches are skipped.
            if (typeof(T) == typeof(IProjectFinancialsLandingPageViewModel))
            {
                if (dataToReceive is ProjectFinancialsDataTransfer dataReceived)
                {
                    // The processing task is not awaited, so ReceiveData returns before the
                    // properties are filled.
                    ProcessReceivedDataAsync(dataReceived).ConfigureAwait(false);
                }
            }

            // One call carries either a transfer or a response value, so at most one of the two
            // branches runs.
            if (typeof(T) == typeof(IProjectFinancialsLandingPageViewModel) &&
                dataToReceive is LoadDataResponse loadResponse)
            {
                // IsBusy and IsRefreshing both count as busy. Any other response only clears
                // IsBusy and returns, leaving the figures in place.
                IsBusy = loadResponse == LoadDataResponse.IsBusy || loadResponse == LoadDataResponse.IsRefreshing;

                // Inform the page to start loading screen and data
                if (!IsBusy)
                {
                    return;
                }

                // While loading, the completed flag is cleared and the figures are blanked; the
                // reset is not awaited.
                LoadCompleted = false;
                ResetUIAsync().ConfigureAwait(false);
            }
        }
        
        private async System.Threading.Tasks.Task ResetUIAsync()
        {
            // Invoice and cost-to-complete values are not cleared here. The invoice ones are
            // overwritten by the next summary, but the cost-to-complete ones only when that
            // feature is enabled.
            BudgetAdjustmentsTotal = SelectionsTotal = BasePrice = ChangeOrdersTotal = TotalPrice = TotalPayments = 0;
            TotalPriceLabelText = ChangeOrderLabelText = BasePriceLabelText = UserCurrencySymbol = string.Empty;
            IsChangeOrdersLabelVisible = IsSelectionsLabelVisible = IsBudgetAdjustmentsLabelVisible = false;
            _financialsSummaryData = null;

            await System.Threading.Tasks.Task.CompletedTask;
        }

        private async System.Threading.Tasks.Task RetryLoadingTabDataAsync()
        {
            // Asks the landing page model to load again, naming this model as the sender; the
            // result comes back through ReceiveData.
            NavigationHelper.SendDataToModel<IProjectFinancialsSummaryViewModel, IProjectFinancialsLandingPageViewModel>
                (LoadDataRequest.RetryLoadData);

            await System.Threading.Tasks.Task.CompletedTask;
        }

        private async System.Threading.Tasks.Task SetUIElementPropertiesAsync()
        {
            // The symbol comes from the current project and is set before the amounts, which the
            // view formats with it as they change.
            UserCurrencySymbol = _currentProjectHelper.ProjectCurrencySymbol;
            BasePrice = _financialsSummaryData.BasePrice;
            BasePriceLabelText = _financialsSummaryData.BasePriceLabelText;
            SelectionsTotal = _financialsSummaryData.SelectionsTotal;

            ChangeOrdersTotal = _financialsSummaryData.ChangeOrdersTotal;
            ChangeOrderLabelText = _financialsSummaryData.ChangeOrderLabelText;
            TotalPrice = _financialsSummaryData.TotalPrice;
            TotalPriceLabelText = _financialsSummaryData.TotalPriceLabelText;
            TotalPayments = _financialsSummaryData.TotalPayments;
            BudgetAdjustmentsTotal = _financialsSummaryData.BudgetAdjustmentsTotal;

            // The budget adjustments label only shows for the OpenBook financial structure.
            IsBudgetAdjustmentsLabelVisible = _financialsSummaryData.FinancialStructure ==
                                              ProjectFinancialStructure.OpenBook;
            // Invoice data needs invoices both enabled and contributing to financials, while the
            // amount and label below are copied either way.
            IsInvoiceDataVisible = _financialsSummaryData.HasInvoicesEnabled &&
                                   _financialsSummaryData.HasInvoicesContributingToFinancials;
            InvoicedAmountLabelText = _financialsSummaryData.InvoicedAmountLabelText;
            InvoicedAmount = _financialsSummaryData.InvoicedAmount;

            // These flags come from the current project, not from the received summary.
            IsChangeOrdersLabelVisible = _currentProjectHelper.IsProjectChangeOrdersVisible;
            IsSelectionsLabelVisible = _currentProjectHelper.IsProjectSelectionsVisible;

            // Cost to complete
            IsCostToCompleteFeatureEnabled = _persistedDataWrapper.GetObject("IsCostToCompleteEnabledKey", false);
            // The section shows only when the feature is enabled and the user may view the budget,
            // but the values below depend on the feature flag alone.
            ShowCostToComplete = _isCurrentUserCanViewBudgetTab && IsCostToCompleteFeatureEnabled;

            if (IsCostToCompleteFeatureEnabled)
            {
                // Derived here rather than received: a total price of 10000 and payments of 2500
                // give 7500. It reads the TotalPrice and TotalPayments set above, so it must stay
                // after them. With the feature off, these five values keep whatever they held
                // before.
                RemainingBalance = TotalPrice - TotalPayments;
                CostToComplete = _financialsSummaryData.CostToComplete;
                CostToCompleteLabel = _financialsSummaryData.CostToCompleteLabel;
                AmountDueLabelText = _financialsSummaryData.AmountDueLabelText;
                AmountDue = _financialsSummaryData.AmountDue;
            }
            
            await System.Threading.Tasks.Task.CompletedTask;
        }
    }
}
