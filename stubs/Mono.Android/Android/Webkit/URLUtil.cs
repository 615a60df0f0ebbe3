// Stand-in for Android.Webkit.URLUtil (Mono.Android): helpers for web addresses.
using System.Linq;

namespace Android.Webkit
{
    /// <summary>
    /// Helpers for web addresses.
    /// </summary>
    public static class URLUtil
    {
        /// <summary>
        /// The name a download is saved under: the file name that
        /// <paramref name="contentDisposition"/> gives, else the address's last path segment,
        /// else "downloadfile".
        /// </summary>
        public static string GuessFileName(string url, string contentDisposition, string mimeType)
        {
            string name = contentDisposition?.Split(';').Select(part => part.Trim())
                .FirstOrDefault(part => part.StartsWith("filename="))?.Substring("filename=".Length).Trim('"');
            if (string.IsNullOrEmpty(name) && System.Uri.TryCreate(url, System.UriKind.Absolute, out System.Uri address))
            {
                name = System.Uri.UnescapeDataString(address.Segments.Last()).Trim('/');
            }

            return string.IsNullOrEmpty(name) ? "downloadfile" : name;
        }
    }
}
