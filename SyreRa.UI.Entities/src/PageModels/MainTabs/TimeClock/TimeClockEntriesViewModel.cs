/*
 * Shows time clock entries from the last thirty days as a list grouped by day, with search, a
 * person filter for users who can manage the time clock, and a way to open an entry's details. The
 * commands built in the constructor call LoadEntriesInternalAsync, which fetches day entries from
 * the repository into _timeClockDayEntries. SearchEntriesAsync narrows that cached data by the
 * search text, and SetupScreenDisplay then narrows it by _currentEntryFilter before building the
 * grouped rows. ReceiveData takes back the chosen filter, the employee list and refresh requests
 * from other pages. A permissions message switches the manager search and filter UI on or off.
 */
using SyreRa.Components.DisplayModels;
using SyreRa.Core.Entities.Constants;
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Interfaces.MessageQueues.TimeClock;
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.Core.Entities.Interfaces.Repositories.TimeClock;
using SyreRa.Core.Entities.Responses.Authentication;
using SyreRa.Core.Entities.Responses.Authorization;
using SyreRa.Core.Entities.Responses.TimeClock;
using SyreRa.Core.Repositories;
using SyreRa.UI.Entities.Commands;
using SyreRa.UI.Entities.DisplayModels;
using SyreRa.UI.Entities.DisplayModels.TimeClock;
using SyreRa.UI.Entities.Interfaces;
using SyreRa.UI.Entities.Interfaces.MainTabs.TimeClock;
using SyreRa.UI.Entities.Interfaces.Navigation;
using SyreRa.UI.Entities.PageModels.Base;
using MvvmHelpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using SyreRa.Core.Entities.Constants.Repository;

namespace SyreRa.UI.Entities.PageModels.MainTabs.TimeClock
{
    public class TimeClockEntriesViewModel : NavigatingViewModel, ITimeClockEntriesViewModel, INavigatingViewModel
    {
        #region Fields

        /// <summary>
        /// Options shown on the filter page: a fixed "my entries" item and an "all team members"
        /// item, followed by _availableEmployees. UpdateActiveUsers rebuilds it on each load by a
        /// manager.
        /// </summary>
        private readonly List<SelectableItemDisplayModel> _activeUsers = new List<SelectableItemDisplayModel>();
        private readonly IPermissionsHelper _permissionsHelper;
        private readonly ITimeClockRepository _timeClockService;
        /// <summary>
        /// Selected person filter, where TypeId is a user id or -2 for all team members. It is null
        /// until the first load builds a default, and ClearModelData and unrecognised data in
        /// ReceiveData set it back to null.
        /// </summary>
        private SelectableItemDisplayModel _currentEntryFilter;
        private List<SelectableItemDisplayModel> _availableEmployees = new List<SelectableItemDisplayModel>();
        /// <summary>
        /// Set when a different filter arrives and cleared by SetupScreenDisplay once it has
        /// rebuilt the list.
        /// </summary>
        private bool _filterChanged;
        private string _searchBarText;
        private bool _showCancelButton;
        private bool _showFilterButton;
        private bool _showNoEntriesScreen;
        private bool _showSearchBar;
        /// <summary>
        /// The last data loaded from the repository, before search or filter. It stays null until a
        /// load succeeds, and HandleAppStatusChanged uses that null to decide whether to load when
        /// the app comes back online.
        /// </summary>
        private TimeClockDayEntries _timeClockDayEntries;

        #endregion Fields

        #region Constructors

