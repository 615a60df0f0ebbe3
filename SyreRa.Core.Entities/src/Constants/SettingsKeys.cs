/*
 * Holds the string keys for stored settings. Several constants hold text that differs from their
 * names, so a stored entry has to be found by the string value and not by the constant's name.
 * TimeClockProjectKey, for example, holds "LastSelectedProjectId". If a string is changed, any
 * entry already saved under the old text is no longer read.
 */
namespace SyreRa.Core.Entities.Constants
{
    public static class SettingsKeys
    {
        public const string PushNotificationSettings = "PushNotificationSettings";
        public const string MostRecentPage = "MostRecentPage";
        public const string LoginEmail = "LoginEmail";
        public const string ProjectGroupFilter = "ProjectGroupFilter";
        public const string ProjectStatusFilters = "ProjectStatusFilters";

        //Constant for NotificationHelper
        public const string RegisteredMobileDevice = "RegisteredMobileDevice";

        #region TimeClock

        /// <summary>
        /// None of the TimeClock strings contains "TimeClock". Each holds a LastSelected,
        /// LastSaved, LastLocation or RecentSelected name.
        /// </summary>
        public const string TimeClockProjectKey = "LastSelectedProjectId";
        public const string TimeClockActivityKey = "LastSelectedActivityId";
        public const string TimeClockEntryTypeKey = "LastSelectedEntryTypeId";
        public const string TimeClockOutNotesKey = "LastSavedNotes";
        public const string TimeClockLocationAccessKey = "LastLocationSetting";
        public const string TimeClockRecentProjectsKey = "RecentSelectedProjects";
        public const string TimeClockRecentActivitiesKey = "RecentSelectedActivities";
        public const string TimeClockRecentEntryTypesKey = "RecentSelectedEntryTypes";

        #endregion TimeClock

        /// <summary>
        /// The V2 suffix is part of the stored string too, so this key is separate from any entry
        /// named without it.
        /// </summary>
        public const string TaskDueDateFilterKeyV2 = "TaskDueDateFilterV2";
        public const string TaskAssigneeFilterKey = "TaskAssigneeFilter";
        public const string EnvironmentConfigKey = "EnvironmentConfig";
        public const string LastSelectedProjectScheduleViewTypeKey = "LastSelectedProjectScheduleViewTypeKey";
        public const string IsOfflineStorageEnabledKey = "IsOfflineStorageEnabled";
        public const string IsOfflineTimeClockEnabledKey = "IsOfflineTimeClockEnabled";
        /// <summary>
        /// This string keeps the Key suffix, while the two offline flags above drop it from their
        /// stored text.
        /// </summary>
        public const string IsCostToCompleteEnabledKey = "IsCostToCompleteEnabledKey";
    }
}
