// Stand-in for the Android.App enums (Mono.Android) the app uses: notification importance,
// visibility, defaults and priority, pending intent flags, activity results, process importance and
// download visibility.
using System;

namespace Android.App
{
    /// <summary>
    /// How strongly a channel's notifications interrupt.
    /// </summary>
    public enum NotificationImportance
    {
        /// <summary>Sound and heads-up.</summary>
        High = 4,

        /// <summary>The most urgent.</summary>
        Max = 5
    }

    /// <summary>
    /// What a notification shows on the lock screen.
    /// </summary>
    public enum NotificationVisibility
    {
        /// <summary>Only that it exists.</summary>
        Private = 0,

        /// <summary>All of it.</summary>
        Public = 1
    }

    /// <summary>
    /// The default effects a notification uses.
    /// </summary>
    [Flags]
    public enum NotificationDefaults
    {
        /// <summary>Every default.</summary>
        All = -1,

        /// <summary>The default sound.</summary>
        Sound = 1,

        /// <summary>The default vibration.</summary>
        Vibrate = 2
    }

    /// <summary>
    /// A notification's priority below Android 8.0.
    /// </summary>
    public enum NotificationPriority
    {
        /// <summary>The highest.</summary>
        Max = 2
    }

    /// <summary>
    /// How a pending intent is made.
    /// </summary>
    [Flags]
    public enum PendingIntentFlags
    {
        /// <summary>An existing equal pending intent keeps its token and gets the new extras.</summary>
        UpdateCurrent = 0x08000000,
        /// <summary>The pending intent's intent can't be changed by the app that sends it.</summary>
        Immutable = 0x04000000,
        /// <summary>The pending intent's intent can be filled in by the app that sends it, e.g. with a typed reply.</summary>
        Mutable = 0x02000000
    }

    /// <summary>
    /// How a started activity ended.
    /// </summary>
    public enum Result
    {
        /// <summary>Cancelled.</summary>
        Canceled = 0,

        /// <summary>Succeeded.</summary>
        Ok = -1
    }

    /// <summary>
    /// How important a running process is to the user.
    /// </summary>
    public enum Importance
    {
        /// <summary>It shows the activity on screen.</summary>
        Foreground = 100,

        /// <summary>It runs nothing the user sees.</summary>
        Cached = 400
    }

    /// <summary>
    /// Whether a download shows a notification.
    /// </summary>
    public enum DownloadVisibility
    {
        /// <summary>While it runs and once it completes.</summary>
        VisibleNotifyCompleted = 1
    }
}
