/*
 * Queues a file download with Android's DownloadManager into the public Downloads folder. On
 * Android 6.0 and later it first makes sure storage-write permission is granted. For WebView
 * downloads it also forwards the WebView's cookies, so the server sees the same session.
 */
using System;
using System.Threading.Tasks;
using Android;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Net;
using Android.OS;
using Android.Provider;
using Android.Webkit;
using AndroidX.Core.App;
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.UI.Entities.Interfaces.Platform;
using Xamarin.Essentials;
using Application = Android.App.Application;
using Environment = Android.OS.Environment;
using Uri = Android.Net.Uri;
using Plugin.Media.Abstractions;
using SyreRa.Core.Initializers;
using Autofac;
using SyreRa.Core.Entities.Extensions;

namespace SyreRa.Android.Platform
{
    public class FileDownloadService : IFileDownloadService
    {
        public async Task StartFileDownloadAsync(string url, string fileName, string mimeType = "", bool isFromWebView = false)
        {
            if ((int)global::Android.OS.Build.VERSION.SdkInt >= (int)BuildVersionCodes.M)
            {
                // Permission is requested only when it is not already granted. A second refusal
                // opens the app's settings page and abandons the download.
                if (await Xamarin.Essentials.Permissions.CheckStatusAsync<Permissions.StorageWrite>() != PermissionStatus.Granted)
                {
                    if (await Xamarin.Essentials.Permissions.RequestAsync<Permissions.StorageWrite>() != PermissionStatus.Granted)
                    {
                        CoreInitializer.Container.Resolve<IDevice>().NavigateToPhoneAppSettings();
                        return;
                    }
                }
            }

            // Any exception while building or enqueuing the request is caught, so callers never
            // see a failure from this part.
            try
            {
                var request = new DownloadManager.Request(Uri.Parse(url));
                request.SetDescription(url);
                request.SetVisibleInDownloadsUi(true);
                request.SetDestinationInExternalPublicDir(Environment.DirectoryDownloads, fileName);
                request.AllowScanningByMediaScanner();
                // The system notification stays visible during the download and after it
                // completes.
                request.SetNotificationVisibility(DownloadVisibility.VisibleNotifyCompleted);
                if (isFromWebView)
                {
                    // DownloadManager makes its own request outside the WebView, so the cookies
                    // the WebView holds for this URL are copied into a Cookie header.
                    var cookies = CookieManager.Instance.GetCookie(url);
                    if (!mimeType.IsBlank())
                    {
                        request.SetMimeType(mimeType);
                    }
                    request.AddRequestHeader("Cookie", cookies);

                }
                var downloadManager = (DownloadManager)Xamarin.Essentials.Platform.AppContext.GetSystemService(Context.DownloadService);
                // Enqueuing hands the transfer to the system, and this method returns without
                // waiting for the download to finish.
                downloadManager.Enqueue(request);
                await Task.CompletedTask;
            }
            catch (Exception)
            {
            }
        }
    }
}
