// Stand-in for AndroidX.Core.App.NotificationManagerCompat (AndroidX.Core): posts notifications.
using Android.App;
using Android.Content;

namespace AndroidX.Core.App
{
    /// <summary>
    /// Posts notifications through the device's <see cref="NotificationManager"/>.
    /// </summary>
    public sealed class NotificationManagerCompat : Java.Lang.Object
    {
        private NotificationManagerCompat()
        {
        }

        /// <summary>
        /// The notification manager of <paramref name="context"/>'s app.
        /// </summary>
        public static NotificationManagerCompat From(Context context) => new NotificationManagerCompat();

        /// <summary>
        /// Posts <paramref name="notification"/> under <paramref name="tag"/> and
        /// <paramref name="id"/>, replacing the one showing under both.
        /// </summary>
        public void Notify(string tag, int id, Notification notification)
        {
            NotificationManager.Post(tag, id, notification);
        }
    }
}
