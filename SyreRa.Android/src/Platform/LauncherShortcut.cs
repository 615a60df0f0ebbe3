/*
 * Pins a home-screen shortcut that opens the app's main activity, with the given label and an icon
 * downloaded from a URL. Android 7.1 and earlier use the launcher's install-shortcut broadcast.
 * Later versions ask ShortcutManager to pin it. Toasts report the outcome on the main thread
 * through the injected device service.
 */
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Widget;
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.UI.Entities.Interfaces.Platform;
using Java.Lang;
using Java.Net;
using System;
using System.Threading.Tasks;
using Application = Android.App.Application;

namespace SyreRa.Android.Platform
{
    public class LauncherShortcut : ILauncherShortcut
    {
        private readonly IDevice _device;

        private Context Context => Application.Context;

        public LauncherShortcut(IDevice device)
        {
            _device = device;
        }

        /// <summary>
        /// Network or connection failures while fetching the image are not caught here; they
        /// surface through the returned task.
        /// </summary>
        public async Task AddShortcut(string imageUrl, string label, string linkUrl)
        {
            var url = new URL(imageUrl);

            //Create BMP image from url response
            Bitmap imageBitmap = null;
            using (var connection = (HttpURLConnection)url.OpenConnection())
            {
                connection.DoInput = true;
                await connection.ConnectAsync();
                // DecodeStreamAsync yields null when the data is not a decodable image, and both
                // branches then fall back to the app's own icon.
                imageBitmap = await BitmapFactory.DecodeStreamAsync(connection.InputStream);
            }

            // If it is Android 7.1 or earlier
            if (Build.VERSION.SdkInt <= BuildVersionCodes.NMr1)
            {
                Intent apkLauncher = new Intent(Context, typeof(MainActivity));
                apkLauncher.SetAction(Intent.ActionMain);

                Intent installer = new Intent();
                // The launch intent is nested inside the installer broadcast as its
                // shortcut-intent extra.
                installer.PutExtra(Intent.ExtraShortcutIntent, apkLauncher);

                // Get the app icon settings from AndroidManifest.xml in your project

                Intent.ShortcutIconResource iconResource = Intent.ShortcutIconResource.FromContext(Context, Application.Context.ApplicationInfo.Icon);
                // Set icon
                if (imageBitmap == null)
                {
                    installer.PutExtra(Intent.ExtraShortcutIconResource, iconResource);
                }
                else
                {
                    installer.PutExtra(Intent.ExtraShortcutIcon, imageBitmap);
                }
                // Set label
                installer.PutExtra(Intent.ExtraShortcutName, label);

                installer.SetAction("com.android.launcher.action.INSTALL_SHORTCUT");
                // Do not overlab previous one
                installer.PutExtra("duplicate", false);
                // The broadcast gets no reply, so the success toast follows without any answer
                // from the launcher.
                Context.SendBroadcast(installer);

                // The toast is posted to the main thread because the awaits above may leave the
                // method running on a background thread.
                _device.InvokeOnMainThread(() =>
                {
                    Toast.MakeText(Context, "Shortcut added to homescreen", ToastLength.Short).Show();
                });
            }
            else
            {
                var shortcutManager = (ShortcutManager)Context.GetSystemService(Context.ShortcutService);
                if (shortcutManager.IsRequestPinShortcutSupported)
                {
                    Icon icon = imageBitmap == null ? Icon.CreateWithResource(Context, Application.Context.ApplicationInfo.Icon) : Icon.CreateWithBitmap(imageBitmap);

                    // The shortcut id is "#" plus the label, so pinning again with the same label
                    // reuses the id; for the label "News" the id is "#News".
                    var pinShortcutInfo = new ShortcutInfo.Builder(Context, "#" + label).SetIntent(
                        new Intent(Context, typeof(MainActivity))
                            .SetAction(Intent.ActionMain))
                            .SetShortLabel(label)
                            .SetIcon(icon).Build();
                    // Passing a null callback means the app gets no notice of whether the user
                    // accepted the pin request.
                    shortcutManager.RequestPinShortcut(pinShortcutInfo, null);
                }
                else
                {
                    _device.InvokeOnMainThread(() =>
                    {
                        Toast.MakeText(Context, "Home screen shortcut not supported.", ToastLength.Short).Show();
                    });
                }
            }
        }
    }
}
