// Stand-in for Shiny.ShinyHost: hands out Shiny's services (here the job manager), without a
// startup step.
using System;
using System.Collections.Generic;
using Shiny.Jobs;

namespace Shiny
{
    /// <summary>
    /// Hands out Shiny's services.
    /// </summary>
    public static class ShinyHost
    {
        private static readonly Dictionary<Type, object> _services = new Dictionary<Type, object>
        {
            [typeof(IJobManager)] = new JobManager()
        };

        /// <summary>
        /// The service of the given type, or null when Shiny has none.
        /// </summary>
        public static T Resolve<T>() => _services.TryGetValue(typeof(T), out var service) ? (T)service : default;
    }
}
