/*
 * Drives the task list tab: it loads task items of four kinds (schedule, contact, to-do and issue)
 * for one assignee and due-date range, and shows them as sorted display rows. Load, Retry and
 * pull-to-refresh all go through LoadDataInternalAsync. That method first re-reads both filters
 * from persisted storage and clears LastRefreshTime if either changed. It fetches only when
 * nothing is cached or the refresh window has passed. Tapping a row opens schedule items as a
 * modal page with their dates and other items as a regular page, and the filter page receives the
 * current filters. Other pages mark the list stale through ReceiveData, and ClearModelData drops
 * the cached response.
 */
using System;
using System.Linq;
using System.Windows.Input;
using System.Threading.Tasks;
using System.Collections.Generic;
using SyreRa.Components;
using SyreRa.Components.DisplayModels;
using SyreRa.Components.MarkupExtensions;
using SyreRa.Core.Entities;
using MvvmHelpers;
using SyreRa.Core.Entities.Constants;
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Interfaces.Data;
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.Core.Entities.Interfaces.Services;
using SyreRa.Core.Entities.Responses.Tasks;
using SyreRa.UI.Entities.Commands;
using SyreRa.UI.Entities.DataTransfer.MainTabs.Tasks;
using SyreRa.UI.Entities.DisplayModels.Tasks;
using SyreRa.UI.Entities.Interfaces;
using SyreRa.UI.Entities.Interfaces.Common;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Schedule;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Schedule.NewScheduleTasks;
using SyreRa.UI.Entities.Interfaces.MainTabs.Tasks;
using SyreRa.UI.Entities.Interfaces.Navigation;
using SyreRa.UI.Entities.PageModels.Base;

namespace SyreRa.UI.Entities.PageModels.MainTabs.Tasks
{
    public class TasksPageViewModel : NavigatingViewModel, ITasksPageViewModel
    {
        /// <summary>
        /// Last fetched response; null means nothing is cached and makes the next load fetch
        /// whatever LastRefreshTime says.
        /// </summary>
        TaskItemsResponse _taskItemsResponse;
        readonly ITasksService _tasksService;
        /// <summary>
        /// Sorted copy of the response items, kept so a tapped row can be matched back to its full
        /// TaskItem.
        /// </summary>
        List<TaskItem> _taskItemsList;

        readonly IPersistedDataWrapper _persistedDataHelper;
        /// <summary>
        /// Filters the cached data was fetched with; both are null until the first SetTaskFilters
        /// call.
        /// </summary>
        SelectableItemDisplayModel _persisteDueDateFilterItem;
        TaskAssigneeFilterItem _persistedAssigneeFilterItem;

        string _listHeaderLabelText;
        bool _showNoResultsScreen;

        public TasksPageViewModel(ITasksService tasksService, IPersistedDataWrapper persistedDataHelper, IAnalyticsService analyticsService, IMessageDialogService dialogService, IUserDataHelper userDataHelper, INavigationHelper navigationHelper) : base(analyticsService, dialogService, userDataHelper, navigationHelper)
        {
            _tasksService = tasksService;

            _persistedDataHelper = persistedDataHelper;

            _taskItemsList = new List<TaskItem>();
            TasksDisplayList = new ObservableRangeCollection<TaskItemDisplayModel>();

            // Load reuses data younger than 300 seconds, while Retry and pull-to-refresh use a
            // 1-second window.
            RefreshTasksList = BaseCommand.FromTask(async () => await RefreshTasksListAsync());
            Retry = BaseCommand.FromTask(async () => await LoadDataAsync(1));
            Load = BaseCommand.FromTask(async () => await LoadDataAsync(300));

            NavigateToTaskDetails = BaseCommand.FromTask<TaskItemDisplayModel>(async (task) => await NavigateToTaskDetailsAsync(task));
            NavigateToTasksFilterPage = BaseCommand.FromTask(async () => await NavigateToTasksFilterPageAsync());
        }


        /// <summary>
        /// Transferred data is ignored; the filters come from persisted storage instead.
        /// </summary>
        public override object TransferredData { set { } }

        protected override Task ClearModelData() => ResetUIAsync();


        #region --- Public Properties ---

        public ObservableRangeCollection<TaskItemDisplayModel> TasksDisplayList { get; }

        public ICommand RefreshTasksList { get; }
        public ICommand NavigateToTaskDetails { get; }
        public ICommand NavigateToTasksFilterPage { get; }