        public TimeClockEntriesViewModel(IPermissionsHelper permissionsHelper,
                                         ITimeClockRepository timeClockService,
                                         IAnalyticsService analyticsService,
                                         IUserDataHelper userDataHelper,
                                         INavigationHelper navigationHelper) : base(analyticsService: analyticsService,
                                                                                    dialogService: null,
                                                                                    userDataHelper: userDataHelper,
                                                                                    navigationHelper: navigationHelper)
        {
            _timeClockService = timeClockService;
            _permissionsHelper = permissionsHelper;

            CancelSearch = BaseCommand.FromTask(async () => await CancelSearchAsync());

            EntriesDisplayList = new ObservableRangeCollection<Grouping<StringGroupModel, TimeEntryDisplayModel>>();

            Load = BaseCommand.FromTask(async () => await LoadTabDataAsync());

            NavigateToEntryDetails = BaseCommand.FromTask<TimeEntryDisplayModel>(async (c) => await NavigateToEntryDetailsAsync(c));

            NavigateToFilterPage = BaseCommand.FromTask(async () => await NavigateToFilterPageAsync());

            Retry = BaseCommand.FromTask(async () => await RetryLoadingDataAsync());

            RefreshData = BaseCommand.FromTask(async () => await RefreshDataAsync());

            SearchBarText = string.Empty;

            // Command parameters arrive as object and are cast here, so SearchEntries must be
            // given a string and UpdateSearchUI a bool.
            SearchEntries = BaseCommand.FromTask(async (searchString) => await SearchEntriesAsync((string)searchString));

            ShowCancelButton = false;

            ShowFilterButton = true;

            UpdateSearchUI = BaseCommand.FromTask(async (isFocused) => await UpdateSearchUIAsync((bool)isFocused));

            // Permission changes published by PermissionsHelper under this message name rerun the
            // manager UI update without reloading entries.
            MessagingCenter.Instance.Subscribe<PermissionsHelper, UserPermissions>(this, "Permissions Have Changed", PermissionsChanged);

            // Names the time clock entries document as this page's local storage document for the
            // base view model.
            LocalStorageDocuments = new List<string>
            {
                TimeClockRepositoryConstants.TimeClockEntriesDocumentId
            };
        }

        #endregion Constructors

        #region Properties

        public ICommand CancelSearch { get; }

        public ObservableRangeCollection<Grouping<StringGroupModel, TimeEntryDisplayModel>> EntriesDisplayList { get; }

        public ICommand NavigateToEntryDetails { get; }

        public ICommand NavigateToFilterPage { get; }

        public ICommand RefreshData { get; }

        public string SearchBarText
        {
            get => _searchBarText;
            set
            {
                _searchBarText = value;
                OnPropertyChanged();
            }
        }

        public ICommand SearchEntries { get; }

        public bool ShowCancelButton
        {
            get => _showCancelButton;
            set
            {
                _showCancelButton = value;
                OnPropertyChanged();
            }
        }

        public bool ShowFilterButton
        {
            get => _showFilterButton;
            set
            {
                _showFilterButton = value;
                OnPropertyChanged();
            }
        }

        public bool ShowNoResultsScreen
        {
            get => _showNoEntriesScreen;
            set
            {
                _showNoEntriesScreen = value;
                OnPropertyChanged();
            }
        }

        public bool ShowSearchBar
        {
            get => _showSearchBar;
            set
            {
                _showSearchBar = value;
                OnPropertyChanged();
            }
        }

        public ICommand UpdateSearchUI { get; }

        /// <summary>
        /// Explicit interface property that reads and writes the base busy flag, so both views of
        /// IsBusy stay the same.
        /// </summary>
        bool INavigatingViewModel.IsBusy
        {
            get => base.IsBusy;
            set => base.IsBusy = value;
        }

        #endregion Properties

        #region Methods

        public override void HandleAppStatusChanged(object statusConstants)
        {
            base.HandleAppStatusChanged(statusConstants);

            // A reconnect starts a load only when nothing has been loaded yet; when data is
            // already cached, the online status alone loads nothing.
            if (statusConstants is string statusString && statusString == "Online" && Load.CanExecute(null) && _timeClockDayEntries.IsNull())
            {
                Load.Execute(null);
            }
        }

