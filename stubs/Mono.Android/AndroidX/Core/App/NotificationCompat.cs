// Stand-in for AndroidX.Core.App.NotificationCompat (AndroidX.Core): builds notifications for every
// Android version.
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;

namespace AndroidX.Core.App
{
    /// <summary>
    /// Notification building that works on every Android version.
    /// </summary>
    public class NotificationCompat : Java.Lang.Object
    {
        /// <summary>
        /// Builds an <see cref="Notification"/>.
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

            /// <summary>Sets what tapping it sends.</summary>
            public Builder SetContentIntent(PendingIntent intent)
            {
                _notification.ContentIntent = intent;
                return this;
            }

            /// <summary>Sets whether tapping removes it.</summary>
            public Builder SetAutoCancel(bool autoCancel)
            {
                _notification.AutoCancel = autoCancel;
                return this;
            }

            /// <summary>Sets the default effects (<see cref="NotificationDefaults"/>).</summary>
            public Builder SetDefaults(int defaults)
            {
                _notification.Defaults = defaults;
                return this;
            }

            /// <summary>Adds an action button.</summary>
            public Builder AddAction(Notification.Action action)
            {
                _notification.Actions.Add(action);
                return this;
            }

            /// <summary>Sets the small icon.</summary>
            public Builder SetSmallIcon(int icon)
            {
                _notification.SmallIcon = icon;
                return this;
            }

            /// <summary>Sets the large icon.</summary>
            public Builder SetLargeIcon(Bitmap icon)
            {
                _notification.LargeIcon = icon;
                return this;
            }

            /// <summary>Sets whether the user can't swipe it away.</summary>
            public Builder SetOngoing(bool ongoing)
            {
                _notification.Ongoing = ongoing;
                return this;
            }

            /// <summary>Sets the priority used below Android 8.0.</summary>
            public Builder SetPriority(int priority)
            {
                _notification.Priority = priority;
                return this;
            }

            /// <summary>Sets the style.</summary>
            public Builder SetStyle(Style style)
            {
                _notification.BigText = (style as BigTextStyle)?.Text;
                return this;
            }

            /// <summary>The notification.</summary>
            public Notification Build() => _notification;
        }

        /// <summary>
        /// An action button: the builder makes the platform's <see cref="Notification.Action"/>.
        /// </summary>
        public static class Action
        {
            /// <summary>
            /// Builds a <see cref="Notification.Action"/>.
            /// </summary>
            public class Builder : Java.Lang.Object
            {
                private readonly int _icon;
                private readonly string _title;
                private readonly PendingIntent _intent;
                private readonly System.Collections.Generic.List<RemoteInput> _remoteInputs = new System.Collections.Generic.List<RemoteInput>();

                /// <summary>
                /// A button showing <paramref name="icon"/> and <paramref name="title"/> that sends
                /// <paramref name="intent"/>.
                /// </summary>
                public Builder(int icon, Java.Lang.ICharSequence title, PendingIntent intent)
                {
                    _icon = icon;
                    _title = title?.ToString();
                    _intent = intent;
                }

                /// <summary>Adds a text field.</summary>
                public Builder AddRemoteInput(RemoteInput remoteInput)
                {
                    _remoteInputs.Add(remoteInput);
                    return this;
                }

                /// <summary>The action.</summary>
                public Notification.Action Build() => new Notification.Action(_icon, _title, _intent, _remoteInputs.Select(input => input.ToPlatform()).ToArray());
            }
        }

        /// <summary>
        /// How an expanded notification looks.
        /// </summary>
        public abstract class Style : Java.Lang.Object
        {
        }

        /// <summary>
        /// An expanded notification showing a long text.
        /// </summary>
        public class BigTextStyle : Style
        {
            /// <summary>
            /// The long text.
            /// </summary>
            public string Text { get; private set; }

            /// <summary>Sets the long text.</summary>
            public BigTextStyle BigText(string text)
            {
                Text = text;
                return this;
            }
        }
    }
}
