/*
 * Wraps analytics: gets and sets the enabled flag asynchronously and tracks named events with
 * optional string properties.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SyreRa.Core.Entities.Interfaces.Proxies
{
    public interface IAnalyticsProxy
    {
        Task<bool> IsEnabledAsync();

        Task SetEnabledAsync(bool enabled);

        void TrackEvent(string name, IDictionary<string, string> properties = null);
    }
}
