/*
 * Looks up a conversation notification setting for an association, given the association id, its
 * type and the setting id.
 */
using SyreRa.Core.Entities.Enums;

namespace SyreRa.Core.Entities.Requests.Notifications
{
    public class GetConversationNotificationRequest : BaseRequest
    {
        public int AssociationId { get; set; }
        public NotificationAssociationType NotificationAssociationType { get; set; }
        public int NotificationSettingId { get; set; }
    }
}
