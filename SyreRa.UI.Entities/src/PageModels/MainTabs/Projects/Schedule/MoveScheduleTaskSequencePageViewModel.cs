/*
 * Shows a project's schedule tasks as a searchable list, leaving out the task being moved, and
 * lets the user select a row that is sent back to the add/edit task page. TransferredData sets the
 * project and task ids. Load and Retry then fetch every task item including milestones, drop the
 * moved task, order the rest by sequence number and build display rows. Search filters the cached
 * list by name without fetching again, and ReceiveData resets LastRefreshTime when a bool arrives
 * from the calendar or add/edit page. ClearModelData sets both ids to -1 and disables search until
 * the next successful load.
 */
using SyreRa.Core.Entities.Constants;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.Core.Entities.Interfaces.Services;
using SyreRa.Core.Entities.Responses.Projects.Schedule;
using SyreRa.UI.Entities.Commands;
using SyreRa.UI.Entities.DataTransfer.MainTabs.Projects.Schedule;
using SyreRa.UI.Entities.DisplayModels.Projects.ScheduleTasks;
using SyreRa.UI.Entities.Extensions.MainTabs.Projects.Schedule;
using SyreRa.UI.Entities.Interfaces;
using SyreRa.UI.Entities.Interfaces.Common;
using SyreRa.UI.Entities.Interfaces.MainTabs;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Schedule;
using SyreRa.UI.Entities.Interfaces.Navigation;
using SyreRa.UI.Entities.PageModels.Base;
using MvvmHelpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace SyreRa.UI.Entities.PageModels.MainTabs.Projects.Schedule
{
    public class MoveScheduleTaskSequencePageViewModel : SyreRaSearchViewModel, IMoveScheduleTaskSequencePageViewModel
    {
        /// <summary>
        /// Cache of the project's tasks without the moved one, in sequence order. It stays null
        /// until the first successful load.
        /// </summary>
        private List<ScheduleTaskItem> _allScheduleResults;
        private IScheduleService _scheduleService;

        private int _projectId;
        /// <summary>
        /// Starts as the moved task's id, which is excluded from the list. After a tap it holds the
        /// tapped row's id, or -1 when that row is deselected.
        /// </summary>
        private int _selectedTaskId;

        public MoveScheduleTaskSequencePageViewModel(IScheduleService scheduleService, IAnalyticsService analyticsService, IMessageDialogService dialogService, IUserDataHelper userDataHelper, INavigationHelper navigationHelper)
            : base(analyticsService, dialogService, userDataHelper, navigationHelper)
        {
            _scheduleService = scheduleService;

            Load = BaseCommand.FromTask(async () => await LoadDataAsync(ClientConstants.NeedsToRefreshTimeInSeconds));
            Retry = BaseCommand.FromTask(async () => await LoadDataAsync(1));
            ScheduleTasksList = new ObservableRangeCollection<ScheduleTaskDetailListItemDisplayModel>();
            HandleScheduleTaskSelected = BaseCommand.FromTask<ScheduleTaskDetailListItemDisplayModel>(async x => await HandleSelectedScheduleTaskAsync(x));
            NavigateToAddEditScheduleTask = BaseCommand.FromTask(async () => await NavigateToAddEditScheduleTaskAsync());
        }

        public ObservableRangeCollection<ScheduleTaskDetailListItemDisplayModel> ScheduleTasksList { get; set; }
        public ICommand HandleScheduleTaskSelected { get; }
        public ICommand NavigateToAddEditScheduleTask { get; }

        public override object TransferredData
        {
            set
            {
                if (value is MoveScheduleTaskSequenceDataTransfer dataTransfer)
                {
                    // Only a change of project resets LastRefreshTime; coming back to the same
                    // project leaves it unchanged.
                    if (_projectId != dataTransfer.ProjectId)
                        LastRefreshTime = DateTime.MinValue;

                    _projectId = dataTransfer.ProjectId;
                    _selectedTaskId = dataTransfer.SelectedTaskId;
                }
            }
        }

        protected override Task ClearModelData()
        {
            return ResetUIAsync();
        }

        private async Task LoadDataAsync(int secondsToRefresh)
        {
            LoadCompleted = false;
            IsBusy = true;
            ShowErrorScreen = false;
            // Search is turned on here and again after a fetch, undoing the false set by
            // ResetUIAsync.
            CanPerformSearch = true;

            await LoadDataInternalAsync(secondsToRefresh);

            LoadCompleted = true;
            IsBusy = false;
        }

        private async Task LoadDataInternalAsync(int secondsToRefresh)
        {
            try
            {
                if (NeedsToRefresh(TimeSpan.FromSeconds(secondsToRefresh)))
                {
                    var scheduleTaskResponse = await _scheduleService.GetAllScheduleTaskItemsIncludingMileStones(_projectId);
                    // Example: tasks with sequence numbers 3, 1 and 2, where sequence 2 is the
                    // moved task, give the list [1, 3].
                    _allScheduleResults = scheduleTaskResponse.ScheduleTaskItemsList
                                                .Where(c => c.Id != _selectedTaskId)
                                                .OrderBy(task => task.SequenceNumber)
                                                .ToList();

                    BuildScheduleTasks(_allScheduleResults);
                    LastRefreshTime = DateTime.UtcNow;
                    CanPerformSearch = true;
                }
            }
            catch (Exception e)
            {
                ErrorHappened(e);
            }
            await Task.CompletedTask;

        }

        private async Task ResetUIAsync()
        {
            ScheduleTasksList.Clear();

            // Both ids become -1, the same value that HandleSelectedScheduleTaskAsync uses for no
            // selection.
            _projectId = _selectedTaskId = -1;
            CanPerformSearch = false;

            await Task.CompletedTask;
        }

        protected override async Task PerformSearchAsync(string searchBarText)
        {
            // Search does nothing before any load, after an empty load or after a reset, and the
            // rows stay as they are.
            if (_allScheduleResults == null || _allScheduleResults.Count == 0 || !CanPerformSearch)
                return;

            // Blank text reuses the cached list; any other text matches task names
            // case-insensitively by substring.
            var searchedResults = searchBarText.IsBlank() ? _allScheduleResults : _allScheduleResults.Where(x => x.Name.ToLowerInvariant().Contains(searchBarText.ToLowerInvariant())).ToList();
            BuildScheduleTasks(searchedResults);

            await Task.CompletedTask;
        }

        private void BuildScheduleTasks(List<ScheduleTaskItem> scheduleTasks)
        {
            // A row is selected only when its id equals _selectedTaskId, so the selection survives
            // rebuilds caused by searching.
            ScheduleTasksList.ReplaceRange(
                scheduleTasks.Select(x => x.GetScheduleTaskDetailListItemDisplayModel(isSelected: _selectedTaskId == x.Id, dateFormat: UserInfo.DateFormat)));
        }

        protected override async Task CancelSearchAsync()
        {
            SearchBarText = string.Empty;
            // The cache is null before the first load, and then no rows are built.
            if (_allScheduleResults != null)
                BuildScheduleTasks(_allScheduleResults);

            await Task.CompletedTask;
        }

        protected override async Task NavigateToFilterPageAsync()
        {
            await Task.CompletedTask;
        }

        private async Task NavigateToAddEditScheduleTaskAsync()
        {
            // Looks up the selection in the full cache rather than the shown rows, so a selection
            // hidden by search is still sent. With no selection, an empty model is sent.
            var existingSelectedTask = _allScheduleResults?.FirstOrDefault(x => x.Id == _selectedTaskId)?.GetScheduleTaskDetailListItemDisplayModel(isSelected: true, dateFormat: UserInfo.DateFormat);
            var selectedModel = new ScheduleTaskDetailListItemDisplayModel();
            if (existingSelectedTask != null)
            {
                selectedModel.PrimaryText = existingSelectedTask.PrimaryText ?? "";
                selectedModel.ItemId = existingSelectedTask.ItemId;
            }

            NavigationHelper.SendDataToModel<IMoveScheduleTaskSequencePageViewModel, IAddEditScheduleTaskPageViewModel>(selectedModel, ParentPage);
            await NavigationHelper.PopAsync(Navigation);
        }

        private async Task HandleSelectedScheduleTaskAsync(ScheduleTaskDetailListItemDisplayModel selectedModel)
        {
            // Clears any other selected row first so that only one stays selected. Tapping the
            // selected row itself turns it off and sets the id back to -1.
            var existingSelectedTask = ScheduleTasksList.FirstOrDefault(task => task.IsSelected && task.ItemId != selectedModel.ItemId);
            if (existingSelectedTask != null)
            {
                existingSelectedTask.IsSelected = false;
            }

            selectedModel.IsSelected = !selectedModel.IsSelected;
            _selectedTaskId = selectedModel.IsSelected ? selectedModel.ItemId : -1;
            await Task.CompletedTask;
        }

        public override void ReceiveData<T>(object dataToReceive)
        {
            // A bool from either of these pages resets LastRefreshTime. Any other sender or
            // payload type is ignored.
            if ((typeof(T) == typeof(IScheduleCalendarPageViewModel) || typeof(T) == typeof(IAddEditScheduleTaskPageViewModel)) && dataToReceive is bool)
            {
                LastRefreshTime = DateTime.MinValue;
            }
        }

        /// <summary>
        /// Explicit interface implementation that maps INavigatingViewModel.IsBusy onto the base
        /// property.
        /// </summary>
        bool INavigatingViewModel.IsBusy { get => base.IsBusy; set => base.IsBusy = value; }
    }
}
