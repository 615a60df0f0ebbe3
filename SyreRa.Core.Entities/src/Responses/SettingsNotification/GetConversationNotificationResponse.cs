/*
 * Notification setting for one conversation association: its association id and type, the setting
 * id, and its trigger types.
 */
using System.Collections.Generic;
using SyreRa.Core.Entities.Enums;

namespace SyreRa.Core.Entities.Responses.SettingsNotification
{
    public class GetConversationNotificationResponse
    {
        public int AssociationId { get; set; }

        public NotificationAssociationType NotificationAssociationType { get; set; }

        public int NotificationSettingId { get; set; }

        public List<NotificationTriggerType> NotificationTriggerTypeList { get; set; }
    }
}
