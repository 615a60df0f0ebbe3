/*
 * Asks for the push notification settings of one device, named by its identifier.
 */
namespace SyreRa.Core.Entities.Requests.Notifications
{
    public class DevicePushNotificationSettingsRequest : BaseRequest
    {
        public string MobileDeviceIdentifier { get; set; }
    }
}
