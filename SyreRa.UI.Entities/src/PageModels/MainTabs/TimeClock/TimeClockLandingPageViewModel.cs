/*
 * Drives the time clock landing screen for users who are neither Admin nor SuperAdmin. Load, Retry
 * and app status changes all go through LoadAsync, which reads a persisted offline flag and either
 * shows the offline-not-supported state or builds the clock and entries tabs. The tabs are built
 * once and reused until ClearModelData empties TabsList. The add-entry command prefills a new
 * TimeClockEntry from the time clock helper's earlier selections and navigates to the add/edit
 * page with it.
 */
using SyreRa.Components.MarkupExtensions;
using SyreRa.Core.Entities.Constants;
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Interfaces.Data;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.Core.Entities.Responses.TimeClock;
using SyreRa.UI.Entities.Commands;
using SyreRa.UI.Entities.Interfaces;
using SyreRa.UI.Entities.Interfaces.MainTabs.TimeClock;
using SyreRa.UI.Entities.Interfaces.Navigation;
using SyreRa.UI.Entities.PageModels.Base;
using SyreRa.UI.Entities.ViewModels;
using MvvmHelpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace SyreRa.UI.Entities.PageModels.MainTabs.TimeClock
{
    public class TimeClockLandingPageViewModel : NavigatingViewModel,
                                                 ITimeClockLandingPageViewModel
    {
        #region Fields

        //Dependency Injection
        private readonly ITimeClockHelper _timeClockHelper;
        private readonly IPermissionsHelper _permissionsHelper;
        private readonly IPersistedDataWrapper _persistedDataWrapper;

        #region Data Variables

        /// <summary>
        /// Backing store for TabsList; the constructor, tab construction and ClearModelData replace
        /// it with a new collection rather than mutating it.
        /// </summary>
        private ObservableRangeCollection<CustomTabViewModel> _tabsList = new ObservableRangeCollection<CustomTabViewModel>();

        #endregion

        #endregion

        #region Commands

        public ICommand AddNewTimeEntry { get; }

        #endregion

        #region Properties

        /// <summary>
        /// Data passed in through navigation is ignored; this page needs no input.
        /// </summary>
        public override object TransferredData
        {
            set { }
        }

        #endregion

        public TimeClockLandingPageViewModel(IPersistedDataWrapper persistedDataWrapper,
                                             IPermissionsHelper permissionsHelper,
                                             ITimeClockHelper timeClockHelper,
                                             IUserDataHelper userDataHelper,
                                             INavigationHelper navigationHelper) : base(userDataHelper: userDataHelper,
                                                                                        navigationHelper: navigationHelper)

        {
            _permissionsHelper = permissionsHelper;
            _timeClockHelper = timeClockHelper;
            _persistedDataWrapper = persistedDataWrapper;

            AddNewTimeEntry = BaseCommand.FromTask(async () => await NavigateToAddEditTimeEntryPageAsync());

            Load = BaseCommand.FromTask(async () => await LoadAsync());
            // Retry repeats the same load as Load, so a failed load can be retried without any
            // extra reset.
            Retry = BaseCommand.FromTask(async () => await LoadAsync());

            TabsList = new ObservableRangeCollection<CustomTabViewModel>();

            LocalStorageDocuments = new List<string>() { string.Empty };
        }

        #region Properties

        public ObservableRangeCollection<CustomTabViewModel> TabsList
        {
            get => _tabsList;
            // Raising PropertyChanged here lets bound tab views pick up a whole new collection,
            // since callers swap the instance instead of editing items.
            private set
            {
                _tabsList = value;
                OnPropertyChanged(nameof(TabsList));
            }
        }

        #endregion

        #region Private Methods

        private async Task LoadAsync()
        {
            try
            {
                // Admin and SuperAdmin users get no setup at all, yet the finally block still
                // marks the load completed with an empty tab list.
                if (UserData.CurrentUserType != UserType.Admin && UserData.CurrentUserType != UserType.SuperAdmin)
                {
                    IsBusy = true;

                    // A missing key yields false, so offline time clock stays disabled unless it
                    // was explicitly stored as enabled.
                    bool isOfflineTimeClockFeatureEnabled = _persistedDataWrapper.GetObject<bool>("IsOfflineTimeClockEnabled", false);

                    SetupUI(isOfflineTimeClockFeatureEnabled);

                    // No real asynchronous work happens here; the await only satisfies the async
                    // signature.
                    await Task.CompletedTask;
                }
            }
            finally
            {
                LoadCompleted = true;
                IsBusy = false;
            }
        }

        private void SetupUI(bool isOfflineTimeClockFeatureEnabled)
        {
            // Only the offline-and-disabled case blocks the tabs: offline with the flag false
            // shows the offline screen, while online, or offline with the flag true, builds the
            // tabs.
            if (IsAppOffline && !isOfflineTimeClockFeatureEnabled)
            {
                ShowOfflineNotSupportedScreen = true;
            }
            else
            {
                ShowOfflineNotSupportedScreen = false;
                ConstructTimeClockTabs();
            }
        }
        private void ConstructTimeClockTabs()
        {
            // Repeated loads, such as those from status changes, keep the existing views; only
            // ClearModelData makes the next load rebuild them.
            if (!TabsList.IsNull() && TabsList.Any())
            {
                //If it's already been constructed don't do it again!
                return;
            }

            // Each tab's view is resolved through NavigationHelper, which sets up its model before
            // returning the view.
            var fullTimeClockClockView = NavigationHelper.SetupModelAndGetView<INewTimeClockViewModel>();

            var full_timeClockView = NavigationHelper.SetupModelAndGetView<ITimeClockEntriesViewModel>();

            var allTabs = new CustomTabViewModel[]
                {
                    new CustomTabViewModel { TabHeader = TranslateExtension.GetValue("TimeClockTabs_Clock", false, false), TabPosition = 0, TemplatedView = fullTimeClockClockView },
                    new CustomTabViewModel { TabHeader = TranslateExtension.GetValue("TimeClockTabs_Entries", false, false), TabPosition = 1, TemplatedView = full_timeClockView }
                };

            TabsList = new ObservableRangeCollection<CustomTabViewModel>(allTabs);
        }

        /// <summary>
        /// The base handler runs first; the three listed status values reload the page, and any
        /// other value or a non-string status does nothing more.
        /// </summary>
        public override async void HandleAppStatusChanged(object statusConstants)
        {
            base.HandleAppStatusChanged(statusConstants);

            if (statusConstants is string appStatusValue)
            {
                switch (appStatusValue)
                {
                    case "Offline":
                    case "LocalOnly":
                    case "Online":

                        //Reload the data
                        await LoadAsync();

                        break;
                }

                await Task.CompletedTask;
            }
        }

        private async Task NavigateToAddEditTimeEntryPageAsync()
        {
            // If the current user is not among the available employees, currentUser is null and
            // the entry's UserId stays null.
            var currentUser = _timeClockHelper.AvailableEmployeesWithTimeZone.FirstOrDefault(i => i.ItemId == UserData.UserId);

            var newEntry = new TimeClockEntry
            {
                //Id of -1 designates that this is a brand new row
                TimeEntryId = -1,
                UserId = currentUser?.ItemId,
                AreHoursCalculated = false,
                ContractorId = UserData.ContractorId,
                ContractorTimeEntryTypeId = _timeClockHelper.PreviouslySelectedEntryTypeId,
                CostCodeId = _timeClockHelper.PreviouslySelectedActivityId,
                ProjectId = _timeClockHelper.PreviouslySelectedProjectId
            };

            var now = DateTime.Now;
            // Seconds and milliseconds are dropped, so a time of 14:37:52.345 becomes a start time
            // of 14:37:00.
            newEntry.StartTime = new DateTime(now.Year, now.Month, now.Day, now.Hour, now.Minute, 0);

            // Missing permissions count as not being allowed to manage the time clock.
            var userCanManageTimeClock = _permissionsHelper.Permissions?.CanManageTimeClock ?? false;

            // The add/edit page receives the prefilled entry, the manage permission and a true
            // third flag, all in one tuple.
            await NavigationHelper.NavigateAsync<IAddEditTimeEntryPageViewModel>(Navigation, new Tuple<TimeClockEntry, bool, bool>(newEntry, userCanManageTimeClock, true));
        }

        protected override Task ClearModelData()
        {
            // Emptying the list clears the guard in ConstructTimeClockTabs, so new tab views are
            // created on the next load.
            TabsList = new ObservableRangeCollection<CustomTabViewModel>();

            return Task.CompletedTask;
        }

        #endregion
    }
}
