// Part of the Xamarin.Forms.Platform.Android stand-in: the screen as Xamarin.Forms sees it.
using Android.Util;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>
    /// The device's screen, from its display metrics.
    /// </summary>
    internal sealed class AndroidDeviceInfo : DeviceInfo
    {
        private readonly DisplayMetrics _metrics;

        public AndroidDeviceInfo(DisplayMetrics metrics)
        {
            _metrics = metrics;
            CurrentOrientation = metrics.HeightPixels >= metrics.WidthPixels ? DeviceOrientation.Portrait : DeviceOrientation.Landscape;
        }

        public override Size PixelScreenSize => new Size(_metrics.WidthPixels, _metrics.HeightPixels);

        public override Size ScaledScreenSize => new Size(_metrics.WidthPixels / _metrics.Density, _metrics.HeightPixels / _metrics.Density);

        public override double ScalingFactor => _metrics.Density;
    }
}
