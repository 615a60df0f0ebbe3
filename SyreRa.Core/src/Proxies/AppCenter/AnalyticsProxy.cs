using System.Collections.Generic;
using System.Threading.Tasks;
using SyreRa.Core.Entities.Interfaces;
using SyreRa.Core.Entities.Interfaces.Proxies;
using Microsoft.AppCenter.Analytics;

namespace SyreRa.Core.Proxies.AppCenter
{
    /// <summary>
    /// Represents the concrete Microsoft.AppCenter-specific Analytic statistics proxy.
    /// Microsoft.AppCenter enables Mobile and Desktop applications generate and deliver events 
    /// which in turn are processed as flat bags of key value pairs. 
    /// <see cref="IAnalyticsProxy"/>
    /// </summary>
    public class AnalyticsProxy : IAnalyticsProxy
    {
        /// <summary>
        /// Returns whether Microsoft.AppCenter Analytics module is enabled or not.<br />
        /// Indicates if events are currently being collected. When analytics are disabled,
        /// there is no network traffic from this Microsoft.AppCenter SDK module.<br />
        /// <b>See also:</b> SetEnabledAsync
        /// </summary>
        /// <returns>Task indicating whether Microsoft.AppCenter Analytics module is enabled or not.</returns>
        public Task<bool> IsEnabledAsync()
        {
            // Passes straight through to the static App Center API with no state of its own.
            return Microsoft.AppCenter.Analytics.Analytics.IsEnabledAsync();
        }

        /// <summary>
        /// Enable or disable Microsoft.AppCenter Analytics module.<br />
        /// Indicates if events should be collected.<br />
        /// Used to disable all Analytics API calls and network communications from the Microsoft.AppCenter Analytics SDK.<br />
        /// Setting will be persisted on the device and the SDK will initialize in the same state when starting again.<br />
        /// Disabling will delete all non-sent events from storage.<br />
        /// Methods are No-op when disabled, events will be dropped.<br />
        /// Enabled by default.<br />
        /// <b>See also:</b> IsEnabledAsync
        /// </summary>
        /// <param name="enabled">State to set Microsoft.AppCenter Analytics module to.</param>
        /// <returns>Task indicating whether Microsoft.AppCenter Analytics module is enabled or not.</returns>
        public Task SetEnabledAsync(bool enabled)
        {
            // The returned task completes when the SDK has applied the new state, which persists
            // across app launches.
            return Microsoft.AppCenter.Analytics.Analytics.SetEnabledAsync(enabled);
        }

        /// <summary>
        /// TrackEvent allows custom events to be tracked using up to 20 properties with the following constraints:
        /// 2-64 characters between curly braces.Contains any of .:-_. Latin alpha and any non-ASCII characters, digits.
        /// Only supports strings (key and value).
        /// </summary>
        /// <param name="name">Event name - 2 - 64 characters between curly braces. Contains any of .:-_. and Latin alpha and any non-ASCII characters, digits.</param>
        /// <param name="properties">Dictionary with string based key value pairs, 1-20 properties per event.<br />
        /// Key and value are limited to 64 characters (each) or up to 125 characters (total). Reserved words that are not allowed in name or key are
        /// - event - start (any case) - service (any case)
        /// </param>
        public void TrackEvent(string name, IDictionary<string, string> properties = null)
        {
            // Properties default to null, which sends the event with no properties; the limits
            // above are applied by App Center, not here.
            Microsoft.AppCenter.Analytics.Analytics.TrackEvent(name, properties);
        }
    }
}
