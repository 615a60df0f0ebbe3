/*
 * Shows the estimated hours behind one budget line, using a BudgetHourDetails object handed to the
 * view model through TransferredData. Load and Retry both run LoadDataAsync, which sets IsBusy and
 * LoadCompleted around LoadDataInternalAsync. That method fills the page's totals, title and row
 * list from the stored details, with no service call. Tapping a row opens the selection list page
 * in its selection-detail mode for that row, using the current project's id.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.Core.Entities.Responses.Projects.Hours;
using SyreRa.UI.Entities.Commands;
using SyreRa.UI.Entities.DataTransfer.MainTabs.Projects.SpecsAndSelections;
using SyreRa.UI.Entities.DisplayModels.Projects.Hours;
using SyreRa.UI.Entities.Extensions.MainTabs.Projects.Hours;
using SyreRa.UI.Entities.Interfaces;
using SyreRa.UI.Entities.Interfaces.Common;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Hours;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Selections;
using SyreRa.UI.Entities.Interfaces.Navigation;
using SyreRa.UI.Entities.PageModels.Base;
using MvvmHelpers;

namespace SyreRa.UI.Entities.PageModels.MainTabs.Projects.Hours
{
    public class BudgetEstimatedHoursPageViewModel : NavigatingViewModel, IBudgetEstimatedHoursPageViewModel
    {
        private string _pageTitle;
        private string _pageSubTitle;
        private string _totalOriginalHours;
        private string _totalRevisedHours;

        private readonly ICurrentProjectHelper _currentProjectHelper;
        /// <summary>
        /// Written only by the TransferredData setter and read by each load; it stays null until a
        /// BudgetHourDetails is transferred.
        /// </summary>
        private BudgetHourDetails _budgetHourDetails;
        private ObservableRangeCollection<BudgetEstimatedHourDisplayModel> _estimateHoursDisplayList;

        public BudgetEstimatedHoursPageViewModel(
            ICurrentProjectHelper currentProjectHelper,
            IAnalyticsService analyticsService,
            IMessageDialogService dialogService,
            IUserDataHelper userDataHelper,
            INavigationHelper navigationHelper)
            : base(analyticsService, dialogService, userDataHelper, navigationHelper)
        {
            _currentProjectHelper = currentProjectHelper;

            EstimatedHoursDisplayList = new ObservableRangeCollection<BudgetEstimatedHourDisplayModel>();

            // Load and Retry take the same path with no cache or time check, so each run rebuilds
            // the page from the stored details.
            Load = BaseCommand.FromTask(async () => await LoadDataAsync());
            Retry = BaseCommand.FromTask(async () => await LoadDataAsync());
            NavigateToSpecSelectionDetailWebViewPage = BaseCommand.FromTask<BudgetEstimatedHourDisplayModel>(async (s) => await NavigateToSpecSelectionDetailWebViewPageAsync(s));
        }

        private async Task LoadDataAsync()
        {
            IsBusy = true;
            LoadCompleted = false;

            await LoadDataInternalAsync();

            LoadCompleted = true;
            IsBusy = false;

            await Task.CompletedTask;
        }

        /// <summary>
        /// Nothing is reset here: the stored details and the bound list stay until the next load
        /// replaces them.
        /// </summary>
        protected override Task ClearModelData()
        {
            return Task.CompletedTask;
        }

        #region Bound
        public override object TransferredData
        {
            set
            {
                // Values of any other type, including null, are ignored, and the details set
                // earlier stay in place.
                if (!(value is BudgetHourDetails budgetHourObjects))
                    return;

                _budgetHourDetails = budgetHourObjects;
            }
        }
        public string PageSubTitle
        {
            get => _pageSubTitle;
            set { _pageSubTitle = value; OnPropertyChanged(); }
        }

        public string PageTitle
        {
            get => _pageTitle;
            set { _pageTitle = value; OnPropertyChanged(); }
        }

        public string TotalRevisedHours
        {
            get => _totalRevisedHours;
            set { _totalRevisedHours = value; OnPropertyChanged(); }
        }

        public string TotalOriginalHours
        {
            get => _totalOriginalHours;
            set { _totalOriginalHours = value; OnPropertyChanged(); }
        }

        public ObservableRangeCollection<BudgetEstimatedHourDisplayModel> EstimatedHoursDisplayList
        {
            get => _estimateHoursDisplayList;
            set { _estimateHoursDisplayList = value; OnPropertyChanged(); }
        }

        public System.Windows.Input.ICommand NavigateToSpecSelectionDetailWebViewPage { get; }
        #endregion

        #region Methods
        private async Task LoadDataInternalAsync()
        {
            try
            {
                // "N" formats with group separators and two decimals in the current culture; for
                // example, 1234.5 shows as 1,234.50 under en-US.
                TotalOriginalHours = _budgetHourDetails.OriginalHours.ToString("N");
                TotalRevisedHours = _budgetHourDetails.RevisedHours.ToString("N");

                PageTitle = GetTranslation("EstimatedHours", false, false);
                PageSubTitle = _budgetHourDetails.AccountingCodeDisplayName;

                // Each selection is mapped through its extension method, and ReplaceRange swaps
                // the whole contents in one change rather than adding items one at a time.
                var displayList = _budgetHourDetails.BudgetHourSelectionList.Select(i => i.GetBudgetEstimatedHourDisplayModel()).ToList();
                EstimatedHoursDisplayList.ReplaceRange(displayList);

                ShowErrorScreen = false;

                await Task.CompletedTask;
            }
            catch (Exception ex)
            {
                // If no details were ever transferred, the first dereference above throws and the
                // error is handled here before any property is set.
                ErrorHappened(ex);
            }
        }

        private async Task NavigateToSpecSelectionDetailWebViewPageAsync(BudgetEstimatedHourDisplayModel selectedItem)
        {
            // Taps are ignored while a load is running, so navigation cannot start while the list
            // is being rebuilt.
            if (selectedItem == null || IsBusy)
                return;

            // The project id comes from the current-project helper, not from the transferred
            // details, and the tapped row's ItemId becomes the selection to open.
            var dataTransfer = new SelectionsWebViewPageDataTransfer
            {
                ProjectId = _currentProjectHelper.ProjectId,
                IsLoadingForSelectionDetail = true,
                SelectionId = selectedItem.ItemId
            };
            await NavigationHelper.NavigateAsync<ISelectionListPageViewModel>(Navigation, dataTransfer, false, null);
        }
        #endregion

        #region Interface Memebers
        /// <summary>
        /// The explicit implementation maps the interface's IsBusy onto the base property, so both
        /// names read and write one flag.
        /// </summary>
        bool INavigatingViewModel.IsBusy
        {
            get => IsBusy;
            set => IsBusy = value;
        }
        #endregion
    }
}
