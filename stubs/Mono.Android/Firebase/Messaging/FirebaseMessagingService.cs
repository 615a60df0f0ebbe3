// Stand-in for Firebase.Messaging.FirebaseMessagingService (Xamarin.Firebase.Messaging): receives push
// messages and token changes.
using Android.App;

namespace Firebase.Messaging
{
    /// <summary>
    /// The service Firebase delivers to. A run plays Firebase by creating the app's subclass and
    /// calling these methods.
    /// </summary>
    public class FirebaseMessagingService : Service
    {
        /// <summary>
        /// The device got a new registration token.
        /// </summary>
        public virtual void OnNewToken(string token)
        {
        }

        /// <summary>
        /// A message arrived.
        /// </summary>
        public virtual void OnMessageReceived(RemoteMessage message)
        {
        }
    }
}
