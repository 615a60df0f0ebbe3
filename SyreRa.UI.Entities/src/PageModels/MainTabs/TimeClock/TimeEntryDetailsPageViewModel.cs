/*
 * Shows one time clock entry: its times, total hours, project, note, change history, a map of the
 * project and clock positions, and warnings when a location is missing or outside the job-site
 * radius. The entry arrives through TransferredData or ReceiveData. The Load command runs
 * LoadDataAsync, which resets every display field, can refetch the entry, and then derives the
 * displays, banners, history and map pins in that order. Clock-out goes through the time clock
 * repository, sends true to the entries and new time clock view models, and reloads the page. The
 * view learns of results through property change notifications and MessagingCenter messages for
 * pins, history and the toolbar.
 */
using Acr.UserDialogs;
using AutoMapper;
using SyreRa.Components.DisplayModels;
using SyreRa.Core.Entities.Constants;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Interfaces.Data;
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.Core.Entities.Interfaces.Services;
using SyreRa.Core.Entities.Interfaces.Repositories.TimeClock;
using SyreRa.Core.Entities.Requests.TimeClock;
using SyreRa.Core.Entities.Responses;
using SyreRa.Core.Entities.Responses.Authentication;
using SyreRa.Core.Entities.Responses.TimeClock;
using SyreRa.UI.Entities.Commands;
using SyreRa.UI.Entities.DisplayModels.Defaults;
using SyreRa.UI.Entities.DisplayModels.TimeClock;
using SyreRa.UI.Entities.Interfaces;
using SyreRa.UI.Entities.Interfaces.Common;
using SyreRa.UI.Entities.Interfaces.DisplayConversion;
using SyreRa.UI.Entities.Interfaces.Location;
using SyreRa.UI.Entities.Interfaces.MainTabs.TimeClock;
using SyreRa.UI.Entities.Interfaces.Navigation;
using SyreRa.UI.Entities.PageModels.Base;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Position = SyreRa.Core.Entities.Responses.Position;
using SyreRa.Core.Entities.Constants.Repository;

namespace SyreRa.UI.Entities.PageModels.MainTabs.TimeClock
{
    public class TimeEntryDetailsPageViewModel : NavigatingViewModel, ITimeEntryDetailsPageViewModel
    {
        /// <summary>
        /// Validation code that a clock-out result can carry. DisplayErrorMessage treats it as the
        /// entry already being clocked out, so it refreshes the page as well as showing the
        /// message.
        /// </summary>
        private const int TimeSheetsUserNotClockedIn = -1713;
        private readonly IDateTimeHelper _dateTimeHelper;
        private readonly INewLocationHelper _locationHelper;
        private readonly IPersistedDataWrapper _persistedData;
        private readonly ITimeClockService _timeClockService;
        private readonly ITimeClockRepository _timeClockRepository;
        private readonly IToastHelper _toastHelper;

        private bool _canManageTimeClock;
        private bool _canEditTimeEntry;
        private string _clockInDisplay;
        private string _clockInIndicatorImageSource;
        private string _clockOutDisplay;
        private string _clockOutIndicatorImage;
        /// <summary>
        /// Entry being shown. TransferredData or ReceiveData sets it, and reloads replace it.
        /// Derived properties such as EmployeeName, Note and ProjectName read it directly, so it
        /// must be set before the page binds.
        /// </summary>
        private TimeClockEntry _currentEntry;
        private string _entryDateDisplay;
        private bool _isClockOutButtonVisible;
        private string _noLocationTimeEntryBannerText;
        private string _offSiteTimeEntryBannerText;
        private bool _showClockInAlertImage;
        private bool _showClockOutAlertImage;
        private bool _showMap;
        private bool _showNoLocationTimeEntryBanner;
        private bool _showOffSiteTimeEntryBanner;
        private string _totalHoursDisplay;
        /// <summary>
        /// Set by ReceiveData when the edit page sends a bool. LoadDataAsync refetches the entry by
        /// id and then clears the flag, so each report causes one refetch.
        /// </summary>
        private bool _shouldLoadEntryFromServer;
        private bool _isTimeEntrySynced;

        public TimeEntryDetailsPageViewModel(INewLocationHelper locationHelper
            , ITimeClockService service
            , IDateTimeHelper dateTimeHelper
            , IPersistedDataWrapper persistedData
            , IToastHelper toastHelper
            , IAnalyticsService analyticsService
            , IMessageDialogService dialogService
            , IUserDataHelper userDataHelper
            , INavigationHelper navigationHelper
            , ITimeClockRepository timeClockRepository)
            : base(analyticsService, dialogService, userDataHelper, navigationHelper)
        {
            _locationHelper = locationHelper;
            _timeClockService = service;
            _dateTimeHelper = dateTimeHelper;
            _persistedData = persistedData;
            _toastHelper = toastHelper;
            _timeClockRepository = timeClockRepository;
            // Nothing loads in the constructor; executing Load is what runs LoadDataAsync.
            Load = BaseCommand.FromTask(async () => await LoadDataAsync());
            Pins = new MvvmHelpers.ObservableRangeCollection<CustomPinDisplayModel>();
            ChangeHistoryList = new MvvmHelpers.ObservableRangeCollection<TimeEntryHistoryDisplayModel>();
            ClockOut = BaseCommand.FromTask(async () => await ClockOutAsync());
            NavigateToEditEntry = BaseCommand.FromTask(async () => await NavigateToEditEntryAsync());
            // Repository document ids for the entry details and the change history, the two
            // sources this page reads.
            LocalStorageDocuments = new List<string>() { TimeClockRepositoryConstants.TimeEntryDetailsDocumentId, TimeClockRepositoryConstants.TimeEntryHistoryDocumentId };
        }

