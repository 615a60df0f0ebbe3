/*
 * Runs a time clock screen. It loads time clock data from the repository and shows either a
 * clock-in form or a running clock-out view, from which the user can clock in, clock out, or
 * switch the running entry to a new project, activity and entry type. A load goes through
 * LoadDataAsync, which resets the view and then calls SetupUIAsync; SetupUIAsync builds the
 * selectable lists and picks the view by whether the data has a current entry. The fields
 * _currentTimeClockData, _timeClockDataTransfer and the _temp* snapshot carry state between load,
 * switch and clock operations, so _timeClockDataTransfer must exist before any selection setter
 * runs. Selections are persisted together with recent-item lists, map pins are rebuilt from the
 * project, clock-in and current-location positions, and a five-second device timer refreshes the
 * logged-time strings while an entry runs.
 */
using AutoMapper;
using SyreRa.UI.Entities.Enums;
using SyreRa.UI.Entities.Interfaces.Location;
using MvvmHelpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using SyreRa.Core.Entities.Constants;
using SyreRa.Core.Entities.Enums;
using SyreRa.Components.DisplayModels;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Interfaces.Data;
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.Core.Entities.Interfaces.Repositories.TimeClock;
using SyreRa.Core.Entities.Interfaces.Services;
using SyreRa.Core.Entities.Responses;
using SyreRa.Core.Entities.Responses.Projects;
using SyreRa.Core.Entities.Responses.TimeClock;
using SyreRa.UI.Entities.Commands;
using SyreRa.UI.Entities.DataTransfer.MainTabs.TimeClock;
using SyreRa.UI.Entities.DisplayModels.Defaults;
using SyreRa.UI.Entities.Extensions;
using SyreRa.UI.Entities.Interfaces;
using SyreRa.UI.Entities.Interfaces.Common;
using SyreRa.UI.Entities.Interfaces.DisplayConversion;
using SyreRa.UI.Entities.Interfaces.MainTabs.TimeClock;
using SyreRa.UI.Entities.Interfaces.Navigation;
using SyreRa.UI.Entities.PageModels.Base;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Device = Xamarin.Forms.Device;
using RecentSelectedItemDisplayModel = SyreRa.UI.Entities.DisplayModels.Defaults.RecentSelectedItemDisplayModel;
using Position = SyreRa.Core.Entities.Responses.Position;

namespace SyreRa.UI.Entities.PageModels.MainTabs.TimeClock
{
    /// <summary>
    /// Sealed view model for the time clock tab. The page binds to the commands and flags declared
    /// below, and other view models pass results back through ReceiveData, dispatched on the
    /// sending page's interface type.
    /// </summary>
    public sealed class NewTimeClockViewModel : NavigatingViewModel, INewTimeClockViewModel, INavigatingViewModel
    {
        #region Constructors

        /// <summary>
        /// Stores the injected services and wires each command to its private handler. ClockIn,
        /// ClockOut, NotesClicked and Retry are disabled while IsBusy is set. Load, picker
        /// navigation, the three switch commands and the permission request have no can-execute
        /// check.
        /// </summary>
        public NewTimeClockViewModel(ITimeClockService timeClockService,
                                     INewLocationHelper locationHelper,
                                     IPersistedDataWrapper persistedData,
                                     ITimeClockHelper timeClockHelper,
                                     IDateTimeHelper dateTimeHelper,
                                     IToastHelper toastHelper,
                                     IDevice device,
                                     IAnalyticsService analyticsService,
                                     IMessageDialogService dialogService,
                                     IUserDataHelper userDataHelper,
                                     INavigationHelper navigationHelper,
                                     IMapper mapper,
                                     ITimeClockRepository timeClockRepository) : base(analyticsService, dialogService, userDataHelper, navigationHelper)
        {
            _mapper = mapper;
            _timeClockService = timeClockService;
            _locationHelper = locationHelper;
            _persistedData = persistedData;
            _timeClockHelper = timeClockHelper;
            _dateTimeHelper = dateTimeHelper;
            _toastHelper = toastHelper;
            _device = device;
            _timeClockRepository = timeClockRepository;

            // This is only the first Load instance: the location methods set Load to null while
            // they query permissions and then assign a new command built the same way.
            Load = BaseCommand.FromTask(() => LoadCommand());
            ClockIn = BaseCommand.FromTask(() => ClockInCommand(), () => !IsBusy);
            ClockOut = BaseCommand.FromTask(() => ClockOutCommand(), () => !IsBusy);
            NotesClicked = BaseCommand.FromTask(() => NotesClickedCommand(), () => !IsBusy);
            Retry = BaseCommand.FromTask(() => RetryCommand(), () => !IsBusy);
            NavigateToSelectablePage = BaseCommand.FromTask(s => NavigateToSelectablePageCommand(s));
            StartSwitch = BaseCommand.FromTask(() => StartSwitchCommand());
            CancelSwitch = BaseCommand.FromTask(() => CancelSwitchCommand());
            CompleteSwitch = BaseCommand.FromTask(() => CompleteSwitchCommand());
            // Created once here. UpdateMapPinsAsync refills it with ReplaceRange, so page bindings
            // keep the same collection instance.
            PinDisplayModels = new ObservableRangeCollection<CustomPinDisplayModel>();
            RequestUserLocationPermission = BaseCommand.FromTask(() => RequestUserLocationPermissionCommand());
            IsBusy = false;

            LocalStorageDocuments = new List<string>
            {
                "tc_001"
            };
        }

        #endregion

        #region Fields

        /// <summary>
        /// Placeholder for the current-entry timer. It is shown in the clock-in view, after a
        /// successful clock-out, and when the server reports that the user is not clocked in.
        /// </summary>
        private const string DefaultDayLoggedTime = "--:--";
        /// <summary>
        /// Codes matched against OperationResult.ValidationErrorList. The first turns a failed
        /// clock-in into the already-clocked-in message plus a reload. The second does the same for
        /// clock-out, and it also decides whether clock-out errors during a switch stop the switch.
        /// </summary>
        private const int TimeSheetsUserAlreadyClockedIn = -1701;
        private const int TimeSheetsUserNotClockedIn = -1713;

        private readonly IDateTimeHelper _dateTimeHelper;
        private readonly IDevice _device;
        private readonly INewLocationHelper _locationHelper;
        private readonly IMapper _mapper;
        private readonly IPersistedDataWrapper _persistedData;
        private readonly ITimeClockHelper _timeClockHelper;
        private readonly ITimeClockService _timeClockService;
        private readonly ITimeClockRepository _timeClockRepository;
        private readonly IToastHelper _toastHelper;

        /// <summary>
        /// Scratch list rebuilt on each UpdateMapPinsAsync call. It holds only the project and
        /// clock-in pins; the current-location pin is kept out of it.
        /// </summary>
        private readonly List<CustomPinDisplayModel> _customPinsToAdd = new List<CustomPinDisplayModel>();

        private bool _canSwitchEntry;
        private Position _currentLocation;
        /// <summary>
        /// Latest data from the repository. A null CurrentEntry selects the clock-in view. Clock-in
        /// and switch replace CurrentEntry with a freshly built entry before sending it.
        /// </summary>
        private TimeClockData _currentTimeClockData;
        /// <summary>
        /// True while an entry is known to be running. LoadDataAsync uses it, together with a
        /// cleared ShouldContinueTimeClockTimer, to restart the five-second timer on a cached load.
        /// </summary>
        private bool _didStartTimer;
        private bool _isMapVisible;
        private bool _isMissingRequiredData;
        private bool _hasRequiredData;
        private bool _isSwitchInProgress;
        private bool _isUserLocationVisible;
        private string _loggedTimeForCurrentEntry;
        private string _loggedTimeForTheDay;
        private string _loggedTimeForTheWeek;
        private MapSpan _moveMapTo;
        private string _notesText;
        private SelectableItemDisplayModel _selectedActivity;
        private SelectableItemDisplayModel _selectedEntryType;
        private SelectableItemDisplayModel _selectedProject;
        private CustomPinDisplayModel _selectedProjectPin;
        private CustomPinDisplayModel _clockInPin;
        private bool _showClockInView;
        private bool _showClockOutView;
        /// <summary>
        /// Snapshot taken by StartSwitchAsync. CanUserSwitchEntry compares new picks against the
        /// three items. CancelSwitchAsync puts _tempTimeClockEntry back as the current entry, and
        /// CompleteSwitchAsync clocks it out.
        /// </summary>
        private SelectableItemDisplayModel _tempActivity;
        private SelectableItemDisplayModel _tempEntryType;
        private SelectableItemDisplayModel _tempProject;
        private TimeClockEntry _tempTimeClockEntry;
        /// <summary>
        /// Display-model lists of entry types, activities, projects and employees, built by
        /// UpdateTimeClockSelectableData. The Set* selection methods read these lists and write the
        /// last selected items back, and the object is also sent to the picker and add/edit page
        /// models.
        /// </summary>
        private TimeClockSelectablesDataTransfer _timeClockDataTransfer;

