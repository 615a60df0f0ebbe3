/*
 * Drives a project's budget tab, which fetches nothing itself: the financials landing page view
 * model pushes either a load-state signal or a finished data package into ReceiveData, and refresh
 * or retry requests go back to it through NavigationHelper.SendDataToModel. When a data package
 * succeeds, its summary is stored, turned into grouped rows (overview totals first, then
 * accounting codes sorted by name), and used to set the banner text, banner visibility and
 * currency symbol. Tapping an accounting-code row finds the matching budget line in the stored
 * summary and opens the budget details page. ResetUIAsync clears the stored summary and every
 * bound value.
 */
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.Core.Entities.Responses.Projects.Financials;
using SyreRa.UI.Entities.Commands;
using SyreRa.UI.Entities.DataTransfer.MainTabs.Projects.Financials;
using SyreRa.UI.Entities.DisplayModels.Projects.Financials;
using SyreRa.UI.Entities.Enums;
using SyreRa.UI.Entities.Interfaces;
using SyreRa.UI.Entities.Interfaces.Common;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Financials;
using SyreRa.UI.Entities.Interfaces.Navigation;
using SyreRa.UI.Entities.PageModels.Base;
using MvvmHelpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace SyreRa.UI.Entities.PageModels.MainTabs.Projects.Financials
{
    public class ProjectFinancialsBudgetViewModel : NavigatingViewModel, IProjectFinancialsBudgetViewModel
    {
        private string _clientVisibilityBannerText;
        /// <summary>
        /// Holds the last successful summary. It is set only in ProcessReceivedDataAsync and set to
        /// null in ResetUIAsync, and it is read both when building rows and when resolving a tapped
        /// row.
        /// </summary>
        private ProjectFinancialsSummaryBudgetData _financialsSummaryData;
        private ICurrentProjectHelper _currentProjectHelper;
        private bool _isClientVisibilityBannerVisible;
        private bool _isTbdSelectionBannerVisible;
        private string _userCurrencySymbol;
        private IFeatureHelper _featureHelper;

        public ProjectFinancialsBudgetViewModel(IFeatureHelper featureHelper,
                                                ICurrentProjectHelper currentProject,
                                                IAnalyticsService analyticsService,
                                                IMessageDialogService dialogService,
                                                IUserDataHelper userDataHelper,
                                                INavigationHelper navigationHelper)
                                                : base(analyticsService, dialogService, userDataHelper, navigationHelper)
        {
            _currentProjectHelper = currentProject;
            _featureHelper = featureHelper;

            // A range collection, so that ReplaceRange can swap in all groups at once when data
            // arrives.
            BudgetLineItemsList = new ObservableRangeCollection<Grouping<string, BudgetItemDisplayModel>>();

            // Load does nothing, because tab content only arrives through ReceiveData.
            Load = BaseCommand.FromTask(async () => await LoadTabDataAsync());
            NavigateToBudgetDetails = BaseCommand.FromTask<BudgetItemDisplayModel>(async (c) => await NavigateToBudgetDetailsAsync(c));
            Retry = BaseCommand.FromTask(async () => await RetryLoadingTabDataAsync());
            RefreshData = BaseCommand.FromTask(async () => await RefreshDataAsync());
        }

        /// <summary>
        /// The setter is empty, so any data passed when navigating to this page is discarded.
        /// </summary>
        public override object TransferredData { set { } }

        public ObservableRangeCollection<Grouping<string, BudgetItemDisplayModel>> BudgetLineItemsList { get; set; }

        /// <summary>
        /// Maps the interface's IsBusy onto the base IsBusy, so both views read and write one flag.
        /// </summary>
        bool INavigatingViewModel.IsBusy { get => IsBusy; set => IsBusy = value; }
        public string ClientVisibilityBannerText
        {
            get => _clientVisibilityBannerText;
            set
            {
                _clientVisibilityBannerText = value;
                OnPropertyChanged();
            }
        }

        public bool IsClientVisibilityBannerVisible
        {
            get => _isClientVisibilityBannerVisible;
            set
            {
                _isClientVisibilityBannerVisible = value;
                OnPropertyChanged();
            }
        }

        public bool IsTbdSelectionBannerVisible
        {
            get => _isTbdSelectionBannerVisible;
            set
            {
                _isTbdSelectionBannerVisible = value;
                OnPropertyChanged();
            }
        }

        public ICommand NavigateToBudgetDetails { get; }

        public ICommand RefreshData { get; }
        public string UserCurrencySymbol
        {
            get => _userCurrencySymbol;
            set
            {
                _userCurrencySymbol = value;
                OnPropertyChanged();
            }
        }

        protected override async Task ClearModelData() => await ResetUIAsync();
                

        private async Task LoadTabDataAsync() => await System.Threading.Tasks.Task.CompletedTask;

        private async Task NavigateToBudgetDetailsAsync(BudgetItemDisplayModel selectedModel)
        {
            // Overview rows are totals with no details page. The check compares against the same
            // translated key that SetUIElementPropertiesAsync assigns, so both must use the same
            // resource.
            if (selectedModel.GroupKey == GetTranslation("Overview"))
                return;

            //Find the BudgetLine
            var selectedBudget = _financialsSummaryData.AccountingCodeBudgetLineList.FirstOrDefault(i => i.AccountingCodeId == selectedModel.Id);
            // A row whose Id matches no accounting-code budget line is ignored rather than opening
            // an empty details page.
            if (selectedBudget == null) return;

            ProjectBudgetDetailsDataTransfer transfer = new ProjectBudgetDetailsDataTransfer()
            {
                SelectedBudget = selectedBudget,
                ContractorPerSquareUnitText = _financialsSummaryData.ContractorPerSquareUnitText
            };

            await NavigationHelper.NavigateAsync<IBudgetDetailsPageViewModel>(Navigation, transfer);
        }

        private async Task ProcessReceivedDataAsync(ProjectFinancialsDataTransfer dataReceived)
        {
            // Busy and refreshing are cleared before the outcome is checked, so the failure path
            // also stops the spinners.
            LoadCompleted = true;
            IsBusy = IsRefreshing = false;

            // On a Fail response or missing data, the exception goes to ErrorHappened and the
            // stored summary is left unchanged.
            if (dataReceived.ResponseType == LoadDataResponse.Fail || dataReceived.FinancialData == null)
            {
                ErrorHappened(dataReceived.Exception);

                return;
            }

            _financialsSummaryData = dataReceived.FinancialData;

            await SetUIElementPropertiesAsync();
            // The error screen is hidden only after all bound values have been set from the new
            // data.
            ShowErrorScreen = false;
        }

        public override void ReceiveData<T>(object dataToReceive)
        {
            // Only messages typed for the landing page view model are handled. The processing task
            // is not awaited, so ReceiveData returns before the rows are built.
            if (typeof(T) == typeof(IProjectFinancialsLandingPageViewModel) && dataToReceive is ProjectFinancialsDataTransfer financialsData)
                ProcessReceivedDataAsync(financialsData).ConfigureAwait(false);

            if (typeof(T) == typeof(IProjectFinancialsLandingPageViewModel) && dataToReceive is LoadDataResponse request)
            {
                // While a refresh is running, only an IsBusy signal gets through. If IsRefreshing
                // is true and Fail arrives, nothing happens; if IsRefreshing is false, any signal
                // sets busy and clears the tab.
                if (request != LoadDataResponse.IsBusy && IsRefreshing) return;

                IsBusy = true;
                LoadCompleted = false;

                ResetUIAsync().ConfigureAwait(false);
            }
        }

        private async Task RefreshDataAsync()
        {
            // Set before the request is sent, so that the guard in ReceiveData treats the landing
            // page's reply as part of this refresh. ProcessReceivedDataAsync clears it.
            IsRefreshing = true;

            // The landing page view model handles the request and answers through ReceiveData.
            NavigationHelper.SendDataToModel<IProjectFinancialsBudgetViewModel, IProjectFinancialsLandingPageViewModel>(LoadDataRequest.RefreshData);

            await System.Threading.Tasks.Task.CompletedTask;
        }

        private async Task ResetUIAsync()
        {
            _financialsSummaryData = null;
            BudgetLineItemsList.Clear();
            IsTbdSelectionBannerVisible = IsClientVisibilityBannerVisible = false;
            ClientVisibilityBannerText = UserCurrencySymbol = string.Empty;

            await System.Threading.Tasks.Task.CompletedTask;
        }

        private async Task RetryLoadingTabDataAsync()
        {
            // Retry changes no local state and relies wholly on the landing page sending fresh
            // signals back.
            NavigationHelper.SendDataToModel<IProjectFinancialsBudgetViewModel, IProjectFinancialsLandingPageViewModel>(LoadDataRequest.RetryLoadData);

            await System.Threading.Tasks.Task.CompletedTask;
        }

        private void SetClientBannerVisibilityText(string resourceName) => ClientVisibilityBannerText = GetTranslation(resourceName);


        private async Task SetUIElementPropertiesAsync()
        {
            // The banner resource name is a prefix chosen by financial structure plus a suffix
            // chosen by client visibility. For example, FixedPrice with a visible budget gives
            // "FixedPriceProject_ClientSideBudget_Visible", and any structure other than
            // FixedPrice takes the OpenBook prefix.
            string fixedPriceResourceText = "FixedPriceProject_";
            string openBookResourceText = "OpenBookProject_";
            string clientBudgetVisibleResourceText = "ClientSideBudget_Visible";
            string clientBudgetInVisibleResourceText = "ClientSideBudget_InVisible";

            string resourceName = _financialsSummaryData.FinancialStructure == ProjectFinancialStructure.FixedPrice ? fixedPriceResourceText : openBookResourceText;

            var finalList = new List<BudgetItemDisplayModel>();
            // Totals are added before accounting codes. GroupBy keeps keys in the order they are
            // first seen, so the Overview group is listed first.
            finalList.AddRange(_financialsSummaryData.TotalsLineList.Select(i => GetDisplayItem(i, GetTranslation("Overview"))));
            // Accounting codes are sorted by DisplayName before mapping, so rows inside that group
            // appear alphabetically.
            finalList.AddRange(_financialsSummaryData.AccountingCodeBudgetLineList.OrderBy(item => item.DisplayName).Select(i => GetDisplayItem(i, GetTranslation("Accounting_Code"))));

            if (_financialsSummaryData.IsBudgetVisibleToClients)
                resourceName += clientBudgetVisibleResourceText;
            else
                resourceName += clientBudgetInVisibleResourceText;

            SetClientBannerVisibilityText(resourceName);

            var groupedList = finalList.GroupBy(i => i.GroupKey).Select(i => new Grouping<string, BudgetItemDisplayModel>(i.Key, i));

            // Replaces all groups in one step instead of appending to the old rows.
            BudgetLineItemsList.ReplaceRange(groupedList);

            // The client banner is shown only to contractor users whose contractor has the
            // client-access feature enabled. This check is awaited after the rows are already
            // shown.
            bool hasClientLoginAccessEnabled = await _featureHelper.IsFeatureEnabled(FeatureType.EnableClientAccess, UserData.ContractorId);
            IsClientVisibilityBannerVisible = UserInfo.CoConUserType == UserType.Contractor && hasClientLoginAccessEnabled;
            IsTbdSelectionBannerVisible = _financialsSummaryData.IsBudgetIncludesTBDSelection;
            // The currency symbol comes from the current project helper, not from the received
            // summary.
            UserCurrencySymbol = _currentProjectHelper.ProjectCurrencySymbol;

            await System.Threading.Tasks.Task.CompletedTask;
        }

        /// <summary>
        /// Maps one budget line to a row: the second column holds revised and original budget, and
        /// the third holds projected total and its difference from revised budget. A null line
        /// yields null.
        /// </summary>
        private BudgetItemDisplayModel GetDisplayItem(AccountingCodeBudgetLineItem lineItem, string key)
        {
            if (lineItem != null)
            {
                return new BudgetItemDisplayModel()
                {
                    GroupKey = key,
                    Id = lineItem.AccountingCodeId,
                    FirstColumnText = lineItem.DisplayName,
                    SecondColumnPrimaryValue = lineItem.RevisedBudgetAmount,
                    SecondColumnSecondaryValue = lineItem.BudgetAmount,
                    ThirdColumnPrimaryValue = lineItem.ProjectedTotalAmount,
                    ThirdColumnSecondaryValue = lineItem.DifferenceFromRevisedBudgetTotalAmount,
                    ThirdColumnSecondaryColor = lineItem.DisplayName == GetTranslation("Profit") ? SetColorCodingForProfit(lineItem.DifferenceFromRevisedBudgetTotalAmount) : SetColorCoding(lineItem.DifferenceFromRevisedBudgetTotalAmount)
                }; ;
            }
            return null;
        }

        /// <summary>
        /// Colours are looked up by key in the application resources and cast to Color, so each key
        /// must exist there and hold a Color.
        /// </summary>
        private Color SetColorCodingForProfit(decimal inputDecimal)
        {
            if (inputDecimal < 0)
                return (Color)Application.Current.Resources["Red700"];
            else if (inputDecimal > 0)
                return (Color)Application.Current.Resources["Green700"];
            else
                return (Color)Application.Current.Resources["DarkTextGrayColor"];
        }

        /// <summary>
        /// For rows other than Profit, a negative difference is green and a positive one red, the
        /// opposite of SetColorCodingForProfit.
        /// </summary>
        private Color SetColorCoding(decimal inputDecimal)
        {
            if (inputDecimal < 0)
                return (Color)Application.Current.Resources["Green700"];
            else if (inputDecimal > 0)
                return (Color)Application.Current.Resources["Red700"];
            else
                return (Color)Application.Current.Resources["DarkTextGrayColor"];
        }

    }
}
