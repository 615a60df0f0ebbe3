// Part of the Xamarin.Forms.Platform.Android stand-in: the animation clock.
using System;
using System.Threading;
using Android.OS;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>
    /// Ticks animations about 60 times a second while any runs. Each tick is main-thread work, as
    /// the device's frame callbacks are, so ticks never overlap each other or the app's own
    /// main-thread work (an animation finished by a tick and aborted by the app at once completed
    /// twice); a tick still waiting when the next is due skips that frame.
    /// </summary>
    internal sealed class AndroidTicker : Ticker
    {
        private static readonly TimeSpan Frame = TimeSpan.FromMilliseconds(16);
        private Timer _timer;
        private int _ticking;

        protected override void EnableTimer()
        {
            _timer ??= new Timer(_ => Tick(), null, Frame, Frame);
        }

        private void Tick()
        {
            if (Interlocked.Exchange(ref _ticking, 1) == 1)
                return;

            try
            {
                Looper.MainLooper.Run(() => SendSignals());
            }
            finally
            {
                Volatile.Write(ref _ticking, 0);
            }
        }

        protected override void DisableTimer()
        {
            _timer?.Dispose();
            _timer = null;
        }
    }
}
