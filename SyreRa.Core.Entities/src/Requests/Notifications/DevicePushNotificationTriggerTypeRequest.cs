/*
 * Sends a list of notification trigger types for one notification setting id.
 */
using System.Collections.Generic;
using SyreRa.Core.Entities.Enums;

namespace SyreRa.Core.Entities.Requests.Notifications
{
    public class DevicePushNotificationTriggerTypeRequest : BaseRequest
    {
        public int NotificationSettingId { get; set; }
        /// <summary>
        /// Has no initializer, so it is null unless the caller assigns a list.
        /// </summary>
        public List<NotificationTriggerType> NotificationTriggerTypeList { get; set; }
    }
}
