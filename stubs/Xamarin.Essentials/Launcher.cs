// Stand-in for Xamarin.Essentials.Launcher: records each address the app asks to open.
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
        /// Opens the address.
        /// </summary>
        public static Task OpenAsync(Uri uri)
        {
            lock (Opened)
            {
                Opened.Add(uri);
            }

            return Task.CompletedTask;
        }
    }
}
