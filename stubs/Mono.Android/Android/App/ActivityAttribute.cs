// Stand-in for Android.App.ActivityAttribute (Mono.Android): declares an activity in the manifest.
using System;
using Android.Content.PM;

namespace Android.App
{
    /// <summary>
    /// Declares an activity.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        /// <summary>The title shown.</summary>
        public string Label { get; set; }

        /// <summary>The icon resource.</summary>
        public string Icon { get; set; }

        /// <summary>The theme resource.</summary>
        public string Theme { get; set; }

        /// <summary>Whether the launcher starts it.</summary>
        public bool MainLauncher { get; set; }

        /// <summary>The configuration changes it handles itself.</summary>
        public ConfigChanges ConfigurationChanges { get; set; }

        /// <summary>How it is launched into a task.</summary>
        public LaunchMode LaunchMode { get; set; }
    }
}
