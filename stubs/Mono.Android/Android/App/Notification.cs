// Stand-in for Android.App.Notification (Mono.Android): a notification as built for the status bar.
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;

namespace Android.App
{
    /// <summary>
    /// A built notification: what it shows and what tapping it or its actions sends.
    /// </summary>
    public class Notification : Java.Lang.Object
    {
        internal Notification(string channelId)
        {
            ChannelId = channelId;
        }

        /// <summary>The channel it is posted on.</summary>
        public string ChannelId { get; }

        /// <summary>The title.</summary>
        public string ContentTitle { get; internal set; }

        /// <summary>The text.</summary>
        public string ContentText { get; internal set; }

        /// <summary>The long text of a big-text style, or null.</summary>
        public string BigText { get; internal set; }

        /// <summary>The small icon's resource id.</summary>
        public int SmallIcon { get; internal set; }

        /// <summary>The large icon, or null.</summary>
        public Bitmap LargeIcon { get; internal set; }

        /// <summary>What tapping it sends, or null.</summary>
        public PendingIntent ContentIntent { get; internal set; }

        /// <summary>Whether tapping it removes it.</summary>
        public bool AutoCancel { get; internal set; }

        /// <summary>Whether the user can't swipe it away.</summary>
        public bool Ongoing { get; internal set; }

        /// <summary>The priority below Android 8.0.</summary>
        public int Priority { get; internal set; }

        /// <summary>The default effects (<see cref="NotificationDefaults"/>).</summary>
        public int Defaults { get; internal set; }

        /// <summary>The action buttons.</summary>
        public List<Action> Actions { get; } = new List<Action>();

        /// <summary>
        /// An action button of a notification.
        /// </summary>
        public sealed class Action : Java.Lang.Object
        {
            internal Action(int icon, string title, PendingIntent actionIntent, RemoteInput[] remoteInputs)
            {
                Icon = icon;
                Title = title;
                ActionIntent = actionIntent;
                RemoteInputs = remoteInputs;
            }

            /// <summary>The icon's resource id.</summary>
            public int Icon { get; }

            /// <summary>The button text.</summary>
            public string Title { get; }

            /// <summary>What tapping it sends.</summary>
            public PendingIntent ActionIntent { get; }

            /// <summary>The text fields it offers (empty when none).</summary>
            public RemoteInput[] RemoteInputs { get; }
        }

        /// <summary>
        /// Builds a <see cref="Notification"/>.
        /// </summary>
        public class Builder : Java.Lang.Object
        {
            private readonly Notification _notification;

            /// <summary>
            /// A notification for channel <paramref name="channelId"/>.
            /// </summary>
            public Builder(Context context, string channelId)
            {
                _notification = new Notification(channelId);
            }

            /// <summary>Sets the title.</summary>
            public Builder SetContentTitle(string title)
            {
                _notification.ContentTitle = title;
                return this;
            }

            /// <summary>Sets the text.</summary>
            public Builder SetContentText(string text)
            {
                _notification.ContentText = text;
                return this;
            }

            /// <summary>Sets whether tapping removes it.</summary>
            public Builder SetAutoCancel(bool autoCancel)
            {
                _notification.AutoCancel = autoCancel;
                return this;
            }

            /// <summary>Sets the small icon.</summary>
            public Builder SetSmallIcon(int icon)
            {
                _notification.SmallIcon = icon;
                return this;
            }

            /// <summary>The notification.</summary>
            public Notification Build() => _notification;
        }
    }
}