        /// <summary>
        /// The first field in the received Tuple is the TimeClockEntry object that we want to load.
        /// The second field determines if a user can manage the time clock that the entry is on, and therefore edit other people's time.
        /// The third item in the tuple indicates whether the time entry is synced.
        /// </summary>
        public override object TransferredData
        {
            set
            {
                // The explicit cast throws InvalidCastException for anything other than this
                // three-item tuple. NavigateToEditEntryAsync sends the same shape to the edit
                // page.
                Tuple<TimeClockEntry, bool, bool> receivedData = (Tuple<TimeClockEntry, bool, bool>)value;
                _currentEntry = receivedData.Item1;
                CanManageTimeClock = receivedData.Item2;
                IsTimeEntrySynced = receivedData.Item3;
            }
        }

        public string ActivityName => _currentEntry.CostCodeName;

        public bool CanEditTimeEntry
        {
            get => _canEditTimeEntry;
            set
            {
                _canEditTimeEntry = value;
                OnPropertyChanged(nameof(CanEditTimeEntry));
            }
        }

        public bool CanManageTimeClock
        {
            get => _canManageTimeClock;
            set
            {
                _canManageTimeClock = value;
                OnPropertyChanged(nameof(CanManageTimeClock));
            }
        }

        public MvvmHelpers.ObservableRangeCollection<TimeEntryHistoryDisplayModel> ChangeHistoryList { get; set; }

        public string ClockInDisplay
        {
            get => _clockInDisplay;
            set
            {
                _clockInDisplay = value;
                OnPropertyChanged(nameof(ClockInDisplay));
            }
        }

        public string ClockInIndicatorImageSource
        {
            get => _clockInIndicatorImageSource;
            set
            {
                _clockInIndicatorImageSource = value;
                OnPropertyChanged(nameof(ClockInIndicatorImageSource));
            }
        }

        public ICommand ClockOut { get; }

        public string ClockOutDisplay
        {
            get => _clockOutDisplay;
            set
            {
                _clockOutDisplay = value;
                OnPropertyChanged(nameof(ClockOutDisplay));
            }
        }

        public string ClockOutIndicatorImageSource
        {
            get => _clockOutIndicatorImage;
            set
            {
                _clockOutIndicatorImage = value;
                OnPropertyChanged(nameof(ClockOutIndicatorImageSource));
            }
        }

        /// <summary>
        /// Joined with a single space, so a missing first or last name leaves a leading or trailing
        /// space.
        /// </summary>
        public string EmployeeName => _currentEntry.UserFirstName + " " + _currentEntry.UserLastName;

        public string EntryDateDisplay
        {
            get => _entryDateDisplay;
            set
            {
                _entryDateDisplay = value;
                OnPropertyChanged(nameof(EntryDateDisplay));
            }
        }

        public string EntryTypeName => _currentEntry.ContractorTimeEntryTypeName;

        public bool IsClockOutButtonVisible
        {
            get => _isClockOutButtonVisible;
            set
            {
                _isClockOutButtonVisible = value;
                OnPropertyChanged(nameof(IsClockOutButtonVisible));
            }
        }

        public bool IsManualEntry { get; set; }

        public MapSpan MoveMapTo { get; set; }

        public ICommand NavigateToEditEntry { get; }

        public string NoLocationTimeEntryBannerText
        {
            get => _noLocationTimeEntryBannerText;
            set
            {
                _noLocationTimeEntryBannerText = value;
                OnPropertyChanged(nameof(NoLocationTimeEntryBannerText));
            }
        }

        public string Note => _currentEntry.Note;

        public string OffSiteTimeEntryBannerText
        {
            get => _offSiteTimeEntryBannerText;
            set
            {
                _offSiteTimeEntryBannerText = value;
                OnPropertyChanged(nameof(OffSiteTimeEntryBannerText));
            }
        }

        public MvvmHelpers.ObservableRangeCollection<CustomPinDisplayModel> Pins { get; set; }

        /// <summary>
        /// A blank project name is shown as the fixed text "No Project", which is not passed
        /// through GetTranslation.
        /// </summary>
        public string ProjectName => _currentEntry.ProjectName.IsBlank() ? "No Project" : _currentEntry.ProjectName;

        public bool ShowClockInIndicatorImage
        {
            get => _showClockInAlertImage;
            set
            {
                _showClockInAlertImage = value;
                OnPropertyChanged(nameof(ShowClockInIndicatorImage));
            }
        }

        public bool ShowClockOutIndicatorImage
        {
            get => _showClockOutAlertImage;
            set
            {
                _showClockOutAlertImage = value;
                OnPropertyChanged(nameof(ShowClockOutIndicatorImage));
            }
        }

