// Stand-in for Android.OS.Handler (Mono.Android): posts work to a thread's looper, now or later.
using System;
using System.Threading.Tasks;

namespace Android.OS
{
    /// <summary>
    /// Posts work to the main looper; delayed work runs after the delay on a timer.
    /// </summary>
    public class Handler : Java.Lang.Object
    {
        private readonly Looper _looper;

        /// <summary>
        /// A handler on the main looper whose messages would go to <paramref name="handleMessage"/>
        /// (the app only posts work, it sends no messages).
        /// </summary>
        public Handler(Action<Message> handleMessage)
        {
            _looper = Looper.MainLooper;
        }

        /// <summary>
        /// A handler on <paramref name="looper"/>.
        /// </summary>
        public Handler(Looper looper)
        {
            _looper = looper;
        }

        /// <summary>
        /// Runs <paramref name="action"/> on the looper.
        /// </summary>
        public bool Post(Action action)
        {
            _looper.Run(action);
            return true;
        }

        /// <summary>
        /// Runs <paramref name="action"/> on the looper after <paramref name="delayMillis"/>
        /// milliseconds.
        /// </summary>
        public bool PostDelayed(Action action, long delayMillis)
        {
            Task.Delay(TimeSpan.FromMilliseconds(delayMillis)).ContinueWith(_ => _looper.Run(action));
            return true;
        }
    }
}
