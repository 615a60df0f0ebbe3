// Stand-in for Android.App.ActivityManager (Mono.Android): the running processes.
using System.Collections.Generic;

namespace Android.App
{
    /// <summary>
    /// Answers about running processes. The only one here is the app's, in the foreground while one
    /// of its activities is resumed.
    /// </summary>
    public sealed class ActivityManager : Java.Lang.Object
    {
        /// <summary>
        /// The app's processes.
        /// </summary>
        public IList<RunningAppProcessInfo> RunningAppProcesses => new List<RunningAppProcessInfo>
        {
            new RunningAppProcessInfo(Application.Context.PackageName, Activity.ResumedCount > 0 ? Importance.Foreground : Importance.Cached)
        };

        /// <summary>
        /// A running process.
        /// </summary>
        public sealed class RunningAppProcessInfo : Java.Lang.Object
        {
            /// <summary>
            /// The process <paramref name="processName"/> at <paramref name="importance"/>.
            /// </summary>
            public RunningAppProcessInfo(string processName, Importance importance)
            {
                ProcessName = processName;
                Importance = importance;
            }

            /// <summary>
            /// The process name (the package name for an app's main process).
            /// </summary>
            public string ProcessName { get; }

            /// <summary>
            /// How important it is to the user.
            /// </summary>
            public Importance Importance { get; }
        }
    }
}