        public override void ReceiveData<T>(object dataToReceive)
        {
            // Chooses what to do by the runtime type of the data sent back from another page.
            switch (dataToReceive)
            {
                case SelectableItemDisplayModel filter:
                    // _filterChanged lets LoadEntriesInternalAsync rebuild the list from cached
                    // data when no server refresh is due. A missing current filter counts as a
                    // change.
                    _filterChanged = filter.TypeId != _currentEntryFilter?.TypeId;
                    _currentEntryFilter = filter;
                    // As on the return from the details page, the list is redrawn right away.
                    LoadTabDataAsync()
                        .ConfigureAwait(false);
                    break;

                // A true flag sets the last refresh time to its minimum so the next load goes to
                // the server. The load starts here only when T is the entry details page type;
                // otherwise it waits for the next Load.
                case bool refreshTabData when refreshTabData:
                    LastRefreshTime = DateTime.MinValue;

                    if (typeof(T) == typeof(ITimeEntryDetailsPageViewModel))
                    {
                        LoadTabDataAsync()
                            .ConfigureAwait(false);
                    }
                    break;

                // Only stores the list. It reaches the filter options the next time
                // UpdateActiveUsers runs during a load by a manager.
                case List<SelectableItemDisplayModel> availableEmployees:
                    _availableEmployees = availableEmployees;
                    break;

                // Any other data, including a false flag (which the bool case does not match),
                // clears the filter, so the next load builds the default one again.
                default:
                    _currentEntryFilter = null;
                    break;
            }
        }

        /// <summary>
        /// Resets the list and the search UI. Clearing the filter makes the next
        /// LoadEntriesInternalAsync choose the default filter for the current permissions;
        /// _timeClockDayEntries is kept.
        /// </summary>
        protected override Task ClearModelData()
        {
            EntriesDisplayList.Clear();

            ShowFilterButton = false;

            ShowSearchBar = false;

            SearchBarText = string.Empty;

            ShowNoResultsScreen = false;

            ShowCancelButton = false;

            _currentEntryFilter = null;

            return Task.CompletedTask;
        }

        /// <summary>
        /// Rounds by the seconds part of LoggedTime: more than 30 seconds rounds up to the next
        /// minute, and 30 or fewer rounds down. For example, 155,000 ms has 35 seconds, gets 25,000
        /// added and gives 180,000; 125,000 ms has 5 seconds, loses 5,000 and gives 120,000.
        /// Milliseconds below one second are left as they are.
        /// </summary>
        private static long CalculateEntryTime(TimeClockEntry timeclockentry)
        {
            int? extraMilliseconds = timeclockentry.LoggedTime / 1000 % 60 > 30 ? (60 - timeclockentry.LoggedTime / 1000 % 60) * 1000 : -(timeclockentry.LoggedTime / 1000 % 60 * 1000);
            return Convert.ToInt64(timeclockentry.LoggedTime + extraMilliseconds);
        }

        /// <summary>
        /// A time of zero shows the translated ClockedIn text. Otherwise the hours include whole
        /// days, and the minutes round up when the seconds exceed 30. So 5,625,000 ms (1 h 33 m 45
        /// s) gives "1:34", and 93,600,000 ms gives "26:00".
        /// </summary>
        private static string FormatChevronTextTimeDuration(long milliSeconds)
        {
            if (milliSeconds == 0)
            {
                return GetTranslation("ClockedIn");
            }

            TimeSpan ts = TimeSpan.FromMilliseconds(milliSeconds);

            int secondsPortion = ts.Seconds;

            int timeSpanMinutes = ts.Minutes;
            timeSpanMinutes = secondsPortion > 30 ?
                                  timeSpanMinutes + 1 :
                                  timeSpanMinutes;

            int timeSpanHours = (ts.Days * 24) + ts.Hours;

            return string.Format("{0:D1}", timeSpanHours) + ":" +
                   timeSpanMinutes.ToString("00");
        }

