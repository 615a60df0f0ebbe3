using SyreRa.Core.Entities.Enums;

namespace SyreRa.UI.Entities.Constants
{
    /// <summary>
    /// Values of IDevice.OSType, the same as MobileDeviceType's.
    /// </summary>
    public static class OSType
    {
        /// <summary>
        /// iOS.
        /// </summary>
        public const int Ios = (int)MobileDeviceType.Ios;

        /// <summary>
        /// Android.
        /// </summary>
        public const int Android = (int)MobileDeviceType.Android;
    }
}
