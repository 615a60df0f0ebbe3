/*
 * Loads the current project's budget hours against actuals from IBudgetedHoursService and binds
 * the remaining-hours total and one row per budget hour. Load, Retry and pull-to-refresh all pass
 * through LoadDataInternalAsync, which fetches only when the list is empty, the project changed,
 * or NeedsToRefresh reports the data stale for the given window. After a successful fetch, the
 * view model records the loaded project id and LastRefreshTime, which the next load checks.
 * Tapping a row finds its budget hour in the cached response and opens the details page. When that
 * page sends back true, ReceiveData resets LastRefreshTime so the next load is not skipped by the
 * time check.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using SyreRa.Core.Entities.Constants;
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.Core.Entities.Interfaces.Services;
using SyreRa.Core.Entities.Responses.Projects.Hours;
using SyreRa.UI.Entities.Commands;
using SyreRa.UI.Entities.DisplayModels.Projects.Hours;
using SyreRa.UI.Entities.Extensions.MainTabs.Projects.Hours;
using SyreRa.UI.Entities.Interfaces;
using SyreRa.UI.Entities.Interfaces.Common;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Hours;
using SyreRa.UI.Entities.Interfaces.Navigation;
using SyreRa.UI.Entities.PageModels.Base;
using MvvmHelpers;
using Xamarin.Forms;

namespace SyreRa.UI.Entities.PageModels.MainTabs.Projects.Hours
{
    public class BudgetedHoursPageViewModel : NavigatingViewModel, IBudgetedHoursPageViewModel
    {
        private readonly IBudgetedHoursService _budgetedHoursService;
        private readonly ICurrentProjectHelper _currentProjectHelper;
        /// <summary>
        /// The project whose data is loaded. It starts at 0 and changes only after a successful
        /// fetch, so a failed fetch does not count as loaded.
        /// </summary>
        private int _projectId;
        private string _totalHoursDisplayText;
        private bool _isBudgetHoursListEmpty;
        /// <summary>
        /// The last fetched response. Navigation looks up budget hours in it by cost code.
        /// </summary>
        private BudgetHoursToActualsResponse _budgetHoursToActualsResponse;
        private string _pageSubTitle;

        public BudgetedHoursPageViewModel(
            IBudgetedHoursService budgetedHoursService,
            ICurrentProjectHelper currentProjectHelper,
            IAnalyticsService analyticsService,
            IMessageDialogService dialogService,
            IUserDataHelper userDataHelper,
            INavigationHelper navigationHelper)
            : base(analyticsService, dialogService, userDataHelper, navigationHelper)
        {
            _budgetedHoursService = budgetedHoursService;
            _currentProjectHelper = currentProjectHelper;

            BudgetedHoursDisplayList = new ObservableRangeCollection<BudgetHourListItemDisplayModel>();

            // Retry passes 1 second to NeedsToRefresh in place of the shared threshold that Load
            // uses.
            Load = BaseCommand.FromTask(() => LoadDataAsync(ClientConstants.NeedsToRefreshTimeInSeconds));
            Retry = BaseCommand.FromTask(() => LoadDataAsync(1));
            RefreshBudgetHoursList = new Command(async () => await RefreshBudgetHoursListAsync());

            // The command parameter is cast straight to int, so the view must bind a cost code id.
            NavigateToBudgetedHourDetailsPage = BaseCommand.FromTask(async (object s) => await NavigateToBudgetedHourDetailsPageAsync((int)s));
        }

        /// <summary>
        /// Setting IsBudgetHoursListEmpty to true makes the next load fetch whatever the time check
        /// or project id says.
        /// </summary>
        protected override Task ClearModelData()
        {
            TotalHoursDisplayText = string.Empty;
            IsBudgetHoursListEmpty = true;
            BudgetedHoursDisplayList.Clear();

            return Task.CompletedTask;
        }

        #region Bound
        public ObservableRangeCollection<BudgetHourListItemDisplayModel> BudgetedHoursDisplayList { get; set; }
        public string TotalHoursDisplayText
        {
            get => _totalHoursDisplayText;
            set { _totalHoursDisplayText = value; OnPropertyChanged(); }
        }
        public System.Windows.Input.ICommand RefreshBudgetHoursList { get; }
        public bool IsBudgetHoursListEmpty
        {
            get => _isBudgetHoursListEmpty;
            set { _isBudgetHoursListEmpty = value; OnPropertyChanged(); }
        }

        public string PageSubTitle
        {
            get => _pageSubTitle;
            set { _pageSubTitle = value; OnPropertyChanged(); }
        }

        public System.Windows.Input.ICommand NavigateToBudgetedHourDetailsPage { get; }
        #endregion

        #region Methods
        private async Task LoadDataAsync(int secondsToRefresh)
        {
            LoadCompleted = false;
            IsBusy = true;

            await LoadDataInternalAsync(secondsToRefresh);

            LoadCompleted = true;
            IsBusy = false;
        }

        private async Task RefreshBudgetHoursListAsync()
        {
            // This stops overlapping pull-to-refresh runs. It uses IsRefreshing and leaves IsBusy
            // and LoadCompleted alone.
            if (IsRefreshing)
                return;

            IsRefreshing = true;

            await LoadDataInternalAsync(1);

            IsRefreshing = false;
        }

        private async Task LoadDataInternalAsync(int secondsToRefresh)
        {
            try
            {
                // For example, on the first load _projectId is still 0, so any nonzero current id
                // forces a fetch, and so does switching projects.
                var isProjectIdInMemory = _projectId == _currentProjectHelper.ProjectId;

                PageSubTitle = _currentProjectHelper.ProjectName;

                // One true condition is enough: the list is empty, the data is stale for this
                // window, or another project is current.
                if (IsBudgetHoursListEmpty
                    || NeedsToRefresh(TimeSpan.FromSeconds(secondsToRefresh))
                    || !isProjectIdInMemory)
                {
                    _budgetHoursToActualsResponse = await _budgetedHoursService.GetBudgetHoursToActualsAsync(_currentProjectHelper.ProjectId);

                    await SetUIElementsAsync();

                    // The project id and LastRefreshTime are recorded only after the UI is filled;
                    // an exception skips both, so the next load fetches again.
                    _projectId = _currentProjectHelper.ProjectId;

                    ShowErrorScreen = false;
                    LastRefreshTime = DateTime.UtcNow;
                }
            }
            catch (Exception ex)
            {
                ErrorHappened(ex);
            }
        }

        private async Task SetUIElementsAsync()
        {
            TotalHoursDisplayText = _budgetHoursToActualsResponse.BudgetHoursToActuals.RemainingHoursTotal.ToString("N");

            var displayList = _budgetHoursToActualsResponse.BudgetHoursToActuals.BudgetHourList.Select(i => i.GetBudgetHourListItemDisplayModel()).ToList();
            // An empty result leaves IsBudgetHoursListEmpty true, so every later load fetches
            // again until the list has items.
            IsBudgetHoursListEmpty = !displayList.Any();

            BudgetedHoursDisplayList.ReplaceRange(displayList);

            await Task.CompletedTask;
        }

        private async Task NavigateToBudgetedHourDetailsPageAsync(int costCodeId)
        {
            // Taps during a load or a refresh are ignored, so the lookup below never runs while
            // the response is being replaced.
            if (IsRefreshing || IsBusy)
                return;

            // Rows are matched by cost code id. With duplicates the first entry wins, and an
            // unknown id leads to no navigation.
            var budgetHour = _budgetHoursToActualsResponse.BudgetHoursToActuals.BudgetHourList.FirstOrDefault(i => i.CostCodeId == costCodeId);

            if (budgetHour == null)
                return;

            // The budget hour object itself is passed as the details page's data.
            await NavigationHelper.NavigateAsync<IBudgetedHourDetailsPageViewModel>(Navigation, budgetHour, true, null);
        }
        #endregion

        #region Interface Members
        public override void ReceiveData<T>(object dataToReceive)
        {
            // Only a true value sent from the details page marks the data stale; other senders or
            // values change nothing.
            if (typeof(T) == typeof(IBudgetedHourDetailsPageViewModel)
                && dataToReceive is bool shouldRefresh && shouldRefresh)
            {
                // DateTime.MinValue is the earliest possible time, so the next time check sees the
                // data as old as it can be.
                LastRefreshTime = DateTime.MinValue;
            }
        }

        /// <summary>
        /// This overwrites the stamp that the load's time check reads.
        /// </summary>
        public void SetLastRefreshTime(DateTime dateTime)
        {
            LastRefreshTime = dateTime;
        }

        /// <summary>
        /// The explicit implementation maps the interface's IsBusy onto the base property, so both
        /// names share one flag.
        /// </summary>
        bool INavigatingViewModel.IsBusy
        {
            get => IsBusy;
            set => IsBusy = value;
        }
        #endregion
    }
}
