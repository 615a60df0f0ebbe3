// Stand-in for Microsoft.AppCenter.Device (the device an error report was made on).
namespace Microsoft.AppCenter
{
    /// <summary>
    /// The device an error report was made on.
    /// </summary>
    public class Device
    {
        /// <summary>
        /// Name of the operating system.
        /// </summary>
        public string OsName { get; set; }

        /// <summary>
        /// Version of the operating system.
        /// </summary>
        public string OsVersion { get; set; }

        /// <summary>
        /// Device model.
        /// </summary>
        public string Model { get; set; }
    }
}