        /// <summary>
        /// Day total for the group header. It uses the same hours and minutes layout as the
        /// chevron, but seconds are dropped rather than rounded, so 5,625,000 ms gives "1:33". Zero
        /// gives "0:00", not the clocked-in text.
        /// </summary>
        private static string FormatSecondaryHeaderTimeDuration(long milliSeconds)
        {
            if (milliSeconds == 0)
            {
                return "0:00";
            }

            TimeSpan ts = TimeSpan.FromMilliseconds(milliSeconds);

            int timeSpanMinutes = ts.Minutes;

            int timeSpanHours = (ts.Days * 24) + ts.Hours;

            return string.Format("{0:D1}", timeSpanHours) + ":" +
                   timeSpanMinutes.ToString("00");
        }

        /// <summary>
        /// Builds "start - end" from 12-hour times with the leading zero removed. With AM/PM
        /// designators, 09:05 and 17:30 give "9:05 AM - 5:30 PM"; with no clock-out, the end is the
        /// translated "Current". A missing clock-in leaves only " - " before the end part.
        /// </summary>
        private static string FormatThirdLabelTimeSpan(DateTime? clockIn, DateTime? clockOut)
        {
            string clockInTime = (clockIn.HasValue ? clockIn.GetValueOrDefault().ToString("hh:mm tt").ToUpper().TrimStart(new[] { '0' }) : null) + " - ";
            string clockOutTime = !clockOut.HasValue ? GetTranslation("Current", true) : clockOut.Value.ToString("hh:mm tt").ToUpper().TrimStart(new[] { '0' });
            return clockInTime + clockOutTime;
        }

        /// <summary>
        /// Blank project names show as the translated "No Project", the same text
        /// SearchEntriesAsync matches to find entries without a project.
        /// </summary>
        private static string GetProjectString(TimeClockEntry timeclockentry)
        {
            string projectString = timeclockentry.ProjectName.IsBlank() ? GetTranslation("No Project") : timeclockentry.ProjectName;
            return projectString;
        }

        /// <summary>
        /// Resets only the search UI; the list is not rebuilt here.
        /// </summary>
        private async Task CancelSearchAsync()
        {
            SearchBarText = string.Empty;

            ShowFilterButton = true;

            ShowCancelButton = false;

            await Task.CompletedTask;
        }

        private string FormatPrimaryHeaderDay(DateTime? entryDate)
        {
            if (entryDate.IsNull())
            {
                return "";
            }

            // The date pattern comes from ContractorUserInfo.DateFormat, with the given pattern
            // passed to GetEnumDescription.
            string dateFormat = ContractorUserInfo.DateFormat.GetEnumDescription("ddd, MMM dd, yyyy");

            // Only an entry date equal to midnight today gets the translated Today prefix.
            return !entryDate.Equals(DateTime.Today) ? entryDate.Value.ToString(dateFormat) : GetTranslation("Today") + " " + entryDate.Value.ToString(dateFormat);
        }

        private TimeEntryDisplayModel GetDisplayModel(TimeClockEntry entry, long entryTime, bool isEntrySynced)
        {
            string projectString = GetProjectString(entry);

            // Relies on _currentEntryFilter being set, which LoadEntriesInternalAsync ensures.
            // When the filter is the signed-in user, the first row shows only the project;
            // otherwise the person's name comes before the project.
            string firstRow = _currentEntryFilter.TypeId == UserData.UserId ? projectString : entry.UserFirstName + " " + entry.UserLastName + " - " + projectString;

            // The third row is empty for entries that have an end time but whose hours are not
            // calculated.
            string thirdRow = !entry.AreHoursCalculated && entry.EndTime.HasValue ? string.Empty : FormatThirdLabelTimeSpan(entry.StartTime, entry.EndTime);

            return new TimeEntryDisplayModel
            {
                FirstLabelText = firstRow,
                SecondLabelText = entry.CostCodeName,
                ThirdLabelText = thirdRow,
                ShowChevron = true,
                ChevronText = FormatChevronTextTimeDuration(entryTime),
                TimeEntryId = entry.TimeEntryId.GetValueOrDefault(),
                EntryGUID = entry.EntryGUID,
                StartTime = entry.StartTime,
                EndTime = entry.EndTime,
                IsSynced = isEntrySynced
            };
        }

