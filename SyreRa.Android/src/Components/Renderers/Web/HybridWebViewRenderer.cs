using System;
using System.Collections.Generic;
using System.ComponentModel;
using Android.Content;
using Android.Graphics;
using Android.Webkit;
using Autofac;
using Java.Interop;
using SyreRa.Components.Android.Renderers.Web;
using SyreRa.Components.Web;
using SyreRa.Core.Entities.Constants;
using SyreRa.Core.Initializers;
using SyreRa.UI.Entities.Interfaces.Platform;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using WebView = Android.Webkit.WebView;

[assembly: ExportRenderer(typeof(HybridWebView), typeof(HybridWebViewRenderer))]

namespace SyreRa.Components.Android.Renderers.Web
{
    /// <summary>
    /// Shows a <see cref="HybridWebView"/> in Android's WebView: loads the view's Uri with the
    /// user's token, reports CurrentUrl, IsLoading, HasLoadedUrl and NavigationFailed back to the
    /// view, steps back through the page history on TryGoBack, hands the page script's messages to
    /// the view and a download the page starts to the file download service.
    /// </summary>
    public class HybridWebViewRenderer : ViewRenderer<HybridWebView, WebView>, IDownloadListener
    {
        /// <summary>
        /// The name under which the page's script reaches <see cref="JSBridge"/>.
        /// </summary>
        public const string JavascriptInterfaceName = "jsBridge";

        public HybridWebViewRenderer(Context context) : base(context)
        {
        }

        public void OnDownloadStart(string url, string userAgent, string contentDisposition, string mimetype, long contentLength)
        {
            if (Element.IsFileDisplayWebview)
            {
                Element.FileDisplayContentDisposition = contentDisposition;
            }

            // The download goes out with the web view's cookies, so it keeps the page's session.
            CoreInitializer.Container.Resolve<IFileDownloadService>()
                .StartFileDownloadAsync(url, URLUtil.GuessFileName(url, contentDisposition, mimetype), mimetype, true);
        }

        protected override void OnElementChanged(ElementChangedEventArgs<HybridWebView> e)
        {
            base.OnElementChanged(e);

            if (e.OldElement != null)
            {
                e.OldElement.TryGoBackEvent -= OnTryGoBack;
            }

            if (e.NewElement == null)
            {
                return;
            }

            if (Control == null)
            {
                var webView = new WebView(Context);
                webView.Settings.JavaScriptEnabled = true;
                webView.SetWebViewClient(new HybridWebViewClient(this));
                webView.AddJavascriptInterface(new JSBridge(this), JavascriptInterfaceName);
                webView.SetDownloadListener(this);
                SetNativeControl(webView);
            }

            e.NewElement.TryGoBackEvent += OnTryGoBack;
            LoadUri();
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            // The token may come after the address; the page is then loaded again with it.
            if (e.PropertyName == HybridWebView.UriProperty.PropertyName || e.PropertyName == HybridWebView.OAuth2TokenProperty.PropertyName)
            {
                LoadUri();
            }
            else if (e.PropertyName == HybridWebView.ShouldReloadWebViewProperty.PropertyName && Element.ShouldReloadWebView)
            {
                Element.ShouldReloadWebView = false;
                LoadUri();
            }
        }

        private void LoadUri()
        {
            if (string.IsNullOrWhiteSpace(Element.Uri))
            {
                return;
            }

            var headers = new Dictionary<string, string>();
            if (!string.IsNullOrEmpty(Element.OAuth2Token))
            {
                headers[ClientConstants.AuthTokenHeaderKey] = Element.OAuth2Token;
            }

            Element.NavigationFailed = false;
            Control.LoadUrl(Element.Uri, headers);
        }

        private void OnTryGoBack()
        {
            // The page reads CompletedInternalBack right after asking, so it is set before returning.
            Element.CompletedInternalBack = Control.CanGoBack();
            if (Element.CompletedInternalBack)
            {
                Control.GoBack();
            }
        }

        private void OnScriptMessage(string data)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                Element.ExecuteCustomAction(data);
                if (Element.CustomCommand?.CanExecute(data) == true)
                {
                    Element.CustomCommand.Execute(data);
                }
            });
        }

        /// <summary>
        /// Reports the page loads of the web view to the view.
        /// </summary>
        private class HybridWebViewClient : WebViewClient
        {
            private readonly WeakReference<HybridWebViewRenderer> _renderer;

            public HybridWebViewClient(HybridWebViewRenderer renderer)
            {
                _renderer = new WeakReference<HybridWebViewRenderer>(renderer);
            }

            public override void OnPageStarted(WebView view, string url, Bitmap favicon)
            {
                if (!_renderer.TryGetTarget(out var renderer) || renderer.Element == null) return;

                renderer.Element.CurrentUrl = url;
                renderer.Element.IsLoading = true;
            }

            public override void OnPageFinished(WebView view, string url)
            {
                if (!_renderer.TryGetTarget(out var renderer) || renderer.Element == null) return;

                renderer.Element.CurrentUrl = url;
                renderer.Element.IsLoading = false;
                renderer.Element.HasLoadedUrl = true;
            }

            public override void OnReceivedError(WebView view, IWebResourceRequest request, WebResourceError error)
            {
                if (!request.IsForMainFrame || !_renderer.TryGetTarget(out var renderer) || renderer.Element == null) return;

                renderer.Element.IsLoading = false;
                renderer.Element.NavigationFailed = true;
            }
        }

        /// <summary>
        /// What the page's script calls to send the app a message.
        /// </summary>
        public class JSBridge : Java.Lang.Object
        {
            private readonly WeakReference<HybridWebViewRenderer> _renderer;

            public JSBridge(HybridWebViewRenderer renderer)
            {
                _renderer = new WeakReference<HybridWebViewRenderer>(renderer);
            }

            [JavascriptInterface]
            [Export("invokeAction")]
            public void InvokeAction(string data)
            {
                if (_renderer.TryGetTarget(out var renderer) && renderer.Element != null)
                {
                    renderer.OnScriptMessage(data);
                }
            }
        }
    }
}
