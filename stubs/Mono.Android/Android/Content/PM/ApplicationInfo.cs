// Stand-in for Android.Content.PM.ApplicationInfo (Mono.Android): the manifest's <application> entry.
namespace Android.Content.PM
{
    /// <summary>
    /// The app's manifest entry.
    /// </summary>
    public sealed class ApplicationInfo : Java.Lang.Object
    {
        /// <summary>
        /// The resource id of the app's icon (0 when the manifest names none).
        /// </summary>
        public int Icon { get; set; }
    }
}
