// Stand-in for Android.Content.ActivityFlags (Mono.Android): intent flags.
using System;

namespace Android.Content
{
    /// <summary>
    /// Flags on an intent.
    /// </summary>
    [Flags]
    public enum ActivityFlags
    {
        /// <summary>The broadcast also reaches stopped apps.</summary>
        IncludeStoppedPackages = 0x20,

        /// <summary>The activity starts in a new task (needed outside an activity).</summary>
        NewTask = 0x10000000
    }
}
