// Stand-in for Firebase.Messaging.RemoteMessage (Xamarin.Firebase.Messaging): a push message.
using System.Collections.Generic;
using Android.OS;

namespace Firebase.Messaging
{
    /// <summary>
    /// A message delivered by Firebase Cloud Messaging.
    /// </summary>
    public sealed class RemoteMessage : Java.Lang.Object
    {
        /// <summary>
        /// The message carried in <paramref name="bundle"/>: "from" is the sender, every other text
        /// value is a data entry.
        /// </summary>
        public RemoteMessage(Bundle bundle)
        {
            foreach (string key in bundle.KeySet())
            {
                if (key == "from")
                {
                    From = bundle.GetString(key);
                }
                else if (bundle.GetString(key) is string value)
                {
                    Data[key] = value;
                }
            }
        }

        /// <summary>
        /// The sender.
        /// </summary>
        public string From { get; }

        /// <summary>
        /// The data entries.
        /// </summary>
        public IDictionary<string, string> Data { get; } = new Dictionary<string, string>();
    }
}
