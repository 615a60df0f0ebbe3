/*
 * Drives a page that lists a project's schedule tasks: it loads the tasks through the tasks
 * repository, turns each into a display model, narrows them by search text and groups them into In
 * Progress, Upcoming and Complete sections for binding. Load, Retry, RefreshScheduleTasks and
 * document status changes all end in LoadDataInternalAsync, which re-applies the current search
 * through FilterScheduleBySearchStringAsync and SetupSchedulesForDisplay. Three lists hold shared
 * state: the raw items, their display models in the same order, and the search subset. Choosing a
 * due-date filter changes CurrentScheduleStatusType and the local storage key and sets
 * LastRefreshTime to DateTime.MinValue. ResetUIAsync empties everything and marks the project as
 * not loaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using SyreRa.Components.DisplayModels;
using SyreRa.Core.Entities.Constants;
using SyreRa.Core.Entities.Constants.Repository;
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Interfaces.Data;
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.Core.Entities.Interfaces.Repositories.Permissions;
using SyreRa.Core.Entities.Interfaces.Repositories.Schedule;
using SyreRa.Core.Entities.Interfaces.Repositories.TasksService;
using SyreRa.Core.Entities.Responses.Projects.Schedule;
using SyreRa.UI.Entities.Commands;
using SyreRa.UI.Entities.DisplayModels.Defaults;
using SyreRa.UI.Entities.DisplayModels.Projects.NewScheduleTasks;
using SyreRa.UI.Entities.Interfaces.Common;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Schedule;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Schedule.NewScheduleTasks;
using SyreRa.UI.Entities.Interfaces.MainTabs.Tasks;
using SyreRa.UI.Entities.Interfaces.Navigation;
using MvvmHelpers;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace SyreRa.UI.Entities.PageModels.MainTabs.Projects.Schedule.NewScheduleTasks
{
    public class NewScheduleTasksPageViewModel : ScheduleBaseViewModel, INewScheduleTasksPageViewModel
    {
        /// <summary>
        /// Supplies the schedule task list for a project id and due-date filter.
        /// </summary>
        readonly ITasksRepository _tasksRepository;
        readonly ICurrentProjectHelper _currentProjectHelper;

        /// <summary>
        /// Bound header text, built as the translated "Showing" label followed by the description
        /// of the active filter item.
        /// </summary>
        string _selectedTaskFilterText;
        /// <summary>
        /// Id of the project whose data is currently held. LoadDataInternalAsync compares it with
        /// the current project to decide whether filter items must be rebuilt and data reloaded,
        /// and ResetUIAsync sets it to -1.
        /// </summary>
        int _projectId;

        bool _isScheduleListEmpty;
        /// <summary>
        /// Subset of _allScheduleResults that matches the search text. When the search is blank it
        /// is the same list object as _allScheduleResults, so clearing either one clears both.
        /// </summary>
        List<NewScheduleTaskItemDisplayModel> _searchResults;
        /// <summary>
        /// Display models built from _allScheduleTaskItems, one per item and in the same order.
        /// Search always filters from this list.
        /// </summary>
        List<NewScheduleTaskItemDisplayModel> _allScheduleResults;

        /// <summary>
        /// Model of the currently open filter page. It is kept only so the selection handler can be
        /// detached and the model dropped after the first selection.
        /// </summary>
        DefaultFilterPageDisplayModel _filterPageModel;
        List<ScheduleTaskItem> _allScheduleTaskItems;

        bool _isScheduleInDraftMode;
        /// <summary>
        /// Set by the filter selection handler only when the user picks the filter that was already
        /// active, and passed to the repository on the next list request.
        /// </summary>
        bool _shouldReturnLocalDataFirst;

        public NewScheduleTasksPageViewModel(
            IPersistedDataWrapper persistedDataWrapper,
            IProjectClientPermissionsRepository projectClientPermissionsRepository,
            IScheduleRepository scheduleRepository,
            ICurrentProjectHelper currentProjectHelper,
            ITasksRepository tasksRepository,
            IAnalyticsService analyticsService,
            IMessageDialogService messageDialogService,
            IUserDataHelper userDataHelper,
            INavigationHelper navigationHelper)
            : base(
                   persistedDataWrapper,
                   projectClientPermissionsRepository,
                   scheduleRepository,
                   currentProjectHelper,
                   tasksRepository,
                   analyticsService,
                   messageDialogService,
                   userDataHelper,
                   navigationHelper)
        {
            // All collections are created here so that search, grouping and reset can run before
            // the first load without null checks on these lists.
            ScheduleTasksDisplayList = new ObservableRangeCollection<Grouping<string, NewScheduleTaskItemDisplayModel>>();
            ScheduleStatusTypes = new List<SelectableItemDisplayModel>();
            _searchResults = new List<NewScheduleTaskItemDisplayModel>();
            _allScheduleTaskItems = new List<ScheduleTaskItem>();
            _allScheduleResults = new List<NewScheduleTaskItemDisplayModel>();

            // The command parameter is passed through as shouldFetchFromService. The refresh age
            // is taken from ClientConstants.NeedsToRefreshTimeInSeconds.
            Load = BaseCommand.FromTask(async (shouldFetchFromService) => await LoadDataAsync(
                                                    ClientConstants.NeedsToRefreshTimeInSeconds,
                                                    shouldFetchFromService));
            // Retry uses a one-second age and asks for service data, so it reloads unless the last
            // refresh finished less than a second ago for the same project.
            Retry = BaseCommand.FromTask(async () => await LoadDataAsync(1, true));

            RefreshScheduleTasks = BaseCommand.FromAction(async (r) => await RefreshScheduleTasksAsync());

            _currentProjectHelper = currentProjectHelper;
            _tasksRepository = tasksRepository;

            NavigateToScheduleCalendar = BaseCommand.FromTask(async () => await NavigateToScheduleCalendarAsync());

            LocalStorageDocuments = new List<string> { string.Empty };
        }

        public string SelectedTaskFilterText
        {
            get => _selectedTaskFilterText;
            set
            {
                _selectedTaskFilterText = value;
                OnPropertyChanged(nameof(SelectedTaskFilterText));
            }
        }

        public ObservableRangeCollection<Grouping<string, NewScheduleTaskItemDisplayModel>> ScheduleTasksDisplayList { get; set; }
        public ICommand RefreshScheduleTasks { get; }
        public ICommand NavigateToScheduleCalendar { get; }

        public bool IsScheduleListEmpty
        {
            get => _isScheduleListEmpty;
            set
            {
                _isScheduleListEmpty = value;
                OnPropertyChanged(nameof(IsScheduleListEmpty));
            }
        }

        public bool IsScheduleInDraftMode
        {
            get => _isScheduleInDraftMode;
            set
            {
                _isScheduleInDraftMode = value;
                OnPropertyChanged(nameof(IsScheduleInDraftMode));
            }
        }

        /// <summary>
        /// List of status types that filter the list of tasks.
        /// </summary>
        public List<SelectableItemDisplayModel> ScheduleStatusTypes { get; set; }
        public TaskItemDueDateFilterType CurrentScheduleStatusType { get; set; }

        /// <summary>
        /// Clearing model data is the same as a full UI reset.
        /// </summary>
        protected override Task ClearModelData() => ResetUIAsync();

        public override void HandleDocumentStatusChanged(object status)
        {
            base.HandleDocumentStatusChanged(status);

            // Passing false makes LoadDataInternalAsync reload whatever the refresh age is,
            // because the fetch-from-service flag is false.
            if (Load.CanExecute(false))
                Load.Execute(false);
        }

        #region PrivateMethods

        /// <summary>
        /// Outer load used by the Load and Retry commands. It wraps the internal load with busy and
        /// completion flags, page titles, the last-view setting and the toolbar. A null parameter
        /// counts as true, so the data is fetched from the service.
        /// </summary>
        async Task LoadDataAsync(int secondsToRefresh, object shouldFetchFromService)
        {
            var fetchFromService = (bool?)shouldFetchFromService ?? true;

            IsBusy = true;
            LoadCompleted = false;
            SetPageTitleAndSubtitle();

            // Passes this page's interface name as the last selected schedule tasks view.
            PersistLastSelectedScheduleTasksView(nameof(INewScheduleTasksPageViewModel));

            await LoadDataInternalAsync(secondsToRefresh, fetchFromService);

            await SetToolBarItemsAsync();

            IsBusy = false;

            LoadCompleted = true;
        }

        /// <summary>
        /// Pull-to-refresh handler. The reload is queued on the main thread without awaiting it, so
        /// this method returns before loading ends, and IsRefreshing is cleared only inside the
        /// queued work once the reload and toolbar update are done.
        /// </summary>
        async Task RefreshScheduleTasksAsync()
        {
            IsRefreshing = true;

            _ = Device.InvokeOnMainThreadAsync(async () =>
            {
                await LoadDataInternalAsync(1, true);
                await SetToolBarItemsAsync();

                // After reloading, sends true to the task details view model with this page as the
                // parent key.
                NavigationHelper.SendDataToModel<INewScheduleTasksPageViewModel, INewScheduleTaskDetailsPageViewModel>(true, ParentPageKey.NEWSCHEDULETASK_PAGE);

                IsRefreshing = false;
            });

            await Task.CompletedTask;
        }

        /// <summary>
        /// Core load. Data is loaded only in three cases: a local-only request, a project change,
        /// or a refresh older than secondsToRefresh. Otherwise the held lists stay as they are. Any
        /// exception resets the UI and is reported through ErrorHappened.
        /// </summary>
        async Task LoadDataInternalAsync(int secondsToRefresh, bool shouldFetchFromService)
        {
            try
            {
                bool isProjectIdInMemory = _projectId == _currentProjectHelper.ProjectId;

                // A new project, or one after a reset, gets fresh filter items, and the filter
                // returns to Default.
                if (!isProjectIdInMemory)
                {
                    SetScheduleFilterItems();
                }

                if (!shouldFetchFromService || !isProjectIdInMemory || NeedsToRefresh(TimeSpan.FromSeconds(secondsToRefresh)))
                {
                    await LoadRequiredInformationToAddNewTaskAsync();
                    // The project id is recorded only after the add-task information loads. If
                    // that call throws, the project still counts as not loaded on the next
                    // attempt.
                    _projectId = _currentProjectHelper.ProjectId;

                    var filterItem = ScheduleStatusTypes.FirstOrDefault(c => c.TypeId == (int)CurrentScheduleStatusType);
                    SelectedTaskFilterText = $"{ GetTranslation("Showing") }: {filterItem?.Description}";

                    // When ClientConstants.IsDalravexUser is true, no task list is requested and
                    // the lists held from before are reused.
                    if (!ClientConstants.IsDalravexUser)
                    {
                        ScheduleTaskItemsListResponse scheduledTasksResponse = await _tasksRepository.GetScheduleTaskItemsList(_currentProjectHelper.ProjectId, CurrentScheduleStatusType, shouldFetchFromService, _shouldReturnLocalDataFirst);
                        IsScheduleInDraftMode = scheduledTasksResponse.IsScheduleInDraftMode;

                        // If the response has no list, the previous raw items and display models
                        // are kept.
                        if (!scheduledTasksResponse.ScheduleTaskItemsList.IsNull())
                        {
                            _allScheduleTaskItems = scheduledTasksResponse.ScheduleTaskItemsList;
                            _allScheduleResults = _allScheduleTaskItems.Select(GetTaskDisplayModel).ToList();
                        }
                    }

                    // We need to call this method to re-apply the search.
                    // This is required as we might have cleared out all items and need to refill them
                    await FilterScheduleBySearchStringAsync(SearchBarText);
                    await SetupSchedulesForDisplay();

                    // These flags and the refresh time are set only when every step above
                    // succeeds.
                    ShowErrorScreen = false;
                    CanPerformSearch = true;
                    LastRefreshTime = DateTime.UtcNow;
                }
            }
            catch (Exception ex)
            {
                await ResetUIAsync();
                ErrorHappened(ex);
            }
        }

        /// <summary>
        /// Returns the page to its empty state. Setting _projectId to -1 makes the next load treat
        /// the project as not loaded, unless the current project id is itself -1. It also clears
        /// the filter items, which that load then rebuilds.
        /// </summary>
        async Task ResetUIAsync()
        {
            _projectId = -1;
            CanAddScheduleTask = false;
            IsScheduleInDraftMode = false;

            ScheduleTasksDisplayList?.Clear();
            SelectedTaskFilterText = string.Empty;
            IsScheduleListEmpty = true;
            IsNoResultsScreenVisible = false;

            _allScheduleResults?.Clear();
            _searchResults?.Clear();
            _allScheduleTaskItems?.Clear();

            CurrentScheduleStatusType = TaskItemDueDateFilterType.Default;
            ScheduleStatusTypes?.Clear();

            await Task.CompletedTask;
        }

        /// <summary>
        /// Search is ignored while IsScheduleListEmpty is true. That flag starts true after a reset
        /// and becomes false only once SetupSchedulesForDisplay has shown at least one result.
        /// </summary>
        protected override async Task PerformSearchAsync(string searchText)
        {
            if (IsScheduleListEmpty || !CanPerformSearch)
                return;

            await FilterScheduleBySearchStringAsync(searchText);
            await SetupSchedulesForDisplay();
        }

        /// <summary>
        /// Cancelling a search restores the full list by filtering with an empty string.
        /// </summary>
        protected override async Task CancelSearchAsync()
        {
            await FilterScheduleBySearchStringAsync(string.Empty);
            await SetupSchedulesForDisplay();
        }

        /// <summary>
        /// Replaces the <see cref="_searchResults"/> with <see cref="_allScheduleResults"/> if no <paramref name="searchText"/> is provided,
        /// or filter <see cref="_searchResults"/> containing the given <paramref name="searchText"/>.
        /// It will NOT recreate <see cref="_allScheduleResults"/> as the <see cref="_allScheduleTaskItems"/> for each H/D were already converted into DisplayModels in LoadDataInternalAsync
        /// </summary>
        async Task FilterScheduleBySearchStringAsync(string searchText)
        {
            // Blank search text shares the full list itself, not a copy.
            if (searchText.IsBlank())
            {
                _searchResults = _allScheduleResults;
                return;
            }

            // The match is case-insensitive and only checks FirstLabelText, which is the sequence
            // number followed by the name. For example, "12" matches both "12 Pour slab" and "3
            // Install 12 doors".
            _searchResults = _allScheduleResults.Where(i => i.FirstLabelText.ToLowerInvariant().Contains(searchText.ToLowerInvariant())).ToList();

            await Task.CompletedTask;
        }

        /// <summary>
        /// Pushes _searchResults into the grouped display list. When there are no matches, it only
        /// shows the no-results screen and returns, leaving ScheduleTasksDisplayList and
        /// IsScheduleListEmpty as they were.
        /// </summary>
        async Task SetupSchedulesForDisplay()
        {
            var hasSearchResults = _searchResults.Any();

            if (!hasSearchResults)
            {
                IsNoResultsScreenVisible = true;
                return;
            }
            await GroupScheduleTasksAndPrepareForDisplay(_searchResults);

            IsNoResultsScreenVisible = false;
            IsScheduleListEmpty = false;
            await Task.CompletedTask;
        }

        /// <summary>
        /// This sorts and groups the tasks into in progress tasks, upcomming tasks and completed tasks.<br/><br/>
        /// In Progress, groups the tasks that have <see cref="ScheduleTaskItem.PercentComplete"/> is not 0 and lesser than 100.<br/>
        /// Upcoming, groups the task that have <see cref="ScheduleTaskItem.PercentComplete"/> is 0.<br/>
        /// Completed, groups the task that have <see cref="ScheduleTaskItem.PercentComplete"/> is 100.<br/><br/>
        /// All the group of tasks are then combined together and <see cref="ScheduleTasksDisplayList"/> with the <see cref="NewScheduleTaskItemDisplayModel"/> are passed in.
        /// </summary>
        /// <param name="taskDisplayModels"></param>
        async Task GroupScheduleTasksAndPrepareForDisplay(List<NewScheduleTaskItemDisplayModel> taskDisplayModels)
        {
            // For example, items with PercentComplete 50 (sequence 5), 20 (sequence 2), 0
            // (sequence 3) and 100 (sequence 1) end up ordered 2, 5, then 3, then 1.
            var inProgressTasks = taskDisplayModels
                .Where(c => c.TaskItemDisplayStatus == TaskItemDisplayStatus.InProgress)
                .OrderBy(c => c.SequenceNumber);
            var upcomingTasks = taskDisplayModels
                 .Where(c => c.TaskItemDisplayStatus == TaskItemDisplayStatus.Upcoming)
                 .OrderBy(c => c.SequenceNumber);
            var completedTasks = taskDisplayModels
                .Where(c => c.TaskItemDisplayStatus == TaskItemDisplayStatus.Complete)
                .OrderBy(c => c.SequenceNumber);

            var orderedTasks = new List<NewScheduleTaskItemDisplayModel>();
            orderedTasks.AddRange(inProgressTasks);
            orderedTasks.AddRange(upcomingTasks);
            orderedTasks.AddRange(completedTasks);

            // GroupBy keeps the order in which each key first appears, so sections come out as In
            // Progress, Upcoming, Complete, and empty bands are left out. StatusName uses the same
            // PercentComplete thresholds as TaskItemDisplayStatus, so each section matches one
            // band.
            var groupedTasks = orderedTasks.GroupBy((c) => c.StatusName)
                                       .Select(c => new Grouping<string, NewScheduleTaskItemDisplayModel>(c.Key, c));
            await Task.CompletedTask;

            // ReplaceRange swaps the whole grouped content in one operation.
            ScheduleTasksDisplayList.ReplaceRange(groupedTasks);
        }

        /// <summary>
        /// Replaces this page with the schedule calendar, passing the current project's name and
        /// id.
        /// </summary>
        async Task NavigateToScheduleCalendarAsync()
        {
            var projectInfo = new Core.Entities.Responses.Projects.ProjectBasicInfo
            {
                Name = _currentProjectHelper.ProjectName,
                ProjectId = _currentProjectHelper.ProjectId
            };
            await NavigationHelper.NavigateAndRemovePreviousAsync<IScheduleCalendarPageViewModel>(Navigation, projectInfo);
        }

        protected async override Task NavigateToFilterPageAsync()
        {
            // Marks only the active filter as selected before the filter page is shown.
            foreach (SelectableItemDisplayModel c in ScheduleStatusTypes)
            {
                c.IsSelected = IsStatusTypeSelected(c);
            }

            _filterPageModel = new DefaultFilterPageDisplayModel
            {
                SelectableItems = ScheduleStatusTypes,
                PageTitle = GetTranslation("COFilterPageTitle"),
            };
            // The handler detaches itself after the first selection, so a filter page fires this
            // page's logic at most once.
            _filterPageModel.FilterItemSelected += FilterPageModel_FilterItemSelected;

            await NavigationHelper.NavigateToReadOnlyPageAsync(Navigation, _filterPageModel);
        }

        /// <summary>
        /// Applies a filter choice. Picking the filter that is already active sets
        /// _shouldReturnLocalDataFirst, while any other choice clears it. The local storage key is
        /// updated, and LastRefreshTime is set to DateTime.MinValue, the earliest value, so the
        /// data is never treated as recent.
        /// </summary>
        void FilterPageModel_FilterItemSelected(object sender, SelectableItemDisplayModel e)
        {
            TaskItemDueDateFilterType filterType = (TaskItemDueDateFilterType)e.TypeId;

            if (CurrentScheduleStatusType == filterType)
            {
                _shouldReturnLocalDataFirst = true;
            }
            else
            {
                _shouldReturnLocalDataFirst = false;
            }

            CurrentScheduleStatusType = filterType;

            AddLocalStorageDocument();

            _filterPageModel.FilterItemSelected -= FilterPageModel_FilterItemSelected;
            _filterPageModel = null;

            LastRefreshTime = DateTime.MinValue;
        }

        /// <summary>
        /// Points LocalStorageDocuments at the single storage key for the current project and
        /// filter. It must run after CurrentScheduleStatusType changes so the key follows the
        /// filter.
        /// </summary>
        void AddLocalStorageDocument()
        {
            LocalStorageDocuments = new List<string> { TasksRepositoryConstants.GetScheduleTaskItemsList(_currentProjectHelper.ProjectId, CurrentScheduleStatusType) };
        }

        void SetScheduleFilterItems()
        {
            // Five filter options are defined, and only Default starts selected, matching the
            // CurrentScheduleStatusType set below. The TypeId values are cast back to
            // TaskItemDueDateFilterType when an option is picked.
            ScheduleStatusTypes = new List<SelectableItemDisplayModel>
            {
                new SelectableItemDisplayModel
                {
                    Description = GetTranslation("ScheduleNext7DaysOverDueFilterText"),
                    IsSelected = false,
                    TypeId = (int)TaskItemDueDateFilterType.Next7Days_Overdue_Tasks_Only
                },
                new SelectableItemDisplayModel
                {
                    Description = GetTranslation("ScheduleNext30daysOverDueFilterText"),
                    IsSelected = true,
                    TypeId = (int)TaskItemDueDateFilterType.Default
                },
                new SelectableItemDisplayModel
                {
                    Description = GetTranslation("ScheduleAllStatusFilterText"),
                    IsSelected = false,
                    TypeId = (int)TaskItemDueDateFilterType.All
                },
                new SelectableItemDisplayModel
                {
                    Description = GetTranslation("ScheduleOpenFilterText"),
                    IsSelected = false,
                    TypeId = (int)TaskItemDueDateFilterType.Open_Tasks_Only
                },
                new SelectableItemDisplayModel
                {
                    Description = GetTranslation("ScheduleCompletedFilterText"),
                    IsSelected = false,
                    TypeId = (int)TaskItemDueDateFilterType.Completed_Tasks_Only
                }
            };

            CurrentScheduleStatusType = TaskItemDueDateFilterType.Default;
            AddLocalStorageDocument();
        }

        /// <summary>
        /// Maps one repository item to a row. The chevron shows the percentage only when it is
        /// above 0, so 0 shows nothing and 45 shows "45%".
        /// </summary>
        NewScheduleTaskItemDisplayModel GetTaskDisplayModel(ScheduleTaskItem scheduleTask)
        {
            var scheduleTaskDisplayModel = new NewScheduleTaskItemDisplayModel
            {
                FirstLabelText = $"{scheduleTask.SequenceNumber} {scheduleTask.Name}",
                SecondLabelText = BuildScheduleTaskDateSpanString(scheduleTask),
                ThirdLabelText = BuildScheduleTaskDaySpanString(scheduleTask),
                TaskItemState = scheduleTask.TaskState,
                FinishDate = scheduleTask.FinishDate,
                TaskItemDisplayStatus = GetTaskItemDisplayStatus(scheduleTask),
                StatusName = GetTaskItemDisplayStatusString(scheduleTask),
                ItemId = scheduleTask.Id,
                ChevronText = scheduleTask.PercentComplete > 0 ? scheduleTask.PercentComplete.ToString() + "%" : string.Empty,
                UserType = UserInfo.BelroVikUserType,
                SequenceNumber = scheduleTask.SequenceNumber
            };

            return scheduleTaskDisplayModel;
        }

        /// <summary>
        /// This returns task's display status that is used to filter tasks between upcoming tasks, in progress tasks and completed tasks in UI.<br/><br/>
        /// In Progress, if <see cref="ScheduleTaskItem.PercentComplete"/> is not 0 and lesser than 100.<br/>
        /// Upcoming, if <see cref="ScheduleTaskItem.PercentComplete"/> is 0.<br/>
        /// Completed, if <see cref="ScheduleTaskItem.PercentComplete"/> is 100.<br/>
        /// </summary>
        TaskItemDisplayStatus GetTaskItemDisplayStatus(ScheduleTaskItem scheduleTask)
        {
            // Any value outside 0 to 99, such as 100 or a negative number, falls through to
            // Complete.
            if (scheduleTask.PercentComplete == 0)
                return TaskItemDisplayStatus.Upcoming;
            else if (scheduleTask.PercentComplete > 0 && scheduleTask.PercentComplete < 100)
                return TaskItemDisplayStatus.InProgress;

            return TaskItemDisplayStatus.Complete;
        }

        /// <summary>
        /// Uses the same thresholds as GetTaskItemDisplayStatus, so a section name always matches
        /// its display status.
        /// </summary>
        string GetTaskItemDisplayStatusString(ScheduleTaskItem scheduleTask)
        {
            if (scheduleTask.PercentComplete == 0)
                return GetTranslation("Upcoming", true);
            else if (scheduleTask.PercentComplete > 0 && scheduleTask.PercentComplete < 100)
                return GetTranslation("InProgress", true);

            return GetTranslation("Complete", true);
        }

        string BuildScheduleTaskDateSpanString(ScheduleTaskItem scheduleTask)
        {
            // Get the start date formatted.  We will be using this if the startdate == finishdate too
            bool shouldShowYear = scheduleTask.StartDate.Year == scheduleTask.FinishDate.Year ? false : true;
            // The year appears on both dates only when start and finish fall in different years. A
            // task running from late December into January shows years, while one inside a single
            // year does not.
            string startDate = scheduleTask.StartDate.ToString(_currentProjectHelper.ProjectDateFormat, shouldShowYear);
            string finishDate;

            // start date & finisheddate are the same so do not display 2x, return the start data and break from the method.
            if (scheduleTask.StartDate.Date == scheduleTask.FinishDate.Date)
                return startDate;

            finishDate = scheduleTask.FinishDate.ToString(_currentProjectHelper.ProjectDateFormat, shouldShowYear);
            return startDate + " - " + finishDate;
        }

        /// <summary>
        /// Third label: the work-day count, or a due message for tasks in progress. "Day" is
        /// singular for 0 and 1 and plural above 1.
        /// </summary>
        string BuildScheduleTaskDaySpanString(ScheduleTaskItem scheduleTask)
        {
            string day = GetTranslation("Day");
            int workDays = scheduleTask.WorkDays;

            if (workDays > 1)
                day = GetTranslation("Days");

            // The due messages apply only to tasks in progress. Upcoming and completed tasks
            // always show the work-day count.
            if (scheduleTask.PercentComplete > 0 && scheduleTask.PercentComplete < 100)
            {
                // If task is still in progress, and current day is the finishdate, show "Due Today"
                if (scheduleTask.FinishDate.Date == DateTime.Today.Date)
                    return $"{GetTranslation("Due")} {GetTranslation("Today")}";

                // When task in InProgress and task is Overdue, it shows the nmber of days overdue
                if (scheduleTask.FinishDate.Date < DateTime.Today.Date)
                {
                    // The difference is rounded up. A finish at 15:00 yesterday gives 0.375 days
                    // against today's midnight, which shows as "Due 1 day ago". A finish at
                    // midnight two days ago gives exactly 2, shown as "2 days".
                    var difference = (int)Math.Ceiling((DateTime.Today - scheduleTask.FinishDate).TotalDays);
                    return $"{GetTranslation("Due")} {difference} {GetTranslation(difference > 1 ? "Days" : "Day").ToLower()} {GetTranslation("Ago", false, true)}";
                }
            }

            return $"{workDays} {day}";
        }

        bool IsStatusTypeSelected(SelectableItemDisplayModel model)
        {
            return model.TypeId == (int)CurrentScheduleStatusType;
        }

        public override void HandleAppStatusChanged(object statusConstants)
        {
            if (!(statusConstants is string connectionStatus))
                return;

            // The filter button is shown only for the "Online" and "RestrictedInternet" status
            // strings. Other strings hide it, and values that are not strings leave it unchanged.
            if (connectionStatus == "Online" || connectionStatus == "RestrictedInternet")
            {
                ShouldShowFilterButton = true;
            }
            else
            {
                ShouldShowFilterButton = false;
            }
        }

        public override void ReceiveData<T>(object dataToReceive)
        {
            // && binds tighter than ||. Any data from the new schedule task details view model
            // counts, but data from the task details or add/edit view models counts only when it
            // is the boolean true.
            if (typeof(T) == typeof(INewScheduleTaskDetailsPageViewModel) ||
                (typeof(T) == typeof(ITaskDetailsPageViewModel) || typeof(T) == typeof(IAddEditScheduleTaskPageViewModel))
                && dataToReceive is bool isDataSyncedInServer && isDataSyncedInServer)
            {
                // Setting LastRefreshTime to DateTime.MinValue means the data is never treated as
                // recent on the next load.
                LastRefreshTime = DateTime.MinValue;
            }
        }

        /// <summary>
        /// Lets other code set the time the refresh age is measured from.
        /// </summary>
        public void SetLastRefreshTime(DateTime dateTime)
        {
            LastRefreshTime = dateTime;
        }

        #endregion PrivateMethods
    }
}