        #endregion

        #region Properties

        /// <summary>
        /// Incoming values are discarded; data from other pages arrives through ReceiveData
        /// instead.
        /// </summary>
        public override object TransferredData
        {
            // ReSharper disable once ValueParameterNotUsed
            set
            {
            }
        }

        public ICommand CancelSwitch { get; }

        /// <summary>
        /// Becomes true during a switch once a pick differs from the snapshot, and is cleared when
        /// the switch is cancelled, completed or reset.
        /// </summary>
        public bool CanSwitchEntry
        {
            get => _canSwitchEntry;
            set
            {
                _canSwitchEntry = value;
                OnPropertyChanged(nameof(CanSwitchEntry));
            }
        }

        public ICommand ClockIn { get; }

        public ICommand ClockOut { get; }

        public ICommand CompleteSwitch { get; }

        /// <summary>
        /// Also raises ShowTimers, because that getter is computed from this flag.
        /// </summary>
        public bool HasRequiredData
        {
            get => _hasRequiredData;
            set
            {
                _hasRequiredData = value;

                OnPropertyChanged(nameof(HasRequiredData));
                OnPropertyChanged(nameof(ShowTimers));
            }
        }

        /// <summary>
        /// UpdateMapPinsAsync sets this false first and true only when there is at least one pin.
        /// The missing-data state hides the map.
        /// </summary>
        public bool IsMapVisible
        {
            get => _isMapVisible;
            set
            {
                _isMapVisible = value;
                OnPropertyChanged(nameof(IsMapVisible));
            }
        }

        /// <summary>
        /// Setting this also sets HasRequiredData to the opposite value. The two stay mirrored
        /// unless HasRequiredData is set afterwards, as ResetUIAsync does by setting both to false.
        /// </summary>
        public bool IsMissingRequiredData
        {
            get => _isMissingRequiredData;
            set
            {
                _isMissingRequiredData = value;
                HasRequiredData = !value;
                OnPropertyChanged(nameof(IsMissingRequiredData));
                OnPropertyChanged(nameof(ShowTimers));
            }
        }

        public bool IsNavigatingToProjects { get; set; }

        /// <summary>
        /// Cleared when a picker opens or when data is received. It is set only by
        /// UpdateProjectPinAsync, when the chosen project differs from the current one.
        /// </summary>
        public bool IsSelectedProjectChanged { get; set; }

        /// <summary>
        /// Raises ShowTimers so the timer strings are hidden while a switch is being picked.
        /// </summary>
        public bool IsSwitchInProgress
        {
            get => _isSwitchInProgress;
            set
            {
                _isSwitchInProgress = value;
                OnPropertyChanged(nameof(IsSwitchInProgress));
                OnPropertyChanged(nameof(ShowTimers));
            }
        }

        /// <summary>
        /// Follows whether a location was obtained. SetUIAsMissingRequiredData also forces it to
        /// true.
        /// </summary>
        public bool IsUserLocationVisible
        {
            get => _isUserLocationVisible;
            set
            {
                _isUserLocationVisible = value;
                OnPropertyChanged(nameof(IsUserLocationVisible));
            }
        }

        public string LoggedTimeForCurrentEntry
        {
            get => _loggedTimeForCurrentEntry;
            set
            {
                _loggedTimeForCurrentEntry = value;
                OnPropertyChanged(nameof(LoggedTimeForCurrentEntry));
            }
        }

        public string LoggedTimeForTheDay
        {
            get => _loggedTimeForTheDay;
            set
            {
                _loggedTimeForTheDay = value;
                OnPropertyChanged(nameof(LoggedTimeForTheDay));
            }
        }

        public string LoggedTimeForTheWeek
        {
            get => _loggedTimeForTheWeek;
            set
            {
                _loggedTimeForTheWeek = value;
                OnPropertyChanged(nameof(LoggedTimeForTheWeek));
            }
        }

        /// <summary>
        /// Assigned by UpdateMapPinsAsync with the region that fits every pin, including the
        /// current-location pin.
        /// </summary>
        public MapSpan MoveMapTo
        {
            get => _moveMapTo;
            set => SetProperty(ref _moveMapTo, value, nameof(MoveMapTo));
        }

        public ICommand NavigateToSelectablePage { get; }

        public ICommand NotesClicked { get; }

        /// <summary>
        /// Display text only. Blank notes show a translated placeholder, while the actual note
        /// value is read back from persisted data.
        /// </summary>
        public string NotesText
        {
            get => _notesText;
            set
            {
                _notesText = value;
                OnPropertyChanged(nameof(NotesText));
            }
        }

        public ObservableRangeCollection<CustomPinDisplayModel> PinDisplayModels { get; }

        public ICommand RequestUserLocationPermission { get; }

        /// <summary>
        /// Can hold a placeholder model carrying only a Description when an entry's item is missing
        /// from the available lists; its TypeId is then the default.
        /// </summary>
        public SelectableItemDisplayModel SelectedActivity
        {
            get => _selectedActivity;
            set
            {
                _selectedActivity = value;
                OnPropertyChanged(nameof(SelectedActivity));
            }
        }

        public SelectableItemDisplayModel SelectedEntryType
        {
            get => _selectedEntryType;
            set
            {
                _selectedEntryType = value;
                OnPropertyChanged(nameof(SelectedEntryType));
            }
        }

        /// <summary>
        /// Can be the -1 "No Project" model created in SetSelectedProject, whose id
        /// PopulateClockInEntry sends as ProjectId.
        /// </summary>
        public SelectableItemDisplayModel SelectedProject
        {
            get => _selectedProject;
            set
            {
                _selectedProject = value;
                OnPropertyChanged(nameof(SelectedProject));
            }
        }

        /// <summary>
        /// Setting this drives ShowClockOutView to the opposite value. In this class, the only
        /// place where both end up false is ResetUIAsync, which sets ShowClockOutView to false
        /// right after.
        /// </summary>
        public bool ShowClockInView
        {
            get => _showClockInView;
            set
            {
                _showClockInView = value;
                ShowClockOutView = !value;
                OnPropertyChanged(nameof(ShowClockInView));
            }
        }

        public bool ShowClockOutView
        {
            get => _showClockOutView;
            set
            {
                _showClockOutView = value;
                OnPropertyChanged(nameof(ShowClockOutView));
            }
        }

        /// <summary>
        /// With the two data flags mirrored, this reduces to HasRequiredData &amp;&amp;
        /// !IsSwitchInProgress. After ResetUIAsync both data flags are false, giving (true ||
        /// false) &amp;&amp; true, so the timers show until data is found missing.
        /// </summary>
        public bool ShowTimers
        {
            get => (!IsMissingRequiredData || HasRequiredData) && !IsSwitchInProgress;
        }

        public ICommand StartSwitch { get; }

        #endregion

        #region NavigationMethods

        /// <summary>
        /// Going Online starts a load only when no data is held yet and Load exists; Load is null
        /// while a location method is running. The status then tells listeners whether manual
        /// entries may be added.
        /// </summary>
        public override void HandleAppStatusChanged(object statusConstants)
        {
            base.HandleAppStatusChanged(statusConstants);

            if (statusConstants is string offlineConstants
                && offlineConstants == "Online"
                && Load?.CanExecute(null) == true
                && _currentTimeClockData.IsNull())
            {
                Load.Execute(null);
            }

            // Offline and LocalOnly always disable manual entry. Online enables it only when
            // loaded data has both activities and entry types. Other status values send nothing.
            switch (statusConstants)
            {
                case "Offline":
                case "LocalOnly":
                    SendAddButtonMessage(false);
                    break;
                case "Online":
                    var shouldSendOnlineData = _currentTimeClockData != null
                                               && IsRequiredDataPresent(_currentTimeClockData);

                    SendAddButtonMessage(shouldSendOnlineData);
                    break;
            }
        }

