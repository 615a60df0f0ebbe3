/*
 * Registers a mobile device with its string identifier, its PNS token and its device type.
 */
using SyreRa.Core.Entities.Enums;
using Newtonsoft.Json;

namespace SyreRa.Core.Entities.Requests.Notifications
{
    public class RegisterDeviceRequest : BaseRequest
    {
        public string MobileDeviceIdentifier { get; set; }

        public string MobileDevicePNSToken { get; set; }
        public MobileDeviceType MobileDeviceType { get; set; }
    }
}
