// Part of the Xamarin.Forms.Platform.Android stand-in: the animation clock.
using System;
using System.Threading;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>
    /// Ticks animations about 60 times a second while any runs.
    /// </summary>
    internal sealed class AndroidTicker : Ticker
    {
        private static readonly TimeSpan Frame = TimeSpan.FromMilliseconds(16);
        private Timer _timer;

        protected override void EnableTimer()
        {
            _timer ??= new Timer(_ => SendSignals(), null, Frame, Frame);
        }

        protected override void DisableTimer()
        {
            _timer?.Dispose();
            _timer = null;
        }
    }
}
