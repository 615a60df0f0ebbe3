/*
 * Ties a mobile device, named by its string identifier, to one project group for one notification
 * source type.
 */
using SyreRa.Core.Entities.Enums;

namespace SyreRa.Core.Entities.Requests.Notifications
{
    public class DevicePushNotificationProjectGroupRequest : BaseRequest
    {
        public string MobileDeviceIdentifier { get; set; }
        public NotificationSourceType NotificationSourceType { get; set; }
        public int ProjectGroupId { get; set; }
    }
}