        public override void ReceiveData<T>(object dataToReceive)
        {
            // Cleared on every incoming message, so a later project pick can set it again through
            // UpdateProjectPinAsync.
            IsSelectedProjectChanged = false;

            // A selection from the picker page is applied in the same way as one from the add/edit
            // page; only the picker path can enable switch completion.
            if (typeof(T) == typeof(ITimeClockSelectableItemsPageViewModel)
                && dataToReceive is Tuple<TimeClockSelectableItemType, SelectableItemDisplayModel> tuple)
            {
                // The comparison runs only while CanSwitchEntry is false. Once a differing pick
                // enables completion, picking the original item again leaves it enabled.
                if (IsSwitchInProgress
                    && !CanSwitchEntry)
                {
                    CanSwitchEntry = CanUserSwitchEntry(tuple.Item1, tuple.Item2);
                }

                SetPickerDisplay(tuple.Item1, tuple.Item2);
            }
            else if (typeof(T) == typeof(IAddEditTimeEntryPageViewModel)
                     && dataToReceive is Tuple<TimeClockSelectableItemType, SelectableItemDisplayModel> tupleReal)
            {
                SetPickerDisplay(tupleReal.Item1, tupleReal.Item2);
                // Setting MinValue marks the cached data as stale so the next load takes the full
                // rebuild path.
                LastRefreshTime = DateTime.MinValue;
            }
            else if (typeof(T) == typeof(IClockOutNotesPageViewModel)
                     && dataToReceive is string notes)
            {
                // Only an exactly empty string gets the placeholder; whitespace-only notes are
                // displayed as given.
                NotesText = notes == string.Empty ? GetTranslation("Add Notes") : notes;
            }
            else if ((typeof(T) == typeof(ITimeEntryDetailsPageViewModel)
                      || typeof(T) == typeof(IAddEditTimeEntryPageViewModel))
                     && dataToReceive is bool shouldRefreshLastRefreshTime)
            {
                // A false value from the details or add/edit page leaves the refresh time alone.
                if (shouldRefreshLastRefreshTime)
                {
                    LastRefreshTime = DateTime.MinValue;
                }
            }
        }

        /// <summary>
        /// Forces the next load to refetch, then clears the helper and the UI fields.
        /// </summary>
        protected override Task ClearModelData()
        {
            LastRefreshTime = DateTime.MinValue;
            _timeClockHelper.ResetHelper();
            return ResetUIAsync();
        }

        #endregion

        #region Methods

        /// <summary>
        /// A null project is invalid. Coordinates go through Convert.ToInt32, so a value that
        /// rounds to -1, such as -1.4, is rejected as well as -1 itself.
        /// </summary>
        private static bool IsProjectPositionValid(ProjectBasicInfo project)
        {
            return project != null
                   && Convert.ToInt32(project.
                                     Longitude) != -1
                   && Convert.ToInt32(project.
                                     Latitude) != -1;
        }

        /// <summary>
        /// Acts only while the clock-in form is showing, which is the case during a switch. It
        /// restores the snapshotted entry and redisplays the running clock-out view.
        /// </summary>
        private async Task CancelSwitchAsync()
        {
            if (!ShowClockInView)
            {
                return;
            }

            IsSwitchInProgress = false;
            // Must come before DisplayClockOutViewAsync, which reads CurrentEntry to restore the
            // selections, the timer and the clock-in pin.
            _currentTimeClockData.CurrentEntry = _tempTimeClockEntry;
            CanSwitchEntry = false;

            _tempTimeClockEntry = null;
            _tempActivity =
                _tempEntryType =
                _tempProject = null;

            await DisplayClockOutViewAsync();
            await Task.CompletedTask;
        }

        /// <summary>
        /// Returns true when the picked item's TypeId differs from the snapshot of that item type.
        /// It returns false when no snapshot exists or the type is unknown. Example: snapshot
        /// activity 12 and pick 15 gives true; pick 12 again gives false.
        /// </summary>
        private bool CanUserSwitchEntry(TimeClockSelectableItemType itemType, SelectableItemDisplayModel selectedItem)
        {
            if (_tempActivity is null)
            {
                return false;
            }

            switch (itemType)
            {
                case TimeClockSelectableItemType.Activity:
                    return _tempActivity.TypeId != selectedItem.TypeId;
                case TimeClockSelectableItemType.Project:
                    return _tempProject.TypeId != selectedItem.TypeId;
                case TimeClockSelectableItemType.EntryType:
                    return _tempEntryType.TypeId != selectedItem.TypeId;
            }

            return false;
        }

        /// <summary>
        /// Refetches data with GetTimeClockData(true) to confirm that activities and entry types
        /// exist before clocking in. If they do not, it disables manual entry and shows the
        /// missing-data form instead of calling the server.
        /// </summary>
        private async Task ClockInAsync()
        {
            try
            {
                IsBusy = true;
                TimeClockData timeClockData = await _timeClockRepository.GetTimeClockData(true);
                if (!IsRequiredDataPresent(timeClockData))
                {
                    SendAddButtonMessage(false);
                    await SetUIAsMissingRequiredData();
                    return;
                }

                SendAddButtonMessage(true);
                var result = await ClockInInternalAsync();

                // A null result is turned into an empty error list, so DisplayErrorMessage can
                // call Contains and falls to the generic clock-in message.
                if (result is null)
                {
                    result = new OperationResult();
                    result.ValidationErrorList = new int[0];
                    await DisplayErrorMessage(result);
                }
                else if (result.ValidationErrorList.HasItems() || result.ValidationError)
                {
                    await DisplayErrorMessage(result);
                }
            }
            catch (Exception e)
            {
                // Failure clears both timer flags, so a running tick stops at its next callback,
                // before the base error handling runs.
                LogEvent("ClockInFailed", "UserId: " + UserData.UserId, e.Message);
                _didStartTimer = false;
                ShouldContinueTimeClockTimer = false;
                ErrorHappened(e);
            }
            finally
            {
                IsBusy = false;
                // The refresh is started without being awaited, so IsBusy is already false while
                // _currentTimeClockData is being replaced.
                _ = Task.Run(UpdateTimeClockData);
            }
        }

        /// <summary>
        /// Builds the entry from the current picks and location and sends it. On success it
        /// refetches data, starts the timer at 00:00, pins the clock-in position, notifies the
        /// entries view model and switches to the clock-out view. A result whose ValidationError is
        /// false takes this success path even if ValidationErrorList has items; ClockInAsync checks
        /// the list afterwards.
        /// </summary>
        private async Task<OperationResult> ClockInInternalAsync()
        {
            await PopulateClockInEntry();
            OperationResult result = await _timeClockRepository.ClockInAsync(_currentTimeClockData.CurrentEntry, IsAppOffline);

            if (result is null) return result;
            if (result.ValidationError) return result;

            ShouldContinueTimeClockTimer = true;

            LogEvent("ClockedInSuccessfully", "");
            // Uses the stored copy so the timer and pin rely on the saved StartTimeUtc and
            // ClockInPosition rather than the locally built entry.
            var existingEntry = await _timeClockRepository.GetTimeClockData(true);
            _currentTimeClockData = existingEntry;
            _didStartTimer = true;
            LoggedTimeForCurrentEntry = "00:00";
            StartTimerForCurrentEntry();
            await UpdateClockInPinAsync(existingEntry.CurrentEntry.ClockInPosition);
            NavigationHelper.SendDataToModel<INewTimeClockViewModel, ITimeClockEntriesViewModel>(true);
            // Seeds the persisted notes from the new entry and updates NotesText; the returned
            // value is not needed here.
            SetAndGetClockOutNotes();
            ShowClockInView = false;
            return result;
        }

        /// <summary>
        /// Reads CurrentEntry directly, so it needs a running entry. Success reloads through
        /// SetupUIAsync, which picks the view from fresh data. A null or error result is reported
        /// in the clock-out wording.
        /// </summary>
        private async Task ClockOutAsync()
        {
            try
            {
                IsBusy = true;
                var result = await ClockOutInternalAsync(_currentTimeClockData.CurrentEntry);
                if (result is null)
                {
                    result = new ClockOutOperationResult { ValidationErrorList = new int[0] };
                    await DisplayErrorMessage(result, false);
                }
                else if (result.ValidationError
                         || result.ValidationErrorList.Any())
                {
                    await DisplayErrorMessage(result, false);
                }
                else
                {
                    await SetupUIAsync();
                }
            }
            catch (Exception e)
            {
                LogEvent("ClockOutFailed", "");
                _didStartTimer = false;
                ShouldContinueTimeClockTimer = false;
                ErrorHappened(e);
            }
            finally
            {
                IsBusy = false;
                _ = Task.Run(UpdateTimeClockData);
            }
        }