        /// <summary>
        /// secondsBetweenLoads sets how old the data must be before the server is called again: tab
        /// loads use ClientConstants.NeedsToRefreshTimeInSeconds, while retry and pull-to-refresh
        /// pass 1. fromPullToRefresh chooses the refresh spinner instead of the busy state, and the
        /// finally block turns off whichever one was turned on, even after an error.
        /// </summary>
        private async Task LoadEntriesInternalAsync(int secondsBetweenLoads, bool fromPullToRefresh = false)
        {
            ShowCancelButton = false;

            bool canManageTimeClock = _permissionsHelper.Permissions?.CanManageTimeClock ?? false;

            // Default filter: all team members (-2) for users who can manage the time clock,
            // otherwise their own user id.
            if (_currentEntryFilter == null)
            {
                _currentEntryFilter = new SelectableItemDisplayModel()
                {
                    TypeId = canManageTimeClock ?
                                 -2 :
                                 UserData.UserId,
                    IsSelected = true,
                    GroupName = "1"
                };
            }

            bool needsToRefresh = NeedsToRefresh(TimeSpan.FromSeconds(secondsBetweenLoads));

            try
            {
                // When the data is recent enough, only a changed filter rebuilds the list from the
                // cached entries; no server call is made and the busy state is not touched.
                if (!needsToRefresh)
                {
                    if (_filterChanged)
                    {
                        LogEvent("LoadingExistingTimeClockEntriesAfterNewFilterisApplied");

                        await SetupScreenDisplay(_timeClockDayEntries);

                        LoadCompleted = true;
                    }

                    return;
                }

                if (fromPullToRefresh)
                {
                    IsRefreshing = true;
                }
                else
                {
                    // The filter button is hidden during a full load. UpdateForManageTimeClock
                    // shows it again for managers with no search text, so for other users it stays
                    // hidden.
                    IsBusy = true;

                    LoadCompleted = false;

                    ShowFilterButton = false;
                }

                LogEvent("LoadingTimeClockEntriesPageFromServer");

                await UpdateForManageTimeClock(canManageTimeClock);

                // The range runs from midnight thirty days ago to midnight today, and an empty
                // list is passed as the third argument.
                DateTime today = DateTime.Today;

                DateTime endDate = new DateTime(today.Year,
                                                today.Month,
                                                today.Day,
                                                0, 0, 0,
                                                DateTimeKind.Unspecified);

                DateTime startDate = endDate.Subtract(TimeSpan.FromDays(30));

                TimeClockDayEntries loadedDayEntries = await _timeClockService.GetTimeClockDayEntries(startDate: startDate,
                                                                                      endDate: endDate,
                                                                                      new List<int>());

                // When offline and nothing is returned, the previous data is kept and
                // LastRefreshTime is left unchanged, so a later load tries the server again.
                if (loadedDayEntries.IsNull() && IsAppOffline)
                {
                    return;
                }

                _timeClockDayEntries = loadedDayEntries;

                // Applies the current search text, which also filters by person and fills the
                // display.
                await SearchEntriesAsync(SearchBarText);

                // Only a successful load records the time that NeedsToRefresh later compares
                // against.
                LastRefreshTime = DateTime.UtcNow;

                ShowErrorScreen = false;

                LoadCompleted = true;
            }
            catch (Exception e)
            {
                // On error, LoadCompleted stays false for a non-pull load and the refresh time is
                // not updated.
                ErrorHappened(e);
            }
            finally
            {
                if (fromPullToRefresh)
                {
                    IsRefreshing = false;
                }
                else
                {
                    IsBusy = false;
                }
            }
        }

