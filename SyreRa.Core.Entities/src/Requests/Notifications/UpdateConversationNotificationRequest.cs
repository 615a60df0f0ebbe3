/*
 * Carries a trigger type list for one notification setting tied to an association within a
 * project.
 */
using System.Collections.Generic;
using SyreRa.Core.Entities.Enums;

namespace SyreRa.Core.Entities.Requests.Notifications
{
    public class UpdateConversationNotificationRequest : BaseRequest
    {
        public int AssociationId { get; set; }
        /// <summary>
        /// Holds the association type although named like an id; GetConversationNotificationRequest
        /// names the same kind of value NotificationAssociationType.
        /// </summary>
        public NotificationAssociationType AssociationTypeId { get; set; }
        public int NotificationSettingId { get; set; }
        /// <summary>
        /// Null unless the caller assigns a list.
        /// </summary>
        public List<NotificationTriggerType> NotificationTriggerTypeList { get; set; }
        public int ProjectId { get; set; }
    }
}
