/*
 * Handles the broadcasts that FCM notifications send on API 24 and up, from both the inline reply
 * action and a plain tap. After checking the action and request code, an empty reply reopens the
 * app on MainActivity with the conversation extras. Typed text is sent through QuickReplyHelper
 * with a payload built from those extras, and then all of the app's notifications are cancelled.
 */
using System;
using System.Threading.Tasks;
using Android.Content;
using Android.App;
using Android.Net;
using Android.OS;
using Android.Util;
using Android.Views;
using Java.Lang;
using Xamarin.Forms;
using Exception = System.Exception;
using Uri = Android.Net.Uri;
using SyreRa.Core.Entities.Responses.PushNotifications;
using SyreRa.UI.Entities.PushNotifications;
using System.Globalization;

namespace SyreRa.Android.GoogleServices
{
    /// <summary>
    /// Exported = false keeps other apps from sending this action to it, while PendingIntents
    /// created by this app still deliver.
    /// </summary>
    [BroadcastReceiver(Enabled = true, Exported = false)]
    [IntentFilter(new[] { "com.syrera.directreply.REPLY" })]
    public class MessageReplyReceiver : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            // Make sure the expected intent was received
            if (!FcmListenerService.ReplyAction.Equals(intent.Action))
            {
                return;
            }

            // Intents without the RequestCode extra read as -1 and are ignored; FcmListenerService
            // sets it to 0.
            if (intent.GetIntExtra(FcmListenerService.RequestCode, -1) == -1)
            {
                return;
            }

            string reply = GetMessageText(intent);

            // An empty reply comes from a plain tap on the notification, which carries no
            // RemoteInput results.
            if (reply == string.Empty)
            {
                //Open app with conversation thread if message is empty
                var tapIntent = new Intent(context, typeof(MainActivity));

                // NewTask is needed because the activity is started from a receiver context rather
                // than from an activity.
                tapIntent.AddFlags(ActivityFlags.NewTask);

                tapIntent.PutExtra("projectId", intent.GetStringExtra("projectId"));
                tapIntent.PutExtra("commentFK", intent.GetStringExtra("commentFK"));
                tapIntent.PutExtra("commentType", intent.GetStringExtra("commentType"));
                tapIntent.PutExtra("associatedItemName", intent.GetStringExtra("associatedItemName"));
                tapIntent.PutExtra("questionId", intent.GetStringExtra("questionId"));

                context.StartActivity(tapIntent);

               return;
            }

            // Parsing uses the invariant culture, and a missing or non-numeric value leaves 0. For
            // example, an empty projectId gives ProjectId 0, and a commentType of 0 is cast to the
            // enum's zero value.
            int.TryParse(intent.GetStringExtra("projectId"), NumberStyles.Integer, CultureInfo.InvariantCulture, out int projectId);
            int.TryParse(intent.GetStringExtra("commentFK"), NumberStyles.Integer, CultureInfo.InvariantCulture, out int commentFK);
            int.TryParse(intent.GetStringExtra("commentType"), NumberStyles.Integer, CultureInfo.InvariantCulture, out int commentType);
            string associatedItemName = intent.GetStringExtra("associatedItemName");

            var payload = new CommentNotificationPayload()
            {
                ProjectId = projectId,
                CommentFK = commentFK,
                CommentType = (Core.Entities.Enums.CommentType)commentType,
                AssociatedItemName = associatedItemName
            };

            try
            {
                // The send runs on the thread pool and is not awaited, so OnReceive returns and
                // the notifications are cancelled before the reply finishes.
                Task.Run(async () =>
                {
                    await QuickReplyHelper.SendQuickReply(reply, payload);
                });
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                throw;
            }
            
            // Dismiss notification.
            using var notificationManager = NotificationManager.FromContext(context);
            // CancelAll removes every notification this app is showing, not only the one that was
            // replied to.
            notificationManager.CancelAll();
        }

        // Returns the text typed into the reply field under KeyTextReply, or an empty string when
        // the intent holds no remote input results.
        public static string GetMessageText(Intent intent)
        {
            return RemoteInput.GetResultsFromIntent(intent)?.GetCharSequence(FcmListenerService.KeyTextReply) ??
                   string.Empty;
        }

        // Posts a fixed error notification on the "syrera_default" channel with id 0, so a
        // repeated call replaces the previous one.
        private void SendErrorNotification(Context context)
        {
            var notification = new Notification.Builder(context, "syrera_default")
                .SetContentTitle("Unable To Send Message")
                .SetContentText("Something went wrong. Check your connection or try again later.")
                .SetAutoCancel(true)
                .SetSmallIcon(Resource.Drawable.cocoIcon_notificationIcon)
                .Build();

            using var notificationManager = NotificationManager.FromContext(context);
            notificationManager.Notify(0, notification);
        }
    }
}
