// Stand-in for Android.App.PendingIntent (Mono.Android): an intent the system sends later for the app.
using Android.Content;

namespace Android.App
{
    /// <summary>
    /// An intent to be sent later as a broadcast or an activity start, e.g. when a notification or
    /// one of its actions is tapped. A run plays the tap by sending <see cref="Intent"/> itself.
    /// </summary>
    public sealed class PendingIntent : Java.Lang.Object
    {
        private PendingIntent(Intent intent, int requestCode, PendingIntentFlags flags, bool isBroadcast)
        {
            Intent = intent;
            RequestCode = requestCode;
            Flags = flags;
            IsBroadcast = isBroadcast;
        }

        /// <summary>
        /// The intent to send.
        /// </summary>
        public Intent Intent { get; }

        /// <summary>
        /// The request code it was made with.
        /// </summary>
        public int RequestCode { get; }

        /// <summary>
        /// The flags it was made with.
        /// </summary>
        public PendingIntentFlags Flags { get; }

        /// <summary>
        /// True when it is sent as a broadcast.
        /// </summary>
        public bool IsBroadcast { get; }

        /// <summary>
        /// True when it starts an activity.
        /// </summary>
        public bool IsActivity => !IsBroadcast;

        /// <summary>
        /// A pending broadcast of <paramref name="intent"/>.
        /// </summary>
        public static PendingIntent GetBroadcast(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
        {
            return new PendingIntent(intent, requestCode, flags, true);
        }

        /// <summary>
        /// A pending start of the activity <paramref name="intent"/> names.
        /// </summary>
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
        {
            return new PendingIntent(intent, requestCode, flags, false);
        }
    }
}
