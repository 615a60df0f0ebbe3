// Stand-in for Android.Content.BroadcastReceiver (Mono.Android): receives broadcast intents.
namespace Android.Content
{
    /// <summary>
    /// Receives broadcasts; a run delivers one by calling <see cref="OnReceive"/>.
    /// </summary>
    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        /// <summary>
        /// Handles the broadcast <paramref name="intent"/>.
        /// </summary>
        public abstract void OnReceive(Context context, Intent intent);
    }
}
