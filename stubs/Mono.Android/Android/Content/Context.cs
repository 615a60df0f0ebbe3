// Stand-in for Android.Content.Context (Mono.Android): an app's access to the device.
using System.Collections.Generic;
using Android.App;
using Android.Content.PM;
using Android.Content.Res;

namespace Android.Content
{
    /// <summary>
    /// What an activity, a service or the application can ask of the device. What is asked is
    /// kept where a run can read it: <see cref="StartedActivities"/> and <see cref="SentBroadcasts"/>;
    /// system services are one per device.
    /// </summary>
    public class Context : Java.Lang.Object
    {
        /// <summary>The activity manager service.</summary>
        public const string ActivityService = "activity";

        /// <summary>The notification manager service.</summary>
        public const string NotificationService = "notification";

        /// <summary>The download manager service.</summary>
        public const string DownloadService = "download";

        /// <summary>The shortcut manager service.</summary>
        public const string ShortcutService = "shortcut";

        /// <summary>The clipboard service.</summary>
        public const string ClipboardService = "clipboard";

        private static readonly Dictionary<string, Java.Lang.Object> Services = new Dictionary<string, Java.Lang.Object>();

        /// <summary>
        /// Every intent given to StartActivity or StartActivityForResult, oldest first.
        /// </summary>
        public static List<Intent> StartedActivities { get; } = new List<Intent>();

        /// <summary>
        /// Every intent given to SendBroadcast, oldest first.
        /// </summary>
        public static List<Intent> SentBroadcasts { get; } = new List<Intent>();

        /// <summary>
        /// The app's package name.
        /// </summary>
        public virtual string PackageName => ApplicationContext.PackageName;

        /// <summary>
        /// The application's context.
        /// </summary>
        public virtual Context ApplicationContext => Application.Context;

        /// <summary>
        /// The installed packages.
        /// </summary>
        public PackageManager PackageManager => ((Application)Application.Context).Packages;

        /// <summary>
        /// The app's manifest entry.
        /// </summary>
        public ApplicationInfo ApplicationInfo => Application.Manifest.ApplicationInfo;

        /// <summary>
        /// Opens content by URI.
        /// </summary>
        public ContentResolver ContentResolver { get; } = new ContentResolver();

        /// <summary>
        /// The app's resources.
        /// </summary>
        public Resources Resources => Resources.System;

        /// <summary>
        /// The device's service <paramref name="name"/> (one of the *Service names), or null for one
        /// this device doesn't have.
        /// </summary>
        public Java.Lang.Object GetSystemService(string name)
        {
            lock (Services)
            {
                if (!Services.TryGetValue(name, out Java.Lang.Object service))
                {
                    service = name switch
                    {
                        ActivityService => new ActivityManager(),
                        NotificationService => new NotificationManager(),
                        DownloadService => new DownloadManager(),
                        ShortcutService => new ShortcutManager(),
                        ClipboardService => new ClipboardManager(),
                        _ => null
                    };
                    Services[name] = service;
                }

                return service;
            }
        }

        /// <summary>
        /// Starts the activity <paramref name="intent"/> names: the intent is kept in
        /// <see cref="StartedActivities"/> and the activity comes in front of the one on screen
        /// (<see cref="Activity.Cover"/>); this host runs no other activity by itself.
        /// </summary>
        public virtual void StartActivity(Intent intent)
        {
            StartedActivities.Add(intent);
            Activity.Cover(intent);
        }

        /// <summary>
        /// Sends a broadcast: the intent is kept in <see cref="SentBroadcasts"/>.
        /// </summary>
        public virtual void SendBroadcast(Intent intent)
        {
            SentBroadcasts.Add(intent);
        }
    }
}
