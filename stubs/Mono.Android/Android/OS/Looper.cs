// Stand-in for Android.OS.Looper (Mono.Android): the main thread's message loop.
using System;

namespace Android.OS
{
    /// <summary>
    /// The main (UI) thread. With no message loop on this host, work posted to it runs at once on
    /// the posting thread, as Xamarin.Forms' BeginInvokeOnMainThread does here.
    /// </summary>
    public sealed class Looper : Java.Lang.Object
    {
        private Looper()
        {
        }

        /// <summary>
        /// The main thread's looper.
        /// </summary>
        public static Looper MainLooper { get; } = new Looper();

        internal void Run(Action action)
        {
            action();
        }
    }
}
