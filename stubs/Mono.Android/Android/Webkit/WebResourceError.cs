// Stand-in for Android.Webkit.WebResourceError (Mono.Android): why a web view's request failed.
namespace Android.Webkit
{
    /// <summary>
    /// A failed request's error.
    /// </summary>
    public class WebResourceError : Java.Lang.Object
    {
        /// <summary>
        /// An error described by <paramref name="description"/>.
        /// </summary>
        public WebResourceError(string description)
        {
            Description = description;
        }

        /// <summary>
        /// What went wrong.
        /// </summary>
        public string Description { get; }
    }
}
