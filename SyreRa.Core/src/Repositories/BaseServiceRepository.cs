/*
 * Repository helpers: a staleness check for cached data, and Newtonsoft JSON deserialization that
 * gives default for blank content.
 */
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Interfaces.Http;
using System;
using Newtonsoft.Json;

namespace SyreRa.Core.Repositories
{
    public class BaseServiceRepository
    {
        protected bool NeedsToRefresh(DateTime lastRefreshTime, int secondsToRefresh)
        {
            // Strictly greater, so data exactly secondsToRefresh old is not yet stale.
            return DateTime.UtcNow - lastRefreshTime > TimeSpan.FromSeconds(secondsToRefresh);
        }

        protected T DeserializeRawContent<T>(string rawContent)
        {
            var result = rawContent.IsBlank() ? default : JsonConvert.DeserializeObject<T>(rawContent);
            return result;
        }
    }
}
