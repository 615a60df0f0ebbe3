/*
 * Shows local notifications that open MainActivity with the title and message as extras. The
 * notification channel is created before the first notification, either by Initialize or lazily on
 * first send. That step must run first because it also obtains the NotificationManager that Show
 * uses.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using AndroidX.Core.App;
using SyreRa.Core.Entities.Interfaces.Platform;
using Java.Net;
using Xamarin.Essentials;
using Xamarin.Forms;
using Application = Android.App.Application;

namespace SyreRa.Android.Platform
{
    public class NotificationHelper : INotificationHelper
    {
        private const string ChannelId = "syrera_local_notification_channel";
        private const string ChannelName = "SyreRa Notifications";
        private const string ChannelDescription = "SyreRa Local Notification Channel.";
        /// <summary>
        /// These keys are public so code that reads the launching intent can use the same extra
        /// keys.
        /// </summary>
        public const string TitleKey = "title";
        public const string MessageKey = "message";
        private bool _channelInitialized;
        private int _messageId = 0;
        private int _pendingIntentId = 0;
        private NotificationManager _manager;

        public void SendNotification(string title, string message)
        {
            if (!_channelInitialized)
            {
                CreateNotificationChannel();
            }

            Show(title, message);
        }

        public void Initialize()
        {
            CreateNotificationChannel();
        }

        void Show(string title, string message)
        {
            var intent = new Intent(Application.Context, typeof(MainActivity));
            intent.PutExtra(TitleKey, title);
            intent.PutExtra(MessageKey, message);

            // The request code rises with each notification, so every PendingIntent is distinct.
            // With a shared code, UpdateCurrent would overwrite the extras of earlier
            // notifications.
            var pendingIntent = PendingIntent.GetActivity(Application.Context, _pendingIntentId++, intent, PendingIntentFlags.UpdateCurrent | PendingIntentFlags.Immutable);

            var notification = new NotificationCompat.Builder(Application.Context, ChannelId)
                .SetContentIntent(pendingIntent)
                .SetContentTitle(title)
                .SetLargeIcon(BitmapFactory.DecodeResource(Application.Context.Resources, Resource.Drawable.ic_launcher))
                .SetSmallIcon(Resource.Drawable.ic_launcher)
                .SetOngoing(true)
                .SetPriority((int)NotificationPriority.Max)
                .SetDefaults((int)NotificationDefaults.Sound | (int)NotificationDefaults.Vibrate)
                .SetStyle(new NotificationCompat.BigTextStyle().BigText(message))
                .Build();

            // Each notification gets a new id, so it appears alongside earlier ones instead of
            // replacing them: the first uses id 0, the next id 1.
            _manager.Notify(_messageId++, notification);
        }

        void CreateNotificationChannel()
        {
            // The manager is fetched on every Android version, because Show needs it even where
            // channels do not exist.
            _manager = (NotificationManager)Application.Context.GetSystemService(Context.NotificationService);

            // Channels exist only from Android 8.0; earlier versions skip straight to marking the
            // step done.
            if ((int)global::Android.OS.Build.VERSION.SdkInt >= (int)BuildVersionCodes.O)
            {
                var channelNameJava = new Java.Lang.String(ChannelName);
                var channel = new NotificationChannel(ChannelId, channelNameJava, NotificationImportance.Max)
                {
                    Description = ChannelDescription
                };

                channel.EnableLights(true);
                channel.EnableVibration(true);
                channel.LockscreenVisibility = NotificationVisibility.Public;
                channel.SetShowBadge(true);

                _manager?.CreateNotificationChannel(channel);
            }

            _channelInitialized = true;
        }
    }
}
