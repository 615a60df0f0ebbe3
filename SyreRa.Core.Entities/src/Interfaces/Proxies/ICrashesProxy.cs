/*
 * Wraps App Center crash reporting. It reports whether the last session crashed and fetches that
 * report, gets and sets the enabled state asynchronously, and records an exception with optional
 * string properties.
 */
using Microsoft.AppCenter.Crashes;

using System.Collections.Generic;
using System.Threading.Tasks;
using System;

namespace SyreRa.Core.Entities.Interfaces.Proxies
{
    public interface ICrashesProxy
    {
        Task<ErrorReport> GetLastSessionCrashReportAsync();

        Task<bool> HasCrashedInLastSessionAsync();

        Task<bool> IsEnabledAsync();

        Task SetEnabledAsync(bool enabled);

        void TrackError(Exception exception, IDictionary<string, string> properties = null);
    }
}
