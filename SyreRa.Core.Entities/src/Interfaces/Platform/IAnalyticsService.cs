using SyreRa.Core.Entities.Shared;

using System.Collections.Generic;
using System.Threading.Tasks;
using System;

namespace SyreRa.Core.Entities.Interfaces.Platform
{
    /// <summary>
    /// Represents an Analytics Service.  This is currentlly implemented using MS Mobile's AppCenter.
    /// </summary>
    public interface IAnalyticsService
    {
        /// <summary>
        /// Gets or sets a value indicating whether the service has analytics enabled.
        /// </summary>
        /// <value><c>true</c> if this implementation is analytics enabled; otherwise, <c>false</c>.</value>
        bool IsAnalyticsEnabled { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the analytics service has crash reporting enabled.
        /// </summary>
        /// <value><c>true</c> if the service is enabled for crash reporting otherwise, <c>false</c>.</value>
        bool IsCrashReportingEnabled { get; set; }

        /// <summary>
        /// Logs the name of the event.
        /// The event name is a variation on the class and method call that gets called.
        /// i.e. ViewModel's OnAppear Method gets the event string name as MethodName_ViewModelName
        /// </summary>
        /// <param name="eventName">Event name.</param>
        void LogEvent(string eventName, Dictionary<string, string> properties);

        /// <summary>
        /// Logs the name of an event with no properties or one property to track.
        /// </summary>
        /// <param name="eventName">Event name.</param>
        void LogEvent(string eventName, string key, string value = default);

        /// <summary>
        /// Logs an exception.
        /// </summary>
        /// <param name="ex">Ex.</param>
        void LogException(Exception ex, Dictionary<string, string> properties = default);

        /// <summary>
        /// Reports the last crash asynchronous.
        /// </summary>
        /// <returns>The last crash asynchronous.</returns>
        Task ReportLastCrashAsync();

        /// <summary>
        /// Start the analytics service asynchronous.
        /// </summary>
        /// <returns>The analytics service asynchronous.</returns>
        /// <param name="buildConfiguration">Build configuration.</param>
        /// <param name="secretKey">Secret key.</param>
        Task StartAnalyticsServiceAsync(MSBuildConfiguration buildConfiguration, string secretKey);

        /// <summary>
        /// Stops the analytics service asynchronous.
        /// </summary>
        /// <returns>The analytics service asynchronous.</returns>
        Task StopAnalyticsServiceAsync();

        /// <summary>
        /// Updates the user dimensions.
        /// </summary>
        /// <param name="dimensions">Dimensions.</param>
        void UpdateUserDimensions(IDictionary<string, string> dimensions);

        /// <summary>
        /// Sets user id.
        /// </summary>
        /// <param name="userId"></param>
        void SetUserId(string userId);
    }
}
