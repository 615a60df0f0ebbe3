// Stand-in for Xamarin.Essentials.Map: records each place the app asks the maps app to show.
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

            return Task.CompletedTask;
        }
    }
}
