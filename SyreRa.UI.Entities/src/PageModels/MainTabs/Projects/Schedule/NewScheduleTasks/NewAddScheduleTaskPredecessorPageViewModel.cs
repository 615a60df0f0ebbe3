/*
 * Lists the project's schedule tasks that can still become predecessors of one task being edited,
 * lets the user narrow them by name, and opens the predecessor editor for the chosen one.
 * TransferredData must be set before Load runs, because loading filters against the task to edit
 * and the project id passed in there. The filtered list in _allScheduleResults is kept for the
 * page's lifetime and is the shared source for the first display, every search rebuild and the
 * lookup when a row is tapped. Picking a row builds a new finish-to-start predecessor from the
 * chosen task to the edited task and hands it to the edit page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using SyreRa.Core.Entities.Constants;
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.Core.Entities.Interfaces.Repositories.TasksService;
using SyreRa.Core.Entities.Responses.Projects.Schedule;
using SyreRa.UI.Entities.Commands;
using SyreRa.UI.Entities.DataTransfer.MainTabs.Projects.Schedule;
using SyreRa.UI.Entities.DisplayModels.Projects.NewScheduleTasks;
using SyreRa.UI.Entities.Interfaces;
using SyreRa.UI.Entities.Interfaces.Common;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Schedule.NewScheduleTasks;
using SyreRa.UI.Entities.Interfaces.Navigation;
using MvvmHelpers;
using Xamarin.Forms;

namespace SyreRa.UI.Entities.PageModels.MainTabs.Projects.Schedule.NewScheduleTasks
{
    public class NewAddScheduleTaskPredecessorPageViewModel : SyreRaSearchViewModel, INewAddScheduleTaskPredecessorPageViewModel
    {
        /// <summary>
        /// Task list source, queried once per load with the ALL due-date filter.
        /// </summary>
        private readonly ITasksServiceRepository _tasksServiceRepository;
        private int _projectId;
        private List<ScheduleTaskItem> _allScheduleResults;
        /// <summary>
        /// Id of the last tapped task; every row built later compares against it, so the selection
        /// mark survives search rebuilds.
        /// </summary>
        private int _selectedTaskId; 
        /// <summary>
        /// Task whose predecessor list is being extended; its id and existing predecessors decide
        /// which tasks are offered.
        /// </summary>
        private ScheduleTaskDetailItem _scheduleTaskToEdit;

        public NewAddScheduleTaskPredecessorPageViewModel(ITasksServiceRepository tasksServiceRepository,
            IAnalyticsService analyticsService, IMessageDialogService dialogService, IUserDataHelper userDataHelper, INavigationHelper navigationHelper) : base(analyticsService, dialogService, userDataHelper, navigationHelper)
        {
            _allScheduleResults = new List<ScheduleTaskItem>();
            // Load uses the standard refresh window, while Retry passes 1 second instead of that
            // constant.
            Load = BaseCommand.FromTask(async () =>
            {
                await LoadDataAsync(ClientConstants.NeedsToRefreshTimeInSeconds);
            });
            Retry = BaseCommand.FromTask(async () =>
            {
                await LoadDataAsync(1);
            });
            _tasksServiceRepository = tasksServiceRepository;
            ScheduleTasksList = new ObservableRangeCollection<ScheduleTaskPredecessorListItemDisplayModel>();
            NavigateToEditPredecessor = BaseCommand.FromTask<ScheduleTaskPredecessorListItemDisplayModel>(async (x) =>
            {
                await NavigateToEditPredecessorAsync(x);
            });
        }

        public ObservableRangeCollection<ScheduleTaskPredecessorListItemDisplayModel> ScheduleTasksList { get; set; }

        public ICommand NavigateToEditPredecessor { get; }

        /// <summary>
        /// Explicit interface member that forwards to the base IsBusy, so navigation code and this
        /// page share one busy flag.
        /// </summary>
        bool INavigatingViewModel.IsBusy
        {
            get => IsBusy;
            set => IsBusy = value;
        }

        public override object TransferredData
        {
            set
            {
                // Any other payload type is ignored and the previous context stays in place.
                if (!(value is AddScheduleTaskBelowAndPredecessorDataTransfer dataTransferObject)) return;

                _projectId = dataTransferObject.ProjectId;
                _selectedTaskId = dataTransferObject.SelectedTaskId;
                _scheduleTaskToEdit = dataTransferObject.ScheduleTaskItemToEdit;
            }
        }

        private async Task LoadDataAsync(int secondsToRefresh)
        {
            // Flags go down before the fetch and come back up after it; errors are handled inside
            // LoadDataInternalAsync, so this method always reaches the reset.
            LoadCompleted = false;
            IsBusy = true;

            await LoadDataInternalAsync(secondsToRefresh);

            IsBusy = false;
            LoadCompleted = true;
            await Task.CompletedTask;
        }

        private async Task LoadDataInternalAsync(int secondsToRefresh)
        {
            try
            {
                ScheduleTaskItemsListResponse scheduleTaskResponse = await _tasksServiceRepository.GetScheduleTaskItemsList(_projectId, TaskItemDueDateFilterType.ALL, secondsToRefresh);
                ShowErrorScreen = false;
                // Drops the edited task itself and every task already linked as a predecessor
                // (matched on FromTaskOId), so neither can be picked again. If no task to edit was
                // passed in, this throws and lands in the catch below.
                _allScheduleResults = scheduleTaskResponse.ScheduleTaskItemsList
                    .Where(x =>  x.Id != _scheduleTaskToEdit.TaskId && 
                                !_scheduleTaskToEdit.PredecessorList
                                    .Exists(y=> y.FromTaskOId == x.Id)).ToList();

                BuildScheduleTasks(_allScheduleResults);
                ScheduleTasksList.ReplaceRange(_allScheduleResults.Select(GetSelectableItemDisplayModel));
            }
            catch (Exception e)
            {
                // Failures go to the base error handling instead of propagating out of the
                // command.
                ErrorHappened(e);
            }
        }

        /// <summary>
        /// WorkDays above 1 gets the plural translation; 1, 0 and negative counts get the singular.
        /// IsSelected is true only for the row whose id matches _selectedTaskId.
        /// </summary>
        private ScheduleTaskPredecessorListItemDisplayModel GetSelectableItemDisplayModel(ScheduleTaskItem scheduleTask)
        {
            return new ScheduleTaskPredecessorListItemDisplayModel()
            {
                ItemId = scheduleTask.Id,
                FirstLabelText = $"{scheduleTask.SequenceNumber} - {scheduleTask.Name}",
                SecondLabelText = BuildPredecessorDates(scheduleTask),
                ThirdLabelText = $"{scheduleTask.WorkDays} {(scheduleTask.WorkDays > 1 ? GetTranslation("Days") : GetTranslation("Day"))}",
                IsSelected = _selectedTaskId == scheduleTask.Id,
                TaskItemState = scheduleTask.TaskState
            };
        }

        private string BuildPredecessorDates(ScheduleTaskItem scheduleTask)
        {
            // A task running from one year into the next formats both dates with the multi-year
            // flag, so the two ends are shown consistently.
            bool isMultiYear = scheduleTask.StartDate.Year != scheduleTask.FinishDate.Year;
            string startDate =
                scheduleTask.StartDate.ToString(UserInfo.DateFormat, isMultiYear);

            // A task that starts and finishes on the same calendar day shows just one date instead
            // of a range.
            if (scheduleTask.StartDate.Date == scheduleTask.FinishDate.Date)
                return startDate;

            string finishDate =
                scheduleTask.FinishDate.ToString(UserInfo.DateFormat, isMultiYear);

            return $"{startDate} - {finishDate}";
        }

        protected override async Task PerformSearchAsync(string searchBarText)
        {
            if (searchBarText.IsEmpty()) BuildScheduleTasks(_allScheduleResults);

            // Case-insensitive substring match on the task name, searching only the already
            // filtered tasks.
            List<ScheduleTaskItem> searchedResults = _allScheduleResults.Where(x => x.Name.ToLowerInvariant().Contains(searchBarText.ToLowerInvariant())).ToList();
            
            BuildScheduleTasks(searchedResults);
            await Task.CompletedTask;
        }

        private void BuildScheduleTasks(List<ScheduleTaskItem> scheduleTasks)
        {
            ScheduleTasksList.ReplaceRange(scheduleTasks.Select(GetSelectableItemDisplayModel));
        }

        protected override async Task CancelSearchAsync()
        {
            // Clearing the text and searching with an empty string restores the full filtered
            // list, since every name contains the empty string.
            SearchBarText = string.Empty;
            await PerformSearchAsync(string.Empty);
            await Task.CompletedTask;
        }

        /// <summary>
        /// This page has no filter screen, so the command completes without doing anything.
        /// </summary>
        protected override async Task NavigateToFilterPageAsync()
        {
            await Task.CompletedTask;
        }

        private async Task NavigateToEditPredecessorAsync(ScheduleTaskPredecessorListItemDisplayModel selectedModel)
        {
            // Marks the tapped row in the current list and records its id so later rebuilds keep
            // it marked.
            ScheduleTaskPredecessorListItemDisplayModel existingSelectedTask = ScheduleTasksList
                .FirstOrDefault(task => task.ItemId == selectedModel.ItemId);
            if (existingSelectedTask != null) existingSelectedTask.IsSelected = true;
            _selectedTaskId = selectedModel.ItemId;

            ScheduleTaskItem scheduleTask = _allScheduleResults.First(x => x.Id == selectedModel.ItemId);

            var dataTransfer = new EditScheduleTaskPredecessorDataTransfer();
            if (scheduleTask != null)
            {
                // The new link gets id -1, zero lag and type FS. The chosen task is the From side
                // and the edited task is the To side.
                dataTransfer.PredecessorToAddEdit = new ScheduleTaskPredecessor()
                {
                    PredecessorId = -1,
                    FromTaskName = scheduleTask.Name,
                    FromTaskStartDate = scheduleTask.StartDate,
                    FromTaskFinishDate = scheduleTask.FinishDate,
                    ToSequenceNumber = _scheduleTaskToEdit.SequenceNumber,
                    FromSequenceNumber = scheduleTask.SequenceNumber,
                    Lag = 0,
                    PredecessorType = PredecessorType.FS,
                    ToTaskOId = _scheduleTaskToEdit.TaskId,
                    FromTaskOId = scheduleTask.Id,
                    WorkDays = scheduleTask.WorkDays
                };
                dataTransfer.ScheduleTaskToEdit = _scheduleTaskToEdit;
                dataTransfer.ProjectId = _projectId;
            }

            await NavigationHelper.NavigateAsync<INewEditScheduleTaskPredecessorPageViewModel>(Navigation, ParentPage, false,
                dataTransfer);
        }
    }
}
