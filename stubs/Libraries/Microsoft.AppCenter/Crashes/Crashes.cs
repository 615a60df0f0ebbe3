// Stand-in for Microsoft.AppCenter.Crashes.Crashes: keeps the errors tracked while enabled in
// memory; the last session's crash is the report a run sets.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Microsoft.AppCenter.Crashes
{
    /// <summary>
    /// Reports the app's errors and crashes.
    /// </summary>
    public static class Crashes
    {
        private static bool _enabled = true;

        /// <summary>Every error tracked while enabled, oldest first.</summary>
        public static List<(Exception Exception, IDictionary<string, string> Properties)> Errors { get; } =
            new List<(Exception Exception, IDictionary<string, string> Properties)>();

        /// <summary>The crash of the last session; null when it did not crash.</summary>
        public static ErrorReport LastSessionCrashReport { get; set; }

        /// <summary>
        /// Whether errors are reported.
        /// </summary>
        public static Task<bool> IsEnabledAsync() => Task.FromResult(_enabled);

        /// <summary>
        /// Switches reporting on or off.
        /// </summary>
        public static Task SetEnabledAsync(bool enabled)
        {
            _enabled = enabled;
            return Task.CompletedTask;
        }

        /// <summary>
        /// Reports a handled error with its properties.
        /// </summary>
        public static void TrackError(Exception exception, IDictionary<string, string> properties = null)
        {
            if (!_enabled)
            {
                return;
            }

            lock (Errors)
            {
                Errors.Add((exception, properties));
            }
        }

        /// <summary>
        /// Whether the last session crashed.
        /// </summary>
        public static Task<bool> HasCrashedInLastSessionAsync() => Task.FromResult(LastSessionCrashReport != null);

        /// <summary>
        /// The report of the last session's crash, or null.
        /// </summary>
        public static Task<ErrorReport> GetLastSessionCrashReportAsync() => Task.FromResult(LastSessionCrashReport);
    }
}
