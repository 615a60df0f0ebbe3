/*
 * Notification setting for one project: the project id, the setting id and its trigger types.
 */
using System.Collections.Generic;
using SyreRa.Core.Entities.Enums;

namespace SyreRa.Core.Entities.Responses.SettingsNotification
{
    public class GetProjectNotificationResponse
    {
        public int ProjectId { get; set; }

        public int NotificationSettingId { get; set; }

        public List<NotificationTriggerType> NotificationTriggerTypeList { get; set; }
    }
}
