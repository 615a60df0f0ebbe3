/*
 * Sets whether push notifications are paused for the device given by its identifier.
 */
namespace SyreRa.Core.Entities.Requests.Notifications
{
    public class DevicePushNotificationPauseRequest : BaseRequest
    {
        public string MobileDeviceIdentifier { get; set; }
        public bool Paused { get; set; }
    }
}
