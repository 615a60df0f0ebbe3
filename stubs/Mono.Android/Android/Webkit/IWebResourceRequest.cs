// Stand-in for Android.Webkit.IWebResourceRequest (Mono.Android): a web view's request.
namespace Android.Webkit
{
    /// <summary>
    /// A request a web view made.
    /// </summary>
    public interface IWebResourceRequest
    {
        /// <summary>
        /// The address asked for.
        /// </summary>
        Android.Net.Uri Url { get; }

        /// <summary>
        /// Whether it is the page itself rather than a part of it.
        /// </summary>
        bool IsForMainFrame { get; }
    }
}