        private async Task LoadTabDataAsync()
        {
            await LoadEntriesInternalAsync(ClientConstants.NeedsToRefreshTimeInSeconds);
        }

        private async Task NavigateToEntryDetailsAsync(TimeEntryDisplayModel selectedEntryModel)
        {
            // Ignored while a load is running.
            if (IsBusy)
            {
                return;
            }

            List<TimeClockDayEntry> days = _timeClockDayEntries.EntryDayList;

            // Finds the cached entry by server id, or by GUID when the entry has a non-empty one,
            // taking it from the first day that holds a match. A selection with no cached match
            // does nothing.
            TimeClockEntry entry = days.Select(day => day.EntryList
                                                         .FirstOrDefault(e => e.TimeEntryId == selectedEntryModel.TimeEntryId ||
                                                                              (e.EntryGUID != Guid.Empty && e.EntryGUID == selectedEntryModel.EntryGUID)))
                                       .FirstOrDefault(temp => temp != null);

            if (entry == null)
            {
                return;
            }

            // Copies the displayed start and end times back onto the cached entry before
            // navigating.
            SetDateAndTimeFromDisplayModel(ref entry, selectedEntryModel);

            LogEvent("NavigatingtoEntryDetailsPage", UserData.UserId.ToString(), entry.TimeEntryId.ToString());

            // The details page receives the entry, whether the search bar is shown, and whether
            // the entry is synced.
            await NavigationHelper.NavigateAsync<ITimeEntryDetailsPageViewModel>(Navigation, new Tuple<TimeClockEntry, bool, bool>(entry, ShowSearchBar, selectedEntryModel.IsSynced));
        }

        private async Task NavigateToFilterPageAsync()
        {
            LogEvent("NavigatingtoEntryFilterPage");

            // Marks as selected only the option that matches the current filter; with no filter,
            // none is selected. The same _activeUsers list is then passed to the filter page.
            if (_currentEntryFilter.IsAssigned())
            {
                _activeUsers.ForEach(a => a.IsSelected = a.TypeId == _currentEntryFilter.TypeId);
            }
            else
            {
                _activeUsers.ForEach(a => a.IsSelected = false);
            }

            await NavigationHelper.NavigateAsync<ITimeClockEntriesFilterPageViewModel>(Navigation, _activeUsers);
        }

        private async Task RefreshDataAsync()
        {
            // A one-second interval makes the load go to the server almost every time; the refresh
            // spinner is used instead of the busy state.
            await LoadEntriesInternalAsync(1, true);
        }

        private async Task RetryLoadingDataAsync()
        {
            // Retry hides the banner first and then forces a server load using the busy state.
            HideBanner();

            await LoadEntriesInternalAsync(1);
        }

