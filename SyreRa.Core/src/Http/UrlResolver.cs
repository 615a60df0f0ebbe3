/*
 * Returns the API base URL from ClientConstants, which HttpHelper reads once when it is
 * constructed.
 */
using SyreRa.Core.Entities.Constants;
using SyreRa.Core.Entities.Interfaces.Http;

namespace SyreRa.Core.Http
{
    public class UrlResolver : IUrlResolver
    {
        public string GetApiUrl()
        {
            return ClientConstants.SyreRaApiUrl;
        }
    }
}
