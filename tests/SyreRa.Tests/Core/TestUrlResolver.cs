using SyreRa.Core.Entities.Interfaces.Http;

namespace SyreRa.Tests.Core
{
    /// <summary>
    /// Points HttpHelper at the test's local API.
    /// </summary>
    public class TestUrlResolver : IUrlResolver
    {
        readonly string _apiUrl;

        public TestUrlResolver(string apiUrl)
        {
            _apiUrl = apiUrl;
        }

        public string GetApiUrl() => _apiUrl;
    }
}