        private async Task SearchEntriesAsync(string searchString)
        {
            TimeClockDayEntries filteredTimeClockDayEntries = new TimeClockDayEntries();

            List<TimeClockDayEntry> filteredtimeClockDayEntriesList = new List<TimeClockDayEntry>();

            List<TimeClockEntry> filteredTimeClockEntryList = new List<TimeClockEntry>();

            // A blank search, or no data, shows the cached data as it is.
            if (searchString.IsBlank() || _timeClockDayEntries.IsNull() || _timeClockDayEntries.EntryDayList.IsEmpty())
            {
                await SetupScreenDisplay(_timeClockDayEntries);

                return;
            }

            string noProject = GetTranslation("No Project");

            // A search that is part of the translated "No Project" also matches entries with a
            // blank project, so "proj" finds them.
            bool isSearchingNoProject = noProject.ToLowerInvariant()
                                                  .Contains(searchString.ToLowerInvariant());
            foreach (TimeClockDayEntry timeClockDayEntryList in _timeClockDayEntries.EntryDayList)
            {
                foreach (TimeClockEntry entryDay in timeClockDayEntryList.EntryList)
                {
                    string employeeName = (entryDay.UserFirstName + " " + entryDay.UserLastName).ToLowerInvariant();
                    bool isInNoProject = entryDay.ProjectName.IsBlank() & isSearchingNoProject;
                    bool isInProject = entryDay.ProjectName.ToLowerInvariant()
                                               .Contains(searchString.ToLowerInvariant());
                    bool isInCostCode = entryDay.CostCodeName.ToLowerInvariant()
                                                .Contains(searchString.ToLowerInvariant());

                    // Employee names are searched only when the search bar is shown, which
                    // UpdateForManageTimeClock limits to managers.
                    bool isInEmployee = ShowSearchBar && employeeName.Contains(searchString.ToLowerInvariant());

                    if (isInNoProject || isInProject || isInCostCode || isInEmployee)
                    {
                        filteredTimeClockEntryList.Add(entryDay);
                    }
                }

                // Days with no matches are dropped. A kept day gets a copy of its matches, because
                // the shared list is cleared for the next day. It keeps its original day total,
                // but SetupScreenDisplay recomputes the header from the entries it shows.
                if (!filteredTimeClockEntryList.Any())
                {
                    continue;
                }

                filteredtimeClockDayEntriesList.Add(new TimeClockDayEntry
                {
                    EntryDate = timeClockDayEntryList.EntryDate,
                    EntryList = new List<TimeClockEntry>(filteredTimeClockEntryList),
                    TimeTotalInMilliseconds = timeClockDayEntryList.TimeTotalInMilliseconds
                });

                filteredTimeClockEntryList.Clear();
            }

            filteredTimeClockDayEntries.EntryDayList.AddRange(filteredtimeClockDayEntriesList);

            await SetupScreenDisplay(filteredTimeClockDayEntries);
        }

        private async Task SetupScreenDisplay(TimeClockDayEntries timeClockDayEntries)
        {
            // Empty input clears the list. The no-results screen appears only after some data has
            // been loaded, so it stays hidden before the first load.
            if (timeClockDayEntries.IsNull() ||
                timeClockDayEntries.EntryDayList.IsEmpty())
            {
                EntriesDisplayList.Clear();

                if (!_timeClockDayEntries.IsNull())
                {
                    ShowNoResultsScreen = true;
                }
                
                return;
            }

            List<Grouping<StringGroupModel, TimeEntryDisplayModel>> entriesDisplayList =
                new List<Grouping<StringGroupModel, TimeEntryDisplayModel>>();

            bool currentFilterIsAllEntries = _currentEntryFilter?.TypeId == -2;

            // Queued messages are read once and passed to the sync check for each entry.
            List<TimeClockQueueMessage> timeClockQueueMessages = await _timeClockService.GetSavedTimeClockQueuedMessages();

            foreach (TimeClockDayEntry day in timeClockDayEntries.EntryDayList)
            {
                long loggedTime = 0;

                List<TimeEntryDisplayModel> threeRowDisplayModelList = new List<TimeEntryDisplayModel>();

                foreach (TimeClockEntry entry in day.EntryList)
                {
                    // An entry is shown when the filter is all team members or names the entry's
                    // user.
                    bool currentFilterMatchesEntryUserId = _currentEntryFilter?.TypeId == entry.UserId;

                    if (!currentFilterIsAllEntries && !currentFilterMatchesEntryUserId)
                    {
                        continue;
                    }

                    long entryTime = CalculateEntryTime(entry);

                    bool isEntrySynced = await _timeClockService.IsTimeEntrySynced(entry, timeClockQueueMessages);

                    TimeEntryDisplayModel defaultThreeRowDisplayModel = GetDisplayModel(entry, entryTime, isEntrySynced);

                    threeRowDisplayModelList.Add(defaultThreeRowDisplayModel);

                    // The header total adds up the rounded times of the shown entries only, so
                    // entries of 120,000 and 180,000 ms give "0:05".
                    loggedTime += entryTime;
                }

                // Days with no entries for the current filter get no group.
                if (threeRowDisplayModelList.Count <= 0)
                {
                    continue;
                }

                StringGroupModel groupModel = new StringGroupModel(FormatPrimaryHeaderDay(day.EntryDate),
                                                                   FormatSecondaryHeaderTimeDuration(loggedTime));

                Grouping<StringGroupModel, TimeEntryDisplayModel> groupedThreeRowDisplayModel =
                    new Grouping<StringGroupModel, TimeEntryDisplayModel>(groupModel, threeRowDisplayModelList);

                entriesDisplayList.Add(groupedThreeRowDisplayModel);
            }

            // The list has been rebuilt for the current filter, so the flag is cleared.
            // ReplaceRange swaps the contents in one update, and the no-results screen shows when
            // the filter left nothing.
            _filterChanged = false;
            EntriesDisplayList.ReplaceRange(entriesDisplayList);
            
            ShowNoResultsScreen = EntriesDisplayList.Count == 0;

            await Task.CompletedTask;
        }

