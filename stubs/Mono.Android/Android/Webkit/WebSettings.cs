// Stand-in for Android.Webkit.WebSettings (Mono.Android): a web view's settings.
namespace Android.Webkit
{
    /// <summary>
    /// A web view's settings.
    /// </summary>
    public class WebSettings : Java.Lang.Object
    {
        /// <summary>
        /// Whether the pages' script runs.
        /// </summary>
        public bool JavaScriptEnabled { get; set; }
    }
}
