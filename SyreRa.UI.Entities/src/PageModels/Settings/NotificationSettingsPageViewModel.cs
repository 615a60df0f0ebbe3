/*
 * Drives the notification settings screen. LoadDataAsync reads the registered device record and
 * the push settings (persisted cache first, settings service second), then the project groups, and
 * maps them onto bindable flags and summary strings. The single settings object in
 * _pushNotificationSettings is shared state: the toggle command edits and persists it, the types
 * page receives it by reference, and ReceiveData applies choices coming back from child pages
 * before writing it under the same key the load reads. Resetting removes that key and forces a
 * reload, so the next settings come from the service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using SyreRa.UI.Entities.Commands;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Interfaces.Data;
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.Core.Entities.Interfaces.Services;
using SyreRa.Core.Entities.Responses;
using SyreRa.Core.Entities.Responses.Projects;
using SyreRa.Core.Entities.Responses.SettingsNotification;
using SyreRa.UI.Entities.DataTransfer.Settings;
using SyreRa.UI.Entities.Interfaces;
using SyreRa.UI.Entities.Interfaces.Common;
using SyreRa.UI.Entities.Interfaces.Navigation;
using SyreRa.UI.Entities.Interfaces.Settings;
using SyreRa.UI.Entities.PageModels.Base;

namespace SyreRa.UI.Entities.PageModels.Settings
{
    public class NotificationSettingsPageViewModel : NavigatingViewModel, INotificationSettingsPageViewModel
    {
        private readonly IProjectClientService _projectClientService;
        private readonly IPersistedDataWrapper _persistedDataWrapper;
        private readonly ISettingsService _settingsService;
        /// <summary>
        /// Device record read from the persisted store. It is null until the first load and again
        /// after ClearModelData, and that null is what makes LoadDataAsync reread it.
        /// </summary>
        private MobileDeviceInformation _deviceInfo;
        private List<ProjectGroup> _projectGroups;
        private bool _areNotificationsActive;
        private bool _canFilterProjects;
        private bool _canToggleNotifications;
        private bool _hasDeviceToken;
        /// <summary>
        /// Mutable settings object shared with the types page and the persisted store; the changes
        /// made in this class are written back under "PushNotificationSettings".
        /// </summary>
        private DevicePushNotificationSettingsResult _pushNotificationSettings;
        private string _selectedNotificationTriggerTypeNames;
        private string _selectedProjectGroupName;

        public NotificationSettingsPageViewModel(IProjectClientService projectClientService, IPersistedDataWrapper persistedDataWrapper, ISettingsService settingsService,
                                                 IAnalyticsService analytics, IMessageDialogService dialog, IUserDataHelper userDataHelper, INavigationHelper navigationHelper)
            : base(analytics, dialog, userDataHelper, navigationHelper)
        {
            _projectClientService = projectClientService;
            _persistedDataWrapper = persistedDataWrapper;
            _settingsService = settingsService;
            // The short-circuit stops a null parameter from being cast. Only an explicit true
            // forces the push settings to be reread, and Retry behaves the same way.
            Load = BaseCommand.FromTask(async o => await LoadDataAsync(o.IsAssigned() && (bool)o));
            Retry = BaseCommand.FromTask(async o => await LoadDataAsync(o.IsAssigned() && (bool)o));
            NavigateToProjectSettingsPage = BaseCommand.FromTask(async o => await NavigateToProjectSettingsPageAsync());
            NavigateToTypeSettingsPage = BaseCommand.FromTask(async o => await NavigateToTypesSettingsPageAsync());
            ResetNotificationSettings = BaseCommand.FromTask(async o => await ResetNotificationSettingsAsync());
            // The parameter must be a bool; a null or non-bool value makes the cast throw.
            ToggleAreNotificationsActive = BaseCommand.FromTask(async o => await ToggleAreNotificationsActiveAsync((bool)o));
        }

        public bool HasDeviceToken
        {
            get => _hasDeviceToken;
            set
            {
                _hasDeviceToken = value;
                OnPropertyChanged(nameof(HasDeviceToken));
            }
        }

        public bool CanFilterProjects
        {
            get => _canFilterProjects;
            private set
            {
                _canFilterProjects = value;
                OnPropertyChanged(nameof(CanFilterProjects));
            }
        }

        public bool AreNotificationsActive
        {
            get => _areNotificationsActive;
            set
            {
                _areNotificationsActive = value;
                OnPropertyChanged(nameof(AreNotificationsActive));
            }
        }

        public bool CanToggleNotifications
        {
            get => _canToggleNotifications;
            private set
            {
                _canToggleNotifications = value;
                OnPropertyChanged(nameof(CanToggleNotifications));
            }
        }

        public string SelectedProjectGroupName
        {
            get => _selectedProjectGroupName;
            private set
            {
                _selectedProjectGroupName = value;
                OnPropertyChanged(nameof(SelectedProjectGroupName));
            }
        }

        public string SelectedNotificationTriggerTypeNames
        {
            get => _selectedNotificationTriggerTypeNames;
            private set
            {
                _selectedNotificationTriggerTypeNames = value;
                OnPropertyChanged(nameof(SelectedNotificationTriggerTypeNames));
            }
        }

        public ICommand ToggleAreNotificationsActive { get; }

        public ICommand NavigateToProjectSettingsPage { get; }

        public ICommand NavigateToTypeSettingsPage { get; }

        public ICommand ResetNotificationSettings { get; }

        /// <summary>
        /// Each source is fetched only when its cache is empty or NeedsToRefresh reports the
        /// five-minute window has passed; settings are also refetched on force. The load stops
        /// early in three places: missing settings or user info shows an error; no device token
        /// marks the load complete without enabling the toggle; a hidden project selector marks it
        /// complete without loading groups.
        /// </summary>
        private async Task LoadDataAsync(bool forceRefreshOfSettings = false)
        {
            // Computed once, before any reload, so all three caches share one staleness decision.
            // LastRefreshTime is set only on the paths that complete.
            var needsToRefresh = NeedsToRefresh(TimeSpan.FromMinutes(5));
            try
            {
                if (_deviceInfo.IsNull() || needsToRefresh)
                {
                    LoadCompleted = false;
                    IsBusy = true;
                    // A default record with a null first argument is passed as the fallback for a
                    // missing key.
                    _deviceInfo = _persistedDataWrapper.GetObject("RegisteredMobileDevice", new MobileDeviceInformation(null, default));
                }

                if (_pushNotificationSettings.IsNull() || needsToRefresh || forceRefreshOfSettings)
                {
                    LoadCompleted = false;
                    IsBusy = true;
                    // The persisted copy takes priority over the service. A forced refresh
                    // therefore still returns cached settings unless the key was removed first, as
                    // ResetNotificationSettingsAsync does.
                    var settings = _persistedDataWrapper.GetObject<DevicePushNotificationSettingsResult>("PushNotificationSettings") ?? await _settingsService.GetPushNotificationSettings();
                    _pushNotificationSettings = settings;
                }

                // This path returns with IsBusy still true; the finally block clears it.
                if (_pushNotificationSettings.IsNull() || UserInfo.IsNull())
                {
                    ShowErrorMessage("Please check your connection or try again later.");
                    return;
                }

                // A missing device record is treated as having no token.
                HasDeviceToken = _deviceInfo?.HasDeviceToken ?? false;
                if (!_hasDeviceToken)
                {
                    LastRefreshTime = DateTime.UtcNow;
                    LoadCompleted = true;
                    return;
                }

                CanToggleNotifications = true;
                // Both bindings invert the stored flags: NotificationPaused true shows
                // notifications as inactive, and HideProjectSelector true disables project
                // filtering.
                AreNotificationsActive = !_pushNotificationSettings.NotificationPaused;
                CanFilterProjects = !_pushNotificationSettings.HideProjectSelector;
                SelectedNotificationTriggerTypeNames = ConvertNotificationTriggerTypesToDescription(_pushNotificationSettings.NotificationTriggerTypeList);

                if (!_canFilterProjects)
                {
                    LastRefreshTime = DateTime.UtcNow;
                    LoadCompleted = true;
                    return;
                }

                // Groups are needed only for the selector, so they are fetched only after the hide
                // check has passed.
                if (_projectGroups.IsNull() || needsToRefresh)
                {
                    LoadCompleted = false;
                    IsBusy = true;
                    _projectGroups = await _projectClientService.GetProjectGroups();
                }

                // Null when the stored subcategory group id matches none of the loaded groups.
                SelectedProjectGroupName = GetProjectGroup()?.ProjectGroupName;

                LastRefreshTime = DateTime.UtcNow;

                ShowErrorScreen = false;
                LoadCompleted = true;
            }
            catch (Exception ex)
            {
                // Exceptions from the service calls go to the base error handling, and IsBusy is
                // still reset in finally.
                ErrorHappened(ex);
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Applies a choice returned by a child page; data that arrives before the settings are
        /// loaded is dropped. A ProjectGroup sets the source type, and sets the group id only for
        /// SubcategoryGroup, so choosing None or All keeps the previous id. A trigger type list
        /// replaces the stored list and refreshes the summary text. The settings are persisted
        /// after every call that gets past the null check, even when the data matches neither type.
        /// </summary>
        public override void ReceiveData<T>(object dataToReceive)
        {
            if (_pushNotificationSettings == null)
            {
                return;
            }

            if (dataToReceive is ProjectGroup projectGroup)
            {
                var typeFromGroup = projectGroup.ToNotificationSourceType();
                _pushNotificationSettings.NotificationSourceType = typeFromGroup;
                if (typeFromGroup == NotificationSourceType.SubcategoryGroup)
                {
                    _pushNotificationSettings.NotificationProjectGroupId = projectGroup.ContractorProjectGroupId;
                }
            }

            if (dataToReceive is List<NotificationTriggerType> notificationTriggerTypeList)
            {
                _pushNotificationSettings.NotificationTriggerTypeList = notificationTriggerTypeList;
                SelectedNotificationTriggerTypeNames = ConvertNotificationTriggerTypesToDescription(_pushNotificationSettings.NotificationTriggerTypeList);
            }

            _persistedDataWrapper.PersistObject("PushNotificationSettings", _pushNotificationSettings);
        }

        private async Task NavigateToTypesSettingsPageAsync()
        {
            LogEvent("NavigateToSettingsTypes", "");
            // The transfer holds a reference to the same settings object this model edits, not a
            // separate instance.
            var transfer = new TypesSettingsDataTransfer
            {
                NotificationSettings = _pushNotificationSettings,
                NotificationTriggerTypeList = _pushNotificationSettings.NotificationTriggerTypeList,
                UserType = UserData.CurrentUserType
            };
            // The transfer is handed to the target model before navigation starts.
            NavigationHelper.SendDataToModel<INotificationSettingsPageViewModel, ITypesSettingsPageViewModel>(transfer);
            await NavigationHelper.NavigateAsync<ITypesSettingsPageViewModel>(Navigation);
        }

        private async Task NavigateToProjectSettingsPageAsync()
        {
            // NoSelection and SourceType All map to ids 0 and 1, the same synthetic entries the
            // project page prepends, so the current choice can be matched there by id.
            var projectGroup = GetProjectGroup();
            var transfer = new ProjectSettingsDataTransfer
            {
                ProjectGroups = _projectGroups,
                SelectedGroup = projectGroup
            };
            NavigationHelper.SendDataToModel<INotificationSettingsPageViewModel, IProjectSettingsPageViewModel>(transfer);
            await NavigationHelper.NavigateAsync<IProjectSettingsPageViewModel>(Navigation);
            LogEvent("NavigateToSettingsProjectsPage", "");
        }

        /// <summary>
        /// A null or empty list yields an empty string. Otherwise the descriptions are joined with
        /// a comma and no space; for example, two trigger types give "first,second".
        /// </summary>
        private string ConvertNotificationTriggerTypesToDescription(List<NotificationTriggerType> notificationTriggerTypes)
        {
            var result = string.Empty;
            if (notificationTriggerTypes == null || !notificationTriggerTypes.Any())
            {
                return result;
            }

            var strings = notificationTriggerTypes.Select(TypesSettingsPageViewModel.ConvertTypeToDescription).ToList();
            result = string.Join(",", strings);
            return result;
        }

        /// <summary>
        /// Applies the switch optimistically and reverts both the bound flag and the stored flag if
        /// the service returns false. Example: active is true and the user switches it off, so
        /// NotificationPaused becomes true and is sent; on failure both flip back and an error
        /// dialog is shown. A call carrying the current value only disables and re-enables the
        /// toggle.
        /// </summary>
        private async Task ToggleAreNotificationsActiveAsync(bool areNotificationsActive)
        {
            try
            {
                // The toggle is disabled while the service call runs. The finally block re-enables
                // it, including after a rollback or an exception.
                CanToggleNotifications = false;
                if (AreNotificationsActive != areNotificationsActive)
                {
                    AreNotificationsActive = areNotificationsActive;
                    _pushNotificationSettings.NotificationPaused = !areNotificationsActive;

                    if (!await _settingsService.UpdatePushNotificationSettings(_pushNotificationSettings.NotificationPaused))
                    {
                        AreNotificationsActive = !AreNotificationsActive;
                        _pushNotificationSettings.NotificationPaused = !_pushNotificationSettings.NotificationPaused;
                        await DisplayMessage(GetTranslation("Default_Error_Title"), GetTranslation("Default_Error_Body"));
                        return;
                    }

                    // Only a change the service accepted is written to the cache here.
                    _persistedDataWrapper.PersistObject("PushNotificationSettings", _pushNotificationSettings);
                }
            }
            finally
            {
                CanToggleNotifications = true;
            }
        }

        private async Task ResetNotificationSettingsAsync()
        {
            // On a false result nothing is cleared and no message is shown.
            if (!await _settingsService.ResetNotificationSettings(_deviceInfo))
                return;

            // Removing the cached key lets the forced reload below fetch settings from the service
            // instead of the persisted copy.
            _persistedDataWrapper.RemoveValue("PushNotificationSettings");
            LogEvent("ResetSettings", "Success");
            await DisplayMessage(GetTranslation("Success"), GetTranslation("NotificationSettingsReset"));
            await LoadDataAsync(true);
        }

        /// <summary>
        /// _projectGroups and CanToggleNotifications are left as they are, so the next load reuses
        /// the group list unless it is stale.
        /// </summary>
        protected override Task ClearModelData()
        {
            _deviceInfo = null;
            _pushNotificationSettings = null;
            AreNotificationsActive = false;
            CanFilterProjects = false;
            HasDeviceToken = false;
            SelectedProjectGroupName = null;
            SelectedNotificationTriggerTypeNames = null;
            return Task.CompletedTask;
        }

        /// <summary>
        /// Maps the stored source type to a group. Example: SubcategoryGroup with
        /// NotificationProjectGroupId 42 returns the loaded group with id 42, or null if the groups
        /// are not loaded or none has that id.
        /// </summary>
        private ProjectGroup GetProjectGroup()
        {
            switch (_pushNotificationSettings.NotificationSourceType)
            {
                case NotificationSourceType.NoSelection:
                    return new ProjectGroup
                    {
                        ProjectGroupName = "None",
                        ContractorProjectGroupId = 0
                    };
                case NotificationSourceType.SubscribeAll:
                    return new ProjectGroup
                    {
                        ProjectGroupName = "All",
                        ContractorProjectGroupId = 1
                    };
                case NotificationSourceType.SubcategoryGroup:
                    return _projectGroups?.FirstOrDefault(x => x.ContractorProjectGroupId == _pushNotificationSettings.NotificationProjectGroupId);
                default:
                    return null;
            }
        }
    }
}
