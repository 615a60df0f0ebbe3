/*
 * Carries a device's push notification settings, the list of notification trigger types and the
 * user type to a settings page.
 */
using System.Collections.Generic;
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Responses.SettingsNotification;

namespace SyreRa.UI.Entities.DataTransfer.Settings
{
    public class TypesSettingsDataTransfer
    {
        public DevicePushNotificationSettingsResult NotificationSettings { get; set; }

        public List<NotificationTriggerType> NotificationTriggerTypeList { get; set; }

        public UserType UserType { get; set; }
    }
}
