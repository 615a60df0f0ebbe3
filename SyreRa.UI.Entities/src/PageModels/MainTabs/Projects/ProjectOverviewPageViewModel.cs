/*
 * Drives a project's overview page: it receives the chosen project, loads that project's feature
 * menu, permissions and cover photo from the project repository, and sends menu taps to the
 * matching feature page. The project arrives through TransferredData or ReceiveData, which call
 * SetBasicProjectInfo. The Load, Retry and RefreshProjectData commands then run
 * LoadProjectInternalAsync, which fills MenuItems and publishes the project to the shared
 * current-project helper. Badge counts come from a later, separate call. The one-shot
 * _shouldFetchDataFromServiceFirst flag, LastRefreshTime and _isProjectIdInMemory decide whether a
 * load goes to the service and whether it is skipped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows.Input;
using SyreRa.Core.Entities.Constants;
using SyreRa.Core.Entities.Constants.Repository;
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Interfaces.Data;
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.Core.Entities.Interfaces.Repositories.Projects;
using SyreRa.Core.Entities.Requests.Features;
using SyreRa.Core.Entities.Responses.Authorization;
using SyreRa.Core.Entities.Responses.Projects;
using SyreRa.UI.Entities.Commands;
using SyreRa.UI.Entities.DataTransfer.MainTabs.Communications;
using SyreRa.UI.Entities.DataTransfer.MainTabs.Projects;
using SyreRa.UI.Entities.DisplayModels.Defaults;
using SyreRa.UI.Entities.DisplayModels.Menus;
using SyreRa.UI.Entities.Interfaces;
using SyreRa.UI.Entities.Interfaces.Common;
using SyreRa.UI.Entities.Interfaces.MainTabs.Communications;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.ChangeOrders;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Financials;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Files;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Hours;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.JobLogs;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.PurchaseOrders;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Questions;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Schedule;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Schedule.NewScheduleTasks;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Selections;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Shared;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.ToDosAndWarranty;
using SyreRa.UI.Entities.Interfaces.Navigation;
using SyreRa.UI.Entities.PageModels.Base;
using FFImageLoading;
using FFImageLoading.Cache;
using MvvmHelpers;
using Xamarin.Forms;

namespace SyreRa.UI.Entities.PageModels.MainTabs.Projects
{
    /// <summary>
    /// Implements IsBusy and ReceiveData from INavigatingViewModel explicitly, so calls made
    /// through that interface reach different code than the public overrides.
    /// </summary>
    public class ProjectOverviewPageViewModel : NavigatingViewModel, IProjectOverviewPageViewModel, INavigatingViewModel
    {
        #region Fields

        private readonly IImageService _imageService;
        private readonly IProjectFinancialsHelper _financialsHelper;
        private readonly IProjectServiceRepository _projectClientService;
        private bool _isProjectCoverPhotoVisible;
        /// <summary>
        /// True when the project passed in has the same id as the one already shown, and set true
        /// after each successful load. It lets a repeated load be skipped, and it tells the
        /// financials helper whether a new project was picked.
        /// </summary>
        private bool _isProjectIdInMemory;
        private bool _showMenuItemsView;
        private bool _showNoProjectsView;
        /// <summary>
        /// Set in SetBasicProjectInfo for a client user who has only one project. When the document
        /// status becomes Unauthorized, it makes the page show the no-projects view instead of
        /// reloading.
        /// </summary>
        private bool _isSingleProjectClientUser;
        private Uri _projectCoverPhotoUri;
        /// <summary>
        /// The last overview response. SetCurrentProjectHelper takes the currency symbol, date
        /// format and financial structure from it. It is null when the repository returned nothing
        /// or after ClearModelData.
        /// </summary>
        private ProjectOverview _projectMenuItems;
        /// <summary>
        /// One-shot flag. ReceiveData("RefreshRequired"), Retry and pull-to-refresh set it.
        /// Repository calls get its negation as their last argument, and the finally block of
        /// LoadProjectInternalAsync clears it after each load attempt.
        /// </summary>
        private bool _shouldFetchDataFromServiceFirst;
        private readonly IFeatureHelper _featureHelper;
        private readonly ICurrentProjectHelper _currentProjectHelper;
        /// <summary>
        /// Starts as a default instance, so GetPersistedScheduleViewType can read it before any
        /// permissions load. Only client users replace it with the service result.
        /// </summary>
        private ProjectClientPermissions _projectClientPermissions;
        private readonly IPersistedDataWrapper _persistedDataWrapper;

        #endregion

        #region Constructor

        public ProjectOverviewPageViewModel(
            IPersistedDataWrapper persistedDataWrapper,
            IProjectFinancialsHelper financialsHelper,
            IProjectServiceRepository projectClientService,
            IImageService imageService,
            IFeatureHelper featureHelper,
            ICurrentProjectHelper currentProjectHelper,
            IAnalyticsService analyticsService,
            IMessageDialogService dialogService,
            IUserDataHelper userDataHelper,
            INavigationHelper navigationHelper)
            : base(analyticsService, dialogService, userDataHelper, navigationHelper)
        {
            _persistedDataWrapper = persistedDataWrapper;
            _currentProjectHelper = currentProjectHelper;
            _financialsHelper = financialsHelper;
            _projectClientService = projectClientService;
            _imageService = imageService;
            MenuItems = new ObservableRangeCollection<MenuItemModel>();
            _projectClientPermissions = new ProjectClientPermissions();
            // The command parameter is passed on untouched. LoadProjectDataInternalAsync treats
            // null as true, and 300 seconds is the window in which a repeat load of the same
            // project is skipped.
            Load = BaseCommand.FromTask(shouldFetchFromService =>
                LoadProjectDataInternalAsync(300, shouldFetchFromService));
            // Retry uses a 1-second window and always fetches from the service, so it almost never
            // hits the early return.
            Retry = BaseCommand.FromTask(RetryLoadDataAsync);
            NavigateToProjectFeature = BaseCommand.FromTask<MenuItemModel>(NavigateToProjectFeatureAsync);
            ProjectInfoSelected = BaseCommand.FromTask(_ => ProjectInfoSelectedAsync());
            RefreshProjectData = BaseCommand.FromTask(RefreshProjectDataAsync);
            _featureHelper = featureHelper;
        }

        #endregion

        #region Properties

        public override object TransferredData
        {
            set
            {
                // Any value that is not a ProjectOverviewDataTransfer is ignored, and the current
                // project stays as it is.
                if (!(value is ProjectOverviewDataTransfer projectOverviewDataTransferData))
                    return;
                SetBasicProjectInfo(projectOverviewDataTransferData);
            }
        }

        public bool IsProjectCoverPhotoVisible
        {
            get => _isProjectCoverPhotoVisible;
            set
            {
                _isProjectCoverPhotoVisible = value;
                OnPropertyChanged(nameof(IsProjectCoverPhotoVisible));
            }
        }

        public ICommand NavigateToProjectFeature { get; }

        public bool ShowMenuItemsView
        {
            get => _showMenuItemsView;
            set
            {
                _showMenuItemsView = value;
                OnPropertyChanged(nameof(ShowMenuItemsView));
            }
        }

        public bool ShowNoProjectsView
        {
            get => _showNoProjectsView;
            set
            {
                _showNoProjectsView = value;
                OnPropertyChanged(nameof(ShowNoProjectsView));
            }
        }

        public ObservableRangeCollection<MenuItemModel> MenuItems { get; set; }

        public ProjectBasicInfo ProjectBasicInfo { get; set; }

        public Uri ProjectCoverPhotoUri
        {
            get => _projectCoverPhotoUri;
            set
            {
                _projectCoverPhotoUri = value;
                OnPropertyChanged(nameof(ProjectCoverPhotoUri));
            }
        }

        public ICommand ProjectInfoSelected { get; }

        public ICommand RefreshProjectData { get; }

        /// <summary>
        /// False when UserInfo has not been loaded yet, so callers get no null reference from this
        /// property.
        /// </summary>
        public bool UserIsClient => (UserInfo != null) && (UserInfo.CoConUserType.Equals(UserType.Client));

        #endregion

        #region Methods

        /// <summary>
        /// Reacts only to the exact string "RefreshRequired". It resets LastRefreshTime to
        /// DateTime.MinValue so the next load is not within the refresh window, and it marks that
        /// load to ask the service first.
        /// </summary>
        public override void ReceiveData<T>(object dataToReceive)
        {
            if (!(dataToReceive is string refreshUri) || !refreshUri.Equals("RefreshRequired"))
                return;
            LastRefreshTime = DateTime.MinValue;
            _shouldFetchDataFromServiceFirst = true;
        }

        /// <summary>
        /// Resets everything shown on the page and the shared current-project helper. The next
        /// project then starts with an empty menu and hidden views.
        /// </summary>
        protected override Task ClearModelData()
        {
            MenuItems.Clear();
            ProjectBasicInfo = null;
            ProjectCoverPhotoUri = null;
            _projectMenuItems = null;
            IsProjectCoverPhotoVisible = false;
            IsProjectCoverPhotoVisible = false;
            ShowMenuItemsView = ShowNoProjectsView = false;
            _currentProjectHelper.ResetHelper();
            return Task.CompletedTask;
        }

        /// <summary>
        /// An Unauthorized status for a single-project client switches to the no-projects view. Any
        /// other status, including Unauthorized for a user with several projects, reloads through
        /// Load with false as the fetch flag.
        /// </summary>
        public override void HandleDocumentStatusChanged(object status)
        {
            base.HandleDocumentStatusChanged(status);
            if (status is HttpStatusCode && (HttpStatusCode)status == HttpStatusCode.Unauthorized &&
                _isSingleProjectClientUser)
            {
                ShowNoProjectsView = true;
                ShowMenuItemsView = false;
            }
            else if (Load.CanExecute(false)) Load.Execute(false);
        }

        private async Task DisplayErrorMessage(ValidationErrorModel validationError)
        {
            await DisplayMessage(validationError.Title, validationError.Content);
        }

        /// <summary>
        /// Runs one navigation per menu type. The error dialog text is prepared first, and only the
        /// Warranty and JobLog branches use it. A type with no case does nothing. Any exception
        /// thrown while navigating is reported and turns on the error screen.
        /// </summary>
        private async Task NavigateToProjectFeatureAsync(MenuItemModel menuItemModelData)
        {
            LogEvent("Project Overview item Selected", nameof(menuItemModelData.MenuItemType),
                menuItemModelData.MenuItemType.ToString());
            var validationError = new ValidationErrorModel
            {
                Title = GetTranslation("Oops_Error_Title"),
                Content = GetTranslation("Default_Error_Body")
            };
            try
            {
                switch (menuItemModelData.MenuItemType)
                {
                    case MenuItemType.Info:
                        await ProjectInfoSelectedAsync();
                        break;
                    case MenuItemType.ToDo:
                        await NavigationHelper.NavigateAsync<IToDoListPageViewModel>(Navigation,
                            commandParameter: ProjectBasicInfo.ProjectId);
                        break;
                    case MenuItemType.Schedule:
                        // When ClientConstants.IsDalravexUser is set, the task list always opens.
                        // Otherwise the stored view choice, or the default from
                        // GetPersistedScheduleViewType, decides between the task list and the
                        // calendar.
                        if (ClientConstants.IsDalravexUser)
                        {
                            await NavigationHelper.NavigateAsync<INewScheduleTasksPageViewModel>(Navigation,
                                commandParameter: ProjectBasicInfo.ProjectId);
                        }
                        else
                        {
                            var persistedScheduleView = GetPersistedScheduleViewType();
                            if (persistedScheduleView == nameof(INewScheduleTasksPageViewModel))
                            {
                                await NavigationHelper.NavigateAsync<INewScheduleTasksPageViewModel>(Navigation,
                                    commandParameter: ProjectBasicInfo.ProjectId);
                            }
                            else
                            {
                                // The calendar gets its id and name from the current-project
                                // helper, not from ProjectBasicInfo. That helper is filled only
                                // after a successful load, in SetCurrentProjectHelper.
                                var projectInfo = new ProjectBasicInfo
                                {
                                    Name = _currentProjectHelper.ProjectName,
                                    ProjectId = _currentProjectHelper.ProjectId
                                };
                                await NavigationHelper.NavigateAsync<IScheduleCalendarPageViewModel>(Navigation,
                                    commandParameter: projectInfo);
                            }
                        }

                        break;
                    case MenuItemType.ChangeOrder:
                        await NavigationHelper.NavigateAsync<IChangeOrderListPageViewModel>(Navigation,
                            commandParameter: ProjectBasicInfo.ProjectId);
                        break;
                    case MenuItemType.Messages:
                        // Conversations open modally, scoped to this project, with
                        // IsSingleProjectUser always false here.
                        var selected = new ConversationsPageDataTransfer
                        {
                            IsSingleProjectUser = false,
                            ProjectName = ProjectBasicInfo.Name,
                            ProjectId = ProjectBasicInfo.ProjectId,
                            ProjectStatus = ProjectBasicInfo.Status
                        };
                        await NavigationHelper.NavigateModalAsync<IConversationsPageViewModel>(Navigation,
                            commandParameter: selected);
                        break;
                    case MenuItemType.Questions:
                        await NavigationHelper.NavigateAsync<IQuestionListPageViewModel>(Navigation,
                            commandParameter: ProjectBasicInfo.ProjectId);
                        break;
                    case MenuItemType.Warranty:
                        // Warranty is blocked for projects still in Estimate status: the dialog
                        // shows the unavailable-feature text and no navigation happens.
                        if (ProjectBasicInfo.Status == ProjectStatus.Estimate)
                        {
                            validationError.Content = GetTranslation("Feature_Unvailable_For_Project");
                            await DisplayErrorMessage(validationError);
                        }
                        else
                        {
                            await
                                NavigationHelper.NavigateAsync<IWarrantyListPageViewModel>(Navigation,
                                    commandParameter: ProjectBasicInfo.ProjectId);
                        }

                        break;
                    case MenuItemType.Selections:
                        await NavigationHelper.NavigateAsync<ISpecAndSelectionsPageViewModel>(Navigation,
                            commandParameter: ProjectBasicInfo.ProjectId);
                        break;
                    case MenuItemType.JobLog:
                        // Job logs follow the same Estimate-status rule as warranty.
                        if (ProjectBasicInfo.Status == ProjectStatus.Estimate)
                        {
                            validationError.Content = GetTranslation("Feature_Unvailable_For_Project");
                            await DisplayErrorMessage(validationError);
                        }
                        else
                        {
                            await
                                NavigationHelper.NavigateAsync<IJobLogListPageViewModel>(Navigation,
                                    commandParameter: ProjectBasicInfo.ProjectId);
                        }

                        break;
                    case MenuItemType.Files:
                        await
                            NavigationHelper.NavigateAsync<IFilesListPageViewModel>(Navigation,
                                commandParameter: ProjectBasicInfo.ProjectId);
                        break;
                    case MenuItemType.Media:
                        // Media gets the project id and name as a tuple instead of the bare id
                        // that most other pages get.
                        var transferData = new Tuple<int, string>(ProjectBasicInfo.ProjectId, ProjectBasicInfo.Name);
                        await
                            NavigationHelper.NavigateAsync<INewMediaLabelsPageViewModel>(Navigation,
                                commandParameter: transferData);
                        break;
                    case MenuItemType.Budget:
                        // The financials helper gets the contractor, project and a new-project
                        // flag before the landing page opens. ProjectBasicInfo is also sent to
                        // that page model before navigation, so the data is there when the page
                        // starts.
                        _financialsHelper.CurrentContractorId = ProjectBasicInfo.ContractorId;
                        _financialsHelper.CurrentProjectId = ProjectBasicInfo.ProjectId;
                        _financialsHelper.IsNewProjectSelected = !_isProjectIdInMemory;
                        NavigationHelper
                            .SendDataToModel<IProjectOverviewPageViewModel, IProjectFinancialsLandingPageViewModel>
                                (ProjectBasicInfo);
                        await NavigationHelper.NavigateAsync<IProjectFinancialsLandingPageViewModel>(Navigation);
                        break;
                    case MenuItemType.PartnerMyTasks:
                        await NavigationHelper.NavigateAsync<IPartnerMyTasksPageViewModel>(Navigation,
                            commandParameter: ProjectBasicInfo.ProjectId);
                        break;
                    case MenuItemType.PurchaseOrders:
                        // Purchase orders and budgeted hours open with no command parameter.
                        await NavigationHelper.NavigateAsync<IPurchaseOrdersPageViewModel>(Navigation);
                        break;
                    case MenuItemType.BudgetedHours:
                        await NavigationHelper.NavigateAsync<IBudgetedHoursPageViewModel>(Navigation);
                        break;
                }
            }
            catch (Exception ex)
            {
                ErrorHappened(ex);
                ShowErrorScreen = true;
            }
        }

        private string GetPersistedScheduleViewType()
        {
            // Users who are neither Builder nor Partner, on projects where the schedule calendar
            // is hidden from clients, default to the task list; everyone else defaults to the
            // calendar. For example, a client whose permissions hide the calendar gets the task
            // list unless a stored value says otherwise.
            var defaultSchedule = UserData.CurrentUserType != UserType.Builder &&
                                  UserData.CurrentUserType != UserType.Partner &&
                                  !_projectClientPermissions.IsScheduleCalendarVisibleToClients
                ? nameof(INewScheduleTasksPageViewModel)
                : nameof(IScheduleCalendarPageViewModel);

            // A value stored under the key wins over the computed default.
            return _persistedDataWrapper.GetValueOrDefault("LastSelectedProjectScheduleViewTypeKey",
                defaultSchedule);
        }

        /// <summary>
        /// Fills the upcoming and overdue badges on the menu items already present from one
        /// project-count call. The second flag is the value of _shouldFetchDataFromServiceFirst
        /// captured before the main load cleared it.
        /// </summary>
        private async Task LoadProjectCountsInternalAsync(bool shouldFetchFromService,
            bool shouldFetchDataFromServiceFirst)
        {
            try
            {
                var projectCounts =
                    await _projectClientService.GetProjectCountInfo(ProjectBasicInfo.ProjectId, shouldFetchFromService,
                        !shouldFetchDataFromServiceFirst);
                // Types with no case keep their current counts. Rebuilding the menu sets every
                // count to 0, so after a fresh menu load those items show no badges.
                foreach (var menuItem in MenuItems)
                    switch (menuItem.MenuItemType)
                    {
                        case MenuItemType.ToDo:
                            menuItem.UpcomingCount = projectCounts.ToDoUpcomingCount;
                            menuItem.OverDueCount = projectCounts.ToDoOverdueCount;
                            break;
                        case MenuItemType.Budget:
                            menuItem.UpcomingCount = 0;
                            menuItem.OverDueCount = 0;
                            break;
                        case MenuItemType.Schedule:
                            menuItem.UpcomingCount = 0;
                            menuItem.OverDueCount = projectCounts.ScheduleOverdueCount;
                            break;
                        case MenuItemType.ChangeOrder:
                            menuItem.UpcomingCount = projectCounts.ChangeOrdersAwaitingApprovalCount;
                            menuItem.OverDueCount = 0;
                            break;
                        case MenuItemType.Messages:
                            menuItem.UpcomingCount = 0;
                            menuItem.OverDueCount = 0;
                            break;
                        case MenuItemType.Questions:
                            menuItem.UpcomingCount = 0;
                            menuItem.OverDueCount = projectCounts.QuestionOverdueCount;
                            break;
                        case MenuItemType.Warranty:
                            // For warranty, builders see the upcoming count and clients see the
                            // needs-verification count. Other user types keep the existing
                            // upcoming value, while every user gets the overdue count.
                            switch (UserInfo.CoConUserType)
                            {
                                case UserType.Builder:
                                    menuItem.UpcomingCount = projectCounts.WarrantyUpcomingCount;
                                    break;
                                case UserType.Client:
                                    menuItem.UpcomingCount = projectCounts.WarrantyNeedsVerificationCount;
                                    break;
                            }

                            menuItem.OverDueCount = projectCounts.WarrantyOverdueCount;
                            break;
                        case MenuItemType.Selections:
                            menuItem.UpcomingCount = projectCounts.SelectionUpComingCount;
                            menuItem.OverDueCount = projectCounts.SelectionOverdueCount;
                            break;
                        case MenuItemType.JobLog:
                            menuItem.UpcomingCount = 0;
                            menuItem.OverDueCount = 0;
                            break;
                        case MenuItemType.Files:
                            menuItem.UpcomingCount = 0;
                            menuItem.OverDueCount = 0;
                            break;
                        case MenuItemType.Media:
                            menuItem.UpcomingCount = 0;
                            menuItem.OverDueCount = 0;
                            break;
                    }
            }
            catch (Exception ex)
            {
                // A failed count request is only reported: the menu stays visible with the counts
                // it already had, and no error screen appears.
                ErrorHappened(ex);
            }
        }

        /// <summary>
        /// Order of work: permissions and menu, then the release toggle, then the toolbar message,
        /// then the end of the busy state, and last the badge counts. The menu therefore appears
        /// before its counts arrive. The parameter must be null or a bool, and null means fetch
        /// from the service.
        /// </summary>
        private async Task LoadProjectDataInternalAsync(int secondsBetweenLoads, object shouldFetchFromService)
        {
            IsBusy = true;
            LoadCompleted = false;
            var fetchFromService = (bool)(shouldFetchFromService ?? true);
            // Captured before LoadProjectInternalAsync runs, because its finally block clears the
            // field. Without this copy, the count request would always see false.
            var shouldFetchDataFromServiceFirst = _shouldFetchDataFromServiceFirst;
            await LoadProjectInternalAsync(secondsBetweenLoads, fetchFromService);
            await LoadAndSetReleaseToggleDataAsync();
            LoadCompleted = true;
            // Tells any subscriber that the load finished, so the page can rebuild its toolbar
            // items.
            MessagingCenter.Instance.Send(this, "UpdateProjectOverviewToolbarItems");
            IsBusy = false;
            // Partners and empty menus skip the count request entirely.
            if (UserData.CurrentUserType != UserType.Partner &&
                MenuItems.Any())
                await LoadProjectCountsInternalAsync(fetchFromService, shouldFetchDataFromServiceFirst);
        }

        private async Task RetryLoadDataAsync()
        {
            // The banner is hidden, the service is asked first, and a 1-second window means only a
            // load within the last second of the same project is skipped.
            HideBanner();
            _shouldFetchDataFromServiceFirst = true;
            await LoadProjectDataInternalAsync(1, true);
        }

        /// <summary>
        /// Loads everything shown on the page, apart from counts. A failure sets the error screen,
        /// and the fetch-first flag is cleared on every path.
        /// </summary>
        private async Task LoadProjectInternalAsync(int secondsBetweenLoads, bool shouldFetchFromService)
        {
            try
            {
                // Client permissions are fetched before the skip check, so clients get them again
                // even when the rest of the load is skipped.
                if (UserInfo.CoConUserType == UserType.Client)
                    _projectClientPermissions =
                        await _projectClientService.GetClientPermissionsForProjectAsync(ProjectBasicInfo.ProjectId,
                            shouldFetchFromService, !_shouldFetchDataFromServiceFirst);

                // A load is skipped only when fetching from the service, for the same project,
                // with a menu already shown, within the window. For example, a second Load 100
                // seconds after a successful one, with the 300-second window, returns here.
                if (shouldFetchFromService && _isProjectIdInMemory && MenuItems.Any() &&
                    !NeedsToRefresh(TimeSpan.FromSeconds(secondsBetweenLoads)))
                    return;

                var primaryPhotoUri = ProjectBasicInfo.PrimaryPhotoUri;
                // Only clients with a non-empty primary photo URI see the cover photo. The
                // FFImageLoading memory-cache entry for that URI is invalidated before the URI
                // property is set, so the image is not taken from memory.
                IsProjectCoverPhotoVisible = UserInfo.CoConUserType == UserType.Client && !primaryPhotoUri.IsEmpty();
                await _imageService.InvalidateCacheEntryAsync(primaryPhotoUri, CacheType.Memory, true);
                if (IsProjectCoverPhotoVisible) ProjectCoverPhotoUri = new Uri(primaryPhotoUri);

                await LoadProjectMenuItemsAsync(shouldFetchFromService);

                // An empty menu while the no-projects view is hidden counts as a failed load. The
                // message is shown, and LastRefreshTime and _isProjectIdInMemory are left
                // unchanged, so the next load runs in full.
                if (!MenuItems.Any() && !ShowNoProjectsView)
                {
                    ShowErrorMessage("Please check your connection or try again later.");
                    return;
                }

                // These steps run only after a successful menu load. They publish the project to
                // the shared helper, start a new refresh window and choose which view is shown.
                // The menu view and the no-projects view are always opposites.
                await SetCurrentProjectHelper();
                _isProjectIdInMemory = true;
                LastRefreshTime = DateTime.UtcNow;
                ShowErrorScreen = false;
                ShowMenuItemsView = MenuItems.Any();
                ShowNoProjectsView = !ShowMenuItemsView;
            }
            catch (Exception ex)
            {
                ErrorHappened(ex);
                ShowErrorScreen = true;
            }
            finally
            {
                // Runs even after an early return or an exception, so the fetch-first request
                // applies to one load attempt only.
                _shouldFetchDataFromServiceFirst = false;
            }
        }

        private async Task LoadProjectMenuItemsAsync(bool shouldFetchFromService)
        {
            // The repository call uses the negated fetch-first flag in the same way as the
            // permissions and count calls.
            _projectMenuItems = await _projectClientService.GetProjectOverview(ProjectBasicInfo.ProjectId,
                ProjectBasicInfo.ContractorId, shouldFetchFromService, !_shouldFetchDataFromServiceFirst);

            // A null response empties the menu. LoadProjectInternalAsync then treats that as an
            // error, unless the no-projects view is already showing.
            if (_projectMenuItems == null)
            {
                MenuItems.Clear();
                return;
            }

            var approvalsMenuItem = _projectMenuItems.MenuItems.FirstOrDefault(item =>
                item.MenuItemType == MenuItemType.ChangeOrder);
            // The change-order menu item's display name becomes the shared plural label. When
            // there is no such item, the label from the earlier project stays.
            if (approvalsMenuItem != null) _currentProjectHelper.ProjectChangeOrdersPluralName = approvalsMenuItem.Name;

            // Every item is rebuilt with zero counts, and LoadProjectCountsInternalAsync fills in
            // the badges afterwards.
            MenuItems.ReplaceRange(_projectMenuItems.MenuItems.Select(i => new MenuItemModel
            {
                UpcomingCount = 0,
                IconUrl = i.IconUrl,
                MenuItemType = i.MenuItemType,
                Name = i.Name,
                OverDueCount = 0,
                WebAppUrl = i.WebAppUrl
            }));
        }

        /// <summary>
        /// Also reached through the Info menu item, so both entry points log the same event.
        /// </summary>
        private async Task ProjectInfoSelectedAsync()
        {
            LogEvent("Project Info Selected", "ProjectId", ProjectBasicInfo.ProjectId.ToString());
            await
                NavigationHelper.NavigateAsync<INewProjectInfoPageViewModel>(Navigation,
                    commandParameter: ProjectBasicInfo.ProjectId);
        }

        #region INavigatingViewModel implementation

        bool INavigatingViewModel.IsBusy
        {
            // Calls through the interface go straight to the base IsBusy property.
            get => base.IsBusy;
            set => base.IsBusy = value;
        }

        /// <summary>
        /// From the financials, purchase order and change order pages, a bool true forces the next
        /// load past the refresh window, and false does nothing. When T is INavigatingViewModel, a
        /// transfer object sets the project. Any other type or value is ignored.
        /// </summary>
        void INavigatingViewModel.ReceiveData<T>(object dataToReceive)
        {
            if (typeof(T) == typeof(IProjectFinancialsLandingPageViewModel) ||
                typeof(T) == typeof(IBudgetDetailsPageViewModel) ||
                typeof(T) == typeof(IBudgetMoreDetailsPageViewModel) ||
                typeof(T) == typeof(IBudgetActualsPageViewModel) ||
                typeof(T) == typeof(IPurchaseOrdersPageViewModel) ||
                typeof(T) == typeof(IPurchaseOrderDetailsPageViewModel) ||
                typeof(T) == typeof(IAddEditPurchaseOrderPageViewModel) ||
                typeof(T) == typeof(IChangeOrderDetailsPageViewModel) ||
                typeof(T) == typeof(IAddEditChangeOrderPageViewModel)
               )
                if (dataToReceive is bool refreshData)
                {
                    if (refreshData) LastRefreshTime = DateTime.MinValue;
                }
                else
                {
                    return;
                }
            else if (typeof(T) == typeof(INavigatingViewModel))
                if (dataToReceive is ProjectOverviewDataTransfer projectOverviewDataTransferData)
                    SetBasicProjectInfo(projectOverviewDataTransferData);
                else
                    return;
        }

        #endregion

        /// <summary>
        /// Pull-to-refresh always asks the service first with a 1-second window. IsRefreshing is
        /// cleared even if the load throws, and only then do the counts load.
        /// </summary>
        private async Task RefreshProjectDataAsync()
        {
            try
            {
                IsRefreshing = true;
                _shouldFetchDataFromServiceFirst = true;
                await LoadProjectInternalAsync(1, true);
            }
            finally
            {
                IsRefreshing = false;
            }

            // Unlike Load, this loads counts even when the menu is empty, and always asks the
            // service first. Partners are still skipped.
            if (UserData.CurrentUserType != UserType.Partner) await LoadProjectCountsInternalAsync(true, true);
        }

        private void SetBasicProjectInfo(ProjectOverviewDataTransfer projectOverviewDataTransferData)
        {
            // Compared before ProjectBasicInfo is replaced. For example, switching from project 12
            // to project 15 gives false, and opening 12 again gives true.
            _isProjectIdInMemory = ProjectBasicInfo != null &&
                                   ProjectBasicInfo.ProjectId == projectOverviewDataTransferData.ProjectBasicInfo
                                       .ProjectId;
            ProjectBasicInfo = projectOverviewDataTransferData.ProjectBasicInfo;
            _isSingleProjectClientUser = UserIsClient && !projectOverviewDataTransferData.UserHasMultipleProjects;

            // For the same project, the shown state, photo and document list stay as they are.
            if (_isProjectIdInMemory) return;

            // For a new project, the old cover photo is hidden, and the locally stored documents
            // to track become this project's permissions, status counts, overview and milestones.
            IsProjectCoverPhotoVisible = false;
            var projectId = ProjectBasicInfo.ProjectId;

            LocalStorageDocuments = new List<string>
            {
                ProjectServiceRepoConstants.GetProjectClientPermissionsDocumentId(projectId),
                ProjectServiceRepoConstants.GetProjectStatusIndicatorCountDocumentId(projectId),
                ProjectServiceRepoConstants.GetProjectOverviewDocumentId(projectId),
                ProjectServiceRepoConstants.GetProjectMilestonesDocumentId(projectId)
            };
        }

        private async Task SetCurrentProjectHelper()
        {
            // The singular change-order label is the plural with its last character removed. For
            // example, "Change Orders" becomes "Change Order", and a label of one character or
            // less becomes empty.
            _currentProjectHelper.ProjectChangeOrderSingularName =
                _currentProjectHelper.ProjectChangeOrdersPluralName.Length > 1
                    ? _currentProjectHelper.ProjectChangeOrdersPluralName.Remove(
                        _currentProjectHelper.ProjectChangeOrdersPluralName.Length - 1, 1)
                    : string.Empty;

            _currentProjectHelper.ProjectId = ProjectBasicInfo.ProjectId;
            _currentProjectHelper.ProjectName = ProjectBasicInfo.Name;
            _currentProjectHelper.ProjectStatus = ProjectBasicInfo.Status;
            // Without an overview response, the currency symbol is null, the date format falls
            // back to MonthDayYear and the financial structure falls back to Nested.
            _currentProjectHelper.ProjectCurrencySymbol = _projectMenuItems?.ProjectCurrencySymbol;
            _currentProjectHelper.ProjectDateFormat = _projectMenuItems?.ProjectDateFormat ?? DateFormat.MonthDayYear;
            // Change-order and selection visibility come from the feature helper, per contractor
            // of the project.
            _currentProjectHelper.IsProjectChangeOrdersVisible =
                await _featureHelper.IsFeatureEnabled(FeatureType.ChangeOrders, ProjectBasicInfo.ContractorId);
            _currentProjectHelper.IsProjectSelectionsVisible = await _featureHelper.IsFeatureEnabled(
                FeatureType.ProjectCategoriesSelectionsColors, ProjectBasicInfo.ContractorId);

            _currentProjectHelper.FinancialStructure = _projectMenuItems?.FinancialStructure ??
                                                       ProjectFinancialStructure.Nested;
            await Task.CompletedTask;
        }

        /// <summary>
        /// Reads the "cost-to-complete" release toggle and persists the result for other pages. It
        /// does nothing when the app is offline. Errors are only logged, so a failure never stops
        /// the overview load.
        /// </summary>
        private async Task LoadAndSetReleaseToggleDataAsync()
        {
            try
            {
                if (IsAppOffline) return;

                var costToCompleteReleaseToggleEnabledRequest = new GetReleaseToggleEnabledRequest
                {
                    ContractorId = UserData?.ContractorId ?? -1,
                    ReleaseToggleName = "cost-to-complete"
                };
                var isCostToCompleteReleaseToggleEnabled =
                    await _featureHelper.IsReleaseToggleEnabled(costToCompleteReleaseToggleEnabledRequest, true);
                _persistedDataWrapper.PersistObject("IsCostToCompleteEnabledKey",
                    isCostToCompleteReleaseToggleEnabled);
            }
            catch (Exception ex)
            {
                LogException(ex, null);
            }
        }

        #endregion
    }
}
