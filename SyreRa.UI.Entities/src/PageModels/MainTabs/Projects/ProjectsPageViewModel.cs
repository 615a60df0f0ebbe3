/*
 * Loads the user's project list, groups it for display and lets the user filter it by name, open a
 * project or go to the filter page. Load, RefreshData, Retry and document-status changes all go
 * through LoadDataAndSetValues, which fills the cached _ungroupedProjects and _projectStatuses.
 * SetupProjectsList and TextChangedAsync then build the Projects groups from that cache. Clients
 * and partners get projects grouped by contractor with no status counts. Other users get projects
 * grouped by status, with approval, overdue and update totals. A one-shot _bypassRefreshTime flag
 * lets callers skip the time-based freshness checks for one load.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

using MvvmHelpers;

using SyreRa.UI.Entities.Interfaces;
using SyreRa.UI.Entities.Interfaces.Common;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Hours;
using SyreRa.UI.Entities.Interfaces.Navigation;
using SyreRa.UI.Entities.PageModels.Base;
using SyreRa.UI.Entities.Commands;

using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.Core.Entities.Interfaces.Repositories.Projects;

using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Responses.Projects;
using SyreRa.Core.Entities.Extensions;

using SyreRa.UI.Entities.DataTransfer.MainTabs.Projects;
using SyreRa.UI.Entities.DisplayModels.Projects;
using SyreRa.Core.Entities.Constants.Repository;

namespace SyreRa.UI.Entities.PageModels.MainTabs.Projects
{
    public class ProjectsPageViewModel : NavigatingViewModel, IProjectsPageViewModel
    {
        readonly IPreferencesHelper _preferencesHelper;
        readonly IProjectServiceRepository _projectService;
        
        /// <summary>
        /// One-shot flag set by ReceiveData, RefreshDataAsync and RetryAsync. While set,
        /// LoadDataAsync skips its 300-second check and the service calls get false as their last
        /// argument. The finally block of LoadDataAndSetValues clears it.
        /// </summary>
        bool _bypassRefreshTime;
        /// <summary>
        /// Per-project totals matched to projects by ProjectId. Set to null for clients and
        /// partners, so their items keep default counts.
        /// </summary>
        List<ProjectStatusInfo> _projectStatuses;
        string _searchText;
        bool _showCancel, _showNoProjectsScreen, _showNoResultsScreen;      
        /// <summary>
        /// Full list from the last successful load. Search filtering and project-detail navigation
        /// both read from it instead of from the displayed groups.
        /// </summary>
        List<ProjectBasicInfo> _ungroupedProjects;

        public ProjectsPageViewModel(
            IPreferencesHelper preferencesHelper,
            IProjectServiceRepository projectService,
            IAnalyticsService analyticsService, 
            IMessageDialogService dialogService, 
            IUserDataHelper userDataHelper,
            INavigationHelper navigationHelper)
            : base(analyticsService, dialogService, userDataHelper, navigationHelper)
        {
            _preferencesHelper = preferencesHelper;
            _projectService = projectService;

            CancelSearch = BaseCommand.FromTask(CancelSearchAsync);
            Load = BaseCommand.FromTask(LoadDataAsync);
            NavigateToFilter = BaseCommand.FromTask(NavigateToFilterAsync);
            NavigateToProjectDetails = BaseCommand.FromTask(model => NavigateToProjectDetailsAsync((ProjectItemDisplayModel)model));
            Projects = new ObservableRangeCollection<Grouping<string, ProjectItemDisplayModel>>();
            RefreshData = BaseCommand.FromTask(RefreshDataAsync);
            Retry = BaseCommand.FromTask(RetryAsync);
            TextChanged = BaseCommand.FromTask(TextChangedAsync);

            // Two document ids, one for the contractor project list and one for the non-contractor
            // list.
            LocalStorageDocuments = new List<string> { ProjectServiceRepoConstants.ContractorProjectListDocumentId, ProjectServiceRepoConstants.NonContractorProjectListDocumentId };
        }

        public ICommand CancelSearch { get; }        
        public ICommand NavigateToFilter { get; }
        public ICommand NavigateToProjectDetails { get; }
        public ObservableRangeCollection<Grouping<string, ProjectItemDisplayModel>> Projects { get; }
        public ICommand RefreshData { get; }
        public string SearchText
        {
            get => _searchText;
            set
            {
                _searchText = value;
                OnPropertyChanged(nameof(SearchText));
            }
        }
        public bool ShowCancel
        {
            get => _showCancel;
            set
            {
                _showCancel = value;
                OnPropertyChanged(nameof(ShowCancel));
            }
        }
        public bool ShowNoProjectsScreen
        {
            get => _showNoProjectsScreen;
            private set
            {
                _showNoProjectsScreen = value;
                OnPropertyChanged(nameof(ShowNoProjectsScreen));
            }
        }
        public bool ShowNoResultsScreen
        {
            get => _showNoResultsScreen;
            set
            {
                _showNoResultsScreen = value;
                OnPropertyChanged(nameof(ShowNoResultsScreen));
            }
        }
        public ICommand TextChanged { get; }

        /// <summary>
        /// A string "UpdateProjects" forces the next load past the freshness checks. A true bool
        /// sent for IBudgetedHourDetailsPageViewModel instead moves LastRefreshTime back to
        /// DateTime.MinValue.
        /// </summary>
        public override void ReceiveData<T>(object dataToReceive)
        {
            if (dataToReceive is string message
                && message == "UpdateProjects")
                _bypassRefreshTime = true;

            if (typeof(T) == typeof(IBudgetedHourDetailsPageViewModel) && dataToReceive is bool isUpdateAvailable && isUpdateAvailable)
            {
                LastRefreshTime = DateTime.MinValue;
            }
        }

        /// <summary>
        /// Writes the backing fields directly, so no property-changed notifications are raised. The
        /// Projects collection is left as it is.
        /// </summary>
        protected override Task ClearModelData()
        {
            _projectStatuses?.Clear();
            _searchText = string.Empty;
            _showCancel = false;

            _showNoProjectsScreen = _showNoResultsScreen = false;
            _ungroupedProjects?.Clear();

            return Task.CompletedTask;
        }

        public override void HandleDocumentStatusChanged(object status)
        {
            base.HandleDocumentStatusChanged(status);
            // Passing false makes LoadDataAsync load with fetchFromService false. That path never
            // hits the early return, so it reloads every time.
            if (Load.CanExecute(false))
                Load.Execute(false);
        }

        async Task CancelSearchAsync()
        {
            SearchText = string.Empty;
            ShowCancel = false;

            await TextChangedAsync();
        }

        /// <summary>
        /// Sorts the group's projects by name and converts each with the shared status list.
        /// </summary>
        List<ProjectItemDisplayModel> CreateProjectItems<T>(IGrouping<T, ProjectBasicInfo> group, List<ProjectStatusInfo> projectStatuses)
        {
            var projectsForGroup = new List<ProjectItemDisplayModel>();

            group
                .OrderBy(project => project.Name)
                .ToList()
                .ForEach(project => projectsForGroup.Add(GetProjectItemDisplayModel(project, projectStatuses)));

            return projectsForGroup;
        }

        List<Grouping<string, ProjectItemDisplayModel>> GetGroups(List<ProjectBasicInfo> ungroupedProjects)
        {           
            List<Grouping<string, ProjectItemDisplayModel>> concatProjectsList;

            // For clients and partners the group key is ContractorName. For everyone else it is
            // the ProjectStatus value turned into its name string.
            concatProjectsList = UserData.IsClientOrPartner()
                ? ungroupedProjects
                    .GroupBy(p => p.ContractorName)
                    .Select((group, index) => new Grouping<string, ProjectItemDisplayModel>(group.Key, CreateProjectItems(group, _projectStatuses)))
                    .ToList()
                : ungroupedProjects
                    .GroupBy(p => p.Status)
                    .Select((group, index) => new Grouping<string, ProjectItemDisplayModel>(group.Key.ToString(), CreateProjectItems(group, _projectStatuses)))
                    .ToList();

            // Both branches end up with string keys, so the groups are sorted alphabetically by
            // that text.
            List<Grouping<string, ProjectItemDisplayModel>> groups = concatProjectsList
                .OrderBy(g => g.Key.ToString(CultureInfo.InvariantCulture))
                .ToList();

            return groups;
        }

        /// <summary>
        /// Returns null for a null project. Counts are copied only when a status entry has the same
        /// ProjectId; the first match wins.
        /// </summary>
        ProjectItemDisplayModel GetProjectItemDisplayModel(ProjectBasicInfo project, List<ProjectStatusInfo> projectStatuses)
        {
            if (project.IsNull())
                return null;

            ProjectStatusInfo projectStatusInfo = projectStatuses?.FirstOrDefault(s => s.ProjectId == project.ProjectId);

            var newProjectItemDisplayModel = new ProjectItemDisplayModel
            {
                AddressLine1 = project.StreetAddress1,
                ImageUrl = project.PrimaryPhotoUri,
                ProjectId = project.ProjectId,
                ProjectName = project.Name
            };

            if (projectStatusInfo.IsNull())
                return newProjectItemDisplayModel;

            newProjectItemDisplayModel.TotalApprovalsCount = projectStatusInfo.TotalApprovalsCount;
            newProjectItemDisplayModel.TotalOverdueCount = projectStatusInfo.TotalOverdueCount;
            newProjectItemDisplayModel.TotalUpdateCount = projectStatusInfo.TotalUpdateCount;

            return newProjectItemDisplayModel;
        }

        async Task LoadDataAndSetValues(bool shouldFetchFromService)
        {
            try
            {
                if (UserData.IsClientOrPartner())
                {
                    // The last argument is true except when a forced refresh is pending.
                    _ungroupedProjects = await _projectService.GetProjectsWithContractor(_preferencesHelper.ProjectStatusFilters, shouldFetchFromService, !_bypassRefreshTime);
                    _projectStatuses = null;
                }
                else
                {
                    _ungroupedProjects = await _projectService.GetProjectsForUser(_preferencesHelper.ProjectGroupFilter, _preferencesHelper.ProjectStatusFilters, shouldFetchFromService, !_bypassRefreshTime);

                    // Stamps the current user's ContractorId on every project returned for a
                    // non-client user.
                    _ungroupedProjects?.ForEach(p => p.ContractorId = UserData.ContractorId);

                    // Totals are requested for exactly the ids just loaded. If the project list is
                    // null, a null id list is passed.
                    _projectStatuses = await _projectService.GetProjectsForUserTotalsCount(_ungroupedProjects?.Select(p => p.ProjectId).ToList(), shouldFetchFromService, !_bypassRefreshTime);
                }

                // A null list counts as a failed load. The error message is shown, LastRefreshTime
                // stays unchanged and the screens are not rebuilt, but the finally block still
                // clears the bypass flag.
                if (_ungroupedProjects.IsNull())
                {
                    ShowErrorMessage("Please check your connection or try again later.");
                    return;
                }

                LastRefreshTime = DateTime.UtcNow;

                // An active search is re-applied to the new data, so the user's filter survives a
                // reload.
                if (SearchText.IsPopulated())
                    await TextChangedAsync();
                else
                    SetupProjectsList(_ungroupedProjects);

                ShowErrorScreen = false;
            }
            catch (Exception e)
            {
                ErrorHappened(e);
            }
            finally
            {
                _bypassRefreshTime = false;
            }
        }

        async Task LoadDataAsync(object shouldFetchFromService)
        {
            try
            {
                // A null argument means fetch from the service. Any non-bool argument would make
                // this cast throw.
                bool fetchFromService = (bool)(shouldFetchFromService ?? true);

                // Skips reloading when the service is to be used, groups are already shown, no
                // forced refresh is pending and the last refresh is no older than 300 seconds
                // (five minutes).
                if (fetchFromService && Projects.HasItems() && !_bypassRefreshTime && !NeedsToRefresh(TimeSpan.FromSeconds(300)))
                    return;

                IsBusy = true;
                await LoadDataAndSetValues(fetchFromService);
            }
            finally
            {
                // Runs on every path, including the early return, so LoadCompleted becomes true
                // even when nothing was reloaded.
                IsBusy = false;

                LoadCompleted = true;
            }
        }

        async Task NavigateToFilterAsync()
        {
            LogEvent("NavigateToProjectsFilter");
            await NavigationHelper.NavigateAsync<IProjectsFilterPageViewModel>(Navigation);
        }

        async Task NavigateToProjectDetailsAsync(ProjectItemDisplayModel model)
        {
            // The display model holds only a few fields, so the full ProjectBasicInfo is looked up
            // by id in the cached list. If nothing matches, no navigation happens.
            if (_ungroupedProjects.IsEmpty())
                return;

            ProjectBasicInfo info = _ungroupedProjects.FirstOrDefault(p => p.ProjectId == model.ProjectId);

            if (info.IsNull())
                return;

            var projectOverViewDataTransferData = new ProjectOverviewDataTransfer
            {
                ProjectBasicInfo = info
            };            

            // Contractors and other users are logged under different event names.
            LogEvent(UserData.CurrentUserType == UserType.Contractor 
                ? "NavigateToProjectDetailsPageContractor"
                : "NavigateToProjectDetailsPage");

            await NavigationHelper.NavigateAsync<IProjectOverviewPageViewModel>(Navigation, projectOverViewDataTransferData);
        }

        bool ProjectNameMatches(ProjectBasicInfo project)
        {            
            // An empty search, a null project or an unnamed project never matches.
            if (!SearchText.IsPopulated() || project.IsNull() || !project.Name.IsPopulated())
                return false;

            // Case-insensitive substring match. For example, "tow" matches "Main Tower".
            return project.Name.ToLowerInvariant().Contains(SearchText.ToLowerInvariant());
        }

        async Task RefreshDataAsync()
        {
            try
            {                
                // Ignores refreshes less than one second apart while groups are shown.
                if (Projects.Any() && !NeedsToRefresh(TimeSpan.FromSeconds(1)))
                    return;

                _bypassRefreshTime = true;
                await LoadDataAndSetValues(true);
            }
            finally
            {
                // Cleared on every path, including the early return and after a failed load.
                IsRefreshing = false;
            }
        }

        async Task RetryAsync()
        {
            HideBanner();
            // Setting the flag makes LoadDataAsync(true) skip its 300-second check, so a retry
            // always reloads.
            _bypassRefreshTime = true;
            await LoadDataAsync(true);
        }

        void SetupProjectsList(List<ProjectBasicInfo> projects)
        {
            // Both empty-state flags are reset first, so at most one of them is true afterwards.
            ShowNoProjectsScreen = ShowNoResultsScreen = false;

            int groupFilter = _preferencesHelper.ProjectGroupFilter;
            List<ProjectStatus> statusFilters = _preferencesHelper.ProjectStatusFilters;
            List<Grouping<string, ProjectItemDisplayModel>> projectsGroupedByFilters;

            // A ProjectGroupFilter of 0 together with three status filters counts as unfiltered,
            // so an empty full list shows the no-projects screen. A narrower filter, such as two
            // statuses, shows the no-results screen instead.
            if (_ungroupedProjects.IsEmpty() && groupFilter == 0 && statusFilters.Count == 3)
            {
                ShowNoProjectsScreen = true;
            }
            else if (_ungroupedProjects.IsEmpty() && (groupFilter != 0 || statusFilters.Count < 3))
            {
                ShowNoResultsScreen = true;
            }
            else if (projects.IsEmpty())
            {
                ShowNoResultsScreen = true;
            }
            else
            {
                // Projects is only replaced here, so in the empty-state branches it keeps its
                // previous groups.
                projectsGroupedByFilters = GetGroups(projects);
                Projects.ReplaceRange(projectsGroupedByFilters);
            }
        }

        async Task TextChangedAsync()
        {
            // Searches of fewer than three characters show the whole list. For example, "ab" shows
            // every project and "abc" filters by name.
            if (!SearchText.IsPopulated() || SearchText.Length < 3)
            {
                SetupProjectsList(_ungroupedProjects);
                return;
            }

            // With no cached list, the filter result is an empty list, which leads to the
            // no-results screen.
            List<ProjectBasicInfo> projects = _ungroupedProjects?.Where(ProjectNameMatches).ToList() ?? new List<ProjectBasicInfo>();
            SetupProjectsList(projects);

            await Task.CompletedTask;
        }
    }
}
