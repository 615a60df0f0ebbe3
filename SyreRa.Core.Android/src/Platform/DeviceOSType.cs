using SyreRa.Core.Entities.Enums;

namespace SyreRa.Core.Android.Platform
{
    /// <summary>
    /// The values of IDevice.OSType; the same numbers as MobileDeviceType's, which the back-end
    /// reads.
    /// </summary>
    public enum DeviceOSType
    {
        /// <summary>
        /// iOS.
        /// </summary>
        Ios = MobileDeviceType.Ios,

        /// <summary>
        /// Android.
        /// </summary>
        Android = MobileDeviceType.Android
    }
}
