// Stand-in for Xamarin.Essentials.Launcher: records each address the app asks to open and opens it
// in another app on the device.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Opens addresses in other apps.
    /// </summary>
    public static class Launcher
    {
        /// <summary>
        /// Every address asked to open, oldest first.
        /// </summary>
        public static List<Uri> Opened { get; } = new List<Uri>();

        /// <summary>
        /// Opens the address in the app that shows it (the dialer, mail, the browser).
        /// </summary>
        public static Task OpenAsync(Uri uri)
        {
            lock (Opened)
            {
                Opened.Add(uri);
            }

            Platform.AppContext.StartActivity(new global::Android.Content.Intent(global::Android.Content.Intent.ActionView, global::Android.Net.Uri.Parse(uri.OriginalString))
                .SetFlags(global::Android.Content.ActivityFlags.NewTask));

            return Task.CompletedTask;
        }
    }
}
