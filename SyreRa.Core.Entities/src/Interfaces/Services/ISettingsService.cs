/*
 * Declares the asynchronous settings contract: reads of accounting, branding, contact and
 * community settings and a support URL, plus reads and writes of push-notification preferences at
 * device, project and conversation level. The notification methods share one
 * DevicePushNotificationSettingsResult type, the same type GetPushNotificationSettings returns, so
 * a caller can fetch it once and pass it to the other getters and updaters.
 */
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Responses;
using SyreRa.Core.Entities.Responses.Projects;
using SyreRa.Core.Entities.Responses.Settings;
using SyreRa.Core.Entities.Responses.SettingsNotification;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SyreRa.Core.Entities.Interfaces.Services
{
    public interface ISettingsService
    {
        Task<AccountingSettings> GetAccountingSettings();
        Task<BrandingSettingsResult> GetBranding();
        Task<ContactSettings> GetContactSettings();
        Task<string> GetZenDeskUrl();
        Task<CommunitySettings> GetCommunitySettings();
        /// <summary>
        /// Conversation lookups are keyed by the association type together with the thread id.
        /// </summary>
        Task<GetConversationNotificationResponse> GetConversationNotification(DevicePushNotificationSettingsResult notificationSettings, NotificationAssociationType notificationAssociationType, int threadId);
        Task<GetProjectNotificationResponse> GetProjectNotification(DevicePushNotificationSettingsResult notificationSettings, int projectId);
        Task<DevicePushNotificationSettingsResult> GetPushNotificationSettings();
        Task<bool> ResetNotificationSettings(MobileDeviceInformation deviceInfo);
        /// <summary>
        /// Unlike the getter, this update also takes a project id and the enabled flag, and returns
        /// only a bool, not updated settings.
        /// </summary>
        Task<bool> UpdateConversationNotification(DevicePushNotificationSettingsResult notificationSettings, NotificationAssociationType notificationAssociationType, int threadId, int projectId, bool isNotificationEnabled);
        Task<bool> UpdateNotificationTriggerType(List<NotificationTriggerType> notificationTriggerTypeList, DevicePushNotificationSettingsResult notificationSettings);
        Task<bool> UpdateProjectNotification(DevicePushNotificationSettingsResult notificationSettings, int projectId, List<NotificationTriggerType> notificationTriggerTypeList);
        Task<bool> UpdatePushNotificationProjectGroup(ProjectGroup projectGroup);
        /// <summary>
        /// Takes only the pause flag, with no settings object or device information.
        /// </summary>
        Task<bool> UpdatePushNotificationSettings(bool pauseNotifications);
    }
}
