// Stand-in for Android.Webkit.IDownloadListener (Mono.Android): told of a web view's downloads.
namespace Android.Webkit
{
    /// <summary>
    /// Told when a page starts a download that the web view doesn't show.
    /// </summary>
    public interface IDownloadListener
    {
        /// <summary>
        /// The page asked to download <paramref name="url"/>.
        /// </summary>
        void OnDownloadStart(string url, string userAgent, string contentDisposition, string mimetype, long contentLength);
    }
}
