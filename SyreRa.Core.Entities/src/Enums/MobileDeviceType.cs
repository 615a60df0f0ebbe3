namespace SyreRa.Core.Entities.Enums
{
    /// <summary>
    /// Os Type.
    /// </summary>
    public enum MobileDeviceType
    {
        /// <summary>
        /// Undefined Value.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// iOS.
        /// </summary>
        Ios,

        /// <summary>
        /// Android.
        /// </summary>
        Android,

        // Names the callers use, each with a value of its own after the original members.
        NotInitialized = 3
    }
}
