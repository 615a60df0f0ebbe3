// Stand-in for Android.Util.DisplayMetrics (Mono.Android): the screen's size and density.
namespace Android.Util
{
    /// <summary>
    /// The screen: a 1080 x 2340 phone screen at 420 dpi unless a run sets others.
    /// </summary>
    public sealed class DisplayMetrics : Java.Lang.Object
    {
        /// <summary>
        /// Width in pixels.
        /// </summary>
        public int WidthPixels { get; set; } = 1080;

        /// <summary>
        /// Height in pixels.
        /// </summary>
        public int HeightPixels { get; set; } = 2340;

        /// <summary>
        /// Pixels per inch across.
        /// </summary>
        public float Xdpi { get; set; } = 420f;

        /// <summary>
        /// Pixels per density-independent pixel.
        /// </summary>
        public float Density { get; set; } = 2.625f;
    }
}
