using System.Net.Http;

namespace SyreRa.Core.Entities.Interfaces.Platform
{
    /// <summary>
    /// Interface that opens up the platform specific HttpMessageHandler.
    /// This is neccessary for cookie management and caching.
    /// </summary>
    public interface INativeHandler
    {
        /// <summary>
        /// The platform-specific handler for HTTP clients to use, so that cookies and caching work.
        /// </summary>
        HttpMessageHandler MessageHandler { get; }
    }
}
