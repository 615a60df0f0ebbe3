/*
 * Shared base for schedule pages. It holds the title and toolbar state, builds the payloads for
 * adding a task or opening a task's details, and saves the last schedule view type. A derived page
 * should call LoadRequiredInformationToAddNewTaskAsync before SetToolBarItemsAsync, because the
 * toolbar reads the update permission that the load stores. The toolbar method turns that
 * permission into the add button and sets calendar icon visibility from the user type and the
 * project's client permissions. The add command navigates only when the add flag is set and a last
 * published task is held. Search, cancel and filter do nothing here.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using SyreRa.Core.Entities.Constants;
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Interfaces.Data;
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.Core.Entities.Interfaces.Repositories.Permissions;
using SyreRa.Core.Entities.Interfaces.Repositories.Schedule;
using SyreRa.Core.Entities.Interfaces.Repositories.TasksService;
using SyreRa.Core.Entities.Responses.Projects;
using SyreRa.Core.Entities.Responses.Projects.Schedule;
using SyreRa.Core.Entities.Shared.TaskAssignments;
using SyreRa.UI.Entities.Commands;
using SyreRa.UI.Entities.DataTransfer.MainTabs.Projects.Schedule;
using SyreRa.UI.Entities.DataTransfer.MainTabs.Tasks;
using SyreRa.UI.Entities.Interfaces.Common;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Schedule;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Schedule.NewScheduleTasks;
using SyreRa.UI.Entities.Interfaces.MainTabs.Tasks;
using SyreRa.UI.Entities.Interfaces.Navigation;
using SyreRa.UI.Entities.PageModels.Base;

namespace SyreRa.UI.Entities.PageModels.MainTabs.Projects.Schedule
{
	public class ScheduleBaseViewModel : SyreRaSearchViewModel, IScheduleBaseViewModel
	{
		private readonly IPersistedDataWrapper _persistedDataWrapper;
		private bool _isCalendarIconVisible;
		private string _addToolbarItemImageSource;
		private string _calendarToolbarItemImageSource;
		private string _taskListToolbarItemImageSource;
		private bool _canAddScheduleTask;
		private readonly IScheduleRepository _scheduleRepository;
		private readonly ITasksRepository _tasksRepository;
		private readonly ICurrentProjectHelper _currentProjectHelper;
		private readonly IProjectClientPermissionsRepository _projectClientPermissionsRepository;
		/// <summary>
		/// Filled by LoadRequiredInformationToAddNewTaskAsync; it supplies the dates, published
		/// date and position for a new task, and while it is null the add command does nothing.
		/// </summary>
		private PublishedScheduleTaskBasicInfo _lastPublishedScheduleTaskBasicInfo;
		private string _pageTitle;
		private string _pageSubtitle;

		public ScheduleBaseViewModel(IPersistedDataWrapper persistedDataWrapper,
			IProjectClientPermissionsRepository projectClientPermissionsRepository,
			IScheduleRepository scheduleRepository,
			ICurrentProjectHelper currentProjectHelper,
			ITasksRepository tasksRepository,
			IAnalyticsService analyticsService,
			IMessageDialogService dialogService,
			IUserDataHelper userDataHelper,
			INavigationHelper navigationHelper)
			: base(analyticsService, dialogService, userDataHelper, navigationHelper)
		{
			_persistedDataWrapper = persistedDataWrapper;
			_tasksRepository = tasksRepository;
			_currentProjectHelper = currentProjectHelper;
			_scheduleRepository = scheduleRepository;
			_projectClientPermissionsRepository = projectClientPermissionsRepository;
			NavigateToAddScheduleTask = BaseCommand.FromTask(async () => await NavigateToAddScheduleTaskAsync());
			NavigateToScheduleTaskDetails = BaseCommand.FromTask<int>(async item => await NavigateToScheduleTaskDetailsAsync(item));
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

		public string PageSubTitle
		{
			get => _pageSubtitle;
			set
			{
				_pageSubtitle = value;
				OnPropertyChanged();
			}
		}

		public ICommand NavigateToAddScheduleTask { get; }
		public ICommand NavigateToScheduleTaskDetails { get; }

		public bool CanAddScheduleTask
		{
			get => _canAddScheduleTask;
			set
			{
				_canAddScheduleTask = value;
				OnPropertyChanged();
			}
		}

		public string AddToolbarItemImageSource
		{
			get => _addToolbarItemImageSource;
			set
			{
				_addToolbarItemImageSource = value;
				OnPropertyChanged();
			}
		}

		public string CalendarToolbarItemImageSource
		{
			get => _calendarToolbarItemImageSource;
			set
			{
				_calendarToolbarItemImageSource = value;
				OnPropertyChanged();
			}
		}

		public string TaskListToolbarItemImageSource
		{
			get => _taskListToolbarItemImageSource;
			set
			{
				_taskListToolbarItemImageSource = value;
				OnPropertyChanged();
			}
		}

		public bool IsCalendarIconVisible
		{
			get => _isCalendarIconVisible;
			set
			{
				_isCalendarIconVisible = value;
				OnPropertyChanged();
			}
		}

		/// <summary>
		/// Set during LoadRequiredInformationToAddNewTaskAsync and read by
		/// SetToolbarItemsForCalendarView, so the add button appears only if the load ran first.
		/// </summary>
		protected bool CanUpdateSchedulePermission { get; set; }

		protected override Task ClearModelData()
		{
			// Resets only the add and calendar state; the title, subtitle and the calendar and
			// task-list image sources keep their values.
			CanAddScheduleTask = false;
			AddToolbarItemImageSource = string.Empty;
			IsCalendarIconVisible = false;
			CanUpdateSchedulePermission = false;
			return Task.CompletedTask;
		}

		/// <summary>
		/// Search, cancel and filter return completed tasks, so pages that do not override them
		/// ignore search input and filter requests.
		/// </summary>
		protected override Task PerformSearchAsync(string searchBarText)
		{
			return Task.CompletedTask;
		}

		protected override Task CancelSearchAsync()
		{
			return Task.CompletedTask;
		}

		protected override Task NavigateToFilterPageAsync()
		{
			return Task.CompletedTask;
		}

		private async Task NavigateToAddScheduleTaskAsync()
		{
			// Needs both the add flag and a last published task; without that task there are no
			// dates or position to seed the new one.
			if (!CanAddScheduleTask || _lastPublishedScheduleTaskBasicInfo == null) return;

			// Start and finish both take the last published task's start date, which matches
			// WorkDays = 1, and the editable copy grants both the complete and update permissions.
			var dataTransfer = new AddEditScheduleTaskDataTransfer
			{
				ScheduleTaskToEdit = new ScheduleTaskDetailItem
				{
					TaskId = -1,
					TaskName = string.Empty,
					StartDate = _lastPublishedScheduleTaskBasicInfo.StartDate,
					FinishDate = _lastPublishedScheduleTaskBasicInfo.StartDate,
					WorkDays = 1,
					PercentComplete = 0,
					TaskAssignmentList = new List<TaskAssignment>(),
					PublicNote = string.Empty,
					PrivateNote = string.Empty,
					PublishedDate = _lastPublishedScheduleTaskBasicInfo.PublishedDate,
					CanMarkScheduleTasksCompletePermission = true,
					CanUpdateSchedulePermission = true
				},
				ProjectId = _currentProjectHelper.ProjectId,
				IsFromAddNewTask = true,
				ClosestScheduleTask = _lastPublishedScheduleTaskBasicInfo,
				AddTaskBelowName = $"{_lastPublishedScheduleTaskBasicInfo.SequenceNumber} {_lastPublishedScheduleTaskBasicInfo.Name}",
				NeedRefresh = true
			};

			await NavigationHelper.NavigateAsync<IAddEditScheduleTaskPageViewModel>(Navigation, ParentPageKey.Projects, false, dataTransfer);
		}

		protected async Task NavigateToScheduleTaskDetailsAsync(int taskId)
		{
			if (UserData.CurrentUserType == UserType.MetropolitanTeam) return; //Metro users doesn't have any access to see this detail page

			// Both navigation branches below receive this same payload.
			var taskDetailsDataTransfer = new TaskItemDetailDataTransfer
			{
				TaskId = taskId,
				TaskItemType = ItemType.Task,
				ProjectId = _currentProjectHelper.ProjectId
			};

			// Homeowners get the details as a modal page; all other user types that pass the check
			// above get a pushed task details page.
			if (UserData.CurrentUserType == UserType.HomeOwner)
			{
				await NavigationHelper.NavigateModalAsync<INewScheduleTaskDetailsPageViewModel>(Navigation, taskDetailsDataTransfer, true, ParentPageKey.Projects);
			}
			else
			{
				await NavigationHelper.NavigateAsync<ITaskDetailsPageViewModel>(Navigation, ParentPageKey.Projects, true, taskDetailsDataTransfer);
			}
		}

		protected void SetPageTitleAndSubtitle()
		{
			PageTitle = GetTranslation("ScheduleLabel");
			PageSubTitle = _currentProjectHelper.ProjectName;
		}

		protected void SetToolbarItemsForCalendarView() 
		{
			// Adding is hidden from Dalravex users even when they hold the update permission.
			CanAddScheduleTask = CanUpdateSchedulePermission && !ClientConstants.IsDalravexUser;
			// E.g. with the update permission held and IsDalravexUser false, CanAddScheduleTask is
			// true and the add icon is "Add.png"; otherwise the source is empty.
			AddToolbarItemImageSource = CanAddScheduleTask ? "Add.png" : string.Empty;
			TaskListToolbarItemImageSource = "ListUnordered.png";
		}

		/// <summary>
		/// The calendar toolbar items are set first, so they are in place even when returning early
		/// for Dalravex users.
		/// </summary>
		protected async Task SetToolBarItemsAsync()
		{
			SetToolbarItemsForCalendarView();

			if (ClientConstants.IsDalravexUser)
			{
				IsCalendarIconVisible = false;
				return;
			}

			// Permissions are fetched only for non-Dalravex users, since only they reach this
			// line.
			var clientPermissions = await _projectClientPermissionsRepository.GetClientPermissionForProjectAsync(_currentProjectHelper.ProjectId, ClientConstants.NeedsToRefreshTimeInSeconds);
			// Homeowners and pros always get the calendar icon; other user types get it only when
			// the project's client permissions make the schedule calendar visible to clients.
			if (UserData.CurrentUserType != UserType.HomeOwner && UserData.CurrentUserType != UserType.Pro && !clientPermissions.IsScheduleCalendarVisibleToClients)
			{
				IsCalendarIconVisible = false;
			}
			else
			{
				IsCalendarIconVisible = true;
				CalendarToolbarItemImageSource = "CalendarIcon.png";
			}
		}
		
		protected async Task LoadRequiredInformationToAddNewTaskAsync()
		{
			// The two fetches run one after the other, and their results are stored for later use
			// by the toolbar setup and the add command.
			_lastPublishedScheduleTaskBasicInfo = await _scheduleRepository.GetLastPublishedTaskInfo(_currentProjectHelper.ProjectId, true);
			CanUpdateSchedulePermission = await _tasksRepository.GetCanUpdateSchedulePermission(_currentProjectHelper.ProjectId, true);
		}

		protected void PersistLastSelectedScheduleTasksView(string lastViewedScheduleType)
		{
			// The key is fixed and does not include the project id, so each call replaces the
			// previously saved view type for every project.
			_persistedDataWrapper.PersistValue("LastSelectedProjectScheduleViewTypeKey", lastViewedScheduleType);
		}
	}
}
