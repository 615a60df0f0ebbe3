using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using SyreRa.Core.Entities.Interfaces.Proxies;
using Microsoft.AppCenter.Crashes;

namespace SyreRa.Core.Proxies.AppCenter
{
    /// <summary>
    /// Represents the concrete Microsoft.AppCenter implementation of the crash proxy to track unhanded linux signal, iOS and .NET crashes on the devices of your testers.
    /// </summary>
    public class CrashesProxy : ICrashesProxy
    {
        /// <summary>
        /// Gets the crash report from the last session if the app crashed in the previous session.<br />
        /// </summary>
        public Task<ErrorReport> GetLastSessionCrashReportAsync()
        {
            // The task result is null when the previous session did not crash.
            return Microsoft.AppCenter.Crashes.Crashes.GetLastSessionCrashReportAsync();
        }

        /// <summary>
        /// Returns a task that indicates whether the app crashed in the previous session, false if not or unknown.<br />
        /// </summary>
        public Task<bool> HasCrashedInLastSessionAsync()
        {
            // Passes straight through to the static Crashes API with no state of its own.
            return Microsoft.AppCenter.Crashes.Crashes.HasCrashedInLastSessionAsync();
        }

        /// <summary>
        /// Gets a value that is associated with the Crashes SDK feature and indicates whether it is enabled or not.
        /// When the SDK feature is disabled it is fully deactivated, even if Crashes.Start is called again to start SDK.
        /// </summary>
        public Task<bool> IsEnabledAsync()
        {
            return  Microsoft.AppCenter.Crashes.Crashes.IsEnabledAsync();
        }

        /// <summary>
        /// Sets a value indicating whether the Crashes SDK feature must be enabled or disabled.
        /// When the SDK feature is disabled it is fully deactivated, even if Crashes.Start is called again to start SDK.
        /// The only exception is, RefreshChannelConfigurationIfNeeded method to refresh channel configuration which will be executed.
        /// </summary>
        /// <param name="enabled">A value indicating whether or not the feature must be enabled.</param>
        public Task SetEnabledAsync(bool enabled)
        {
            // The state persists on the device, so a disabled Crashes module stays off on the next
            // launch.
            return Microsoft.AppCenter.Crashes.Crashes.SetEnabledAsync(enabled);
        }

        /// <summary>
        /// Tracks a handled error so it is reported alongside crashes.
        /// This allows custom errors to be tracked.
        /// </summary>
        /// <param name="exception">The exception that you would like to output and flag on crash processing.</param>
        /// <param name="properties">The set of properties to send with the crash report as a flat set of string key values.</param>
        public void TrackError(Exception exception, IDictionary<string, string> properties = null)
        {
            // Null properties send the error with no extra properties; the exception is reported
            // without being rethrown.
            Microsoft.AppCenter.Crashes.Crashes.TrackError(exception, properties);
        }
    }
}
