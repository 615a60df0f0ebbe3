/*
 * Backs a project overview page: given a project id through TransferredData, it loads project info
 * and, for non-client users, milestone tasks from the project repository, then turns them into
 * bindable address text, a single map pin, client lists and milestone rows. Load, Retry and
 * document status changes all go through LoadDataInternalAsync. That method checks a refresh
 * interval unless it is told not to fetch from the service. The _shouldFetchDataFromServiceFirst
 * flag set by Retry is used by that one attempt and then cleared. Pins are announced to the view
 * through MessagingCenter, and ClearModelData empties the display state between uses.
 */
using AutoMapper;
using MvvmHelpers;
using System;
using SyreRa.Components.DisplayModels;
using SyreRa.Core.Entities;
using SyreRa.Core.Entities.Constants;
using SyreRa.Core.Entities.Constants.Repository;
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.Core.Entities.Interfaces.Repositories.Projects;
using SyreRa.Core.Entities.Responses;
using SyreRa.Core.Entities.Responses.Authentication;
using SyreRa.Core.Entities.Responses.Projects;
using SyreRa.Core.Entities.Responses.Projects.Overview;
using SyreRa.UI.Entities.Commands;
using SyreRa.UI.Entities.DisplayModels.Projects;
using SyreRa.UI.Entities.Interfaces;
using SyreRa.UI.Entities.Interfaces.Common;
using SyreRa.UI.Entities.Interfaces.MainTabs.Contacts;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects;
using SyreRa.UI.Entities.Interfaces.Navigation;
using SyreRa.UI.Entities.PageModels.Base;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Maps;
using DateTime = System.DateTime;

