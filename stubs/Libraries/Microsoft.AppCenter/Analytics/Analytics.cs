// Stand-in for Microsoft.AppCenter.Analytics.Analytics: keeps the events tracked while enabled in
// memory.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Microsoft.AppCenter.Analytics
{
    /// <summary>
    /// Tracks the app's events.
    /// </summary>
    public static class Analytics
    {
        private static bool _enabled = true;

        /// <summary>Every event tracked while enabled, oldest first.</summary>
        public static List<(string Name, IDictionary<string, string> Properties)> Events { get; } =
            new List<(string Name, IDictionary<string, string> Properties)>();

        /// <summary>
        /// Whether events are tracked.
        /// </summary>
        public static Task<bool> IsEnabledAsync() => Task.FromResult(_enabled);

        /// <summary>
        /// Switches tracking on or off.
        /// </summary>
        public static Task SetEnabledAsync(bool enabled)
        {
            _enabled = enabled;
            return Task.CompletedTask;
        }

        /// <summary>
        /// Tracks an event with its properties.
        /// </summary>
        public static void TrackEvent(string name, IDictionary<string, string> properties = null)
        {
            if (!_enabled)
            {
                return;
            }

            lock (Events)
            {
                Events.Add((name, properties));
            }
        }
    }
}
