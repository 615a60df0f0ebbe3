// Stand-in for the Android.Content.PM enums (Mono.Android) an activity declaration and permission
// results use: ConfigChanges, LaunchMode, Permission.
using System;

namespace Android.Content.PM
{
    /// <summary>
    /// Configuration changes an activity handles itself.
    /// </summary>
    [Flags]
    public enum ConfigChanges
    {
        /// <summary>Screen orientation.</summary>
        Orientation = 0x80,

        /// <summary>Screen layout.</summary>
        ScreenLayout = 0x100,

        /// <summary>UI mode (e.g. night mode).</summary>
        UiMode = 0x200,

        /// <summary>Available screen size.</summary>
        ScreenSize = 0x400,

        /// <summary>Physical screen size.</summary>
        SmallestScreenSize = 0x800
    }

    /// <summary>
    /// How an activity is launched into a task.
    /// </summary>
    public enum LaunchMode
    {
        /// <summary>A new instance each time.</summary>
        Multiple = 0,

        /// <summary>Reuse the instance on top of the task.</summary>
        SingleTop = 1,

        /// <summary>One instance, at the root of its task.</summary>
        SingleTask = 2,

        /// <summary>One instance, alone in its task.</summary>
        SingleInstance = 3
    }

    /// <summary>
    /// Whether a permission was granted.
    /// </summary>
    public enum Permission
    {
        /// <summary>Denied.</summary>
        Denied = -1,

        /// <summary>Granted.</summary>
        Granted = 0
    }
}