namespace SyreRa.UI.Entities.PageModels.MainTabs.Projects
{
    public class NewProjectInfoPageViewModel :
        NavigatingViewModel,
        INewProjectInfoPageViewModel,
        INavigatingViewModel
    {
        private string _pageTitle;
        private string _pageSubTitle;
        private bool _hasProjectLocation;
        private bool _shouldShowClients;
        private bool _shouldShowClearUpdatesUserInfo;
        private string _address1;
        private string _address2;
        private int _projectId;
        private List<ProjectUserInfo> _clients;
        private ProjectUserInfo _clearUpdatesUserInfo;
        private bool _isProgressSectionVisible;
        private bool _isFullProgressVisible;
        private ProjectInfo _projectInfo;
        private ProjectMilestonesInfo _projectMileStoneInfo;
        /// <summary>
        /// Set only by Retry and cleared in LoadDataInternalAsync's finally block, so it changes
        /// the last repository argument, which is passed negated, for exactly one load attempt.
        /// </summary>
        private bool _shouldFetchDataFromServiceFirst;
        private readonly ICurrentProjectHelper _currentProjectHelper;
        private readonly IProjectServiceRepository _projectServiceRepository;
        private readonly IAnalyticsService _analyticService;

        public NewProjectInfoPageViewModel(ICurrentProjectHelper currentProjectHelper, IProjectServiceRepository projectServiceRepository, IAnalyticsService analyticsService, IMessageDialogService dialogService, IUserDataHelper userDataHelper, INavigationHelper navigationHelper)
            : base(analyticsService, dialogService, userDataHelper, navigationHelper)
        {
            _currentProjectHelper = currentProjectHelper;
            _projectServiceRepository = projectServiceRepository;
            _analyticService = analyticsService;

            // Load's parameter is the raw command argument; LoadDataAsync reads it as a nullable
            // bool, so executing with null behaves like true.
            Load = BaseCommand.FromTask(async (object shouldFetchFromService) => { await LoadDataAsync(shouldFetchFromService); });
            Retry = BaseCommand.FromTask(async () => { await RetryLoadDataAsync(); });
            ItemSelected = BaseCommand.FromTask<ProjectUserInfo>(async (s) => { await ItemSelectedAsync(s); });
            Pins = new ObservableRangeCollection<CustomPinDisplayModel>();
            ProjectMilestones = new ObservableCollection<ProjectMilestoneDisplayModel>();
            // Starts as an empty object rather than null; ClearModelData later sets it to null.
            ClearUpdatesUserInfo = new ProjectUserInfo();
            NavigateToMapApp = BaseCommand.FromTask(async () => { await NavigateToMapAppAsync(); });
        }

        /// <summary>
        /// Resets what the page shows and drops the cached project info and clients; it does not
        /// touch _projectId, LastRefreshTime or the ShouldShowClients and
        /// ShouldShowClearUpdatesUserInfo flags.
        /// </summary>
        protected override Task ClearModelData()
        {
            ProjectMilestones.Clear();
            HasProjectLocation = false;
            IsFullProgressVisible = false;
            IsProgressSectionVisible = false;
            Pins?.Clear();
            Address1 = string.Empty;
            Address2 = string.Empty;
            ClearUpdatesUserInfo = null;
            _projectInfo = null;
            _clients = null;
            return Task.CompletedTask;
        }
        public override object TransferredData
        {
            set
            {
                // Anything other than a boxed int is ignored, leaving the titles and the project
                // id unchanged.
                if (!(value is int projectId)) return;
                PageSubTitle = _currentProjectHelper.ProjectName;
                PageTitle = GetTranslation("Overview");
                // Only a change of project resets LastRefreshTime; receiving the same id again
                // keeps its last load time, so the refresh interval check still applies to it.
                if (_projectId != projectId)
                {
                    LastRefreshTime = DateTime.MinValue;
                }
                _projectId = projectId;
                // The document list holds only this project's info document id and is rebuilt on
                // every set.
                LocalStorageDocuments = new List<string>() { ProjectServiceRepoConstants.GetProjectInfoDocumentId(projectId) };
            }
        }
        public UserType CurrentUserType => UserData.CurrentUserType;
        public ObservableRangeCollection<CustomPinDisplayModel> Pins { get; set; }
        public string PageTitle { get => _pageTitle; set { _pageTitle = value; OnPropertyChanged(nameof(PageTitle)); } }
        public string PageSubTitle { get => _pageSubTitle; set { _pageSubTitle = value; OnPropertyChanged(nameof(PageSubTitle)); } }
        public string Address1 { get => _address1; set { _address1 = value; OnPropertyChanged(nameof(Address1)); } }
        public string Address2 { get => _address2; set { _address2 = value; OnPropertyChanged(nameof(Address2)); } }
        public bool HasProjectLocation { get => _hasProjectLocation; set { _hasProjectLocation = value; OnPropertyChanged(nameof(HasProjectLocation)); } }
        public bool ShouldShowClients { get => _shouldShowClients; set { _shouldShowClients = value; OnPropertyChanged(nameof(ShouldShowClients)); } }
        public bool ShouldShowClearUpdatesUserInfo { get => _shouldShowClearUpdatesUserInfo; set { _shouldShowClearUpdatesUserInfo = value; OnPropertyChanged(nameof(ShouldShowClearUpdatesUserInfo)); } }
        public List<ProjectUserInfo> Clients { get => _clients; set { _clients = value; OnPropertyChanged(nameof(Clients)); } }
        public ProjectUserInfo ClearUpdatesUserInfo { get => _clearUpdatesUserInfo; set { _clearUpdatesUserInfo = value; OnPropertyChanged(nameof(ClearUpdatesUserInfo)); } }
        public bool IsProgressSectionVisible { get => _isProgressSectionVisible; set { _isProgressSectionVisible = value; OnPropertyChanged(nameof(IsProgressSectionVisible));} }
        public bool IsFullProgressVisible { get => _isFullProgressVisible; set { _isFullProgressVisible = value; OnPropertyChanged(nameof(IsFullProgressVisible));} }
        public ICommand ItemSelected { get; }
        public ICommand NavigateToMapApp { get; }
        public MapSpan MoveMapTo { get; set; }
        public ObservableCollection<ProjectMilestoneDisplayModel> ProjectMilestones { get; set; }
        private async Task LoadDataAsync(object shouldFetchFromService)
        {
            IsBusy = true;
            LoadCompleted = false;
            // Passes a 300 second interval, and a null argument becomes true. Example:
            // Load.Execute(null) loads only if the interval check passes, while
            // Load.Execute(false) skips that check entirely.
            await LoadDataInternalAsync(300, (bool?)shouldFetchFromService ?? true);
            IsBusy = false;
            LoadCompleted = true;
        }
        private async Task LoadDataInternalAsync(int secondsBetweenLoads, bool shouldFetchFromService)
        {
            try
            {
                // When shouldFetchFromService is false the interval check is short-circuited and
                // the load always runs; when it is true the load runs only if NeedsToRefresh
                // returns true, otherwise nothing on the page changes.
                if (!shouldFetchFromService || NeedsToRefresh(TimeSpan.FromSeconds(secondsBetweenLoads)))
                {
                    // Clients never load milestones; for other users a Lead project clears them
                    // and any other status fetches them before the project info.
                    if (UserData.CurrentUserType != UserType.Client)
                    {
                        if (_currentProjectHelper.ProjectStatus == ProjectStatus.Lead)
                            HideProjectMilestones();
                        else
                            await LoadProjectMilestonesAsync(shouldFetchFromService);
                    }
                    // Milestones are awaited before this call, so a failure there skips the
                    // project info and goes straight to the catch block.
                    _projectInfo = await _projectServiceRepository.GetProjectInfo(_projectId, shouldFetchFromService, !_shouldFetchDataFromServiceFirst);
                    SetUIElements();
                    // Recorded only when both loads and SetUIElements finish without throwing.
                    LastRefreshTime = DateTime.UtcNow;
                    ShowErrorScreen = false;
                }
            }
            catch (Exception e)
            {
                // Errors go to the base handler instead of propagating, so LoadDataAsync and
                // RetryLoadDataAsync still clear IsBusy and set LoadCompleted afterwards.
                ErrorHappened(e);
            }
            finally
            {
                _shouldFetchDataFromServiceFirst = false;
            }
        }

        private void SetUIElements()
        {
            // A null result leaves the previous address, pins and client state as they were.
            if (_projectInfo.IsNull()) return;

            // Any one non-blank address field is enough to show the location section and place a
            // pin.
            if (!_projectInfo.StreetAddress1.IsBlank() ||
                !_projectInfo.StreetAddress2.IsBlank() ||
                !_projectInfo.City.IsBlank() ||
                !_projectInfo.State.IsBlank() ||
                !_projectInfo.Zip.IsBlank())
            {
                HasProjectLocation = true;
                // TrimEnd removes only trailing whitespace, so with StreetAddress1 "A" and an
                // empty StreetAddress2 the text "A, " becomes "A,".
                Address1 = (_projectInfo.StreetAddress1 + ", " + _projectInfo.StreetAddress2).TrimEnd();
                Address2 = (_projectInfo.City + ", " + _projectInfo.State + " " + _projectInfo.Zip).TrimEnd();
                CreatePins();
            }
            else
            {
                HasProjectLocation = false;
            }

            // Only contractors and invited clients see the client list and ClearUpdates contact;
            // for other user types both sections are hidden, but Clients and ClearUpdatesUserInfo
            // keep whatever they held.
            if (UserData.CurrentUserType == UserType.Contractor || UserData.CurrentUserType == UserType.InvitedClient)
            {
                Clients = _projectInfo.Clients;
                ClearUpdatesUserInfo = _projectInfo.ClearUpdatesUserInfo;
                ShouldShowClients = true;
                ShouldShowClearUpdatesUserInfo = !ClearUpdatesUserInfo.IsNull();
            }
            else
            {
                ShouldShowClearUpdatesUserInfo = false;
                ShouldShowClients = false;
            }
        }

        /// <summary>
        /// Replaces the pins with one pin at the project info's latitude and longitude, labeled
        /// with the current project name.
        /// </summary>
        private void CreatePins()
        {
            Pins.Clear();

			System.Collections.Generic.List<CustomPinDisplayModel> newPins = new List<CustomPinDisplayModel>
				{
					new CustomPinDisplayModel
					{
						Address = Address1,
						Id = _currentProjectHelper.ProjectName,
						Label = _currentProjectHelper.ProjectName,
						ImageSource = "MapClockOut.png",
						Position = new SyreRa.Core.Entities.Responses.Position(Convert.ToDouble(_projectInfo.Latitude), Convert.ToDouble(_projectInfo.Longitude)),
						Type = (int)PinType.Place
					}
				};

            // MoveMapTo is set before the pins are added and PinsReady is sent, so the region is
            // already in place when the message goes out.
            MoveMapTo = GetVisibleRegion();
            Pins.AddRange(newPins, NotifyCollectionChangedAction.Add);
            if (!Pins.Any()) return;
            MessagingCenter.Instance.Send<INewProjectInfoPageViewModel>(this, "PinsReady");
        }

        /// <summary>
        /// Centers on the project coordinates with a fixed radius: Math.Max(0.186, 0) is 0.186, and
        /// times 1.05 gives 0.1953 miles.
        /// </summary>
        private MapSpan GetVisibleRegion()
        {
            var centerLatLong = new Xamarin.Forms.Maps.Position(Convert.ToDouble(_projectInfo.Latitude), Convert.ToDouble(_projectInfo.Longitude));
            double maxRadius = 0.186;

            maxRadius = Math.Max(maxRadius, 0d) * 1.05;

            return MapSpan.FromCenterAndRadius(centerLatLong, Distance.FromMiles(maxRadius));
        }

        private async Task RetryLoadDataAsync()
        {
            // Clears the error state and marks the page busy before loading, and sets the flag so
            // this attempt passes false as the repository's last argument.
            HideBanner();
            ShowErrorScreen = false;
            LoadCompleted = false;
            IsBusy = true;
            _shouldFetchDataFromServiceFirst = true;

            // Uses a 1 second interval instead of Load's 300.
            await LoadDataInternalAsync(1, true);
            LoadCompleted = true;
            IsBusy = false;
        }
        /// <summary>
        /// After the base handling, reloads with shouldFetchFromService false, which bypasses the
        /// interval check.
        /// </summary>
        public override void HandleDocumentStatusChanged(object status)
        {
            base.HandleDocumentStatusChanged(status);

            if (Load.CanExecute(false))
                Load.Execute(false);
        }

        /// <summary>
        /// Opens the device map app at the project's coordinates; any exception is logged and not
        /// rethrown, so the command ends without error.
        /// </summary>
        private async Task NavigateToMapAppAsync()
        {
            try
            {
                await Xamarin.Essentials.Map.OpenAsync(Convert.ToDouble(_projectInfo.Latitude), Convert.ToDouble(_projectInfo.Longitude));
            }
            catch (Exception e)
            {
                _analyticService.LogException(e);
            }
        }

        private async Task LoadProjectMilestonesAsync(bool shouldFetchFromService)
        {
            // Both flags drop to false before the await, so the progress section stays hidden
            // while the request is pending and if it throws.
            IsProgressSectionVisible = IsFullProgressVisible = false;
            _projectMileStoneInfo = await _projectServiceRepository.GetProjectMilestoneTasks(_projectId, shouldFetchFromService, !_shouldFetchDataFromServiceFirst);

            ProjectMilestones.Clear();

            // Visible only when the service enables the section and at least one published task
            // exists; otherwise the list stays empty and IsFullProgressVisible stays false.
            IsProgressSectionVisible = _projectMileStoneInfo.IsProgressSectionVisible && _projectMileStoneInfo.PublishedTaskInfoList.Any();
            if (!IsProgressSectionVisible) return;

            // Set before the rows are built because GetProjectMilestonesList reads it to pick each
            // row's label.
            IsFullProgressVisible = _projectMileStoneInfo.IsFullProgressVisible;
            ProjectMilestones.AddRange(GetProjectMilestonesList());
        }

        private void HideProjectMilestones()
        {
            ProjectMilestones.Clear();
            IsProgressSectionVisible = false;
        }

        private List<ProjectMilestoneDisplayModel> GetProjectMilestonesList()
        {
            var publishedTaskInfoList = _projectMileStoneInfo.PublishedTaskInfoList;
            // Rows follow SequenceNumber order. With full progress on, a 45 percent task reads
            // "45%"; otherwise it gets the in-progress text from ConvertPercentToStringLiteral.
            return publishedTaskInfoList.OrderBy(i => i.SequenceNumber).Select(i => new ProjectMilestoneDisplayModel()
            {
                Name = i.Name,
                PercentLiteral = IsFullProgressVisible ? $"{i.PercentComplete}%" : ConvertPercentToStringLiteral(i.PercentComplete),
                PercentComplete = i.PercentComplete,
                FinishDate = ConvertToContractorDateFormat(i.FinishDate, UserInfo.DateFormat),
                IsFullProgressSectionVisible = IsFullProgressVisible
            }).ToList();
        }

        private string ConvertPercentToStringLiteral(int percentage)
        {
            // Exactly 0 and exactly 100 get their own text; every other value, including values
            // outside 0 to 100, counts as in progress.
            switch (percentage)
            {
                case 0: return GetTranslation("MilestoneNotStarted");
                case 100: return GetTranslation("MilestoneCompleteText");
                default: return GetTranslation("MilestoneInProgressText");
            }
        }

        /// <summary>
        /// Both known formats expect the same input pattern and differ only in output order: United
        /// States gives month then day (MMM dd), international gives day then month (dd MMM).
        /// </summary>
        private string ConvertToContractorDateFormat(string date, DateFormat format)
        {
            switch (format)
            {
                case DateFormat.UnitedStatesFormat: return GetParsedDateString(date, "M/d/yyyy h:mm:ss tt", "MMM dd");
                case DateFormat.InternationalFormat: return GetParsedDateString(date, "M/d/yyyy h:mm:ss tt", "dd MMM");
                default: return "MMM dd";
            }
        }

        private string GetParsedDateString(string dateString, string inputDateTimeFormat, string outputDateTimeFormat)
        {
            // Parsing and output use the invariant culture, so month abbreviations come out in
            // English; null, or text that does not match the pattern exactly, yields an empty
            // string.
            return DateTime.TryParseExact(dateString, inputDateTimeFormat, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out var parsedDate)
                ? parsedDate.ToString(outputDateTimeFormat, System.Globalization.CultureInfo.InvariantCulture)
                : string.Empty;
        }

        /// <summary>
        /// Logs the contact id, hands it to the contact details view model keyed by
        /// ProjectOverview, and only then pushes that page.
        /// </summary>
        private async Task ItemSelectedAsync(ProjectUserInfo clientModel)
        {
            LogEvent("Contact Selected", "Contact ID", clientModel.UserOId.ToString());
            NavigationHelper.SendDataToModel<INewProjectInfoPageViewModel, IContactDetailsPageViewModel>(clientModel.UserOId, ParentPageKey.ProjectOverview);
            await NavigationHelper.NavigateAsync<IContactDetailsPageViewModel>(Navigation, ParentPageKey.ProjectOverview);
        }

        /// <summary>
        /// Explicit interface member that forwards to the base IsBusy, so both views of the object
        /// share one busy flag.
        /// </summary>
        bool INavigatingViewModel.IsBusy { get => base.IsBusy; set => base.IsBusy = value; }
    }
}
