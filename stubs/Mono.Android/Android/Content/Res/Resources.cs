// Stand-in for Android.Content.Res.Resources (Mono.Android): the app's and the system's resources.
using Android.Util;

namespace Android.Content.Res
{
    /// <summary>
    /// Resources; here only the display's metrics.
    /// </summary>
    public sealed class Resources : Java.Lang.Object
    {
        private Resources()
        {
        }

        /// <summary>
        /// The system's resources.
        /// </summary>
        public static Resources System { get; } = new Resources();

        /// <summary>
        /// The screen's size and density.
        /// </summary>
        public DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics();
    }
}