        /// <summary>
        /// Puts the trimmed persisted note on the entry. When a location is obtained, it also sets
        /// the clock-out position and integer accuracy; otherwise the not-shared message appears
        /// and the existing clock-out fields are left unchanged.
        /// </summary>
        private async Task SetNotesAndLocationToTimeEntry(TimeClockEntry entry)
        {
            entry.Note = SetAndGetClockOutNotes();

            await UpdateUserLocationAsync(true);
            if (_currentLocation != null)
            {
                entry.ClockOutPosition = _currentLocation;
                entry.ClockOutGpsAccuracyRadius = Convert.ToInt32(_currentLocation.Accuracy);
            }
        }

        /// <summary>
        /// In a normal clock-out, ValidationError returns the result for the caller to report. In
        /// switch mode, errors stop the switch with null unless one of them is
        /// TimeSheetsUserNotClockedIn. Example: {-1701} returns null, while {-1713}, {-1701,-1713}
        /// and an empty list continue.
        /// </summary>
        private async Task<OperationResult> ClockOutInternalAsync(TimeClockEntry entry, bool isFromSwitch = false)
        {
            await SetNotesAndLocationToTimeEntry(entry);

            ClockOutOperationResult result = await _timeClockRepository.ClockOutAsync(entry, IsAppOffline);
            if (result is null) return null;

            if (!isFromSwitch && result.ValidationError) return result;
            if (isFromSwitch 
                && result.
                         ValidationErrorList.
                         Any() 
                && result.
                         ValidationErrorList.
                         All(i => i != TimeSheetsUserNotClockedIn))
            {
                return null;
            }

            // Past this point the entry counts as closed: the timer is stopped and the
            // current-entry slot shows the placeholder.
            ShouldContinueTimeClockTimer = false;
            _didStartTimer = false;
            LoggedTimeForCurrentEntry = DefaultDayLoggedTime;

            // When the server reports that this clock-out splits into several entries, a long
            // toast explains it before the entries view is refreshed.
            if (result.WillClockOutResultInMultipleEntries)
            {
                LogEvent("ClockoutResultedinMultipleEntries", "");

                await _toastHelper.DisplayLongAlert(
                    GetTranslation(
                        "MultipleDay_SameUser_ClockOut_ToastMessage"),
                    4);
            }

            LogEvent("ClockedOutSuccessfully", "");
            NavigationHelper.SendDataToModel<INewTimeClockViewModel, ITimeClockEntriesViewModel>(true);

            // SetAndGetClockOutNotes seeds this key only when it is absent. Removing it lets the
            // next entry start from its own note.
            _persistedData.RemoveValue("LastSavedNotes");

            return result;
        }

        /// <summary>
        /// Sends the snapshot entry, with its notes and clock-out location, and a new clock-in
        /// entry built from the current picks in one repository call. The switch flags are cleared
        /// once that call returns. Success mirrors the clock-in success steps using
        /// GetTimeClockData(false). A null or error result shows the generic error and reloads.
        /// </summary>
        private async Task CompleteSwitchAsync()
        {
            try
            {
                IsBusy = true;
                // Must run before PopulateClockInEntry replaces CurrentEntry. Until then
                // CurrentEntry is the snapshotted entry, so the notes fall back to the old entry's
                // note.
                await SetNotesAndLocationToTimeEntry(_tempTimeClockEntry);
                await PopulateClockInEntry();
                var switchResult = await _timeClockRepository.SwitchTimeEntryAsync(_tempTimeClockEntry, _currentTimeClockData.CurrentEntry, IsAppOffline);
                IsSwitchInProgress = false;
                CanSwitchEntry = false;
                if (switchResult != null && !switchResult.ValidationError)
                {
                    // Removing the saved notes before SetAndGetClockOutNotes runs below lets the
                    // new entry's own note seed the stored value.
                    _persistedData.RemoveValue("LastSavedNotes");
                    ShouldContinueTimeClockTimer = true;
                    LogEvent("ClockedInSuccessfully", "");
                    var existingEntry = await _timeClockRepository.GetTimeClockData(false);
                    _currentTimeClockData = existingEntry;
                    _didStartTimer = true;
                    LoggedTimeForCurrentEntry = "00:00";
                    StartTimerForCurrentEntry();
                    await UpdateClockInPinAsync(existingEntry.CurrentEntry.ClockInPosition);
                    SetAndGetClockOutNotes();
                    ShowClockInView = false;
                    await DisplayClockOutViewAsync();
                    LogEvent("SwitchTimeEntrySuccessful", "");
                    if (switchResult.WillCreateMultipleTimeEntries)
                    {
                        LogEvent("ClockoutResultedinMultipleEntries", "");

                        await _toastHelper.DisplayLongAlert(
                            GetTranslation(
                                "MultipleDay_SameUser_ClockOut_ToastMessage"),
                            4);
                    }
                }
                else
                {
                    await DisplayDefaultErrorMessage();
                    LogEvent("SwitchTimeEntryUnsuccessfull", "");
                    await SetupUIAsync();
                }

                // Sent after both outcomes so the entries list reflects whatever the server now
                // holds.
                NavigationHelper.SendDataToModel<INewTimeClockViewModel, ITimeClockEntriesViewModel>(true);
            }
            catch (Exception e)
            {
                // Exceptions show the generic error but skip SetupUIAsync, so the screen stays as
                // it was and the switch flags set earlier stay untouched.
                LogEvent("SwitchTimeEntryUnsuccessfull", $"{UserData.UserId} : {e.Message}");
                await DisplayDefaultErrorMessage();
            }
            finally
            {
                IsBusy = false;
            }

            await Task.CompletedTask;
        }

        /// <summary>
        /// Outside a switch it stops the timer; during a switch the running entry's timer is left
        /// ticking. Without activities and entry types it shows the missing-data form instead.
        /// </summary>
        private async Task DisplayClockInViewAsync()
        {
            LogEvent("LoadingClockInPage",UserData.UserId.ToString());

            if (!IsSwitchInProgress)
            {
                ShouldContinueTimeClockTimer = false;
            }

            if (!IsRequiredDataPresent(_currentTimeClockData))
            {
                SendAddButtonMessage(false);
                await SetUIAsMissingRequiredData();
                return;
            }

            // Clearing the clock-in pin here makes DisplayClockOutViewAsync rebuild it after a
            // cancelled switch.
            _clockInPin = null;
            
            // Must run first: it validates the activity and entry type ids against the available
            // lists and falls back to the first item. First() is safe only because required data
            // was confirmed just above.
            UpdateDefaultSelectedIds();

            SetSelectedProject(_timeClockHelper.PreviouslySelectedProjectId);
            SetSelectedActivity(_timeClockHelper.PreviouslySelectedActivityId);
            SetSelectedEntryType(_timeClockHelper.PreviouslySelectedEntryTypeId);

            IsMissingRequiredData = false;
            ShowClockInView = true;
            await UpdateTimerValuesAsync();
            SendAddButtonMessage(true);
            await Task.CompletedTask;
        }

        /// <summary>
        /// Needs a non-null CurrentEntry. Project and activity are passed with their names, so an
        /// item no longer offered still shows by name. An entry type that is not found keeps the
        /// previous selection, because no name is passed.
        /// </summary>
        private async Task DisplayClockOutViewAsync()
        {
            LogEvent("LoadingClockOutPage",UserData.UserId.ToString());

            TimeClockEntry currentEntry = _currentTimeClockData.CurrentEntry;

            SetSelectedProject(
                currentEntry.ProjectId.GetValueOrDefault(),
                currentEntry.ProjectName);

            SetSelectedActivity(
                currentEntry.CostCodeId.GetValueOrDefault(),
                currentEntry.CostCodeName);

            SetSelectedEntryType(
                currentEntry.ContractorTimeEntryTypeId.GetValueOrDefault());

            // The flags are set and ShowClockInView cleared before UpdateTimerValuesAsync, so it
            // computes the current-entry, day and week values from StartTimeUtc.
            ShouldContinueTimeClockTimer = true;
            _didStartTimer = true;
            SetAndGetClockOutNotes();
            ShowClockInView = false;
            await UpdateTimerValuesAsync();
            StartTimerForCurrentEntry();

            // The pin is rebuilt only when absent, for example after DisplayClockInViewAsync
            // cleared it when a switch started.
            if (_clockInPin.IsNull())
            {
                await UpdateClockInPinAsync(currentEntry.ClockInPosition);
            }

            SendAddButtonMessage(IsRequiredDataPresent(_currentTimeClockData));
            await Task.CompletedTask;
        }

        /// <summary>
        /// Shown for switch failures. It reuses the clock-in error text.
        /// </summary>
        private async Task DisplayDefaultErrorMessage()
        {
            ValidationErrorModel validationError = new ValidationErrorModel
            {
                Title = GetTranslation("Default_Error_Title"),
                Content = GetTranslation("ClockInError"),
            };

            await DisplayMessage(validationError.Title, validationError.Content);
        }

