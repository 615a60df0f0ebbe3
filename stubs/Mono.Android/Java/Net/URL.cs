// Stand-in for Java.Net.URL (Mono.Android): an address whose connection fetches it over HTTP.
using System;

namespace Java.Net
{
    /// <summary>
    /// A web address.
    /// </summary>
    public sealed class URL : Java.Lang.Object
    {
        private readonly Uri _uri;

        /// <summary>
        /// Parses <paramref name="spec"/>; an address that isn't absolute throws, as Java's
        /// MalformedURLException does.
        /// </summary>
        public URL(string spec)
        {
            _uri = new Uri(spec, UriKind.Absolute);
        }

        /// <summary>
        /// A connection to this address; nothing is sent until it connects.
        /// </summary>
        public URLConnection OpenConnection() => new HttpURLConnection(_uri);

        /// <summary>
        /// The address.
        /// </summary>
        public override string ToString() => _uri.ToString();
    }
}
