// Stand-in for Android.App.BroadcastReceiverAttribute (Mono.Android): declares a receiver in the
// manifest.
using System;

namespace Android.App
{
    /// <summary>
    /// Declares a broadcast receiver.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BroadcastReceiverAttribute : Attribute
    {
        /// <summary>Whether the system may start it.</summary>
        public bool Enabled { get; set; }

        /// <summary>Whether other apps may send to it.</summary>
        public bool Exported { get; set; }
    }
}
