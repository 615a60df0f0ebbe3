/*
 * Listens for the system's download-complete broadcast and responds by opening the system
 * downloads screen.
 */
using System;
using Android.App;
using Android.Content;
using Xamarin.Essentials;
using Application = Android.App.Application;

namespace SyreRa.Android.Platform
{
    [BroadcastReceiver(Enabled = true), IntentFilter(new[] { "android.intent.action.DOWNLOAD_COMPLETE" })]
    public class FileDownloadBroadcastReceiver : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            // The id falls back to 0 when the broadcast carries no download id.
            long downloadId = intent.GetLongExtra(DownloadManager.ExtraDownloadId, 0);
            var downloadManager = (DownloadManager)Xamarin.Essentials.Platform.AppContext.GetSystemService(Context.DownloadService);
            var downloadedFileUri = downloadManager.GetUriForDownloadedFile(downloadId);
            var mimeType = downloadManager.GetMimeTypeForDownloadedFile(downloadId);
            var viewDownloadsIntent = new Intent(DownloadManager.ActionViewDownloads);
            // An activity started from a receiver's context needs NewTask, or Android refuses to
            // start it.
            viewDownloadsIntent.AddFlags(ActivityFlags.NewTask);
            context.StartActivity(viewDownloadsIntent);
        }
    }
}
