// Stand-in for Java.Net.URLConnection (Mono.Android): a connection to a URL.
using System;
using System.IO;
using System.Threading.Tasks;

namespace Java.Net
{
    /// <summary>
    /// A connection to one address.
    /// </summary>
    public abstract class URLConnection : Java.Lang.Object
    {
        /// <summary>
        /// A connection to <paramref name="url"/>.
        /// </summary>
        protected URLConnection(Uri url)
        {
            Url = url;
        }

        /// <summary>
        /// The address connected to.
        /// </summary>
        public Uri Url { get; }

        /// <summary>
        /// Whether the connection is used to read.
        /// </summary>
        public bool DoInput { get; set; } = true;

        /// <summary>
        /// The body that was read; only available once connected.
        /// </summary>
        public abstract Stream InputStream { get; }

        /// <summary>
        /// Opens the connection.
        /// </summary>
        public abstract Task ConnectAsync();
    }
}
