// Stand-in for Android.OS.Looper (Mono.Android): the main thread's message loop.
using System;
using System.Threading;

namespace Android.OS
{
    /// <summary>
    /// The main (UI) thread. With no message loop on this host, work posted to it runs at once on
    /// the posting thread, with the main thread's synchronization context current while it runs (as
    /// on Android's UI thread, where awaits resume on that thread).
    /// </summary>
    public sealed class Looper : Java.Lang.Object
    {
        private readonly object _gate = new object();

        private Looper()
        {
            SynchronizationContext = new MainThreadContext(this);
        }

        /// <summary>
        /// The main thread's looper.
        /// </summary>
        public static Looper MainLooper { get; } = new Looper();

        internal SynchronizationContext SynchronizationContext { get; }

        internal void Run(Action action)
        {
            // One piece of main-thread work at a time, as on the device's single main thread.
            lock (_gate)
            {
                SynchronizationContext previous = SynchronizationContext.Current;
                SynchronizationContext.SetSynchronizationContext(SynchronizationContext);
                try
                {
                    action();
                }
                finally
                {
                    SynchronizationContext.SetSynchronizationContext(previous);
                }
            }
        }

        private sealed class MainThreadContext : SynchronizationContext
        {
            private readonly Looper _looper;

            public MainThreadContext(Looper looper)
            {
                _looper = looper;
            }

            public override void Post(SendOrPostCallback d, object state) => _looper.Run(() => d(state));

            public override void Send(SendOrPostCallback d, object state) => _looper.Run(() => d(state));

            public override SynchronizationContext CreateCopy() => this;
        }
    }
}
