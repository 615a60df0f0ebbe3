// Stand-in for Android.OS.Build (Mono.Android): what the device reports about its build.
namespace Android.OS
{
    /// <summary>
    /// The device's build. A run may set the values to act as another device.
    /// </summary>
    public class Build
    {
        /// <summary>
        /// The hardware serial; from API 26 on apps get "unknown", as here.
        /// </summary>
        public static string Serial { get; set; } = "unknown";

        /// <summary>
        /// The Android version.
        /// </summary>
        public class VERSION
        {
            /// <summary>
            /// The API level the device runs, Android 13 unless a run sets another.
            /// </summary>
            public static BuildVersionCodes SdkInt { get; set; } = BuildVersionCodes.Tiramisu;
        }
    }
}