        public string ListHeaderLabelText
        {
            get => _listHeaderLabelText;
            set
            {
                _listHeaderLabelText = value;
                OnPropertyChanged(nameof(ListHeaderLabelText));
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
        #endregion


        /// <summary>
        /// The flags are reset after the await because LoadDataInternalAsync catches its own
        /// exceptions.
        /// </summary>
        private async Task LoadDataAsync(int secondsToLoad)
        {
            IsBusy = true;
            LoadCompleted = false;
            await LoadDataInternalAsync(secondsToLoad);
            IsBusy = false;
            LoadCompleted = true;
        }

        private async Task LoadDataInternalAsync(int secondsBetweenLoads)
        {
            try
            {
                // get and update persisted task filter items
                await SetTaskFilters();

                // Fetches when nothing is cached or the window has passed. Items are then sorted
                // by FinishDate ascending; two items with the same finish date and 5 and 2 elapsed
                // days list the 5-day one first. A schedule item at 40 percent complete shows 40%
                // as its chevron text, and other types show none.
                if (_taskItemsResponse.IsNull() || NeedsToRefresh(TimeSpan.FromSeconds(secondsBetweenLoads)))
                {
                    // get all task items
                    _taskItemsResponse = await _tasksService.GetTaskItemsList(_persistedAssigneeFilterItem.ItemId, _persistedAssigneeFilterItem.AssigneeUserType, (TaskItemDueDateFilterType)_persisteDueDateFilterItem.TypeId);

                    // sorted task items list
                    _taskItemsList = _taskItemsResponse.TaskItemsList.OrderBy(task => task.FinishDate).ThenByDescending(x => x.ElapsedDaysFromTaskCreatedDay).ToList();

                    // update ui list and list header text
                    TasksDisplayList.ReplaceRange(_taskItemsList.Select(task => new TaskItemDisplayModel
                    {
                        TaskId = task.ItemId,
                        FirstLabelText = task.ItemName,
                        SecondLabelText = task.ProjectName,
                        ThirdLabelText = GetFormattedThirdLabelText(task, _taskItemsResponse.ContractorDateFormat),
                        TaskItemState = task.TaskItemStateType,
                        PrimaryImageSource = GetPrimaryImageSource(task),
                        ChevronText = task.TaskItemType == ItemType.Schedule ? $"{task.PercentComplete}%" : string.Empty,
                        TaskItemType = task.TaskItemType,
                        ProjectId = task.ProjectId
                    }).ToList());
                    // Built from translated words and the two filters' texts; with English
                    // translations and the default assignee filter it reads Assigned to Me -
                    // followed by the due-date description.
                    ListHeaderLabelText = $"{TranslateExtension.GetValue("Assigned", false, false)} {TranslateExtension.GetValue("To", false, false).ToLowerInvariant()} {_persistedAssigneeFilterItem.ItemText} - {_persisteDueDateFilterItem.Description}";
                    // Drives the empty-state screen and is only updated after a successful fetch.
                    ShowNoResultsScreen = TasksDisplayList.Count == 0;

                    LastRefreshTime = DateTime.UtcNow;
                    ShowErrorScreen = false;
                }
            }
            catch (Exception exc)
            {
                // Dropping the cached response makes the next load fetch regardless of the refresh
                // window; the rows already shown stay as they were.
                _taskItemsResponse = null;
                ErrorHappened(exc);
            }
        }

        /// <summary>
        /// Pull-to-refresh bypasses LoadDataAsync, so IsBusy and LoadCompleted are untouched and
        /// only IsRefreshing brackets the reload; true is sent to the new-schedule pages after the
        /// reload finishes.
        /// </summary>
        private async Task RefreshTasksListAsync()
        {
            IsRefreshing = true;
            await LoadDataInternalAsync(1);
            NavigationHelper.SendDataToModel<INewScheduleTasksPageViewModel, INewScheduleTaskDetailsPageViewModel>(true, ParentPageKey.Tasks);
            IsRefreshing = false;

            await Task.CompletedTask;
        }

        private async Task ResetUIAsync()
        {
            TasksDisplayList.Clear();
            _taskItemsList.Clear();

            ShowNoResultsScreen = false;
            ListHeaderLabelText = string.Empty;

            // Clearing the response forces a fetch on the next load even inside the refresh
            // window; the filter fields are kept.
            _taskItemsResponse = null;

            await Task.CompletedTask;
        }

        private async Task NavigateToTaskDetailsAsync(TaskItemDisplayModel taskItem)
        {
            TaskItemDetailDataTransfer taskDetailsDataTransfer = new TaskItemDetailDataTransfer()
            {
                TaskId = taskItem.TaskId,
                TaskItemType = taskItem.TaskItemType,
                ProjectId = taskItem.ProjectId
            };

            // Schedule items also carry start and finish dates, taken from the cached TaskItem; if
            // that id is no longer in the list, the dates stay unset.
            if (taskItem.TaskItemType == ItemType.Schedule)
            {
                TaskItem selectedTask = _taskItemsList.FirstOrDefault(task => task.ItemId == taskItem.TaskId);

                if (selectedTask != null)
                {
                    taskDetailsDataTransfer.StartDate = selectedTask.StartDate;
                    taskDetailsDataTransfer.FinishDate = selectedTask.FinishDate;
                }

                await NavigationHelper.NavigateModalAsync<INewScheduleTaskDetailsPageViewModel>(Navigation, taskDetailsDataTransfer, true, ParentPageKey.Tasks);
            }
            else
                await NavigationHelper.NavigateAsync<ITaskDetailsPageViewModel>(Navigation, ParentPageKey.Tasks, true, taskDetailsDataTransfer);
        }

        /// <summary>
        /// Hands the filter page the current assignee item and due-date type; this model only picks
        /// up filter changes from persisted storage, on the next load through SetTaskFilters.
        /// </summary>
        private async Task NavigateToTasksFilterPageAsync()
        {
            TaskFilterItemDataTransfer transferData = new TaskFilterItemDataTransfer()
            {
                AssigneeFilter = _persistedAssigneeFilterItem,
                DueDateFilterType = (TaskItemDueDateFilterType)_persisteDueDateFilterItem.TypeId
            };
            await NavigationHelper.NavigateAsync<ITasksFilterPageViewModel>(Navigation, transferData);
        }

        private async Task<SelectableItemDisplayModel> GetPersistedDueDateFilter()
        {
            // Task.Delay(0) returns a completed task, so the read that follows runs synchronously.
            await Task.Delay(0);

            // The default passed to GetObject is overdue items plus the next 90 days, with a
            // translated description.
            SelectableItemDisplayModel persistedDueDateFilter = _persistedDataHelper.GetObject<SelectableItemDisplayModel>("TaskDueDateFilterV2", new SelectableItemDisplayModel()
            {
                TypeId = (int)TaskItemDueDateFilterType.OverdueAndNext90Days,
                Description = $"{TranslateExtension.GetValue("Overdue", false, false)} & {TranslateExtension.GetValue("Next", false, false)} 90 {TranslateExtension.GetValue("Days", false, false)} ",
            });

            return persistedDueDateFilter;
        }

        private async Task<TaskAssigneeFilterItem> GetPersistedAssigneeFilter()
        {
            await Task.Delay(0);

            // The default passed to GetObject is the current user, with the translation of Me as
            // its label.
            TaskAssigneeFilterItem persistedAssigneeFilter = _persistedDataHelper.GetObject<TaskAssigneeFilterItem>("TaskAssigneeFilter", new TaskAssigneeFilterItem()
            {
                AssigneeUserType = UserData.CurrentUserType,
                ItemId = UserData.UserId,
                ItemText = TranslateExtension.GetValue("Me", false, false)
            });

            return persistedAssigneeFilter;
        }

        private async Task SetTaskFilters()
        {
            // check if the filters have been changed from previous usage (and reset refresh variable if its the case)
            SelectableItemDisplayModel updatedDueDateFilter = await GetPersistedDueDateFilter();
            TaskAssigneeFilterItem updatedAssigneeFilter = await GetPersistedAssigneeFilter();

            // Only TypeId and ItemId are compared, so a stored filter that differs only in other
            // fields, such as its description, is not picked up while those ids match.
            if ((_persisteDueDateFilterItem == null) || (_persisteDueDateFilterItem.TypeId != updatedDueDateFilter.TypeId))
            {
                _persisteDueDateFilterItem = updatedDueDateFilter;
                // Clearing the refresh time lets the fetch in LoadDataInternalAsync run with the
                // new filter without waiting out the window.
                LastRefreshTime = DateTime.MinValue;
            }

            if ((_persistedAssigneeFilterItem == null) || (_persistedAssigneeFilterItem.ItemId != updatedAssigneeFilter.ItemId))
            {
                _persistedAssigneeFilterItem = updatedAssigneeFilter;
                LastRefreshTime = DateTime.MinValue;
            }
        }

        private string GetFormattedThirdLabelText(TaskItem taskItem, DateFormat contractorDateFormat)
        {
            DateTime filterDate = new DateTime(1753, 1, 1, 0, 0, 0);

            switch (taskItem.TaskItemType)
            {
                case ItemType.Schedule:
                    // Both dates show the year only when start and finish fall in different years,
                    // such as a task running across New Year.
                    bool includeYear = taskItem.StartDate.Year != taskItem.FinishDate.Year;

                    return $"{taskItem.StartDate.ToString(contractorDateFormat, includeYear)} {GetTranslation("To")} {taskItem.FinishDate.ToString(contractorDateFormat, includeYear)}";
                case ItemType.Contact:
                    // Contacts show the finish date, followed by the translated At and a time only
                    // when the time of day is not midnight; 14:05 gives 2:05PM through
                    // GetFormattedTime.
                    return $"{taskItem.FinishDate.ToString(contractorDateFormat, false)}{(taskItem.FinishDate.TimeOfDay.Ticks == 0 ? string.Empty : $" {GetTranslation("At")} {GetFormattedTime(taskItem.FinishDate)}")}";
                case ItemType.ToDo:
                case ItemType.Issue:
                    // When FinishDate equals filterDate, completed items get no text, -1 elapsed
                    // days gives the translated Overdue, and 5 elapsed days gives Entered 5 days
                    // ago, which is not translated.
                    if (taskItem.FinishDate == filterDate)
                    {
                        if (taskItem.TaskItemStateType == TaskItemState.Complete)
                            return string.Empty;

                        if (taskItem.ElapsedDaysFromTaskCreatedDay == -1)
                            return TranslateExtension.GetValue("Overdue", false, false);

                        return "Entered " + taskItem.ElapsedDaysFromTaskCreatedDay.ToString() + " days ago";
                    }
                    else
                        return $"{taskItem.FinishDate.ToString(contractorDateFormat, false)}";
            }

            // Item types outside these four get an empty label.
            return string.Empty;
        }

        /// <summary>
        /// Maps each of the four item types to an embedded SVG icon; any other type gets an empty
        /// source.
        /// </summary>
        private string GetPrimaryImageSource(TaskItem task)
        {
            switch (task.TaskItemType)
            {
                case ItemType.ToDo:
                    return "resource://SyreRa.UI.Resources.icon-to-dos.svg";
                case ItemType.Schedule:
                    return "resource://SyreRa.UI.Resources.icon-schedule.svg";
                case ItemType.Contact:
                    return "resource://SyreRa.UI.Resources.icon-contacts.svg";
                case ItemType.Issue:
                    return "resource://SyreRa.UI.Resources.icon-warranty.svg";
            }

            return string.Empty;
        }

        private string GetFormattedTime(DateTime date)
        {
            // Invariant culture keeps the AM/PM designator in English whatever the device culture;
            // 9:30 in the morning gives 9:30AM.
            return date.ToString("h:mmtt", System.Globalization.CultureInfo.InvariantCulture);
        }

        void INavigatingViewModel.ReceiveData<T>(object dataToReceive)
        {
            // The schedule calendar and new schedule task detail pages always mark the list stale.
            // Task detail and add/edit schedule task pages do so only when they send boolean true.
            // Any other sender or payload leaves LastRefreshTime unchanged.
            bool commingFromTasksList = typeof(T) == typeof(IScheduleCalendarPageViewModel) || typeof(T) == typeof(INewScheduleTaskDetailsPageViewModel)
                                        || ((typeof(T) == typeof(ITaskDetailsPageViewModel) || typeof(T) == typeof(IAddEditScheduleTaskPageViewModel)) && dataToReceive is bool && (bool)dataToReceive);

            if (commingFromTasksList)
                LastRefreshTime = DateTime.MinValue;
        }


        /// <summary>
        /// Explicit interface member that forwards to the base IsBusy property.
        /// </summary>
        bool INavigatingViewModel.IsBusy
        {
            get => IsBusy;
            set => IsBusy = value;
        }
    }
}
