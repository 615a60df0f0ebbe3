// Stand-in for Xamarin.Essentials.Map: records each place the app asks the maps app to show and
// opens the maps app on the device.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Shows places in the device's maps app.
    /// </summary>
    public static class Map
    {
        /// <summary>
        /// Every place asked to show, oldest first.
        /// </summary>
        public static List<Location> Opened { get; } = new List<Location>();

        /// <summary>
        /// Shows the place in the maps app.
        /// </summary>
        public static Task OpenAsync(double latitude, double longitude)
        {
            lock (Opened)
            {
                Opened.Add(new Location(latitude, longitude));
            }

            Platform.AppContext.StartActivity(new global::Android.Content.Intent(global::Android.Content.Intent.ActionView,
                global::Android.Net.Uri.Parse(FormattableString.Invariant($"geo:{latitude},{longitude}"))).SetFlags(global::Android.Content.ActivityFlags.NewTask));

            return Task.CompletedTask;
        }
    }
}
