/*
 * Holds a mobile device's push token and device type, both set through the constructor;
 * HasDeviceToken is the negation of the IsBlank extension applied to the token.
 */
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Extensions;

namespace SyreRa.Core.Entities.Responses
{
    public class MobileDeviceInformation
    {
        public MobileDeviceInformation(string deviceToken, MobileDeviceType deviceType)
        {
            DeviceToken = deviceToken;
            DeviceType = deviceType;
        }

        public string DeviceToken { get; set; }

        public MobileDeviceType DeviceType { get; set; }

        public bool HasDeviceToken => !DeviceToken.IsBlank();
    }
}