        public bool ShowMap
        {
            get => _showMap;
            set
            {
                _showMap = value;
                OnPropertyChanged(nameof(ShowMap));
            }
        }

        public bool ShowNoLocationTimeEntryBanner
        {
            get => _showNoLocationTimeEntryBanner;
            set
            {
                _showNoLocationTimeEntryBanner = value;
                OnPropertyChanged(nameof(ShowNoLocationTimeEntryBanner));
            }
        }

        public bool ShowOffSiteTimeEntryBanner
        {
            get => _showOffSiteTimeEntryBanner;
            set
            {
                _showOffSiteTimeEntryBanner = value;
                OnPropertyChanged(nameof(ShowOffSiteTimeEntryBanner));
            }
        }

        public string TotalHoursDisplay
        {
            get => _totalHoursDisplay;
            set
            {
                _totalHoursDisplay = value;
                OnPropertyChanged(nameof(TotalHoursDisplay));
            }
        }

        /// <summary>
        /// This value is recomputed on every read, but TotalHoursDisplay's setter notifies only its
        /// own name. RaisePropertyChangedEvents therefore raises this name explicitly.
        /// </summary>
        public string TotalLoggedHoursMapDisplay => GetLoggedTimeMapDisplay();

        public bool IsTimeEntrySynced
        {
            get => _isTimeEntrySynced;
            set
            {
                _isTimeEntrySynced = value;
                OnPropertyChanged(nameof(IsTimeEntrySynced));
            }
        }

        /// <summary>
        /// This is async void because it overrides the base handler. A non-string argument is
        /// ignored after the base call. Only the three listed statuses re-evaluate the offline
        /// screen and the editing rights; any other string does nothing here.
        /// </summary>
        public override async void HandleAppStatusChanged(object statusConstants)
        {
            base.HandleAppStatusChanged(statusConstants);

            if (!(statusConstants is string status))
            {
                return;
            }

            switch (status)
            {
                case "Offline":
                case "LocalOnly":
                case "Online":
                    CheckAndHandleOfflineTimeClockNotSupported();
                    break;
                default:
                    break;
            }

            await Task.CompletedTask;
        }

        protected override Task ClearModelData()
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Latitude and longitude are averaged separately, so (10, 20) and (12, 24) give (11, 22).
        /// This is a plain average, not a great-circle midpoint.
        /// </summary>
        private Xamarin.Forms.Maps.Position CaluclateMidPoint(Position start, Position end)
        {
            double midLatitude = (start.Latitude + end.Latitude) / 2;
            double midLongitude = (start.Longitude + end.Longitude) / 2;

            return new Xamarin.Forms.Maps.Position(midLatitude, midLongitude);
        }

        /// <summary>
        /// Returns true when the position is off site. The distance in miles is converted to meters
        /// and compared with the entry's JobSiteRadius. For example, 0.1 miles is about 161 meters,
        /// so a radius of 100 gives true.
        /// </summary>
        private bool CheckTimeEntryPositionFromJobSite(double timeEntryDistanceFromProjectInMiles)
        {
            double timeEntryDistanceFromProjectInMeters = _locationHelper.ConvertMilesToMeters(timeEntryDistanceFromProjectInMiles);

            return timeEntryDistanceFromProjectInMeters > _currentEntry.JobSiteRadius;
        }

