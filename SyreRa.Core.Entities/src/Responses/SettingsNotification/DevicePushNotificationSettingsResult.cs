/*
 * Push notification settings for one device and user: the device identifier, setting id, paused
 * flag, the project group and source type they cover, whether to hide the project selector, and
 * the list of trigger types.
 */
using System.Collections.Generic;
using SyreRa.Core.Entities.Enums;

namespace SyreRa.Core.Entities.Responses.SettingsNotification
{
    public class DevicePushNotificationSettingsResult
    {
        public int CurrentUserId { get; set; }

        public string MobileDeviceIdentifier { get; set; }

        public bool HideProjectSelector { get; set; }

        public bool NotificationPaused { get; set; }

        public int NotificationProjectGroupId { get; set; }

        public int NotificationSettingId { get; set; }

        public NotificationSourceType NotificationSourceType { get; set; }

        public List<NotificationTriggerType> NotificationTriggerTypeList { get; set; }
    }
}
