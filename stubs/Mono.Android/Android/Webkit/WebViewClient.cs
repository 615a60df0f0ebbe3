// Stand-in for Android.Webkit.WebViewClient (Mono.Android): told of a web view's page loads.
using Android.Graphics;

namespace Android.Webkit
{
    /// <summary>
    /// Told when a web view's page starts and finishes loading, or fails.
    /// </summary>
    public class WebViewClient : Java.Lang.Object
    {
        /// <summary>
        /// The page at <paramref name="url"/> started loading.
        /// </summary>
        public virtual void OnPageStarted(WebView view, string url, Bitmap favicon)
        {
        }

        /// <summary>
        /// The page at <paramref name="url"/> finished loading.
        /// </summary>
        public virtual void OnPageFinished(WebView view, string url)
        {
        }

        /// <summary>
        /// Loading <paramref name="request"/> failed.
        /// </summary>
        public virtual void OnReceivedError(WebView view, IWebResourceRequest request, WebResourceError error)
        {
        }
    }
}
