/*
 * Carries the trigger type list for one notification setting on one project; that list is null
 * until assigned.
 */
using System.Collections.Generic;
using SyreRa.Core.Entities.Enums;

namespace SyreRa.Core.Entities.Requests.Notifications
{
    public class UpdateProjectNotificationRequest : BaseRequest
    {
        public int NotificationSettingId { get; set; }
        public int ProjectId { get; set; }
        public List<NotificationTriggerType> NotificationTriggerTypeList { get; set; }
    }
}
