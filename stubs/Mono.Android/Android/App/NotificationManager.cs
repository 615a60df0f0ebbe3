// Stand-in for Android.App.NotificationManager (Mono.Android): the status bar's notifications.
using System.Collections.Generic;
using System.Linq;
using Android.OS;
using Android.Service.Notification;

namespace Android.App
{
    /// <summary>
    /// Posts and removes notifications. <see cref="Posted"/> keeps every notification the app
    /// posted, <see cref="Channels"/> every channel it created; from Android 8.0 on a notification
    /// whose channel doesn't exist is posted but not shown, as on a device.
    /// </summary>
    public sealed class NotificationManager : Java.Lang.Object
    {
        private static readonly List<StatusBarNotification> Active = new List<StatusBarNotification>();

        /// <summary>
        /// Every notification posted, oldest first, with its tag and id.
        /// </summary>
        public static List<StatusBarNotification> Posted { get; } = new List<StatusBarNotification>();

        /// <summary>
        /// The channels created, by id.
        /// </summary>
        public static Dictionary<string, NotificationChannel> Channels { get; } = new Dictionary<string, NotificationChannel>();

        /// <summary>
        /// The notification manager.
        /// </summary>
        public static NotificationManager FromContext(Android.Content.Context context)
        {
            return (NotificationManager)context.GetSystemService(Android.Content.Context.NotificationService);
        }

        /// <summary>
        /// The notifications showing now, oldest first.
        /// </summary>
        public StatusBarNotification[] GetActiveNotifications()
        {
            lock (Active)
            {
                return Active.ToArray();
            }
        }

        /// <summary>
        /// Creates (or updates) a channel.
        /// </summary>
        public void CreateNotificationChannel(NotificationChannel channel)
        {
            lock (Active)
            {
                Channels[channel.Id] = channel;
            }
        }

        /// <summary>
        /// Posts <paramref name="notification"/> under <paramref name="id"/>, replacing the one
        /// showing under that id.
        /// </summary>
        public void Notify(int id, Notification notification) => Post(null, id, notification);

        /// <summary>
        /// Removes every notification of the app.
        /// </summary>
        public void CancelAll()
        {
            lock (Active)
            {
                Active.Clear();
            }
        }

        internal static void Post(string tag, int id, Notification notification)
        {
            var posted = new StatusBarNotification(tag, id, notification);
            lock (Active)
            {
                Posted.Add(posted);
                Active.RemoveAll(shown => shown.Tag == tag && shown.Id == id);
                if (Build.VERSION.SdkInt < BuildVersionCodes.O || Channels.ContainsKey(notification.ChannelId ?? string.Empty))
                {
                    Active.Add(posted);
                }
            }
        }
    }
}
