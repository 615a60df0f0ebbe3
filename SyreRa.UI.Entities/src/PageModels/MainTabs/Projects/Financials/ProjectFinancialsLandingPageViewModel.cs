/*
 * Drives a project's financials landing page: it holds the page title and subtitle, builds the
 * Summary and Budget tabs, and fetches the project's financial data for them. A project arrives
 * through ReceiveData and is stored in the shared financials helper, and the Load command then
 * fetches the data and passes one transfer object to both tab models. The first successful fetch
 * builds the tabs, and later fetches only update the existing ones. The tab models can ask for a
 * reload through ReceiveData, and that reload takes the same path. The time of the last successful
 * fetch decides whether a later Load call fetches again.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.Core.Entities.Interfaces.Services;
using SyreRa.UI.Entities.Commands;
using SyreRa.UI.Entities.DataTransfer.MainTabs.Projects.Financials;
using SyreRa.UI.Entities.Enums;
using SyreRa.UI.Entities.PageModels.Base;
using SyreRa.UI.Entities.ViewModels;
using SyreRa.UI.Entities.Interfaces;
using SyreRa.UI.Entities.Interfaces.Common;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Financials;
using MvvmHelpers;
using MvvmHelpers.Interfaces;
using MvvmHelpers.Commands;
using SyreRa.Core.Entities.Responses.Projects;
using System.Collections.ObjectModel;
using SyreRa.UI.Entities.Interfaces.Navigation;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects;

namespace SyreRa.UI.Entities.PageModels.MainTabs.Projects.Financials
{
    public sealed class ProjectFinancialsLandingPageViewModel : NavigatingViewModel, IProjectFinancialsLandingPageViewModel
    {
        /// <summary>
        /// Shared with the tab models; holds the current project and contractor ids, the
        /// new-project flag and the user's currency symbol.
        /// </summary>
        private readonly IProjectFinancialsHelper _projectFinancialsHelper;
        private readonly IProjectFinancialsService _projectFinancialsService;
        /// <summary>
        /// Staging list for tab view models; it is cleared and refilled before each build and then
        /// copied into TabsList in one AddRange call.
        /// </summary>
        private readonly ObservableCollection<CustomTabViewModel> _tabsToAdd;

        /// <summary>
        /// A five-minute window: Load only fetches again when NeedsToRefresh reports true for this
        /// span, unless the project changed or no tabs exist.
        /// </summary>
        private const int SecondsToInitialLoad = 300;

        /// <summary>
        /// Records whether tabs existed when the current fetch began, so a failed reload does not
        /// replace tabs that are already shown with the error screen.
        /// </summary>
        private bool _areTabsConstructed;
        private int _previousProjectId;
        private string _pageSubTitle;
        private string _pageTitle;
        private bool _isLandscapeMode;
        private string _projectName;

        public ProjectFinancialsLandingPageViewModel(
            IProjectFinancialsHelper projectFinancialsHelper,
            IProjectFinancialsService projectFinancialsService,
            IAnalyticsService analyticsService,
            IMessageDialogService dialogService,
            IUserDataHelper userDataHelper,
            INavigationHelper navigationHelper
            ) : base(analyticsService, dialogService, userDataHelper, navigationHelper)
        {
            // A sentinel that no real project id is expected to match, so the first project
            // received is handled as a newly selected one.
            _previousProjectId = -9999;
            _projectFinancialsHelper = projectFinancialsHelper;
            _projectFinancialsService = projectFinancialsService;
            _projectName = string.Empty;
            _tabsToAdd = new ObservableCollection<CustomTabViewModel>();

            IsBusy = false;

            Load = BaseCommand.FromTask<LoadDataRequest>(
                async e =>
                {
                    await LoadCommonTabDataAsync(SecondsToInitialLoad, e);
                });

            PopOutWhenViewFinancialsPermissionDenied = BaseCommand.FromTask(
                async () =>
                {
                    await PopOutWhenViewFinancialsPermissionDeniedAsync();
                });

            Retry = BaseCommand.FromTask(
                async () =>
                {
                    // Retry passes a one-second window, so almost any time since the last fetch
                    // counts as stale and it reloads.
                    await LoadCommonTabDataAsync(1, LoadDataRequest.RetryLoadData);
                });

            TabsList = new ObservableRangeCollection<CustomTabViewModel>();
        }

        public override object TransferredData { set 
            {
                // left unnecessarily blank to circumvent automatic binding maps exceptions for generic ICommands in the base view model
            } }

        public string PageTitle
        {
            get => _pageTitle;

            set
            {
                _pageTitle = value;
                OnPropertyChanged(nameof(PageTitle));
            }
        }

        public string PageSubTitle
        {
            get => _pageSubTitle;

            set
            {
                _pageSubTitle = value;
                OnPropertyChanged(nameof(PageSubTitle));
            }
        }

        public bool IsLandscapeMode
        {
            get => _isLandscapeMode;

            set
            {
                _isLandscapeMode = value;
                OnPropertyChanged(nameof(IsLandscapeMode));
                // Landscape mode hides the subtitle; returning to portrait shows the stored
                // project name again.
                PageSubTitle = _isLandscapeMode ? string.Empty : _projectName;
            }
        }

        bool INavigatingViewModel.IsBusy { get => IsBusy; set => IsBusy = value; }

        public ICommand PopOutWhenViewFinancialsPermissionDenied { get; set; }

        public ObservableRangeCollection<CustomTabViewModel> TabsList { get; set; }

        public override void ReceiveData<T>(object dataToReceive)
        {
            // The overview page sends the selected project; the update task is started without
            // being awaited, so this method returns before it completes.
            if (typeof(T) == typeof(IProjectOverviewPageViewModel)
                    && dataToReceive is ProjectBasicInfo castedProjectInfo && !IsBusy)
                UpdateTabsAndLandingPageElements(castedProjectInfo).ConfigureAwait(false);

            // The Summary and Budget tabs can ask for a reload of the shared data; the request is
            // ignored while a load is in progress.
            if ((typeof(T) == typeof(IProjectFinancialsSummaryViewModel) ||
                typeof(T) == typeof(IProjectFinancialsBudgetViewModel))
                    && dataToReceive is LoadDataRequest responseDataAfterCreatingNewRFQ && !IsBusy)
                LoadDataInternalAsync(responseDataAfterCreatingNewRFQ).ConfigureAwait(false);

            // Budget details asks for a refresh with true; a false value does nothing.
            if (typeof(T) == typeof(IBudgetDetailsPageViewModel) && dataToReceive is bool forceRefresh && forceRefresh)
            {
                // When NeedsToRefresh reports true for the five-minute window, the method returns
                // here without loading; otherwise it reloads with RefreshData.
                if (NeedsToRefresh(TimeSpan.FromSeconds(SecondsToInitialLoad)))
                    return;

                LoadDataInternalAsync(LoadDataRequest.RefreshData).ConfigureAwait(false);
            }
        }

        protected override Task ClearModelData()
        {
            // -1 marks that no contractor or project is selected in the shared helper.
            _projectFinancialsHelper.CurrentContractorId = -1;
            _projectFinancialsHelper.CurrentProjectId = -1;
            PageTitle = string.Empty;
            PageSubTitle = string.Empty;
            TabsList.Clear();

            return Task.CompletedTask;
        }

        private async Task ConstructTabsAsync(ProjectFinancialsDataTransfer response)
        {
            bool shouldAddBudgetTab = false;

            _tabsToAdd.Clear();

            // Only the Summary tab receives the fetched data when it is set up; the Budget tab
            // gets its data later through SendDataToModel.
            _tabsToAdd.Add(new CustomTabViewModel
            {
                TabHeader = GetTranslation("ProjectFinancialsTabs_Summary"),
                TabPosition = 0,
                TemplatedView = NavigationHelper.SetupModelAndGetView<IProjectFinancialsSummaryViewModel>(null, response, false)
            });

            // The budget tab needs cost codes. The contractor's users always see it; clients see it
            // only when the budget is shared with them; any other user type never does.
            if (response.FinancialData.UsesCostCodes)
                switch (UserData.CurrentUserType)
                {
                    /* NOTE In here we only display the Budget tab to either the contractor's users or Clients.
                   * If any other type of user, we don't display the Budget tab at all. */
                    case Core.Entities.Enums.UserType.Contractor:
                        shouldAddBudgetTab = true;
                        break;

                    case Core.Entities.Enums.UserType.OneTimeClient when response.FinancialData.IsBudgetVisibleToClients:
                        // Falls through to the contractor case to set the same flag.
                        goto case Core.Entities.Enums.UserType.Contractor;
                }

            if (shouldAddBudgetTab)
            {
                _tabsToAdd.Add(new CustomTabViewModel
                {
                    TabHeader = GetTranslation("Budget"),
                    TabPosition = 1,
                    TemplatedView = NavigationHelper.SetupModelAndGetView<IProjectFinancialsBudgetViewModel>()
                });
            }

            TabsList.AddRange(_tabsToAdd);
            // Clearing the flag means a later Load call does not rebuild the tabs merely because a
            // project was once selected.
            _projectFinancialsHelper.IsNewProjectSelected = false;

            await Task.CompletedTask;
        }

        private LoadDataResponse GetResponseType(LoadDataRequest request)
        {
            // InitialLoad and RetryLoadData show the full busy indicator; other requests show the
            // refresh indicator on the tabs that are already shown.
            if (request == LoadDataRequest.InitialLoad || request == LoadDataRequest.RetryLoadData)
                return LoadDataResponse.IsBusy;

            // Return Refreshing for requests "RefreshData".
            return LoadDataResponse.IsRefreshing;
        }

        private async Task LoadCommonTabDataAsync(int secondsToRefresh, LoadDataRequest request = LoadDataRequest.InitialLoad)
        {
            // Example: if the tabs were built two minutes ago for the same project, none of the
            // three conditions holds and only the busy flags below are reset.
            if (NeedsToRefresh(TimeSpan.FromSeconds(secondsToRefresh))
                            || _projectFinancialsHelper.IsNewProjectSelected
                            || TabsList.IsEmpty())
            {
                IsBusy = true;
                LoadCompleted = false;

                // Emptying TabsList makes LoadDataInternalAsync find no tabs, so it rebuilds them
                // after a successful fetch.
                if (TabsList.Any())
                    TabsList.Clear();

                await LoadDataInternalAsync(request);
            }

            // Runs whether or not a fetch happened, so the page always ends in a loaded, idle
            // state.
            IsBusy = false;
            LoadCompleted = true;
        }

        private async Task LoadDataInternalAsync(LoadDataRequest request)
        {
            // Captured before the await, so this stays the state of the tabs when the fetch
            // started.
            _areTabsConstructed = TabsList.Any();

            var dataTransfer = new ProjectFinancialsDataTransfer
            {
                RequestType = request,
                ResponseType = GetResponseType(request)
            };

            try
            {
                await SetBusyStateAsync(dataTransfer.ResponseType);

                // Fetches by the project id that UpdateTabsAndLandingPageElements stored in the
                // helper.
                dataTransfer.FinancialData = await _projectFinancialsService.GetProjectFinancialsSummaryBudgetData
                    (_projectFinancialsHelper.CurrentProjectId);

                _projectFinancialsHelper.UserCurrencySymbol = dataTransfer.FinancialData.UserCurrencySymbol;

                dataTransfer.ResponseType = LoadDataResponse.Success;
                // Set only on success, so after a failed fetch the next staleness check still
                // measures from the last good load.
                LastRefreshTime = DateTime.UtcNow;
            }
            catch (Exception ex)
            {
                // The exception goes into the transfer object so the tabs also receive the
                // failure, along with the Fail response type.
                dataTransfer.Exception = ex;
                dataTransfer.ResponseType = LoadDataResponse.Fail;
            }

            // Both tabs receive the result, success or failure, so each can stop its busy
            // indicator.
            NavigationHelper.SendDataToModel<IProjectFinancialsLandingPageViewModel, IProjectFinancialsSummaryViewModel>(dataTransfer);
            NavigationHelper.SendDataToModel<IProjectFinancialsLandingPageViewModel, IProjectFinancialsBudgetViewModel>(dataTransfer);

            // The error screen is shown only when no tabs exist yet; if tabs are shown, a failure
            // leaves them in place and each tab handles the Fail result itself.
            if (dataTransfer.ResponseType == LoadDataResponse.Fail && !_areTabsConstructed)
            {
                ErrorHappened(dataTransfer.Exception);
                return;
            }

            ShowErrorScreen = false;

            if (!_areTabsConstructed)
            {
                // Tabs are built only on the first success; later fetches only update the tabs
                // that already exist through the data sent above.
                await ConstructTabsAsync(dataTransfer);
                return;
            }
        }

        private async Task PopOutWhenViewFinancialsPermissionDeniedAsync()
        {
            // Sends true to the overview page before leaving this page.
            NavigationHelper.SendDataToModel<IProjectFinancialsLandingPageViewModel, IProjectOverviewPageViewModel>(true);
            await NavigationHelper.PopAsync(Navigation);
        }

        private async Task SetBusyStateAsync(LoadDataResponse response)
        {
            /* NOTE: Even if IsBusy == True, the View needs to be notified if we are refreshing, if not then the busy
           indicator doesn't start spinning/same for stop spinning upon completion. */
            NavigationHelper.SendDataToModel<IProjectFinancialsLandingPageViewModel, IProjectFinancialsSummaryViewModel>(response);
            // Both tab models get the same busy or refreshing state, whether or not their tab was
            // added.
            NavigationHelper.SendDataToModel<IProjectFinancialsLandingPageViewModel, IProjectFinancialsBudgetViewModel>(response);

            await Task.CompletedTask;
        }

        private async Task UpdateTabsAndLandingPageElements(ProjectBasicInfo projectInfo)
        {
            var titlePrefix = GetTranslation("Financials");
            PageTitle = titlePrefix;
            PageSubTitle = projectInfo.Name;
            _projectName = projectInfo.Name;

            // A different project clears the tabs and updates the helper; the fetch itself happens
            // later, when the Load command runs LoadCommonTabDataAsync and sees
            // IsNewProjectSelected.
            if (_previousProjectId != projectInfo.ProjectId)
            {
                TabsList.Clear();
                _tabsToAdd.Clear();

                _previousProjectId = projectInfo.ProjectId;
                _projectFinancialsHelper.CurrentContractorId = projectInfo.ContractorId;
                _projectFinancialsHelper.CurrentProjectId = projectInfo.ProjectId;
                _projectFinancialsHelper.IsNewProjectSelected = true;
            }
            else
            {
                // Same project as before: nothing is cleared and the page is marked as loaded, so
                // the tabs that are already shown stay.
                _projectFinancialsHelper.IsNewProjectSelected = false;

                // NOTE: we don't want to load data if it is the same project as the one the user is leaving.
                LoadCompleted = true;
                IsBusy = false;

                return;
            }

            // Puts the page in the loading state until LoadCommonTabDataAsync finishes.
            LoadCompleted = false;
            IsBusy = true;
            ShowErrorScreen = false;

            await Task.CompletedTask;
        }

        /// <summary>
        /// Lets other code set the time that NeedsToRefresh is checked against, which controls
        /// whether the next Load call fetches again.
        /// </summary>
        public void SetLastRefreshTime(DateTime dateTime)
        {
            LastRefreshTime = dateTime;
        }
    }
}
