/*
 * Builds the main tab bar for the signed-in user and tracks which tab is selected. The Load
 * command runs LoadAsync, which returns early when tabs already exist and no refresh is due. On a
 * cold start it stores release-toggle flags and starts background jobs. Otherwise it refreshes
 * permissions and feature data and may divert to a forced-update page. It then branches on the
 * user type to fill TabPageNames, and for contractors MoreItems as well. UpdateDefaultPosition
 * broadcasts tab changes only once a load has finished, and an "AppStatusChanged" message can
 * clear LastRefreshTime.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Autofac;
using SyreRa.Core.Entities.Constants;
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Events;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Interfaces.BackgroundServices;
using SyreRa.Core.Entities.Interfaces.Data;
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.Core.Entities.Interfaces.Repositories.Projects;
using SyreRa.Core.Entities.Requests.Features;
using SyreRa.Core.Entities.Responses.Projects;
using SyreRa.Core.Initializers;
using SyreRa.UI.Entities.Commands;
using SyreRa.UI.Entities.Interfaces.Auth;
using SyreRa.UI.Entities.Interfaces.Common;
using SyreRa.UI.Entities.Interfaces.DeadEnds;
using SyreRa.UI.Entities.Interfaces.MainTabs;
using SyreRa.UI.Entities.Interfaces.Navigation;
using SyreRa.UI.Entities.PageModels.Base;
using MvvmHelpers;
using Xamarin.Forms;

namespace SyreRa.UI.Entities.PageModels
{
    public class MainTabPageViewModel : NavigatingViewModel, IMainTabPageViewModel
    {
        #region Fields

        /// <summary>
        /// Index of the selected tab; LoadForContractorAsync resets it to 0 when the number of tabs
        /// changes.
        /// </summary>
        private int _defaultPosition;
        private readonly IFeatureHelper _featureHelper;
        /// <summary>
        /// Starts false, is set false at the start of each full load, and is set true in
        /// LoadAsync's finally block, so it becomes true even when the load throws or returns
        /// early.
        /// </summary>
        private bool _hasFinishedLoading;
        private readonly IPermissionsHelper _permissionsHelper;
        private readonly IPersistedDataWrapper _persistedDataHelper;
        private readonly IProjectServiceRepository _projectService;
        private ProjectBasicInfo _singleProjectInfo;
        private readonly IVersionHelper _versionHelper;
        private readonly IAnalyticsService _analyticsService;
        private readonly ISyreRaJobManager _syreRaJobManager;
        /// <summary>
        /// Set by the TransferredData setter and cleared in LoadAsync only after the cold-start
        /// branch completes and before the user-type switch.
        /// </summary>
        private bool _isColdStart;
        private bool _isASingleProjectClient;
        /// <summary>
        /// Extra pages for the contractor More tab; filled only by LoadForContractorAsync.
        /// </summary>
        private List<string> _moreItems;

        #endregion

        #region .ctors

        public MainTabPageViewModel(
            IFeatureHelper featureHelper,
            IPermissionsHelper permissionsHelper,
            IPersistedDataWrapper persistedDataHelper,
            IProjectServiceRepository projectService,
            IVersionHelper versionHelper,
            IAnalyticsService analyticsService,
            IMessageDialogService dialogService,
            IUserDataHelper userDataHelper,
            INavigationHelper navigationHelper,
            ISyreRaJobManager syreRaJobManager) : base(
                analyticsService,
                dialogService,
                userDataHelper,
                navigationHelper)
        {
            _featureHelper = featureHelper;
            _permissionsHelper = permissionsHelper;
            _persistedDataHelper = persistedDataHelper;
            _projectService = projectService;
            _versionHelper = versionHelper;
            _analyticsService = analyticsService;
            _syreRaJobManager = syreRaJobManager;
            DefaultPosition = 0;
            MoreItems = new List<string>();
            // The command parameter is cast to bool? in LoadAsync, so a null parameter means fetch
            // from the service.
            Load = new Command(async o => await LoadAsync(o));
            TabPageNames = new ObservableRangeCollection<string>();
            // The parameter must be a boxed int, because it is unboxed directly.
            UpdateDefaultPosition = new Command(async o => await UpdateDefaultPositionAsync((int)o));
            // Listens for "AppStatusChanged" from any sender type.
            MessagingCenter.Instance.Subscribe<object, MessageEventArgs>(this, "AppStatusChanged", OnAppStatusChanged, null);
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Reacts only while offline storage is disabled; an "Offline" or "LocalOnly" message sets
        /// LastRefreshTime to DateTime.MinValue, and other messages are ignored.
        /// </summary>
        void OnAppStatusChanged(object sender, MessageEventArgs e)
        {
            if (IsOfflineStorageEnabled)
                return;

            switch (e.Message)
            {
                case "Offline":
                case "LocalOnly":
                    LastRefreshTime = DateTime.MinValue;
                    break;
                default:
                    //Do nothing
                    break;
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// The assigned value is discarded; any assignment, including null, marks the next load as
        /// a cold start.
        /// </summary>
        public override object TransferredData
        {
            set => _isColdStart = true;
        }

        public int DefaultPosition
        {
            get => _defaultPosition;
            set
            {
                _defaultPosition = value;
                OnPropertyChanged(nameof(DefaultPosition));
            }
        }

        public ProjectBasicInfo SingleProjectInfo
        {
            get => _singleProjectInfo;
            private set
            {
                _singleProjectInfo = value;
                OnPropertyChanged(nameof(SingleProjectInfo));
            }
        }

        public bool IsASingleProjectClient
        {
            get => _isASingleProjectClient;
            private set
            {
                _isASingleProjectClient = value;
                OnPropertyChanged(nameof(IsASingleProjectClient));
            }
        }

        public List<string> MoreItems
        {
            get => _moreItems;
            private set
            {
                _moreItems = value;
                OnPropertyChanged(nameof(MoreItems));
            }
        }

        public ObservableRangeCollection<string> TabPageNames { get; }

        #endregion

        #region Methods

        /// <summary>
        /// Resets the tab and project state, but DefaultPosition keeps its value.
        /// </summary>
        protected override Task ClearModelData()
        {
            TabPageNames.Clear();
            SingleProjectInfo = null;
            IsASingleProjectClient = false;
            MoreItems.Clear();

            return Task.CompletedTask;
        }

        public ICommand UpdateDefaultPosition { get; }

        /// <summary>
        /// Stores the offline storage and offline time-clock flags from their release toggles.
        /// While the app is offline, the stored values are left unchanged.
        /// </summary>
        private async Task LoadAndSetReleaseToggleDataAsync()
        {
            // Any exception is logged and swallowed, so LoadAsync carries on. If the second toggle
            // fails, the first toggle's value is already persisted.
            try
            {
                if (IsAppOffline) return;

                foreach (var (toggleName, settingsKey) in new[]
                         {
                             (ReleaseToggleNames.MobileOfflineStorage, SettingsKeys.IsOfflineStorageEnabledKey),
                             (ReleaseToggleNames.MobileOfflineTimeClock, SettingsKeys.IsOfflineTimeClockEnabledKey)
                         })
                {
                    // Uses -1 as the contractor id when UserData is null.
                    var request = new GetReleaseToggleEnabledRequest { ContractorId = UserData?.ContractorId ?? -1, ReleaseToggleName = toggleName };
                    // Each toggle's result is persisted under its paired settings key, in array
                    // order.
                    _persistedDataHelper.PersistObject(settingsKey, await _featureHelper.IsReleaseToggleEnabled(request, true));
                }
            }
            catch (Exception ex)
            {
                LogException(ex, null);
            }
        }

        #endregion

        #region Commands

        /// <summary>
        /// Hides the base LoadAsync with new. The order is: user flag, refresh check, analytics id,
        /// cold-start or warm-start work, then tabs for the user type.
        /// </summary>
        new async Task LoadAsync(object shouldFetchFromService)
        {
            // Runs before the refresh check, so the flag is updated on every Load, even when
            // nothing reloads.
            SetForDalravexUser();

            var refreshRequired = NeedsToRefresh(TimeSpan.FromSeconds(ClientConstants.NeedsToRefreshTimeInSeconds));
            // Skips the load only when tabs are already built and NeedsToRefresh reports no
            // refresh is due.
            if (TabPageNames.Any() && !refreshRequired)
                return;

            _hasFinishedLoading = false;
            try
            {
                // UserData must be non-null here; otherwise the exception goes to the catch below
                // and no tabs are built.
                _analyticsService.SetUserId(UserData.UserId.ToString());

                // A cold start skips the permission update, the feature-data load and the version
                // check.
                if (_isColdStart)
                {
                    await LoadAndSetReleaseToggleDataAsync();
                    _syreRaJobManager.StartAll();
                }
                else
                {
                    await _permissionsHelper.UpdatePermissions();
                    await _featureHelper.LoadFeatureData(UserData.ContractorId);

                    if (await _versionHelper.IsLatestVersionBreaking())
                    {
                        // LastRefreshTime is stamped before leaving for the update page. The
                        // return inside try still runs the finally block, so _hasFinishedLoading
                        // ends up true while no tabs are built.
                        LastRefreshTime = DateTime.UtcNow;
                        NavigationHelper.SetMainPage<IForceAppUpdatePageViewModel>(
                            Application.Current,
                            false,
                            null,
                            true,
                            null);
                        return;
                    }
                }

                // Reached only when neither branch above returned early, so a forced-update exit
                // keeps the cold-start flag.
                _isColdStart = false;
                switch (UserData.CurrentUserType)
                {
                    case UserType.Contractor:
                        LogEvent("NavigateToMainContractor");
                        // A null command parameter becomes true, which means fetch from the
                        // service.
                        await LoadForContractorAsync((bool?)shouldFetchFromService ?? true);
                        break;
                    case UserType.OneTimeClient:
                        LogEvent("NavigateToMainSingleProject");
                        await LoadForClientAsync((bool?)shouldFetchFromService ?? true);
                        break;
                    case UserType.Partner:
                        LogEvent("NavigateToMain");
                        await LoadForPartnerAsync();
                        break;
                    // An unrecognised user type shows a generic error and then replaces the main
                    // page with sign-in. It returns before LastRefreshTime is stamped.
                    default:
                        await DisplayMessage(
                            GetTranslation("Default_Error_Title"),
                            GetTranslation("Default_Error_Body"));

                        CoreInitializer.Container
                            .Resolve<INavigationHelper>()
                            .SetMainPage<ISignInPageViewModel>(
                                Application.Current,
                                false,
                                null,
                                true,
                                null);
                        return;
                }

                // Stamped only after a tab branch completes, so a failed load is not treated as
                // fresh by the next refresh check.
                LastRefreshTime = DateTime.UtcNow;
                ShowErrorScreen = false;
            }
            catch (Exception ex)
            {
                // Logs the exception; LastRefreshTime and ShowErrorScreen are left unchanged.
                LogException(ex);
            }
            finally
            {
                _hasFinishedLoading = true;
            }
        }

        /// <summary>
        /// Clients always get the same three tabs. SingleProjectInfo is the first project, or null
        /// when the project list is empty.
        /// </summary>
        async Task LoadForClientAsync(bool shouldFetchFromService)
        {
            // The second argument is the default list of Accepted, Prospective and Other, for when
            // no filters are persisted under "ProjectStatusFilters".
            var statusFilters = _persistedDataHelper.GetObject<List<ProjectStatus>>("ProjectStatusFilters",
                new List<ProjectStatus>
                {
                    ProjectStatus.Accepted,
                    ProjectStatus.Prospective,
                    ProjectStatus.Other
                });

            var projects = await
                _projectService.GetProjectsWithContractor(statusFilters, shouldFetchFromService);
            // True only for exactly one project; with two projects it is false, while
            // SingleProjectInfo still holds the first one.
            IsASingleProjectClient = projects.Count == 1;
            SingleProjectInfo = projects.FirstOrDefault();

            TabPageNames.ReplaceRange(new[]
            {
                "ProjectsPage",
                "CommunicationsPage",
                "Settings"
            });
        }

        /// <summary>
        /// Builds the tabs in a fixed order from permissions, subscriptions and project count:
        /// Projects, TimeClock, Communications, Task, Contacts, Settings. This gives between three
        /// and six names before any overflow handling.
        /// </summary>
        async Task LoadForContractorAsync(bool shouldFetchFromService)
        {
            var pageNames = new List<string>();

            // A null Permissions object counts as no contacts access.
            var hasContactsAccess = _permissionsHelper.Permissions?.CanViewContacts == true;

            var hasTimeClockSubscription =
                await _featureHelper.IsFeatureEnabled(FeatureType.SubscriptionTimeClock, UserData.ContractorId);

            var hasCeoDashboardSubscription =
                await _featureHelper.IsFeatureEnabled(FeatureType.CeoDashboard, UserData.ContractorId);

            var statusFilters = _persistedDataHelper.GetObject<List<ProjectStatus>>("ProjectStatusFilters",
                new List<ProjectStatus>
                {
                    ProjectStatus.Accepted,
                    ProjectStatus.Prospective,
                    ProjectStatus.Other
                });
            var projects = await
                _projectService.GetProjectsWithContractor(statusFilters, shouldFetchFromService);
            // A null or empty project list hides the Projects tab.
            var hasProjectAccess = projects?.Any() == true;

            if (hasProjectAccess)
                pageNames.Add("ProjectsPage");

            if (hasTimeClockSubscription)
                pageNames.Add("TimeClockPageNative");

            pageNames.Add("CommunicationsPage");

            pageNames.Add("TaskPage");

            if (hasContactsAccess)
                pageNames.Add("ContactsPage");

            pageNames.Add("Settings");

            MoreItems.Clear();

            // Example with every flag set: the six names split into Projects, TimeClock,
            // Communications, Task and MoreTabsPage, and MoreItems gets Contacts and CeoDashboard.
            // Example with five names, no project access and no CEO subscription: all five stay as
            // tabs.
            if (pageNames.Count >= 5)
            {
                if (hasCeoDashboardSubscription || (hasContactsAccess && hasProjectAccess))
                {
                    // Whatever follows the first four is dropped from the tab bar; the More tab is
                    // the settings page. Contacts, when it left the tab bar, and the CEO dashboard
                    // are added to MoreItems.
                    var overflowPages = pageNames.Skip(4).ToList();
                    pageNames = pageNames.Take(4).ToList();
                    pageNames.Add("MoreTabsPage");

                    // MoreItems is cleared above on each contractor load, then filled here.
                    if (overflowPages.Contains("ContactsPage"))
                        MoreItems.Add("ContactsPage");
                    if (hasCeoDashboardSubscription)
                        MoreItems.Add("CeoDashboardPage");
                }
            }

            // The comparison is against the old TabPageNames, before the replace below. When the
            // tab count changes, a selected index other than 0 falls back to the first tab.
            if (DefaultPosition != 0 && pageNames.Count != TabPageNames.Count)
            {
                DefaultPosition = 0;
            }

            TabPageNames.ReplaceRange(pageNames);

            await Task.CompletedTask;
        }

        /// <summary>
        /// Partners get the same fixed three tabs as clients; MoreItems is not touched here.
        /// </summary>
        async Task LoadForPartnerAsync()
        {
            TabPageNames.ReplaceRange(new[]
            {
                "ProjectsPage",
                "CommunicationsPage",
                "Settings"
            });

            await Task.CompletedTask;
        }

        /// <summary>
        /// The index must fall within TabPageNames. Before any load has finished, the call is
        /// ignored and DefaultPosition does not change.
        /// </summary>
        async Task UpdateDefaultPositionAsync(int i)
        {
            //Don't send if we haven't finished loading the TabPageNames
            if (_hasFinishedLoading)
            {
                var newTabName = TabPageNames[i];
                // Subscribers receive the new tab's name before DefaultPosition changes.
                MessagingCenter.Instance.Send(this, "MainTabPositionChanged", newTabName);
                DefaultPosition = i;
            }

            await Task.CompletedTask;
        }

        /// <summary>
        /// With no user data, the previous IsDalravexUser value is kept.
        /// </summary>
        void SetForDalravexUser()
        {
            if (UserData == null)
                return;
            ClientConstants.IsDalravexUser = (UserData.ContractorId == 10106);
        }

        #endregion
    }
}