        private async Task ClockOutAsync()
        {
            try
            {
                IsBusy = true;

                // The note sent with the clock-out is the saved note when one exists, otherwise
                // the entry's own note, trimmed in either case.
                _currentEntry.Note = GetClockOutNotes();

                var currentLocation = await _locationHelper.GetCurrentUserLocation();
                // If no location is available, the clock-out still proceeds and the entry's
                // clock-out position and accuracy stay as they were. Convert.ToInt32 rounds the
                // accuracy to the nearest whole number.
                if (currentLocation != null)
                {
                    _currentEntry.ClockOutPosition = currentLocation;
                    _currentEntry.ClockOutGpsAccuracyRadius = Convert.ToInt32(currentLocation.Accuracy);
                }
                var result = await _timeClockRepository.ClockOutAsync(_currentEntry, IsAppOffline);

                // A null result becomes a result with an empty error list. DisplayErrorMessage
                // then shows the generic clock-out error rather than the already-clocked-out path.
                if (result == null)
                {
                    result = new ClockOutOperationResult { ValidationErrorList = new int[] { } };
                    await DisplayErrorMessage(result);
                    return;
                }

                if (result.ValidationErrorList.Any())
                {
                    await DisplayErrorMessage(result);
                    return;
                }

                // The toast wording depends on whether the entry belongs to the signed-in user.
                // The message for another user is prefixed with the employee name.
                if (result.WillClockOutResultInMultipleEntries)
                {
                    if (_currentEntry.UserId == UserData.UserId)
                        await _toastHelper.DisplayLongAlert(GetTranslation("MultipleDay_SameUser_ClockOut_ToastMessage"), 4);
                    else
                        await _toastHelper.DisplayLongAlert(EmployeeName + GetTranslation("MultipleDay_DifferentUser_ClockOut_ToastMessage_SubString"), 4);
                }

                // The saved note has just been sent. Removing it stops GetClockOutNotes from
                // offering it for the next entry. LastRefreshTime is also reset to its minimum.
                _persistedData.RemoveValue("LastSavedNotes");
                LastRefreshTime = DateTime.MinValue;

                //If the time entry has a server id and the app is online, reload the entry from the repository.
                if (_currentEntry.TimeEntryId.HasValue && _currentEntry.TimeEntryId != -1 && !IsAppOffline)
                {
                    _currentEntry = await _timeClockRepository.GetTimeClockEntryDetails(_currentEntry.TimeEntryId.GetValueOrDefault());
                }
                else
                {
                    // Without a server reload, the end time is shifted by the user's GMT offset in
                    // hours locally. For example, an offset of -5 moves 17:00 to 12:00.
                    _currentEntry.EndTime = _currentEntry.EndTime.GetValueOrDefault().AddHours(UserInfo.GMTOffset);
                }

                TotalHoursDisplay = _dateTimeHelper.GetTimeClockFormattedHoursAndMinutes(_currentEntry.StartTime.GetValueOrDefault(), _currentEntry.EndTime.GetValueOrDefault());
                IsClockOutButtonVisible = false;

                LogEvent("ClockedOutFromEntryDetail", UserData.UserId.ToString());

                // Both view models receive true from this page type. DisplayErrorMessage sends the
                // same signal after its already-clocked-out refresh.
                NavigationHelper.SendDataToModel<ITimeEntryDetailsPageViewModel, ITimeClockEntriesViewModel>(true);
                NavigationHelper.SendDataToModel<ITimeEntryDetailsPageViewModel, INewTimeClockViewModel>(true);

                RaisePropertyChangedEvents();

                // LoadDataAsync rebuilds every display from the updated entry. It also sets IsBusy
                // to false in its own finally, so the busy state ends before this method's finally
                // runs.
                await LoadDataAsync();
            }
            catch (Exception exception)
            {
                LogEvent("FailedtoClockOutFromEntryDetail", UserData.UserId.ToString());
                ErrorHappened(exception);
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// The pins are rebuilt from scratch. The collection is cleared, and then one pin for each
        /// valid position among project, clock-in and clock-out is added in a single AddRange call.
        /// </summary>
        private async Task CreatePinsAsync()
        {
            Pins.Clear();

            List<CustomPinDisplayModel> customPins = new List<CustomPinDisplayModel>();

            if (IsPositionValid(_currentEntry.ProjectPosition))
            {
                // Every pin uses the project name as its Id and 1 as its Type. Only the image and
                // the label tell the three apart.
                customPins.Add(new CustomPinDisplayModel { Address = string.Empty, Id = _currentEntry.ProjectName, ImageSource = "MapProject.png", Label = _currentEntry.ProjectName, Position = new Position(_currentEntry.ProjectPosition.Latitude, _currentEntry.ProjectPosition.Longitude), Type = 1 });
            }

            if (IsPositionValid(_currentEntry.ClockInPosition))
            {
                customPins.Add(new CustomPinDisplayModel { Address = string.Empty, Id = _currentEntry.ProjectName, ImageSource = "MapClockIn.png", Label = GetTranslation("ClockIn"), Position = new Position(_currentEntry.ClockInPosition.Latitude, _currentEntry.ClockInPosition.Longitude), Type = 1 });
            }

            if (IsPositionValid(_currentEntry.ClockOutPosition))
            {
                customPins.Add(new CustomPinDisplayModel { Address = string.Empty, Id = _currentEntry.ProjectName, ImageSource = "MapClockOut.png", Label = GetTranslation("ClockOut"), Position = new Position(_currentEntry.ClockOutPosition.Latitude, _currentEntry.ClockOutPosition.Longitude), Type = 1 });
            }

            MoveMapTo = GetVisibleRegion();
            Pins.AddRange(customPins, System.Collections.Specialized.NotifyCollectionChangedAction.Add);

            // PinsReady is sent only when at least one pin exists, and it carries a ToList copy of
            // the collection.
            if (Pins.Any())
                MessagingCenter.Send(this, "PinsReady", Pins.ToList());

            await Task.CompletedTask;
        }

        /// <summary>
        /// The message depends on the error list. If it holds the not-clocked-in code, the
        /// already-clocked-out title and body are used. Any other list, including an empty one,
        /// gets the generic clock-out error.
        /// </summary>
        private async Task DisplayErrorMessage(OperationResult result)
        {
            bool shouldSwitchContext = false;
            UserData userData = UserData;

            ValidationErrorModel validationError;

            if (result.ValidationErrorList.Contains(TimeSheetsUserNotClockedIn)) 
            {
                LogEvent("ClockOutUnSuccessfullfromEntryDetailasUserAlreadyClockedout", userData.UserId.ToString());

                validationError = new ValidationErrorModel
                {
                    Title = GetTranslation("Already_ClockedOutError_Title"),
                    Content = GetTranslation("Already_ClockedOutError_Body")
                };

                shouldSwitchContext = true;
            }
            else
            {
                validationError = new ValidationErrorModel
                {
                    Title = GetTranslation("Default_Error_Title"),
                    Content = GetTranslation("ClockOutError")
                };
            }

            await DisplayMessage(validationError.Title, validationError.Content);

            // In the already-clocked-out case, the page is brought in line with the repository.
            // Saved notes are cleared, the entry is refetched by id, the total is recomputed and
            // the clock-out button hidden. The other view models are then notified and the page
            // reloaded, as on the success path in ClockOutAsync.
            if (shouldSwitchContext)
            {
                _persistedData.RemoveValue("LastSavedNotes");
                LastRefreshTime = DateTime.MinValue;
                _currentEntry = await _timeClockRepository.GetTimeClockEntryDetails(_currentEntry.TimeEntryId.GetValueOrDefault());

                TotalHoursDisplay = _dateTimeHelper.GetTimeClockFormattedHoursAndMinutes(_currentEntry.StartTime.GetValueOrDefault(), _currentEntry.EndTime.GetValueOrDefault());
                IsClockOutButtonVisible = false;

                RaisePropertyChangedEvents();

                NavigationHelper.SendDataToModel<ITimeEntryDetailsPageViewModel, ITimeClockEntriesViewModel>(true);
                NavigationHelper.SendDataToModel<ITimeEntryDetailsPageViewModel, INewTimeClockViewModel>(true);

                await LoadDataAsync();
            }
        }

        /// <summary>
        /// Builds the Changes text for one history item. If the first change is "Clocked in" or
        /// "Clocked out", only that first string is returned. Otherwise each change becomes a
        /// bullet ending in a period, so ["Start time", "Note"] gives "• Start time." and "• Note."
        /// on separate lines. An empty list gives an empty string.
        /// </summary>
        private string GetChangeString(List<string> changes)
        {
            if (!changes.Any())
                return string.Empty;
            string changeType = GetChangeType(changes);
            if (changeType != "edited this entry.")
                return changes[0];

            List<string> bulletedChanges = new List<string>();
            foreach (var change in changes)
                bulletedChanges.Add("• " + change + ".");
            return string.Join(Environment.NewLine, bulletedChanges);
        }

        /// <summary>
        /// Only the first change is inspected, and the comparison is exact and case-sensitive. Any
        /// other text, "clocked in" included, counts as an edit.
        /// </summary>
        private string GetChangeType(List<string> changes)
        {
            if (!changes.Any())
                return string.Empty;

            var firstChange = changes.FirstOrDefault();
            switch (firstChange)
            {
                case "Clocked in":
                    return "clocked in.";
                case "Clocked out":
                    return "clocked out.";
            }
            return "edited this entry.";
        }

        /// <summary>
        /// Returns the entry's own note unless a note has been saved, in which case the user's
        /// saved text is returned. The result is always trimmed; a null note gives an empty string.
        /// </summary>
        private string GetClockOutNotes()
        {
            if (!_persistedData.Contains("LastSavedNotes"))
            {
                return _currentEntry.Note?.Trim() ?? string.Empty;
            }

            return _persistedData.GetValueOrDefault("LastSavedNotes", _currentEntry.Note).Trim();
        }

        /// <summary>
        /// Splits TotalHoursDisplay on ':' to build the map label, so "7:45" gives "7h 45m". Blank
        /// text, or text without a colon, gives an empty string, and any parts after the second are
        /// dropped.
        /// </summary>
        private string GetLoggedTimeMapDisplay()
        {
            if (TotalHoursDisplay.IsBlank()) return string.Empty;

            string[] hoursAndMinutesArray = TotalHoursDisplay.Split(':');
            if (hoursAndMinutesArray.Length < 2) return string.Empty;

            return hoursAndMinutesArray[0] + "h " + hoursAndMinutesArray[1] + "m";
        }

        /// <summary>
        /// Centers and sizes the map so the positions fit. With a valid project position, the
        /// center starts at the project and moves to the project/clock-in midpoint. It then moves
        /// to the project/clock-out midpoint if clock-out is farther. The radius is the largest of
        /// 0.186 and both distances, times 1.05, so distances of 0.5 and 0.3 miles give 0.525
        /// miles.
        /// </summary>
        private MapSpan GetVisibleRegion()
        {
            double radius = 0.186; // To start show 300 meters region
            double factor = 1.05;

            // This fallback center remains only when no position is valid. When neither the
            // project nor the clock-in is valid, the radius stays at 0.186 miles with no factor
            // applied.
            var projectLocation = new Xamarin.Forms.Maps.Position(40.713276, 40.713276);

            double projectToClockInDistanceInMiles = 0;
            double projectToClockOutDistanceInMiles = 0;
            double clockInToClockOutDistanceInMiles = 0;

            if (IsPositionValid(_currentEntry.ProjectPosition))
            {
                projectLocation = new Xamarin.Forms.Maps.Position(_currentEntry.ProjectPosition.Latitude, _currentEntry.ProjectPosition.Longitude);

                if (IsPositionValid(_currentEntry.ClockInPosition))
                {
                    projectToClockInDistanceInMiles = _locationHelper.GetDistanceTo(_currentEntry.ProjectPosition, _currentEntry.ClockInPosition, DistanceUnits.Miles);
                    projectLocation = CaluclateMidPoint(_currentEntry.ProjectPosition, _currentEntry.ClockInPosition);
                }

                if (IsPositionValid(_currentEntry.ClockOutPosition))
                {
                    projectToClockOutDistanceInMiles = _locationHelper.GetDistanceTo(_currentEntry.ProjectPosition, _currentEntry.ClockOutPosition, DistanceUnits.Miles);

                    // An invalid clock-in leaves its distance at 0, so any valid clock-out that is
                    // farther than 0 takes over the center.
                    if (projectToClockOutDistanceInMiles > projectToClockInDistanceInMiles)
                        projectLocation = CaluclateMidPoint(_currentEntry.ProjectPosition, _currentEntry.ClockOutPosition);
                }

                radius = Math.Max(radius, Math.Max(projectToClockInDistanceInMiles, projectToClockOutDistanceInMiles)) * factor;
            }
            else
            {
                if (IsPositionValid(_currentEntry.ClockInPosition))
                {
                    projectLocation = new Xamarin.Forms.Maps.Position(_currentEntry.ClockInPosition.Latitude, _currentEntry.ClockInPosition.Longitude);

                    if (IsPositionValid(_currentEntry.ClockOutPosition))
                    {
                        clockInToClockOutDistanceInMiles = _locationHelper.GetDistanceTo(_currentEntry.ClockInPosition, _currentEntry.ClockOutPosition, DistanceUnits.Miles);
                        projectLocation = CaluclateMidPoint(_currentEntry.ClockInPosition, _currentEntry.ClockOutPosition);
                    }

                    radius = Math.Max(radius, clockInToClockOutDistanceInMiles) * factor;
                }

                // This check runs after the clock-in branch. A valid clock-out therefore replaces
                // the clock-in/clock-out midpoint as the center, while the radius computed there
                // is kept.
                if (IsPositionValid(_currentEntry.ClockOutPosition))
                    projectLocation = new Xamarin.Forms.Maps.Position(_currentEntry.ClockOutPosition.Latitude, _currentEntry.ClockOutPosition.Longitude);
            }

            return MapSpan.FromCenterAndRadius(projectLocation, Distance.FromMiles(radius));
        }

        /// <summary>
        /// A null position counts as missing. So does one whose latitude or longitude rounds to -1
        /// through Convert.ToInt32; for example, -1.2 rounds to -1 and fails just like an exact -1.
        /// </summary>
        private bool IsPositionValid(Position position)
        {
            return position != null && Convert.ToInt32(position.Longitude) != -1 && Convert.ToInt32(position.Latitude) != -1;
        }

        /// <summary>
        /// When the app is offline and the offline time clock setting is off (false when unset),
        /// the offline screen shows and editing is blocked. Otherwise editing is allowed only for
        /// an unapproved entry while online. The toolbar is told to update in both cases.
        /// </summary>
        private void CheckAndHandleOfflineTimeClockNotSupported()
        {
            if (!_persistedData.GetObject<bool>("IsOfflineTimeClockEnabled", false) && IsAppOffline == true)
            {
                ShowOfflineNotSupportedScreen = true;
                CanEditTimeEntry = false;
            }
            else
            {
                ShowOfflineNotSupportedScreen = false;
                CanEditTimeEntry = _currentEntry != null && _currentEntry.Approved == false && !IsAppOffline;
            }

            MessagingCenter.Send(this, "UpdateTimeEntryDetailToolBar");
        }

        /// <summary>
        /// Resetting every flag and text first keeps values from an earlier entry or load from
        /// showing. It also leaves the image sources as empty strings, so the Equals calls in
        /// SetTimeEntryBannerAndClockInClockOutIndicators can run on them.
        /// </summary>
        private async Task LoadDataAsync()
        {
            ShowClockInIndicatorImage = false;
            ShowClockOutIndicatorImage = false;
            ShowMap = false;
            ShowNoLocationTimeEntryBanner = false;
            ShowOffSiteTimeEntryBanner = false;

            ClockInIndicatorImageSource = "";
            ClockOutIndicatorImageSource = "";
            OffSiteTimeEntryBannerText = "";
            NoLocationTimeEntryBannerText = "";

            IsClockOutButtonVisible = false;
            TotalHoursDisplay = "";
            EntryDateDisplay = "";
            IsManualEntry = false;

            try
            {                
                // This refetch was requested by ReceiveData. An entry without an id is fetched
                // with 0.
                if (_shouldLoadEntryFromServer)
                {
                    _currentEntry = await _timeClockRepository.GetTimeClockEntryDetails(_currentEntry.TimeEntryId.GetValueOrDefault());
                    _shouldLoadEntryFromServer = false;
                }

                // A null entry, whether it was never set or came back from the refetch, is logged,
                // and the page is popped without animation.
                if (_currentEntry == null)
                {
                    var argumentException = new ArgumentException("Cannot display a null entry on the details page!");
                    LogException(argumentException);
                    await NavigationHelper.PopAsync(Navigation, false);
                    return;
                }

                // A null time leaves its display null. The "h:mm tt" format gives 12-hour times
                // such as "3:05 PM".
                ClockInDisplay = _currentEntry.StartTime?.ToString("h:mm tt");
                ClockOutDisplay = _currentEntry.EndTime?.ToString("h:mm tt");

                string dateFormat = ContractorUserInfo.DateFormat.GetEnumDescription("ddd, MMM dd, yyyy");
                EntryDateDisplay = _currentEntry.StartTime?.ToString(dateFormat) ?? "";
                // The clock-out button shows only for an open entry (no EndTime) that either
                // belongs to the signed-in user or sits on a time clock they manage.
                IsClockOutButtonVisible = (CanManageTimeClock || _currentEntry.UserId == UserData.UserId) && _currentEntry.EndTime == null;

                // CheckAndHandleOfflineTimeClockNotSupported can later overwrite this value when
                // the app status changes.
                CanEditTimeEntry = !_currentEntry.Approved && !IsAppOffline;

                // A nonzero logged time produces a total. When the entry's hours are not
                // calculated, the in and out times are blanked so that only the total shows.
                if (_currentEntry.LoggedTime != 0)
                {
                    TotalHoursDisplay = _dateTimeHelper.GetTimeClockFormattedHoursAndMinutes(_currentEntry.StartTime.GetValueOrDefault(), _currentEntry.EndTime.GetValueOrDefault());
                    if (!_currentEntry.AreHoursCalculated)
                    {
                        ClockInDisplay = "";
                        ClockOutDisplay = "";
                    }
                }
                // An entry with no logged time shows the saved note when there is one, which is
                // the same note ClockOutAsync would send.
                if (_currentEntry.LoggedTime == 0)
                    _currentEntry.Note = GetClockOutNotes();

                if (!IsManualEntry)
                    await SetTimeEntryBannerAndClockInClockOutIndicators();

                // The history loads before the property notifications and the pins, and it can set
                // IsManualEntry.
                await LoadHistoryAsync();

                RaisePropertyChangedEvents();

                // ShowMap is set by the indicator step only when some position is valid, so pins
                // are skipped otherwise.
                if (ShowMap)
                    await CreatePinsAsync();

                MessagingCenter.Send(this, "UpdateTimeEntryDetailToolBar");

                LogEvent("EntryDetailsPageLoaded", UserData.UserId.ToString());

                ShowErrorScreen = false;
                LoadCompleted = true;
            }
            catch (Exception exception)
            {
                LogEvent("FailedtoLoadEntryDetailsPage", UserData.UserId.ToString() + "/n" + exception.Message);
                ErrorHappened(exception);
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// The history is listed newest first. Each timestamp uses the user's date format followed
        /// by " 'at' h:mm tt", where the quoted "at" is literal text. A null or empty history
        /// leaves ChangeHistoryList and IsManualEntry as they were, and HistoryReady is sent only
        /// when there are items.
        /// </summary>
        private async Task LoadHistoryAsync()
        {
            EntryHistoryList entryhistory = await _timeClockRepository.GetTimeEntryChangeHistory(_currentEntry.TimeEntryId.GetValueOrDefault());

            if (entryhistory != null && entryhistory.HistoryList.Any())
            {
                string dateFormat = ContractorUserInfo.DateFormat.GetEnumDescription("ddd, MMM dd, yyyy");
                IsManualEntry = entryhistory.IsManualEntry;
                var historyList = entryhistory.HistoryList
                    .OrderByDescending(i => i.ChangeDate)
                    .Select(h => new TimeEntryHistoryDisplayModel
                    {
                        ChangeMadeBy = h.ChangeMadeByUserDisplayName,
                        Reason = h.ReasonForChange,
                        TimeStamp = h.ChangeDate.ToString(dateFormat + " 'at' h:mm tt"),
                        Changes = GetChangeString(h.ChangeList)
                    })
                    .ToList();

                ChangeHistoryList.ReplaceRange(historyList);
                MessagingCenter.Send(this, "HistoryReady", ChangeHistoryList.ToList());
            }

            await Task.CompletedTask;
        }

        /// <summary>
        /// The edit page receives a clone of the entry, the management flag and false, in the same
        /// three-item tuple shape that TransferredData reads.
        /// </summary>
        private async Task NavigateToEditEntryAsync()
        {
            var selectedEntry = _currentEntry.Clone();

            await NavigationHelper.NavigateAsync<IAddEditTimeEntryPageViewModel>(Navigation, new Tuple<TimeClockEntry, bool, bool>(selectedEntry, CanManageTimeClock, false));
        }

        /// <summary>
        /// Raises changes for the properties computed from _currentEntry or from TotalHoursDisplay.
        /// Those properties have no notifying setters, so replacing the entry would not otherwise
        /// update the view.
        /// </summary>
        private void RaisePropertyChangedEvents()
        {
            OnPropertyChanged(nameof(ActivityName));
            OnPropertyChanged(nameof(ClockInDisplay));
            OnPropertyChanged(nameof(ClockOutDisplay));

            OnPropertyChanged(nameof(CanManageTimeClock));

            OnPropertyChanged(nameof(EntryDateDisplay));
            OnPropertyChanged(nameof(EntryTypeName));
            OnPropertyChanged(nameof(EmployeeName));

            OnPropertyChanged(nameof(Note));
            OnPropertyChanged(nameof(ProjectName));

            OnPropertyChanged(nameof(TotalHoursDisplay));
            OnPropertyChanged(nameof(TotalLoggedHoursMapDisplay));
        }

        /// <summary>
        /// Only data from the add/edit page is handled. A TimeClockEntry replaces the shown entry
        /// immediately. A bool of either value marks the entry for a refetch on the next
        /// LoadDataAsync.
        /// </summary>
        public override void ReceiveData<T>(object dataToReceive)
        {
            if (typeof(T) == typeof(IAddEditTimeEntryPageViewModel))
                if(dataToReceive is TimeClockEntry updatedTimeEntry)
                    _currentEntry = updatedTimeEntry;

            if (typeof(T) == typeof(IAddEditTimeEntryPageViewModel))
                if (dataToReceive is bool hasEntryChanged)
                    _shouldLoadEntryFromServer = true;
        }

        private void SetClockInIndicatorImage(string indicatorImageSource)
        {
            ShowClockInIndicatorImage = true;
            ClockInIndicatorImageSource = indicatorImageSource;
        }

        private void SetClockOutIndicatorImage(string indicatorImageSource)
        {
            ShowClockOutIndicatorImage = true;
            ClockOutIndicatorImageSource = indicatorImageSource;
        }

        private void SetNoLocationBannerText(string resourceName)
        {
            ShowNoLocationTimeEntryBanner = true;
            NoLocationTimeEntryBannerText = GetTranslation(resourceName);
        }

        private void SetOffSiteLocationBannerText(string resourceName)
        {
            ShowOffSiteTimeEntryBanner = true;
            OffSiteTimeEntryBannerText = GetTranslation(resourceName);
        }

        /// <summary>
        /// Later calls overwrite the banner text, so the order decides the wording. A missing
        /// clock-in is checked first, then a missing clock-out (checked only once time is logged),
        /// and both missing end on the combined text. Off-site checks need a valid project
        /// position, and an alert on both sides ends on the combined off-site text.
        /// </summary>
        private async Task SetTimeEntryBannerAndClockInClockOutIndicators()
        {
            if (!IsPositionValid(_currentEntry.ClockInPosition))
            {
                SetClockInIndicatorImage("IndicatorNoLocation.png");
                SetNoLocationBannerText("ClockInLocationDataNotCollecetdTimeEntryBannerText");
            }

            if (!IsPositionValid(_currentEntry.ClockOutPosition) && _currentEntry.LoggedTime != 0)
            {
                SetClockOutIndicatorImage("IndicatorNoLocation.png");
                SetNoLocationBannerText("ClockOutLocationDataNotCollecetdTimeEntryBannerText");
            }

            if (!IsPositionValid(_currentEntry.ClockInPosition) && !IsPositionValid(_currentEntry.ClockOutPosition) && _currentEntry.LoggedTime != 0)
            {
                SetNoLocationBannerText("ClockInClockoutLocationDataNotCollecetdTimeEntryBannerText");
            }
            
            if (IsPositionValid(_currentEntry.ProjectPosition))
            {
                if (IsPositionValid(_currentEntry.ClockInPosition))
                {
                    var distanceFromProjectToClockin = _locationHelper.GetDistanceTo(_currentEntry.ProjectPosition, _currentEntry.ClockInPosition, DistanceUnits.Miles);
                    var showIndicatorImage = CheckTimeEntryPositionFromJobSite(distanceFromProjectToClockin);
                    if (showIndicatorImage)
                    {
                        SetClockInIndicatorImage("IndicatorAlert.png");
                        SetOffSiteLocationBannerText("ClockInOffJobSiteBannerText");
                    }
                }

                if (IsPositionValid(_currentEntry.ClockOutPosition))
                {
                    var distanceFromProjectToClockOut = _locationHelper.GetDistanceTo(_currentEntry.ProjectPosition, _currentEntry.ClockOutPosition, DistanceUnits.Miles);
                    var showIndicatorImage = CheckTimeEntryPositionFromJobSite(distanceFromProjectToClockOut);
                    if (showIndicatorImage)
                    {
                        SetClockOutIndicatorImage("IndicatorAlert.png");
                        SetOffSiteLocationBannerText("ClockOutOffJobSiteBannerText");
                    }
                }

                // Equals is called on the image sources, which LoadDataAsync reset to empty
                // strings, so this comparison also runs when neither alert was set.
                if (ClockInIndicatorImageSource.Equals("IndicatorAlert.png") && ClockOutIndicatorImageSource.Equals("IndicatorAlert.png"))
                    SetOffSiteLocationBannerText("ClockInClockOutOffJobSiteBannerText");
            }

            // The map shows when any of the project, clock-in or clock-out positions is valid.
            if ((IsPositionValid(_currentEntry.ClockInPosition) || IsPositionValid(_currentEntry.ClockOutPosition)) || IsPositionValid(_currentEntry.ProjectPosition))
                ShowMap = true;

            await Task.CompletedTask;
        }
    }
}
