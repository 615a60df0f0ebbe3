/*
 * Receives Firebase Cloud Messaging events on Android. New registration tokens are persisted and
 * sent to the auth service. Each incoming data message either triggers an in-app refresh or
 * becomes a system notification. A message marked silent, or one arriving while the app's process
 * is in the foreground, only signals the messaging view models to reload. Otherwise the message's
 * data fields are copied into an intent that, on API 24 and up, targets MessageReplyReceiver and
 * carries an inline reply field. The receiver checks the ReplyAction and RequestCode values
 * defined here and reads the reply under KeyTextReply.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Autofac;
using Firebase.Messaging;
using SyreRa.Core.Entities;
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Interfaces.Data;
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Entities.Interfaces.Services;
using SyreRa.Core.Entities.Responses;
using SyreRa.Core.Entities.Responses.PushNotifications;
using SyreRa.Core.Initializers;
using SyreRa.UI.Entities.Interfaces.Common;
using SyreRa.UI.Entities.Interfaces.MainTabs.Communications;
using SyreRa.UI.Entities.Interfaces.Navigation;
using SyreRa.Components.MarkupExtensions;

namespace SyreRa.Android.GoogleServices
{
    /// <summary>
    /// Registered as an explicitly named Android service with the MESSAGING_EVENT filter, through
    /// which the Firebase library delivers tokens and messages to it.
    /// </summary>
    [Service(Name = "syrera.FCMListenerService")]
    [IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
    public class FcmListenerService : FirebaseMessagingService
    {
        // Key of the RemoteInput text; MessageReplyReceiver.GetMessageText reads the typed reply
        // back under this same key.
        public const string KeyTextReply = "key_text_reply";
        // Must equal the action in MessageReplyReceiver's intent filter, or the broadcast from the
        // reply action would not reach it.
        public const string ReplyAction = "com.syrera.directreply.REPLY";
        // Name of an extra the receiver requires to be present; it ignores the intent when reading
        // it returns its -1 default.
        public const string RequestCode = "request_code";

        // Channel id used both to create the channel on API 26+ and to build each notification, so
        // the two uses must stay identical.
        private const string NotificationChannel = "syrera_push_notification_channel";


        // Called with each new or refreshed registration token. A blank token is not saved;
        // instead the user is shown a message that notifications are disabled.
        public override void OnNewToken(string refreshedToken)
        {
            global::Android.Util.Log.Info(nameof(FcmListenerService), "FireBaseMessagingService Token");
            if (refreshedToken.IsBlank())
            {
                CoreInitializer.Container.Resolve<IMessageDialogService>()?.ShowMessage(
                    TranslateExtension.GetValue("PushNotificationErrorTitle"),
                    TranslateExtension.GetValue("NotificationsDisabled"));
            }
            else
            {
                global::Android.Util.Log.Info(nameof(FcmListenerService), "FCM Registration Token received");
                SaveRegistrationInformation(refreshedToken);
            }
        }

        public override void OnMessageReceived(RemoteMessage message)
        {
            // Any exception here, including from the foreground check or the notification APIs, is
            // swallowed, so a failing message is dropped with no notification or refresh.
            try
            {
                // If the message is silent we need to refresh the local db_data.
                bool.TryParse(GetValueOrDefault(message.Data, "silent", "false"), out bool isSilent);
                // bool.TryParse ignores case, so "True" and "true" both count as silent. A missing
                // key falls back to "false", and an unparsable value such as "1" also leaves
                // isSilent false. In this branch no notification is posted.
                if (isSilent || ApplicationInForeground())
                {
                    RefreshData();
                }
                else
                {
                    NotificationChannel channel = null;
                    // Notification channels exist from API 26; below that, channel stays null and
                    // the platform ignores the builder's channel id.
                    if ((int)Build.VERSION.SdkInt >= 26)
                    {
                        channel = new NotificationChannel(NotificationChannel, "SyreRa Notifications", NotificationImportance.High)
                        {
                            Description = "SyreRa Communication Push Notification Channel"
                        };
                        channel.EnableLights(true);
                        channel.EnableVibration(true);
                        channel.LockscreenVisibility = NotificationVisibility.Private;
                        channel.SetShowBadge(true);
                    }

                    Intent refreshIntent;
                    PendingIntent pendingIntent;
                    // From API 24 the notification supports an inline reply, so both the tap and
                    // the reply action send a broadcast to MessageReplyReceiver. Older versions
                    // open MainActivity directly with the same extras.
                    if ((int)Build.VERSION.SdkInt >= 24)
                    {
                        // RequestCode is set to 0 so the receiver's presence check, which treats
                        // -1 as missing, accepts the intent.
                        refreshIntent = new Intent(this, typeof(MessageReplyReceiver))
                            .AddFlags(ActivityFlags.IncludeStoppedPackages)
                            .SetAction(ReplyAction)
                            .PutExtra(RequestCode, 0);

                        // Missing data fields become empty strings, which the receiver later
                        // parses to 0 or passes on as the item name.
                        refreshIntent.PutExtra("projectId", GetValueOrDefault(message.Data, "projectId", ""));
                        refreshIntent.PutExtra("commentFK", GetValueOrDefault(message.Data, "commentFK", ""));
                        refreshIntent.PutExtra("commentType", GetValueOrDefault(message.Data, "commentType", ""));
                        refreshIntent.PutExtra("associatedItemName", GetValueOrDefault(message.Data, "associatedItemName", ""));
                        refreshIntent.PutExtra("questionId", GetValueOrDefault(message.Data, "questionId", ""));

                        // Request code taken from the current tick count and truncated to int, so
                        // successive notifications get different PendingIntents. With the same
                        // code and intent, UpdateCurrent would overwrite the extras of an earlier
                        // notification still on screen.
                        int id = (int)DateTimeOffset.Now.Ticks;
                        // Mutable is required because the system writes the typed reply text into
                        // this intent before delivering it.
                        pendingIntent = PendingIntent.GetBroadcast(this, id, refreshIntent, PendingIntentFlags.UpdateCurrent | PendingIntentFlags.Mutable);
                    }
                    else
                    {
                        refreshIntent = new Intent(this, typeof(MainActivity));
                        refreshIntent.PutExtra("projectId", GetValueOrDefault(message.Data, "projectId", ""));
                        refreshIntent.PutExtra("commentFK", GetValueOrDefault(message.Data, "commentFK", ""));
                        refreshIntent.PutExtra("commentType", GetValueOrDefault(message.Data, "commentType", ""));
                        refreshIntent.PutExtra("associatedItemName", GetValueOrDefault(message.Data, "associatedItemName", ""));
                        refreshIntent.PutExtra("questionId", GetValueOrDefault(message.Data, "questionId", ""));

                        int id = (int)DateTimeOffset.Now.Ticks;
                        pendingIntent = PendingIntent.GetActivity(this, id, refreshIntent, PendingIntentFlags.UpdateCurrent);
                    }

                    //Remote Reply Setup
                    Java.Lang.String label = new Java.Lang.String("Reply to message...");
                    // The reply field's text is stored under KeyTextReply in the results bundle
                    // that the receiver reads.
                    AndroidX.Core.App.RemoteInput remoteInput = new AndroidX.Core.App.RemoteInput.Builder(KeyTextReply)
                        .SetLabel(label)
                        .Build();

                    var action =
                        new AndroidX.Core.App.NotificationCompat.Action.Builder(Resource.Drawable.cocoIcon_notificationIcon, label, pendingIntent)
                            .AddRemoteInput(remoteInput)
                            .Build();

                    // The same pendingIntent serves as both the content intent and the reply
                    // action. A plain tap therefore reaches the receiver with no reply text, which
                    // it treats as a request to open the app.
                    var notification = new AndroidX.Core.App.NotificationCompat.Builder(this, NotificationChannel)
                        .SetContentTitle(GetValueOrDefault(message.Data, "title", ""))
                        .SetContentText(GetValueOrDefault(message.Data, "body", ""))
                        .SetContentIntent(pendingIntent)
                        .SetAutoCancel(true)
                        .SetDefaults((int)NotificationDefaults.All)
                        .AddAction(action)
                        .SetSmallIcon(Resource.Drawable.cocoIcon_notificationIcon)
                        .Build();

                    using var notificationManager = NotificationManager.FromContext(this);

                    // Id is the first active notification's id plus one, or 0 when none is
                    // showing. For example, an active notification with id 3 listed first gives id
                    // 4 and the tag "cocopn4".
                    int notificationId = 0;
                    var notifications = notificationManager.GetActiveNotifications();
                    if (notifications.Any())
                    {
                        notificationId = notifications.First().Id + 1;
                    }

                    // On API 26+ the channel must be registered before notify, because a
                    // notification on an unknown channel is not displayed; on older versions
                    // channel is null here.
                    if (channel.IsAssigned())
                    {
                        notificationManager.CreateNotificationChannel(channel);
                    }

                    using var notificationManagerCompat = AndroidX.Core.App.NotificationManagerCompat.From(this);
                    // Tag and id together identify the notification, so posting again with the
                    // same tag and id replaces the earlier one.
                    notificationManagerCompat.Notify($"cocopn{notificationId}", notificationId, notification);
                }

                global::Android.Util.Log.Debug("FCMListenerService", "From:    " + message.From);
                global::Android.Util.Log.Debug("FCMListenerService", "Message: " + message.Data);
            }
            catch (Exception)
            {
                // Unable To Display Push Notification
            }
        }

        // Returns the value for key, or defaultValue when the message data lacks the key.
        private string GetValueOrDefault(IDictionary<string, string> dictionary, string key, string defaultValue = "")
        {
            return dictionary.ContainsKey(key) ? dictionary[key] : defaultValue;
        }

        // Sends true to four messaging view models through the navigation helper so they reload,
        // resolving the helper from the container for each call. Exceptions are logged when an
        // analytics service resolves. Being async void, callers cannot await it.
        private async void RefreshData()
        {
            var container = CoreInitializer.Container;
            try
            {
                CoreInitializer.Container.Resolve<INavigationHelper>()
                    .SendDataToModel<IMessageBaseViewModel, IConversationThreadPageViewModel>(true);

                CoreInitializer.Container.Resolve<INavigationHelper>()
                    .SendDataToModel<IMessageBaseViewModel, IConversationsPageViewModel>(true);

                CoreInitializer.Container.Resolve<INavigationHelper>()
                    .SendDataToModel<IMessageBaseViewModel, ICommunicationsPageViewModel>(true);

                CoreInitializer.Container.Resolve<INavigationHelper>()
                    .SendDataToModel<IMessageBaseViewModel, IBidConversationsPageViewModel>(true);
            }
            catch (Exception e)
            {
                container.Resolve<IAnalyticsService>()?.LogException(e);
            }

            await System.Threading.Tasks.Task.CompletedTask;
        }

        // Looks only at the first entry of the running process list. It reports foreground when
        // that entry's lowercased name equals this package and its importance is Foreground. An
        // empty list makes ElementAt throw, and OnMessageReceived catches that.
        private bool ApplicationInForeground()
        {
            var activityManager = (ActivityManager)GetSystemService(ActivityService);
            var runningAppProcesses = activityManager.RunningAppProcesses;
            var runningProcesses = runningAppProcesses.ToList();
            bool isInForeground = false;

            var foregroundAppProcess = runningProcesses.ElementAt(0);
            if (foregroundAppProcess.ProcessName.ToLowerInvariant().Equals(PackageName) &&
                foregroundAppProcess.Importance == Importance.Foreground)
            {
                isInForeground = true;
            }

            return isInForeground;
        }

        // Persists the token with the Android device type under "RegisteredMobileDevice" before
        // registering it with the auth service. When no auth service resolves, a completed task is
        // awaited instead. OnNewToken returns without waiting for this to finish.
        private async void SaveRegistrationInformation(string token)
        {
            var container = CoreInitializer.Container;
            container.Resolve<IPersistedDataWrapper>()
                .PersistObject("RegisteredMobileDevice", new MobileDeviceInformation(token, MobileDeviceType.Android));

             await (container.Resolve<IAuthService>()?.RegisterDevice(token, MobileDeviceType.Android) ?? System.Threading.Tasks.Task.CompletedTask);
        }
    }
}