        /// <summary>
        /// Chooses the message from the context and the error codes. For the two special codes it
        /// also sets LastRefreshTime to MinValue and reloads with a one-second threshold, so the
        /// screen is rebuilt from fresh data. In the clock-out case the not-clocked-in code also
        /// stops the local timer.
        /// </summary>
        private async Task DisplayErrorMessage(OperationResult result, bool fromClockIn = true)
        {
            bool shouldSwitchContext = false;
            ValidationErrorModel validationError;

            if (fromClockIn)
            {
                if (result.ValidationErrorList.Contains(TimeSheetsUserAlreadyClockedIn))
                {
                    LogEvent("ClockInUnSuccessfullAsUserAlreadyClockedIn", UserData.UserId.ToString());
                    validationError = new ValidationErrorModel
                    {
                        Title = GetTranslation("Already_ClockedInError_Title"),
                        Content = GetTranslation("Already_ClockedInError_Body"),
                    };
                    shouldSwitchContext = true;
                }
                else
                {
                    LogEvent("ClockInUnSuccessfull", UserData.UserId.ToString());
                    validationError = new ValidationErrorModel
                    {
                        Title = GetTranslation("Default_Error_Title"),
                        Content = GetTranslation("ClockInError"),
                    };
                }
            }
            else
            {
                if (result.ValidationErrorList.Contains(TimeSheetsUserNotClockedIn))
                {
                    ShouldContinueTimeClockTimer = false;
                    _didStartTimer = false;
                    LoggedTimeForCurrentEntry = DefaultDayLoggedTime;
                    LogEvent("ClockOutUnSuccessfullfromEntryDetailasUserAlreadyClockedout", UserData.UserId.ToString());
                    validationError = new ValidationErrorModel
                    {
                        Title = GetTranslation("Already_ClockedOutError_Title"),
                        Content = GetTranslation("Already_ClockedOutError_Body"),
                    };
                    shouldSwitchContext = true;
                }
                else
                {
                    LogEvent("ClockOutUnSuccessfull", UserData.UserId.ToString());
                    validationError = new ValidationErrorModel
                    {
                        Title = GetTranslation("Default_Error_Title"),
                        Content = GetTranslation("ClockOutError"),
                    };
                }
            }

            await DisplayMessage(validationError.Title, validationError.Content);

            if (shouldSwitchContext)
            {
                LastRefreshTime = DateTime.MinValue;
                await LoadDataAsync(1);
            }
        }


        /// <summary>
        /// Requires at least one activity and one entry type; projects are optional. timeClockData
        /// is dereferenced without a null check, so callers must pass loaded data.
        /// </summary>
        private bool IsRequiredDataPresent(TimeClockData timeClockData)
        {
            var result = timeClockData.Activities != null
                         && timeClockData.Activities.Any()
                         && timeClockData.EntryTypes != null
                         && timeClockData.EntryTypes.Any();
            return result;
        }

        /// <summary>
        /// Tab loads use the client refresh interval; retry and error reloads pass 1 as the
        /// threshold instead.
        /// </summary>
        private async Task LoadTabDataAsync()
        {
            await LoadDataAsync(ClientConstants.NeedsToRefreshTimeInSeconds);
        }