        private void UpdateActiveUsers(UserData currentUser)
        {
            // Rebuilt in this order: "my entries" for the given user, "all team members" with -2,
            // and then the employees received through ReceiveData.
            _activeUsers.Clear();

            _activeUsers.Add(new SelectableItemDisplayModel
            {
                GroupName = "1",
                IsSelected = false,
                Description = GetTranslation("MyEntries"),
                TypeId = currentUser.UserId
            });

            _activeUsers.Add(new SelectableItemDisplayModel
            {
                GroupName = "1",
                IsSelected = false,
                Description = GetTranslation("AllTeamMembers"),
                TypeId = -2
            });

            _activeUsers.AddRange(_availableEmployees);
        }

        private async Task UpdateForManageTimeClock(bool canManageTimeClock)
        {
            // Managers get the search bar and a fresh option list. The filter button shows when
            // the search text is blank, and the cancel button shows otherwise.
            if (canManageTimeClock)
            {
                ShowFilterButton = SearchBarText.IsBlank();

                ShowCancelButton = !SearchBarText.IsBlank();

                ShowSearchBar = true;

                UpdateActiveUsers(UserData);
            }
            else
            {
                ShowSearchBar = false;

                // Other users lose search. The text is cleared through the field, so no property
                // change is raised for SearchBarText.
                _searchBarText = string.Empty;
            }

            await Task.CompletedTask;
        }

        private async Task UpdateSearchUIAsync(bool isFocused)
        {
            // Only logs an event when the search bar gains focus; nothing else changes.
            if (isFocused)
            {
                LogEvent("UserStartsSearchingHisEntries");
            }

            await Task.CompletedTask;
        }

        private void PermissionsChanged(PermissionsHelper sender, UserPermissions permissions)
        {
            // Null permissions count as having no right to manage the time clock. The UI update is
            // started without being awaited.
            bool canManageTimeClock = permissions?.CanManageTimeClock ?? false;

            UpdateForManageTimeClock(canManageTimeClock)
                .ConfigureAwait(false);
        }

        private void SetDateAndTimeFromDisplayModel(ref TimeClockEntry entry, TimeEntryDisplayModel selectedEntryModel)
        {
            entry.StartTime = selectedEntryModel.StartTime;
            entry.EndTime = selectedEntryModel.EndTime;

            // LoggedTime is recomputed from the copied times only when there is an end time: 9:00
            // to 10:30 gives 5,400,000 ms. Open entries keep their existing LoggedTime.
            if (entry.EndTime.HasValue)
            {
                entry.LoggedTime = (entry.EndTime - entry.StartTime).Value.TotalMilliseconds.ToInt();
            }
        }
        #endregion Methods
    }
}
