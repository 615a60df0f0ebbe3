/*
 * Drives a page that adds or edits one time clock entry: the previous page hands over an entry and
 * two flags through TransferredData, which seeds the date and the clock-in, clock-out and
 * total-hours fields. The Load command fills the employee, activity, entry type and project names
 * from the selectables received through ReceiveData, and it checks whether the entry's employee is
 * in another time zone. The picker commands keep the three time fields consistent and hold the
 * worked duration in _loggedTime. Choices returned from the selectable items page are written
 * straight into the entry. Saving validates, copies the fields back into the entry, sends it to
 * the time clock service, and can retry once with overlapping allowed, then re-reads the saved
 * entry and navigates on.
 */
using SyreRa.Components.DisplayModels;
using SyreRa.Core.Entities.Constants.Platform;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.Core.Entities.Interfaces.Repositories.TimeClock;
using SyreRa.Core.Entities.Interfaces.Services;
using SyreRa.Core.Entities.Responses.TimeClock;
using SyreRa.UI.Entities.Commands;
using SyreRa.UI.Entities.DataTransfer.MainTabs.TimeClock;
using SyreRa.UI.Entities.DisplayModels.Defaults;
using SyreRa.UI.Entities.Enums;
using SyreRa.UI.Entities.Interfaces;
using SyreRa.UI.Entities.Interfaces.Common;
using SyreRa.UI.Entities.Interfaces.DisplayConversion;
using SyreRa.UI.Entities.Interfaces.MainTabs.TimeClock;
using SyreRa.UI.Entities.Interfaces.Navigation;
using SyreRa.UI.Entities.PageModels.Base;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace SyreRa.UI.Entities.PageModels.MainTabs.TimeClock
{
    /// <summary>
    /// Also serves as the INavigatingViewModel for the page; IsBusy is passed through to the base
    /// implementation explicitly.
    /// </summary>
    public class AddEditTimeEntryPageViewModel : NavigatingViewModel, IAddEditTimeEntryPageViewModel
    {
        #region Private fields

        private readonly IDateTimeHelper _dateTimeHelper;
        private readonly ITimeClockHelper _timeClockHelper;
        private readonly ITimeClockService _timeClockService;
        private readonly ITimeClockRepository _timeClockRepository;
        private readonly IValidationHelper _validationHelper;

        private bool _canManageTimeClock;
        private bool _isFromAddNewEntry;
        private bool _isTotalHoursNegative;
        private bool _isUserInDifferentTimeZone;
        /// <summary>
        /// The three display values are times of day (clock in and clock out) or a duration (total
        /// hours), each to the minute, as the pickers and ConvertDateTimeToTimeSpan produce them.
        /// </summary>
        private TimeSpan? _clockOutDisplay;
        private TimeSpan? _clockInDisplay;
        private TimeSpan? _totalHoursDisplay;
        /// <summary>
        /// The entry being edited. Picker selections and UpdateLocalCurrentEntry mutate it in
        /// place, and a successful save replaces it with the copy read back from the repository.
        /// </summary>
        private TimeClockEntry _currentEntry;
        /// <summary>
        /// Supplies the GMT offset and DST flag compared against the signed-in user for the time
        /// zone warning; set by UpdateCurrentEmployeeLocalVariable.
        /// </summary>
        private TimeClockUser _currentEntryEmployee;
        private DateTime? _entryDate;
        /// <summary>
        /// Worked duration in milliseconds, derived from the clock-in and clock-out pair or taken
        /// from the total-hours picker; copied to the entry's LoggedTime when saving.
        /// </summary>
        private int? _loggedTime;
        private string _reasonForChange;
        private string _selectedActivityName;
        private string _selectedEntryTypeName;
        private string _selectedEmployeeName;
        private string _selectedProjectName;
        private string _note;
        /// <summary>
        /// Employees, activities, entry types and projects received through ReceiveData; stays null
        /// until that data arrives, and the lookups that read it then yield null.
        /// </summary>
        private TimeClockSelectablesDataTransfer _selectableItems;
        private bool _isClockOutFieldEnabled;

        #endregion

        #region Public Constructors

        public AddEditTimeEntryPageViewModel(
            ITimeClockService timeClockService,
            IDateTimeHelper dateTimeHelper,
            ITimeClockHelper timeclockHelper,
            IValidationHelper validationHelper,
            IAnalyticsService analyticsService,
            IMessageDialogService dialogService,
            IUserDataHelper userData,
            INavigationHelper navigationHelper,
            ITimeClockRepository timeClockRepository)
            : base(
                  analyticsService,
                  dialogService,
                  userData,
                  navigationHelper)
        {
            _timeClockService = timeClockService;
            _dateTimeHelper = dateTimeHelper;
            _timeClockHelper = timeclockHelper;
            _validationHelper = validationHelper;
            _timeClockRepository = timeClockRepository;
            Load = BaseCommand.FromTask(
                async () =>
                {
                     await LoadDataAsync();
                });

            NavigateToSelectablePage = BaseCommand.FromTask(async (s) =>
            {
                await NavigateToSelectablePageAsync(s);
            });

            UpdateTimeClockEntry = BaseCommand.FromTask(async (s) =>
            {
                // False means the user has not yet agreed to let this entry overlap others; only
                // the confirmation path in UpdateTimeClockEntryAsync calls again with true.
                await UpdateTimeClockEntryAsync(false);
            });

            ClockInValueSelected = BaseCommand.FromTask<TimeSpan?>(async (e) =>
            {
                await UpdateTimeDisplayValuesAsync(true, e);
            });

            ClockOutValueSelected = BaseCommand.FromTask<TimeSpan?>(async (e) =>
            {
                await UpdateTimeDisplayValuesAsync(false, e);
            });

            TotalHoursValueSelected = BaseCommand.FromTask<TimeSpan?>(async (e) =>
            {
                await UpdateDisplayValuesFromLoggedTimeAsync(e);
            });

            // Starts empty so the base class member is never null for this page.
            LocalStorageDocuments = new List<string>();
        }

        #endregion Public Constructors

        #region Public Properties

        public bool CanManageTimeClock
        {
            get => _canManageTimeClock;
            set
            {
                _canManageTimeClock = value;
                OnPropertyChanged();
            }
        }

        public TimeSpan? ClockInDisplay
        {
            get => _clockInDisplay;
            set
            {
                _clockInDisplay = value;
                OnPropertyChanged();
            }
        }

        public ICommand ClockInValueSelected { get; }

        public TimeSpan? ClockOutDisplay
        {
            get => _clockOutDisplay;
            set
            {
                _clockOutDisplay = value;
                OnPropertyChanged();
            }
        }

        public ICommand ClockOutValueSelected { get; }

        /// <summary>
        /// Uses the contractor's configured date format description, falling back to the shared
        /// default format string when ContractorUserInfo is null.
        /// </summary>
        public string DateFormat => ContractorUserInfo?.DateFormat.GetEnumDescription() ?? Core.Entities.Constants.Platform.DateTimeConstants.DateFormatString;

        public DateTime? EntryDate
        {
            get => _entryDate;
            set
            {
                _entryDate = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Shown only when editing an existing entry, because TransferredData sets it to the
        /// inverse of the add-new flag.
        /// </summary>
        public bool IsReasonForChangeVisible { get; set; }

        public bool IsTimeZoneWarningVisible
        {
            get => _isUserInDifferentTimeZone;
            set
            {
                _isUserInDifferentTimeZone = value;
                OnPropertyChanged();
            }
        }

        public bool IsTotalHoursNegative
        {
            get => _isTotalHoursNegative;
            set
            {
                _isTotalHoursNegative = value;
                OnPropertyChanged();
            }
        }

        public ICommand NavigateToSelectablePage { get; }

        public string Note
        {
            get => _note;
            set
            {
                _note = value;
                OnPropertyChanged();
            }
        }

        public string ReasonForChange
        {
            get => _reasonForChange;
            set
            {
                _reasonForChange = value;
                OnPropertyChanged();
            }
        }

        public string SelectedActivityName
        {
            get => _selectedActivityName;
            set
            {
                _selectedActivityName = value;
                OnPropertyChanged();
            }
        }

        public string SelectedEntryTypeName
        {
            get => _selectedEntryTypeName;
            set
            {
                _selectedEntryTypeName = value;
                OnPropertyChanged();
            }
        }

        public string SelectedEmployeeName
        {
            get => _selectedEmployeeName;
            set
            {
                _selectedEmployeeName = value;
                OnPropertyChanged();
            }
        }

        public string SelectedProjectName
        {
            get => _selectedProjectName ;
            set
            {
                _selectedProjectName = value;
                OnPropertyChanged();
            }
        }

        public TimeSpan? TotalHoursDisplay
        {
            get => _totalHoursDisplay;
            set
            {
                _totalHoursDisplay = value;
                OnPropertyChanged();
            }
        }

        public ICommand TotalHoursValueSelected { get; }

        /// <summary>
        /// True while the entry has no end time, that is, a shift still clocked in. Validation then
        /// accepts a zero logged time.
        /// </summary>
        public bool IsEditingLiveEntry
        {
            get => _isClockOutFieldEnabled;
            set
            {
                _isClockOutFieldEnabled = value;
                OnPropertyChanged();
            }
        }

        public ICommand UpdateTimeClockEntry { get; }

        bool INavigatingViewModel.IsBusy { get => IsBusy; set => IsBusy = value; }

        public override object TransferredData
        {
            set
            {
                // The tuple must be (entry, can manage time clock, opened from add new entry); any
                // other object makes this cast throw an InvalidCastException.
                var transferredData = (Tuple<TimeClockEntry, bool, bool>)value;
                _currentEntry = transferredData.Item1;
                CanManageTimeClock = transferredData.Item2;
                _isFromAddNewEntry = transferredData.Item3;
                IsReasonForChangeVisible = !_isFromAddNewEntry;
                // The date picker starts from the stored start time; UpdateLocalCurrentEntry later
                // compares it with StartTime to detect a changed date.
                EntryDate = _currentEntry.StartTime;
                // Not awaited. The work runs synchronously up to its end because it awaits only a
                // completed task.
                InitializeUIFieldsAsync().ConfigureAwait(false);
            }
        }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Two independent checks: a picker result is accepted only when it comes from the
        /// selectable items page, while the selectables bundle is stored whatever TModel is.
        /// </summary>
        public override void ReceiveData<TModel>(object dataToReceive)
        {
            if (typeof(TModel) == typeof(ITimeClockSelectableItemsPageViewModel) &&
                dataToReceive is Tuple<TimeClockSelectableItemType, SelectableItemDisplayModel> transferModel)
            {
                SetPickerDisplay(transferModel.Item1, transferModel.Item2);
            }

            if (dataToReceive is TimeClockSelectablesDataTransfer timeClockSelectableTransferModel)
            {
                _selectableItems = timeClockSelectableTransferModel;
            }
        }

        /// <summary>
        /// Resets the times, date, manage flag and entry. Note and ReasonForChange are replaced
        /// only when InitializeUIFieldsAsync next runs.
        /// </summary>
        protected override Task ClearModelData()
        {
            ClockOutDisplay = null;
            ClockInDisplay = null;
            EntryDate = null;
            CanManageTimeClock = false;
            TotalHoursDisplay = null;
            _currentEntry = null;

            return Task.CompletedTask;
        }

        /// <summary>
        /// Keeps only hours and minutes, so 14:37:52 becomes 14:37:00; null passes through as null.
        /// </summary>
        private TimeSpan? ConvertDateTimeToTimeSpan(DateTime? dateTime)
        {
            return dateTime.HasValue ? new TimeSpan(dateTime.Value.Hour, dateTime.Value.Minute, 0) : (TimeSpan?)null;
        }

        private async Task DisplayErrorMessage(ValidationErrorModel validationError)
        {
            await DisplayMessage(validationError.Title, validationError.Content, null);
        }

        /// <summary>
        /// Reset order matters: every field is cleared first, so an add-new entry (which returns
        /// early) starts with blank times and zero logged time.
        /// </summary>
        private async Task InitializeUIFieldsAsync()
        {
            ClockOutDisplay = null;
            ClockInDisplay = null;
            ReasonForChange = string.Empty;
            Note = _currentEntry.Note;
            TotalHoursDisplay = null;
            _loggedTime = 0;
            // Must run after _currentEntry and CanManageTimeClock are set, since both decide which
            // employee supplies the time zone.
            UpdateCurrentEmployeeLocalVariable();
            IsEditingLiveEntry = false;

            if (_isFromAddNewEntry)
                return;

            // An entry with no end time is still running. Only clock in is filled, preferring the
            // user-local start and falling back to the stored StartTime, and total hours stays
            // empty.
            if (_currentEntry.EndTime.IsNull())
            {
                IsEditingLiveEntry = true;

                if (_currentEntry.UserLocalStartTime.HasValue)
                    ClockInDisplay = ConvertDateTimeToTimeSpan(_currentEntry.UserLocalStartTime);
                else if (_currentEntry.StartTime.HasValue)
                    ClockInDisplay = ConvertDateTimeToTimeSpan(_currentEntry.StartTime);

                return;
            }

            // Clock in and clock out are shown only when the entry was recorded as a start and end
            // pair. Otherwise only the total below is filled.
            if (_currentEntry.AreHoursCalculated)
            {
                if (_currentEntry.UserLocalStartTime.HasValue)
                    ClockInDisplay = ConvertDateTimeToTimeSpan(_currentEntry.UserLocalStartTime);
                else if (_currentEntry.StartTime.HasValue)
                    ClockInDisplay = ConvertDateTimeToTimeSpan(_currentEntry.StartTime);


                if (_currentEntry.UserLocalEndTime.HasValue)
                    ClockOutDisplay = ConvertDateTimeToTimeSpan(_currentEntry.UserLocalEndTime);
                else if (_currentEntry.EndTime.HasValue)
                    ClockOutDisplay = ConvertDateTimeToTimeSpan(_currentEntry.EndTime);
            }

            _loggedTime = _currentEntry.LoggedTime;
            // The total is always computed from the stored StartTime and EndTime, not the
            // user-local ones; a missing value becomes DateTime.MinValue through
            // GetValueOrDefault.
            var totalHoursDisplayValueToSet = _dateTimeHelper.GetTimeClockFormattedHoursAndMinutesTimeSpan(
                _currentEntry.StartTime.GetValueOrDefault(),
                _currentEntry.EndTime.GetValueOrDefault());

            // When the helper's result has a Days component of exactly one, the display is clamped
            // to 23:59, the largest value a time-of-day picker holds.
            TotalHoursDisplay = totalHoursDisplayValueToSet.Days == 1 ? new TimeSpan(23, 59, 0) : totalHoursDisplayValueToSet;
            await Task.CompletedTask;
        }

        /// <summary>
        /// True when the offset or the DST flag differs. If no employee record was ever set, the
        /// null-conditional yields null, which is unequal to a non-null user offset, so the warning
        /// shows.
        /// </summary>
        private bool IsEntryInDifferentTimeZone()
        {
            return _currentEntryEmployee?.GMTOffset != UserInfo.GMTOffset ||
                _currentEntryEmployee?.ObservesDST != UserInfo.ObservesDST;
        }

        private async Task LoadDataAsync()
        {
            IsBusy = true;
            // LoadCompleted becomes true only when UpdateUIFieldsAsync finishes; on an exception
            // it stays false and the error goes to ErrorHappened.
            LoadCompleted = false;

            try
            {
                await UpdateUIFieldsAsync();
                LoadCompleted = true;
                LogEvent("Loaded Time Clock Entry Page");
            }
            catch (Exception ex)
            {
                ErrorHappened(ex);
            }
            finally
            {
                IsBusy = false;
            }
        }

        private async Task NavigateToSelectablePageAsync(object obj)
        {
            // The command parameter's text must be a TimeClockSelectableItemType member name;
            // Enum.Parse throws an ArgumentException otherwise.
            var selectedType = (TimeClockSelectableItemType)Enum.Parse(typeof(TimeClockSelectableItemType), obj.ToString());
            var timeClockSelectableItemsDataTransfer = new TimeClockSelectableItemDataTransfer(true)
            {
                TimeClockSelectableItemType = selectedType
            };

            switch (selectedType)
            {
                case TimeClockSelectableItemType.Employee:
                    // Each case preselects the entry's current value on the next page by matching
                    // TypeId against the entry's id; if the selectables have not arrived, the
                    // selection is null.
                    timeClockSelectableItemsDataTransfer.SelectedItem =
                        _selectableItems?.AvailableEmployees.FirstOrDefault(i => i.TypeId == _currentEntry.UserId);
                    break;

                case TimeClockSelectableItemType.Activity:
                    timeClockSelectableItemsDataTransfer.SelectedItem =
                         _selectableItems?.AvailableActivities.FirstOrDefault(i => i.TypeId == _currentEntry.CostCodeId);
                    break;

                case TimeClockSelectableItemType.EntryType:
                    timeClockSelectableItemsDataTransfer.SelectedItem =
                        _selectableItems?.AvailableEntryTypes.FirstOrDefault(i => i.TypeId == _currentEntry.ContractorTimeEntryTypeId);
                    break;

                case TimeClockSelectableItemType.Project:
                    // Project alone falls back to a "No Project" item with TypeId -1, the same
                    // marker SetPickerDisplay maps back to the "No Project" name.
                    timeClockSelectableItemsDataTransfer.SelectedItem =
                        _selectableItems?.AvailableProjects.FirstOrDefault(i => i.TypeId == _currentEntry.ProjectId) ??
                        new SelectableItemDisplayModel()
                        {
                            Description = "No Project",
                            TypeId = -1
                        };
                    break;
            }

            await NavigationHelper.NavigateAsync<ITimeClockSelectableItemsPageViewModel>(Navigation, timeClockSelectableItemsDataTransfer);
        }

        /// <summary>
        /// Writes the chosen item into the entry and records whether its id actually changed, which
        /// decides the reload and the forwarding below.
        /// </summary>
        private void SetPickerDisplay(TimeClockSelectableItemType itemType, SelectableItemDisplayModel selectedItem)
        {
            var hasChangedSelectedItem = false;

            switch (itemType)
            {
                case TimeClockSelectableItemType.Employee:
                    // The whole description goes into the first name and the last name is cleared,
                    // so the full display name lives in one field.
                    _currentEntry.UserFirstName = selectedItem.Description;
                    _currentEntry.UserLastName = string.Empty;
                    hasChangedSelectedItem = _currentEntry.UserId != selectedItem.TypeId;
                    _currentEntry.UserId = selectedItem.TypeId;
                    // A new employee can mean a new time zone, so the employee used by
                    // IsEntryInDifferentTimeZone is looked up again.
                    UpdateCurrentEmployeeLocalVariable();
                    break;

                case TimeClockSelectableItemType.Project:
                    _currentEntry.ProjectName = selectedItem.TypeId == -1 ? "No Project" : selectedItem.Description;
                    hasChangedSelectedItem = _currentEntry.ProjectId != selectedItem.TypeId;
                    _currentEntry.ProjectId = selectedItem.TypeId;
                    break;

                case TimeClockSelectableItemType.Activity:
                    _currentEntry.CostCodeName = selectedItem.Description;
                    hasChangedSelectedItem = _currentEntry.CostCodeId != selectedItem.TypeId;
                    _currentEntry.CostCodeId = selectedItem.TypeId;
                    break;

                case TimeClockSelectableItemType.EntryType:
                    _currentEntry.ContractorTimeEntryTypeName = selectedItem.Description;
                    hasChangedSelectedItem = _currentEntry.ContractorTimeEntryTypeId != selectedItem.TypeId;
                    _currentEntry.ContractorTimeEntryTypeId = selectedItem.TypeId;
                    break;
            }

            // Reruns LoadDataAsync so the displayed names and the time zone warning follow the new
            // selection.
            if (hasChangedSelectedItem)
                Load.Execute(null);

            // The new time clock page gets the selection when it changed, and always while adding
            // a new entry.
            if (hasChangedSelectedItem || _isFromAddNewEntry)
            {
                var dataToSend = new Tuple<TimeClockSelectableItemType, SelectableItemDisplayModel>(itemType, selectedItem);
                NavigationHelper.SendDataToModel<IAddEditTimeEntryPageViewModel, INewTimeClockViewModel>(dataToSend);
            }
        }

        /// <summary>
        /// A manager's entry can belong to another employee, whose zone comes from the helper's
        /// list; a lookup miss keeps the previous value. Others edit only their own entries, so
        /// their own offset and DST flag are copied and no warning appears.
        /// </summary>
        private void UpdateCurrentEmployeeLocalVariable()
        {
            if (CanManageTimeClock)
            {
                var currentEntryEmployee = _timeClockHelper.AvailableEmployeesWithTimeZone.FirstOrDefault(user => user.ItemId == _currentEntry.UserId);
                if (currentEntryEmployee != null)
                    _currentEntryEmployee = currentEntryEmployee;
            }
            else
            {
                _currentEntryEmployee = new TimeClockUser()
                {
                    GMTOffset = UserInfo.GMTOffset,
                    ObservesDST = UserInfo.ObservesDST,
                };
            }
        }

        /// <summary>
        /// Choosing total hours directly clears both clock times, so the entry is saved as a
        /// duration only. For example, 2:00 gives _loggedTime 7,200,000 ms.
        /// </summary>
        private async Task UpdateDisplayValuesFromLoggedTimeAsync(TimeSpan? selectedValue)
        {
            TotalHoursDisplay = selectedValue;
            IsTotalHoursNegative = false;
            ClockInDisplay = null;
            ClockOutDisplay = null;
            if (TotalHoursDisplay.HasValue)
                _loggedTime = (int)TotalHoursDisplay.Value.TotalMilliseconds;

            await Task.CompletedTask;
        }

        /// <summary>
        /// Copies the edited fields into _currentEntry before saving. Without a date it changes
        /// nothing, and ValidateTimeEntryAsync has already rejected that case.
        /// </summary>
        private void UpdateLocalCurrentEntry()
        {
            if (!EntryDate.HasValue)
                return;

            var utcEntryDate = EntryDate.Value.ToSpecificDateTimeKind(DateTimeKind.Unspecified);
            // A start counts as changed when the date differs or the picked minute of the day
            // differs from the stored one. For example, a stored 08:15 (495 min) against a picked
            // 08:30 (510 min) is a change.
            var isStartTimeChanged = EntryDate != _currentEntry.StartTime || (
                    ClockInDisplay.HasValue &&
                    _currentEntry.StartTime.HasValue &&
                    (int)ClockInDisplay.Value.TotalMinutes != (int)(_currentEntry.StartTime.Value - _currentEntry.StartTime.Value.Date).TotalMinutes
                );

            var isEndTimeChanged = EntryDate != _currentEntry.StartTime || (
                    ClockOutDisplay.HasValue &&
                    _currentEntry.EndTime.HasValue &&
                    (int)ClockOutDisplay.Value.TotalMinutes != (int)(_currentEntry.EndTime.Value - _currentEntry.EndTime.Value.Date).TotalMinutes
                );

            // Every negative project id is stored as -1, the marker used for "No Project".
            _currentEntry.ProjectId = _currentEntry.ProjectId < 0 ? -1 : _currentEntry.ProjectId;
            // No clock in gives midnight of the entry date. A changed start gives date plus the
            // picked time. Otherwise the stored start, with its seconds, is kept unchanged.
            _currentEntry.StartTime = ClockInDisplay == null ? utcEntryDate.Date :
                                                              isStartTimeChanged ? utcEntryDate.Date.Add((TimeSpan)ClockInDisplay) : _currentEntry.StartTime;
            // With no clock out, EndTime is cleared, and it is rebuilt from the date only when it
            // changed.
            _currentEntry.EndTime = ClockOutDisplay == null ? (DateTime?)null :
                                                              isEndTimeChanged ? utcEntryDate.Date.Add((TimeSpan)ClockOutDisplay) : _currentEntry.EndTime;

            // Tells the service whether the entry is a start and end pair; InitializeUIFieldsAsync
            // reads this flag to decide whether to show clock times.
            _currentEntry.AreHoursCalculated = ClockInDisplay != null && ClockOutDisplay != null;
            _currentEntry.LoggedTime = _loggedTime;
            _currentEntry.Note = Note;
        }

        private async Task UpdateTimeClockEntryAsync(bool shouldOverlapTimeEntries)
        {
            IsBusy = true;
            // The generic error dialog is built up front so the catch block and the missing-result
            // path can reuse it; its Content is replaced when the service returns specific codes.
            var validationError = new ValidationErrorModel()
            {
                Title = GetTranslation("Oops_Error_Title"),
                Content = GetTranslation("ErrorCodeTC-2001")
            };

            try
            {
                if (!await ValidateTimeEntryAsync())
                    return;

                UpdateLocalCurrentEntry();

                var operationResult = await _timeClockService.UpdateTimeClockEntry(_currentEntry, ReasonForChange, shouldOverlapTimeEntries, false);
                if (!operationResult.ValidationError)
                {
                    _currentEntry.TimeEntryId = operationResult.ItemId;
                    // The service result carries the saved id, which is needed for new entries;
                    // the entry is then re-read so the following pages get the stored version.
                    _currentEntry = await _timeClockRepository.GetTimeClockEntryDetails(_currentEntry.TimeEntryId.GetValueOrDefault());
                    if (_currentEntry == null)
                    {
                        await DisplayErrorMessage(validationError);
                        return;
                    }

                    LogEvent("Update Time Clock Entry", UserData.UserId.ToString(), _currentEntry.TimeEntryId.ToString());
                    IsTimeZoneWarningVisible = false;
                    // Both list pages are told to refresh before navigating away.
                    NavigationHelper.SendDataToModel<IAddEditTimeEntryPageViewModel, ITimeClockEntriesViewModel>(true);
                    NavigationHelper.SendDataToModel<IAddEditTimeEntryPageViewModel, INewTimeClockViewModel>(true);

                    // A new entry replaces this page with its details page. An edit instead hands
                    // the updated entry back to the details page and pops.
                    if (_isFromAddNewEntry)
                        await NavigationHelper.NavigateAndRemovePreviousAsync<ITimeEntryDetailsPageViewModel>(
                            Navigation,
                            new Tuple<TimeClockEntry, bool, bool>(_currentEntry, CanManageTimeClock, true));
                    else
                    {
                        NavigationHelper.SendDataToModel<IAddEditTimeEntryPageViewModel, ITimeEntryDetailsPageViewModel>(_currentEntry);
                        await NavigationHelper.PopAsync(Navigation);
                    }
                }
                else
                {
                    // Overlap is offered as a choice only when it is the sole error and the user
                    // has not already agreed. The retry passes true, so this branch cannot repeat.
                    if (operationResult.ValidationErrorList.Length == 1 && operationResult.ValidationErrorList.Contains(Constants.PresentationConstants.ErrorCodes.OverlappingTimeEntryExists) && !shouldOverlapTimeEntries)
                    {
                        // Cleared before the confirmation so the page is not shown busy while
                        // waiting for the answer; the retry sets and clears IsBusy itself.
                        IsBusy = false;
                        if (await ConfirmAsync($"{GetTranslation("Adjust_Other_Entries_Title")}?", GetTranslation("Adjust_Other_Entries_Body"), GetTranslation("Yes"), GetTranslation("No")))
                            await UpdateTimeClockEntryAsync(true);
                    }
                    else
                    {
                        if (operationResult.ValidationErrorList.Contains(Constants.PresentationConstants.ErrorCodes.AdjustingOverlappingTimeEntryNotAllowed))
                            LogEvent("TimeClockFutureOverlappingEntryExists");

                        // All returned codes are turned into messages and shown together in the
                        // dialog built at the start.
                        var validationErrorMessages = _validationHelper.GetTimeClockErroMessages(operationResult.ValidationErrorList.ToList());
                        validationError.Content = validationErrorMessages;
                        await DisplayErrorMessage(validationError);

                        // An outdated entry can no longer be saved from here, so the list, new
                        // time clock and details pages are told to refresh and this page closes.
                        if (operationResult.ValidationErrorList.Contains(Constants.PresentationConstants.ErrorCodes.TimeEntryOutDated))
                        {
                            NavigationHelper.SendDataToModel<IAddEditTimeEntryPageViewModel, ITimeClockEntriesViewModel>(true);
                            NavigationHelper.SendDataToModel<IAddEditTimeEntryPageViewModel, INewTimeClockViewModel>(true);
                            NavigationHelper.SendDataToModel<IAddEditTimeEntryPageViewModel, ITimeEntryDetailsPageViewModel>(true);
                            await NavigationHelper.PopAsync(Navigation);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The failure is reported through ErrorHappened, ShowErrorScreen is left false,
                // and the user sees the generic dialog instead.
                ErrorHappened(ex);
                ShowErrorScreen = false;
                await DisplayErrorMessage(validationError);
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Updates one clock time, then derives the total when both are set. For example, 09:00 to
        /// 17:30 gives 8:30 and _loggedTime 30,600,000 ms; clearing either time clears the total.
        /// </summary>
        private async Task UpdateTimeDisplayValuesAsync(bool isFromClockIn, TimeSpan? selectedValue)
        {
            if (isFromClockIn)
                ClockInDisplay = selectedValue;
            else
                ClockOutDisplay = selectedValue;

            if (!ClockInDisplay.HasValue || !ClockOutDisplay.HasValue)
            {
                TotalHoursDisplay = null;
                _loggedTime = 0;
                return;
            }

            // Both times are placed on the same day, so a clock out at or before clock in
            // (including equal times) is not read as an overnight shift.
            var startTime = DateTime.Today.Add((TimeSpan)ClockInDisplay);
            var endTime = DateTime.Today.Add((TimeSpan)ClockOutDisplay);

            if (endTime.Subtract(startTime).TotalMinutes <= 0)
            {
                _loggedTime = 0;
                TotalHoursDisplay = null;
                // Only the value just picked is cleared, so the earlier valid time stays, and
                // IsTotalHoursNegative shows the warning.
                if (isFromClockIn)
                    ClockInDisplay = null;
                else
                    ClockOutDisplay = null;
                IsTotalHoursNegative = true;
            }
            else
            {
                IsTotalHoursNegative = false;
                _loggedTime = (int)endTime.Subtract(startTime).TotalMilliseconds;
                TotalHoursDisplay = _dateTimeHelper.GetTimeClockFormattedHoursAndMinutesTimeSpan(startTime, endTime);
            }

            await Task.CompletedTask;
        }

        private async Task UpdateUIFieldsAsync()
        {
            // The employee name comes only from the selectables. The other three names prefer the
            // entry's non-blank stored name and fall back to the helper's previously selected id.
            SelectedEmployeeName = _selectableItems?.AvailableEmployees.FirstOrDefault(i => i.TypeId == _currentEntry.UserId)?.Description;

            SelectedActivityName = !_currentEntry.CostCodeName?.IsBlank() ?? false ? _currentEntry.CostCodeName : _selectableItems?.AvailableActivities.FirstOrDefault(i => i.TypeId == _timeClockHelper.PreviouslySelectedActivityId)?.Description;

            SelectedEntryTypeName = !_currentEntry.ContractorTimeEntryTypeName?.IsBlank() ?? false ? _currentEntry.ContractorTimeEntryTypeName : _selectableItems?.AvailableEntryTypes.FirstOrDefault(i => i.TypeId == _timeClockHelper.PreviouslySelectedEntryTypeId)?.Description;

            // Project falls back once more to the translated "No Project" text when no name is
            // found at all.
            SelectedProjectName = (!_currentEntry.ProjectName?.IsBlank() ?? false ? _currentEntry.ProjectName : _selectableItems?.AvailableProjects.FirstOrDefault(i => i.TypeId == _timeClockHelper.PreviouslySelectedProjectId)?.Description) ?? GetTranslation("No Project");
            IsTimeZoneWarningVisible = IsEntryInDifferentTimeZone();
            IsTotalHoursNegative = false;
            await Task.CompletedTask;
        }

        private async Task<bool> ValidateTimeEntryAsync()
        {
            // Every local problem is collected so that one dialog lists them all.
            var errorCodes = new List<int>();
            var validationError = new ValidationErrorModel()
            {
                Title = GetTranslation("Oops_Error_Title")
            };

            // Code -1705 is added when no date is chosen, and -1710 when the date is after today's
            // local date.
            if (!EntryDate.HasValue)
                errorCodes.Add(-1705);
            else if (EntryDate.GetValueOrDefault().Date > DateTime.Now.Date)
                errorCodes.Add(-1710);

            // Code -1708 is added when no positive duration is set, unless the entry is still
            // running.
            if ((_loggedTime == null || _loggedTime <= 0) && !IsEditingLiveEntry)
                errorCodes.Add(-1708);

            if (errorCodes.Any())
            {
                validationError.Content = _validationHelper.GetTimeClockErroMessages(errorCodes);
                await DisplayErrorMessage(validationError);
                return false;
            }

            // The entry type and activity check runs only after the basic checks pass, so at most
            // one dialog appears per attempt.
            return await ValidateEntryTypeAndActivityType();
        }

        private async Task<bool> ValidateEntryTypeAndActivityType()
        {
            var inValidTypeContent = string.Empty;
            var hasInvalidTimeEntryOrCostCodeType = false;

            // The value -9999999 in either id produces the matching message; both together produce
            // the combined message.
            if (_currentEntry.ContractorTimeEntryTypeId is -9999999)
            {
                if (_currentEntry.CostCodeId is -9999999)
                {
                    hasInvalidTimeEntryOrCostCodeType = true;
                    inValidTypeContent = "Invalid Time Entry and Activity Type. Please select a valid Time Entry and Activity Type.";
                }
                else
                {
                    hasInvalidTimeEntryOrCostCodeType = true;
                    inValidTypeContent = "Invalid Time Entry Type. Please select a valid Time Entry Type.";
                }
            }
            else if (_currentEntry.CostCodeId is -9999999)
            {
                hasInvalidTimeEntryOrCostCodeType = true;
                inValidTypeContent = "Invalid Activity Type. Please select a valid Activity Type.";
            }

            if (!hasInvalidTimeEntryOrCostCodeType)
                return true;

            var validationError = new ValidationErrorModel
            {
                Title = GetTranslation("Oops_Error_Title"),
                Content = inValidTypeContent
            };

            await DisplayErrorMessage(validationError);

            // The event carries the user and project ids joined by a dash.
            var reportingProperties = new Dictionary<string, string>
            {
                { "UserId-ProjectId", $"{UserInfo.UserOId}-{_currentEntry.ProjectId}" }
            };
            LogEvent("AddEditTimeEntryPage Invalid CostCode or EntryType: ", reportingProperties);

            // The names are blanked so the page shows no invalid type or activity and the user has
            // to choose again.
            SelectedEntryTypeName = string.Empty;
            SelectedActivityName = string.Empty;
            return false;
        }

        #endregion Private Methods
    }
}
