/*
 * Shows a project's schedule tasks as calendar appointments and keeps them in step with local
 * storage and the task service. Loading first shows whatever the repository returns without a
 * service fetch. It then refreshes only when the project changed, data is stale or a forced fetch
 * was asked for, and along the way sets the draft flag, the first visible date and the toolbar.
 * Taps on calendar cells toggle an agenda panel and switch appointments between full and indicator
 * display. Other pages push data back through ReceiveData to make the next load refresh, and
 * ResetUIAsync clears all state on errors or when model data is cleared.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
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
using SyreRa.Core.Entities.Interfaces.Services;
using SyreRa.Core.Entities.Responses.Projects;
using SyreRa.Core.Entities.Responses.Projects.Schedule;
using SyreRa.UI.Entities.Commands;
using SyreRa.UI.Entities.DisplayModels.Projects.ScheduleTasks;
using SyreRa.UI.Entities.Interfaces;
using SyreRa.UI.Entities.Interfaces.Common;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Schedule;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Schedule.NewScheduleTasks;
using SyreRa.UI.Entities.Interfaces.Navigation;
using SyreRa.UI.Entities.PageModels.Base;
using Syncfusion.SfSchedule.XForms;
using Xamarin.Forms;

namespace SyreRa.UI.Entities.PageModels.MainTabs.Projects.Schedule
{
    public class ScheduleCalendarPageViewModel : ScheduleBaseViewModel, IScheduleCalendarPageViewModel
    {
        private bool _showAgendaView;
        private bool _isScheduleInDraftMode;
        /// <summary>
        /// Replaced as a whole on each load rather than edited in place, so the setter's change
        /// notice reaches the calendar.
        /// </summary>
        private ObservableCollection<ScheduleCalendarItemDisplayModel> _scheduleTaskItemsList;
        /// <summary>
        /// Project whose tasks are currently shown; -1 after a reset, which forces the next load to
        /// refetch.
        /// </summary>
        private int _projectId;
        /// <summary>
        /// Last tapped calendar day, used to tell a second tap on the same day from a tap on a new
        /// one.
        /// </summary>
        private DateTime _selectedDate;
        private AppointmentDisplayMode _displayMode;
        private DateTime _initialCalendarDateDisplay;
        private readonly ICurrentProjectHelper _currentProjectHelper;
        private readonly ITasksRepository _tasksRepository;

        public ScheduleCalendarPageViewModel(IPersistedDataWrapper persistedDataWrapper, IProjectClientPermissionsRepository projectClientPermissionsRepository, IScheduleRepository scheduleRepository, ICurrentProjectHelper currentProjectHelper, ITasksRepository tasksRepository,
            IAnalyticsService analyticsService, IMessageDialogService dialogService, IUserDataHelper userDataHelper, INavigationHelper navigationHelper, IScheduleService scheduleService) : base(persistedDataWrapper, projectClientPermissionsRepository, scheduleRepository, currentProjectHelper, tasksRepository, analyticsService, dialogService, userDataHelper, navigationHelper)
        {
            _currentProjectHelper = currentProjectHelper;
            _tasksRepository = tasksRepository;

            // The command parameter arrives as an object; LoadDataAsync treats null as true, so
            // Retry and parameterless calls ask for a service fetch.
            Load = BaseCommand.FromTask(async (shouldFetchFromService) =>
            {
                await LoadDataAsync(ClientConstants.NeedsToRefreshTimeInSeconds, shouldFetchFromService);
            });
            Retry = BaseCommand.FromTask(async () =>
            {
                await LoadDataAsync(1);
            });
            NavigateToScheduleList = BaseCommand.FromTask(async () =>
            {
                await NavigateToScheduleTaskAsync();
            });
            ShouldShowAgendaView = new Command<CellTappedEventArgs>(ShouldShowAgendaViewEvent);
        }

        public ObservableCollection<ScheduleCalendarItemDisplayModel> ScheduleTaskItemsList
        {
            get => _scheduleTaskItemsList;
            set
            {
                _scheduleTaskItemsList = value;
                OnPropertyChanged();
            }
        }

        public bool ShowAgendaView
        {
            get => _showAgendaView;
            set
            {
                _showAgendaView = value;
                OnPropertyChanged();
            }
        }

        public bool IsScheduleInDraftMode
        {
            get => _isScheduleInDraftMode;
            set
            {
                _isScheduleInDraftMode = value;
                OnPropertyChanged();
            }
        }

        public DateTime InitialCalendarDateDisplay
        {
            get => _initialCalendarDateDisplay;
            set
            {
                _initialCalendarDateDisplay = value;
                OnPropertyChanged();
            }
        }

        public AppointmentDisplayMode DisplayMode
        {
            get => _displayMode;
            set
            {
                _displayMode = value;
                OnPropertyChanged();
            }
        }

        public ICommand NavigateToScheduleList { get; }
        public ICommand ShouldShowAgendaView { get; }

        bool INavigatingViewModel.IsBusy
        {
            get => IsBusy;
            set => IsBusy = value;
        }

        /// <summary>
        /// Only a ProjectBasicInfo is accepted. It resets the view and registers a single local
        /// storage document key, the ALL-filter task list for that project, but does not change
        /// _projectId.
        /// </summary>
        public override object TransferredData
        {
            set
            {
                if (!(value is ProjectBasicInfo projectInfo)) return;

                SetInitialUI();

                LocalStorageDocuments = new List<string> { TasksRepositoryConstants.GetScheduleTaskItemsList(projectInfo.ProjectId, TaskItemDueDateFilterType.ALL) };
            }
        }

        public override void HandleDocumentStatusChanged(object status)
        {
            base.HandleDocumentStatusChanged(status);
            // Reloads with shouldFetchFromService false, which also skips the staleness early exit
            // in LoadDataInternalAsync.
            if (Load.CanExecute(false))
                Load.Execute(false);
        }

        protected override Task ClearModelData()
        {
            return ResetUIAsync();
        }

        private async Task LoadDataAsync(int secondsToRefresh, object shouldFetchFromService = null)
        {
            LoadCompleted = true;

            // Stores this calendar's interface name as the last chosen schedule view through the
            // base helper.
            PersistLastSelectedScheduleTasksView(nameof(IScheduleCalendarPageViewModel));

            // Example: Retry passes no parameter, so null becomes true and the refresh window is 1
            // second.
            await LoadDataInternalAsync(secondsToRefresh, (bool)(shouldFetchFromService ?? true));
        }

        private async Task LoadDataInternalAsync(int secondsToRefresh, bool shouldFetchFromService)
        {
            try
            {
                // First pass always calls the repository without a service fetch, so the page can
                // show stored tasks before any network work; a null result leaves the current list
                // untouched.
                ScheduleTaskItemsListResponse scheduledTasksResponse =
                    await GetScheduleTaskResponse(false);
                if (scheduledTasksResponse != null)
                {
                   ScheduleTaskItemsList = 
                        SetupScheduleTaskItemsList(scheduledTasksResponse.ScheduleTaskItemsList);
                }
                bool isProjectIdInMemory = _projectId == _currentProjectHelper.ProjectId;
                // Stops after the stored data when a fetch was requested, the same project is
                // still loaded and the refresh window has not passed. A project switch or a reset
                // to -1 always continues.
                if (shouldFetchFromService && isProjectIdInMemory && !NeedsToRefresh(TimeSpan.FromSeconds(secondsToRefresh))) return;

                IsBusy = true;

                // Recorded before the fetch so the next load's same-project check compares against
                // this project.
                _projectId = _currentProjectHelper.ProjectId;

                scheduledTasksResponse = await GetScheduleTaskResponse(shouldFetchFromService);
                ScheduleTaskItemsList = SetupScheduleTaskItemsList(scheduledTasksResponse.ScheduleTaskItemsList);
                IsScheduleInDraftMode = scheduledTasksResponse.IsScheduleInDraftMode;
                SetInitialCalendarDateDisplay();

                await LoadRequiredInformationToAddNewTaskAsync();
                await SetToolBarItemsAsync();

                ShowErrorScreen = false;
                // Set only on success, so a failed load leaves the old time and the next staleness
                // check is not delayed by it.
                LastRefreshTime = DateTime.UtcNow;
            }
            catch (Exception ex)
            {
                // On any failure the page is cleared before the error is shown, so no stale tasks
                // from another project remain.
                await ResetUIAsync();
                ErrorHappened(ex);
            }
            finally
            {
                // Runs even after the early exit above, so the busy flag is always cleared.
                IsBusy = false;
            }
        }
        private void ShouldShowAgendaViewEvent(CellTappedEventArgs args)
        {
            // A second tap on the same day toggles the agenda. A tap on another day opens it only
            // if that day has appointments; a null appointment list counts as none.
            if (args.Datetime.Date == _selectedDate.Date)
            {
                ShowAgendaView = !ShowAgendaView;
            }
            else
            {
                ShowAgendaView = args.Appointments?.Any() ?? false;
            }

            // Appointments shrink to indicators while the agenda is open and return to full
            // display when it closes.
            DisplayMode = ShowAgendaView ? AppointmentDisplayMode.Indicator : AppointmentDisplayMode.Appointment;
            _selectedDate = args.Datetime.Date;
        }

        private async Task NavigateToScheduleTaskAsync()
        {
            // Emptied before leaving so the calendar releases its items; the list page then
            // replaces this one and receives the project id.
            ScheduleTaskItemsList?.Clear();
            await NavigationHelper.NavigateAndRemovePreviousAsync<INewScheduleTasksPageViewModel>(Navigation, _projectId);
        }

        private void SetInitialUI()
        {
            SetPageTitleAndSubtitle();
            DisplayMode = AppointmentDisplayMode.Appointment; 
            ShowAgendaView = false;
        }

        private async Task<ScheduleTaskItemsListResponse> GetScheduleTaskResponse(bool shouldFetchFromService)
        {
           return await _tasksRepository.GetScheduleTaskItemsList(
                    _currentProjectHelper.ProjectId, TaskItemDueDateFilterType.ALL,
                    shouldFetchFromService, true);
        }

        /// <summary>
        /// Finds the earliest start and latest finish over all items. With every task starting
        /// after now, the earliest start is shown; with every task finished before now, the latest
        /// finish; otherwise today. An empty list keeps the MinValue and MaxValue sentinels, so
        /// today is shown.
        /// </summary>
        private void SetInitialCalendarDateDisplay()
        {
            DateTime currentDate = DateTime.Now;
            DateTime minDate = DateTime.MinValue;
            DateTime maxDate = DateTime.MaxValue;

            foreach (ScheduleCalendarItemDisplayModel scheduleCalendarItemDisplayModel in ScheduleTaskItemsList)
            {
                // The sentinel test makes the first item always set the bound, whatever its date.
                if (minDate == DateTime.MinValue || scheduleCalendarItemDisplayModel.StartDate < minDate)
                {
                    minDate = scheduleCalendarItemDisplayModel.StartDate;
                }

                if (maxDate == DateTime.MaxValue || scheduleCalendarItemDisplayModel.FinishDate > maxDate)
                {
                    maxDate = scheduleCalendarItemDisplayModel.FinishDate;
                }
            }

            if (minDate > currentDate)
            {
                InitialCalendarDateDisplay = minDate;
            }
            else if (maxDate < currentDate)
            {
                InitialCalendarDateDisplay = maxDate;
            }
            else
            {
                InitialCalendarDateDisplay = currentDate;
            }
        }

        /// <summary>
        /// A null list gives an empty collection, so callers and the date scan never see null.
        /// </summary>
        private ObservableCollection<ScheduleCalendarItemDisplayModel> SetupScheduleTaskItemsList(List<ScheduleTaskItem> scheduleTaskItemList)
        {
            if (scheduleTaskItemList.IsNull()) 
                return new ObservableCollection<ScheduleCalendarItemDisplayModel>();

            var scheduleCalendarItemList = new ObservableCollection<ScheduleCalendarItemDisplayModel>();

            foreach (ScheduleTaskItem scheduleTask in scheduleTaskItemList)
            {
                scheduleCalendarItemList.Add(GetItemDisplayModel(scheduleTask));
            }

            return scheduleCalendarItemList;
        }

        private ScheduleCalendarItemDisplayModel GetItemDisplayModel(ScheduleTaskItem scheduleTask)
        {
            return new ScheduleCalendarItemDisplayModel()
            {
                DetailName = $"{scheduleTask.SequenceNumber} - {scheduleTask.Name}",
                PrimaryText = scheduleTask.Name,
                SecondaryText = $"{scheduleTask.WorkDays} {(scheduleTask.WorkDays > 1 ? GetTranslation("Days") : GetTranslation("Day"))}",
                ItemId = scheduleTask.Id,
                ChevronText = scheduleTask.PercentComplete + "%",
                Color = scheduleTask.PercentComplete == 100 ? (Color)Application.Current.Resources["SwitchBorderColor"]
                    : (Color)Application.Current.Resources["Gray500"],
                StartDate = scheduleTask.StartDate.Date,
                FinishDate = scheduleTask.FinishDate.AddHours(1),
                PercentComplete = scheduleTask.PercentComplete
            };
        }

        private async Task ResetUIAsync()
        {
            // -1 ensures the next load cannot take the same-project early exit.
            _projectId = -1;
            CanAddScheduleTask = false;
            IsScheduleInDraftMode = false;
            ScheduleTaskItemsList?.Clear();
            ShowAgendaView = false;
            await Task.CompletedTask;
        }

        /// <summary>
        /// Both senders can request a refresh. When their flag is true, LastRefreshTime drops to
        /// DateTime.MinValue, the oldest possible time; a false flag or any other sender or payload
        /// leaves it unchanged.
        /// </summary>
        public override void ReceiveData<T>(object dataToReceive)
        {
            if (typeof(T) == typeof(IAddEditScheduleTaskPageViewModel) &&
                dataToReceive is Tuple<DateTime, bool> scheduleTaskTuple)
            {
                LastRefreshTime = scheduleTaskTuple.Item2 ? DateTime.MinValue : LastRefreshTime;
            }
            else if (typeof(T) == typeof(INewScheduleTaskDetailsPageViewModel) &&
                     dataToReceive is bool storeData)
            {
                LastRefreshTime = storeData ? DateTime.MinValue : LastRefreshTime;
            }
        }

        /// <summary>
        /// Lets outside code set the refresh timestamp directly, for example to DateTime.MinValue
        /// so the next load is not cut short by the refresh window.
        /// </summary>
        public void SetLastRefreshTime(DateTime dateTime)
        {
            LastRefreshTime = dateTime;
        }
    }
}
