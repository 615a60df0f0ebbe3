// Stand-in for Xamarin.Essentials.Vibration: records each vibration the app asks for.
using System;
using System.Collections.Generic;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Vibrates the device.
    /// </summary>
    public static class Vibration
    {
        /// <summary>
        /// The length of every vibration asked for, oldest first.
        /// </summary>
        public static List<TimeSpan> Vibrations { get; } = new List<TimeSpan>();

        /// <summary>
        /// Vibrates for the given time.
        /// </summary>
        public static void Vibrate(TimeSpan duration)
        {
            lock (Vibrations)
            {
                Vibrations.Add(duration);
            }
        }
    }
}
