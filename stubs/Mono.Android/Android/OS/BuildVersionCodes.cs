// Stand-in for Android.OS.BuildVersionCodes (Mono.Android): Android API levels.
namespace Android.OS
{
    /// <summary>
    /// Android API levels.
    /// </summary>
    public enum BuildVersionCodes
    {
        /// <summary>Android 6.0.</summary>
        M = 23,

        /// <summary>Android 7.0.</summary>
        N = 24,

        /// <summary>Android 7.1.</summary>
        NMr1 = 25,

        /// <summary>Android 8.0.</summary>
        O = 26,

        /// <summary>Android 13.</summary>
        Tiramisu = 33
    }
}
