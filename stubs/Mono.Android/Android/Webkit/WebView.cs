// Stand-in for Android.Webkit.WebView (Mono.Android): the view that shows web pages.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Views;

namespace Android.Webkit
{
    /// <summary>
    /// A web view. The pages themselves are not fetched: loading an address puts it on the back
    /// history (loading the page shown again replaces it) and tells the client that the page started and finished, as a page that loads does;
    /// an address that isn't absolute is reported as an error. What the view was asked to load is
    /// kept in <see cref="LoadedUrls"/> with its headers, and what a page's script may call in
    /// <see cref="JavascriptInterfaces"/>.
    /// </summary>
    public class WebView : ViewGroup
    {
        private readonly List<string> _history = new List<string>();
        private WebViewClient _client = new WebViewClient();

        /// <summary>
        /// A web view in <paramref name="context"/>.
        /// </summary>
        public WebView(Context context) : base(context)
        {
        }

        /// <summary>
        /// Every address given to LoadUrl, with its extra headers, oldest first.
        /// </summary>
        public List<KeyValuePair<string, IDictionary<string, string>>> LoadedUrls { get; } = new List<KeyValuePair<string, IDictionary<string, string>>>();

        /// <summary>
        /// The objects a page's script reaches, by the name it uses.
        /// </summary>
        public Dictionary<string, Java.Lang.Object> JavascriptInterfaces { get; } = new Dictionary<string, Java.Lang.Object>();

        /// <summary>
        /// Who is told of a download that a page starts.
        /// </summary>
        public IDownloadListener DownloadListener { get; private set; }

        /// <summary>
        /// The view's settings.
        /// </summary>
        public WebSettings Settings { get; } = new WebSettings();

        /// <summary>
        /// The address of the page shown, or null before the first load.
        /// </summary>
        public string Url => _history.Count > 0 ? _history[_history.Count - 1] : null;

        /// <summary>
        /// Loads <paramref name="url"/>.
        /// </summary>
        public void LoadUrl(string url) => LoadUrl(url, new Dictionary<string, string>());

        /// <summary>
        /// Loads <paramref name="url"/>, sending <paramref name="additionalHttpHeaders"/> with it.
        /// </summary>
        public void LoadUrl(string url, IDictionary<string, string> additionalHttpHeaders)
        {
            LoadedUrls.Add(new KeyValuePair<string, IDictionary<string, string>>(url, additionalHttpHeaders));
            if (!System.Uri.IsWellFormedUriString(url, UriKind.Absolute))
            {
                _client.OnReceivedError(this, new WebResourceRequest(url), new WebResourceError("net::ERR_INVALID_URL"));
                return;
            }

            if (url != Url)
            {
                _history.Add(url);
            }

            ShowPage(url);
        }

        /// <summary>
        /// Whether there is an earlier page to go back to.
        /// </summary>
        public bool CanGoBack() => _history.Count > 1;

        /// <summary>
        /// Goes back to the earlier page.
        /// </summary>
        public void GoBack()
        {
            if (!CanGoBack())
            {
                return;
            }

            _history.RemoveAt(_history.Count - 1);
            ShowPage(Url);
        }

        /// <summary>
        /// Sets who is told of the pages' loading.
        /// </summary>
        public void SetWebViewClient(WebViewClient client)
        {
            _client = client;
        }

        /// <summary>
        /// Lets the pages' script call <paramref name="obj"/> as <paramref name="interfaceName"/>.
        /// </summary>
        public void AddJavascriptInterface(Java.Lang.Object obj, string interfaceName)
        {
            JavascriptInterfaces[interfaceName] = obj;
        }

        /// <summary>
        /// Sets who is told of a download that a page starts.
        /// </summary>
        public void SetDownloadListener(IDownloadListener listener)
        {
            DownloadListener = listener;
        }

        private void ShowPage(string url)
        {
            _client.OnPageStarted(this, url, null);
            _client.OnPageFinished(this, url);
        }

        private sealed class WebResourceRequest : Java.Lang.Object, IWebResourceRequest
        {
            public WebResourceRequest(string url)
            {
                Url = Android.Net.Uri.Parse(url);
            }

            public Android.Net.Uri Url { get; }

            public bool IsForMainFrame => true;
        }
    }
}
