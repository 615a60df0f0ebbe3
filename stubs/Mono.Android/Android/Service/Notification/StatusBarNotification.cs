// Stand-in for Android.Service.Notification.StatusBarNotification (Mono.Android): a notification in
// the status bar.
namespace Android.Service.Notification
{
    /// <summary>
    /// A notification that is showing, with the tag and id it was posted under.
    /// </summary>
    public sealed class StatusBarNotification : Java.Lang.Object
    {
        /// <summary>
        /// A notification posted under <paramref name="tag"/> and <paramref name="id"/>.
        /// </summary>
        public StatusBarNotification(string tag, int id, Android.App.Notification notification)
        {
            Tag = tag;
            Id = id;
            Notification = notification;
        }

        /// <summary>
        /// The tag, or null.
        /// </summary>
        public string Tag { get; }

        /// <summary>
        /// The id.
        /// </summary>
        public int Id { get; }

        /// <summary>
        /// The notification.
        /// </summary>
        public Android.App.Notification Notification { get; }
    }
}
