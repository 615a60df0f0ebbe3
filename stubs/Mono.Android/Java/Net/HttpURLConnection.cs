// Stand-in for Java.Net.HttpURLConnection (Mono.Android): fetches the URL with a GET over HttpClient.
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace Java.Net
{
    /// <summary>
    /// An HTTP connection: connecting sends a GET and keeps the response body.
    /// </summary>
    public class HttpURLConnection : URLConnection
    {
        private static readonly HttpClient Client = new HttpClient();
        private HttpResponseMessage _response;
        private Stream _body;

        /// <summary>
        /// A connection to <paramref name="url"/>.
        /// </summary>
        public HttpURLConnection(Uri url) : base(url)
        {
        }

        /// <summary>
        /// The HTTP status code of the response, or -1 before connecting.
        /// </summary>
        public int ResponseCode => _response == null ? -1 : (int)_response.StatusCode;

        /// <summary>
        /// The response body; an error status throws, as Java throws IOException for it.
        /// </summary>
        public override Stream InputStream
        {
            get
            {
                if (_response == null)
                {
                    throw new InvalidOperationException("Not connected.");
                }

                _response.EnsureSuccessStatusCode();
                return _body;
            }
        }

        /// <summary>
        /// Sends the GET and reads the whole response.
        /// </summary>
        public override async Task ConnectAsync()
        {
            if (_response != null)
            {
                return;
            }

            _response = await Client.GetAsync(Url);
            _body = new MemoryStream(await _response.Content.ReadAsByteArrayAsync());
        }

        /// <inheritdoc/>
        protected override void Dispose(bool disposing)
        {
            _body?.Dispose();
            _response?.Dispose();
        }
    }
}
