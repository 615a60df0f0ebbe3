/*
 * Wraps App Center analytics and crash reporting behind IAnalyticsService, sending every SDK call
 * through injected proxies. Two public flags gate reporting: StartAnalyticsServiceAsync switches
 * them on after starting the SDK, StopAnalyticsServiceAsync switches them off, and LogEvent,
 * LogException and ReportLastCrashAsync return silently until the matching flag is true. Start
 * must therefore run before anything gets logged.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;
using SyreRa.Core.Entities.Constants;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Entities.Interfaces.Proxies;
using SyreRa.Core.Entities.Shared;
using Microsoft.AppCenter.Crashes;

namespace SyreRa.Core.Services
{
    public class AppCenterService : IAnalyticsService
    {
        public bool IsAnalyticsEnabled { get; set; }
        public bool IsCrashReportingEnabled { get; set; }
        private Dictionary<string, string> UserDimensions { get; set; }

        private IAnalyticsProxy Analytics { get; }
        private IAppCenterProxy AppCenter { get; }
        private ICrashesProxy Crashes { get; }

        public AppCenterService(IAnalyticsProxy analytics, IAppCenterProxy appCenter, ICrashesProxy crashes)
        {
            Analytics = analytics;
            AppCenter = appCenter;
            Crashes = crashes;
        }

        public void LogEvent(string eventName, Dictionary<string, string> properties)
        {
            if (!IsAnalyticsEnabled)
                return;

            Analytics.TrackEvent(eventName, properties);
        }

        /// <summary>
        /// Wraps one key and value into a single-entry dictionary. A null value is sent as an empty
        /// string, so ("Login", "Result") tracks {"Result": ""}.
        /// </summary>
        public void LogEvent(string eventName, string key, string value = null)
        {
            if (!IsAnalyticsEnabled)
                return;

            value = value ?? string.Empty;
            Analytics.TrackEvent(eventName, new Dictionary<string, string>() { { key, value } });
        }

        public void LogException(Exception ex, Dictionary<string, string> properties)
        {
            if (!IsCrashReportingEnabled)
                return;

            Crashes.TrackError(ex, properties);
        }

        /// <summary>
        /// Re-sends the previous session's crash as a handled error. The stack trace text becomes
        /// the message of a new Exception, and the device OS, OS version, model and error time go
        /// with it as properties. It exits early when crash reporting is off, when no crash
        /// occurred, or when no report comes back.
        /// </summary>
        public async Task ReportLastCrashAsync()
        {
            if (!IsCrashReportingEnabled)
                return;

            var didAppCrash = await Crashes.HasCrashedInLastSessionAsync();
            if (!didAppCrash) 
                return;

            var crashReport = await Crashes.GetLastSessionCrashReportAsync();
            if (crashReport == null) 
                return;

            var details = new Dictionary<string, string>
            {
                { "OS", crashReport.Device.OsName },
                { "OSVersion", crashReport.Device.OsVersion },
                { "DeviceModel", crashReport.Device.Model },
                { "AppErrorTime", crashReport.AppErrorTime.ToString() }
            };

            Crashes.TrackError(new Exception(crashReport.StackTrace), details);
        }

        public async Task StartAnalyticsServiceAsync(MSBuildConfiguration buildConfiguration, string secretKey)
        {
           
            // Skips starting when both flags are already true, so a repeated call does not start
            // the SDK again. It also skips when no secret key is given.
            if ((IsAnalyticsEnabled && 
                IsCrashReportingEnabled) || 
                secretKey.IsBlank())
                return;
        
            try
            {
                AppCenter.Start(secretKey, typeof(Microsoft.AppCenter.Analytics.Analytics),
                    typeof(Microsoft.AppCenter.Crashes.Crashes));

                // The flags are read back after Start, then each disabled feature is switched on;
                // both flags are set to true once enabling completes.
                IsAnalyticsEnabled = await Analytics.IsEnabledAsync();
                IsCrashReportingEnabled = await Crashes.IsEnabledAsync();

                if (IsAnalyticsEnabled && IsCrashReportingEnabled)
                    return;

                if (!IsAnalyticsEnabled)
                    await Analytics.SetEnabledAsync(true);

                if (!IsCrashReportingEnabled)
                    await Crashes.SetEnabledAsync(true);

                IsAnalyticsEnabled = true;
                IsCrashReportingEnabled = true;
            }
            catch (Exception ex)
            {
                // Only the inner exception of the failure is kept. Outside production and staging
                // the wrapped error is thrown to the caller. In those builds it is swallowed, and
                // the flags keep whatever values they had reached.
                var debugException = new Exception("Error starting AppCenter Reporting", ex.InnerException);
                if (!ClientConstants.IsProductionOrStaging)
                    throw debugException;
            }
        }

        public async Task StopAnalyticsServiceAsync()
        {
            // Each feature is queried and disabled only if the SDK reports it on. Both flags are
            // then cleared regardless, so every gated logging method becomes a no-op.
            IsAnalyticsEnabled = await Analytics.IsEnabledAsync();
            if (IsAnalyticsEnabled)
                await Analytics.SetEnabledAsync(false);

            IsCrashReportingEnabled = await Crashes.IsEnabledAsync();
            if (IsCrashReportingEnabled)
                await Crashes.SetEnabledAsync(false);

            IsAnalyticsEnabled = false;
            IsCrashReportingEnabled = false;
        }

        public void UpdateUserDimensions(IDictionary<string, string> dimensions)
        {
            // The cast requires the argument to be a Dictionary<string, string> at run time. Any
            // other IDictionary implementation throws InvalidCastException.
            UserDimensions = (Dictionary<string, string>)dimensions;
        }

        public void SetUserId(string userId)
        {
            // Neither flag gates this call; it goes straight to the SDK proxy.
            AppCenter.SetUserId(userId);
        }
    }
}
