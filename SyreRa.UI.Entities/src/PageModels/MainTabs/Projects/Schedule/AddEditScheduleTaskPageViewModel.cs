/*
 * Runs the screen for adding or editing one schedule task. A data transfer supplies the project id
 * and the task, and it can force a reload. Loading fetches the project's work days and holidays
 * when they are not already held, then copies the task into bindable properties. Date edits go
 * through a calendar page whose callback writes back into the held task, and work-day edits
 * recompute the finish date. Assignee and position choices come back from other pages through
 * ReceiveData. Saving compares the edited state with the loaded task and its assignments, sends
 * one update request only when something differs, then signals other pages and navigates away.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using SyreRa.Core.Entities.Constants;
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Interfaces.Data;
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.Core.Entities.Interfaces.Services;
using SyreRa.Core.Entities.Requests.Projects;
using SyreRa.Core.Entities.Requests.Projects.Schedule;
using SyreRa.Core.Entities.Responses.Projects.Schedule;
using SyreRa.Core.Entities.Responses.Schedule;
using SyreRa.Core.Entities.Shared.TaskAssignments;
using SyreRa.UI.Entities.Commands;
using SyreRa.UI.Entities.DataTransfer.MainTabs.Projects.Schedule;
using SyreRa.UI.Entities.DataTransfer.MainTabs.Shared;
using SyreRa.UI.Entities.DataTransfer.MainTabs.Tasks;
using SyreRa.UI.Entities.DisplayModels.Defaults;
using SyreRa.UI.Entities.DisplayModels.Projects.ScheduleTasks;
using SyreRa.UI.Entities.Extensions;
using SyreRa.UI.Entities.Interfaces;
using SyreRa.UI.Entities.Interfaces.Common;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Schedule;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Schedule.NewScheduleTasks;
using SyreRa.UI.Entities.Interfaces.MainTabs.Tasks;
using SyreRa.UI.Entities.Interfaces.Navigation;
using SyreRa.UI.Entities.PageModels.Base;
using SyreRa.UI.Entities.ViewModels;
using MvvmHelpers;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace SyreRa.UI.Entities.PageModels.MainTabs.Projects.Schedule
{
    /// <summary>
    /// Held state is split two ways. Dates and work days are written straight onto the task object
    /// from the transfer. Notes, name and percent live only in the bound properties until save.
    /// </summary>
    public class AddEditScheduleTaskPageViewModel : NavigatingViewModel, IAddEditScheduleTaskPageViewModel, INavigatingViewModel
    {
        private readonly IAnalyticsService _analyticsService;
        private string _pageTitle;
        private string _moveAboveOrBelowLabelName;
        private string _moveAboveOrBelowTaskName;
        /// <summary>
        /// Set by the calendar callback and cleared by TransferredData and ResetUIAsync. On save it
        /// is also set when WorkDays no longer matches the task. It drives both the publish flag
        /// and the dependent-task update.
        /// </summary>
        private bool _datesAreModified;
        private string _privateNotes;
        private string _publicNotes;
        /// <summary>
        /// Save reads IsFromAddNewTask and ClosestScheduleTask.PublishedTaskId from here to decide
        /// whether an update and a publish are needed.
        /// </summary>
        private AddEditScheduleTaskDataTransfer _scheduleTaskDataTransfer;
        /// <summary>
        /// The same object as the transfer's ScheduleTaskToEdit, not a copy. Calendar and work-day
        /// edits change its StartDate, FinishDate and WorkDays in place, so those changes reach the
        /// transferred task before any save.
        /// </summary>
        private ScheduleTaskDetailItem _scheduleTaskToEdit;
        private readonly IScheduleService _scheduleService;
        private readonly IValidationHelper _validationHelper;
        private readonly IPersistedDataWrapper _persistedDataWrapper;
        /// <summary>
        /// Baseline for detecting assignment changes. It is set from the task's list, or an empty
        /// list when that is null.
        /// </summary>
        private List<TaskAssignment> _originalAssignmentList;
        /// <summary>
        /// These three lists are cleared and refilled on each save by
        /// BuildUpdatedTaskAssignmentsToCompare, and BuildScheduleTaskToUpdate then joins them into
        /// the request.
        /// </summary>
        private List<TaskAssignment> _updatedTaskAssignments;
        private List<TaskAssignment> _newlyAddedAssignments;
        private List<TaskAssignment> _unchangedAssignments;
        /// <summary>
        /// Holds the AssignmentOIds of originally assigned users who are neither kept nor updated.
        /// Only whether it has any entries feeds the change check.
        /// </summary>
        private List<int> _assignmentsToDelete;
        private string _startDate;
        private string _finishDate;
        private string _taskName;
        /// <summary>
        /// Kept only so the date callback can unsubscribe from it. It is set to null once a
        /// selection has been handled.
        /// </summary>
        private CalendarPageViewModel _calendarPageViewModel;
        private int _workDays;
        private int _projectId;
        /// <summary>
        /// Filled from the project's work-day schedule. The finish-date count uses it, and it is
        /// also passed to the calendar as holidays.
        /// </summary>
        private List<DateTime> _projectContractorHolidayList;
        private List<DayOfWeek> _projectWorkDays;
        /// <summary>
        /// True when the incoming transfer names the project already loaded. In that case the
        /// work-day schedule is not fetched again unless the cached work days are empty. ResetUIAsync clears the cached work days and
        /// holidays but leaves _projectId as it is, so these lists can be empty after a reset while
        /// this flag is true.
        /// </summary>
        private bool _isProjectIdInMemory;
        /// <summary>
        /// Raised when work-day editing begins. The next calendar navigation is then skipped once,
        /// and finishing the work-day recalculation lowers it again.
        /// </summary>
        private bool _shouldBlockCalendarNavigation;
        private int _percentComplete;
        private string _doneToolBarItemText;
        private bool _isDoneToolBarItemVisible;
        private bool _isAssigneeListEmpty;
        private bool _shouldUpdateDependentTasks;
        private bool _isUpdateDependentTasksSwitchVisible;
        /// <summary>
        /// Starts as the closest task's PublishedTaskId and is replaced when a task is picked on
        /// the move page. Any difference from the transfer value means the position changed. It is
        /// sent as AddTaskBelowOId.
        /// </summary>
        private int _taskBelowId;
        private bool _isMoveBelowRowVisible;
        private bool _canEditScheduleTask;
        /// <summary>
        /// The task id of the last transfer, or -1 when that transfer had no task. A different id
        /// forces a reload.
        /// </summary>
        private int _taskId;

        public AddEditScheduleTaskPageViewModel(
            IValidationHelper validationHelper,
            IScheduleService scheduleService,
            IAnalyticsService analyticsService,
            IMessageDialogService dialogService,
            IUserDataHelper userDataHelper,
            INavigationHelper navigationHelper,
            IPersistedDataWrapper persistedDataWrapper
        ) : base(analyticsService, dialogService, userDataHelper, navigationHelper)
        {
            _scheduleService = scheduleService;
            _validationHelper = validationHelper;
            _persistedDataWrapper = persistedDataWrapper;
            _analyticsService = analyticsService;

            _projectWorkDays = new List<DayOfWeek>();
            _projectContractorHolidayList = new List<DateTime>();
            _originalAssignmentList = new List<TaskAssignment>();
            _updatedTaskAssignments = new List<TaskAssignment>();
            _newlyAddedAssignments = new List<TaskAssignment>();
            _unchangedAssignments = new List<TaskAssignment>();
            _assignmentsToDelete = new List<int>();

            NavigateToEditAssignees = BaseCommand.FromTask(NavigateToEditAssigneesPageAsync);
            // Load respects the normal refresh interval. Retry passes 1 second, so almost any
            // earlier load counts as stale and the data is fetched again.
            Load = BaseCommand.FromTask(async () => await LoadDataAsync(ClientConstants.NeedsToRefreshTimeInSeconds));
            Retry = BaseCommand.FromTask(async () => await LoadDataAsync(1));
            SaveScheduleTask = BaseCommand.FromTask(SaveScheduleTaskAsync);
            AssignedUsers = new ObservableRangeCollection<SelectableUserDisplayModel>();
            // This command only raises the flag that blocks the next calendar navigation, so
            // focusing the work-day field does not also open the calendar.
            EditingWorkDaysStarted = BaseCommand.FromTask(BlockNavigatingToCalendarWhileEditingWorkDaysAsync);
            ToggleAssigneeConfirmation =
                BaseCommand.FromTask<SelectableUserDisplayModel>(
                    async assignee => await ToggleAssigneeConfirmationAsync(assignee));
            CalculateFinishDateBasedOnWorkDays =
                BaseCommand.FromTask(CalculateFinishDateBasedOnChangedWorkDaysAsync);
            // The command parameter is ignored. Only the mode flag differs between the finish-date
            // and start-date commands.
            ModifyFinishDate = BaseCommand.FromTask(
                async s => await NavigateToCalendarPageAsync(isStartDateSelectionInProgress: false));
            ModifyStartDate = BaseCommand.FromTask(
                async s => await NavigateToCalendarPageAsync(isStartDateSelectionInProgress: true));
            NavigateToMoveScheduleTaskSequencePage =
                BaseCommand.FromTask(NavigateToMoveScheduleTaskBelowAsync);
        }
        /// <summary>
        /// Clearing the model delegates to ResetUIAsync, which leaves _projectId and _taskId set so
        /// the next transfer can compare against them.
        /// </summary>
        protected override Task ClearModelData()
        {
            return ResetUIAsync();
        }

        public string MoveAboveOrBelowLabelName
        {
            get => _moveAboveOrBelowLabelName;
            set
            {
                _moveAboveOrBelowLabelName = value;
                OnPropertyChanged();
            }
        }

        public string MoveAboveOrBelowTaskName
        {
            get => _moveAboveOrBelowTaskName;
            set
            {
                _moveAboveOrBelowTaskName = value;
                OnPropertyChanged();
            }
        }

        public string PageTitle
        {
            get => _pageTitle;
            set
            {
                _pageTitle = value;
                OnPropertyChanged();
            }
        }

        public string DoneToolBarItemText
        {
            get => _doneToolBarItemText;
            set
            {
                _doneToolBarItemText = value;
                OnPropertyChanged();
            }
        }

        public bool IsDoneToolBarItemVisible
        {
            get => _isDoneToolBarItemVisible;
            set
            {
                _isDoneToolBarItemVisible = value;
                OnPropertyChanged();
            }
        }

        public bool IsAssigneeListEmpty
        {
            get => _isAssigneeListEmpty;
            set
            {
                _isAssigneeListEmpty = value;
                OnPropertyChanged();
            }
        }

        public bool IsMoveBelowRowVisible
        {
            get => _isMoveBelowRowVisible;
            set
            {
                _isMoveBelowRowVisible = value;
                OnPropertyChanged();
            }
        }

        public string FinishDate
        {
            get => _finishDate;
            set
            {
                _finishDate = value;
                OnPropertyChanged();
            }
        }

        public ICommand NavigateToEditAssignees { get; }

        public string PrivateNotes
        {
            get => _privateNotes;
            set
            {
                _privateNotes = value;
                OnPropertyChanged();
            }
        }

        public string PublicNotes
        {
            get => _publicNotes;
            set
            {
                _publicNotes = value;
                OnPropertyChanged();
            }
        }

        public int PercentComplete
        {
            get => _percentComplete;
            set
            {
                _percentComplete = value;
                OnPropertyChanged();
            }
        }

        public ICommand SaveScheduleTask { get; }

        public string StartDate
        {
            get => _startDate;
            set
            {
                _startDate = value;
                OnPropertyChanged();
            }
        }

        public string TaskName
        {
            get => _taskName;
            set
            {
                _taskName = value;
                OnPropertyChanged();
            }
        }

        public ICommand ToggleAssigneeConfirmation { get; }
        public ICommand ModifyFinishDate { get; }
        public ICommand ModifyStartDate { get; }

        public bool IsUpdateDependentTaskSwitchVisible
        {
            get => _isUpdateDependentTasksSwitchVisible;
            set
            {
                _isUpdateDependentTasksSwitchVisible = value;
                OnPropertyChanged();
            }
        }

        public ICommand EditingWorkDaysStarted { get; }
        public ICommand NavigateToMoveScheduleTaskSequencePage { get; }
        public ObservableRangeCollection<SelectableUserDisplayModel> AssignedUsers { get; set; }

        public bool CanEditScheduleTask
        {
            get => _canEditScheduleTask;
            set
            {
                _canEditScheduleTask = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Only an AddEditScheduleTaskDataTransfer is accepted. Any other value is ignored and
        /// changes nothing.
        /// </summary>
        public override object TransferredData
        {
            set
            {
                if (!(value is AddEditScheduleTaskDataTransfer scheduleTaskDataTransfer))
                {
                    return;
                }

                _datesAreModified = false;
                _scheduleTaskDataTransfer = scheduleTaskDataTransfer;
                // This must run before _projectId is overwritten, because it compares the old
                // project id with the incoming one.
                _isProjectIdInMemory = _projectId == scheduleTaskDataTransfer.ProjectId;
                _projectId = _scheduleTaskDataTransfer.ProjectId;

                // A transfer with no task to edit yields -1. A later transfer that also has no
                // task therefore does not count as a task change by itself.
                var taskIdFromTransfer = (_scheduleTaskDataTransfer?.ScheduleTaskToEdit?.TaskId ?? -1);
                // Resetting LastRefreshTime to DateTime.MinValue makes the next load's age check
                // see the oldest possible refresh. This happens when the sender asks for a refresh
                // or a different task arrives.
                if (_scheduleTaskDataTransfer.NeedRefresh || !(_taskId == taskIdFromTransfer))
                {
                    LastRefreshTime = DateTime.MinValue;
                }
                // Assigned after the comparison above, so the next transfer compares against this
                // task.
                _taskId = taskIdFromTransfer;
                PageTitle = _scheduleTaskDataTransfer.IsFromAddNewTask
                    ? GetTranslation("AddScheduleTask")
                    : GetTranslation("EditScheduleTask");
            }
        }
        
        public int WorkDays
        {
            get => _workDays;
            set
            {
                _workDays = value;
                OnPropertyChanged();
            }
        }
        
        public ICommand CalculateFinishDateBasedOnWorkDays { get; }

        public bool ShouldUpdateDependentTasks
        {
            get => _shouldUpdateDependentTasks;
            set
            {
                _shouldUpdateDependentTasks = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Wraps the load with busy and completion flags. The Done text is chosen after the load,
        /// so a failed load, which hides the Done item, also leaves its text empty.
        /// </summary>
        private async Task LoadDataAsync(int secondsToRefresh)
        {
            IsBusy = true;
            LoadCompleted = false;
            await LoadDataInternalAsync(secondsToRefresh);
            DoneToolBarItemText = IsDoneToolBarItemVisible ? GetTranslation("Done") : string.Empty;
            IsBusy = false;
            LoadCompleted = true;
        }

        private async Task LoadDataInternalAsync(int secondsToRefresh)
        {
            try
            {
                // When the data is still fresh, nothing is reloaded and the form keeps its current
                // values, including any unsaved edits.
                if (NeedsToRefresh(TimeSpan.FromSeconds(secondsToRefresh)))
                {
                    // The work-day schedule is fetched for a new project, or when the cached work
                    // days are empty, for example after ResetUIAsync.
                    if (!_isProjectIdInMemory || !_projectWorkDays.Any())
                    {
                        var workDaySchedule = await _scheduleService.GetProjectWorkDaySchedule(_projectId);
                        _projectContractorHolidayList = workDaySchedule.ContractorHolidayList;
                        _projectWorkDays = workDaySchedule.ProjectWorkDays;
                    }

                    // SetUIElementsToEdit catches and logs its own exceptions, so the Done item is
                    // shown and the refresh time is stamped even if filling the form failed
                    // partway.
                    SetUIElementsToEdit();
                    IsDoneToolBarItemVisible = true;
                    LastRefreshTime = DateTime.UtcNow;
                    ShowErrorScreen = false;
                }
            }
            catch (Exception ex)
            {
                IsDoneToolBarItemVisible = false;
                ErrorHappened(ex);
            }
        }

        private async Task BlockNavigatingToCalendarWhileEditingWorkDaysAsync()
        {
            _shouldBlockCalendarNavigation = true;
            await Task.CompletedTask;
        }

        /// <summary>
        /// Opens the sequence page for the current task. The task picked there comes back through
        /// ReceiveData as the new task-below id.
        /// </summary>
        private async Task NavigateToMoveScheduleTaskBelowAsync()
        {
            var transferDataToSend = new MoveScheduleTaskSequenceDataTransfer
            {
                ProjectId = _projectId,
                SelectedTaskId = _scheduleTaskToEdit.TaskId
            };
            await NavigationHelper.NavigateAsync<IMoveScheduleTaskSequencePageViewModel>(Navigation, ParentPage, false, transferDataToSend, true);
        }

        /// <summary>
        /// Only real assignees are passed. The empty-list placeholder is filtered out, and the
        /// edited list returns through ReceiveData.
        /// </summary>
        private async Task NavigateToEditAssigneesPageAsync()
        {
            List<SelectableUserDisplayModel> usersToPass = new List<SelectableUserDisplayModel>();
            usersToPass.AddRange(AssignedUsers
                                 .Where(c => !c.IsEmpty)
                                 .ToList());
            await NavigationHelper.NavigateAsync<IEditScheduleTaskAssigneesPageViewModel>(Navigation, ParentPage, false, usersToPass, false);
        }

        private async Task NavigateToCalendarPageAsync(bool isStartDateSelectionInProgress)
        {
            // One navigation is swallowed after work-day editing starts, and the flag is cleared
            // so the next tap opens the calendar.
            if (_shouldBlockCalendarNavigation)
            {
                _shouldBlockCalendarNavigation = false;
                return;
            }

            // A new calendar view model is built each time, seeded with the current dates, the
            // project's work days and the holidays.
            _calendarPageViewModel = new CalendarPageViewModel(GetCalendarDataTransfer(isStartDateSelectionInProgress))
            {
                IsStartDateSelectionInProgress = isStartDateSelectionInProgress
            };
            _calendarPageViewModel.FinishedSelectingDate += CalendarViewModel_FinishedSelectingDate;

            await NavigationHelper.NavigateToReadOnlyPageAsync(Navigation, _calendarPageViewModel);
        }

        /// <summary>
        /// The calendar reports its result as a tuple. In finish-date mode, the picked date arrives
        /// in startDate, and finishDate must still have a value for the result to be applied.
        /// </summary>
        private void CalendarViewModel_FinishedSelectingDate(
            object sender, (bool isStartDateSelected, DateTime? startDate, DateTime? finishDate, int duration)e)
        {
            // Unsubscribing first means this view model handles exactly one result per calendar
            // navigation.
            _calendarPageViewModel.FinishedSelectingDate -= CalendarViewModel_FinishedSelectingDate;

            // The original dates are captured before the task is changed, so _datesAreModified can
            // compare old against new.
            var scheduleTaskToEditOriginalStartDate = _scheduleTaskToEdit.StartDate.Date;
            var scheduleTaskToEditOriginalFinishDate = _scheduleTaskToEdit.FinishDate.Date;

            // If either date is missing, for example because the selection was cancelled, the task
            // is left untouched and only the calendar reference is dropped.
            if (e.startDate.HasValue && e.finishDate.HasValue)
            {
                int duration = 0;

                // Start mode: a task with 0 work days keeps 0. Otherwise the old WorkDays are kept
                // when the start date did not change, and the calendar's duration is used when it
                // did. Example: WorkDays 5 with the same start picked gives 5, while a new start
                // with a calendar duration of 7 gives 7.
                if (e.isStartDateSelected)
                {
                    if (_scheduleTaskToEdit.WorkDays != 0)
                    {
                        duration = _scheduleTaskToEdit.StartDate.Date == e.startDate.Value.Date
                            ? _scheduleTaskToEdit.WorkDays : e.duration;
                    }

                    _scheduleTaskToEdit.StartDate = e.startDate.Value;
                    _scheduleTaskToEdit.FinishDate = e.finishDate.Value;
                    StartDate = e.startDate.Value.ToString(UserInfo.DateFormat, true);
                    FinishDate = e.finishDate.Value.ToString(UserInfo.DateFormat, true);
                    _datesAreModified = scheduleTaskToEditOriginalStartDate != _scheduleTaskToEdit.StartDate.Date
                                        || scheduleTaskToEditOriginalFinishDate != _scheduleTaskToEdit.FinishDate.Date;
                }
                else
                {
                    // Finish mode: the picked date replaces the finish. WorkDays are kept if that
                    // date equals the current finish, and otherwise the calendar's duration is
                    // used.
                    duration = _scheduleTaskToEdit.FinishDate.Date == e.startDate.Value.Date
                                    ? _scheduleTaskToEdit.WorkDays : e.duration;
                    _scheduleTaskToEdit.FinishDate = e.startDate.Value;
                    FinishDate = e.startDate.Value.ToString(UserInfo.DateFormat, true);
                    _datesAreModified = scheduleTaskToEditOriginalFinishDate != _scheduleTaskToEdit.FinishDate.Date;
                }
                // Both the task and the bound property get the same value, so the work-day check
                // in save sees no difference from this path.
                _scheduleTaskToEdit.WorkDays = WorkDays = duration;
            }
            _calendarPageViewModel = null;
        }

        private async Task SaveScheduleTaskAsync()
        {
            try
            {
                IsBusy = true;

                // A blank name stops the save with a message. The finally block still clears
                // IsBusy.
                if (TaskName.IsBlank())
                {
                    await DisplayMessage(GetTranslation("Oops_Error_Title"), GetTranslation("ScheduleTaskNameRequiredMessage"));
                    return;
                }

                // A work-day count typed into the form but not yet applied to the task counts as a
                // date change. This affects publishing and dependent updates.
                _datesAreModified = _datesAreModified || !(_scheduleTaskToEdit.WorkDays == WorkDays);

                // This must run before BuildScheduleTaskToUpdate, because it refills the
                // unchanged, updated and new assignment lists that the request is built from.
                var shouldUpdateAssignments = CheckIfTaskAssignmentsHaveChanged();
                // An update is sent for a new task, a changed position, changed fields or dates,
                // or changed assignments. If none of these hold, the page simply closes.
                var shouldCallUpdateService =
                    (_scheduleTaskDataTransfer.IsFromAddNewTask ||
                     _taskBelowId != _scheduleTaskDataTransfer.ClosestScheduleTask.PublishedTaskId ||
                     CheckIfScheduleTaskHasChanged()) ||
                    shouldUpdateAssignments;
                if (shouldCallUpdateService)
                {
                    var scheduleTaskDetailItemToUpdate = BuildScheduleTaskToUpdate();
                    // Publishing uses only the dates flag instead of the full field check. An edit
                    // to notes, name or percent alone is therefore sent without requiring a
                    // publish.
                    var isPublishScheduleRequired =
                        (_scheduleTaskDataTransfer.IsFromAddNewTask || _taskBelowId !=
                                      _scheduleTaskDataTransfer.ClosestScheduleTask.PublishedTaskId ||
                                      _datesAreModified) ||
                        shouldUpdateAssignments;

                    // Dependent tasks are updated only when the switch is on and dates or work
                    // days actually changed.
                    var updateDependentTasks = ShouldUpdateDependentTasks && _datesAreModified;

                    var request = new UpdateScheduleTaskItemRequest
                    {
                        ProjectId = _projectId,
                        ScheduleTask = scheduleTaskDetailItemToUpdate,
                        UpdateDependentTasks = updateDependentTasks,
                        IsPublishScheduleRequired = isPublishScheduleRequired,
                        AddTaskBelowOId = _taskBelowId
                    };

                    var result = await _scheduleService.UpdatePublishedScheduleTask(request);

                    // A null result, or the general exception code anywhere in the error list,
                    // shows the save error and keeps the page open.
                    if (result == null || result.ValidationErrorList.Any(i => i == Constants.PresentationConstants.ErrorCodes.GeneralExceptionErrorCode))
                    {
                        await DisplayErrorAlert();
                        return;
                    }

                    // A scheduling validation error shows only its first message. The flow then
                    // continues to refresh the other pages and close this one.
                    if (result.ValidationError)
                    {
                        var validationErrorModel =
                            _validationHelper.GetSchedulingErrorMessage(result
                                .ValidationErrorList.FirstOrDefault());
                        await DisplayMessage(validationErrorModel.Title, validationErrorModel.Content);
                    }

                    SendRefreshSignalToScheduleTaskPages();
                    // Sends the saved start date to the schedule calendar page.
                    NavigationHelper.SendDataToModel<IAddEditScheduleTaskPageViewModel, IScheduleCalendarPageViewModel>(new Tuple<DateTime, bool>(scheduleTaskDetailItemToUpdate.StartDate, true));
                    // A new task that saved without validation errors opens its details page,
                    // which replaces this page, so the pop below is skipped.
                    if (!result.ValidationError && _scheduleTaskDataTransfer.IsFromAddNewTask)
                    {
                        await NavigateToScheduleTaskDetailsAsync(result.ItemId);
                        return;
                    }

                    // For edits, or for new tasks with validation errors, the parent's details
                    // page is told to refresh before this page is popped.
                    NavigationHelper.SendDataToModel<IAddEditScheduleTaskPageViewModel, INewScheduleTaskDetailsPageViewModel>(true, ParentPage);
                }

                await NavigationHelper.PopAsync(Navigation);
            }
            catch (Exception ex)
            {
                ErrorHappened(ex);
                ShowErrorScreen = false;
                await DisplayErrorAlert();
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Notifies the task list, the tasks page and the sequence page for both the Gantt chart
        /// and the task-list parents, so each can refresh after a save.
        /// </summary>
        private void SendRefreshSignalToScheduleTaskPages()
        {
            NavigationHelper.SendDataToModel<IAddEditScheduleTaskPageViewModel, INewScheduleTasksPageViewModel>(true);
            NavigationHelper.SendDataToModel<IAddEditScheduleTaskPageViewModel, ITasksPageViewModel>(true);
            NavigationHelper.SendDataToModel<IAddEditScheduleTaskPageViewModel, IMoveScheduleTaskSequencePageViewModel>(
                true, ParentPageKey.GanttChart);
            NavigationHelper.SendDataToModel<IAddEditScheduleTaskPageViewModel, IMoveScheduleTaskSequencePageViewModel>(
                true, ParentPageKey.TaskList);
        }

        /// <summary>
        /// The id is taken from the update result. The details page replaces this one modally.
        /// </summary>
        private async Task NavigateToScheduleTaskDetailsAsync(int itemId)
        {
            var taskDetailsDataTransfer = new TaskItemDetailDataTransfer
            {
                TaskId = itemId,
                TaskItemType = ItemType.ScheduleTask,
                ProjectId = _projectId
            };

            await NavigationHelper.NavigateModalAndRemovePreviousAsync<INewScheduleTaskDetailsPageViewModel>(Navigation, ParentPage, taskDetailsDataTransfer);

        }

        /// <summary>
        /// Counts the start date as day 1 and steps forward only over project work days that are
        /// not holidays. Example: start Friday, WorkDays 3, Monday to Friday project gives Friday,
        /// Monday, Tuesday, so the finish is Tuesday. WorkDays 0 leaves finish equal to start, as
        /// does a negative count or an empty work-day list.
        /// </summary>
        private async Task CalculateFinishDateBasedOnChangedWorkDaysAsync()
        {
            DateTime finalFinishDate = _scheduleTaskToEdit.StartDate;

            // The count runs on a background task. The finish date and its text are written at the
            // end whether or not the loop ran.
            await Task.Run(() =>
            {
                if (WorkDays > 0 && _projectWorkDays.Any())
                {
                    var duration = 1;
                    while (duration != WorkDays)
                    {
                        finalFinishDate = finalFinishDate.AddDays(1);
                        if (IsWorkDateValidForContractor(finalFinishDate))
                        {
                            duration++;
                        }
                    }
                }

                _scheduleTaskToEdit.FinishDate = finalFinishDate;
                FinishDate = finalFinishDate.ToString(UserInfo.DateFormat, true);
            });

            // Finishing the work-day edit lowers the block, so the next date tap opens the
            // calendar.
            _shouldBlockCalendarNavigation = false;
            await Task.CompletedTask;
        }

        /// <summary>
        /// The time part is dropped before the checks. Holiday entries therefore match only when
        /// they are stored at midnight, because Contains compares the full DateTime.
        /// </summary>
        private bool IsWorkDateValidForContractor(DateTime inputDate)
        {
            inputDate = inputDate.Date;
            if (!_projectWorkDays.Contains(inputDate.DayOfWeek) || _projectContractorHolidayList.Contains(inputDate))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Originals whose AssigneeUserId appears in neither the updated nor the unchanged list are
        /// treated as removed. Example: originals A and B, where A's confirmation changed and B was
        /// removed, give updated [A], unchanged [] and removed [B].
        /// </summary>
        private bool CheckIfTaskAssignmentsHaveChanged()
        {
            BuildUpdatedTaskAssignmentsToCompare();
            var unassignedUsers = _originalAssignmentList.Where(u =>
                _updatedTaskAssignments.All(d => u.AssigneeUserId != d.AssigneeUserId)).ToList();

            unassignedUsers = unassignedUsers.Where(u =>
                                _unchangedAssignments.All(d => u.AssigneeUserId != d.AssigneeUserId)).ToList();
            _assignmentsToDelete = unassignedUsers?.Select(x => x.AssignmentOId).ToList();
            return _assignmentsToDelete.Any() ||
                   _updatedTaskAssignments.Any() ||
                   _newlyAddedAssignments.Any();
        }

        /// <summary>
        /// Each real assignee is matched to an original by AssigneeOId. A match is unchanged when
        /// its confirmation is the same or it is a contact, and updated otherwise. No match means
        /// it is new.
        /// </summary>
        private void BuildUpdatedTaskAssignmentsToCompare()
        {
            _updatedTaskAssignments.Clear();
            _newlyAddedAssignments.Clear();
            _unchangedAssignments.Clear();

            foreach (var displayModel in AssignedUsers.Where(c => !c.IsEmpty).ToList())
            {
                var assignment =
                    _originalAssignmentList.FirstOrDefault(original => original.AssigneeOId == displayModel.AssigneeId);
                var isAssigneeConfirmed = displayModel.ConfirmationType ==
                                          ScheduleTaskAssigneeConfirmationType.Confirmed;
                if (assignment != null)
                {
                    if (assignment.IsConfirmed == isAssigneeConfirmed
                        || assignment.AssigneeType == UserType.Contact)
                    {
                        _unchangedAssignments.Add(assignment);
                    }
                    else
                    {
                        _updatedTaskAssignments.Add(BuildUpdatedTaskAssignment(assignment, isAssigneeConfirmed));
                    }

                    continue;
                }

                _newlyAddedAssignments.Add(BuildNewTaskAssignment(displayModel, isAssigneeConfirmed));
            }
        }

        /// <summary>
        /// New assignments get AssignmentOId -1 and take AssigneeUserId from TypeId. A
        /// NotApplicable confirmation marks a contact, and any other value gives Cotractor.
        /// </summary>
        private TaskAssignment BuildNewTaskAssignment(SelectableUserDisplayModel displayModel, bool isAssigneeConfirmed)
        {
            TaskAssignment assignment = new TaskAssignment
            {
                AssignmentOId = -1,
                AssigneeType = displayModel.ConfirmationType == ScheduleTaskAssigneeConfirmationType.NotApplicable
                    ? UserType.Contact
                    : UserType.Cotractor,
                AssigneeUserId = displayModel.TypeId,
                TaskId = _scheduleTaskToEdit.TaskId,
                AssigneeOId = displayModel.AssigneeId,
                AssigneeThumbnail = displayModel.ThumbnailUrl,
                AvatarText = displayModel.AvatarText,
                DisplayName = displayModel.Description
            };
            SetConfirmationPropertiesToAssignment(assignment, isAssigneeConfirmed);
            return assignment;
        }

        /// <summary>
        /// Copies the identity fields of the original assignment and takes TaskId from the task
        /// being edited, then applies the new confirmation state.
        /// </summary>
        private TaskAssignment BuildUpdatedTaskAssignment(TaskAssignment assignment, bool isConfirmed)
        {
            var updatedTaskAssignment = new TaskAssignment
            {
                AssigneeUserId = assignment.AssigneeUserId,
                AssigneeOId = assignment.AssigneeOId,
                AssigneeThumbnail = assignment.AssigneeThumbnail,
                AssigneeType = assignment.AssigneeType,
                AssignmentOId = assignment.AssignmentOId,
                AvatarText = assignment.AvatarText,
                DisplayName = assignment.DisplayName,
                TaskId = _scheduleTaskToEdit.TaskId
            };
            SetConfirmationPropertiesToAssignment(updatedTaskAssignment, isConfirmed);
            return updatedTaskAssignment;
        }

        /// <summary>
        /// Confirming stamps the local time and the current user as confirmer. Unconfirming resets
        /// the date to MinDateValue and the confirmer id and type to -1.
        /// </summary>
        private void SetConfirmationPropertiesToAssignment(TaskAssignment assignment, bool isConfirmed)
        {
            assignment.IsConfirmed = isConfirmed;
            if (isConfirmed)
            {
                assignment.ConfirmationDateTime = DateTime.Now;
                assignment.ConfirmedByType = UserInfo.CoConUserType;
                assignment.ConfirmedByOId = UserInfo.UserOId;
            }
            else
            {
                assignment.ConfirmationDateTime = GlobalAppConstants.MinDateValue;
                assignment.ConfirmedByOId = -1;
                assignment.ConfirmedByType = (UserType)(-1);
            }
        }

        /// <summary>
        /// An empty list gets one placeholder item so the view has something to show. The caller's
        /// list is changed by this, and it then replaces AssignedUsers in one step.
        /// </summary>
        private void SetAssigneesList(List<SelectableUserDisplayModel> assigneeList)
        {
            IsAssigneeListEmpty = !assigneeList.Any();
            if (IsAssigneeListEmpty)
            {
                assigneeList.Add(new SelectableUserDisplayModel
                {
                    ItemType = GetTranslation("Assignees"),
                    EmptyPlaceHolderText = GetTranslation("NoAssignees"),
                    IsEmpty = true
                });
                IsAssigneeListEmpty = true;
            }

            AssignedUsers.ReplaceRange(assigneeList);
        }

        /// <summary>
        /// Fills the form from the transfer. The task-below id is reset to the closest task, so an
        /// earlier move choice is discarded on reload.
        /// </summary>
        private void SetUIElementsToEdit()
        {
            try
            {
                _taskBelowId = _scheduleTaskDataTransfer.ClosestScheduleTask.PublishedTaskId;
                _scheduleTaskToEdit = _scheduleTaskDataTransfer.ScheduleTaskToEdit;
                CanEditScheduleTask = _scheduleTaskDataTransfer.ScheduleTaskToEdit.CanUpdateSchedulePermission;
                IsAssigneeListEmpty = false;
                // The move row is hidden for the task at sequence 1.
                IsMoveBelowRowVisible = _scheduleTaskToEdit.SequenceNumber != 1;
                MoveAboveOrBelowTaskName =
                    $"{_scheduleTaskDataTransfer.ClosestScheduleTask.SequenceNumber} {_scheduleTaskDataTransfer.ClosestScheduleTask.Name}";
                MoveAboveOrBelowLabelName =
                    GetTranslation(_scheduleTaskDataTransfer.IsFromAddNewTask ? "AddBelow" : "MoveBelow");
                // The dependent-task switch is hidden for new tasks but still defaults to on. With
                // no date change, save sends false anyway.
                IsUpdateDependentTaskSwitchVisible = !_scheduleTaskDataTransfer.IsFromAddNewTask;
                ShouldUpdateDependentTasks = true;
                _originalAssignmentList = _scheduleTaskToEdit.TaskAssignmentList ??
                                          new List<TaskAssignment>();
                StartDate = _scheduleTaskToEdit.StartDate.ToString(UserInfo.DateFormat, true);
                FinishDate = _scheduleTaskToEdit.FinishDate.ToString(UserInfo.DateFormat, true);
                // On load, assignees are sorted by DisplayName and shown as display models. Lists
                // returned from the assignee page are sorted by Description instead.
                var userList =
                    _originalAssignmentList.OrderBy(user => user.DisplayName)
                                           .Select(user => user.GetSelectableUserDisplayModel(true));
                SetAssigneesList(userList.ToList());
                PublicNotes = _scheduleTaskToEdit.PublicNote;
                PrivateNotes = _scheduleTaskToEdit.PrivateNote;
                WorkDays = _scheduleTaskToEdit.WorkDays;
                TaskName = _scheduleTaskToEdit.TaskName;
                PercentComplete = _scheduleTaskToEdit.PercentComplete;
            }
            catch (Exception ex)
            {
                _analyticsService.LogException(ex);
            }
        }

        /// <summary>
        /// Does nothing when editing is not permitted. Only NotConfirmed and Confirmed swap, and
        /// other confirmation types stay as they are. Users are matched by TypeId.
        /// </summary>
        private async Task ToggleAssigneeConfirmationAsync(SelectableUserDisplayModel assignedUser)
        {
            if (!CanEditScheduleTask) return;
            var currentUser = AssignedUsers.First(user => user.TypeId == assignedUser.TypeId);
            if (currentUser != null)
            {
                if (currentUser.ConfirmationType == ScheduleTaskAssigneeConfirmationType.NotConfirmed)
                    currentUser.ConfirmationType = ScheduleTaskAssigneeConfirmationType.Confirmed;
                else if (currentUser.ConfirmationType == ScheduleTaskAssigneeConfirmationType.Confirmed)
                    currentUser.ConfirmationType = ScheduleTaskAssigneeConfirmationType.NotConfirmed;
            }

            await Task.CompletedTask;
        }

        /// <summary>
        /// When the placeholder is showing, the request carries an empty assignment list. Otherwise
        /// it joins the unchanged, updated and new lists from the last comparison.
        /// </summary>
        private ScheduleTaskDetailItem BuildScheduleTaskToUpdate()
        {
            var updatedTaskAssignments = new List<TaskAssignment>();
            if (!IsAssigneeListEmpty)
            {
                updatedTaskAssignments.AddRange(_unchangedAssignments);
                updatedTaskAssignments.AddRange(_updatedTaskAssignments);
                updatedTaskAssignments.AddRange(_newlyAddedAssignments);
            }

            var scheduleTaskDetailItemToUpdate = new ScheduleTaskDetailItem
            {
                PrivateNote = PrivateNotes.Trim(),
                PublicNote = PublicNotes.Trim(),
                TaskId = _scheduleTaskToEdit.TaskId,
                TaskName = TaskName.Trim(),
                StartDate = _scheduleTaskToEdit.StartDate,
                FinishDate = _scheduleTaskToEdit.FinishDate,
                WorkDays = WorkDays,
                PercentComplete = PercentComplete,
                TaskAssignmentList = updatedTaskAssignments,
                PredecessorList = _scheduleTaskToEdit.PredecessorList ?? new List<ScheduleTaskPredecessor>(),
                PublishedDate = _scheduleTaskToEdit.PublishedDate,
                SequenceNumber = _scheduleTaskToEdit.SequenceNumber
            };

            return scheduleTaskDetailItemToUpdate;
        }

        /// <summary>
        /// Notes and name are compared after trimming, so whitespace-only edits do not count as
        /// changes. The dates flag alone is also enough.
        /// </summary>
        private bool CheckIfScheduleTaskHasChanged()
        {
            return !(_scheduleTaskToEdit.PrivateNote.Trim() == PrivateNotes.Trim() &&
                     _scheduleTaskToEdit.PublicNote.Trim() == PublicNotes.Trim() &&
                     _scheduleTaskToEdit.TaskName.Trim() == TaskName.Trim() &&
                     _scheduleTaskToEdit.PercentComplete == PercentComplete) ||
                    _datesAreModified;
        }

        /// <summary>
        /// Clears form values, assignee lists and the project calendar caches. _taskId,
        /// _taskBelowId, _originalAssignmentList and the stored transfer are left as they are.
        /// </summary>
        private async Task ResetUIAsync()
        {
            PrivateNotes = PublicNotes = StartDate = FinishDate = TaskName = string.Empty;
            _scheduleTaskToEdit = null;
            AssignedUsers.Clear();
            _updatedTaskAssignments.Clear();
            _newlyAddedAssignments.Clear();
            _unchangedAssignments.Clear();
            WorkDays = 0;
            IsUpdateDependentTaskSwitchVisible = false;
            _datesAreModified = false;
            _projectContractorHolidayList.Clear();
            _projectWorkDays.Clear();
            PercentComplete = 0;
            ShouldUpdateDependentTasks = false;
            IsAssigneeListEmpty = false;
            IsMoveBelowRowVisible = false;
            await Task.CompletedTask;
        }

        private async Task DisplayErrorAlert()
        {
            await DisplayMessage(GetTranslation("Oops_Error_Title"), GetTranslation("Error_Saving_Schedule"));
        }

        /// <summary>
        /// SelectedDate follows the mode. The project's work days become the allowed weekdays, and
        /// the holiday list is passed along.
        /// </summary>
        private CalendarPageDataTransfer GetCalendarDataTransfer(bool isStartDateSelectionInProgress)
        {
            var calendarPageDataTransfer = new CalendarPageDataTransfer
            {
                StartDate = _scheduleTaskToEdit.StartDate,
                FinishDate = _scheduleTaskToEdit.FinishDate,
                SelectedDate = isStartDateSelectionInProgress ? _scheduleTaskToEdit.StartDate : _scheduleTaskToEdit.FinishDate,
                AllowedDayOfWeeks = _projectWorkDays,
                Holidays = _projectContractorHolidayList,
                PageTitle = isStartDateSelectionInProgress ? GetTranslation("PickStartDateLabelText") : GetTranslation("PickFinishDateLabelText"),
                PromptLabelText = isStartDateSelectionInProgress ? GetTranslation("StartDate") : GetTranslation("FinishDate"),
                SelectedDateTextFormat = DateTimeExtensions.GetCalendarDateUserFormat(UserInfo.DateFormat)
            };

            return calendarPageDataTransfer;
        }

        /// <summary>
        /// T names the page that sent the data. Matching payloads from the assignee page or the
        /// sequence page are applied, and anything else is ignored.
        /// </summary>
        public override void ReceiveData<T>(object dataToReceive)
        {
            if (typeof(T) == typeof(IEditScheduleTaskAssigneesPageViewModel))
            {
                if (dataToReceive is List<SelectableUserDisplayModel> usersList)
                {
                    // The returned assignees are sorted by Description and may include the
                    // placeholder if the list is empty.
                    var sortedUsersList = usersList.OrderBy(user => user.Description).ToList();
                    SetAssigneesList(sortedUsersList);
                    return;
                }
            }
            else if (typeof(T) == typeof(IMoveScheduleTaskSequencePageViewModel))
            {
                if (dataToReceive is ScheduleTaskDetailListItemDisplayModel scheduleTask)
                {
                    // The picked task's ItemId becomes the task-below id. A save compares it with
                    // the closest task's id to decide whether the position changed.
                    MoveAboveOrBelowTaskName = scheduleTask.PrimaryText;
                    _taskBelowId = scheduleTask.ItemId;
                    return;
                }
            }
        }

        /// <summary>
        /// Lets callers set the refresh stamp directly. A recent value makes the next normal load
        /// skip fetching, and an old one forces a fetch.
        /// </summary>
        public void SetLastRefreshTime(DateTime dateTime)
        {
            LastRefreshTime = dateTime;
        }

        /// <summary>
        /// The explicit interface member forwards to the base IsBusy, so callers using the
        /// interface see the same flag.
        /// </summary>
        bool INavigatingViewModel.IsBusy
        {
            get => IsBusy;
            set => IsBusy = value;
        }

    }
}