        /// <summary>
        /// With cached data that does not need a refresh, it only updates location and pins,
        /// restarting the timer when an entry runs but its flag was cleared. Otherwise it resets
        /// the UI, reads location without a prompt, rebuilds from the repository and stamps
        /// LastRefreshTime with UtcNow.
        /// </summary>
        private async Task LoadDataAsync(int secondsBetweenLoads)
        {
            try
            {
                IsBusy = true;
                if (!_currentTimeClockData.IsNull()
                    && !NeedsToRefresh(TimeSpan.FromSeconds(secondsBetweenLoads)))
                {
                    if (_didStartTimer
                        && _currentTimeClockData?.CurrentEntry != null
                        && !ShouldContinueTimeClockTimer)
                    {
                        await UpdateTimerValuesAsync();
                        StartTimerForCurrentEntry();
                    }

                    await UpdateUserLocationAsync();
                    if (IsUserLocationVisible)
                    {
                        await UpdateMapPinsAsync();
                    }

                    // The early return still passes through finally, which clears IsBusy again.
                    IsBusy = false;
                    LoadCompleted = true;

                    return;
                }

                await ResetUIAsync();
                IsBusy = true;
                LoadCompleted = false;
                await UpdateUserLocationAsync(false);
                await SetupUIAsync();
                LastRefreshTime = DateTime.UtcNow;
                ShowErrorScreen = false;
                LoadCompleted = true;

                // SetupUIAsync does not set NotesText on the clock-in path, so a blank value gets
                // the generic placeholder here.
                if (NotesText.IsBlank())
                {
                    NotesText = GetTranslation("Add Notes");
                }
            }
            catch (Exception e)
            {
                // A load failure disables manual entry and stops the timer before the base error
                // handling runs.
                LogEvent("TimeClockLoadingPageFailed", UserData.UserId + "/n" + e.Message);
                SendAddButtonMessage(false);
                _didStartTimer = false;
                ShouldContinueTimeClockTimer = false;
                ErrorHappened(e);
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Order matters: first the data, then the selectable lists that the selection setters
        /// read, then the view chosen by whether CurrentEntry is null.
        /// </summary>
        private async Task SetupUIAsync()
        {
            _currentTimeClockData = await _timeClockRepository.GetTimeClockData();
            await UpdateTimeClockSelectableData();
            if (_currentTimeClockData.CurrentEntry.IsNull())
            {
                await DisplayClockInViewAsync();
            }
            else
            {
                await DisplayClockOutViewAsync();
            }
        }

        private async Task NavigateToNotesPageAsync()
        {
            LogEvent("NavigatingtoNotesPageFromClockOutPage",UserData.UserId.ToString());
            // The whole data object goes to the notes page. The edited text comes back through
            // ReceiveData as a string.
            await NavigationHelper.NavigateAsync<IClockOutNotesPageViewModel>(Navigation, _currentTimeClockData);
        }

        /// <summary>
        /// The command parameter is parsed by name into the enum, for example "Project" becomes
        /// TimeClockSelectableItemType.Project. A string matching no member makes Enum.Parse throw.
        /// The current selection travels along so the picker can mark it.
        /// </summary>
        private async Task NavigateToSelectablePageAsync(object obj)
        {
            TimeClockSelectableItemType pickerType
                = (TimeClockSelectableItemType) Enum.Parse(
                    typeof(TimeClockSelectableItemType),
                    obj.ToString());

            var dataTransfer = new TimeClockSelectableItemDataTransfer()
            {
                TimeClockSelectableItemType = pickerType
            };

            IsSelectedProjectChanged = false;

            switch (pickerType)
            {
                case TimeClockSelectableItemType.Activity:
                    LogEvent("NavigatingtoTimeClockActivitiesFromClockOutPage",UserData.UserId.ToString());
                    dataTransfer.SelectedItem = SelectedActivity;
                    break;
                case TimeClockSelectableItemType.EntryType:
                    LogEvent("NavigatingtoTimeClockEntryTypesFromClockOutPage",UserData.UserId.ToString());
                    dataTransfer.SelectedItem = SelectedEntryType;
                    break;
                case TimeClockSelectableItemType.Project:
                    IsNavigatingToProjects = true;
                    LogEvent("NavigatingtoTimeClockProjectsFromClockOutPage",UserData.UserId.ToString());
                    dataTransfer.SelectedItem = SelectedProject;
                    break;
            }

            await NavigationHelper.NavigateAsync<ITimeClockSelectableItemsPageViewModel>(Navigation, dataTransfer);
        }

        /// <summary>
        /// Replaces CurrentEntry with a new entry built from the user and the current picks. The
        /// three selected items must be non-null, because their TypeId and Description are read
        /// directly. Location is read with the not-shared prompt, and the clock-in position fields
        /// stay unset when it is unavailable.
        /// </summary>
        private async Task PopulateClockInEntry()
        {
            await UpdateUserLocationAsync(true);
            _currentTimeClockData.CurrentEntry = new TimeClockEntry();
            if (_currentLocation != null)
            {
                _currentTimeClockData.CurrentEntry.ClockInPosition = _currentLocation;
                _currentTimeClockData.CurrentEntry.ClockInGpsAccuracyRadius =
                    Convert.ToInt32(_currentLocation.Accuracy);
            }

            _currentTimeClockData.CurrentEntry.ContractorId = UserData.ContractorId;
            _currentTimeClockData.CurrentEntry.UserId = UserData.UserId;
            _currentTimeClockData.CurrentEntry.CostCodeId = SelectedActivity.TypeId;
            _currentTimeClockData.CurrentEntry.ContractorTimeEntryTypeId =
                SelectedEntryType.TypeId; 
            _currentTimeClockData.CurrentEntry.ContractorTimeEntryTypeId =
                SelectedEntryType.TypeId; 
            _currentTimeClockData.CurrentEntry.ProjectId = SelectedProject.TypeId;
            _currentTimeClockData.CurrentEntry.ProjectName = SelectedProject.Description;
            _currentTimeClockData.CurrentEntry.EnteredById = UserData.UserId;
            _currentTimeClockData.CurrentEntry.UserFirstName = UserInfo.FirstName;
            _currentTimeClockData.CurrentEntry.UserLastName = UserInfo.LastName;
            _currentTimeClockData.CurrentEntry.CostCodeName = SelectedActivity.Description;
            
            await Task.CompletedTask;
        }

        /// <summary>
        /// Removes the id from the persisted recent list under the key. An id that is not present
        /// leaves storage untouched.
        /// </summary>
        private void RemoveRecentSelectableItem(int selectedItemId, string key)
        {
            List<RecentSelectedItemDisplayModel> recentSelectedItems =
                _persistedData.GetObject(key, new List<RecentSelectedItemDisplayModel>());
            RecentSelectedItemDisplayModel existingRecentItem =
                recentSelectedItems.FirstOrDefault(item =>
                                                       item.SelectedItemId == selectedItemId);
            if (existingRecentItem.IsNull())
            {
                return;
            }

            recentSelectedItems.Remove(existingRecentItem);
            _persistedData.PersistObject(key, recentSelectedItems);
        }

        private async Task ResetUIAsync()
        {
            _timeClockHelper.ResetHelper();
            LoggedTimeForTheDay = "";
            LoggedTimeForCurrentEntry = "";
            LoggedTimeForTheWeek = "";
            _didStartTimer = false;
            IsUserLocationVisible = false;
            ShouldContinueTimeClockTimer = false;
            IsMissingRequiredData = false;
            HasRequiredData = false;
            ShowClockInView = false;
            ShowClockOutView = false;

            _tempProject = _tempEntryType = _tempActivity = null;
            _clockInPin = null;
            _tempTimeClockEntry = null;

            IsSwitchInProgress = false;
            CanSwitchEntry = false;
            await Task.CompletedTask;
        }

        private async Task RetryLoadingDataAsync()
        {
            HideBanner();
            await LoadDataAsync(1);
        }

        /// <summary>
        /// Keeps up to five ids per key, newest first. An existing id gets a new timestamp; a new
        /// id is appended. The list is then sorted by date and, at six entries, the oldest is
        /// dropped. Example: five stored ids plus 42 gives six with 42 first, then the last is
        /// removed. The -1 "No Project" id is not recorded.
        /// </summary>
        private void SaveRecentSelectedItem(int selectedItemId, string key)
        {
            if (selectedItemId == -1)
            {
                return;
            }

            List<RecentSelectedItemDisplayModel> recentSelectedItems =
                _persistedData.GetObject(key, new List<RecentSelectedItemDisplayModel>());
            RecentSelectedItemDisplayModel existingRecentItem =
                recentSelectedItems.FirstOrDefault(item =>
                                                       item.SelectedItemId == selectedItemId);
            if (existingRecentItem != null)
            {
                existingRecentItem.SelectedDate = DateTime.Now;
            }
            else
            {
                recentSelectedItems.Add(new RecentSelectedItemDisplayModel
                {
                    SelectedItemId = selectedItemId,
                    SelectedDate = DateTime.Now
                });
            }

            recentSelectedItems = recentSelectedItems.OrderByDescending(item => item.SelectedDate).ToList();
            if (recentSelectedItems.Count > 5)
            {
                recentSelectedItems.RemoveAt(recentSelectedItems.Count - 1);
            }

            _persistedData.PersistObject(key, recentSelectedItems);
        }

        /// <summary>
        /// Broadcasts whether manual entries may be added, with this view model as the sender, to
        /// MessagingCenter subscribers.
        /// </summary>
        private void SendAddButtonMessage(bool isAddingManualEntryAllowed)
        {
            MessagingCenter.Instance.Send(
                this,
                "AddingManualEntryAllowed",
                isAddingManualEntryAllowed);
        }

        /// <summary>
        /// Seeds LastSavedNotes from the running entry's note the first time, then reads it back
        /// trimmed, turning null into an empty string. Blank notes display a placeholder, but the
        /// returned value stays empty, so callers store the real note rather than the placeholder.
        /// </summary>
        private string SetAndGetClockOutNotes()
        {
            if (!_persistedData.Contains("LastSavedNotes"))
            {
                _persistedData.PersistValue("LastSavedNotes", _currentTimeClockData.CurrentEntry.Note);
            }

            var notes = _persistedData
                       .GetValueOrDefault(
                            "LastSavedNotes",
                            _currentTimeClockData.CurrentEntry.Note)
                       ?.Trim() ?? string.Empty;

            NotesText = notes.IsBlank()
                            ? GetTranslation("AddTeamMemberNotes")
                            : notes;
            return notes;
        }

        /// <summary>
        /// Fetches the active users. It maps them to display models for the pickers and replaces
        /// the helper's timezone list after clearing it, so repeated loads do not duplicate users.
        /// </summary>
        private async Task SetAvailableEmployeesAsync()
        {

            var timeClockUsers = await _timeClockRepository.GetActiveTimeClockUsers();
            _timeClockDataTransfer.AvailableEmployees = timeClockUsers
                                                        .Select(i =>
                                                                    i.
                                                                     ConvertToDisplayModel(
                                                                         _mapper))
                                                        .ToList();
            _timeClockHelper.AvailableEmployeesWithTimeZone.Clear();
            _timeClockHelper.AvailableEmployeesWithTimeZone.AddRange(timeClockUsers);
        }

        /// <summary>
        /// Picker results carry no name. A project missing from the list therefore falls back to
        /// "No Project", while a missing activity or entry type keeps the previous selection.
        /// </summary>
        private void SetPickerDisplay(
            TimeClockSelectableItemType itemType,
            SelectableItemDisplayModel selectedItem)
        {
            switch (itemType)
            {
                case TimeClockSelectableItemType.Project:
                    SetSelectedProject(selectedItem.TypeId);
                    break;
                case TimeClockSelectableItemType.Activity:
                    SetSelectedActivity(selectedItem.TypeId);
                    break;
                case TimeClockSelectableItemType.EntryType:
                    SetSelectedEntryType(selectedItem.TypeId);
                    break;
            }
        }

        /// <summary>
        /// A found activity is selected, stored as the last selection, persisted and moved to the
        /// front of the recents. A missing id is dropped from the recents; with a name it shows a
        /// name-only placeholder, and without one the previous selection stays.
        /// </summary>
        private void SetSelectedActivity(int activityId, string activityName = "")
        {
            var selectedCostCode = _timeClockDataTransfer.AvailableActivities
                                                         .FirstOrDefault(i =>
                                                                             i.TypeId ==
                                                                             activityId);
            if (selectedCostCode is not null)
            {
                SelectedActivity = selectedCostCode;
                _timeClockDataTransfer.LastSelectedActivity = SelectedActivity;
                _persistedData.PersistValue("LastSelectedActivityId", activityId);
                SaveRecentSelectedItem(selectedCostCode.TypeId, "RecentSelectedActivities");
            }
            else 
            {
                RemoveRecentSelectableItem(activityId, "RecentSelectedActivities");
                if (activityName != string.Empty)
                {
                    SelectedActivity = new SelectableItemDisplayModel
                    {
                        Description = activityName
                    };
                }
            }
        }

        /// <summary>
        /// Follows the same found and not-found rules as SetSelectedActivity, for entry types.
        /// </summary>
        private void SetSelectedEntryType(int entryTypeId, string entryTypeName = "")
        {
            var selectedEntryType = _timeClockDataTransfer.AvailableEntryTypes
                                                          .FirstOrDefault(i =>
                                                                              i.TypeId ==
                                                                              entryTypeId);

            if (selectedEntryType is not null)
            {
                SelectedEntryType = selectedEntryType;
                _timeClockDataTransfer.LastSelectedEntryType = SelectedEntryType;
                _persistedData.PersistValue("LastSelectedEntryTypeId", entryTypeId);
                SaveRecentSelectedItem(selectedEntryType.TypeId, "RecentSelectedEntryTypes");
            }
            else
            {
                RemoveRecentSelectableItem(entryTypeId, "RecentSelectedEntryTypes");
                if (entryTypeName != string.Empty)
                {
                    SelectedEntryType = new SelectableItemDisplayModel
                    {
                        Description = entryTypeName
                    };
                }
            }
        }

        /// <summary>
        /// The method is for settting the project
        /// </summary>
        /// <param name="projectId">the project id</param>
        /// <param name="projectName">The project name should be passed only if the user's expired subscription
        /// won't allow navigate back to the projects page.
        /// If we navigate back to the projects page and the user subscription is valid to view projects,
        /// the model having the project name will take time and the UI will be updated to display the project name
        /// before the model is populated. Hence the next refresh will always populate the project.
        /// Hence we need to send a temp display model with the name if the user's subscription is invalid.</param>
        private void SetSelectedProject(int projectId, string projectName = "")
        {
            // AvailableProjects is null when the loaded data had no project list, so every id then
            // takes the not-found branch.
            SelectableItemDisplayModel selectedProject = _timeClockDataTransfer.AvailableProjects
                                                                                ?.FirstOrDefault(i =>
                                                                                                    i.
                                                                                                     TypeId ==
                                                                                                    projectId);


            // UpdateProjectPinAsync compares against SelectedProject before it reaches any await,
            // so it runs before the assignment below to see the previous selection. Its task is
            // not awaited.
            UpdateProjectPinAsync(selectedProject).ConfigureAwait(false);
            if (selectedProject is not null)
            {
                SelectedProject = selectedProject;
                _timeClockDataTransfer.LastSelectedProject = SelectedProject;

                // Note: This seems redundant because we'll always be getting the Project from the API... but not in offline mode
                _persistedData.PersistValue("LastSelectedProjectId", projectId);
                SaveRecentSelectedItem(selectedProject.TypeId, "RecentSelectedProjects");
            }
            else
            {
                RemoveRecentSelectableItem(projectId, "RecentSelectedProjects");
                if (projectName != string.Empty)
                {
                    SelectedProject = new SelectableItemDisplayModel
                    {
                        Description = projectName
                    };
                }
                else
                {
                    // With neither a match nor a name, the -1 "No Project" item is persisted.
                    // UpdateDefaultSelectedIds therefore reads -1 on the next clock-in view.
                    SelectedProject = new SelectableItemDisplayModel { TypeId = -1, Description = "No Project" };
                    _persistedData.PersistValue("LastSelectedProjectId", -1);
                    _timeClockDataTransfer.LastSelectedProject = SelectedProject;
                }
            }
        }

        /// <summary>
        /// Shows the clock-in form in its missing-data state with the map hidden, while still
        /// flagging the user location as visible.
        /// </summary>
        private async Task SetUIAsMissingRequiredData()
        {
            IsMissingRequiredData = true;
            IsMapVisible = false;
            IsUserLocationVisible = true;
            ShowClockInView = true;
            await Task.CompletedTask;
        }

        /// <summary>
        /// Ignored unless the clock-out view is showing. It snapshots the picks and the running
        /// entry, then shows the clock-in form with the switch flag set. The flag keeps the timer
        /// running and hides the timer strings through ShowTimers.
        /// </summary>
        private async Task StartSwitchAsync()
        {
            if (ShowClockInView)
            {
                return;
            }

            IsSwitchInProgress = true;
            _tempActivity = SelectedActivity;
            _tempEntryType = SelectedEntryType;
            _tempProject = SelectedProject;
            _tempTimeClockEntry = _currentTimeClockData.CurrentEntry;

            await DisplayClockInViewAsync();
            await Task.CompletedTask;
        }

        /// <summary>
        /// Device.StartTimer repeats while the callback returns true, so each tick refreshes the
        /// time strings until ShouldContinueTimeClockTimer is cleared and then stops. Each call
        /// starts a separate timer that follows the same flag.
        /// </summary>
        private void StartTimerForCurrentEntry()
        {
            Device.StartTimer(TimeSpan.FromSeconds(5),
                              () =>
                              {
                                  if (ShouldContinueTimeClockTimer)
                                  {
                                      _ = UpdateTimerValuesAsync().ConfigureAwait(false);
                                  }

                                  return ShouldContinueTimeClockTimer;
                              });
        }

        /// <summary>
        /// The pin is cleared first, so an invalid position leaves no clock-in pin in the next
        /// redraw. The map is redrawn here only when a new pin is made.
        /// </summary>
        private async Task UpdateClockInPinAsync(Position clockInPosition)
        {
            _clockInPin = null;
            if (_locationHelper.IsPositionValid(clockInPosition))
            {
                _clockInPin = _locationHelper.GetCustomPin(
                    _currentTimeClockData.CurrentEntry?.TimeEntryId,
                    GetTranslation("ClockIn"),
                    clockInPosition,
                    "MapClockIn.png");
                await UpdateMapPinsAsync();
            }
        }

        /// <summary>
        /// Load is null during the permission query, so HandleAppStatusChanged cannot start a load
        /// meanwhile. Granted refreshes location and pins, Denied on iOS opens the phone settings,
        /// and other statuses show the not-shared message.
        /// </summary>
        private async Task ForceUserToAllowLocationServicesAsync()
        {
            Load = null;
            PermissionStatus permissions = await _locationHelper.CheckLocationPermissionsAsync();

            switch (permissions)
            {
                case PermissionStatus.Granted:
                    await UpdateUserLocationAsync(true);
                    await UpdateMapPinsAsync();
                    break;
                case PermissionStatus.Denied
                    when ClientConstants.BuildConfiguration.Platform
                         == BuildPlatforms.iOS:
                    _device.NavigateToPhoneAppSettings();
                    break;
                default:
                    await DisplayMessage(
                        GetTranslation("Your_Location_NotShared"),
                        GetTranslation("ClockInLocationDataNotAvailable"));
                    break;
            }

            Load = BaseCommand.FromTask(() => LoadCommand());
        }

        /// <summary>
        /// Resets _currentLocation, so a denied permission or a failed read leaves it null.
        /// IsUserLocationVisible follows the result, and the message appears only when the caller
        /// asked for it and no location was obtained.
        /// </summary>
        private async Task UpdateUserLocationAsync(bool showLocationNotSharedMessage = false)
        {
            Load = null;
            _currentLocation = null;
            PermissionStatus permissionStatus = await _locationHelper.CheckLocationPermissionsAsync();
            if (permissionStatus == PermissionStatus.Granted)
            {
                _currentLocation = await _locationHelper.GetCurrentUserLocation();
            }

            IsUserLocationVisible = _currentLocation != null;

            if (_currentLocation is null
                & showLocationNotSharedMessage)
            {
                await DisplayMessage(
                    GetTranslation("Your_Location_NotShared"),
                    GetTranslation("ClockInLocationDataNotAvailable"));
            }

            Load = BaseCommand.FromTask(() => LoadCommand());
        }

        /// <summary>
        /// Reads the last persisted ids, with -99999999 as the fallback when none is stored.
        /// Activity and entry type ids missing from the lists become the first item: with
        /// activities ordered by description as [3, 8] and a stored 5, the default becomes 3.
        /// Project ids are not checked here; SetSelectedProject handles a missing one.
        /// </summary>
        private void UpdateDefaultSelectedIds()
        {
            _timeClockHelper.PreviouslySelectedProjectId = _persistedData
                .GetValueOrDefault(
                    "LastSelectedProjectId",
                    -99999999);

            _timeClockHelper.PreviouslySelectedActivityId = _persistedData
                .GetValueOrDefault(
                    "LastSelectedActivityId",
                    -99999999);

            if (_timeClockDataTransfer.AvailableActivities.All(i =>
                                                                   i.TypeId !=
                                                                   _timeClockHelper
                                                                      .PreviouslySelectedActivityId))
            {
                _timeClockHelper.PreviouslySelectedActivityId = _timeClockDataTransfer
                                                                .AvailableActivities.First()
                                                                .TypeId;
            }

            _timeClockHelper.PreviouslySelectedEntryTypeId = _persistedData
                .GetValueOrDefault(
                    "LastSelectedEntryTypeId",
                    -99999999);

            if (_timeClockDataTransfer.AvailableEntryTypes.All(i =>
                                                                   i.TypeId !=
                                                                   _timeClockHelper
                                                                      .PreviouslySelectedEntryTypeId))
            {
                _timeClockHelper.PreviouslySelectedEntryTypeId = _timeClockDataTransfer
                                                                 .AvailableEntryTypes.First()
                                                                 .TypeId;
            }
        }

        /// <summary>
        /// Combines the project and clock-in pins with a current-location pin that is used only to
        /// size the visible region. The bound collection receives just the project and clock-in
        /// pins. For example, with only a location the map shows around it with an empty pin list.
        /// PinsReady is sent in every case.
        /// </summary>
        private async Task UpdateMapPinsAsync()
        {
            _customPinsToAdd.Clear();

            if (_selectedProjectPin != null)
            {
                _customPinsToAdd.Add(_selectedProjectPin);
            }

            if (_clockInPin != null)
            {
                _customPinsToAdd.Add(_clockInPin);
            }

            IsMapVisible = false;
            var pins = new List<CustomPinDisplayModel>();
            pins.AddRange(_customPinsToAdd);

            if (_currentLocation is not null)
            {
                var currentLocation = new Position
                {
                    Latitude = _currentLocation.Latitude,
                    Longitude = _currentLocation.Longitude
                };

                if (_locationHelper.IsPositionValid(currentLocation))
                {
                    CustomPinDisplayModel currentLocationCustomPin = _locationHelper.GetCustomPin(
                        -1,
                        "CurrentLocation",
                        currentLocation,
                        "");
                    pins.Add(currentLocationCustomPin);
                }
            }

            if (pins.Any())
            {
                IsMapVisible = true;
                MoveMapTo = _locationHelper.GetVisibleRegion(pins);
                PinDisplayModels.ReplaceRange(_customPinsToAdd);
            }

            MessagingCenter.Instance.Send<INewTimeClockViewModel>(
                this,
                "PinsReady");
            await Task.CompletedTask;
        }

        /// <summary>
        /// A null project clears the pin, and the already selected project keeps its pin; both
        /// cases just redraw. A different project sets IsSelectedProjectChanged, is looked up by id
        /// in Projects, and gets a pin labelled with a new GUID when its coordinates are valid.
        /// </summary>
        private async Task UpdateProjectPinAsync(SelectableItemDisplayModel selectedProject)
        {
            if (selectedProject is null
                || selectedProject.TypeId == SelectedProject?.TypeId)
            {
                _selectedProjectPin = selectedProject is not null
                                          ? _selectedProjectPin
                                          : null;

                await UpdateMapPinsAsync();
                return;
            }

            IsSelectedProjectChanged = true;
            var projectLocation = new Position();
            ProjectBasicInfo tempProjectBasicInfo = _currentTimeClockData.Projects
                                                                         .FirstOrDefault(proj =>
                                                                                             proj.
                                                                                              ProjectId ==
                                                                                             selectedProject
                                                                                                .
                                                                                                 TypeId);

            if (IsProjectPositionValid(tempProjectBasicInfo))
            {
                projectLocation.Latitude = tempProjectBasicInfo.Latitude;
                projectLocation.Longitude = tempProjectBasicInfo.Longitude;

                _selectedProjectPin = _locationHelper.GetCustomPin(
                    tempProjectBasicInfo.ProjectId,
                    Guid.NewGuid().ToString(),
                    projectLocation,
                    "MapProject.png");
            }
            else
            {
                _selectedProjectPin = null;
            }

            await UpdateMapPinsAsync();
        }

        /// <summary>
        /// Rebuilds the transfer object from scratch: activities sorted by description, entry types
        /// in source order. Projects, employees and the messages to the add/edit, picker and
        /// entries view models are produced only when the data includes a project list; otherwise
        /// AvailableProjects stays null.
        /// </summary>
        private async Task UpdateTimeClockSelectableData()
        {
            _timeClockDataTransfer = new TimeClockSelectablesDataTransfer
            {
                AvailableEntryTypes = _currentTimeClockData
                    ?.EntryTypes?.Select(i => 
                                             i.ConvertToDisplayModel())
                    .ToList(),
                AvailableActivities = _currentTimeClockData
                    ?.Activities?.OrderBy(i => i.
                                               Description)
                    .Select(i => 
                                i.ConvertToDisplayModel())
                    .ToList()
            };

            if (_currentTimeClockData?.Projects != null)
            {
                _timeClockDataTransfer.AvailableProjects?.Clear();

                _timeClockDataTransfer.AvailableProjects = new List<SelectableItemDisplayModel>();
                _timeClockDataTransfer.AvailableProjects.AddRange(
                    _currentTimeClockData?.Projects?.Select(p =>
                                                                p.ConvertToDisplayModel(false)));

                await SetAvailableEmployeesAsync();
                NavigationHelper.SendDataToModel<INewTimeClockViewModel,IAddEditTimeEntryPageViewModel>(_timeClockDataTransfer);
                NavigationHelper.SendDataToModel<INewTimeClockViewModel,ITimeClockSelectableItemsPageViewModel>(_timeClockDataTransfer);
                NavigationHelper.SendDataToModel<INewTimeClockViewModel,ITimeClockEntriesViewModel>(_timeClockDataTransfer
                                                           .AvailableEmployees);
            }
        }

        /// <summary>
        /// In the clock-out view, the day and week totals are formatted with the running entry's
        /// StartTimeUtc and GMT offset; a missing start time is passed as default(DateTime). In the
        /// clock-in view, only the stored totals are shown and the current-entry slot gets the
        /// placeholder.
        /// </summary>
        private async Task UpdateTimerValuesAsync()
        {
            if (!ShowClockInView)
            {
                LoggedTimeForCurrentEntry =
                    _dateTimeHelper.GetLoggedTimeClockFormattedHoursHoursAndMinutes(
                        _currentTimeClockData.CurrentEntry.StartTimeUtc.GetValueOrDefault());
                LoggedTimeForTheDay = _dateTimeHelper.GetTimeClockFormattedHoursAndMinutes(
                    _currentTimeClockData.LoggedTimeForTheDay,
                    _currentTimeClockData.CurrentEntry.StartTimeUtc.GetValueOrDefault(),
                    _currentTimeClockData.ActualGMTOffSetMilliSeconds);
                LoggedTimeForTheWeek =
                    _dateTimeHelper.GetTimeClockFormattedHoursAndMinutes(
                        _currentTimeClockData.LoggedTimeForTheWeek,
                        _currentTimeClockData.CurrentEntry.StartTimeUtc.GetValueOrDefault(),
                        _currentTimeClockData.ActualGMTOffSetMilliSeconds);
                return;
            }

            LoggedTimeForTheWeek =
                _dateTimeHelper.GetTimeClockFormattedHoursAndMinutes(
                    _currentTimeClockData.LoggedTimeForTheWeek);
            LoggedTimeForTheDay = _dateTimeHelper.GetTimeClockFormattedHoursAndMinutes(
                _currentTimeClockData.LoggedTimeForTheDay);
            LoggedTimeForCurrentEntry = DefaultDayLoggedTime;
            await Task.CompletedTask;
        }

        /// <summary>
        /// Background refresh started after clock-in and clock-out. It is skipped offline, so the
        /// cached data stays in place.
        /// </summary>
        private async Task UpdateTimeClockData()
        {
            if (!IsAppOffline)
            {
                _currentTimeClockData = await _timeClockRepository.GetTimeClockData();
            }
        }

        #endregion

        #region ExplicitCommandMethods

        /// <summary>
        /// Lets callers using INavigatingViewModel read and set the same busy flag that disables
        /// the ClockIn, ClockOut, NotesClicked and Retry commands.
        /// </summary>
        bool INavigatingViewModel.IsBusy
        {
            get => IsBusy;
            set => IsBusy = value;
        }
        /// <summary>
        /// Thin async wrappers used as BaseCommand.FromTask delegates. The location methods rebuild
        /// Load from LoadCommand each time they restore it.
        /// </summary>
        async Task LoadCommand()
        {
            await LoadTabDataAsync();
        }
        async Task ClockInCommand()
        {
            await ClockInAsync();
        }
        async Task ClockOutCommand()
        {
            await ClockOutAsync();
        }
        async Task NotesClickedCommand()
        {
            await NavigateToNotesPageAsync();
        }
        async Task RetryCommand()
        {
            await RetryLoadingDataAsync();
        }
        async Task NavigateToSelectablePageCommand(object s)
        {
            await NavigateToSelectablePageAsync(s);
        }
        async Task StartSwitchCommand()
        {
            await StartSwitchAsync();
        }
        async Task CancelSwitchCommand()
        {
            await CancelSwitchAsync();
        }
        async Task CompleteSwitchCommand()
        {
            await CompleteSwitchAsync();
        }
        async Task RequestUserLocationPermissionCommand()
        {
            await ForceUserToAllowLocationServicesAsync();
        }
        #endregion
    }
}
